/*
 * Turns a stream of RTF tokens into a DocumentSnapshot. ParseDocument pulls tokens from the
 * tokenizer, and ProcessToken routes each one to group handling, control-word handling, control
 * symbols or text. Character and paragraph formatting lives in an RtfGroupState that is saved on a
 * stack at each group start and restored at each group end. The font, colour, list and override
 * tables, the open table, list nesting, hyperlink collection and picture capture live in fields
 * that outlast groups. Text gathers in a buffer and becomes a formatted run whenever formatting
 * changes or a structural word arrives. Paragraphs, lists, table parts and sections are opened
 * lazily on the DocumentSnapshotBuilder, and ParseDocument closes whatever is still open before
 * Build.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization;
using Avalonia.Controls.Documents.Serialization.Authoring;
using Avalonia.Controls.Documents.Serialization.Rtf;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Layout;
using Avalonia.Media;

/// <summary>
/// Holds the state for one parse. ParseDocument reads the tokenizer to its end and does not reset
/// any of the fields below, so each instance serves a single document. All output goes through the
/// builder, which is created in the constructor and built once at the end of ParseDocument.
/// </summary>
internal sealed class RtfParser
{
  private readonly RtfTokenizer tokenizer;
  /// <summary>
  /// Saved outer states, one per open group. PushGroup and PopGroup keep groupDepth equal to this
  /// stack's count, and the field, hyperlink and picture depths are compared against that depth.
  /// </summary>
  private readonly Stack<RtfGroupState> groupStack;
  private readonly FontTable fontTable;
  private readonly ColorTable colorTable;
  private readonly StringBuilder textBuffer;
  private readonly DocumentSnapshotBuilder builder;
  private readonly IRtfTraceSink trace;
  private readonly DocumentSerializerOptions options;
  /// <summary>
  /// The formatting in effect for the current group. Control words change it, and PopGroup replaces
  /// it with the saved outer state.
  /// </summary>
  private RtfGroupState state;
  /// <summary>
  /// A copy taken at the end of each paragraph. A later paragraph with the same nonzero left
  /// indent, while lists are open, counts as a continuation of the list rather than ending it.
  /// </summary>
  private RtfGroupState previousParagraphState;
  private int groupDepth;
  private bool sawRtfHeader;
  /// <summary>
  /// The font-table index that the buffered font name will be stored under, set by \f inside the
  /// font table.
  /// </summary>
  private int currentFontIndex;
  private readonly StringBuilder fontNameBuffer;
  /// <summary>
  /// Colour-table components gathered from \red, \green and \blue until a ';' closes the entry.
  /// hasColorComponent tells an entry with values apart from an empty one.
  /// </summary>
  private int red;
  private int green;
  private int blue;
  private bool hasColorComponent;
  /// <summary>
  /// These flags track which table parts are open on the builder, so each Ensure method starts a
  /// part only once and each End method only closes an open one.
  /// </summary>
  private bool tableOpen;
  private bool rowOpen;
  private bool cellOpen;
  /// <summary>
  /// The column descriptor text from an acdtblcols group. ApplyTableLayout reads it, and CloseTable
  /// clears it.
  /// </summary>
  private string tableColumnSpec;
  private int? tableMarginTop;
  private int? tableMarginRight;
  private int? tableMarginBottom;
  /// <summary>
  /// The \trleft offset of the current row, kept outside the group state so that it survives until
  /// the table closes. It is the first cell's left edge and the table's left margin.
  /// </summary>
  private int rowLeftTwips;
  /// <summary>
  /// Index of the next cell in the current row. It selects the per-cell lists built from \cellx and
  /// goes back to 0 at each row end.
  /// </summary>
  private int cellIndex;
  /// <summary>
  /// List padding parsed from an acdlistpad group. The next root list that EnsureListItemStarted
  /// opens consumes it, in place of padding derived from the level indents.
  /// </summary>
  private Thickness? pendingListPadding;
  /// <summary>
  /// True once the current list paragraph has its list item on the builder. EnsureListItemStarted
  /// adds an item only while this is false.
  /// </summary>
  private bool listItemStarted;
  /// <summary>
  /// Set when a list paragraph ends. The list stays open until a later word or text shows whether
  /// the next paragraph continues the list or leaves it.
  /// </summary>
  private bool listPendingClose;
  /// <summary>
  /// True after a paragraph end whose successor has not been added to the builder yet. EmitRun or
  /// AddBodyInline add it only when more body content arrives outside tables and lists.
  /// </summary>
  private bool paragraphPending;
  /// <summary>
  /// Set at section boundaries so that the next paragraph end without content does not add an empty
  /// paragraph. EndParagraph clears it.
  /// </summary>
  private bool suppressEmptyParagraph;
  /// <summary>
  /// True once the current paragraph or cell has received non-empty text, a line break, a link's
  /// content or an image.
  /// </summary>
  private bool paragraphHasContent;
  private bool sectionOpen;
  /// <summary>
  /// Target taken from the last HYPERLINK field instruction. A following fldrslt group is collected
  /// into hyperlinkInlines and then wrapped as a link.
  /// </summary>
  private string hyperlinkTarget;
  private List<InlineDraft> hyperlinkInlines;
  /// <summary>
  /// While true, runs, line breaks and images go into hyperlinkInlines instead of the body.
  /// </summary>
  private bool inHyperlinkResult;
  /// <summary>
  /// Working values for the list-table entry being read. CommitListLevel and CommitListDefinition
  /// move them into listDefinitions.
  /// </summary>
  private int pendingListId;
  private List<ListLevel> pendingListLevels;
  private ListLevel pendingListLevel;
  /// <summary>
  /// inListLevel is true between \listlevel and the commit of that level. inLevelText marks the
  /// span between \leveltext and \levelnumbers, whose characters feed levelBulletChar.
  /// </summary>
  private bool inListLevel;
  private bool inLevelText;
  private int levelFontIndex;
  private byte levelBulletChar;
  /// <summary>
  /// The \ls number and \listid of the list override being read. CommitListOverride stores the pair
  /// once both are nonzero.
  /// </summary>
  private int overrideIndex;
  private int overrideListId;
  /// <summary>
  /// Set by any page-margin word. Page padding is written only when it is true, with the default
  /// values filling any side that was never given.
  /// </summary>
  private bool hasPageMargins;
  private int? paperWidth;
  private int? paperHeight;
  /// <summary>
  /// Bytes decoded from the hex text of the current picture. The buffer is dropped once it passes
  /// the configured size limit.
  /// </summary>
  private MemoryStream pictureData;
  private bool inPicture;
  private bool pictureTooLarge;
  private bool pictureIsBinary;
  private string pictureType;
  private int pictureWidth;
  private int pictureHeight;
  private int pictureGoalWidth;
  private int pictureGoalHeight;
  /// <summary>
  /// The table-level borders, taken from the last row that set each side. ApplyTableBorders applies
  /// them when the table ends.
  /// </summary>
  private BorderSpec tableTopBorder;
  private BorderSpec tableLeftBorder;
  private BorderSpec tableRightBorder;
  private BorderSpec tableBottomBorder;
  /// <summary>
  /// Text buffers for the acd descriptor groups. Each one is cleared when its group opens and
  /// parsed when its group closes.
  /// </summary>
  private readonly StringBuilder tableColumnSpecBuffer = new StringBuilder(64);
  private readonly StringBuilder tableMarginBuffer = new StringBuilder(64);
  private readonly StringBuilder paragraphPaddingBuffer = new StringBuilder(64);
  private readonly StringBuilder listPaddingBuffer = new StringBuilder(64);
  private readonly StringBuilder sectionBuffer = new StringBuilder(128);
  /// <summary>
  /// One entry for each list or nested list open on the builder, with the top entry as the
  /// innermost. Each entry records its level, marker style, the left indent at open time and the
  /// \ls override index, which ListStyleChanged compares.
  /// </summary>
  private readonly Stack<(int Level, TextMarkerStyle Style, int ParentLeftIndentTwips, int ParentListKind)> listStack = new();
  /// <summary>
  /// Level of the innermost open list, or -1 when no list is open.
  /// </summary>
  private int openListLevel = -1;
  private readonly StringBuilder fieldInstructionBuffer = new StringBuilder(64);
  /// <summary>
  /// Group depths at which the current field instruction and the hyperlink result began, or -1 when
  /// none is active.
  /// </summary>
  private int fieldInstructionDepth = -1;
  private int fieldResultDepth = -1;
  /// <summary>
  /// listDefinitions maps a \listid to its levels. listOverrides maps an \ls number to a \listid,
  /// so \ls in body text is resolved through both maps.
  /// </summary>
  private readonly Dictionary<int, RtfParser.ListDefinition> listDefinitions = new Dictionary<int, RtfParser.ListDefinition>();
  private readonly Dictionary<int, int> listOverrides = new Dictionary<int, int>();
  /// <summary>
  /// Page margins in twips. These values stand in when a margin word has no parameter and for the
  /// sides that were never set.
  /// </summary>
  private int marginLeft = 1800;
  private int marginRight = 1800;
  private int marginTop = 1440;
  private int marginBottom = 1440;
  /// <summary>
  /// High half of a byte waiting for its low hex digit, or -1 when none is waiting. It lets a byte
  /// be split across two text tokens.
  /// </summary>
  private int pendingHexNibble = -1;
  /// <summary>
  /// Group depth of the pict destination. The picture ends when a group closes below this depth.
  /// </summary>
  private int pictureDepth = -1;
  private int pictureScaleX = 100;
  private int pictureScaleY = 100;
  /// <summary>
  /// Cell edges of each row of the open table, in twips. ApplyTableLayout turns them into the
  /// column grid and the cell spans when the table ends.
  /// </summary>
  private readonly List<List<RtfParser.RtfCellSpec>> tableRows = new List<List<RtfParser.RtfCellSpec>>();
  /// <summary>
  /// \ilvl values are clamped to this index, so list levels run from 0 to 8.
  /// </summary>
  private const int MaxListLevelIndex = 8;

  /// <summary>
  /// Only the tokenizer is required. Every trace call uses ?. so a null sink turns tracing off, and
  /// missing options fall back to a default DocumentSerializerOptions, whose MaxImageBytes limits
  /// picture size.
  /// </summary>
  public RtfParser(RtfTokenizer tokenizer, IRtfTraceSink trace = null, DocumentSerializerOptions options = null)
  {
    this.tokenizer = tokenizer ?? throw new ArgumentNullException(nameof (tokenizer));
    this.groupStack = new Stack<RtfGroupState>(32);
    this.fontTable = new FontTable();
    this.colorTable = new ColorTable();
    this.textBuffer = new StringBuilder(256);
    this.fontNameBuffer = new StringBuilder(64);
    this.builder = DocumentSnapshotBuilder.Create();
    this.state = RtfGroupState.Default;
    this.previousParagraphState = this.state;
    this.trace = trace;
    this.options = options ?? new DocumentSerializerOptions();
  }

  /// <summary>
  /// Records one colour component for the colour-table entry being read. A missing parameter counts
  /// as 0, and the entry is only added to the colour table when HandleDestinationText sees its
  /// closing ';'.
  /// </summary>
  private void HandleColorTableWord(string word, int? parameter)
  {
    switch (word)
    {
      case "red":
        this.red = parameter.GetValueOrDefault();
        this.hasColorComponent = true;
        break;
      case "green":
        this.green = parameter.GetValueOrDefault();
        this.hasColorComponent = true;
        break;
      case "blue":
        this.blue = parameter.GetValueOrDefault();
        this.hasColorComponent = true;
        break;
    }
  }

  /// <summary>
  /// True once a \rtf word has been handled outside any skipped destination.
  /// </summary>
  public bool IsRtfDocument => this.sawRtfHeader;

  /// <summary>
  /// Cancellation is checked before every token. After the last token, FlushText runs before
  /// CloseTable so that trailing text lands in the still-open cell. An open section is then ended,
  /// and page formatting is set before Build.
  /// </summary>
  public DocumentSnapshot ParseDocument(CancellationToken cancellationToken = default (CancellationToken))
  {
    while (!this.tokenizer.IsAtEnd)
    {
      cancellationToken.ThrowIfCancellationRequested();
      RtfToken token = this.tokenizer.ReadToken();
      this.ProcessToken(token);
    }
    this.FlushText();
    this.CloseTable();
    if (this.sectionOpen)
    {
      this.builder.EndSection();
      this.sectionOpen = false;
    }
    this.ApplyDocumentFormatting();
    return this.builder.Build();
  }

  /// <summary>
  /// Page padding is set only if a margin word was seen, in left, top, right, bottom order.
  /// Example: only \margl720 gives a left of TwipsToPixels(720), with 1440, 1800 and 1440 twips for
  /// top, right and bottom. A paper width or height is only marked fixed when one was given.
  /// </summary>
  private void ApplyDocumentFormatting()
  {
    Thickness? pagePadding = this.hasPageMargins
      ? new Thickness(RtfGroupState.TwipsToPixels(this.marginLeft), RtfGroupState.TwipsToPixels(this.marginTop), RtfGroupState.TwipsToPixels(this.marginRight), RtfGroupState.TwipsToPixels(this.marginBottom))
      : null;
    DocumentFormatting documentFormatting = new DocumentFormatting()
    {
      PagePadding = pagePadding,
      PageWidth = this.paperWidth.HasValue ? RtfGroupState.TwipsToPixels(this.paperWidth.Value) : null,
      IsPageWidthFixed = this.paperWidth.HasValue,
      PageHeight = this.paperHeight.HasValue ? RtfGroupState.TwipsToPixels(this.paperHeight.Value) : null,
      IsPageHeightFixed = this.paperHeight.HasValue
    };
    this.builder.SetDocumentFormatting(documentFormatting);
  }

  /// <summary>
  /// Token kinds not listed here are ignored.
  /// </summary>
  private void ProcessToken(RtfToken token)
  {
    switch (token.Kind)
    {
      case RtfTokenKind.GroupStart:
        this.PushGroup();
        break;
      case RtfTokenKind.GroupEnd:
        this.PopGroup();
        break;
      case RtfTokenKind.ControlWord:
        this.HandleControlWord(token.Text, token.Parameter);
        break;
      case RtfTokenKind.ControlSymbol:
        this.HandleControlSymbol(token.Text);
        break;
      case RtfTokenKind.Text:
        this.HandleText(token.Text);
        break;
    }
  }

  /// <summary>
  /// The current state is saved rather than changed. Words inside the new group change state, and
  /// PopGroup restores the saved copy.
  /// </summary>
  private void PushGroup()
  {
    this.groupStack.Push(this.state);
    ++this.groupDepth;
  }

  /// <summary>
  /// Restores the outer state and then finishes any destination that the closing group owned. The
  /// destination has to be read before the restore, because afterwards state holds the outer
  /// group's values.
  /// </summary>
  private void PopGroup()
  {
    // A '}' without a matching '{' is ignored.
    if (this.groupStack.Count <= 0)
      return;
    string destination = this.state.Destination;
    bool keepLegacyList = false;
    TextMarkerStyle markerStyle = TextMarkerStyle.None;
    int listStart = 0;
    // A legacy \pn group sets its list settings inside its own group, so they are copied out here
    // to outlast the restore below.
    if (destination == "pn" && this.state.InList)
    {
      keepLegacyList = true;
      markerStyle = this.state.ListMarkerStyle;
      listStart = this.state.ListStart;
    }
    // Body text waiting in the buffer that is only whitespace is dropped when a descriptor group
    // closes, instead of becoming a run.
    if (RtfParser.IsCustomDestination(destination))
      this.DiscardWhitespaceText();
    // Flushing before the restore lets buffered text keep the closing group's formatting. After
    // the restore it would take the outer group's formatting.
    this.FlushText();
    this.state = this.groupStack.Pop();
    --this.groupDepth;
    if (keepLegacyList)
    {
      this.state.InList = true;
      this.state.ListMarkerStyle = markerStyle;
      this.state.ListStart = listStart;
      this.listPendingClose = false;
      // A legacy list with no indents of its own gets a 720-twip left indent and a -360-twip
      // first-line indent.
      if (this.state.LeftIndentTwips == 0)
        this.state.LeftIndentTwips = 720;
      if (this.state.FirstLineIndentTwips == 0)
        this.state.FirstLineIndentTwips = -360;
    }
    // The list and override tables are committed only when their outermost group closes. Inner
    // groups inherit the same destination, so closing them commits nothing.
    if (destination == "listtable" && this.state.Destination != "listtable")
      this.CommitListDefinition();
    else if (destination == "listoverridetable" && this.state.Destination != "listoverridetable")
      this.CommitListOverride();
    else if (destination == "fldinst" && this.groupDepth == this.fieldInstructionDepth - 1)
    {
      if (!this.inHyperlinkResult)
        this.hyperlinkTarget = RtfParser.ExtractHyperlinkTarget(this.fieldInstructionBuffer.ToString());
      this.fieldInstructionBuffer.Clear();
      this.fieldInstructionDepth = -1;
    }
    else if (destination == "acdtblcols")
      this.ApplyTableColumnSpec();
    else if (destination == "acdpad")
      this.ApplyParagraphPadding();
    else if (destination == "acdtblmargin")
      this.ApplyTableMargins();
    else if (destination == "acdlistpad")
      this.ApplyListPadding();
    else if (destination == "acdsect")
      this.ApplySectionDescriptor();
    else if (destination == "pict" && this.groupDepth < this.pictureDepth)
      this.EndPicture();
    // A link result ends when the group that entered it closes, or at an enclosing group when its
    // own group was never closed; nested groups and fields inside it do not end it.
    if (!this.inHyperlinkResult || this.fieldResultDepth < 0 || this.groupDepth >= this.fieldResultDepth)
      return;
    this.CompleteHyperlink();
    this.fieldResultDepth = -1;
  }

  /// <summary>
  /// Applies one control word to the current state, or hands it to the active destination. Words
  /// that set formatting flush buffered text first, so earlier text keeps its old formatting.
  /// </summary>
  private void HandleControlWord(string word, int? parameter)
  {
    // When the enclosing group is being skipped, words are dropped before TryEnterDestination
    // runs. Entering a destination clears SkipDestination, so without this check a destination
    // word inside a skipped group would turn parsing back on.
    if (this.groupStack.Count > 0 && this.groupStack.Peek().SkipDestination)
      return;
    if (this.TryEnterDestination(word) || this.state.SkipDestination)
      return;
    // Inside a destination, words go to that destination's handler. A field result is the
    // exception and is read as body text.
    if (!string.IsNullOrEmpty(this.state.Destination) && this.state.Destination != "fldrslt")
    {
      this.HandleDestinationControlWord(word, parameter);
      return;
    }
    // While a list is waiting to close, a list word such as \ls keeps it open, and a table or
    // section word closes it at once.
    if (this.listPendingClose && RtfParser.IsListControlWord(word))
      this.listPendingClose = false;
    else if (this.listPendingClose && RtfParser.IsListBreakingControlWord(word))
      this.CloseLists(false);
    switch (word)
    {
      case "rtf":
        this.sawRtfHeader = true;
        return;
      case "deff":
        this.fontTable.DefaultFontIndex = parameter.GetValueOrDefault();
        return;
      case "uc":
        this.state.UnicodeSkipCount = parameter.GetValueOrDefault(1);
        return;
      case "margl":
        this.marginLeft = parameter.GetValueOrDefault(1800);
        this.hasPageMargins = true;
        return;
      case "margr":
        this.marginRight = parameter.GetValueOrDefault(1800);
        this.hasPageMargins = true;
        return;
      case "margt":
        this.marginTop = parameter.GetValueOrDefault(1440);
        this.hasPageMargins = true;
        return;
      case "margb":
        this.marginBottom = parameter.GetValueOrDefault(1440);
        this.hasPageMargins = true;
        return;
      case "paperw":
        this.paperWidth = parameter;
        return;
      case "paperh":
        this.paperHeight = parameter;
        return;
      // parameter != 0 is true for a missing parameter, so \b turns bold on and \b0 turns it off.
      // The same pattern holds for italic, strike and overline.
      case "b":
        this.FlushText();
        this.trace?.Trace("ParseControlWord.b", this.state, "b", null);
        this.state.Bold = parameter != 0;
        return;
      case "i":
        this.FlushText();
        this.trace?.Trace("ParseControlWord.i", this.state, "i", null);
        this.state.Italic = parameter != 0;
        return;
      case "ul":
      case "uld":
      case "uldb":
      case "ulw":
      case "uldash":
      case "uldashd":
      case "uldashdd":
      case "ulth":
      case "ulwave":
      case "ulhwave":
        this.FlushText();
        this.trace?.Trace("ParseControlWord.ul", this.state, word, null);
        this.state.Underline = parameter != 0;
        this.state.UnderlineStyle = RtfParser.GetUnderlineStyle(word, parameter);
        return;
      case "ulnone":
      case "ul0":
        this.FlushText();
        this.trace?.Trace("ParseControlWord.ulnone", this.state, "ulnone", null);
        this.state.Underline = false;
        this.state.UnderlineStyle = UnderlineStyle.None;
        return;
      case "strike":
        this.FlushText();
        this.state.Strikethrough = parameter != 0;
        return;
      case "ol":
        this.FlushText();
        this.state.Overline = parameter != 0;
        return;
      case "olnone":
        this.FlushText();
        this.state.Overline = false;
        return;
      case "super":
        this.FlushText();
        this.trace?.Trace("ParseControlWord.super", this.state, "super", null);
        this.state.Superscript = true;
        this.state.Subscript = false;
        return;
      case "sub":
        this.FlushText();
        this.trace?.Trace("ParseControlWord.sub", this.state, "sub", null);
        this.state.Subscript = true;
        this.state.Superscript = false;
        return;
      case "nosupersub":
        this.FlushText();
        this.state.Superscript = false;
        this.state.Subscript = false;
        return;
      case "f":
        this.FlushText();
        this.state.FontIndex = parameter.GetValueOrDefault();
        this.state.HasFontIndex = true;
        return;
      // When \fs has no parameter the size is 24 half-points, which BuildTextElementFormatting
      // treats as the default size and leaves unset.
      case "fs":
        this.FlushText();
        this.state.FontSizeHalfPoints = parameter.GetValueOrDefault(24);
        return;
      case "cf":
        this.FlushText();
        this.state.ForegroundColorIndex = parameter.GetValueOrDefault();
        return;
      // \cb and \highlight both set the character background index.
      case "cb":
      case "highlight":
        this.FlushText();
        this.state.BackgroundColorIndex = parameter.GetValueOrDefault();
        return;
      case "plain":
        this.FlushText();
        this.ResetCharacterFormatting();
        return;
      case "par":
        this.EndParagraph();
        return;
      case "sect":
        this.HandleSectionBreak();
        return;
      case "line":
        this.FlushText();
        this.EmitLineBreak();
        return;
      // \pard resets paragraph, list and table state, so \intbl and \ls have to be repeated in
      // each paragraph that belongs to a table or list.
      case "pard":
        this.FlushText();
        this.ResetParagraphFormatting();
        this.trace?.Trace("StateTransition.ResetParagraph", this.state, "pard", null);
        return;
      // Alignment, indent, spacing and keep words change state without flushing, because they
      // apply to the paragraph as a whole when it is built.
      case "ql":
        this.state.TextAlignment = TextAlignment.Left;
        return;
      case "qc":
        this.state.TextAlignment = TextAlignment.Center;
        return;
      case "qr":
        this.state.TextAlignment = TextAlignment.Right;
        return;
      case "qj":
        this.state.TextAlignment = TextAlignment.Justify;
        return;
      case "li":
        this.state.LeftIndentTwips = parameter.GetValueOrDefault();
        return;
      case "ri":
        this.state.RightIndentTwips = parameter.GetValueOrDefault();
        return;
      case "fi":
        this.state.FirstLineIndentTwips = parameter.GetValueOrDefault();
        return;
      case "sb":
        this.state.SpaceBeforeTwips = parameter.GetValueOrDefault();
        return;
      case "sa":
        this.state.SpaceAfterTwips = parameter.GetValueOrDefault();
        return;
      case "sl":
        this.state.LineSpacingTwips = parameter.GetValueOrDefault();
        return;
      // \slmult1 selects multiple spacing for the \sl value. Any other value, or none, selects
      // auto.
      case "slmult":
        this.state.LineSpacingRule = parameter.GetValueOrDefault() == 1 ? LineSpacingRule.Multiple : LineSpacingRule.Auto;
        return;
      case "rtlpar":
        this.state.FlowDirection = FlowDirection.RightToLeft;
        return;
      case "ltrpar":
        this.state.FlowDirection = FlowDirection.LeftToRight;
        return;
      // With no parameter, \keepn, \keep and \pagebb switch the option on.
      case "keepn":
        this.state.KeepWithNext = parameter.GetValueOrDefault(1) != 0;
        return;
      case "keep":
        this.state.KeepTogether = parameter.GetValueOrDefault(1) != 0;
        return;
      case "pagebb":
        this.state.PageBreakBefore = parameter.GetValueOrDefault(1) != 0;
        return;
      case "widctlpar":
        this.state.WidowControl = true;
        return;
      case "nowidctlpar":
        this.state.WidowControl = false;
        return;
      // Tab alignment and leader words only set pending values. The next \tx uses them, and
      // AddTabStop then resets them.
      case "tql":
        this.state.PendingTabAlignment = TabStopAlignment.Left;
        return;
      case "tqc":
        this.state.PendingTabAlignment = TabStopAlignment.Center;
        return;
      case "tqr":
        this.state.PendingTabAlignment = TabStopAlignment.Right;
        return;
      case "tqdec":
        this.state.PendingTabAlignment = TabStopAlignment.Decimal;
        return;
      case "tb":
        this.state.PendingTabAlignment = TabStopAlignment.Bar;
        return;
      case "tldot":
        this.state.PendingTabLeader = TabStopLeader.Dotted;
        return;
      case "tlhyph":
        this.state.PendingTabLeader = TabStopLeader.Dashed;
        return;
      case "tlul":
        this.state.PendingTabLeader = TabStopLeader.Underline;
        return;
      case "tlth":
        this.state.PendingTabLeader = TabStopLeader.Thick;
        return;
      case "tleq":
        this.state.PendingTabLeader = TabStopLeader.Equal;
        return;
      case "tx":
        this.AddTabStop(parameter.GetValueOrDefault());
        return;
      // A border-side word selects which paragraph border the following width, style, colour and
      // space words change. It also turns that side on with a single style unless a style is
      // already set.
      case "brdrt":
        this.state.CurrentBorderSide = BorderSide.Top;
        this.EnableBorder(BorderSide.Top);
        return;
      case "brdrl":
        this.state.CurrentBorderSide = BorderSide.Left;
        this.EnableBorder(BorderSide.Left);
        return;
      case "brdrr":
        this.state.CurrentBorderSide = BorderSide.Right;
        this.EnableBorder(BorderSide.Right);
        return;
      case "brdrb":
        this.state.CurrentBorderSide = BorderSide.Bottom;
        this.EnableBorder(BorderSide.Bottom);
        return;
      // Border style, width, colour and space words go to the selected cell border side first,
      // then to the selected row border side, and otherwise to the paragraph border.
      case "brdrs":
        this.SetBorderStyle(BlockBorderStyle.Single);
        return;
      case "brdrdb":
        this.SetBorderStyle(BlockBorderStyle.Double);
        return;
      case "brdrdot":
        this.SetBorderStyle(BlockBorderStyle.Dotted);
        return;
      case "brdrdash":
        this.SetBorderStyle(BlockBorderStyle.Dashed);
        return;
      case "brdrdashd":
        this.SetBorderStyle(BlockBorderStyle.DashDot);
        return;
      case "brdrdashdd":
        this.SetBorderStyle(BlockBorderStyle.DashDotDot);
        return;
      case "brdrth":
        this.SetBorderStyle(BlockBorderStyle.Thick);
        return;
      case "brdrwavy":
        this.SetBorderStyle(BlockBorderStyle.Wave);
        return;
      case "brdrw":
        this.SetBorderWidth(parameter.GetValueOrDefault());
        return;
      case "brdrcf":
        this.SetBorderColor(parameter.GetValueOrDefault());
        return;
      case "brsp":
        this.SetBorderSpace(parameter.GetValueOrDefault());
        return;
      // Only the shading percent changes here. The shading colours come from \cbpat and \cfpat.
      case "shading":
        this.state.Shading = this.state.Shading with { Percent = parameter.GetValueOrDefault() };
        this.trace?.Trace("ParseControlWord.shading", this.state, "shading", null);
        return;
      case "cbpat":
        this.trace?.Trace("ParseControlWord.cbpat.Before", this.state, "cbpat", null);
        this.SetShadingBackground(parameter.GetValueOrDefault());
        this.trace?.Trace("ParseControlWord.cbpat.After", this.state, "cbpat", null);
        return;
      case "cfpat":
        this.trace?.Trace("ParseControlWord.cfpat.Before", this.state, "cfpat", null);
        this.SetShadingForeground(parameter.GetValueOrDefault());
        this.trace?.Trace("ParseControlWord.cfpat.After", this.state, "cfpat", null);
        return;
      // Resolves \ls through listOverrides to a \listid and then through listDefinitions to its
      // levels. The current \ilvl picks the level, and an index out of range falls back to level
      // 0. Indents are filled in only when they are still zero. Example: a level whose LeftIndent
      // is 48 pixels gives 720 twips through the factor of 15. An unknown \ls still marks the
      // paragraph as a list.
      case "ls":
        this.state.InList = true;
        this.state.ListOverrideIndex = parameter.GetValueOrDefault();
        if (this.listOverrides.TryGetValue(this.state.ListOverrideIndex, out int listId))
        {
          this.state.ListId = listId;
          if (this.listDefinitions.TryGetValue(listId, out RtfParser.ListDefinition definition))
          {
            this.state.ListLevels = definition.Levels;
            if (definition.Levels.Count > 0)
            {
              int levelIndex = this.state.ListLevelIndex;
              if (levelIndex < 0 || levelIndex >= definition.Levels.Count)
                levelIndex = 0;
              ListLevel level = definition.Levels[levelIndex];
              this.state.ListMarkerStyle = level.MarkerStyle;
              this.state.ListStart = level.StartIndex;
              if (this.state.LeftIndentTwips == 0 && level.LeftIndent > 0.0)
                this.state.LeftIndentTwips = (int) (level.LeftIndent * 15.0);
              if (this.state.FirstLineIndentTwips == 0 && level.FirstLineIndent != 0.0)
                this.state.FirstLineIndentTwips = (int) (level.FirstLineIndent * 15.0);
            }
          }
        }
        this.listPendingClose = false;
        return;
      // Clamps the level and applies that level's marker and start. The state's indent takes the
      // level's indent only if it is zero or still equal to level 0's indent. Example: level 0 is
      // 720 twips and level 1 is 1440. With LeftIndentTwips 720, \ilvl1 gives 1440. An explicit
      // 900 is kept.
      case "ilvl":
        this.trace?.Trace("ParseControlWord.ilvl.Before", this.state, "ilvl", null);
        this.state.ListLevelIndex = Math.Min(parameter.GetValueOrDefault(), RtfParser.MaxListLevelIndex);
        if (this.state.ListLevels != null && this.state.ListLevelIndex >= 0 && this.state.ListLevelIndex < this.state.ListLevels.Count)
        {
          ListLevel level = this.state.ListLevels[this.state.ListLevelIndex];
          this.state.ListMarkerStyle = level.MarkerStyle;
          this.state.ListStart = level.StartIndex;
          int baseLeftIndent = this.state.ListLevels.Count <= 0 || !(this.state.ListLevels[0].LeftIndent > 0.0) ? 0 : (int) (this.state.ListLevels[0].LeftIndent * 15.0);
          int baseFirstLineIndent = this.state.ListLevels.Count <= 0 || this.state.ListLevels[0].FirstLineIndent == 0.0 ? 0 : (int) (this.state.ListLevels[0].FirstLineIndent * 15.0);
          bool inheritLeftIndent = this.state.LeftIndentTwips == 0 || this.state.LeftIndentTwips == baseLeftIndent;
          bool inheritFirstLineIndent = this.state.FirstLineIndentTwips == 0 || this.state.FirstLineIndentTwips == baseFirstLineIndent;
          if (inheritLeftIndent && level.LeftIndent > 0.0)
            this.state.LeftIndentTwips = (int) (level.LeftIndent * 15.0);
          if (inheritFirstLineIndent && level.FirstLineIndent != 0.0)
            this.state.FirstLineIndentTwips = (int) (level.FirstLineIndent * 15.0);
        }
        this.trace?.Trace("ParseControlWord.ilvl.After", this.state, "ilvl", null);
        this.listPendingClose = false;
        return;
      // A row definition starts. Every per-cell list and every pending cell value is replaced, so
      // cell properties from earlier rows never carry over.
      case "trowd":
        this.DiscardWhitespaceText();
        this.state.RowDefinitionActive = true;
        this.state.CellRightBoundaries = new List<int>();
        this.state.CellBackgroundIndices = new List<int>();
        this.state.CellTopBorders = new List<BorderSpec>();
        this.state.CellLeftBorders = new List<BorderSpec>();
        this.state.CellRightBorders = new List<BorderSpec>();
        this.state.CellBottomBorders = new List<BorderSpec>();
        this.state.CellPaddings = new List<(int, int, int, int)>();
        this.state.CellVMergeFirst = new List<bool>();
        this.state.CellVMergeContinue = new List<bool>();
        this.state.CellVerticalAlignments = new List<VerticalAlignment?>();
        this.state.PendingVMergeFirst = false;
        this.state.PendingVMergeContinue = false;
        this.state.PendingCellVerticalAlignment = new VerticalAlignment?();
        this.state.PendingCellBackgroundIndex = 0;
        this.state.PendingCellTopBorder = new BorderSpec();
        this.state.PendingCellLeftBorder = new BorderSpec();
        this.state.PendingCellRightBorder = new BorderSpec();
        this.state.PendingCellBottomBorder = new BorderSpec();
        this.state.PendingCellPadding = default((int, int, int, int));
        this.state.RowPadding = default((int?, int?, int?, int?));
        this.state.RowBackgroundIndex = 0;
        this.state.CurrentCellBorderSide = BorderSide.None;
        this.state.RowGapHalfTwips = 0;
        this.state.RowLeftTwips = 0;
        this.rowLeftTwips = 0;
        this.state.RowHeightTwips = 0;
        this.state.RowIsHeader = false;
        this.state.RowKeepTogether = false;
        return;
      case "trrh":
        this.state.RowHeightTwips = parameter.GetValueOrDefault();
        return;
      case "trhdr":
        this.state.RowIsHeader = true;
        return;
      case "trkeep":
        this.state.RowKeepTogether = true;
        return;
      case "trgaph":
        this.state.RowGapHalfTwips = parameter.GetValueOrDefault();
        return;
      case "trpaddl":
        // RowPadding holds the \trpadd values as left, top, right and bottom in twips. A side
        // stays null until it is set, and ApplyCellBorders uses them only when the cell has no
        // padding of its own.
        this.state.RowPadding.Item1 = new int?(parameter.GetValueOrDefault());
        return;
      case "trpaddt":
        this.state.RowPadding.Item2 = new int?(parameter.GetValueOrDefault());
        return;
      case "trpaddr":
        this.state.RowPadding.Item3 = new int?(parameter.GetValueOrDefault());
        return;
      case "trpaddb":
        this.state.RowPadding.Item4 = new int?(parameter.GetValueOrDefault());
        return;
      // The offset is stored both in the state and in rowLeftTwips. The field survives group ends
      // and is read when the row is recorded and again when the table ends.
      case "trleft":
        this.state.RowLeftTwips = parameter.GetValueOrDefault();
        this.rowLeftTwips = parameter.GetValueOrDefault();
        return;
      // Cell padding, background, vertical alignment, merge flags and borders gather as pending
      // values, and the following \cellx commits them to one cell.
      case "clpadl":
        this.state.PendingCellPadding.Item1 = parameter.GetValueOrDefault();
        return;
      case "clpadt":
        this.state.PendingCellPadding.Item2 = parameter.GetValueOrDefault();
        return;
      case "clpadr":
        this.state.PendingCellPadding.Item3 = parameter.GetValueOrDefault();
        return;
      case "clpadb":
        this.state.PendingCellPadding.Item4 = parameter.GetValueOrDefault();
        return;
      case "clcbpat":
        this.state.PendingCellBackgroundIndex = parameter.GetValueOrDefault();
        return;
      case "clvertalt":
        this.state.PendingCellVerticalAlignment = new VerticalAlignment?(VerticalAlignment.Top);
        return;
      case "clvertalc":
        this.state.PendingCellVerticalAlignment = new VerticalAlignment?(VerticalAlignment.Center);
        return;
      case "clvertalb":
        this.state.PendingCellVerticalAlignment = new VerticalAlignment?(VerticalAlignment.Bottom);
        return;
      case "clvmgf":
        this.state.PendingVMergeFirst = true;
        return;
      case "clvmrg":
        this.state.PendingVMergeContinue = true;
        return;
      case "trcbpat":
        this.state.RowBackgroundIndex = parameter.GetValueOrDefault();
        return;
      // A cell border side resets that side's pending border and sends the border words that
      // follow to it, until \cellx clears the side.
      case "clbrdrt":
        this.state.CurrentCellBorderSide = BorderSide.Top;
        this.state.PendingCellTopBorder = new BorderSpec();
        return;
      case "clbrdrl":
        this.state.CurrentCellBorderSide = BorderSide.Left;
        this.state.PendingCellLeftBorder = new BorderSpec();
        return;
      case "clbrdrr":
        this.state.CurrentCellBorderSide = BorderSide.Right;
        this.state.PendingCellRightBorder = new BorderSpec();
        return;
      case "clbrdrb":
        this.state.CurrentCellBorderSide = BorderSide.Bottom;
        this.state.PendingCellBottomBorder = new BorderSpec();
        return;
      // A row border side works the same way for the row's own borders. EndTableRow resets these
      // borders after the row closes.
      case "trbrdrt":
        this.state.CurrentRowBorderSide = BorderSide.Top;
        this.state.RowTopBorder = new BorderSpec();
        return;
      case "trbrdrl":
        this.state.CurrentRowBorderSide = BorderSide.Left;
        this.state.RowLeftBorder = new BorderSpec();
        return;
      case "trbrdrr":
        this.state.CurrentRowBorderSide = BorderSide.Right;
        this.state.RowRightBorder = new BorderSpec();
        return;
      case "trbrdrb":
        this.state.CurrentRowBorderSide = BorderSide.Bottom;
        this.state.RowBottomBorder = new BorderSpec();
        return;
      // Commits the pending cell values as the next column's entries, so index i of every per-cell
      // list describes cell i of the row. The ?. calls record nothing when no \trowd has created
      // the lists.
      case "cellx":
        this.state.CellRightBoundaries?.Add(parameter.GetValueOrDefault());
        this.state.CellBackgroundIndices?.Add(this.state.PendingCellBackgroundIndex);
        this.state.CellTopBorders?.Add(this.state.PendingCellTopBorder);
        this.state.CellLeftBorders?.Add(this.state.PendingCellLeftBorder);
        this.state.CellRightBorders?.Add(this.state.PendingCellRightBorder);
        this.state.CellBottomBorders?.Add(this.state.PendingCellBottomBorder);
        this.state.CellPaddings?.Add(this.state.PendingCellPadding);
        this.state.CellVMergeFirst?.Add(this.state.PendingVMergeFirst);
        this.state.CellVMergeContinue?.Add(this.state.PendingVMergeContinue);
        this.state.CellVerticalAlignments?.Add(this.state.PendingCellVerticalAlignment);
        this.state.PendingVMergeFirst = false;
        this.state.PendingVMergeContinue = false;
        this.state.PendingCellVerticalAlignment = new VerticalAlignment?();
        this.state.PendingCellBackgroundIndex = 0;
        this.state.PendingCellTopBorder = new BorderSpec();
        this.state.PendingCellLeftBorder = new BorderSpec();
        this.state.PendingCellRightBorder = new BorderSpec();
        this.state.PendingCellBottomBorder = new BorderSpec();
        this.state.PendingCellPadding = default((int, int, int, int));
        this.state.CurrentCellBorderSide = BorderSide.None;
        return;
      // Prepares to enter a table unless one is already active, or unless the paragraph is a list
      // paragraph with no content yet, which keeps that list intact.
      case "intbl":
        if (!this.state.InTable && (!this.state.InList || this.paragraphHasContent))
          this.PrepareForTable();
        this.state.InTable = true;
        return;
      // The cell is started even when it has no text, so empty cells still take up a slot in the
      // row. Text is then flushed into it, and any lists inside the cell end with the cell.
      case "cell":
        this.EnsureTableCellStarted();
        this.FlushText();
        this.CloseListsForTableCell();
        this.EndTableCell();
        return;
      case "row":
        this.FlushText();
        this.CloseListsForTableCell();
        this.EndTableRow();
        return;
      // Special characters go into the buffer without a flush, so they share the run of the text
      // around them.
      case "tab":
        this.textBuffer.Append('\t');
        return;
      case "emdash":
        this.textBuffer.Append('—');
        return;
      case "endash":
        this.textBuffer.Append('–');
        return;
      case "lquote":
        this.textBuffer.Append('‘');
        return;
      case "rquote":
        this.textBuffer.Append('’');
        return;
      case "ldblquote":
        this.textBuffer.Append('“');
        return;
      case "rdblquote":
        this.textBuffer.Append('”');
        return;
      case "bullet":
        this.textBuffer.Append('•');
        return;
      // The style number is not resolved against a style sheet. CreateParagraphMetadata only
      // records it.
      case "s":
        this.state.StyleIndex = parameter.GetValueOrDefault();
        return;
    }
  }

  /// <summary>
  /// Returns true when the word starts a destination, so the caller drops the word. The destination
  /// is set on the current group's state, which the group's closing brace restores. Depths for
  /// field instructions and results are recorded here, so PopGroup can tell when they end.
  /// </summary>
  private bool TryEnterDestination(string word)
  {
    switch (word)
    {
      case "fonttbl":
        this.state.Destination = "fonttbl";
        this.state.SkipDestination = false;
        return true;
      case "colortbl":
        this.state.Destination = "colortbl";
        this.state.SkipDestination = false;
        return true;
      case "listtable":
        this.state.Destination = "listtable";
        this.state.SkipDestination = false;
        return true;
      case "listoverridetable":
        this.state.Destination = "listoverridetable";
        this.state.SkipDestination = false;
        return true;
      case "field":
        this.state.Destination = "field";
        this.state.SkipDestination = false;
        return true;
      case "fldinst":
        this.state.Destination = "fldinst";
        this.fieldInstructionBuffer.Clear();
        this.fieldInstructionDepth = this.groupDepth;
        this.state.SkipDestination = false;
        return true;
      case "fldrslt":
        this.state.Destination = "fldrslt";
        // Only a hyperlink's result is collected; other field results are read as body text.
        if (!this.inHyperlinkResult && !string.IsNullOrEmpty(this.hyperlinkTarget))
        {
          this.inHyperlinkResult = true;
          this.hyperlinkInlines = new List<InlineDraft>(4);
          this.fieldResultDepth = this.groupDepth;
        }
        this.state.SkipDestination = false;
        return true;
      case "pn":
        this.state.Destination = "pn";
        this.state.SkipDestination = false;
        return true;
      case "acdtblcols":
        this.state.Destination = "acdtblcols";
        this.tableColumnSpecBuffer.Clear();
        this.state.SkipDestination = false;
        return true;
      case "acdpad":
        this.state.Destination = "acdpad";
        this.paragraphPaddingBuffer.Clear();
        this.state.SkipDestination = false;
        return true;
      case "acdtblmargin":
        this.state.Destination = "acdtblmargin";
        this.tableMarginBuffer.Clear();
        this.state.SkipDestination = false;
        return true;
      case "acdlistpad":
        this.state.Destination = "acdlistpad";
        this.listPaddingBuffer.Clear();
        this.state.SkipDestination = false;
        return true;
      case "acdsect":
        this.state.Destination = "acdsect";
        this.sectionBuffer.Clear();
        this.state.SkipDestination = false;
        return true;
      case "shppict":
        this.state.Destination = "shppict";
        this.state.SkipDestination = false;
        return true;
      case "pict":
        // Returning false here lets the caller's SkipDestination check drop the word, so a picture
        // inside a skipped group is never started.
        if (this.state.SkipDestination)
          return false;
        this.state.Destination = "pict";
        this.state.SkipDestination = false;
        this.BeginPicture();
        return true;
      // The content of nonshppict, object and objdata groups is skipped. Only shppict and plain
      // pict groups can produce an image.
      case "nonshppict":
        this.state.SkipDestination = true;
        return true;
      case "object":
      case "objdata":
        this.state.SkipDestination = true;
        return true;
      case "stylesheet":
      case "info":
      case "pntext":
      case "pntxtb":
      case "pntxta":
      case "listtext":
      case "header":
      case "footer":
      case "headerf":
      case "footerf":
      case "headerl":
      case "footerr":
      case "headerr":
      case "footerl":
        // These groups are skipped. Skipping a marker group (pntext, pntxtb, pntxta, listtext)
        // also stops a list that is waiting to close from closing, so the next list paragraph
        // continues the open list.
        bool flag = this.listPendingClose;
        if (flag)
          flag = word == "pntext" || word == "pntxtb" || word == "pntxta" || word == "listtext";
        if (flag)
          this.listPendingClose = false;
        this.state.SkipDestination = true;
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// Only the destinations listed here handle control words. In field, fldinst, shppict and the acd
  /// descriptor groups, control words are ignored.
  /// </summary>
  private void HandleDestinationControlWord(string word, int? parameter)
  {
    switch (this.state.Destination)
    {
      case "fonttbl":
        this.HandleFontTableWord(word, parameter);
        break;
      case "colortbl":
        this.HandleColorTableWord(word, parameter);
        break;
      case "listtable":
        this.HandleListTableWord(word, parameter);
        break;
      case "listoverridetable":
        this.HandleListOverrideWord(word, parameter);
        break;
      case "pn":
        this.HandleLegacyListWord(word, parameter);
        break;
      case "pict":
        this.HandlePictureWord(word, parameter);
        break;
    }
  }

  private void HandleControlSymbol(string symbol)
  {
    if (this.state.SkipDestination)
      return;
    if (this.state.Destination == "fldinst" && symbol.Length == 1)
    {
      this.fieldInstructionBuffer.Append(symbol);
    }
    else
    {
      if (!(symbol == "*") || this.state.Destination == "field")
        return;
      this.state.SkipDestination = true;
    }
  }

  /// <summary>
  /// Text in skipped groups is dropped. Text in a destination, other than a field result, goes to
  /// that destination. Body text first decides whether a list that is waiting to close continues:
  /// the same nonzero left indent as the previous paragraph, outside lists and tables, counts as a
  /// continuation.
  /// </summary>
  private void HandleText(string text)
  {
    if (this.state.SkipDestination)
      return;
    if (!string.IsNullOrEmpty(this.state.Destination) && this.state.Destination != "fldrslt")
    {
      this.HandleDestinationText(text);
    }
    else
    {
      if (this.listPendingClose)
      {
        bool continuation = this.listStack.Count > 0 && !this.state.InList && !this.state.InTable && this.state.LeftIndentTwips > 0 && this.previousParagraphState.LeftIndentTwips == this.state.LeftIndentTwips;
        if (!continuation)
          this.CloseLists(false);
        else
          this.listPendingClose = false;
      }
      this.textBuffer.Append(text);
    }
  }

  /// <summary>
  /// Routes destination text. In the font and colour tables a ';' ends an entry. In the list table
  /// only level text matters, and each character other than ';' is offered as the level's bullet
  /// character, so the last one above 9 is kept.
  /// </summary>
  private void HandleDestinationText(string text)
  {
    switch (this.state.Destination)
    {
      case "fldinst":
        this.fieldInstructionBuffer.Append(text);
        break;
      case "fonttbl":
        foreach (char ch in text)
        {
          if (ch == ';')
          {
            // A ';' stores the buffered name. Clearing the buffer keeps the next \f from storing
            // it a second time.
            this.fontTable.AddFont(this.currentFontIndex, RtfParser.CleanFontName(this.fontNameBuffer.ToString()));
            this.fontNameBuffer.Clear();
          }
          else
            this.fontNameBuffer.Append(ch);
        }
        break;
      case "colortbl":
        foreach (char ch in text)
        {
          if (ch == ';')
          {
            // An entry with no component, such as a lone ';', adds no colour to the table.
            if (this.hasColorComponent)
              this.colorTable.AddColor(Color.FromRgb((byte) this.red, (byte) this.green, (byte) this.blue));
            this.red = 0;
            this.green = 0;
            this.blue = 0;
            this.hasColorComponent = false;
          }
        }
        break;
      case "acdtblcols":
        this.tableColumnSpecBuffer.Append(text);
        break;
      case "acdpad":
        this.paragraphPaddingBuffer.Append(text);
        break;
      case "acdtblmargin":
        this.tableMarginBuffer.Append(text);
        break;
      case "acdlistpad":
        this.listPaddingBuffer.Append(text);
        break;
      case "acdsect":
        this.sectionBuffer.Append(text);
        break;
      case "listtable":
        if (!this.inLevelText || !this.inListLevel)
          break;
        foreach (char ch in text)
        {
          if (ch != ';')
            this.SetBulletChar((byte) ch);
        }
        break;
      case "pict":
        this.AppendPictureHex(text);
        break;
    }
  }

  /// <summary>
  /// Stores the column descriptor, for example "star:1;px:120". Blank text leaves no descriptor,
  /// and ApplyTableLayout parses the value when the table ends.
  /// </summary>
  private void ApplyTableColumnSpec()
  {
    string spec = this.tableColumnSpecBuffer.ToString().Trim();
    this.tableColumnSpecBuffer.Clear();
    this.tableColumnSpec = string.IsNullOrWhiteSpace(spec) ? null : spec;
  }

  /// <summary>
  /// Parses entries of the form "key:value" with keys l, t, r and b. Example: "l:120;t:60" sets
  /// left 120 and top 60 twips and clears right and bottom. This runs after PopGroup has restored
  /// the outer state, so the padding applies to the enclosing paragraph. All four sides are always
  /// assigned, so a side that is not given clears any earlier value.
  /// </summary>
  private void ApplyParagraphPadding()
  {
    string descriptor = this.paragraphPaddingBuffer.ToString().Trim();
    this.paragraphPaddingBuffer.Clear();
    if (string.IsNullOrWhiteSpace(descriptor))
      return;
    int? left = new int?();
    int? top = new int?();
    int? right = new int?();
    int? bottom = new int?();
    foreach (string entry in descriptor.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
    {
      int separator = entry.IndexOf(':');
      if (separator > 0 && separator < entry.Length - 1)
      {
        string key = entry.Substring(0, separator).Trim();
        int value;
        if (int.TryParse(entry.Substring(separator + 1).Trim(), out value))
        {
          if (string.Equals(key, "l", StringComparison.OrdinalIgnoreCase))
            left = new int?(value);
          else if (string.Equals(key, "t", StringComparison.OrdinalIgnoreCase))
            top = new int?(value);
          else if (string.Equals(key, "r", StringComparison.OrdinalIgnoreCase))
            right = new int?(value);
          else if (string.Equals(key, "b", StringComparison.OrdinalIgnoreCase))
            bottom = new int?(value);
        }
      }
    }
    this.state.AuthoredPaddingLeft = left;
    this.state.AuthoredPaddingTop = top;
    this.state.AuthoredPaddingRight = right;
    this.state.AuthoredPaddingBottom = bottom;
  }

  /// <summary>
  /// Uses the same "key:value" format as paragraph padding, but a value of zero or less, or a
  /// missing one, counts as 0. When all four sides are zero, nothing is stored. Otherwise the pixel
  /// thickness waits for the next list start.
  /// </summary>
  private void ApplyListPadding()
  {
    string descriptor = this.listPaddingBuffer.ToString().Trim();
    this.listPaddingBuffer.Clear();
    if (string.IsNullOrWhiteSpace(descriptor))
      return;
    int left = 0;
    int top = 0;
    int right = 0;
    int bottom = 0;
    foreach (string entry in descriptor.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
    {
      int separator = entry.IndexOf(':');
      if (separator > 0 && separator < entry.Length - 1)
      {
        string key = entry.Substring(0, separator).Trim();
        int value;
        if (int.TryParse(entry.Substring(separator + 1).Trim(), out value))
        {
          if (string.Equals(key, "l", StringComparison.OrdinalIgnoreCase))
            left = value;
          else if (string.Equals(key, "t", StringComparison.OrdinalIgnoreCase))
            top = value;
          else if (string.Equals(key, "r", StringComparison.OrdinalIgnoreCase))
            right = value;
          else if (string.Equals(key, "b", StringComparison.OrdinalIgnoreCase))
            bottom = value;
        }
      }
    }
    if (left <= 0 && top <= 0 && right <= 0 && bottom <= 0)
      return;
    this.pendingListPadding = new Thickness?(new Thickness(left > 0 ? RtfGroupState.TwipsToPixels(left) : 0.0, top > 0 ? RtfGroupState.TwipsToPixels(top) : 0.0, right > 0 ? RtfGroupState.TwipsToPixels(right) : 0.0, bottom > 0 ? RtfGroupState.TwipsToPixels(bottom) : 0.0));
  }

  /// <summary>
  /// The first entry is the command. "end" closes the current section. "begin" closes it and opens
  /// a new one styled by the remaining entries, for example "begin;ml:720;pt:120;ta:c;fd:rtl". Both
  /// commands first flush text, close the table, close pending lists and end any paragraph with
  /// content.
  /// </summary>
  private void ApplySectionDescriptor()
  {
    string descriptor = this.sectionBuffer.ToString().Trim();
    this.sectionBuffer.Clear();
    if (string.IsNullOrWhiteSpace(descriptor))
      return;
    string[] entries = descriptor.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    if (entries.Length == 0)
      return;
    string command = entries[0].Trim();
    if (string.Equals(command, "end", StringComparison.OrdinalIgnoreCase))
    {
      this.FlushText();
      if (this.state.InTable)
        this.CloseTable();
      this.CloseLists(false);
      if (this.paragraphHasContent)
        this.EndParagraph();
      if (this.sectionOpen)
      {
        this.builder.EndSection();
        this.sectionOpen = false;
      }
      this.suppressEmptyParagraph = true;
    }
    else
    {
      if (!string.Equals(command, "begin", StringComparison.OrdinalIgnoreCase))
        return;
      this.FlushText();
      if (this.state.InTable)
        this.CloseTable();
      this.CloseLists(false);
      if (this.paragraphHasContent)
        this.EndParagraph();
      // The old section ends without clearing sectionOpen, because a new section is started below.
      if (this.sectionOpen)
        this.builder.EndSection();
      this.suppressEmptyParagraph = true;
      double marginLeftPx = 0.0;
      double marginTopPx = 0.0;
      double marginRightPx = 0.0;
      double marginBottomPx = 0.0;
      double paddingLeft = 0.0;
      double paddingTop = 0.0;
      double paddingRight = 0.0;
      double paddingBottom = 0.0;
      double borderLeft = 0.0;
      double borderTop = 0.0;
      double borderRight = 0.0;
      double borderBottom = 0.0;
      // Colour values are read as plain unsigned ARGB numbers, and 0 counts as no colour.
      uint borderColor = 0;
      uint background = 0;
      TextAlignment? textAlignment = new TextAlignment?();
      FlowDirection? flowDirection = new FlowDirection?();
      for (int index = 1; index < entries.Length; ++index)
      {
        string entry = entries[index];
        int separator = entry.IndexOf(':');
        if (separator > 0 && separator < entry.Length - 1)
        {
          string key = entry.Substring(0, separator).Trim();
          string value = entry.Substring(separator + 1).Trim();
          int twips;
          uint argb;
          switch (key.ToLowerInvariant())
          {
            case "ml":
              if (int.TryParse(value, out twips))
                marginLeftPx = RtfGroupState.TwipsToPixels(twips);
              continue;
            case "mt":
              if (int.TryParse(value, out twips))
                marginTopPx = RtfGroupState.TwipsToPixels(twips);
              continue;
            case "mr":
              if (int.TryParse(value, out twips))
                marginRightPx = RtfGroupState.TwipsToPixels(twips);
              continue;
            case "mb":
              if (int.TryParse(value, out twips))
                marginBottomPx = RtfGroupState.TwipsToPixels(twips);
              continue;
            case "pl":
              if (int.TryParse(value, out twips))
                paddingLeft = RtfGroupState.TwipsToPixels(twips);
              continue;
            case "pt":
              if (int.TryParse(value, out twips))
                paddingTop = RtfGroupState.TwipsToPixels(twips);
              continue;
            case "pr":
              if (int.TryParse(value, out twips))
                paddingRight = RtfGroupState.TwipsToPixels(twips);
              continue;
            case "pb":
              if (int.TryParse(value, out twips))
                paddingBottom = RtfGroupState.TwipsToPixels(twips);
              continue;
            case "bl":
              if (int.TryParse(value, out twips))
                borderLeft = RtfGroupState.TwipsToPixels(twips);
              continue;
            case "bt":
              if (int.TryParse(value, out twips))
                borderTop = RtfGroupState.TwipsToPixels(twips);
              continue;
            case "br":
              if (int.TryParse(value, out twips))
                borderRight = RtfGroupState.TwipsToPixels(twips);
              continue;
            case "bb":
              if (int.TryParse(value, out twips))
                borderBottom = RtfGroupState.TwipsToPixels(twips);
              continue;
            case "bc":
              if (uint.TryParse(value, out argb))
                borderColor = argb;
              continue;
            case "bg":
              if (uint.TryParse(value, out argb))
                background = argb;
              continue;
            case "ta":
              TextAlignment alignment;
              // Any value other than c, r or j gives left alignment.
              switch (value)
              {
                case "c":
                  alignment = TextAlignment.Center;
                  break;
                case "r":
                  alignment = TextAlignment.Right;
                  break;
                case "j":
                  alignment = TextAlignment.Justify;
                  break;
                default:
                  alignment = TextAlignment.Left;
                  break;
              }
              textAlignment = new TextAlignment?(alignment);
              continue;
            case "fd":
              if (string.Equals(value, "rtl", StringComparison.OrdinalIgnoreCase))
                flowDirection = new FlowDirection?(FlowDirection.RightToLeft);
              continue;
            default:
              continue;
          }
        }
      }
      // Margin, padding and border are set only when at least one side is nonzero. A new section
      // with no entries therefore gets an empty BlockFormatting.
      bool hasMargin = marginLeftPx != 0.0 || marginTopPx != 0.0 || marginRightPx != 0.0 || marginBottomPx != 0.0;
      bool hasPadding = paddingLeft != 0.0 || paddingTop != 0.0 || paddingRight != 0.0 || paddingBottom != 0.0;
      bool hasBorder = borderLeft != 0.0 || borderTop != 0.0 || borderRight != 0.0 || borderBottom != 0.0;
      BlockFormatting format = new BlockFormatting()
      {
        Margin = hasMargin ? new Thickness?(new Thickness(marginLeftPx, marginTopPx, marginRightPx, marginBottomPx)) : new Thickness?(),
        Padding = hasPadding ? new Thickness?(new Thickness(paddingLeft, paddingTop, paddingRight, paddingBottom)) : new Thickness?(),
        BorderThickness = hasBorder ? new Thickness?(new Thickness(borderLeft, borderTop, borderRight, borderBottom)) : new Thickness?(),
        BorderBrushArgb = borderColor != 0U ? new uint?(borderColor) : new uint?(),
        TextAlignment = textAlignment,
        FlowDirection = flowDirection
      };
      TextElementFormatting metadata = background != 0U ? new TextElementFormatting()
      {
        BackgroundArgb = new uint?(background)
      } : new TextElementFormatting();
      this.builder.StartSection(format, metadata);
      this.sectionOpen = true;
    }
  }

  /// <summary>
  /// Turns the buffered text into one run with the current formatting. Callers flush before any
  /// formatting change, so a run never mixes formats.
  /// </summary>
  private void FlushText()
  {
    if (this.textBuffer.Length == 0)
      return;
    string text = this.textBuffer.ToString();
    this.textBuffer.Clear();
    this.EmitRun(text);
  }

  /// <summary>
  /// Clears the buffer only when every character is whitespace. Any visible character keeps all of
  /// it.
  /// </summary>
  private void DiscardWhitespaceText()
  {
    if (this.textBuffer.Length == 0)
      return;
    for (int index = 0; index < this.textBuffer.Length; ++index)
    {
      if (!char.IsWhiteSpace(this.textBuffer[index]))
        return;
    }
    this.textBuffer.Clear();
  }

  private static bool IsCustomDestination(string destination)
  {
    switch (destination)
    {
      case "acdtblcols":
      case "acdtblmargin":
      case "acdpad":
      case "acdlistpad":
      case "acdsect":
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// Adds a run to the body or to a link. Inside a link result the run is only collected. Otherwise
  /// a pending paragraph is added first (outside tables and lists), then a table cell and list item
  /// are started as needed, and the current formatting is attached before the run. An empty run
  /// never marks the paragraph as having content.
  /// </summary>
  private void EmitRun(string text)
  {
    InlineDraft inline = this.CreateRun(text);
    if (this.inHyperlinkResult && this.hyperlinkInlines != null)
    {
      this.hyperlinkInlines.Add(inline);
      if (text.Length <= 0)
        return;
      this.paragraphHasContent = true;
    }
    else
    {
      if (this.paragraphPending && !this.state.InTable && !this.state.InList)
      {
        this.builder.SetPendingParagraphFormatting(RtfParser.BuildBlockFormatting(this.state));
        this.builder.SetPendingParagraphTextElementFormatting(RtfParser.BuildShadingFormatting(this.state));
        ParagraphFormatMetadata metadata = this.CreateParagraphMetadata(this.state);
        this.trace?.Trace("AttachMetadata.ForceParagraphStart", this.state, null, metadata);
        this.builder.SetParagraphFormatMetadata(metadata);
        this.builder.AddParagraph();
        this.paragraphPending = false;
      }
      if (this.state.InTable)
        this.EnsureTableCellStarted();
      if (this.state.InList)
      {
        int parentLeftIndent = 0;
        // Stack.ToArray lists the top first, so the element at Length - 2 is the entry pushed
        // second. Its recorded left indent becomes the parent indent for tab-stop shifting in
        // BuildBlockFormatting.
        if (this.listStack.Count > 0 && this.listStack.Count >= 2)
        {
          (int Level, TextMarkerStyle Style, int ParentLeftIndentTwips, int ParentListKind)[] array = this.listStack.ToArray();
          parentLeftIndent = array[array.Length - 2].ParentLeftIndentTwips;
        }
        this.state.ParentListLeftIndentTwips = parentLeftIndent;
        this.EnsureListItemStarted();
      }
      BlockFormatting format = RtfParser.BuildBlockFormatting(this.state);
      TextElementFormatting textElementFormat = RtfParser.BuildShadingFormatting(this.state);
      // In a list, indents and padding go on the list item, and the paragraph inside the item gets
      // zero margin, zero padding and no text indent, so the indent is applied once rather than
      // twice.
      if (this.state.InList)
      {
        ParagraphFormatMetadata metadata = new ParagraphFormatMetadata()
        {
          ListLeftIndentTwips = new int?(this.state.LeftIndentTwips),
          ListFirstLineIndentTwips = new int?(this.state.FirstLineIndentTwips)
        };
        this.builder.SetListItemFormatMetadata(metadata);
        this.trace?.Trace("AttachMetadata.ListItem", this.state, null, metadata);
        BlockFormatting listItemFormatting = new BlockFormatting()
        {
          Padding = format.Padding,
          Margin = format.Margin,
          TextIndent = format.TextIndent,
          FlowDirection = format.FlowDirection
        };
        this.builder.SetListItemFormatting(listItemFormatting);
        this.builder.SetListItemTextElementFormatting(textElementFormat);
        BlockFormatting blockFormatting = format;
        blockFormatting.Margin = new Thickness?(new Thickness(0.0));
        blockFormatting.Padding = new Thickness?(new Thickness(0.0));
        blockFormatting.TextIndent = new double?();
        format = blockFormatting;
        textElementFormat = new TextElementFormatting();
      }
      this.builder.SetParagraphFormatting(format);
      this.builder.SetParagraphTextElementFormatting(textElementFormat);
      ParagraphFormatMetadata metadata1 = this.CreateParagraphMetadata(this.state);
      this.trace?.Trace("AttachMetadata.AddInline", this.state, null, metadata1);
      this.builder.SetParagraphFormatMetadata(metadata1);
      this.builder.AddInline(inline);
      if (text.Length <= 0)
        return;
      this.paragraphHasContent = true;
    }
  }

  /// <summary>
  /// Adds a line break to the link being collected or to the body, and marks the paragraph as
  /// having content either way.
  /// </summary>
  private void EmitLineBreak()
  {
    LineBreakInlineDraft lineBreakInlineDraft = new LineBreakInlineDraft(false);
    if (this.inHyperlinkResult && this.hyperlinkInlines != null)
    {
      this.hyperlinkInlines.Add(lineBreakInlineDraft);
      this.paragraphHasContent = true;
    }
    else
    {
      this.AddBodyInline(lineBreakInlineDraft);
      this.paragraphHasContent = true;
    }
  }

  /// <summary>
  /// The inline wrappers have no underline kinds, so any underline other than single is also
  /// recorded as its control word in run metadata, for example uldb for double.
  /// </summary>
  private InlineDraft CreateRun(string text)
  {
    TextElementFormatting textFormat = this.BuildTextElementFormatting();
    InlineFormatting inlineFormat = this.BuildInlineFormatting();
    InlineDraft run = RtfParser.WrapRun(text, inlineFormat, textFormat);
    if (this.state.Underline && this.state.UnderlineStyle != UnderlineStyle.None && this.state.UnderlineStyle != UnderlineStyle.Single)
      run.SetFormatMetadata<RunFormatMetadata>(new RunFormatMetadata()
      {
        UnderlineKeyword = RtfParser.GetUnderlineControlWord(this.state.UnderlineStyle)
      });
    return run;
  }

  /// <summary>
  /// Wraps the run from the inside out: subscript or superscript, then underline, italic and bold,
  /// then a span for whatever formatting is left. Example: bold italic underlined text becomes
  /// Bold(Italic(Underline(Run))). Subscript wins over superscript. Each property moved into a
  /// wrapper is cleared so that the span does not repeat it.
  /// </summary>
  private static InlineDraft WrapRun(
    string text,
    InlineFormatting inlineFormat,
    TextElementFormatting textFormat)
  {
    InlineDraft run = new RunInlineDraft(text, new InlineFormatting(), new TextElementFormatting());
    if (inlineFormat.IsSubscript || inlineFormat.BaselineAlignment.GetValueOrDefault() == BaselineAlignment.Subscript)
    {
      SubscriptInlineDraft subscriptInlineDraft = new SubscriptInlineDraft();
      subscriptInlineDraft.Inlines.Add(run);
      run = subscriptInlineDraft;
      inlineFormat.BaselineAlignment = new BaselineAlignment?();
      inlineFormat.IsSubscript = false;
    }
    else if (inlineFormat.IsSuperscript || inlineFormat.BaselineAlignment.GetValueOrDefault() == BaselineAlignment.Superscript)
    {
      SuperscriptInlineDraft superscriptInlineDraft = new SuperscriptInlineDraft();
      superscriptInlineDraft.Inlines.Add(run);
      run = superscriptInlineDraft;
      inlineFormat.BaselineAlignment = new BaselineAlignment?();
      inlineFormat.IsSuperscript = false;
    }
    if (inlineFormat.TextDecorations.HasValue && (inlineFormat.TextDecorations.Value & TextDecorationFlags.Underline) != TextDecorationFlags.None)
    {
      UnderlineInlineDraft underlineInlineDraft = new UnderlineInlineDraft();
      underlineInlineDraft.Inlines.Add(run);
      run = underlineInlineDraft;
      TextDecorationFlags remaining = inlineFormat.TextDecorations.Value & ~TextDecorationFlags.Underline;
      inlineFormat.TextDecorations = remaining != TextDecorationFlags.None ? new TextDecorationFlags?(remaining) : new TextDecorationFlags?();
    }
    if (textFormat.FontStyle.GetValueOrDefault() == FontStyle.Italic)
    {
      ItalicInlineDraft italicInlineDraft = new ItalicInlineDraft();
      italicInlineDraft.Inlines.Add(run);
      run = italicInlineDraft;
      textFormat.FontStyle = new FontStyle?();
    }
    if (textFormat.FontWeight.GetValueOrDefault() == FontWeight.Bold)
    {
      BoldInlineDraft boldInlineDraft = new BoldInlineDraft();
      boldInlineDraft.Inlines.Add(run);
      run = boldInlineDraft;
      textFormat.FontWeight = new FontWeight?();
    }
    bool hasInlineFormatting = inlineFormat.TextDecorations.HasValue || inlineFormat.BaselineAlignment.HasValue || inlineFormat.IsSuperscript || inlineFormat.IsSubscript;
    bool hasTextFormatting = textFormat.FontWeight.HasValue || textFormat.FontStyle.HasValue || textFormat.FontStretch.HasValue || textFormat.FontSize.HasValue || !string.IsNullOrEmpty(textFormat.FontFamily) || textFormat.ForegroundArgb.HasValue || textFormat.BackgroundArgb.HasValue || textFormat.LetterSpacing.HasValue;
    if (hasInlineFormatting | hasTextFormatting)
    {
      SpanInlineDraft spanInlineDraft = new SpanInlineDraft(inlineFormat, textFormat);
      spanInlineDraft.Inlines.Add(run);
      run = spanInlineDraft;
    }
    return run;
  }

  /// <summary>
  /// A font family is set only after an explicit \f in scope, so text in the default font carries
  /// no family. A size of 24 half-points is left unset, and a colour index that is not in the table
  /// gives no colour.
  /// </summary>
  private TextElementFormatting BuildTextElementFormatting()
  {
    string fontFamily = this.fontTable.GetFontName(this.state.FontIndex);
    if (!this.state.HasFontIndex)
      fontFamily = null;
    uint? fgArgb = new uint?();
    uint? bgArgb = new uint?();
    Color? foreground = this.colorTable.GetColor(this.state.ForegroundColorIndex);
    if (foreground.HasValue)
      fgArgb = new uint?(foreground.Value.ToUInt32());
    Color? background = this.colorTable.GetColor(this.state.BackgroundColorIndex);
    if (background.HasValue)
      bgArgb = new uint?(background.Value.ToUInt32());
    return new TextElementFormatting()
    {
      FontWeight = this.state.Bold ? new FontWeight?(FontWeight.Bold) : new FontWeight?(),
      FontStyle = this.state.Italic ? new FontStyle?(FontStyle.Italic) : new FontStyle?(),
      FontStretch = new FontStretch?(),
      FontSize = this.state.FontSizeHalfPoints == 24 ? new double?() : new double?(this.state.FontSizePixels),
      FontFamily = string.IsNullOrEmpty(fontFamily) ? null : fontFamily,
      ForegroundArgb = fgArgb,
      BackgroundArgb = bgArgb
    };
  }

  /// <summary>
  /// Underlining is set when either the flag or a style is present. Strikethrough and overline are
  /// added as flags, and when no flag is set the decorations stay null.
  /// </summary>
  private InlineFormatting BuildInlineFormatting()
  {
    TextDecorationFlags textDecorationFlags = TextDecorationFlags.None;
    if (this.state.Underline || this.state.UnderlineStyle != UnderlineStyle.None)
      textDecorationFlags |= TextDecorationFlags.Underline;
    if (this.state.Strikethrough)
      textDecorationFlags |= TextDecorationFlags.Strikethrough;
    if (this.state.Overline)
      textDecorationFlags |= TextDecorationFlags.Overline;
    return new InlineFormatting()
    {
      TextDecorations = textDecorationFlags == TextDecorationFlags.None ? new TextDecorationFlags?() : new TextDecorationFlags?(textDecorationFlags),
      IsSuperscript = this.state.Superscript,
      IsSubscript = this.state.Subscript
    };
  }

  /// <summary>
  /// Gathers paragraph properties for round-tripping. It returns null when every property has its
  /// default value, so plain paragraphs carry no metadata. Tab positions are turned back into twips
  /// by dividing by TwipsToPixels(1). Bar tabs and unknown alignments are written as tql. Every
  /// other value is left null when it has its default.
  /// </summary>
  private ParagraphFormatMetadata CreateParagraphMetadata(RtfGroupState a)
  {
    this.trace?.Trace("CreateMetadata.Enter", a, null, null);
    bool hasMetadata = a.TabStops?.Count > 0 || a.TopBorder.Style != BlockBorderStyle.None || a.LeftBorder.Style != BlockBorderStyle.None || a.RightBorder.Style != BlockBorderStyle.None || a.BottomBorder.Style != BlockBorderStyle.None || a.Shading.Percent != 0 || a.LineSpacingTwips != 0 || a.FirstLineIndentTwips != 0 || a.LeftIndentTwips != 0 || a.RightIndentTwips != 0 || a.SpaceBeforeTwips != 0 || a.SpaceAfterTwips != 0 || a.KeepWithNext || a.KeepTogether || a.PageBreakBefore || !a.WidowControl || a.StyleIndex != 0;
    if (!hasMetadata)
    {
      this.trace?.Trace("CreateMetadata.Exit.NoMetadata", a, null, null);
      return null;
    }
    RtfTabStopMetadata[] tabStops = null;
    if (a.TabStops?.Count > 0)
    {
      tabStops = new RtfTabStopMetadata[a.TabStops.Count];
      for (int index = 0; index < a.TabStops.Count; ++index)
      {
        TabStop tabStop = a.TabStops[index];
        RtfTabStopMetadata rtfTabStopMetadata = new RtfTabStopMetadata();
        rtfTabStopMetadata.PositionTwips = (int) (tabStop.Position / RtfGroupState.TwipsToPixels(1));
        string alignment;
        switch (tabStop.Alignment)
        {
          case TabStopAlignment.Left:
            alignment = "tql";
            break;
          case TabStopAlignment.Center:
            alignment = "tqc";
            break;
          case TabStopAlignment.Right:
            alignment = "tqr";
            break;
          case TabStopAlignment.Decimal:
            alignment = "tqdec";
            break;
          default:
            alignment = "tql";
            break;
        }
        rtfTabStopMetadata.Alignment = alignment;
        string leader;
        switch (tabStop.Leader)
        {
          case TabStopLeader.None:
            leader = null;
            break;
          case TabStopLeader.Dotted:
            leader = "tldot";
            break;
          case TabStopLeader.Dashed:
            leader = "tlhyph";
            break;
          case TabStopLeader.Underline:
            leader = "tlul";
            break;
          case TabStopLeader.Thick:
            leader = "tlth";
            break;
          case TabStopLeader.Equal:
            leader = "tleq";
            break;
          default:
            leader = null;
            break;
        }
        rtfTabStopMetadata.Leader = leader;
        tabStops[index] = rtfTabStopMetadata;
      }
    }
    ParagraphFormatMetadata metadata = new ParagraphFormatMetadata()
    {
      TabStops = tabStops,
      TopBorder = RtfParser.CreateBorderMetadataWithColor(a.TopBorder, a.TopBorderColorIndex),
      LeftBorder = RtfParser.CreateBorderMetadataWithColor(a.LeftBorder, a.LeftBorderColorIndex),
      RightBorder = RtfParser.CreateBorderMetadataWithColor(a.RightBorder, a.RightBorderColorIndex),
      BottomBorder = RtfParser.CreateBorderMetadataWithColor(a.BottomBorder, a.BottomBorderColorIndex)
    };
    metadata.ShadingPercent = a.Shading.Percent == 0 ? new int?() : new int?(a.Shading.Percent);
    metadata.ShadingForegroundColorIndex = a.ForegroundColorIndex <= 0 ? new int?() : new int?(a.ForegroundColorIndex);
    metadata.ShadingBackgroundColorIndex = a.BackgroundColorIndex <= 0 ? new int?() : new int?(a.BackgroundColorIndex);
    metadata.LineSpacingTwips = a.LineSpacingTwips == 0 ? new int?() : new int?(a.LineSpacingTwips);
    metadata.LineSpacingRule = a.LineSpacingTwips == 0 ? new int?() : new int?((int) a.LineSpacingRule);
    metadata.FirstLineIndentTwips = a.FirstLineIndentTwips == 0 ? new int?() : new int?(a.FirstLineIndentTwips);
    metadata.LeftIndentTwips = a.LeftIndentTwips == 0 ? new int?() : new int?(a.LeftIndentTwips);
    metadata.RightIndentTwips = a.RightIndentTwips == 0 ? new int?() : new int?(a.RightIndentTwips);
    metadata.SpaceBeforeTwips = a.SpaceBeforeTwips == 0 ? new int?() : new int?(a.SpaceBeforeTwips);
    metadata.SpaceAfterTwips = a.SpaceAfterTwips == 0 ? new int?() : new int?(a.SpaceAfterTwips);
    metadata.KeepWithNext = !a.KeepWithNext ? new bool?() : new bool?(true);
    metadata.KeepTogether = !a.KeepTogether ? new bool?() : new bool?(true);
    metadata.PageBreakBefore = !a.PageBreakBefore ? new bool?() : new bool?(true);
    metadata.WidowOrphanControl = a.WidowControl ? new bool?() : new bool?(false);
    metadata.StyleIndex = a.StyleIndex == 0 ? new int?() : new int?(a.StyleIndex);
    this.trace?.Trace("CreateMetadata.Exit", a, null, metadata);
    return metadata;
  }

  /// <summary>
  /// The left indent of the current list level in twips, or 0 when there is no level or the indent
  /// is not positive.
  /// </summary>
  private static int GetListLevelIndentTwips(RtfGroupState a)
  {
    if (a.ListLevels != null && a.ListLevelIndex >= 0 && a.ListLevelIndex < a.ListLevels.Count)
    {
      double indent = a.ListLevels[a.ListLevelIndex].LeftIndent;
      if (indent > 0.0)
        return (int) (indent * 15.0);
    }
    return 0;
  }

  /// <summary>
  /// Builds paragraph layout from the given state. A negative \sl becomes an exact line height of
  /// its absolute value. Indents and space before and after become the margin. Border spacing
  /// becomes padding, and authored padding replaces it side by side. A border colour is set only
  /// when all the coloured sides agree. Otherwise the fixed fallback colour is used, and only when
  /// a side with a width has no colour index.
  /// </summary>
  private static BlockFormatting BuildBlockFormatting(RtfGroupState a)
  {
    double? lineHeight = new double?();
    if (a.LineSpacingTwips < 0)
      lineHeight = new double?(RtfGroupState.TwipsToPixels(Math.Abs(a.LineSpacingTwips)));
    double? topWidth = a.TopBorder.Width > 0.0 ? new double?(a.TopBorder.Width) : new double?();
    double? leftWidth = a.LeftBorder.Width > 0.0 ? new double?(a.LeftBorder.Width) : new double?();
    double? rightWidth = a.RightBorder.Width > 0.0 ? new double?(a.RightBorder.Width) : new double?();
    double? bottomWidth = a.BottomBorder.Width > 0.0 ? new double?(a.BottomBorder.Width) : new double?();
    Thickness? borderThickness = new Thickness?();
    if (topWidth.HasValue || leftWidth.HasValue || rightWidth.HasValue || bottomWidth.HasValue)
      borderThickness = new Thickness?(new Thickness(leftWidth.GetValueOrDefault(), topWidth.GetValueOrDefault(), rightWidth.GetValueOrDefault(), bottomWidth.GetValueOrDefault()));
    uint? topColor = a.TopBorder.ColorArgb == 0U ? new uint?() : new uint?(a.TopBorder.ColorArgb);
    uint? leftColor = a.LeftBorder.ColorArgb == 0U ? new uint?() : new uint?(a.LeftBorder.ColorArgb);
    uint? rightColor = a.RightBorder.ColorArgb == 0U ? new uint?() : new uint?(a.RightBorder.ColorArgb);
    uint? bottomColor = a.BottomBorder.ColorArgb == 0U ? new uint?() : new uint?(a.BottomBorder.ColorArgb);
    uint? borderColor = new uint?();
    if (topColor.HasValue || leftColor.HasValue || rightColor.HasValue || bottomColor.HasValue)
    {
      // The first colour that is set becomes the candidate, and sides without a colour do not
      // count. Example: top and bottom red with left unset gives red. Top red with bottom blue
      // gives no shared colour.
      uint? candidate = topColor ?? leftColor ?? rightColor ?? bottomColor;
      if ((topColor == candidate || !topColor.HasValue) && (leftColor == candidate || !leftColor.HasValue) && (rightColor == candidate || !rightColor.HasValue) && (bottomColor == candidate || !bottomColor.HasValue))
        borderColor = candidate;
    }
    bool missingColorIndex = topWidth.HasValue && !a.TopBorderColorIndex.HasValue || leftWidth.HasValue && !a.LeftBorderColorIndex.HasValue || rightWidth.HasValue && !a.RightBorderColorIndex.HasValue || bottomWidth.HasValue && !a.BottomBorderColorIndex.HasValue;
    if (missingColorIndex && !borderColor.HasValue)
      borderColor = new uint?(4278190080U /*0xFF000000*/);
    double? topSpace = a.TopBorder.Space > 0.0 ? new double?(a.TopBorder.Space) : new double?();
    double? leftSpace = a.LeftBorder.Space > 0.0 ? new double?(a.LeftBorder.Space) : new double?();
    double? rightSpace = a.RightBorder.Space > 0.0 ? new double?(a.RightBorder.Space) : new double?();
    double? bottomSpace = a.BottomBorder.Space > 0.0 ? new double?(a.BottomBorder.Space) : new double?();
    if (a.AuthoredPaddingLeft.HasValue)
      leftSpace = new double?(RtfGroupState.TwipsToPixels(a.AuthoredPaddingLeft.Value));
    if (a.AuthoredPaddingTop.HasValue)
      topSpace = new double?(RtfGroupState.TwipsToPixels(a.AuthoredPaddingTop.Value));
    if (a.AuthoredPaddingRight.HasValue)
      rightSpace = new double?(RtfGroupState.TwipsToPixels(a.AuthoredPaddingRight.Value));
    if (a.AuthoredPaddingBottom.HasValue)
      bottomSpace = new double?(RtfGroupState.TwipsToPixels(a.AuthoredPaddingBottom.Value));
    bool inList = a.InList;
    int parentLeftIndentTwips = a.ParentListLeftIndentTwips;
    Thickness spacing;
    Thickness indents;
    // In a list, the level's own indent is taken off the left margin, because the list padding
    // from ApplyListLevelFormatting already provides it. Example: a level indent of 720 and a
    // state indent of 1080 leave a 360-twip margin. Zero or negative results give no margin.
    if (inList)
    {
      int levelIndent = RtfParser.GetListLevelIndentTwips(a);
      int leftIndent = a.LeftIndentTwips - levelIndent;
      int rightIndent = a.RightIndentTwips;
      spacing = new Thickness(leftSpace.GetValueOrDefault(), topSpace.GetValueOrDefault(), rightSpace.GetValueOrDefault(), bottomSpace.GetValueOrDefault());
      indents = new Thickness(leftIndent > 0 ? RtfGroupState.TwipsToPixels(leftIndent) : 0.0, a.SpaceBeforeTwips != 0 ? RtfGroupState.TwipsToPixels(a.SpaceBeforeTwips) : 0.0, rightIndent > 0 ? RtfGroupState.TwipsToPixels(rightIndent) : 0.0, a.SpaceAfterTwips != 0 ? RtfGroupState.TwipsToPixels(a.SpaceAfterTwips) : 0.0);
    }
    else
    {
      spacing = new Thickness(leftSpace.GetValueOrDefault(), topSpace.GetValueOrDefault(), rightSpace.GetValueOrDefault(), bottomSpace.GetValueOrDefault());
      indents = new Thickness(a.LeftIndentTwips != 0 ? RtfGroupState.TwipsToPixels(a.LeftIndentTwips) : 0.0, a.SpaceBeforeTwips != 0 ? RtfGroupState.TwipsToPixels(a.SpaceBeforeTwips) : 0.0, a.RightIndentTwips != 0 ? RtfGroupState.TwipsToPixels(a.RightIndentTwips) : 0.0, a.SpaceAfterTwips != 0 ? RtfGroupState.TwipsToPixels(a.SpaceAfterTwips) : 0.0);
    }
    double[] tabStopPositions = null;
    if (a.TabStops?.Count > 0)
    {
      // In a nested list, tab stops are moved left by the parent indent, and any that end up at
      // zero or less are dropped. Example: a tab at 1440 twips with a parent indent of 720 lands
      // at 720 twips. When none are left, the array becomes null.
      if (inList && parentLeftIndentTwips > 0)
      {
        tabStopPositions = a.TabStops.Select<TabStop, double>(t =>
        {
          int position = (int) (t.Position * 15.0) - parentLeftIndentTwips;
          return position <= 0 ? 0.0 : RtfGroupState.TwipsToPixels(position);
        }).Where<double>(p => p > 0.0).ToArray<double>();
        if (tabStopPositions.Length == 0)
          tabStopPositions = null;
      }
      else
        tabStopPositions = a.TabStops.Select<TabStop, double>(t => t.Position).ToArray<double>();
    }
    // A margin or padding that is zero on every side is left null rather than set to zero.
    Thickness? margin = !RtfParser.IsZero(indents) ? new Thickness?(indents) : new Thickness?();
    Thickness? padding = !RtfParser.IsZero(spacing) ? new Thickness?(spacing) : new Thickness?();
    return new BlockFormatting()
    {
      TextAlignment = new TextAlignment?(a.TextAlignment),
      LineHeight = lineHeight,
      TextIndent = a.FirstLineIndentTwips == 0 ? new double?() : new double?(RtfGroupState.TwipsToPixels(a.FirstLineIndentTwips)),
      Margin = margin,
      Padding = padding,
      BorderThickness = borderThickness,
      BorderBrushArgb = borderColor,
      TabStopPositions = tabStopPositions,
      FlowDirection = new FlowDirection?(a.FlowDirection)
    };
  }

  private static bool IsZero(Thickness a)
  {
    return a.Left == 0.0 && a.Top == 0.0 && a.Right == 0.0 && a.Bottom == 0.0;
  }

  /// <summary>
  /// Only the \cbpat background becomes text-element formatting here. The shading percent and
  /// foreground go to metadata only.
  /// </summary>
  private static TextElementFormatting BuildShadingFormatting(RtfGroupState a)
  {
    uint? background = a.Shading.BackgroundArgb == 0U ? new uint?() : new uint?(a.Shading.BackgroundArgb);
    return background.HasValue ? new TextElementFormatting()
    {
      BackgroundArgb = background
    } : new TextElementFormatting();
  }

  /// <summary>
  /// An empty paragraph has no run to carry its character formatting, so the paragraph itself takes
  /// it. The shading background fills in when no character background is set.
  /// </summary>
  private TextElementFormatting BuildEmptyParagraphTextFormatting()
  {
    TextElementFormatting textElementFormatting = this.BuildTextElementFormatting();
    TextElementFormatting formatting = RtfParser.BuildShadingFormatting(this.state);
    if (!textElementFormatting.BackgroundArgb.HasValue && formatting.BackgroundArgb.HasValue)
      textElementFormatting.BackgroundArgb = formatting.BackgroundArgb;
    return textElementFormatting;
  }

  /// <summary>
  /// Ends the current paragraph in one of three ways. A list paragraph flushes into its item and
  /// leaves the list waiting to close. A continuation paragraph is added inside the open list. Any
  /// other paragraph closes the lists and then defers its successor, or commits an empty paragraph.
  /// A table still open while the paragraph is outside it is closed first.
  /// </summary>
  private void EndParagraph()
  {
    bool closedLists = false;
    bool continuation = this.listStack.Count > 0 && !this.state.InList && !this.state.InTable && this.state.LeftIndentTwips > 0 && this.previousParagraphState.LeftIndentTwips == this.state.LeftIndentTwips;
    if (this.listPendingClose && !this.state.InList && !this.state.InTable && !continuation)
    {
      this.CloseLists(true);
      closedLists = true;
    }
    bool closedTable = false;
    if (this.tableOpen && !this.state.InTable)
    {
      this.CloseTable();
      closedTable = true;
    }
    // The list fields are cleared so that the next paragraph joins a list only if it repeats \ls
    // or a legacy \pn group.
    if (this.state.InList)
    {
      this.FlushText();
      this.listItemStarted = false;
      this.listPendingClose = true;
      this.state.InList = false;
      this.state.ListLevelIndex = 0;
      this.state.ListId = 0;
      this.state.ListOverrideIndex = 0;
      this.state.ListLevels = null;
    }
    else if (continuation)
    {
      this.FlushText();
      this.listPendingClose = false;
      if (this.paragraphHasContent)
      {
        BlockFormatting format = RtfParser.BuildBlockFormatting(this.state);
        format.Margin = new Thickness?(new Thickness(0.0));
        format.Padding = new Thickness?(new Thickness(0.0));
        format.TextIndent = new double?();
        this.builder.SetParagraphFormatting(format);
        this.builder.SetParagraphTextElementFormatting(RtfParser.BuildShadingFormatting(this.state));
        ParagraphFormatMetadata metadata = this.CreateParagraphMetadata(this.state);
        this.trace?.Trace("AttachMetadata.ListContinuationParagraph", this.state, null, metadata);
        this.builder.SetParagraphFormatMetadata(metadata);
        this.builder.AddParagraph();
      }
    }
    else
    {
      this.FlushText();
      bool hadLists = this.listStack.Count > 0;
      while (this.listStack.Count > 0)
      {
        this.builder.EndList();
        this.listStack.Pop();
      }
      this.openListLevel = -1;
      this.listItemStarted = false;
      this.listPendingClose = false;
      // Nothing is added inside a table, or when CloseLists above has already started a paragraph.
      if (!this.state.InTable && !closedLists)
      {
        if (this.paragraphHasContent)
        {
          this.builder.SetPendingParagraphFormatting(RtfParser.BuildBlockFormatting(this.state));
          this.builder.SetPendingParagraphTextElementFormatting(RtfParser.BuildShadingFormatting(this.state));
          ParagraphFormatMetadata metadata = this.CreateParagraphMetadata(this.state);
          this.trace?.Trace("AttachMetadata.EndParagraphWithContentPending", this.state, null, metadata);
          this.builder.SetParagraphFormatMetadata(metadata);
          this.paragraphPending = true;
          this.trace?.Trace("StateTransition.EndParagraphDeferred", this.state, null, null);
        }
        else if (!closedTable && !hadLists && !this.suppressEmptyParagraph)
        {
          this.builder.AddParagraph();
          this.paragraphPending = false;
          this.builder.SetParagraphFormatting(RtfParser.BuildBlockFormatting(this.state));
          this.builder.SetParagraphTextElementFormatting(this.BuildEmptyParagraphTextFormatting());
          ParagraphFormatMetadata metadata = this.CreateParagraphMetadata(this.state);
          this.trace?.Trace("AttachMetadata.EmptyParagraphCommitted", this.state, null, metadata);
          this.builder.SetParagraphFormatMetadata(metadata);
          this.builder.SetPendingParagraphFormatting(RtfParser.BuildBlockFormatting(this.state));
          this.builder.SetPendingParagraphTextElementFormatting(RtfParser.BuildShadingFormatting(this.state));
          this.paragraphPending = true;
        }
        else
        {
          this.builder.SetPendingParagraphFormatting(RtfParser.BuildBlockFormatting(this.state));
          this.builder.SetPendingParagraphTextElementFormatting(RtfParser.BuildShadingFormatting(this.state));
          ParagraphFormatMetadata metadata = this.CreateParagraphMetadata(this.state);
          this.trace?.Trace("AttachMetadata.EndParagraphPending", this.state, null, metadata);
          this.builder.SetParagraphFormatMetadata(metadata);
          this.paragraphPending = true;
        }
      }
    }
    // Saved for the continuation test in HandleText and the next EndParagraph.
    this.previousParagraphState = this.state;
    this.paragraphHasContent = false;
    this.suppressEmptyParagraph = false;
  }

  /// <summary>
  /// The first \sect opens a section, so content before it stays outside any section. Each later
  /// \sect ends the open section and starts a new one with empty formatting. suppressEmptyParagraph
  /// stops the following \par from adding a blank paragraph.
  /// </summary>
  private void HandleSectionBreak()
  {
    this.FlushText();
    if (this.state.InTable)
      this.CloseTable();
    this.CloseLists(false);
    if (this.paragraphHasContent)
      this.EndParagraph();
    this.suppressEmptyParagraph = true;
    if (!this.sectionOpen)
    {
      this.builder.StartSection(new BlockFormatting(), new TextElementFormatting());
      this.sectionOpen = true;
    }
    else
    {
      this.builder.EndSection();
      this.builder.StartSection(new BlockFormatting(), new TextElementFormatting());
    }
  }

  /// <summary>
  /// Does nothing unless a list is waiting to close, so an item that is still being written is
  /// never cut off. With startParagraph, outside a table, a fresh paragraph is added at once and
  /// another is left pending, both with the current formatting.
  /// </summary>
  private void CloseLists(bool startParagraph)
  {
    if (!this.listPendingClose)
      return;
    while (this.listStack.Count > 0)
    {
      this.builder.EndList();
      this.listStack.Pop();
    }
    this.openListLevel = -1;
    this.listItemStarted = false;
    this.listPendingClose = false;
    this.state.InList = false;
    this.state.ListLevelIndex = 0;
    this.state.ListId = 0;
    this.state.ListOverrideIndex = 0;
    this.state.ListLevels = null;
    this.state.ListStart = 1;
    if (!startParagraph || this.state.InTable)
      return;
    this.builder.SetPendingParagraphFormatting(RtfParser.BuildBlockFormatting(this.state));
    this.builder.SetPendingParagraphTextElementFormatting(RtfParser.BuildShadingFormatting(this.state));
    this.builder.SetParagraphFormatMetadata(this.CreateParagraphMetadata(this.state));
    this.builder.AddParagraph();
    this.builder.SetParagraphFormatting(RtfParser.BuildBlockFormatting(this.state));
    this.builder.SetParagraphTextElementFormatting(RtfParser.BuildShadingFormatting(this.state));
    this.builder.SetParagraphFormatMetadata(this.CreateParagraphMetadata(this.state));
    this.paragraphPending = true;
  }

  /// <summary>
  /// Words that show the next paragraph continues a list.
  /// </summary>
  private static bool IsListControlWord(string word)
  {
    switch (word)
    {
      case "pnlvlblt":
      case "pnlvlbody":
      case "pndec":
      case "pnlcltr":
      case "pnucltr":
      case "pnlcrm":
      case "pnucrm":
      case "ls":
      case "ilvl":
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// Words after which a list waiting to close is closed at once.
  /// </summary>
  private static bool IsListBreakingControlWord(string word)
  {
    switch (word)
    {
      case "trowd":
      case "row":
      case "cellx":
      case "sect":
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// Ends an active list paragraph and closes any pending or open lists, so the table does not
  /// start inside a list item.
  /// </summary>
  private void PrepareForTable()
  {
    if (this.state.InTable)
      return;
    if (this.state.InList)
      this.EndParagraph();
    if (!this.listPendingClose && this.listStack.Count <= 0)
      return;
    this.CloseLists(false);
  }

  /// <summary>
  /// Lists inside a cell always end with the cell, whether or not they were waiting to close, so no
  /// list spans two cells.
  /// </summary>
  private void CloseListsForTableCell()
  {
    if (this.listPendingClose)
    {
      this.CloseLists(false);
    }
    else if (this.listStack.Count > 0)
    {
      while (this.listStack.Count > 0)
      {
        this.builder.EndList();
        this.listStack.Pop();
      }
      this.openListLevel = -1;
      this.listItemStarted = false;
      this.listPendingClose = false;
    }
    this.state.InList = false;
    this.state.ListLevelIndex = 0;
  }

  private static UnderlineStyle GetUnderlineStyle(string word, int? parameter)
  {
    if (parameter == 0)
      return UnderlineStyle.None;
    switch (word)
    {
      case "uldb":
        return UnderlineStyle.Double;
      case "uld":
        return UnderlineStyle.Dotted;
      case "uldash":
        return UnderlineStyle.Dash;
      case "uldashd":
        return UnderlineStyle.DashDot;
      case "uldashdd":
        return UnderlineStyle.DashDotDot;
      case "ulth":
        return UnderlineStyle.Thick;
      case "ulwave":
        return UnderlineStyle.Wave;
      case "ulhwave":
        return UnderlineStyle.Wave;
      case "ulw":
        return UnderlineStyle.Words;
      case "ul":
        return UnderlineStyle.Single;
      default:
        return UnderlineStyle.Single;
    }
  }

  /// <summary>
  /// The reverse of GetUnderlineStyle for metadata. Single and None fall through to ul.
  /// </summary>
  private static string GetUnderlineControlWord(UnderlineStyle style)
  {
    switch (style)
    {
      case UnderlineStyle.Double:
        return "uldb";
      case UnderlineStyle.Dotted:
        return "uld";
      case UnderlineStyle.Dash:
        return "uldash";
      case UnderlineStyle.DashDot:
        return "uldashd";
      case UnderlineStyle.DashDotDot:
        return "uldashdd";
      case UnderlineStyle.Thick:
        return "ulth";
      case UnderlineStyle.Wave:
        return "ulwave";
      case UnderlineStyle.Words:
        return "ulw";
      default:
        return "ul";
    }
  }

  /// <summary>
  /// \plain resets character formatting to the defaults. HasFontIndex is cleared so that runs after
  /// it carry no font family, even though FontIndex points at the default font.
  /// </summary>
  private void ResetCharacterFormatting()
  {
    this.state.Bold = false;
    this.state.Italic = false;
    this.state.Underline = false;
    this.state.UnderlineStyle = UnderlineStyle.None;
    this.state.Strikethrough = false;
    this.state.Overline = false;
    this.state.Superscript = false;
    this.state.Subscript = false;
    this.state.FontIndex = this.fontTable.DefaultFontIndex;
    this.state.HasFontIndex = false;
    this.state.FontSizeHalfPoints = 24;
    this.state.ForegroundColorIndex = 0;
    this.state.BackgroundColorIndex = 0;
  }

  /// <summary>
  /// \pard resets paragraph formatting. Tab stops, borders, shading, authored padding, list state
  /// and the table flag are all cleared, and widow control goes back on.
  /// </summary>
  private void ResetParagraphFormatting()
  {
    this.state.TextAlignment = TextAlignment.Left;
    this.state.LeftIndentTwips = 0;
    this.state.RightIndentTwips = 0;
    this.state.FirstLineIndentTwips = 0;
    this.state.SpaceBeforeTwips = 0;
    this.state.SpaceAfterTwips = 0;
    this.state.LineSpacingTwips = 0;
    this.state.LineSpacingRule = LineSpacingRule.Auto;
    this.state.FlowDirection = FlowDirection.LeftToRight;
    this.state.TabStops = null;
    this.state.PendingTabAlignment = TabStopAlignment.Left;
    this.state.PendingTabLeader = TabStopLeader.None;
    this.state.TopBorder = new BorderSpec();
    this.state.LeftBorder = new BorderSpec();
    this.state.RightBorder = new BorderSpec();
    this.state.BottomBorder = new BorderSpec();
    this.state.Shading = new ShadingSpec();
    this.state.CurrentBorderSide = BorderSide.None;
    this.state.AuthoredPaddingLeft = new int?();
    this.state.AuthoredPaddingTop = new int?();
    this.state.AuthoredPaddingRight = new int?();
    this.state.AuthoredPaddingBottom = new int?();
    this.state.InList = false;
    this.state.ListLevelIndex = 0;
    this.state.ListMarkerStyle = TextMarkerStyle.Disc;
    this.state.ListId = 0;
    this.state.ListOverrideIndex = 0;
    this.state.ListStart = 1;
    this.state.ListLevels = null;
    this.state.InTable = false;
    this.state.StyleIndex = 0;
    this.state.KeepWithNext = false;
    this.state.KeepTogether = false;
    this.state.PageBreakBefore = false;
    this.state.WidowControl = true;
  }

  /// <summary>
  /// Positions of zero or less are ignored, and the pending alignment and leader are then kept for
  /// the next \tx. Positions are stored in pixels, and CreateParagraphMetadata turns them back into
  /// twips.
  /// </summary>
  private void AddTabStop(int positionTwips)
  {
    if (positionTwips <= 0)
      return;
    if (this.state.TabStops == null)
      this.state.TabStops = new List<TabStop>(4);
    this.state.TabStops.Add(new TabStop()
    {
      Position = RtfGroupState.TwipsToPixels(positionTwips),
      Alignment = this.state.PendingTabAlignment,
      Leader = this.state.PendingTabLeader
    });
    this.state.PendingTabAlignment = TabStopAlignment.Left;
    this.state.PendingTabLeader = TabStopLeader.None;
  }

  /// <summary>
  /// An existing style is kept, so \brdrdb followed by a repeated side word stays double.
  /// </summary>
  private void EnableBorder(BorderSide side)
  {
    switch (side)
    {
      case BorderSide.Top:
        if (this.state.TopBorder.Style != BlockBorderStyle.None)
          break;
        this.state.TopBorder = this.state.TopBorder with { Style = BlockBorderStyle.Single };
        break;
      case BorderSide.Left:
        if (this.state.LeftBorder.Style != BlockBorderStyle.None)
          break;
        this.state.LeftBorder = this.state.LeftBorder with { Style = BlockBorderStyle.Single };
        break;
      case BorderSide.Right:
        if (this.state.RightBorder.Style != BlockBorderStyle.None)
          break;
        this.state.RightBorder = this.state.RightBorder with { Style = BlockBorderStyle.Single };
        break;
      case BorderSide.Bottom:
        if (this.state.BottomBorder.Style != BlockBorderStyle.None)
          break;
        this.state.BottomBorder = this.state.BottomBorder with { Style = BlockBorderStyle.Single };
        break;
    }
  }

  /// <summary>
  /// A selected cell side wins over a selected row side, and the paragraph border is used only when
  /// neither is selected. \cellx clears the cell side and the end of a row clears the row side.
  /// </summary>
  private void SetBorderStyle(BlockBorderStyle style)
  {
    if (this.state.CurrentCellBorderSide != BorderSide.None)
    {
      switch (this.state.CurrentCellBorderSide)
      {
        case BorderSide.Top:
          this.state.PendingCellTopBorder = this.state.PendingCellTopBorder with { Style = style };
          break;
        case BorderSide.Left:
          this.state.PendingCellLeftBorder = this.state.PendingCellLeftBorder with { Style = style };
          break;
        case BorderSide.Right:
          this.state.PendingCellRightBorder = this.state.PendingCellRightBorder with { Style = style };
          break;
        case BorderSide.Bottom:
          this.state.PendingCellBottomBorder = this.state.PendingCellBottomBorder with { Style = style };
          break;
      }
    }
    else if (this.state.CurrentRowBorderSide != BorderSide.None)
    {
      switch (this.state.CurrentRowBorderSide)
      {
        case BorderSide.Top:
          this.state.RowTopBorder = this.state.RowTopBorder with { Style = style };
          break;
        case BorderSide.Left:
          this.state.RowLeftBorder = this.state.RowLeftBorder with { Style = style };
          break;
        case BorderSide.Right:
          this.state.RowRightBorder = this.state.RowRightBorder with { Style = style };
          break;
        case BorderSide.Bottom:
          this.state.RowBottomBorder = this.state.RowBottomBorder with { Style = style };
          break;
      }
    }
    else
      this.UpdateCurrentParagraphBorder(border => border with { Style = style });
  }

  private void SetBorderWidth(int widthTwips)
  {
    if (this.state.CurrentCellBorderSide != BorderSide.None)
    {
      switch (this.state.CurrentCellBorderSide)
      {
        case BorderSide.Top:
          this.state.PendingCellTopBorder = this.state.PendingCellTopBorder with { Width = RtfGroupState.TwipsToPixels(widthTwips) };
          break;
        case BorderSide.Left:
          this.state.PendingCellLeftBorder = this.state.PendingCellLeftBorder with { Width = RtfGroupState.TwipsToPixels(widthTwips) };
          break;
        case BorderSide.Right:
          this.state.PendingCellRightBorder = this.state.PendingCellRightBorder with { Width = RtfGroupState.TwipsToPixels(widthTwips) };
          break;
        case BorderSide.Bottom:
          this.state.PendingCellBottomBorder = this.state.PendingCellBottomBorder with { Width = RtfGroupState.TwipsToPixels(widthTwips) };
          break;
      }
    }
    else if (this.state.CurrentRowBorderSide != BorderSide.None)
    {
      switch (this.state.CurrentRowBorderSide)
      {
        case BorderSide.Top:
          this.state.RowTopBorder = this.state.RowTopBorder with { Width = RtfGroupState.TwipsToPixels(widthTwips) };
          break;
        case BorderSide.Left:
          this.state.RowLeftBorder = this.state.RowLeftBorder with { Width = RtfGroupState.TwipsToPixels(widthTwips) };
          break;
        case BorderSide.Right:
          this.state.RowRightBorder = this.state.RowRightBorder with { Width = RtfGroupState.TwipsToPixels(widthTwips) };
          break;
        case BorderSide.Bottom:
          this.state.RowBottomBorder = this.state.RowBottomBorder with { Width = RtfGroupState.TwipsToPixels(widthTwips) };
          break;
      }
    }
    else
      this.UpdateCurrentParagraphBorder(border => border with { Width = RtfGroupState.TwipsToPixels(widthTwips) });
  }

  private void SetBorderSpace(int spaceTwips)
  {
    if (this.state.CurrentCellBorderSide != BorderSide.None)
    {
      switch (this.state.CurrentCellBorderSide)
      {
        case BorderSide.Top:
          this.state.PendingCellTopBorder = this.state.PendingCellTopBorder with { Space = RtfGroupState.TwipsToPixels(spaceTwips) };
          break;
        case BorderSide.Left:
          this.state.PendingCellLeftBorder = this.state.PendingCellLeftBorder with { Space = RtfGroupState.TwipsToPixels(spaceTwips) };
          break;
        case BorderSide.Right:
          this.state.PendingCellRightBorder = this.state.PendingCellRightBorder with { Space = RtfGroupState.TwipsToPixels(spaceTwips) };
          break;
        case BorderSide.Bottom:
          this.state.PendingCellBottomBorder = this.state.PendingCellBottomBorder with { Space = RtfGroupState.TwipsToPixels(spaceTwips) };
          break;
      }
    }
    else if (this.state.CurrentRowBorderSide != BorderSide.None)
    {
      switch (this.state.CurrentRowBorderSide)
      {
        case BorderSide.Top:
          this.state.RowTopBorder = this.state.RowTopBorder with { Space = RtfGroupState.TwipsToPixels(spaceTwips) };
          break;
        case BorderSide.Left:
          this.state.RowLeftBorder = this.state.RowLeftBorder with { Space = RtfGroupState.TwipsToPixels(spaceTwips) };
          break;
        case BorderSide.Right:
          this.state.RowRightBorder = this.state.RowRightBorder with { Space = RtfGroupState.TwipsToPixels(spaceTwips) };
          break;
        case BorderSide.Bottom:
          this.state.RowBottomBorder = this.state.RowBottomBorder with { Space = RtfGroupState.TwipsToPixels(spaceTwips) };
          break;
      }
    }
    else
      this.UpdateCurrentParagraphBorder(border => border with { Space = RtfGroupState.TwipsToPixels(spaceTwips) });
  }

  /// <summary>
  /// A colour index that is not in the table gives 0, which later counts as no colour. For
  /// paragraph borders the index is also kept, because metadata writes the index and
  /// BuildBlockFormatting uses its presence to decide whether the fallback colour is needed.
  /// </summary>
  private void SetBorderColor(int colorIndex)
  {
    Color? color = this.colorTable.GetColor(colorIndex);
    uint argb = color.HasValue ? color.Value.ToUInt32() : 0U;
    if (this.state.CurrentCellBorderSide != BorderSide.None)
    {
      switch (this.state.CurrentCellBorderSide)
      {
        case BorderSide.Top:
          this.state.PendingCellTopBorder = this.state.PendingCellTopBorder with { ColorArgb = argb };
          break;
        case BorderSide.Left:
          this.state.PendingCellLeftBorder = this.state.PendingCellLeftBorder with { ColorArgb = argb };
          break;
        case BorderSide.Right:
          this.state.PendingCellRightBorder = this.state.PendingCellRightBorder with { ColorArgb = argb };
          break;
        case BorderSide.Bottom:
          this.state.PendingCellBottomBorder = this.state.PendingCellBottomBorder with { ColorArgb = argb };
          break;
      }
    }
    else if (this.state.CurrentRowBorderSide != BorderSide.None)
    {
      switch (this.state.CurrentRowBorderSide)
      {
        case BorderSide.Top:
          this.state.RowTopBorder = this.state.RowTopBorder with { ColorArgb = argb };
          break;
        case BorderSide.Left:
          this.state.RowLeftBorder = this.state.RowLeftBorder with { ColorArgb = argb };
          break;
        case BorderSide.Right:
          this.state.RowRightBorder = this.state.RowRightBorder with { ColorArgb = argb };
          break;
        case BorderSide.Bottom:
          this.state.RowBottomBorder = this.state.RowBottomBorder with { ColorArgb = argb };
          break;
      }
    }
    else
    {
      this.UpdateCurrentParagraphBorder(border => border with { ColorArgb = argb });
      switch (this.state.CurrentBorderSide)
      {
        case BorderSide.Top:
          this.state.TopBorderColorIndex = new int?(colorIndex);
          break;
        case BorderSide.Left:
          this.state.LeftBorderColorIndex = new int?(colorIndex);
          break;
        case BorderSide.Right:
          this.state.RightBorderColorIndex = new int?(colorIndex);
          break;
        case BorderSide.Bottom:
          this.state.BottomBorderColorIndex = new int?(colorIndex);
          break;
      }
    }
  }

  /// <summary>
  /// Changes the paragraph border on the selected side. With no side selected, nothing changes.
  /// </summary>
  private void UpdateCurrentParagraphBorder(Func<BorderSpec, BorderSpec> update)
  {
    switch (this.state.CurrentBorderSide)
    {
      case BorderSide.Top:
        this.state.TopBorder = update(this.state.TopBorder);
        break;
      case BorderSide.Left:
        this.state.LeftBorder = update(this.state.LeftBorder);
        break;
      case BorderSide.Right:
        this.state.RightBorder = update(this.state.RightBorder);
        break;
      case BorderSide.Bottom:
        this.state.BottomBorder = update(this.state.BottomBorder);
        break;
    }
  }

  /// <summary>
  /// An unknown index sets the background to 0, which BuildShadingFormatting treats as no
  /// background.
  /// </summary>
  private void SetShadingBackground(int colorIndex)
  {
    Color? color = this.colorTable.GetColor(colorIndex);
    uint argb = color.HasValue ? color.Value.ToUInt32() : 0U;
    this.state.Shading = this.state.Shading with { BackgroundArgb = argb };
  }

  private void SetShadingForeground(int colorIndex)
  {
    Color? color = this.colorTable.GetColor(colorIndex);
    uint argb = color.HasValue ? color.Value.ToUInt32() : 0U;
    this.state.Shading = this.state.Shading with { ForegroundArgb = argb };
  }

  /// <summary>
  /// \f starts a new font entry. A name still in the buffer is stored under the previous index
  /// first. A ';' normally stores it earlier, in HandleDestinationText.
  /// </summary>
  private void HandleFontTableWord(string word, int? parameter)
  {
    switch (word)
    {
      case "f":
        if (this.fontNameBuffer.Length > 0)
        {
          this.fontTable.AddFont(this.currentFontIndex, RtfParser.CleanFontName(this.fontNameBuffer.ToString()));
          this.fontNameBuffer.Clear();
        }
        this.currentFontIndex = parameter.GetValueOrDefault();
        break;
    }
  }

  /// <summary>
  /// Trims the name and removes one trailing ';'.
  /// </summary>
  private static string CleanFontName(string name)
  {
    name = name.Trim();
    if (name.EndsWith(";"))
      name = name.Substring(0, name.Length - 1);
    return name.Trim();
  }

  /// <summary>
  /// A result with no target or no collected inlines is dropped. Otherwise the collected inlines
  /// become the children of one link inline in the body. The target is cleared either way, so each
  /// result needs a fresh HYPERLINK instruction.
  /// </summary>
  private void CompleteHyperlink()
  {
    if (!this.inHyperlinkResult)
      return;
    this.inHyperlinkResult = false;
    if (string.IsNullOrEmpty(this.hyperlinkTarget) || this.hyperlinkInlines == null || this.hyperlinkInlines.Count == 0)
    {
      this.hyperlinkInlines = null;
      this.hyperlinkTarget = null;
    }
    else
    {
      HyperlinkInlineDraft inline = new HyperlinkInlineDraft(this.hyperlinkTarget, new InlineFormatting(), new TextElementFormatting());
      foreach (InlineDraft child in this.hyperlinkInlines)
        inline.Inlines.Add(child);
      this.AddBodyInline(inline);
      this.hyperlinkInlines = null;
      this.hyperlinkTarget = null;
    }
  }

  /// <summary>
  /// Adds a finished inline (a link, an image or a line break) to the body, first starting any
  /// pending paragraph, table cell and list item.
  /// </summary>
  private void AddBodyInline(InlineDraft inline)
  {
    if (this.paragraphPending && !this.state.InTable && !this.state.InList)
    {
      this.builder.SetPendingParagraphFormatting(RtfParser.BuildBlockFormatting(this.state));
      this.builder.SetPendingParagraphTextElementFormatting(RtfParser.BuildShadingFormatting(this.state));
      this.builder.SetParagraphFormatMetadata(this.CreateParagraphMetadata(this.state));
      this.builder.AddParagraph();
      this.paragraphPending = false;
    }
    if (this.state.InTable)
      this.EnsureTableCellStarted();
    if (this.state.InList)
    {
      int parentLeftIndent = 0;
      if (this.listStack.Count >= 2)
      {
        (int Level, TextMarkerStyle Style, int ParentLeftIndentTwips, int ParentListKind)[] array = this.listStack.ToArray();
        parentLeftIndent = array[array.Length - 2].ParentLeftIndentTwips;
      }
      this.state.ParentListLeftIndentTwips = parentLeftIndent;
      this.EnsureListItemStarted();
    }
    this.builder.SetParagraphFormatting(RtfParser.BuildBlockFormatting(this.state));
    this.builder.SetParagraphTextElementFormatting(RtfParser.BuildShadingFormatting(this.state));
    this.builder.SetParagraphFormatMetadata(this.CreateParagraphMetadata(this.state));
    this.builder.AddInline(inline);
  }

  /// <summary>
  /// Looks for a quoted target after the HYPERLINK keyword, which is found without regard to case.
  /// Example: HYPERLINK "target" gives target. If no closing quote follows, it tries the
  /// backslash-quote form. When there is no backslash-quote either, it takes the first word after
  /// the keyword.
  /// </summary>
  private static string ExtractHyperlinkTarget(string instruction)
  {
    if (string.IsNullOrWhiteSpace(instruction))
      return null;
    int keywordIndex = instruction.IndexOf("HYPERLINK", StringComparison.OrdinalIgnoreCase);
    if (keywordIndex < 0)
      return null;
    int openQuote = instruction.IndexOf('"', keywordIndex);
    if (openQuote >= 0)
    {
      int closeQuote = instruction.IndexOf('"', openQuote + 1);
      if (closeQuote > openQuote)
        return instruction.Substring(openQuote + 1, closeQuote - openQuote - 1);
    }
    int escapedOpen = instruction.IndexOf("\\\"", keywordIndex, StringComparison.Ordinal);
    if (escapedOpen < 0)
      return RtfParser.ExtractUnquotedTarget(instruction, keywordIndex);
    int escapedClose = instruction.IndexOf("\\\"", escapedOpen + 2, StringComparison.Ordinal);
    return escapedClose < 0 ? null : instruction.Substring(escapedOpen + 2, escapedClose - escapedOpen - 2);
  }

  /// <summary>
  /// Takes the run of non-whitespace characters after the keyword. Example: "HYPERLINK  page2
  /// extra" gives page2. Null is returned when nothing follows.
  /// </summary>
  private static string ExtractUnquotedTarget(string instruction, int keywordIndex)
  {
    int start = keywordIndex + "HYPERLINK".Length;
    while (start < instruction.Length && char.IsWhiteSpace(instruction[start]))
      ++start;
    if (start >= instruction.Length)
      return null;
    int end = start;
    while (end < instruction.Length && !char.IsWhiteSpace(instruction[end]))
      ++end;
    return end <= start ? null : instruction.Substring(start, end - start);
  }

  /// <summary>
  /// Text before the picture is flushed so that it comes before the image. Any earlier buffer is
  /// disposed, and every picture property goes back to its default.
  /// </summary>
  private void BeginPicture()
  {
    this.FlushText();
    this.pictureData?.Dispose();
    this.pictureData = new MemoryStream();
    this.pendingHexNibble = -1;
    this.inPicture = true;
    this.pictureDepth = this.groupDepth;
    this.pictureTooLarge = false;
    this.pictureIsBinary = false;
    this.pictureType = null;
    this.pictureWidth = 0;
    this.pictureHeight = 0;
    this.pictureGoalWidth = 0;
    this.pictureGoalHeight = 0;
    this.pictureScaleX = 100;
    this.pictureScaleY = 100;
  }

  /// <summary>
  /// Only the type words listed here are recorded. For any other type pictureType stays null, and
  /// EndPicture then drops the picture. \bin only marks the picture as binary.
  /// </summary>
  private void HandlePictureWord(string word, int? parameter)
  {
    switch (word)
    {
      case "pngblip":
      case "emfblip":
      case "wbitmap":
      case "macpict":
      case "jpegblip":
      case "dibitmap":
      case "wmetafile":
        this.pictureType = word;
        break;
      case "picw":
        this.pictureWidth = parameter.GetValueOrDefault();
        break;
      case "pich":
        this.pictureHeight = parameter.GetValueOrDefault();
        break;
      case "picwgoal":
        this.pictureGoalWidth = parameter.GetValueOrDefault();
        break;
      case "pichgoal":
        this.pictureGoalHeight = parameter.GetValueOrDefault();
        break;
      case "picscalex":
        this.pictureScaleX = parameter.GetValueOrDefault(100);
        break;
      case "picscaley":
        this.pictureScaleY = parameter.GetValueOrDefault(100);
        break;
      case "bin":
        this.pictureIsBinary = true;
        break;
    }
  }

  /// <summary>
  /// Decodes hex digits in pairs, high half first, and skips any other character such as a line
  /// break. Example: "8" then "9" gives 0x89, or 137. An odd digit at the end of a token waits in
  /// pendingHexNibble. The size check comes before each write, so the buffer never holds more than
  /// MaxImageBytes bytes. The byte that would go past the limit drops the whole picture.
  /// </summary>
  private void AppendPictureHex(string text)
  {
    if (!this.inPicture || this.pictureTooLarge || this.pictureIsBinary || this.pictureData == null)
      return;
    long? maxImageBytes = this.options.MaxImageBytes;
    for (int index = 0; index < text.Length; ++index)
    {
      int nibble = RtfParser.HexValue(text[index]);
      if (nibble >= 0)
      {
        if (this.pendingHexNibble < 0)
        {
          this.pendingHexNibble = nibble;
          continue;
        }
        byte value = (byte) (this.pendingHexNibble << 4 | nibble);
        this.pendingHexNibble = -1;
        if (maxImageBytes.HasValue && this.pictureData.Length >= maxImageBytes.Value)
        {
          this.pictureTooLarge = true;
          this.pictureData.Dispose();
          this.pictureData = null;
          return;
        }
        this.pictureData.WriteByte(value);
      }
    }
  }

  /// <summary>
  /// Only PNG and JPEG pictures become images. Other types, binary data, pictures over the size
  /// limit and empty data are dropped. The size is the goal size scaled by percent. Example:
  /// \picwgoal1440 with \picscalex50 gives half of TwipsToPixels(1440). Without a goal size, NaN is
  /// passed. The metadata records only values that differ from their defaults.
  /// </summary>
  private void EndPicture()
  {
    if (!this.inPicture)
      return;
    this.inPicture = false;
    this.pictureDepth = -1;
    MemoryStream data = this.pictureData;
    this.pictureData = null;
    string mimeType;
    switch (this.pictureType)
    {
      case "pngblip":
        mimeType = "image/png";
        break;
      case "jpegblip":
        mimeType = "image/jpeg";
        break;
      default:
        mimeType = null;
        break;
    }
    if (mimeType == null || this.pictureIsBinary || this.pictureTooLarge || data == null || data.Length == 0L)
    {
      data?.Dispose();
    }
    else
    {
      byte[] array = data.ToArray();
      data.Dispose();
      double width = this.pictureGoalWidth > 0 ? RtfGroupState.TwipsToPixels(this.pictureGoalWidth) * (this.pictureScaleX / 100.0) : double.NaN;
      double height = this.pictureGoalHeight > 0 ? RtfGroupState.TwipsToPixels(this.pictureGoalHeight) * (this.pictureScaleY / 100.0) : double.NaN;
      ImageMetadata imageMetadata = new ImageMetadata()
      {
        RtfType = this.pictureType,
        PictWidthTwips = this.pictureWidth <= 0 ? new int?() : new int?(this.pictureWidth),
        PictHeightTwips = this.pictureHeight <= 0 ? new int?() : new int?(this.pictureHeight),
        GoalWidthTwips = this.pictureGoalWidth <= 0 ? new int?() : new int?(this.pictureGoalWidth),
        GoalHeightTwips = this.pictureGoalHeight <= 0 ? new int?() : new int?(this.pictureGoalHeight),
        ScaleXPercent = this.pictureScaleX == 100 ? new int?() : new int?(this.pictureScaleX),
        ScaleYPercent = this.pictureScaleY == 100 ? new int?() : new int?(this.pictureScaleY)
      };
      ImageInlineDraft inline = new ImageInlineDraft(array, mimeType, width, height, null);
      inline.SetFormatMetadata<ImageMetadata>(imageMetadata);
      this.EmitImage(inline);
    }
  }

  /// <summary>
  /// Adds the image to the link being collected or to the body, and marks the paragraph as having
  /// content either way.
  /// </summary>
  private void EmitImage(ImageInlineDraft image)
  {
    if (this.inHyperlinkResult && this.hyperlinkInlines != null)
    {
      this.hyperlinkInlines.Add(image);
      this.paragraphHasContent = true;
    }
    else
    {
      this.AddBodyInline(image);
      this.paragraphHasContent = true;
    }
  }

  /// <summary>
  /// Returns the value of one hex digit, or -1 for anything else. Example: 'c' and 'C' both give
  /// 12, and 'g' gives -1.
  /// </summary>
  private static int HexValue(char ch)
  {
    if (ch >= '0' && ch <= '9')
      return ch - 48;
    if (ch >= 'a' && ch <= 'f')
      return ch - 97 + 10;
    return ch >= 'A' && ch <= 'F' ? ch - 65 + 10 : -1;
  }

  /// <summary>
  /// Reads one list-table entry. \list commits the previous definition and starts a new one, and
  /// \listlevel commits the previous level. \li, \fi and \f count only inside a level, where they
  /// set the level's indents and bullet font. Level text is collected from \leveltext until
  /// \levelnumbers.
  /// </summary>
  private void HandleListTableWord(string word, int? parameter)
  {
    switch (word)
    {
      case "list":
        this.CommitListDefinition();
        this.pendingListId = 0;
        this.pendingListLevels = new List<ListLevel>(4);
        this.inListLevel = false;
        this.pendingListLevel = new ListLevel();
        break;
      case "listid":
        this.pendingListId = parameter.GetValueOrDefault();
        break;
      case "listlevel":
        this.CommitListLevel();
        this.inListLevel = true;
        this.inLevelText = false;
        this.pendingListLevel = new ListLevel();
        this.levelFontIndex = -1;
        this.levelBulletChar = (byte) 0;
        break;
      case "levelnfc":
        this.pendingListLevel = this.pendingListLevel with { MarkerStyle = RtfParser.MapLevelNumberFormat(parameter.GetValueOrDefault()) };
        break;
      case "levelstartat":
        this.pendingListLevel = this.pendingListLevel with { StartIndex = parameter.GetValueOrDefault(1) };
        break;
      case "li":
        if (!this.inListLevel)
          break;
        this.pendingListLevel = this.pendingListLevel with { LeftIndent = RtfGroupState.TwipsToPixels(parameter.GetValueOrDefault()) };
        break;
      case "fi":
        if (!this.inListLevel)
          break;
        this.pendingListLevel = this.pendingListLevel with { FirstLineIndent = RtfGroupState.TwipsToPixels(parameter.GetValueOrDefault()) };
        break;
      case "f":
        if (!this.inListLevel)
          break;
        this.levelFontIndex = parameter.GetValueOrDefault();
        break;
      case "leveltext":
        if (!this.inListLevel)
          break;
        this.inLevelText = true;
        break;
      case "levelnumbers":
        this.inLevelText = false;
        break;
    }
  }

  /// <summary>
  /// Each \listoverride commits the previous pair, then \listid and \ls fill in the new one.
  /// </summary>
  private void HandleListOverrideWord(string word, int? parameter)
  {
    switch (word)
    {
      case "listoverride":
        this.CommitListOverride();
        this.overrideIndex = 0;
        this.overrideListId = 0;
        break;
      case "listid":
        this.overrideListId = parameter.GetValueOrDefault();
        break;
      case "ls":
        this.overrideIndex = parameter.GetValueOrDefault();
        break;
    }
  }

  /// <summary>
  /// Marker words inside a legacy \pn group turn the list on and choose the marker style.
  /// \pnlvlbody also maps to Decimal. \pnstart without a parameter leaves the start value
  /// unchanged.
  /// </summary>
  private void HandleLegacyListWord(string word, int? parameter)
  {
    switch (word)
    {
      case "pnlvlblt":
        this.state.InList = true;
        this.state.ListMarkerStyle = TextMarkerStyle.Disc;
        break;
      case "pnlvlbody":
        this.state.InList = true;
        this.state.ListMarkerStyle = TextMarkerStyle.Decimal;
        break;
      case "pndec":
        this.state.InList = true;
        this.state.ListMarkerStyle = TextMarkerStyle.Decimal;
        break;
      case "pnlcltr":
        this.state.InList = true;
        this.state.ListMarkerStyle = TextMarkerStyle.LowerLatin;
        break;
      case "pnucltr":
        this.state.InList = true;
        this.state.ListMarkerStyle = TextMarkerStyle.UpperLatin;
        break;
      case "pnlcrm":
        this.state.InList = true;
        this.state.ListMarkerStyle = TextMarkerStyle.LowerRoman;
        break;
      case "pnucrm":
        this.state.InList = true;
        this.state.ListMarkerStyle = TextMarkerStyle.UpperRoman;
        break;
      case "pnstart":
        if (!parameter.HasValue)
          break;
        this.state.ListStart = parameter.Value;
        break;
    }
  }

  /// <summary>
  /// Commits the last open level and stores the definition under its \listid. A definition with id
  /// 0, or with no \list word before it, is dropped. A repeated id replaces the earlier one.
  /// </summary>
  private void CommitListDefinition()
  {
    this.CommitListLevel();
    if (this.pendingListId == 0 || this.pendingListLevels == null)
      return;
    this.listDefinitions[this.pendingListId] = new RtfParser.ListDefinition(this.pendingListId, (IReadOnlyList<ListLevel>) this.pendingListLevels);
    this.pendingListId = 0;
    this.pendingListLevels = null;
    this.inListLevel = false;
  }

  /// <summary>
  /// A level with no number format gets Disc. A Disc level with a known font takes its bullet style
  /// from that font and its bullet character. Start values of zero or less become 1.
  /// </summary>
  private void CommitListLevel()
  {
    if (!this.inListLevel || this.pendingListLevels == null)
      return;
    if (this.pendingListLevel.MarkerStyle == TextMarkerStyle.None)
      this.pendingListLevel = this.pendingListLevel with { MarkerStyle = TextMarkerStyle.Disc };
    if (this.pendingListLevel.MarkerStyle == TextMarkerStyle.Disc && this.levelFontIndex >= 0)
    {
      string fontName = this.fontTable.GetFontName(this.levelFontIndex);
      if (fontName != null)
        this.pendingListLevel = this.pendingListLevel with { MarkerStyle = RtfParser.GetBulletStyleForFont(fontName, this.levelBulletChar) };
    }
    if (this.pendingListLevel.StartIndex <= 0)
      this.pendingListLevel = this.pendingListLevel with { StartIndex = 1 };
    this.pendingListLevels.Add(this.pendingListLevel);
    this.inListLevel = false;
    this.inLevelText = false;
    this.pendingListLevel = new ListLevel();
    this.levelFontIndex = -1;
    this.levelBulletChar = (byte) 0;
  }

  /// <summary>
  /// The first font name checked gives Circle. The second gives Box when the bullet character is
  /// 168 and Square otherwise. Any other font keeps Disc.
  /// </summary>
  private static TextMarkerStyle GetBulletStyleForFont(string fontName, byte bulletChar)
  {
    if (fontName.Equals("Courier New", StringComparison.OrdinalIgnoreCase))
      return TextMarkerStyle.Circle;
    if (fontName.Equals("Wingdings", StringComparison.OrdinalIgnoreCase))
      return bulletChar == (byte) 168 ? TextMarkerStyle.Box : TextMarkerStyle.Square;
    return TextMarkerStyle.Disc;
  }

  /// <summary>
  /// Values from 0 through 9 are ignored, so only characters above 9 replace the bullet character.
  /// </summary>
  internal void SetBulletChar(byte value)
  {
    if (value <= 9)
      return;
    this.levelBulletChar = value;
  }

  /// <summary>
  /// Stores the override only when both the \ls number and the \listid are nonzero. A repeated \ls
  /// replaces the earlier mapping.
  /// </summary>
  private void CommitListOverride()
  {
    if (this.overrideIndex == 0 || this.overrideListId == 0)
      return;
    this.listOverrides[this.overrideIndex] = this.overrideListId;
    this.overrideIndex = 0;
    this.overrideListId = 0;
  }

  /// <summary>
  /// Only the \levelnfc values 0 to 4 and 23 are told apart. Any other value gives Decimal.
  /// </summary>
  private static TextMarkerStyle MapLevelNumberFormat(int format)
  {
    switch (format)
    {
      case 0:
        return TextMarkerStyle.Decimal;
      case 1:
        return TextMarkerStyle.UpperRoman;
      case 2:
        return TextMarkerStyle.LowerRoman;
      case 3:
        return TextMarkerStyle.UpperLatin;
      case 4:
        return TextMarkerStyle.LowerLatin;
      case 23:
        return TextMarkerStyle.Disc;
      default:
        return TextMarkerStyle.Decimal;
    }
  }

  /// <summary>
  /// Brings the open list nesting to the current level and adds one item. With no list open, it
  /// starts a root list. At the same level with a changed style or override, it closes every list
  /// and restarts. Deeper, it opens one nested list per level step. Shallower, it closes lists back
  /// to that level but always keeps the root. Example: with level 0 open, an item at \ilvl2 opens
  /// levels 1 and 2, and a later level-0 item closes both.
  /// </summary>
  private void EnsureListItemStarted()
  {
    if (this.listItemStarted)
      return;
    int level = this.state.ListLevelIndex;
    TextMarkerStyle markerStyle = this.state.ListMarkerStyle;
    int start = this.state.ListStart > 0 ? this.state.ListStart : 1;
    int parentLeftIndentTwips = this.state.LeftIndentTwips;
    int listKind = this.state.ListOverrideIndex;
    if (this.openListLevel < 0)
    {
      this.builder.StartList(markerStyle, start);
      bool hasPadding = this.pendingListPadding.HasValue;
      if (hasPadding)
      {
        this.builder.SetListBlockFormatting(new BlockFormatting()
        {
          Padding = new Thickness?(this.pendingListPadding.Value)
        });
        this.pendingListPadding = new Thickness?();
      }
      this.ApplyListLevelFormatting(level, hasPadding);
      this.listStack.Push((level, markerStyle, parentLeftIndentTwips, listKind));
      this.openListLevel = level;
    }
    else if (level == this.openListLevel && this.listStack.Count > 0 && this.ListStyleChanged(markerStyle, listKind))
    {
      while (this.listStack.Count > 0)
      {
        this.builder.EndList();
        this.listStack.Pop();
      }
      this.openListLevel = -1;
      this.listItemStarted = false;
      this.builder.StartList(markerStyle, start);
      bool hasPadding = this.pendingListPadding.HasValue;
      if (hasPadding)
      {
        this.builder.SetListBlockFormatting(new BlockFormatting()
        {
          Padding = new Thickness?(this.pendingListPadding.Value)
        });
        this.pendingListPadding = new Thickness?();
      }
      this.ApplyListLevelFormatting(level, hasPadding);
      this.listStack.Push((level, markerStyle, parentLeftIndentTwips, listKind));
      this.openListLevel = level;
    }
    else if (level > this.openListLevel)
    {
      while (this.openListLevel < level)
      {
        this.builder.StartNestedList(markerStyle, start);
        ++this.openListLevel;
        this.ApplyListLevelFormatting(this.openListLevel, false);
        this.listStack.Push((this.openListLevel, markerStyle, parentLeftIndentTwips, listKind));
      }
    }
    else if (level < this.openListLevel)
    {
      while (this.openListLevel > level && this.listStack.Count > 1)
      {
        this.builder.EndList();
        this.listStack.Pop();
        this.openListLevel = this.listStack.Count > 0 ? this.listStack.Peek().Level : -1;
      }
    }
    this.builder.AddListItem();
    this.listItemStarted = true;
  }

  /// <summary>
  /// Without authored padding, a list gets left padding equal to its level's indent minus the
  /// parent level's indent. Example: 720 and 1440 twips give 720 twips for level 1. The marker
  /// offset comes from the level's hanging indent, or failing that from a negative first-line
  /// indent in the state, and is set only when positive.
  /// </summary>
  private void ApplyListLevelFormatting(int level, bool hasAuthoredPadding)
  {
    if (!hasAuthoredPadding)
    {
      int levelIndent = this.GetLevelLeftIndentTwips(level);
      int parentIndent = level > 0 ? this.GetLevelLeftIndentTwips(level - 1) : 0;
      int delta = levelIndent - parentIndent;
      if (delta > 0)
        this.builder.SetListBlockFormatting(new BlockFormatting()
        {
          Padding = new Thickness?(new Thickness(RtfGroupState.TwipsToPixels(delta), 0.0, 0.0, 0.0))
        });
    }
    int markerOffset = this.GetLevelHangingIndentTwips(level);
    if (markerOffset == 0 && this.state.FirstLineIndentTwips < 0)
      markerOffset = -this.state.FirstLineIndentTwips;
    if (markerOffset <= 0)
      return;
    this.builder.SetListMarkerOffset(RtfGroupState.TwipsToPixels(markerOffset));
  }

  /// <summary>
  /// Reads the level's left indent as twips, using the same factor of 15 that ApplyTableLayout
  /// divides by. A missing or non-positive indent gives 0.
  /// </summary>
  private int GetLevelLeftIndentTwips(int level)
  {
    if (this.state.ListLevels != null && level >= 0 && level < this.state.ListLevels.Count)
    {
      double indent = this.state.ListLevels[level].LeftIndent;
      if (indent > 0.0)
        return (int) (indent * 15.0);
    }
    return 0;
  }

  /// <summary>
  /// Returns the size of a negative first-line indent in twips. Any other value gives 0.
  /// </summary>
  private int GetLevelHangingIndentTwips(int level)
  {
    if (this.state.ListLevels != null && level >= 0 && level < this.state.ListLevels.Count)
    {
      double indent = this.state.ListLevels[level].FirstLineIndent;
      if (indent < 0.0)
        return (int) (-indent * 15.0);
    }
    return 0;
  }

  /// <summary>
  /// When both the open list and the new item have an \ls number, only those numbers are compared,
  /// so a marker change within one override does not restart the list. Otherwise the marker styles
  /// are compared.
  /// </summary>
  private bool ListStyleChanged(TextMarkerStyle markerStyle, int listKind)
  {
    (int Level, TextMarkerStyle Style, int ParentLeftIndentTwips, int ParentListKind) top = this.listStack.Peek();
    if (top.ParentListKind != 0 && listKind != 0)
      return top.ParentListKind != listKind;
    return top.Style != markerStyle;
  }

  /// <summary>
  /// Cells are deferred on the builder so that ApplyTableLayout can set spans and drop merged cells
  /// once every row is known. The table's remembered borders start empty.
  /// </summary>
  private void EnsureTableStarted()
  {
    if (this.tableOpen)
      return;
    this.builder.StartTable();
    this.builder.BeginDeferredTableCells();
    this.tableOpen = true;
    this.tableRows.Clear();
    this.tableTopBorder = new BorderSpec();
    this.tableLeftBorder = new BorderSpec();
    this.tableRightBorder = new BorderSpec();
    this.tableBottomBorder = new BorderSpec();
  }

  /// <summary>
  /// Each cell runs from the previous right edge to its own. The first cell starts at \trleft.
  /// Example: \trleft0 with \cellx2000 and \cellx5000 gives cells 0 to 2000 and 2000 to 5000. A row
  /// with no \trowd records an empty list, which keeps row indexes aligned.
  /// </summary>
  private void RecordRowCells()
  {
    List<int> rightBoundaries = this.state.CellRightBoundaries;
    List<RtfParser.RtfCellSpec> cells = new List<RtfParser.RtfCellSpec>();
    if (rightBoundaries != null)
    {
      List<bool> mergeFirst = this.state.CellVMergeFirst;
      List<bool> mergeContinue = this.state.CellVMergeContinue;
      int left = this.rowLeftTwips;
      for (int index = 0; index < rightBoundaries.Count; ++index)
      {
        int right = rightBoundaries[index];
        bool isMergeFirst = mergeFirst != null && index < mergeFirst.Count && mergeFirst[index];
        bool isMergeContinue = mergeContinue != null && index < mergeContinue.Count && mergeContinue[index];
        cells.Add(new RtfParser.RtfCellSpec(left, right, isMergeFirst, isMergeContinue));
        left = right;
      }
    }
    this.tableRows.Add(cells);
  }

  /// <summary>
  /// Every distinct right edge across all rows, in order, becomes a column boundary. Example: rows
  /// with edges 3000, 6000 and 2000, 6000, starting at 0, give widths of 2000, 1000 and 3000 twips,
  /// divided by 15 for the builder. A valid column descriptor replaces these widths. Spans are set
  /// only when every recorded row matches its deferred cell count.
  /// </summary>
  private void ApplyTableLayout()
  {
    SortedSet<int> boundaries = new SortedSet<int>();
    foreach (List<RtfParser.RtfCellSpec> row in this.tableRows)
    {
      foreach (RtfParser.RtfCellSpec cell in row)
        boundaries.Add(cell.Right);
    }
    if (boundaries.Count == 0)
      return;
    List<int> columnEdges = new List<int>((IEnumerable<int>) boundaries);
    // The grid starts at the first cell's left edge, or at 0 when that edge lies beyond the first
    // boundary.
    int start = this.tableRows.Count > 0 && this.tableRows[0].Count > 0 ? this.tableRows[0][0].Left : 0;
    if (start > columnEdges[0])
      start = 0;
    List<double> widths = new List<double>(columnEdges.Count);
    int[] widthsTwips = new int[columnEdges.Count];
    int previous = start;
    for (int index = 0; index < columnEdges.Count; ++index)
    {
      int twips = columnEdges[index] - previous;
      widthsTwips[index] = twips;
      widths.Add(twips / 15.0);
      previous = columnEdges[index];
    }
    TableColumnWidth[] columnWidths = RtfParser.ParseColumnWidths(this.tableColumnSpec, columnEdges.Count);
    if (columnWidths != null)
      this.builder.SetTableColumnWidths((IReadOnlyList<TableColumnWidth>) columnWidths);
    else
      this.builder.SetTableColumns((IReadOnlyList<double>) widths);
    this.builder.SetTableFormatMetadata(new TableFormatMetadata()
    {
      ColumnSpec = this.tableColumnSpec,
      ColumnWidthsTwips = widthsTwips,
      ColumnWidths = columnWidths
    });
    for (int index = 0; index < this.tableRows.Count; ++index)
    {
      if (this.tableRows[index].Count != this.builder.GetDeferredTableRowCellCount(index))
        return;
    }
    // anchors maps a start column to the cell that began a vertical merge there. spans counts the
    // rows each anchor covers. A continuation cell adds one to its anchor's count and is dropped.
    // Any other cell removes the anchors in the columns it covers, so a merge ends as soon as a
    // normal cell takes its column.
    Dictionary<int, (int, int)> anchors = new Dictionary<int, (int, int)>();
    Dictionary<(int, int), int> spans = new Dictionary<(int, int), int>();
    for (int rowIndex = 0; rowIndex < this.tableRows.Count; ++rowIndex)
    {
      List<RtfParser.RtfCellSpec> row = this.tableRows[rowIndex];
      for (int cellIndex = 0; cellIndex < row.Count; ++cellIndex)
      {
        RtfParser.RtfCellSpec cell = row[cellIndex];
        int startColumn = RtfParser.GetColumnIndex(columnEdges, cell.Left);
        int columnSpan = Math.Max(1, RtfParser.CountSpannedColumns(columnEdges, cell.Left, cell.Right));
        if (cell.VMergeContinue)
        {
          (int, int) anchor;
          if (anchors.TryGetValue(startColumn, out anchor))
            spans[anchor] = spans.GetValueOrDefault(anchor, 1) + 1;
          this.builder.DropDeferredTableCell(rowIndex, cellIndex);
        }
        else
        {
          spans[(rowIndex, cellIndex)] = 1;
          for (int column = startColumn; column < startColumn + columnSpan; ++column)
            anchors.Remove(column);
          if (cell.VMergeFirst)
            anchors[startColumn] = (rowIndex, cellIndex);
        }
      }
    }
    // Sets a span only on cells that span more than one column or row. Continuation cells were
    // already dropped.
    for (int rowIndex = 0; rowIndex < this.tableRows.Count; ++rowIndex)
    {
      List<RtfParser.RtfCellSpec> row = this.tableRows[rowIndex];
      for (int cellIndex = 0; cellIndex < row.Count; ++cellIndex)
      {
        RtfParser.RtfCellSpec cell = row[cellIndex];
        if (!cell.VMergeContinue)
        {
          int columnSpan = Math.Max(1, RtfParser.CountSpannedColumns(columnEdges, cell.Left, cell.Right));
          int rowSpan = spans.GetValueOrDefault((rowIndex, cellIndex), 1);
          if (columnSpan > 1 || rowSpan > 1)
            this.builder.SetDeferredTableCellSpan(rowIndex, cellIndex, columnSpan, rowSpan);
        }
      }
    }
  }

  /// <summary>
  /// Counts the boundaries at or left of the cell's left edge, which gives its start column.
  /// Example: with boundaries 2000, 3000 and 6000, a left edge of 2000 gives column 1 and a left
  /// edge of 0 gives column 0.
  /// </summary>
  private static int GetColumnIndex(List<int> columnEdges, int left)
  {
    int count = 0;
    for (int index = 0; index < columnEdges.Count && columnEdges[index] <= left; ++index)
      ++count;
    return count;
  }

  /// <summary>
  /// Counts the boundaries that lie after the left edge and up to and including the right edge.
  /// Example: with boundaries 2000, 3000 and 6000, a cell from 0 to 3000 covers 2 columns.
  /// </summary>
  private static int CountSpannedColumns(List<int> columnEdges, int left, int right)
  {
    int count = 0;
    for (int index = 0; index < columnEdges.Count; ++index)
    {
      if (columnEdges[index] > left && columnEdges[index] <= right)
        ++count;
    }
    return count;
  }

  /// <summary>
  /// Starting a row also starts the table when needed. A \trcbpat colour that is not in the colour
  /// table leaves the row unstyled.
  /// </summary>
  private void EnsureTableRowStarted()
  {
    this.EnsureTableStarted();
    if (this.rowOpen)
      return;
    this.builder.StartTableRow();
    if (this.state.RowBackgroundIndex > 0)
    {
      Color? color = this.colorTable.GetColor(this.state.RowBackgroundIndex);
      if (color.HasValue)
        this.builder.SetTableRowTextElementFormatting(new TextElementFormatting()
        {
          BackgroundArgb = new uint?(color.Value.ToUInt32())
        });
    }
    this.rowOpen = true;
  }

  /// <summary>
  /// cellIndex picks this cell's entries in the lists built from \cellx. A cell past the defined
  /// entries gets no background, alignment or borders. Top alignment is never sent.
  /// </summary>
  private void EnsureTableCellStarted()
  {
    this.EnsureTableRowStarted();
    if (this.cellOpen)
      return;
    this.builder.StartTableCell();
    int index = this.cellIndex;
    List<int> backgroundIndices = this.state.CellBackgroundIndices;
    if (backgroundIndices != null && index < backgroundIndices.Count)
    {
      Color? color = this.colorTable.GetColor(backgroundIndices[index]);
      if (color.HasValue)
        this.builder.SetTableCellBackground(color.Value.ToUInt32());
    }
    List<VerticalAlignment?> verticalAlignments = this.state.CellVerticalAlignments;
    if (verticalAlignments != null && index < verticalAlignments.Count)
    {
      VerticalAlignment? verticalAlignment = verticalAlignments[index];
      if (verticalAlignment.HasValue && verticalAlignment.Value != VerticalAlignment.Top)
        this.builder.SetTableCellVerticalAlignment(verticalAlignment.Value);
    }
    this.ApplyCellBorders(index);
    this.cellOpen = true;
  }

  /// <summary>
  /// Only sends border settings when some border width, spacing, padding or gap is present. Cell
  /// padding wins and adds the half gap on the left. Next comes row padding, then border spacing
  /// plus the gap. A border colour shared by the coloured sides is used. Otherwise the fixed
  /// fallback colour is used whenever there is a border.
  /// </summary>
  private void ApplyCellBorders(int index)
  {
    List<BorderSpec> topBorders = this.state.CellTopBorders;
    List<BorderSpec> leftBorders = this.state.CellLeftBorders;
    List<BorderSpec> rightBorders = this.state.CellRightBorders;
    List<BorderSpec> bottomBorders = this.state.CellBottomBorders;
    List<(int, int, int, int)> paddings = this.state.CellPaddings;
    bool hasBorderWidth = topBorders != null && index < topBorders.Count && topBorders[index].Width > 0.0 || leftBorders != null && index < leftBorders.Count && leftBorders[index].Width > 0.0 || rightBorders != null && index < rightBorders.Count && rightBorders[index].Width > 0.0 || bottomBorders != null && index < bottomBorders.Count && bottomBorders[index].Width > 0.0;
    bool hasBorderSpace = topBorders != null && index < topBorders.Count && topBorders[index].Space > 0.0 || leftBorders != null && index < leftBorders.Count && leftBorders[index].Space > 0.0 || rightBorders != null && index < rightBorders.Count && rightBorders[index].Space > 0.0 || bottomBorders != null && index < bottomBorders.Count && bottomBorders[index].Space > 0.0;
    bool hasCellPadding = paddings != null && index < paddings.Count && (paddings[index].Item1 > 0 || paddings[index].Item2 > 0 || paddings[index].Item3 > 0 || paddings[index].Item4 > 0);
    bool hasGap = this.state.RowGapHalfTwips > 0;
    (int?, int?, int?, int?) rowPadding = this.state.RowPadding;
    bool hasRowPadding = rowPadding.Item1.HasValue || rowPadding.Item2.HasValue || rowPadding.Item3.HasValue || rowPadding.Item4.HasValue;
    if (!hasBorderWidth && !hasGap && !hasBorderSpace && !hasCellPadding && !hasRowPadding)
      return;
    BorderSpec top = topBorders == null || index >= topBorders.Count ? new BorderSpec() : topBorders[index];
    BorderSpec left = leftBorders == null || index >= leftBorders.Count ? new BorderSpec() : leftBorders[index];
    BorderSpec right = rightBorders == null || index >= rightBorders.Count ? new BorderSpec() : rightBorders[index];
    BorderSpec bottom = bottomBorders == null || index >= bottomBorders.Count ? new BorderSpec() : bottomBorders[index];
    Thickness? borderThickness = new Thickness?();
    if (top.Width > 0.0 || left.Width > 0.0 || right.Width > 0.0 || bottom.Width > 0.0)
      borderThickness = new Thickness?(new Thickness(left.Width, top.Width, right.Width, bottom.Width));
    uint? borderColor = new uint?();
    if (borderThickness.HasValue)
    {
      uint? topColor = top.ColorArgb == 0U ? new uint?() : new uint?(top.ColorArgb);
      uint? leftColor = left.ColorArgb == 0U ? new uint?() : new uint?(left.ColorArgb);
      uint? rightColor = right.ColorArgb == 0U ? new uint?() : new uint?(right.ColorArgb);
      uint? bottomColor = bottom.ColorArgb == 0U ? new uint?() : new uint?(bottom.ColorArgb);
      uint? candidate = topColor ?? leftColor ?? rightColor ?? bottomColor;
      if ((topColor == candidate || !topColor.HasValue) && (leftColor == candidate || !leftColor.HasValue) && (rightColor == candidate || !rightColor.HasValue) && (bottomColor == candidate || !bottomColor.HasValue))
        borderColor = candidate;
      if (!borderColor.HasValue)
        borderColor = new uint?(4278190080U /*0xFF000000*/);
    }
    Thickness? cellMargin = new Thickness?();
    double gap = RtfGroupState.TwipsToPixels(this.state.RowGapHalfTwips);
    if (hasCellPadding)
    {
      (int, int, int, int) padding = paddings[index];
      cellMargin = new Thickness?(new Thickness(RtfGroupState.TwipsToPixels(padding.Item1) + gap, RtfGroupState.TwipsToPixels(padding.Item2), RtfGroupState.TwipsToPixels(padding.Item3), RtfGroupState.TwipsToPixels(padding.Item4)));
    }
    else if (hasRowPadding)
      cellMargin = new Thickness?(new Thickness(RtfGroupState.TwipsToPixels(rowPadding.Item1.GetValueOrDefault()), RtfGroupState.TwipsToPixels(rowPadding.Item2.GetValueOrDefault()), RtfGroupState.TwipsToPixels(rowPadding.Item3.GetValueOrDefault()), RtfGroupState.TwipsToPixels(rowPadding.Item4.GetValueOrDefault())));
    else if (top.Space > 0.0 || left.Space > 0.0 || right.Space > 0.0 || bottom.Space > 0.0 || gap > 0.0)
      cellMargin = new Thickness?(new Thickness(left.Space + gap, top.Space, right.Space, bottom.Space));
    this.builder.SetTableCellBorders(borderThickness, borderColor, cellMargin);
  }

  /// <summary>
  /// Advancing cellIndex makes the next cell read the next column's definitions. Resetting
  /// paragraphHasContent starts the next cell fresh.
  /// </summary>
  private void EndTableCell()
  {
    if (!this.cellOpen)
      return;
    this.builder.EndTableCell();
    this.cellOpen = false;
    ++this.cellIndex;
    this.paragraphHasContent = false;
  }

  /// <summary>
  /// Closes any open cell, then records the row's cell edges and remembers its borders before
  /// closing it. Metadata is written only when the row has borders, a height, a header flag or a
  /// keep flag. The row height uses the absolute value of \trrh. Row borders are reset so that they
  /// do not carry into the next row.
  /// </summary>
  private void EndTableRow()
  {
    this.EndTableCell();
    if (this.rowOpen)
    {
      this.RecordRowCells();
      this.RememberRowBorders();
      bool hasRowBorders = this.HasRowBorders();
      if (hasRowBorders || this.state.RowHeightTwips != 0 || this.state.RowIsHeader || this.state.RowKeepTogether)
      {
        this.builder.SetRowFormatMetadata(new TableFormatMetadata()
        {
          TopBorder = !hasRowBorders ? new RtfBorderMetadata?() : RtfParser.CreateRowBorderMetadata(this.state.RowTopBorder),
          LeftBorder = !hasRowBorders ? new RtfBorderMetadata?() : RtfParser.CreateRowBorderMetadata(this.state.RowLeftBorder),
          RightBorder = !hasRowBorders ? new RtfBorderMetadata?() : RtfParser.CreateRowBorderMetadata(this.state.RowRightBorder),
          BottomBorder = !hasRowBorders ? new RtfBorderMetadata?() : RtfParser.CreateRowBorderMetadata(this.state.RowBottomBorder),
          RowHeightTwips = this.state.RowHeightTwips != 0 ? new int?(this.state.RowHeightTwips) : new int?(),
          IsHeaderRow = this.state.RowIsHeader ? new bool?(true) : new bool?(),
          KeepRowTogether = this.state.RowKeepTogether ? new bool?(true) : new bool?()
        });
      }
      if (this.state.RowHeightTwips != 0)
      {
        double rowHeight = RtfGroupState.TwipsToPixels(Math.Abs(this.state.RowHeightTwips));
        if (rowHeight > 0.0)
          this.builder.SetTableRowHeight(rowHeight);
      }
      this.builder.EndTableRow();
      this.rowOpen = false;
      this.state.RowTopBorder = new BorderSpec();
      this.state.RowLeftBorder = new BorderSpec();
      this.state.RowRightBorder = new BorderSpec();
      this.state.RowBottomBorder = new BorderSpec();
      this.state.CurrentRowBorderSide = BorderSide.None;
    }
    this.state.RowDefinitionActive = false;
    this.cellIndex = 0;
  }

  /// <summary>
  /// Layout and borders are applied only here, once all rows are known, because column edges and
  /// vertical merges depend on every row.
  /// </summary>
  private void EndTable()
  {
    this.EndTableRow();
    if (!this.tableOpen)
      return;
    this.ApplyTableLayout();
    this.ApplyTableBorders();
    this.builder.EndTable();
    this.tableOpen = false;
    this.tableRows.Clear();
  }

  /// <summary>
  /// Does nothing when no table is open. Otherwise it ends the table and clears the table flag, the
  /// per-cell lists and the table's descriptor values, so the next \intbl starts a new table.
  /// </summary>
  private void CloseTable()
  {
    if (!this.tableOpen)
      return;
    this.EndTable();
    this.state.InTable = false;
    this.state.RowDefinitionActive = false;
    this.state.CellRightBoundaries = null;
    this.state.CellBackgroundIndices = null;
    this.state.PendingCellBackgroundIndex = 0;
    this.state.CellVerticalAlignments = null;
    this.state.PendingCellVerticalAlignment = new VerticalAlignment?();
    this.cellIndex = 0;
    this.tableColumnSpec = null;
    this.tableMarginTop = new int?();
    this.tableMarginRight = new int?();
    this.tableMarginBottom = new int?();
    this.rowLeftTwips = 0;
    this.tableMarginBuffer.Clear();
  }

  /// <summary>
  /// Parses entries such as "star:2;px:120;auto:1" into Star 2, Pixel 120 and Auto 1, reading
  /// numbers in the invariant culture. Values below 1 are raised to 1. The result is null when the
  /// entry count differs from the column count, when a unit is unknown or when a number does not
  /// parse. The twip widths are used instead in that case.
  /// </summary>
  private static TableColumnWidth[] ParseColumnWidths(string encoded, int expectedCount)
  {
    if (string.IsNullOrWhiteSpace(encoded))
      return null;
    string[] strArray = encoded.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    if (strArray.Length == 0 || expectedCount > 0 && strArray.Length != expectedCount)
      return null;
    TableColumnWidth[] columnWidthArray = new TableColumnWidth[strArray.Length];
    for (int index = 0; index < strArray.Length; ++index)
    {
      string entry = strArray[index];
      int separator = entry.IndexOf(':');
      if (separator <= 0 || separator >= entry.Length - 1)
        return null;
      string unit = entry.Substring(0, separator).Trim();
      double result;
      if (!double.TryParse(entry.Substring(separator + 1).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
        return null;
      GridUnitType kind;
      if (string.Equals(unit, "star", StringComparison.OrdinalIgnoreCase) || unit == "*")
      {
        kind = GridUnitType.Star;
        result = Math.Max(1.0, result);
      }
      else if (string.Equals(unit, "auto", StringComparison.OrdinalIgnoreCase))
      {
        kind = GridUnitType.Auto;
        result = Math.Max(1.0, result);
      }
      else
      {
        if (!string.Equals(unit, "px", StringComparison.OrdinalIgnoreCase) && !string.Equals(unit, "pixel", StringComparison.OrdinalIgnoreCase))
          return null;
        kind = GridUnitType.Pixel;
        result = Math.Max(1.0, result);
      }
      columnWidthArray[index] = new TableColumnWidth(result, kind);
    }
    return columnWidthArray;
  }

  /// <summary>
  /// True when any side of the current row has a border style.
  /// </summary>
  private bool HasRowBorders()
  {
    return this.state.RowTopBorder.Style != BlockBorderStyle.None || this.state.RowLeftBorder.Style != BlockBorderStyle.None || this.state.RowRightBorder.Style != BlockBorderStyle.None || this.state.RowBottomBorder.Style != BlockBorderStyle.None;
  }

  /// <summary>
  /// Maps the border style to its control word and turns width and space back into twips by
  /// dividing by TwipsToPixels(1). Row borders carry no colour index.
  /// </summary>
  private static RtfBorderMetadata? CreateRowBorderMetadata(BorderSpec border)
  {
    if (border.Style == BlockBorderStyle.None)
      return new RtfBorderMetadata?();
    string type;
    switch (border.Style)
    {
      case BlockBorderStyle.Single:
        type = "brdrs";
        break;
      case BlockBorderStyle.Double:
        type = "brdrdb";
        break;
      case BlockBorderStyle.Dotted:
        type = "brdrdot";
        break;
      case BlockBorderStyle.Dashed:
        type = "brdrdash";
        break;
      case BlockBorderStyle.DashDot:
        type = "brdrdashd";
        break;
      case BlockBorderStyle.DashDotDot:
        type = "brdrdashdd";
        break;
      case BlockBorderStyle.Thick:
        type = "brdrth";
        break;
      case BlockBorderStyle.Wave:
        type = "brdrwavy";
        break;
      default:
        type = "brdrs";
        break;
    }
    return new RtfBorderMetadata()
    {
      Type = type,
      WidthTwips = (int) (border.Width / RtfGroupState.TwipsToPixels(1)),
      ColorIndex = new int?(),
      SpaceTwips = (int) (border.Space / RtfGroupState.TwipsToPixels(1))
    };
  }

  /// <summary>
  /// For each side, the last row that set a style wins and becomes the table's border on that side.
  /// </summary>
  private void RememberRowBorders()
  {
    if (this.state.RowTopBorder.Style != BlockBorderStyle.None)
      this.tableTopBorder = this.state.RowTopBorder;
    if (this.state.RowLeftBorder.Style != BlockBorderStyle.None)
      this.tableLeftBorder = this.state.RowLeftBorder;
    if (this.state.RowRightBorder.Style != BlockBorderStyle.None)
      this.tableRightBorder = this.state.RowRightBorder;
    if (this.state.RowBottomBorder.Style == BlockBorderStyle.None)
      return;
    this.tableBottomBorder = this.state.RowBottomBorder;
  }

  /// <summary>
  /// The table's left margin comes from \trleft. Top, right and bottom come from an acdtblmargin
  /// group and are cleared after use. A shared border colour is used, or else the fallback colour
  /// when a side with a width has no colour. Block formatting is set only when there is a border or
  /// a margin.
  /// </summary>
  private void ApplyTableBorders()
  {
    bool hasBorders = this.tableTopBorder.Style != BlockBorderStyle.None || this.tableLeftBorder.Style != BlockBorderStyle.None || this.tableRightBorder.Style != BlockBorderStyle.None || this.tableBottomBorder.Style != BlockBorderStyle.None;
    Thickness borderThickness = new Thickness();
    uint? borderColor = new uint?();
    if (hasBorders)
    {
      borderThickness = new Thickness(this.tableLeftBorder.Width, this.tableTopBorder.Width, this.tableRightBorder.Width, this.tableBottomBorder.Width);
      uint? topColor = this.tableTopBorder.ColorArgb == 0U ? new uint?() : new uint?(this.tableTopBorder.ColorArgb);
      uint? leftColor = this.tableLeftBorder.ColorArgb == 0U ? new uint?() : new uint?(this.tableLeftBorder.ColorArgb);
      uint? rightColor = this.tableRightBorder.ColorArgb == 0U ? new uint?() : new uint?(this.tableRightBorder.ColorArgb);
      uint? bottomColor = this.tableBottomBorder.ColorArgb == 0U ? new uint?() : new uint?(this.tableBottomBorder.ColorArgb);
      uint? candidate = topColor ?? leftColor ?? rightColor ?? bottomColor;
      if ((topColor == candidate || !topColor.HasValue) && (leftColor == candidate || !leftColor.HasValue) && (rightColor == candidate || !rightColor.HasValue) && (bottomColor == candidate || !bottomColor.HasValue))
        borderColor = candidate;
      bool missingColor = this.tableTopBorder.Width > 0.0 && !topColor.HasValue || this.tableLeftBorder.Width > 0.0 && !leftColor.HasValue || this.tableRightBorder.Width > 0.0 && !rightColor.HasValue || this.tableBottomBorder.Width > 0.0 && !bottomColor.HasValue;
      if (missingColor && !borderColor.HasValue)
        borderColor = new uint?(4278190080U /*0xFF000000*/);
    }
    double marginLeftPx = RtfGroupState.TwipsToPixels(this.rowLeftTwips);
    double marginTopPx = this.tableMarginTop.HasValue ? RtfGroupState.TwipsToPixels(this.tableMarginTop.Value) : 0.0;
    double marginRightPx = this.tableMarginRight.HasValue ? RtfGroupState.TwipsToPixels(this.tableMarginRight.Value) : 0.0;
    double marginBottomPx = this.tableMarginBottom.HasValue ? RtfGroupState.TwipsToPixels(this.tableMarginBottom.Value) : 0.0;
    Thickness margin = new Thickness();
    bool hasMargin = marginLeftPx != 0.0 || marginTopPx != 0.0 || marginRightPx != 0.0 || marginBottomPx != 0.0;
    if (hasMargin)
      margin = new Thickness(marginLeftPx, marginTopPx, marginRightPx, marginBottomPx);
    this.tableMarginTop = new int?();
    this.tableMarginRight = new int?();
    this.tableMarginBottom = new int?();
    if (!hasBorders && !hasMargin)
      return;
    this.builder.SetTableBlockFormatting(new BlockFormatting()
    {
      BorderThickness = new Thickness?(borderThickness),
      BorderBrushArgb = borderColor,
      Margin = new Thickness?(margin)
    });
  }

  /// <summary>
  /// Reads the t, r and b entries in twips. The left margin comes from \trleft instead, and other
  /// keys are ignored. The values stay in place until the table's borders are applied.
  /// </summary>
  private void ApplyTableMargins()
  {
    string descriptor = this.tableMarginBuffer.ToString().Trim();
    this.tableMarginBuffer.Clear();
    if (string.IsNullOrWhiteSpace(descriptor))
      return;
    foreach (string entry in descriptor.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
    {
      int separator = entry.IndexOf(':');
      if (separator > 0 && separator < entry.Length - 1)
      {
        string key = entry.Substring(0, separator).Trim();
        int result;
        if (int.TryParse(entry.Substring(separator + 1).Trim(), out result))
        {
          if (string.Equals(key, "t", StringComparison.OrdinalIgnoreCase))
            this.tableMarginTop = new int?(result);
          else if (string.Equals(key, "r", StringComparison.OrdinalIgnoreCase))
            this.tableMarginRight = new int?(result);
          else if (string.Equals(key, "b", StringComparison.OrdinalIgnoreCase))
            this.tableMarginBottom = new int?(result);
        }
      }
    }
  }

  /// <summary>
  /// Builds paragraph border metadata with the recorded colour index. Styles past Dashed are
  /// written as brdrs. Width and space are turned back into twips as for row borders.
  /// </summary>
  internal static RtfBorderMetadata? CreateBorderMetadataWithColor(BorderSpec border, int? colorIndex)
  {
    if (border.Style == BlockBorderStyle.None)
      return new RtfBorderMetadata?();
    string type;
    switch (border.Style)
    {
      case BlockBorderStyle.Single:
        type = "brdrs";
        break;
      case BlockBorderStyle.Double:
        type = "brdrdb";
        break;
      case BlockBorderStyle.Dotted:
        type = "brdrdot";
        break;
      case BlockBorderStyle.Dashed:
        type = "brdrdash";
        break;
      default:
        type = "brdrs";
        break;
    }
    return new RtfBorderMetadata()
    {
      Type = type,
      WidthTwips = (int) (border.Width / RtfGroupState.TwipsToPixels(1)),
      ColorIndex = colorIndex,
      SpaceTwips = (int) (border.Space / RtfGroupState.TwipsToPixels(1))
    };
  }

  /// <summary>
  /// The levels of one \listid, stored by CommitListDefinition and read when \ls resolves a
  /// paragraph's list.
  /// </summary>
  private sealed class ListDefinition
  {
    private readonly int id;
    private readonly IReadOnlyList<ListLevel> levels;

    public ListDefinition(int id, IReadOnlyList<ListLevel> levels)
    {
      this.id = id;
      this.levels = levels;
    }

    public int Id => this.id;

    public IReadOnlyList<ListLevel> Levels => this.levels;
  }

  /// <summary>
  /// The left and right edges of one cell in twips, with its vertical-merge start and continue
  /// flags.
  /// </summary>
  private readonly record struct RtfCellSpec(int Left, int Right, bool VMergeFirst, bool VMergeContinue);
}
