/*
 * Tests the barcode code beneath the controls. When the licence check refuses, building a
 * presenter or a symbology throws, while static helpers for GS1 data, the Code 93 extended map,
 * Micro QR encoding, masking and SVG export still run. Non-public members are reached through
 * reflection, so a renamed member fails at run time, not at compile time.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using Avalonia;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;
using Xunit;
using MaskPattern = QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.MicroQrCodeSymbology.MicroQrMaskPattern;

namespace Security.Tests.Barcodes;

public class BarcodeTests
{
    /// <summary>
    /// A data block and its five error-correction codewords, shared by the Reed-Solomon and masking
    /// tests.
    /// </summary>
    private static readonly byte[] M2Data = [0x40, 0x18, 0xAC, 0xC3, 0x00], M2ErrorCorrection = [0x86, 0x0D, 0x22, 0xAE, 0x30];

    /// <summary>
    /// Finds a non-public static method by name; a missing one throws NullReferenceException, and
    /// an exception inside it arrives wrapped in TargetInvocationException.
    /// </summary>
    private static T CallQrBase<T>(string name, params object[] args)
        => (T)typeof(QrCodeSymbologyBase).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, args)!;

    [AvaloniaFact]
    public void ShowingABarcodeIsRefusedByTheLicenceCheck()
        => Assert.Throws<System.ComponentModel.LicenseException>(() => new BarcodePresenter { Symbology = new Code128Symbology(), Value = "ABC-123" });

    [Theory]
    [InlineData(typeof(Ean13Symbology))]
    [InlineData(typeof(Code39ExtendedSymbology))]
    [InlineData(typeof(MicroQrCodeSymbology))]
    public void CreatingASymbologyIsRefused(Type type)
        => Assert.IsType<System.ComponentModel.LicenseException>(Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(type)).InnerException);

    [Theory]
    [InlineData("01234567890", '5')]
    [InlineData("590123412345", '7')]
    [InlineData("0952123454321", '3')]
    public void Gs1CheckDigit(string data, char expected) => Assert.Equal(expected, BarcodeChecksumHelper.CalculateGS1CheckDigit(data));

    [Theory]
    [InlineData("(01)09521234543213(17)260315", "010952123454321317260315")]
    [InlineData("(10)ABC(17)260315", "10ABC\u001D17260315")]
    [InlineData("010952123454321317260315", "010952123454321317260315")]
    [InlineData("(1)23", "")]
    public void Gs1RawValue(string value, string expected) => Assert.Equal(expected, GS1ApplicationIdentifierParser.GetRawValue(value));

    [Fact]
    public void Gs1ParserSplitsIdentifiers()
        => Assert.Equal(new GS1ApplicationIdentifierParser.AIData[] { new("01", "09521234543213"), new("17", "260315") }, GS1ApplicationIdentifierParser.ParseApplicationIdentifiers("(01)09521234543213(17)260315"));

    [Theory]
    [InlineData('\0', "\u0081U")]
    [InlineData('\u001A', "\u0080Z")]
    public void Code93ExtendedMapsControlCharacters(char ch, string expected)
        => Assert.Equal(expected, ((Lazy<System.Collections.Generic.Dictionary<char, string>>)typeof(Code93ExtendedSymbology).GetField("AsciiToValueMapLoader", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!).Value[ch]);

    [Fact]
    public void MicroQrNumericSegment()
    {
        var data = MicroQrCodeSymbology.EncodeDataBits([new(QrEncodingMode.Numeric, 0, 8)], "01234567", 2);
        Assert.Equal(32, data.BitCount);
        Assert.Equal(new byte[] { 0x40, 0x18, 0xAC, 0xC3 }, data.Bytes);
        // By the QR numeric rule, 8 digits take 10+10+7 = 27 bits; the 32-bit encoded total holds
        // more than the segment alone.
        Assert.Equal(27, CallQrBase<int>("CalculateDataBitCount", QrEncodingMode.Numeric, 8));
    }

    [Fact]
    public void ReedSolomonCodewords() => Assert.Equal(M2ErrorCorrection, CallQrBase<byte[]>("GenerateErrorCorrectionCodewords", M2Data, 5));

    [Theory]
    [InlineData(1, QrErrorCorrectionLevel.ErrorDetectionOnly, 0, 0x4445)]
    [InlineData(2, QrErrorCorrectionLevel.Low, 1, 0x5099)]
    [InlineData(4, QrErrorCorrectionLevel.Quartile, 3, 0x3BBA)]
    public void FormatInformation(int version, QrErrorCorrectionLevel level, int mask, int expected)
        => Assert.Equal(expected, MicroQrCodeSymbology.CreateFormatInformationBits(MicroQrCodeSymbology.GetSymbolNumber(version, level), (MaskPattern)mask));

    [Fact]
    public void SymbolNumberRejectsALevelTheVersionLacks()
        => Assert.Throws<ArgumentOutOfRangeException>(() => MicroQrCodeSymbology.GetSymbolNumber(1, QrErrorCorrectionLevel.Low));

    [Fact]
    public void MaskSelectionKeepsTheLowestPenaltyAndFunctionModules()
    {
        // Builds a version-2 symbol, places its modules and expects mask 00 with penalty 52; cell
        // (0,0) is set and (7,7), just past the 7×7 finder, is clear.
        var placed = MicroQrCodeSymbology.PlaceModulesInMatrix(MicroQrCodeSymbology.StructureFinalMessage(new(2, M2Data, M2ErrorCorrection)));
        var masked = MicroQrCodeSymbology.ApplyDataMasking(placed);
        Assert.Equal((MaskPattern.Mask00, 52), (masked.MaskPattern, masked.PenaltyScore));
        Assert.Equal("1111010111001", string.Concat(Enumerable.Range(0, 13).Select(x => masked.Modules[12, x] ? '1' : '0')));
        Assert.True(masked.Modules[0, 0] && !masked.Modules[7, 7]);
    }

    [Fact]
    public void RoundedModulesJoinAlongASharedEdge()
    {
        var svg = new StringBuilder();
        // Two 10×10 squares side by side: their shared edge at x=10 stays straight, and only the
        // outer corners get 3.5 arcs.
        BarcodeShapeHelper.AddRoundedRectangleModulesToSvgPathData(svg, [new(new Rect(0, 0, 10, 10)), new(new Rect(10, 0, 10, 10))]);
        Assert.Equal("M3.5,0L10,0L10,10L3.5,10A3.5,3.5 0 0,1 0,6.5L0,3.5A3.5,3.5 0 0,1 3.5,0z "
            + "M10,0L16.5,0A3.5,3.5 0 0,1 20,3.5L20,6.5A3.5,3.5 0 0,1 16.5,10L10,10L10,0z ", svg.ToString());
    }

    [Fact]
    public void SvgOfHandBuiltRenderData()
    {
        // Expects a white background, a black fill for the normal module, the Error module as an
        // outline with an X inset by half its 1-unit stroke, and alpha 128 written as 128/255 ≈
        // 0.502.
        var svg = BarcodeExporter.ToSvgString(new BarcodeRenderData
        {
            Size = new Size(20, 10),
            Modules = [new(new Rect(0, 0, 10, 10)), new(new Rect(10, 0, 10, 10), BarcodeModuleKind.Error)],
            Decorations = [new BarcodeShapeDecoration { Bounds = new Rect(0, 0, 4, 4), Brush = new ImmutableSolidColorBrush(Color.FromArgb(128, 255, 0, 0)) }],
        });
        Assert.StartsWith("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"20\" height=\"10\" viewBox=\"0 0 20 10\">", svg);
        Assert.Contains("<rect width=\"20\" height=\"10\" fill=\"#FFFFFF\"/>", svg);
        Assert.Contains("<path d=\"M0,0h10v10h-10z \" fill=\"#000000\" fill-rule=\"evenodd\"/>", svg);
        Assert.Contains("<path d=\"M10.5,0.5 L19.5,0.5 L19.5,9.5 L10.5,9.5 Z M10.5,0.5 L19.5,9.5 M19.5,0.5 L10.5,9.5\" stroke=\"#000000\" stroke-width=\"1\" fill=\"none\"/>", svg);
        Assert.Contains("<path d=\"M0,0h4v4h-4z \" fill=\"rgba(255,0,0,0.502)\"/>", svg);
    }
}
