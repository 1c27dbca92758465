/*
 * Tests for the bar gallery view models and their Avalonia presenters. The view model tests check
 * change notification, category strings and style cloning. The presenter tests lay a presenter out
 * with Render, flatten the resulting drawing tree with All, and then search the drawings it
 * produced. Tests marked AvaloniaFact or AvaloniaTheory run under the headless Avalonia platform,
 * which the font and rendering calls need.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using QuaneniaSoftware.Properties.Bars.Mvvm;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;
using Xunit;

namespace Security.Tests.BarsMvvm;

public class BarsMvvmTests
{
    // Job: the tab row tool bar's view model; a change notifies once, a repeat of the same value not at all.
    [Fact]
    public void TabRowToolBarViewModelNotifiesChanges()
    {
        var vm = new RibbonTabRowToolBarViewModel();
        var names = new List<string?>();
        // Every PropertyChanged name is recorded in order, so the assertion below checks both
        // which properties notified and how many times.
        vm.PropertyChanged += (_, e) => names.Add(e.PropertyName);
        vm.IsVisible = false;
        vm.IsVisible = false;
        vm.Tag = "t";
        // Adding to Items raises no PropertyChanged here, which is why only two names are
        // expected. The ToString check shows that the item count did change.
        vm.Items.Add("item");
        Assert.Equal(new[] { "IsVisible", "Tag" }, names);
        Assert.False(vm.IsVisible);
        Assert.EndsWith("RibbonTabRowToolBarViewModel[1 items]", vm.ToString());
    }

    // Job: gallery items; the default categories are the assembly's strings, and a custom string replaces them.
    [Fact]
    public void GalleryItemDefaultCategoriesFollowTheStrings()
    {
        Assert.Equal("Symbols", new SymbolBarGalleryItemViewModel("Ω").Category);
        Assert.Equal("Text Styles", new TextStyleBarGalleryItemViewModel().Category);
        Assert.Null(new TextBarGalleryItemViewModel("a").Category);
        // The custom string is global state, so the finally block removes it. The assertion after
        // it shows that DefaultCategory is read afresh each time and does not keep the override.
        SR.SetCustomString(SRName.UIGalleryItemCategorySymbols, "Signs");
        try { Assert.Equal("Signs", new SymbolBarGalleryItemViewModel("Ω", SymbolBarGalleryItemViewModel.DefaultCategory, "omega").Category); }
        finally { SR.RemoveCustomString(SRName.UIGalleryItemCategorySymbols); }
        Assert.Equal("Symbols", SymbolBarGalleryItemViewModel.DefaultCategory);
    }

    [AvaloniaFact]
    public void TextStyleDefaultsAndCloneEquality()
    {
        var style = new TextStyle { Bold = true };
        // A new TextStyle takes the platform's default font family, size 12 and black text, and
        // setting Bold leaves these alone.
        Assert.Equal((FontManager.Current.DefaultFontFamily.Name, 12d, Colors.Black), (style.FontFamilyName, style.FontSize, style.TextColor));
        var clone = style.Clone();
        Assert.True(clone.Equals(style) && clone.GetHashCode() == style.GetHashCode());
        clone.Italic = true;
        // Changing the clone makes it unequal to the original, so the two do not share state.
        Assert.False(clone.Equals(style));
    }

    /// <summary>
    /// Measure has to run before Arrange. The presenter is then arranged at exactly its desired
    /// size at the origin and rendered into a fresh DrawingGroup, whose nested groups hold the clip
    /// and the transform.
    /// </summary>
    static DrawingGroup Render(Control presenter, Size constraint)
    {
        presenter.Measure(constraint);
        presenter.Arrange(new Rect(presenter.DesiredSize));
        var group = new DrawingGroup();
        using (var context = group.Open())
            presenter.Render(context);
        return group;
    }

    /// <summary>
    /// Flattens a drawing tree depth first, listing each group before its children, so the
    /// assertions can search every level.
    /// </summary>
    static IEnumerable<Drawing> All(Drawing d) => d is DrawingGroup g ? g.Children.SelectMany(All).Prepend(d) : new[] { d };

    // Job: the text style preview; inset background, label centred or, when too wide, left-aligned in the clip.
    [AvaloniaTheory]
    [InlineData("Aa", double.PositiveInfinity, 60, 4)]
    [InlineData("A very long text style name", 30, 30, 2)]
    public void TextStylePresenterDrawsPreview(string label, double constraintHeight, double height, double inset)
    {
        var presenter = new TextStylePresenter { DataContext = new TextStyleBarGalleryItemViewModel(new TextStyle(), "c", label) };
        var drawings = All(Render(presenter, new Size(500, constraintHeight))).ToList();
        // The width is 100 regardless of the 500 constraint. The height is 60 with no height limit
        // and 30 under the limit of 30. The inset is 4 or 2, so in the first case the background
        // is (4, 4, 92, 52).
        Assert.Equal(new Size(100, height), presenter.DesiredSize);
        var background = new Rect(inset, inset, 100 - 2 * inset, height - 2 * inset);
        Assert.Contains(drawings, d => d is GeometryDrawing { Brush: var b, Geometry: var g } && b == Brushes.White && g!.Bounds == background);
        Assert.Contains(drawings, d => d is DrawingGroup { ClipGeometry: var c } && c?.Bounds == background);
        var text = drawings.OfType<GlyphRunDrawing>().Single();
        var x = drawings.OfType<DrawingGroup>().Single(d => d.Transform is not null).Transform!.Value.M31;
        // M31 is the label's horizontal translation. A label narrower than the background is
        // centred on the full 100 width, so a 20-wide run sits at 40. A wider label starts at the
        // inset. The values are compared to three decimals.
        Assert.Equal(text.GlyphRun.Bounds.Width > background.Width ? inset : (100 - text.GlyphRun.Bounds.Width) / 2, x, 3);
    }

    // Job: the symbol preview draws the item's symbol, and nothing for an empty one.
    [AvaloniaTheory]
    [InlineData("Ω", 1)]
    [InlineData(null, 0)]
    public void SymbolPresenterDrawsTheSymbol(string? symbol, int glyphRuns)
    {
        // A null symbol is passed through the null-forgiving operator so the empty case can be
        // checked to draw no glyph run.
        var presenter = new SymbolPresenter { DataContext = new SymbolBarGalleryItemViewModel(symbol!) };
        Assert.Equal(glyphRuns, All(Render(presenter, new Size(32, 32))).OfType<GlyphRunDrawing>().Count());
    }
}
