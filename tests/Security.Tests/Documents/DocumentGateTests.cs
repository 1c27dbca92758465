using System;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Headless.XUnit;
using Xunit;

namespace Security.Tests.Documents;

public class DocumentGateTests
{
    // The document library checks its licence in the static constructors of FlowDocument, TextDocument and
    // RichTextElement; no licence is installed, so each use is refused, and refused again on a second try.
    // (FlowDocument's static fields reach RichTextElement first, so its refusal wraps RichTextElement's.)
    [AvaloniaFact]
    public void DocumentsElementsAndEditorAreRefused()
    {
        Action[] uses =
        [
            () => new FlowDocument(),
            () => new TextDocument(),
            () => new Paragraph(),
            () => FlowDocumentBuilder.Create().Build(),
            () => FlowDocument.FromSnapshot(DocumentSnapshotBuilder.Create().AddParagraph("a").Build()),
            () => new RichTextEditor(),
        ];
        foreach (var use in uses)
        {
            for (int attempt = 0; attempt < 2; attempt++)
            {
                Exception e = Assert.Throws<TypeInitializationException>(use);
                while (e is TypeInitializationException { InnerException: { } inner })
                    e = inner;
                Assert.Equal(CynoNor.Licensing.Strings.NoLicenseFound, Assert.IsType<global::LicenseException>(e).Message);
            }
        }
    }
}
