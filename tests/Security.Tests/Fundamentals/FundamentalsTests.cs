/*
 * Tests the control library on a headless Avalonia app. The control constructors and
 * MessageBox.Show are expected to fail with LicenseException. The static helpers are called
 * directly and checked for their output: button text for results, mapping from buttons to results,
 * title fallback, value formatting, panel measuring and text transition splitting.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Headless.XUnit;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Converters;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using Xunit;

namespace Security.Tests.Fundamentals;

public class FundamentalsTests
{
    // Each control checks its licence first in its constructor; the project ships none.
    [AvaloniaTheory]
    [InlineData(typeof(Badge))]
    [InlineData(typeof(InfoBar))]
    [InlineData(typeof(RangeSlider))]
    [InlineData(typeof(WindowControl))]
    public void ControlConstructionIsRefusedByLicence(Type type)
    {
        // Activator.CreateInstance wraps any constructor exception in TargetInvocationException,
        // so the licence failure is read from InnerException.
        var e = Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(type));
        Assert.IsType<System.ComponentModel.LicenseException>(e.InnerException);
    }

    /// <summary>
    /// ThrowsAsync awaits the task from Show and requires exactly LicenseException, not a derived
    /// type.
    /// </summary>
    [AvaloniaFact]
    public async Task MessageBoxShowIsRefusedByLicence()
        => await Assert.ThrowsAsync<System.ComponentModel.LicenseException>(() => MessageBox.Show("Saved.", "Title", MessageBoxButtons.OKCancel));

    [Theory]
    [InlineData(MessageBoxResult.OK, "_OK")]
    [InlineData(MessageBoxResult.CustomButton, null)]
    public void ResultGivesButtonText(MessageBoxResult result, string? text)
    {
        Assert.Equal(text, result.ToUIButtonText());
        // The converter gets the enum's name as a string, for example "OK", and must give the same
        // text as the extension method. CustomButton has no text, so both give null.
        Assert.Equal(text, new UserPromptUIButtonTextConverter().Convert(result.ToString(), typeof(object), null, CultureInfo.InvariantCulture));
    }

    [Fact]
    public void ConverterPassesPlainTextThrough()
        => Assert.Equal("Later", new UserPromptUIButtonTextConverter().Convert("Later", typeof(object), null, CultureInfo.InvariantCulture));

    [Theory]
    [InlineData(MessageBoxButtons.AbortRetryIgnore | MessageBoxButtons.Help, new[] { MessageBoxResult.Abort, MessageBoxResult.Retry, MessageBoxResult.Ignore, MessageBoxResult.Help })]
    [InlineData(MessageBoxButtons.None, new MessageBoxResult[0])]
    public void ButtonsGiveResultsInDisplayOrder(MessageBoxButtons buttons, MessageBoxResult[] results)
        => Assert.Equal(results, buttons.ToResults());

    [Theory]
    [InlineData("Saved", MessageBoxImage.Warning, "Saved")]
    [InlineData(null, MessageBoxImage.Warning, "Warning")]
    public void TitleFallsBackToStatusTitle(string? title, MessageBoxImage image, string expected)
        => Assert.Equal(expected, UserPromptBuilder.ResolveTitle(title, image));

    [Theory]
    [InlineData(2.5, null, "2.5")]
    [InlineData(2.5, "0.00", "2.50")]
    public void RangeSliderFormatsValueContent(double value, string? format, string expected)
        => Assert.Equal(expected, RangeSlider.GetValueContent(value, null, format, new object()));

    [AvaloniaFact]
    public void RangeSliderMarkContentFollowsItsConverter()
    {
        var mark = new RangeSliderMark { Value = 2 };
        // The converter is set after Value, so this checks that changing the converter alone
        // refreshes Content: 2 becomes "2 km".
        mark.ValueContentConverter = new FuncValueConverter<double, string>(v => $"{v} km");
        Assert.Equal("2 km", mark.Content);
    }

    [AvaloniaFact]
    public void StackedInfoBarPanelTakesItsWidestLineWhenWidthIsUnbounded()
    {
        // With single-line layout turned off, the title and message parts stack. The desired width
        // is then the wider child (80), not the sum (130).
        var panel = new InfoBarPanel { IsSingleLineAllowed = false, Children = { new Border { Name = "PART_TitleElement", Width = 50, Height = 20 }, new Border { Name = "PART_MessageElement", Width = 80, Height = 20 } } };
        // Size.Infinity sets no width limit, so the children's own widths decide the result.
        panel.Measure(Size.Infinity);
        Assert.Equal(80, panel.DesiredSize.Width);
    }
}

public class AnimatedTextPresenterTests
{
    [AvaloniaFact]
    public void ConstructionIsRefusedByLicence()
        => Assert.Throws<System.ComponentModel.LicenseException>(() => new AnimatedTextPresenter());

    // Digits line up from the trailing edge, so 99 -> 100 inserts the leading digit.
    [Theory]
    [InlineData("99", "100", "|1;9|0;9|0")]
    [InlineData("ab", "ac", "a|a;b|c")]
    [InlineData("same", "same", "")]
    public void TextChangesSplitIntoParts(string oldText, string newText, string parts)
        => Assert.Equal(parts, string.Join(";", AnimatedTextPresenter.CreateTextTransitionParts(oldText, newText).Select(p => p.OldText + "|" + p.NewText)));

    [Theory]
    [InlineData("$1,299.50", "$1,300.00", true)]
    [InlineData("Total: 12.", "Total: 13.", true)]
    [InlineData("12 apples", "12 pears", false)]
    public void NumericTextIsTokenized(string oldText, string newText, bool isNumeric)
        => Assert.Equal(isNumeric, AnimatedTextPresenter.NumericTransitionModel.TryCreateNumericTextTransitionParts(oldText, newText, CultureInfo.GetCultureInfo("en-US"), out _));
}
