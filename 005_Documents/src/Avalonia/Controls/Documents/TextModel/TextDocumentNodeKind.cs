using System;
using System.Collections.Generic;
using Avalonia.Controls.Documents.TextModel.Handlers;

namespace Avalonia.Controls.Documents.TextModel;

/// <summary>
/// What a node of the document tree holds. Kinds are registered once, with their flags and the
/// handler that creates their elements, layout nodes and snapshots.
/// </summary>
public readonly partial struct TextDocumentNodeKind : IEquatable<TextDocumentNodeKind>
{
    private readonly int _id;

    private TextDocumentNodeKind(int id)
    {
        _id = id;
    }

    public string Name => Info.Name;

    public NodeKindFlags Flags => Info.Flags;

    private KindInfo Info
    {
        get
        {
            lock (Registry.Lock)
            {
                return Registry.Kinds[_id];
            }
        }
    }

    public static TextDocumentNodeKind Register(string name, NodeKindFlags flags, INodeKindHandler handler)
        => Register(name, flags, null, handler);

    public static TextDocumentNodeKind Register(string name, NodeKindFlags flags, Type? elementType, INodeKindHandler? handler)
    {
        lock (Registry.Lock)
        {
            var kind = new TextDocumentNodeKind(Registry.Kinds.Count);
            Registry.Kinds.Add(new KindInfo(name, flags, handler));
            if (elementType != null)
            {
                Registry.ElementTypes[elementType] = kind;
            }

            return kind;
        }
    }

    public static INodeKindHandler? GetHandler(TextDocumentNodeKind kind) => kind.Info.Handler;

    /// <summary>
    /// Finds the kind registered for an element type, walking up to its base types.
    /// </summary>
    internal static bool TryGetKindForElementType(Type type, out TextDocumentNodeKind kind)
    {
        lock (Registry.Lock)
        {
            for (Type? t = type; t != null; t = t.BaseType)
            {
                if (Registry.ElementTypes.TryGetValue(t, out kind))
                {
                    return true;
                }
            }
        }

        kind = default;
        return false;
    }

    public bool Equals(TextDocumentNodeKind other) => _id == other._id;

    public override bool Equals(object? obj) => obj is TextDocumentNodeKind other && Equals(other);

    public override int GetHashCode() => _id;

    public static bool operator ==(TextDocumentNodeKind left, TextDocumentNodeKind right) => left._id == right._id;

    public static bool operator !=(TextDocumentNodeKind left, TextDocumentNodeKind right) => left._id != right._id;

    public override string ToString() => Name;

    // The registry lives in its own class so that it is ready before the built-in kinds of the
    // other part register, whatever order the parts' field initializers run in.
    private static class Registry
    {
        internal static readonly object Lock = new();
        internal static readonly List<KindInfo> Kinds = new() { new KindInfo("None", default, null) };
        internal static readonly Dictionary<Type, TextDocumentNodeKind> ElementTypes = new();
    }

    private sealed record KindInfo(string Name, NodeKindFlags Flags, INodeKindHandler? Handler);
}

[Flags]
public enum NodeKindFlags
{
    None = 0,
    Block = 1 << 0,
    Inline = 1 << 1,
    BlockContainer = 1 << 2,
    InlineContainer = 1 << 3,
    Leaf = 1 << 4,
    RemoveWhenChildless = 1 << 5,
    TableStructure = 1 << 6,
    Formatted = 1 << 7,
    Container = 1 << 8,
    Section = 1 << 9,
}

public enum LogicalDirection
{
    Backward,
    Forward,
}
