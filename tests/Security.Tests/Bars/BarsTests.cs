/*
 * Exercises the bar and ribbon controls under a headless Avalonia platform. Gated controls are
 * expected to throw LicenseException, while helpers such as screen tips, key tip and label
 * generators, gesture display strings, colour shades and variant sizing are checked against worked
 * inputs. The variant-size cases run on the private Item and Container stubs, whose fixed widths
 * of 100, 75, 30 and 0 for Large, Medium, Small and Collapsed make every expected layout traceable
 * by hand. ToolBarItems lets the standalone tool bar panel be measured without constructing the
 * gated StandaloneToolBar itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Templates;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Data;
using Xunit;

namespace Security.Tests.Bars;

public class BarsTests
{
    // Job: a ribbon window with a ribbon. Both stop at the licence check (no licence ships).
    [AvaloniaFact]
    public void RibbonWindowAndRibbonAreRefusedByTheLicenceCheck()
    {
        Assert.Throws<System.ComponentModel.LicenseException>(() => new RibbonWindow());
        // The Ribbon is built inside the lambda, so the LicenseException may come from its
        // constructor before Serialize runs; either way no serialized output is expected.
        Assert.Throws<System.ComponentModel.LicenseException>(() => new RibbonSerializer().Serialize(new Ribbon()));
        // With null there is no Ribbon to construct, so the argument check fires and
        // ArgumentNullException is expected instead of the licence error.
        Assert.Throws<ArgumentNullException>(() => new RibbonSerializer().Serialize(null!));
    }

    // Jobs: buttons, tabs (and contextual tabs), backstage, menus, galleries, standalone toolbar.
    [AvaloniaTheory]
    [InlineData(typeof(BarButton))]
    [InlineData(typeof(RibbonTabItem))]
    [InlineData(typeof(RibbonBackstage))]
    [InlineData(typeof(BarMainMenu))]
    [InlineData(typeof(RibbonGallery))]
    [InlineData(typeof(StandaloneToolBar))]
    public void GatedControlsAreRefusedByTheLicenceCheck(Type type)
        => Assert.IsType<System.ComponentModel.LicenseException>(Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(type)).InnerException);

    // Job: the backstage's recent documents (open), with its accessibility peer.
    [AvaloniaFact]
    public void RecentDocumentItemTakesItsNameFromItsLocationAndPins()
    {
        var item = new RecentDocumentItem { Location = new Uri("file:///tmp/report.docx") };
        // DocumentName is expected to be the last path segment of Location, so the folder part of
        // the URI is dropped.
        Assert.Equal("report.docx", item.DocumentName);
        item.TogglePinCommand.Execute(null);
        Assert.True(item.IsPinned);
        Assert.IsType<RecentDocumentItemAutomationPeer>(ControlAutomationPeer.CreatePeerForElement(item));
        // Setting a new Location must refresh DocumentName, so the name follows Location when it
        // changes rather than being captured once.
        item.Location = new Uri("file:///tmp/plan.txt");
        Assert.Equal("plan.txt", item.DocumentName);
    }

    // Items written inline go into the control's grouped view once its template applies.
    [AvaloniaFact]
    public void RecentDocumentControlTakesInlineItems()
    {
        // A bare ItemsPresenter as template lets ApplyTemplate run without any theme being loaded.
        var control = new RecentDocumentControl { Template = new FuncControlTemplate((_, _) => new ItemsPresenter()) };
        var item = new RecentDocumentItem { Location = new Uri("file:///tmp/report.docx") };
        control.Items.Add(item);
        control.ApplyTemplate();
        // The nested Single calls require exactly one group in ItemsSource and exactly one item in
        // that group, the same instance that was added inline.
        Assert.Same(item, Assert.Single(Assert.Single(control.ItemsSource!.Cast<CollectionViewGroup>()).Items));
    }

    // Job: screen tips. A header alone becomes the content; nothing to show gives no screen tip.
    [AvaloniaTheory]
    [InlineData(" Paste ", "Body", "Paste", "Body")]
    [InlineData("Paste", null, null, "Paste")]
    [InlineData(null, " ", null, null)]
    public void ScreenTipsAreBuiltFromHeaderAndContent(string? header, string? content, string? expectedHeader, string? expectedContent)
    {
        var target = new Border();
        // Traces: header " Paste " with content "Body" gives the trimmed header "Paste"; header
        // "Paste" with no content moves the header into Content and leaves Header null; no header
        // with blank content yields no ScreenTip, so both checks see null through the ?. operator.
        ScreenTipService.SetScreenTipHeader(target, header);
        // The as cast gives null for any coerced value that is not a ScreenTip.
        var tip = ScreenTipService.CoerceToolTipPropertyValue(target, content) as ScreenTip;
        Assert.Equal(expectedHeader, tip?.Header);
        Assert.Equal(expectedContent, tip?.Content);
    }

    /// <summary>
    /// The cases show the key tip is not simply the first letter: "Go to Page" gives "P" and "to
    /// Be" gives "B", "a to" gives an upper-case "A", a leading number such as "12" is kept whole,
    /// and a blank label gives null.
    /// </summary>
    [Theory]
    [InlineData("Go to Page", "P")]
    [InlineData("12 Items", "12")]
    [InlineData("to Be", "B")]
    [InlineData("a to", "A")]
    [InlineData(" ", null)]
    public void KeyTipTextFromLabel(string label, string? expected)
        => Assert.Equal(expected, new KeyTipTextGenerator().FromLabel(label));

    /// <summary>
    /// A letter key maps to its letter, while a function key such as F1 is expected to give no key
    /// tip.
    /// </summary>
    [Theory]
    [InlineData(Key.B, "B")]
    [InlineData(Key.F1, null)]
    public void KeyTipTextFromKeyGesture(Key key, string? expected)
        => Assert.Equal(expected, new KeyTipTextGenerator().FromKeyGesture(new KeyGesture(key)));

    /// <summary>
    /// Case changes and digits split words, as "XMLFile" becomes "XML File" and "MyTab2" becomes
    /// "My Tab 2", yet a hyphenated key is split only at the hyphen with each part recased, so
    /// "MyTab-Home" gives "Mytab Home"; text with a space stays as it is and an empty key gives
    /// null.
    /// </summary>
    [Theory]
    [InlineData("MyTab-Home", "Mytab Home")]
    [InlineData("home", "Home")]
    [InlineData("XMLFile", "XML File")]
    [InlineData("MyTab2", "My Tab 2")]
    [InlineData("has space", "has space")]
    [InlineData("", null)]
    public void LabelFromKey(string key, string? expected)
        => Assert.Equal(expected, new LabelGenerator().FromKey(key));

    [AvaloniaFact]
    public void InputGestureDisplayStrings()
    {
        var provider = new InputGestureDisplayStringProvider();
        var gesture = new KeyGesture(Key.S, KeyModifiers.Control);
        var control = new Border();
        // The gesture is attached to an otherwise plain Border, so the provider has to read it
        // through BarControlService.
        BarControlService.SetInputGesture(control, gesture);
        Assert.Equal("Ctrl+S", provider.GetDisplayString(gesture));
        Assert.Equal("Ctrl+S", provider.GetDisplayString(control));
        Assert.Equal("Ctrl+S", provider.GetDisplayString(new KeyBinding { Gesture = gesture }));
        // A control with no attached gesture and a bare string both give null, so a string is not
        // parsed as a gesture.
        Assert.Null(provider.GetDisplayString(new Border()));
        Assert.Null(provider.GetDisplayString("Ctrl+S"));
    }

    [Theory]
    [InlineData("#FFFFFF", "White, Darker 5%", false)]
    [InlineData("#000000", "Black, Lighter 50%", true)]
    [InlineData("#F0E68C", "Khaki, Darker 10%", false)]
    [InlineData("#00008B", "Navy, Lighter 80%", true)]
    public void ColorShades(string color, string firstName, bool lighter)
    {
        var source = Color.Parse(color);
        // The base name passed in is the text before the comma of the expected first name, such as
        // "Khaki".
        var shades = ColorShadeGenerator.Generate(source, firstName.Split(',')[0]);
        Assert.Equal(5, shades.Count);
        // Non-breaking spaces and the space before the percent sign are removed, so only the
        // wording and the number are compared.
        Assert.Equal(firstName, shades[0].Name!.Replace("\u00a0", "").Replace(" %", "%"));
        // The sum of the red, green and blue channels serves as a rough brightness, so white or
        // khaki is expected to give a darker first shade and black or navy a lighter one.
        double Sum(Color c) => c.R + c.G + c.B;
        Assert.Equal(lighter, Sum(shades[0].Color) > Sum(source));
    }

    // Variant sizing shrinks the last item first, one size at a time: Medium, then Small, then Collapsed.
    [Fact]
    public void VariantsShrinkItemsFromLastToFirst()
    {
        var container = new Container("a", "b", "c");
        var order = new VariantSizeItemContainerHelper(container).VariantsInternal.Select(v => $"{v.TargetKey}{v.Size}");
        // Nine steps for three items: each automatic pass runs one size over the items from last
        // to first before the next, smaller size starts.
        Assert.Equal(["cMedium", "bMedium", "aMedium", "cSmall", "bSmall", "aSmall", "cCollapsed", "bCollapsed", "aCollapsed"], order);

        // With an explicit variant only the automatic collapse pass follows it.
        container.Variants = [new SizeVariant("a", VariantSize.Small)];
        order = new VariantSizeItemContainerHelper(container).VariantsInternal.Select(v => $"{v.TargetKey}{v.Size}");
        // The explicit variant takes the place of the Medium and Small passes, so only the
        // collapse pass follows it.
        Assert.Equal(["aSmall", "cCollapsed", "bCollapsed", "aCollapsed"], order);
    }

    [Theory]
    [InlineData(300, "Large Large Large")]
    [InlineData(250, "Large Medium Medium")]
    [InlineData(100, "Small Small Small")]
    [InlineData(10, "Collapsed Collapsed Collapsed")]
    public void ApplyVariantSizingFitsTheAvailableWidth(double width, string sizes)
    {
        var container = new Container("a", "b", "c");
        // Traced with widths 100, 75 and 30: at 300 all Large fills exactly 300; at 250, cMedium
        // gives 275 and bMedium gives 250, which fits; at 100, all Medium is 225 and the Small
        // steps give 180, 135 and then 90; at 10 even 90 is too wide, so all collapse to 0.
        var size = new VariantSizeItemContainerHelper(container).ApplyVariantSizing(new Size(width, 50));
        Assert.Equal(sizes, string.Join(" ", container.Items.Select(i => i.VariantSize)));
        Assert.True(size.Width <= width);
    }

    // A spacer in a tool bar measured where the width is unlimited, as in a horizontal StackPanel, leaves the size finite.
    [AvaloniaFact]
    public void ToolBarSpacerInUnlimitedWidth()
    {
        // The StandaloneToolBarPanel comes in through ItemsPanel and is reached later through
        // ItemsHostPanel.
        var toolBar = new ToolBarItems { ItemsPanel = new FuncTemplate<Panel?>(() => new StandaloneToolBarPanel()) };
        toolBar.Items.Add(new BarSeparator { StandaloneToolBarSeparatorMode = StandaloneToolBarSeparatorMode.Spacer });
        // Showing the window runs layout, and the horizontal StackPanel measures its children with
        // infinite width, the case the spacer has to survive.
        new Window { Content = new StackPanel { Orientation = Orientation.Horizontal, Children = { toolBar } } }.Show();
        Assert.True(double.IsFinite(toolBar.DesiredSize.Width));
    }

    // A separator in a vertical bar takes the vertical style.
    [AvaloniaFact]
    public void SeparatorFollowsItemLayoutOrientation()
    {
        var separator = new BarSeparator();
        BarControlService.SetItemLayoutOrientation(separator, Orientation.Vertical);
        // Both pseudo-classes are checked, so switching to vertical must also remove the
        // horizontal one.
        Assert.True(separator.Classes.Contains(":vertical"));
        Assert.False(separator.Classes.Contains(":horizontal"));
    }

    private sealed class Item(string key) : IVariantSizeItem
    {
        public string Key => key;
        public VariantSize VariantSize { get; set; } = VariantSize.Large;
        public int VariantStepIndex { get; set; }
        /// <summary>
        /// One step per size means each size takes exactly one place in the variant order.
        /// </summary>
        public int GetVariantStepCount(VariantSize variantSize) => 1;
        /// <summary>
        /// Every size above None is accepted, so no pass is skipped for these items.
        /// </summary>
        public bool IsVariantSizeSupported(IVariantSizeItemContainer container, VariantSize variantSize) => variantSize > VariantSize.None;
        /// <summary>
        /// Height is fixed at 40, below the 50 offered in the sizing cases, so only width decides
        /// the result.
        /// </summary>
        public Size MeasureDesiredSize(IVariantSizeItemContainer container, Size availableSize)
            => new(VariantSize switch { VariantSize.Large => 100, VariantSize.Medium => 75, VariantSize.Small => 30, _ => 0 }, 40);
    }

    private sealed class Container(params string[] keys) : IVariantSizeItemContainer
    {
        /// <summary>
        /// The items are created once, so the sizes the helper sets on them can be read back
        /// through Items afterwards.
        /// </summary>
        private readonly IVariantSizeItem[] items = keys.Select(k => (IVariantSizeItem)new Item(k)).ToArray();
        public Orientation Orientation => Orientation.Horizontal;
        public bool HasOverflowedItems { get; set; }
        public IEnumerable<IVariantSizeItem> Items => items;
        public IEnumerable<IVariant>? Variants { get; set; }
        public Size ApplyVariantSizing(Size availableSize) => default;
    }

    // Hosts the standalone tool bar's panel; the tool bar itself stops at the licence check.
    private sealed class ToolBarItems : ItemsControl, IOverflowingBarItemsControl
    {
        /// <summary>
        /// Taking ItemsControl's style key gives this subclass the stock ItemsControl theme instead
        /// of looking for one of its own.
        /// </summary>
        protected override Type StyleKeyOverride => typeof(ItemsControl);
        public bool CanOverflow => true;
        public bool IsOverflowed => false;
        public double ItemSpacing => 2;
        public Orientation Orientation => Orientation.Horizontal;
        /// <summary>
        /// ItemsPanelRoot is the panel created from ItemsPanel, here the StandaloneToolBarPanel.
        /// </summary>
        public Panel? ItemsHostPanel => ItemsPanelRoot;
        public Panel? OverflowPanel { get; } = new StackPanel();
    }
}
