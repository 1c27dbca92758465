/*
 * Decides which rich text element types may hold which others, and reads node kind flags to class
 * document nodes as block, inline, container and so on. ValidateChild runs the type rule from
 * CanContainType first and then, when asked, walks the ancestors to forbid a hyperlink inside a
 * hyperlink. The ancestor walk follows ParentElement while an element is detached and the document
 * node tree once it is attached. The flag helpers each test one or two bits of a node kind.
 */
using System;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;

/// <summary>
/// Holds three integers set once in the constructor and never changed.
/// </summary>
internal readonly struct TextSpanBounds
{
	public int First { get; }
	public int Second { get; }
	public int Third { get; }

	public TextSpanBounds(int first, int second, int third)
	{
		First = first;
		Second = second;
		Third = third;
	}
}

internal static class NestingRules
{
	/// <summary>
	/// A type mismatch returns false or throws depending on throwOnError, but the hyperlink nesting
	/// check below always throws.
	/// </summary>
	internal static bool ValidateChild(RichTextElement parent, RichTextElement child, bool throwOnError, bool checkNesting)
	{
		if (!CanContainType(parent.GetType(), child.GetType()))
		{
			if (throwOnError)
			{
				throw new InvalidOperationException($"{parent.GetType().Name} cannot contain {child.GetType().Name}.");
			}

			return false;
		}

		if (checkNesting)
		{
			if (child is RichHyperlink _)
			{
				// ContainsHyperlink starts from the parent's own parent, so the parent itself is
				// tested here.
				if (parent is RichHyperlink || ContainsHyperlink(parent))
				{
					throw new InvalidOperationException("Hyperlinks cannot be nested.");
				}
			}
		}

		return true;
	}
	internal static bool CanContain(RichTextElement parent, Type childType)
	{
		return CanContainType(parent.GetType(), childType);
	}
	internal static bool CanContainType(Type parentType, Type childType)
	{
		// The hyperlink rule is tested before the RichSpan rule, so a type that matches both gets
		// the stricter rule that excludes hyperlink children.
		if (typeof(RichHyperlink).IsAssignableFrom(parentType))
		{
			return typeof(RichInline).IsAssignableFrom(childType) && !typeof(RichHyperlink).IsAssignableFrom(childType);
		}
		else if (typeof(RichSpan).IsAssignableFrom(parentType) || typeof(Paragraph).IsAssignableFrom(parentType))
		{
			return typeof(RichInline).IsAssignableFrom(childType);
		}
		else
		{
			// Any other parent type accepts every RichTextElement.
			return typeof(RichTextElement).IsAssignableFrom(childType);
		}
	}
	internal static bool CanContainInFlowDocument(Type parentType, Type childType)
	{
		if (typeof(FlowDocument).IsAssignableFrom(parentType))
		{
			return typeof(Block).IsAssignableFrom(childType);
		}
		else
		{
			return typeof(RichInline).IsAssignableFrom(childType);
		}
	}
	internal static bool IsEmptyInlineNode(TextNode node)
	{
		// A node counts as empty only with zero span length and no child nodes, and it must still
		// carry the Inline flag.
		if (node.Span.Length > 0 || node.ChildNodes.Count > 0)
		{
			return false;
		}
		return IsInlineNode(node);
	}

	internal static bool IsBlockKind(TextDocumentNodeKind kind)
	{
		return (kind.Flags & NodeKindFlags.Block) != 0;
	}
	internal static bool IsBlockNode(TextNode node)
	{
		return IsBlockKind(node.Kind);
	}
	internal static bool IsInlineNode(TextNode node)
	{
		return (node.Kind.Flags & NodeKindFlags.Inline) != 0;
	}
	internal static bool IsInlineContainerKind(TextDocumentNodeKind kind)
	{
		return (kind.Flags & NodeKindFlags.InlineContainer) != 0;
	}

	internal static bool IsInlineNonContainerKind(TextDocumentNodeKind kind)
	{
		return (kind.Flags & NodeKindFlags.Inline) != 0 && (kind.Flags & NodeKindFlags.InlineContainer) == 0;
	}

	internal static bool IsInlineOnlyKind(TextDocumentNodeKind kind)
	{
		// For example, a kind with Inline and Leaf set returns false, because Leaf must be clear.
		return (kind.Flags & NodeKindFlags.Inline) != 0 && (kind.Flags & NodeKindFlags.Leaf) == 0 && (kind.Flags & NodeKindFlags.InlineContainer) == 0;
	}

	internal static bool IsBlockContainerKind(TextDocumentNodeKind kind)
	{
		return (kind.Flags & NodeKindFlags.BlockContainer) != 0;
	}

	internal static bool IsTableStructureKind(TextDocumentNodeKind kind)
	{
		return (kind.Flags & NodeKindFlags.TableStructure) != 0;
	}

	internal static bool IsRemoveWhenChildlessKind(TextDocumentNodeKind kind)
	{
		return (kind.Flags & NodeKindFlags.RemoveWhenChildless) != 0;
	}

	private static bool ContainsHyperlink(RichTextElement element)
	{
		RichTextElement? iterator = GetParent(element);
		while (iterator != null)
		{
			if (iterator is RichHyperlink)
			{
				return true;
			}

			iterator = GetParent(iterator);
		}

		return false;
	}

	private static RichTextElement? GetParent(RichTextElement element)
	{
		// Once attached, the parent comes from the node tree; a parent node whose Element is not a
		// RichTextElement, or is not created yet, ends the walk.
		if (!element.IsAttachedToDocument)
		{
			return element.ParentElement;
		}
		else
		{
			return element.Node?.Parent?.Element as RichTextElement;
		}
	}
}
