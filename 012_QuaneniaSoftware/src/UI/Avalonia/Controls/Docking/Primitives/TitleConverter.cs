using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Media;
using Avalonia.Styling;
using QuaneniaSoftware.Utility;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Represents a converter that can add a patch to a <see cref="string"/> if the text exceeds a specified length.
/// </summary>
public class TitleConverter : IValueConverter {
  private string patch = "...";
  private int prefix = 20;
  private int suffix = 15;

  public object Convert(
    object value,
    Type targetType,
    object parameter,
    System.Globalization.CultureInfo culture) {
    // Prefix and Suffix must not be negative, or Substring throws.
    int totalLength = Prefix + Suffix;
    // A value that is not a string returns null.
    string text = (value as string);
    // With the defaults, titles up to 35 characters stay whole. A 50-character title becomes its
    // first 20 characters, the patch, then its last 15, which is 38 characters. The result can be
    // longer than Prefix plus Suffix by the patch length.
    if (text != null && text.Length > totalLength) {
      text = text.Substring(0, Prefix) + Patch + text.Substring(text.Length - Suffix);
    }
    return text;
  }

  public object ConvertBack(
    object value,
    Type targetType,
    object parameter,
    System.Globalization.CultureInfo culture) {
    return new BindingNotification(new NotImplementedException(), BindingErrorType.Error);
  }

  /// <summary>
  /// Gets or sets the text to use as a patch.
  /// </summary>
  public string Patch {
    get {
      return patch;
    }
    set {
      patch = value;
    }
  }

  /// <summary>
  /// Gets or sets the length of the prefix to use when the string exceeds the total length.
  /// </summary>
  public int Prefix {
    get {
      return prefix;
    }
    set {
      prefix = value;
    }
  }

  /// <summary>
  /// Gets or sets the length of the suffix to use when the string exceeds the total length.
  /// </summary>
  public int Suffix {
    get {
      return suffix;
    }
    set {
      suffix = value;
    }
  }
}
