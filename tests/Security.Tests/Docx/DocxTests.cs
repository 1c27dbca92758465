/*
 * Tests for the DOCX serializer, which is built on the Open XML SDK. Snapshots are written with
 * DocxSerializer and reopened with WordprocessingDocument, or packages are built by hand with the
 * SDK and read through DeserializeAsync. Several tests write the result back and then inspect the
 * new package. The sample snapshot, its checks, the PNG bytes and Find come from RtfTests, so the
 * DOCX and RTF paths are held to the same expectations. The last test checks how image nodes
 * become PNG payloads.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Avalonia;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Imaging;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Media;
using Avalonia.Platform;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Validation;
using Security.Tests.Rtf;
using Xunit;
using A = DocumentFormat.OpenXml.Drawing;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Security.Tests.Docx;

public class DocxTests
{
    [Fact]
    public void LoadingADocxIntoAFlowDocumentIsRefusedByTheLicenceCheck()
    {
        using var stream = new MemoryStream();
        // Writing a snapshot succeeds here. Loading it into a FlowDocument below fails inside a
        // type initializer, with the licence exception as the innermost cause.
        new DocxSerializer().Write(DocumentSnapshotBuilder.Create().AddParagraph("x").Build(), stream);
        // The stream is rewound so the reader starts at the beginning of the package, not at the
        // end where writing stopped. The same applies to every reread in this class.
        stream.Position = 0;

        var error = Assert.Throws<TypeInitializationException>(() => FlowDocument.Load(stream, new DocxSerializer()));
        Assert.IsType<LicenseException>(error.GetBaseException());
    }

    [Fact]
    public void WrittenSnapshotReadsBackWithFormattingListAndMergedCell()
    {
        using var stream = new MemoryStream();

        new DocxSerializer().Write(RtfTests.BuildSample(), stream);
        stream.Position = 0;
        using var document = WordprocessingDocument.Open(stream, false);
        // The written package has to pass the SDK validator with no errors before its content is
        // read back.
        Assert.Empty(new OpenXmlValidator().Validate(document));
        var snapshot = new DocumentSnapshotReader(document).BuildSnapshot();

        var image = RtfTests.AssertSample(snapshot);
        Assert.Equal((2.0, 3.0, "dot"), (image.Width, image.Height, image.AltText));
    }

    [Fact]
    public void PackageBuiltWithOpenXmlReadsStylesNumberingAndSpans()
    {
        using var stream = new MemoryStream();
        using (var package = WordprocessingDocument.Create(stream, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
        {
            var main = package.AddMainDocumentPart();
            // Title is based on Base, so a Title paragraph gets Base's bold and its 32 half-point
            // size, as well as Title's own centring.
            main.AddNewPart<StyleDefinitionsPart>().Styles = new W.Styles(
                new W.Style(new W.StyleRunProperties(new W.Bold(), new W.FontSize { Val = "32" })) { StyleId = "Base", Type = W.StyleValues.Paragraph },
                new W.Style(new W.BasedOn { Val = "Base" }, new W.StyleParagraphProperties(new W.Justification { Val = W.JustificationValues.Center })) { StyleId = "Title", Type = W.StyleValues.Paragraph });
            // Abstract numbering 0 sets level 0 to lower Roman starting at 4. Instance 1 points to
            // it, and the paragraphs refer to instance 1.
            main.AddNewPart<NumberingDefinitionsPart>().Numbering = new W.Numbering(
                new W.AbstractNum(new W.Level(new W.NumberingFormat { Val = W.NumberFormatValues.LowerRoman }, new W.StartNumberingValue { Val = 4 }) { LevelIndex = 0 }) { AbstractNumberId = 0 },
                new W.NumberingInstance(new W.AbstractNumId { Val = 0 }) { NumberID = 1 });
            main.Document = new W.Document(new W.Body(
                new W.Paragraph(new W.ParagraphProperties(new W.ParagraphStyleId { Val = "Title" }), new W.Run(new W.Text("Title"))),
                new W.Paragraph(new W.ParagraphProperties(new W.NumberingProperties(new W.NumberingLevelReference { Val = 0 }, new W.NumberingId { Val = 1 })),
                    new W.Run(new W.RunProperties(new W.Italic(), new W.Underline { Val = W.UnderlineValues.Double }), new W.Text("item"))),
                new W.Table(new W.TableProperties(new W.TableWidth { Width = "5000", Type = W.TableWidthUnitValues.Pct }), new W.TableGrid(new W.GridColumn { Width = "1500" }, new W.GridColumn { Width = "1500" }),
                    new W.TableRow(new W.TableCell(new W.TableCellProperties(new W.GridSpan { Val = 2 }), new W.Paragraph(new W.Run(new W.Text("wide")))))),
                new W.SectionProperties(new W.PageMargin { Top = 1000, Bottom = 1000, Left = 1200, Right = 1200, Header = 600, Footer = 500, Gutter = 0 })));
        }

        stream.Position = 0;
        var snapshot = new DocxSerializer().DeserializeAsync(stream).Result;

        // Passing exactMatch false accepts any type derived from BlockSnapshotNode. The centring
        // reaches the paragraph through BasedOn inheritance.
        var title = Assert.IsType<BlockSnapshotNode>(RtfTests.Find(snapshot, TextDocumentNodeKind.Paragraph), exactMatch: false);
        Assert.Equal(TextAlignment.Center, title.BlockFormatting.TextAlignment);
        // The inherited bold becomes a Bold node that holds the title text.
        Assert.Equal("Title", snapshot.GetText(RtfTests.Find(snapshot, TextDocumentNodeKind.Bold)));
        // Size 32 is in half-points, which is 16 points. Then 16 × 96 / 72 gives about 21.33
        // device-independent pixels, written here as 32 × 2 / 3.
        Assert.Equal(32 * 2.0 / 3.0, RtfTests.Find(snapshot, TextDocumentNodeKind.Span).TextElementFormatting.FontSize);
        var list = Assert.IsType<ListSnapshotNode>(RtfTests.Find(snapshot, TextDocumentNodeKind.List));
        Assert.Equal((TextMarkerStyle.LowerRoman, 4), (list.ListFormatting.MarkerStyle!.Value, list.ListFormatting.StartIndex!.Value));
        var underline = RtfTests.Find(snapshot, TextDocumentNodeKind.Underline);
        // The underline style is kept as DOCX-specific metadata on the run below the Underline
        // node.
        Assert.Equal("double", underline.EnumerateDescendants().First(n => n.Kind == TextDocumentNodeKind.Run).GetFormatMetadata<Avalonia.Controls.Documents.Serialization.Docx.DocxRunOptions>()!.UnderlineStyle);
        var cell = Assert.IsType<BlockSnapshotNode>(RtfTests.Find(snapshot, TextDocumentNodeKind.TableCell), exactMatch: false);
        Assert.Equal(2, cell.BlockFormatting.ColumnSpan);

        using var written = new MemoryStream();
        new DocxSerializer().Write(snapshot, written);
        using var reopened = WordprocessingDocument.Open(written, false);
        var body = reopened.MainDocumentPart!.Document!.Body!;
        var margin = body.Descendants<W.PageMargin>().Single();
        var width = body.Descendants<W.TableWidth>().First();
        // The header and footer distances and the 5000 pct table width survive the read and
        // rewrite. In pct units, 5000 fiftieths of a percent is the full 100 percent.
        Assert.Equal((600u, 500u, "5000", "pct"), (margin.Header!.Value, margin.Footer!.Value, width.Width!.Value, width.Type!.InnerText));
    }

    [Fact]
    public void ListOpenedAtLevelOneAndImageOnASectionBreakReadBack()
    {
        using var stream = new MemoryStream();
        using (var package = WordprocessingDocument.Create(stream, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
        {
            var main = package.AddMainDocumentPart();
            main.AddNewPart<NumberingDefinitionsPart>().Numbering = new W.Numbering(
                new W.AbstractNum(new W.Level(new W.NumberingFormat { Val = W.NumberFormatValues.LowerRoman }) { LevelIndex = 0 },
                    new W.Level(new W.NumberingFormat { Val = W.NumberFormatValues.Decimal }) { LevelIndex = 1 }) { AbstractNumberId = 0 },
                new W.NumberingInstance(new W.AbstractNumId { Val = 0 }) { NumberID = 1 });
            // Builds a paragraph on numbering instance 1 at the given level.
            W.Paragraph Item(int level, string text) => new(new W.ParagraphProperties(new W.NumberingProperties(new W.NumberingLevelReference { Val = level }, new W.NumberingId { Val = 1 })), new W.Run(new W.Text(text)));
            var image = main.AddImagePart(ImagePartType.Png);
            image.FeedData(new MemoryStream(RtfTests.Png));
            // The first item opens the list at level 1, before any level-0 item. The image sits in
            // a paragraph that carries section properties, which makes it a section break.
            main.Document = new W.Document(new W.Body(Item(1, "a"), Item(0, "b"),
                new W.Paragraph(new W.ParagraphProperties(new W.SectionProperties()), new W.Run(new W.Drawing(new A.Wordprocessing.Inline(new A.Graphic(new A.GraphicData(
                    new A.Pictures.Picture(new A.Pictures.BlipFill(new A.Blip { Embed = main.GetIdOfPart(image) })))))))),
                new W.Paragraph(new W.Run(new W.Text("after")))));
        }

        stream.Position = 0;
        var snapshot = new DocxSerializer().DeserializeAsync(stream).Result;

        var list = Assert.IsType<ListSnapshotNode>(RtfTests.Find(snapshot, TextDocumentNodeKind.List));
        // Both items end up in one lower Roman list, and their runs read "ab" in document order.
        Assert.Equal((TextMarkerStyle.LowerRoman, "ab"), (list.ListFormatting.MarkerStyle!.Value, string.Concat(list.EnumerateDescendants().Where(n => n.Kind == TextDocumentNodeKind.Run).Select(snapshot.GetText))));
        // The image bytes come through the section break unchanged.
        Assert.Equal(RtfTests.Png, Assert.IsType<ImageSnapshotNode>(RtfTests.Find(snapshot, TextDocumentNodeKind.Image)).ImageData.ToArray());

        using var written = new MemoryStream();
        new DocxSerializer().Write(snapshot, written);
        using var reopened = WordprocessingDocument.Open(written, false);
        var levels = reopened.MainDocumentPart!.NumberingDefinitionsPart!.Numbering!.Descendants<W.Level>();
        // Both levels are written back, and each has marker text for its own level only.
        Assert.Equal(new[] { "%1.", "%2." }, levels.Select(l => l.LevelText!.Val!.Value));
    }

    [Fact]
    public void ImagePayloadEncodesPixelsAsPngAndRefusesTheRest()
    {
        // Builds an image node from the given encoded data and optional raw pixels, with width and
        // height left as NaN.
        static ImageSnapshotNode Image(byte[] data, PixelHolder pixels = default) =>
            new(TextDocumentNodeKind.Image, 0, 1, SnapshotNode.EmptyChildren, data, null, double.NaN, double.NaN, default, null, null, pixels);
        var kinds = new[] { ImageKind.Png, ImageKind.Jpeg };
        // Two pixels, with their bytes in blue, green, red, alpha order.
        var bgra = new byte[] { 1, 2, 3, 255, 4, 5, 6, 255 };

        // With no encoded data but with raw pixels present, the payload is encoded as PNG.
        Assert.True(ImageReader.TryCreateImagePayload(Image([], new PixelHolder(bgra, new PixelSize(2, 1), 8, PixelFormat.Bgra8888)), kinds, ImageKind.Png, null!, out var png, out var kind));
        // A PNG starts with an 8-byte signature and a 25-byte IHDR chunk. So the next chunk's
        // length sits at offset 33 and its data at 41, and this code reads that data as the
        // zlib-compressed image.
        using var zlib = new ZLibStream(new MemoryStream(png.Slice(41, BinaryPrimitives.ReadInt32BigEndian(png.Span[33..])).ToArray()), CompressionMode.Decompress);
        var row = new byte[9];
        // One row is a filter byte plus 2 × 4 pixel bytes, 9 bytes in all.
        zlib.ReadExactly(row);
        // The IHDR width and height are at offsets 16 and 20, after the signature and the chunk's
        // length and type fields.
        Assert.Equal((ImageKind.Png, 2, 1), (kind, BinaryPrimitives.ReadInt32BigEndian(png.Span[16..]), BinaryPrimitives.ReadInt32BigEndian(png.Span[20..])));
        // The row holds filter 0, then each pixel reordered to red, green, blue, alpha, so
        // 1,2,3,255 becomes 3,2,1,255.
        Assert.Equal(new byte[] { 0, 3, 2, 1, 255, 6, 5, 4, 255 }, row);
        // Three arbitrary bytes with no pixels give no payload.
        Assert.False(ImageReader.TryCreateImagePayload(Image([1, 2, 3]), kinds, ImageKind.Png, new(), out _, out _));
        // These four bytes are refused when MaxImageBytes is set to 3.
        Assert.False(ImageReader.TryCreateImagePayload(Image([0xFF, 0xD8, 0xFF, 0]), kinds, ImageKind.Png, new() { MaxImageBytes = 3 }, out _, out _));
    }
}
