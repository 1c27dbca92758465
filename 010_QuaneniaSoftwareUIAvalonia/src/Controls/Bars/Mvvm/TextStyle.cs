using System.Diagnostics.CodeAnalysis;
using global::Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;

#region TextStyle

/// <summary>
/// Represents a type of text style.
/// </summary>
public class TextStyle : System.ICloneable {
	// Fields
	private bool mBold;
	private string mFontFamilyName;
	private double mFontSize;
	private bool mItalic;
	private Color mTextColor;

	// Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="TextStyle"/> class.
	/// </summary>
	public TextStyle() : this(null, null, null) { }

	/// <summary>
	/// Initializes a new instance of the <see cref="TextStyle"/> class.
	/// </summary>
	/// <param name="fontFamilyName">The font family name of the style.</param>
	/// <param name="fontSize">The font size of the style.</param>
	/// <param name="textColor">The color of the text of the style.</param>
	public TextStyle(string? fontFamilyName, double? fontSize, Color? textColor) {
		// Null arguments fall back to the default font family name, a size of 12 and black. Bold
		// and Italic start false.
		this.FontFamilyName = fontFamilyName ?? FontFamilyBarGalleryItemViewModel.GetDefaultFontFamilyName();
		this.FontSize = fontSize ?? 12;
		this.TextColor = textColor ?? Colors.Black;
	}

	// Methods

	object System.ICloneable.Clone() {
		// The explicit interface member returns the typed copy, so both clone paths give the same
		// result.
		return Clone();
	}

	/// <summary>
	/// Gets a value indicating if the text is bold.
	/// </summary>
	public bool Bold { get => mBold; set => mBold = value; }

	/// <summary>
	/// Gets a copy of the current instance.
	/// </summary>
	/// <returns>A new copy.</returns>
	public TextStyle Clone()
		=> new TextStyle {
			Bold = this.Bold,
			FontFamilyName = this.FontFamilyName,
			FontSize = this.FontSize,
			Italic = this.Italic,
			TextColor = this.TextColor
		};

    /// <summary>
    /// Equality compares all five style values. A Clone therefore equals its source until either
    /// one is changed.
    /// </summary>
    public override bool Equals([NotNullWhen(true)] object? obj) {
		var right = obj as TextStyle;
		return right != null
			&& this.Bold == right.Bold
			&& this.FontFamilyName == right.FontFamilyName
			&& this.FontSize == right.FontSize
			&& this.Italic == right.Italic
			&& this.TextColor == right.TextColor;
    }

    /// <summary>
    /// Hashes the same five values Equals compares. Every property is settable, so a style must not
    /// change while it is a dictionary or set key.
    /// </summary>
    public override int GetHashCode()
		=> System.HashCode.Combine(this.Bold, this.FontFamilyName, this.FontSize, this.Italic, this.TextColor);

	/// <summary>
	/// Gets a value indicating the number of pixels that the style uses.
	/// </summary>
	public double FontSize { get => mFontSize; set => mFontSize = value; }

	/// <summary>
	/// Gets a value indicating the name of the font family that the style uses.
	/// </summary>
	public string FontFamilyName { get => mFontFamilyName; set => mFontFamilyName = value; }

	/// <summary>
	/// Gets a value indicating if the style is italic.
	/// </summary>
	public bool Italic { get => mItalic; set => mItalic = value; }

	/// <summary>
	/// Gets the text color.
	/// </summary>
	/// <returns>The color.</returns>
	public Color TextColor { get => mTextColor; set => mTextColor = value; }
}

#endregion
