/*
 * Checks shared helpers of the UI library: the licence validation error, rounding and clamping
 * extensions, orientation-aware size and rectangle helpers, UIColor conversions, and a
 * CollectionView that filters, sorts, caps and groups. It also covers XML serializer property
 * lists and DelegateCommand. Three nested types give the helpers something to work on: a product
 * info with a fixed id, an oriented record and a serializable node.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Layout;
using Avalonia.Media;
using QuaneniaSoftware;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Properties.Shared.UI;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Data;
using QuaneniaSoftware.UI.Avalonia.Input;
using QuaneniaSoftware.UI.Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Serialization;
using Xunit;

namespace Security.Tests.Shared;

public class SharedTests
{
    private sealed class ProductInfo : UIAssemblyInfoBase
    {
        /// <summary>
        /// The licence test looks for this id in the exception message.
        /// </summary>
        public override int ProductId => 976895;
    }

    /// <summary>
    /// Gives the orientation extension helpers an element whose only state is its Orientation.
    /// </summary>
    private sealed record Oriented(Orientation Orientation) : IOrientedElement;

    public sealed class Node : XmlObjectBase
    {
        public string? Name { get; set; }
        public int Version { get; set; }

        /// <summary>
        /// Appends Name and Version after whatever the base returns. Version is written only when
        /// it is not 1.
        /// </summary>
        public override IEnumerable<IXmlSerializerProperty> GetSerializerProperties() =>
            base.GetSerializerProperties().Append(new XmlSerializerProperty<Node, string?>(x => x.Name))
                .Append(new XmlSerializerProperty<Node, int>(x => x.Version, x => x.Version != 1));
    }

    [Fact]
    public void ValidateLicenseRefusesConstruction()
    {
        var ex = Assert.Throws<System.ComponentModel.LicenseException>(() => new ProductInfo().ValidateLicense(this));
        // LicensedType is the type of the object passed in, here the test class, not ProductInfo.
        Assert.Equal(typeof(SharedTests), ex.LicensedType);
        Assert.Contains("976895", ex.Message);
    }

    /// <summary>
    /// Midpoints depend on the mode. Round takes 2.5 to 2 and AwayFromZero takes it to 3. For -2.5,
    /// MidpointAwayFromZero gives -3 and HalfToPositiveInfinity gives -2.
    /// </summary>
    [Theory]
    [InlineData(2.5, RoundMode.Round, 2)]
    [InlineData(2.5, RoundMode.AwayFromZero, 3)]
    [InlineData(-2.5, RoundMode.MidpointAwayFromZero, -3)]
    [InlineData(-2.5, RoundMode.HalfToPositiveInfinity, -2)]
    [InlineData(2.5, RoundMode.ToPositiveInfinity, 3)]
    [InlineData(2.1, RoundMode.Ceiling, 3)]
    [InlineData(2.9, RoundMode.Floor, 2)]
    public void RoundFollowsTheMode(double value, RoundMode mode, double expected) => Assert.Equal(expected, value.Round(mode));

    [Fact]
    public void RoundToDecimalsAndClamping()
    {
        // Rounding up at two decimals turns 1.235 into 1.24. The comparison allows for binary
        // error up to 10 decimal places.
        Assert.Equal(1.24, 1.235.Round(2, RoundMode.Ceiling), 10);
        // Each clamp caps at the broken bound: -1 and -4 become 0, 1.5 becomes 1, 9 in [1, 5]
        // becomes 5, and 2 in [3, 8] becomes 3.
        Assert.Equal((0d, 0, 1d, 5d, 3), ((-1d).ClampToNonnegative(), (-4).ClampToNonnegative(), 1.5.ClampToPercentage(), 9d.ClampToRange(1, 5), 2.ClampToRange(3, 8)));
        // The comparisons use a tolerance. 1.000001 counts as equal to 1.0, so it is not greater,
        // while 0.001 is outside the zero tolerance.
        Assert.True(1.0.IsCloseTo(1.000001) && !1.0.IsGreaterThan(1.000001) && 1.1.IsGreaterThan(1.0) && !0.001.IsZero());
        // The last argument of IsBetween decides whether the bounds count: 1 is in [1, 2] when
        // inclusive and outside it when exclusive.
        Assert.True(1.0.IsBetween(1, 2, true) && !1.0.IsBetween(1, 2, false) && !DoubleExtensions.IsNonnegative(-0.1));
    }

    [Theory]
    [InlineData(Orientation.Horizontal, 3, 4, 1, 2)]
    [InlineData(Orientation.Vertical, 4, 3, 2, 1)]
    public void OrientedExtentsFollowTheOrientation(Orientation orientation, double width, double height, double x, double y)
    {
        var element = new Oriented(orientation);
        // Extent runs along the orientation and ascent across it. CreateSize(3, 4) gives width 3
        // when horizontal and height 3 when vertical, and CreateRect swaps the location the same
        // way.
        Assert.Equal(new Size(width, height), element.CreateSize(3, 4));
        Assert.Equal(new Rect(x, y, width, height), element.CreateRect(1, 2, 3, 4));
        Assert.Equal((3d, 4d, 1d, 2d), (element.GetSizeExtent(new Size(width, height)), element.GetSizeAscent(new Size(width, height)),
            element.GetLocationExtent(new Point(x, y)), element.GetLocationAscent(new Point(x, y))));
        Assert.Equal(orientation == Orientation.Horizontal ? "h" : "v", element.GetOrientedValue(() => "h", () => "v"));
    }

    [Fact]
    public void UIColorConversions()
    {
        var red = UIColor.FromRgb(Colors.Red);
        Assert.Equal(Colors.Red, red.ToRgb());
        Assert.Equal(0.5, red.HslLightness, 6);
        red.HslLightness = 0.25;
        // Lowering the HSL lightness of pure red from 0.5 to 0.25 halves its red channel, from 255
        // to 128.
        Assert.Equal(Color.FromRgb(128, 0, 0), (Color)red);
        // Oklch lightness 0 and 1 with zero chroma give black and white.
        Assert.Equal((Colors.Black, Colors.White), (UIColor.FromOklch(0, 0, 0).ToRgb(), UIColor.FromOklch(1, 0, 0).ToRgb()));
        // Mixing opaque white halfway with fully transparent black in Alpha mode gives 128 in all
        // four channels.
        Assert.Equal(Color.FromArgb(128, 128, 128, 128), UIColor.FromMix(Colors.White, Color.FromArgb(0, 0, 0, 0), 0.5, ColorInterpolationMode.Alpha).ToRgb());
        var tinted = ((UIColor)Color.FromRgb(64, 64, 64)).Tint(Colors.Blue);
        Assert.Equal(Color.FromRgb(0, 0, 128), tinted.ToRgb());
        Assert.True(Colors.Yellow.ToUIColor().IsLight && !((UIColor)Colors.Navy).IsLight);
        var hue = UIColor.GetHueFromString("Ada Lovelace");
        // The hue depends only on the string, so repeated calls with the same name agree, and this
        // one falls in 0 to 359.
        Assert.Equal(hue, UIColor.GetHueFromString("Ada Lovelace"));
        Assert.InRange(hue, 0, 359);
    }

    [Fact]
    public void CollectionViewFiltersSortsCapsAndGroups()
    {
        var source = new System.Collections.ObjectModel.ObservableCollection<int> { 5, 2, 8, 1, 9, 4 };
        var view = new CollectionView<int>(source)
        {
            SortDescriptions = { new SortDescription<int>(x => x % 2, ListSortDirection.Ascending), new SortDescription<int>(x => x, ListSortDirection.Descending) },
            GroupDescriptions = { new GroupDescription<int>(x => x % 2 == 0 ? "even" : "odd") },
            MaxItemCount = 5,
        };
        // Sorting by parity puts evens (0) before odds (1), each descending: 8, 4, 2, 9, 5, 1.
        // MaxItemCount 5 then drops the 1.
        Assert.Equal([8, 4, 2, 9, 5], view.Cast<int>());
        Assert.Equal(["even", "odd"], view.Groups.Cast<CollectionViewGroup>().Select(g => $"{g.Name}"));
        // Groups hold only the capped items, so the odd group is 9 and 5 without 1.
        Assert.Equal([9, 5], view.Groups.Cast<CollectionViewGroup>().Last().Items.Cast<int>());

        var resets = 0;
        view.CollectionChanged += (_, e) => resets += e.Action == NotifyCollectionChangedAction.Reset ? 1 : 0;
        // The filter keeps values above 4, leaving 8, 9 and 5 in the same sort order.
        view.Filter = x => (int)x! > 4;
        Assert.Equal([8, 9, 5], view.Cast<int>());
        Assert.True(view.HasFilter && view.HasGroups);
        // The order of group names is not relied on, so they are sorted before comparing.
        Assert.Equal(["even", "odd"], view.GetGroupNames(true).OrderBy(x => x));
        source.Add(6);
        Assert.Equal([8, 6, 9, 5], view.Cast<int>());
        // The filter change and the addition of 6 together raise two Reset notifications. The 6
        // passes the filter and sorts after 8.
        Assert.Equal(2, resets);
        // Runs the group description on 7, a value that is not in the source.
        Assert.Equal("odd", view.ResolveGroupName(7));
    }

    [Fact]
    public void XmlSerializerPropertiesNameAndFilterTheirValues()
    {
        var node = new Node { Name = "dock", Version = 1 };
        var properties = node.GetSerializerProperties().ToList();
        Assert.Equal(["Name", "Version"], properties.Select(p => p.Name));
        // The names come from the property expressions. Name is written, while Version 1 is
        // skipped by its predicate.
        Assert.Equal(("dock", true, false), (properties[0].GetValue(node), properties[0].ShouldSerialize(node), properties[1].ShouldSerialize(node)));
    }

    [Fact]
    public void DelegateCommandHonoursCanExecute()
    {
        var runs = new List<int>();
        var command = new DelegateCommand<int>(runs.Add, x => x > 0);
        var changed = 0;
        command.CanExecuteChanged += (_, _) => changed++;
        Assert.Equal((true, false, false), (command.CanExecute(1), command.CanExecute(0), command.CanExecute("1")));
        command.Execute(0);
        command.Execute(2);
        command.RaiseCanExecuteChanged();
        // Execute(0) records nothing because CanExecute(0) is false, so only 2 is kept. A string
        // argument fails CanExecute instead of being converted.
        Assert.Equal([2], runs);
        // RaiseCanExecuteChanged fires the event exactly once.
        Assert.Equal(1, changed);
        // With no predicate given, null can execute.
        Assert.True(new DelegateCommand<object?>(_ => { }).CanExecute(null));
    }
}
