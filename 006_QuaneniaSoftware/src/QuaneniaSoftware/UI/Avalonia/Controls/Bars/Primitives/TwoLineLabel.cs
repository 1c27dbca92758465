using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Media;

using Typeface = Avalonia.Media.Typeface;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives
{
	/// <summary>
	/// Represents a label that displays one or two lines of text as needed.
	/// </summary>
	[PseudoClasses(":indicator-alone")]
	public class TwoLineLabel : TemplatedControl
	{
		/// <summary>
		/// Both lines are rebuilt by BreakText on every measure pass and are only set through the
		/// private setters so bound templates are notified.
		/// </summary>
		private string fLine1Text;
		private string fLine2Text;

		/// <summary>
		/// Each match is a run of characters that are neither whitespace nor hyphens, so a
		/// hyphenated word counts as separate words and a line may break after the hyphen.
		/// </summary>
		private static readonly Regex SecondLineRegex = new(
			@"[^\u0009-\u000D\u0020\u0085\u1680\u180E\u2000-\u200B\u2028\u2029\u205F\u3000\-]+",
			RegexOptions.Compiled);

		/// <summary>
		/// Identifies the <see cref="HasPopup"/> AvaloniaProperty.
		/// </summary>
		public static readonly StyledProperty<bool> HasPopupProperty =
			AvaloniaProperty.Register<TwoLineLabel, bool>(nameof(HasPopup), false);

		/// <summary>
		/// Identifies the <see cref="Line1Text"/> AvaloniaProperty.
		/// </summary>
		public static readonly DirectProperty<TwoLineLabel, string> Line1TextProperty =
			AvaloniaProperty.RegisterDirect<TwoLineLabel, string>(nameof(Line1Text), x => x.Line1Text);

		/// <summary>
		/// Identifies the <see cref="Line2Text"/> AvaloniaProperty.
		/// </summary>
		public static readonly DirectProperty<TwoLineLabel, string> Line2TextProperty =
			AvaloniaProperty.RegisterDirect<TwoLineLabel, string>(nameof(Line2Text), x => x.Line2Text);

		/// <summary>
		/// Identifies the <see cref="PopupIndicator"/> AvaloniaProperty.
		/// </summary>
		public static readonly StyledProperty<object> PopupIndicatorProperty =
			AvaloniaProperty.Register<TwoLineLabel, object>(nameof(PopupIndicator));

		/// <summary>
		/// Identifies the <see cref="PopupIndicatorTemplate"/> AvaloniaProperty.
		/// </summary>
		public static readonly StyledProperty<IDataTemplate> PopupIndicatorTemplateProperty =
			AvaloniaProperty.Register<TwoLineLabel, IDataTemplate>(nameof(PopupIndicatorTemplate));

		/// <summary>
		/// Identifies the <see cref="Text"/> AvaloniaProperty.
		/// </summary>
		public static readonly StyledProperty<string> TextProperty =
			AvaloniaProperty.Register<TwoLineLabel, string>(nameof(Text));

		/// <summary>
		/// Identifies the <see cref="UseSingleLine"/> AvaloniaProperty.
		/// </summary>
		public static readonly StyledProperty<bool> UseSingleLineProperty =
			AvaloniaProperty.Register<TwoLineLabel, bool>(nameof(UseSingleLine), false);

		/// <summary>
		/// Initializes type-specific static resources.
		/// </summary>
		static TwoLineLabel()
		{
			// Register AffectsMeasure for Text
			AffectsMeasure<TwoLineLabel>(TextProperty, UseSingleLineProperty);
		}

		/// <summary>
		/// Updates the control's parts based on its <see cref="Text"/> value.
		/// </summary>
		private void BreakText()
		{
			// Normalize the text to a single trimmed line
			var text = (Text?.Replace("\n", " ").Trim()) ?? string.Empty;

			// In single-line mode the whole text goes to the second line and the first is empty,
			// so the :indicator-alone pseudoclass is off.
			if (UseSingleLine)
			{
				Line1Text = string.Empty;
				Line2Text = text;
				return;
			}

			// Text with zero or one word stays on the first line; the later balancing needs at
			// least two words so that both ends can be seeded.
			var words = SecondLineRegex.Matches(text);
			if (words.Count <= 1 || UseSingleLine)
			{
				Line1Text = text;
				Line2Text = string.Empty;
				return;
			}

			// Widths use the control's current font settings; the brush does not affect the
			// measured width.
			var wordWidths = new double[words.Count];
			double totalWidth = 0;
			for (var i = 0; i < wordWidths.Length; i++)
			{
				// Measure the word
				wordWidths[i] = new FormattedText(words[i].Value.Trim(), CultureInfo.CurrentCulture, FlowDirection, new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch), this.FontSize, Brushes.Black).Width;
				totalWidth += wordWidths[i];
			}

			// Words under 28 units wide in total stay on one line; spaces between words are not
			// counted in this total.
			if (totalWidth < 28)
			{
				// If the words are narrow in total, put it all on one line anyways
				Line1Text = text;
				Line2Text = string.Empty;
				return;
			}

			// Words are taken from both ends towards the middle, always growing the narrower side.
			// For widths 10, 30, 20, the front takes 10 and the back 20, then the front grows to
			// 40, so the break falls before the third word.
			var wordBeforeIter = 0;
			var wordAfterIter = wordWidths.Length - 1;
			// Holds the index of the first word on the second line, which is always between 1 and
			// the last word index, so the Substring calls below have a valid start.
			var firstLineWordEnd = 1;
			var frontAccumulatedWidth = wordWidths[wordBeforeIter++];
			var backAccumulatedWidth = wordWidths[wordAfterIter--];

			while (wordBeforeIter <= wordAfterIter)
			{
				// Keep track of which word has the cumulative width closest to the mid-way line
				if (frontAccumulatedWidth <= backAccumulatedWidth)
				{
					frontAccumulatedWidth += wordWidths[wordBeforeIter];
					wordBeforeIter++;
					firstLineWordEnd = wordBeforeIter;
				}
				else
				{
					backAccumulatedWidth += wordWidths[wordAfterIter];
					wordAfterIter--;
					firstLineWordEnd = wordAfterIter + 1;
				}
			}

			// Splitting at the match index keeps the original spacing and hyphens; Trim drops the
			// space left at the break.
			Line1Text = (text.Substring(0, words[firstLineWordEnd].Index).Trim());
			Line2Text = (text.Substring(words[firstLineWordEnd].Index).Trim());
		}

		/// <summary>
		/// Updates the control's pseudoclasses based on its current state.
		/// </summary>
		private void UpdatePseudoClasses()
		{
			// Set after BreakText so it reflects the freshly computed second line.
			PseudoClasses.Set(":indicator-alone", String.IsNullOrEmpty(Line2Text));
		}

		/// <summary>
		/// Gets or sets whether the label has an associated popup.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the label has an associated popup; otherwise,
		/// <see langword="false"/>.
		/// </value>
		public bool HasPopup
		{
			get => GetValue(HasPopupProperty);
			set => SetValue(HasPopupProperty, value);
		}

		/// <summary>
		/// Gets the first line of text to display.
		/// </summary>
		/// <value>
		/// A String that contains line 1 of the text to display.
		/// </value>
		public string Line1Text
		{
			get { return fLine1Text; }
			private set { SetAndRaise(Line1TextProperty, ref fLine1Text, value); }
		}

		/// <summary>
		/// Gets the second line of text to display.
		/// </summary>
		/// <value>
		/// A String that contains line 2 of the text to display.
		/// </value>
		public string Line2Text
		{
			get { return fLine2Text; }
			private set { SetAndRaise(Line2TextProperty, ref fLine2Text, value); }
		}

		/// <summary>
		/// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:Avalonia.Layout.Layoutable.Measure(Avalonia.Size)"/>. In simplest terms, this means the method is called just before a UI element must display in an application. For example, if an element needs to be displayed, this method is called first to tell the Layoutable how big the element should be, as determined by that element.
		/// </summary>
		/// <returns>
		/// The size that this object determines it needs during layout, based on its calculations of child object allotted sizes.
		/// </returns>
		/// <param name="availableSize">The available size that was given by the layout system. This is often the size of the control minus margins, or into child layout slots for child objects.</param>
		protected override Size MeasureOverride(Size availableSize)
		{
			// The text is split during measure so font and text changes, which affect measure,
			// always refresh both lines before the template is measured.
			this.BreakText();
			this.UpdatePseudoClasses();
			
			return base.MeasureOverride(availableSize);
		}

		/// <summary>
		/// Gets or sets the content to display in the popup indicator associated with the
		/// label.
		/// </summary>
		/// <value>The content to display in the popup indicator.</value>
		/// <remarks>
		/// <para>
		/// The label must have its <see cref="HasPopup"/> property set to <c>true</c> if you
		/// want this indicator to be displayed.
		/// </para>
		/// </remarks>
		public object PopupIndicator
		{
			get { return GetValue(PopupIndicatorProperty); }
			set { SetValue(PopupIndicatorProperty, value); }
		}

		/// <summary>
		/// Gets or sets the data template used to display the content of the indicator
		/// displayed on labels acting as a popup source, such as split buttons.
		/// </summary>
		/// <value>A data template.</value>
		public IDataTemplate PopupIndicatorTemplate
		{
			get { return GetValue(PopupIndicatorTemplateProperty); }
			set { SetValue(PopupIndicatorTemplateProperty, value); }
		}

		/// <summary>
		/// Gets or sets the label's main text.
		/// </summary>
		/// <value>A text value.</value>
		public string Text
		{
			get { return GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		/// <summary>
		/// Gets or sets whether the label displays the text in one line or across multiple
		/// lines.
		/// </summary>
		/// <value>
		/// <see langword="true"/> to display the text in one line; otherwise,
		/// <see langword="false"/> to allow the label to wrap to multiple lines.
		/// </value>
		public bool UseSingleLine
		{
			get { return GetValue(UseSingleLineProperty); }
			set { SetValue(UseSingleLineProperty, value); }
		}
	}
}
