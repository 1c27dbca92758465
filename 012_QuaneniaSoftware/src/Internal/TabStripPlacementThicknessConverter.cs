/*
 * Reorients a Thickness written for a tab strip on top so it fits the placement held in
 * TabStripPlacement, which defaults to Top. Convert throws ArgumentException for any value that is
 * not a Thickness, and ConvertBack only reports a binding error.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Media;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia;

namespace QuaneniaSoftware.Internal;

internal sealed class TabStripPlacementThicknessConverter : IValueConverter {
  private Dock tabStripPlacement = Dock.Top;

  public object Convert(
    object value,
    Type targetType,
    object parameter,
    System.Globalization.CultureInfo culture) {
    Thickness thickness;
    if (value is Thickness) {
      thickness = (Thickness)value;
    }
    else {
      throw new ArgumentException("Value is not a Thickness.", "value");
    }
    Thickness result;
    // Top, and any other Dock value, falls to default and passes the thickness through unchanged.
    switch (TabStripPlacement) {
      case Dock.Bottom:
        // Half-turn: left, top, right, bottom of (1,2,3,4) become (3,4,1,2).
        result = new Thickness(thickness.Right, thickness.Bottom, thickness.Left, thickness.Top);
        break;
      case Dock.Left:
        // Each side takes the next side's value: (1,2,3,4) becomes (2,3,4,1).
        result = new Thickness(thickness.Top, thickness.Right, thickness.Bottom, thickness.Left);
        break;
      case Dock.Right:
        // Each side takes the previous side's value: (1,2,3,4) becomes (4,1,2,3).
        result = new Thickness(thickness.Bottom, thickness.Left, thickness.Top, thickness.Right);
        break;
      default:
        result = thickness;
        break;
    }
    return result;
  }

  public object ConvertBack(
    object value,
    Type targetType,
    object parameter,
    System.Globalization.CultureInfo culture) {
    // Returns an error notification instead of throwing, so the binding reports an error rather
    // than producing a value.
    return new Avalonia.Data.BindingNotification(new NotImplementedException(), Avalonia.Data.BindingErrorType.Error);
  }

  public Dock TabStripPlacement {
    get {
      return tabStripPlacement;
    }
    set {
      tabStripPlacement = value;
    }
  }
}
