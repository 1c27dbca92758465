using System.Text;

namespace Avalonia.Controls.Documents.Serialization.Rtf;

internal enum RtfTokenKind
{
    GroupStart,
    GroupEnd,
    ControlWord,
    ControlSymbol,
    Text
}

/// <summary>
/// Text holds the control word or symbol without its backslash, or the decoded text.
/// </summary>
internal readonly record struct RtfToken(RtfTokenKind Kind, string Text, int? Parameter = null);

/// <summary>
/// Splits RTF, read as Latin-1 characters (one per byte), into tokens. \'hh bytes and bytes above
/// 127 are decoded with the code page of \ansicpgN (1252 until one is seen); \uN becomes its
/// character and the \ucN fallback characters after it are skipped; \\, \{ and \} are text. The
/// data after \binN is skipped. Line breaks in the source are not text.
/// </summary>
internal sealed class RtfTokenizer
{
    private readonly TextReader _reader;
    private readonly StringBuilder _text = new();
    /// <summary>
    /// Raw code-page bytes waiting to be decoded. Decoding them together keeps a multi-byte
    /// character that is spread over several \'hh escapes in one piece.
    /// </summary>
    private readonly List<byte> _bytes = new();
    private readonly Stack<int> _unicodeSkipCounts = new();
    private Encoding _encoding;
    /// <summary>
    /// A control token that was read while text was buffered; the next call returns it before
    /// reading anything else.
    /// </summary>
    private RtfToken? _pending;
    private int _unicodeSkipCount = 1;
    private int _fallbackToSkip;
    /// <summary>
    /// Set by \binN and used at the start of the next ReadToken, so the data is skipped only after
    /// the bin token has been returned.
    /// </summary>
    private int _binaryToSkip;

    static RtfTokenizer()
    {
        // .NET Core has only a few encodings built in; registering this provider makes 1252 and
        // other \ansicpg code pages available to GetEncoding.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    public RtfTokenizer(TextReader reader)
    {
        _reader = reader ?? throw new ArgumentNullException(nameof(reader));
        _encoding = Encoding.GetEncoding(1252);
    }

    public bool IsAtEnd => _pending is null && _reader.Peek() < 0;

    public RtfToken ReadToken()
    {
        if (_pending is { } pending)
        {
            _pending = null;
            return pending;
        }

        // Discards the binary data, stopping early at end of input; the count is then reset so a
        // short stream does not leave a remainder.
        for (; _binaryToSkip > 0 && _reader.Read() >= 0; _binaryToSkip--)
        {
        }
        _binaryToSkip = 0;

        while (true)
        {
            var next = _reader.Peek();
            if (next < 0)
            {
                // At end of input this returns a Text token, which has empty text when nothing is
                // buffered, so callers check IsAtEnd before reading.
                return TakeText();
            }

            var ch = (char)next;
            if (ch == '{' || ch == '}')
            {
                // The brace is only peeked, so after the text is returned the next call reads it
                // again and handles it.
                if (HasText)
                {
                    return TakeText();
                }

                _reader.Read();
                // Fallback skipping never carries across a group boundary.
                _fallbackToSkip = 0;
                if (ch == '{')
                {
                    _unicodeSkipCounts.Push(_unicodeSkipCount);
                    return new RtfToken(RtfTokenKind.GroupStart, "{");
                }

                // An unmatched '}' leaves the current skip count as it is.
                if (_unicodeSkipCounts.Count > 0)
                {
                    _unicodeSkipCount = _unicodeSkipCounts.Pop();
                }
                return new RtfToken(RtfTokenKind.GroupEnd, "}");
            }

            _reader.Read();
            // Raw line breaks are dropped; only a backslash followed by a line break means a
            // paragraph.
            if (ch == '\r' || ch == '\n')
            {
                continue;
            }

            if (ch != '\\')
            {
                AppendCharacter(ch);
                continue;
            }

            var token = ReadEscape();
            if (token is null)
            {
                continue;
            }

            // Example: "ab\b" returns Text "ab", then ControlWord "b" from the pending slot.
            if (HasText)
            {
                _pending = token;
                return TakeText();
            }
            return token.Value;
        }
    }

    private bool HasText => _text.Length > 0 || _bytes.Count > 0;

    /// <summary>
    /// Reads what follows a backslash. Returns null when it was text (added to the buffer).
    /// </summary>
    private RtfToken? ReadEscape()
    {
        // A backslash at the very end of the input is dropped.
        var next = _reader.Read();
        if (next < 0)
        {
            return null;
        }

        var ch = (char)next;
        if (char.IsAsciiLetter(ch))
        {
            return ReadControlWord(ch);
        }

        switch (ch)
        {
            case '\'':
                // Both characters are consumed even when one is not a hex digit; in that case no
                // byte is added. Example: \'e9 gives 14 << 4 | 9 = 233, which code page 1252
                // decodes as é.
                var high = HexValue(_reader.Read());
                var low = HexValue(_reader.Read());
                if (_fallbackToSkip > 0)
                {
                    _fallbackToSkip--;
                }
                else if (high >= 0 && low >= 0)
                {
                    _bytes.Add((byte)(high << 4 | low));
                }
                return null;
            case '\\':
            case '{':
            case '}':
                AppendCharacter(ch);
                return null;
            // A backslash followed by a line break is treated as \par.
            case '\r':
            case '\n':
                _fallbackToSkip = 0;
                return new RtfToken(RtfTokenKind.ControlWord, "par");
            default:
                _fallbackToSkip = 0;
                return new RtfToken(RtfTokenKind.ControlSymbol, ch.ToString());
        }
    }

    /// <summary>
    /// A word is letters, an optional signed number, and one optional space that belongs to it.
    /// </summary>
    private RtfToken? ReadControlWord(char first)
    {
        var word = new StringBuilder(16).Append(first);
        // Only ASCII letters belong to the word; the first character that is not a letter ends it.
        while (_reader.Peek() is var c && c >= 0 && char.IsAsciiLetter((char)c))
        {
            word.Append((char)_reader.Read());
        }

        int? parameter = null;
        var negative = false;
        // A '-' is consumed even when no digit follows; the parameter then stays null and the sign
        // is dropped.
        if (_reader.Peek() == '-')
        {
            _reader.Read();
            negative = true;
        }

        while (_reader.Peek() is var d && d >= '0' && d <= '9')
        {
            // Overflow wraps around instead of throwing.
            parameter = unchecked((parameter ?? 0) * 10 + (_reader.Read() - '0'));
        }

        if (negative && parameter.HasValue)
        {
            parameter = -parameter.Value;
        }

        // Only one space is consumed as the delimiter; any further spaces are text.
        if (_reader.Peek() == ' ')
        {
            _reader.Read();
        }

        var name = word.ToString();
        if (name == "u" && parameter.HasValue)
        {
            if (_fallbackToSkip > 0)
            {
                _fallbackToSkip--;
                return null;
            }

            // Values above 32767 are written as negative numbers.
            FlushBytes();
            _text.Append((char)(parameter.Value < 0 ? parameter.Value + 65536 : parameter.Value));
            _fallbackToSkip = _unicodeSkipCount;
            return null;
        }

        _fallbackToSkip = 0;
        switch (name)
        {
            case "uc":
                _unicodeSkipCount = Math.Max(0, parameter ?? 1);
                break;
            // Bytes already buffered are decoded with the old code page before the switch.
            // GetEncoding throws for a code page it does not support.
            case "ansicpg" when parameter > 0:
                FlushBytes();
                _encoding = Encoding.GetEncoding(parameter.Value);
                break;
            case "bin":
                _binaryToSkip = Math.Max(0, parameter ?? 0);
                break;
        }

        return new RtfToken(RtfTokenKind.ControlWord, name, parameter);
    }

    private void AppendCharacter(char ch)
    {
        // Escaped \\, \{ and \} also count as fallback characters here.
        if (_fallbackToSkip > 0)
        {
            _fallbackToSkip--;
            return;
        }

        // The reader is Latin-1, so these characters are the original bytes; they wait in the byte
        // list to be decoded with the current code page.
        if (ch > 127 && ch <= 255)
        {
            _bytes.Add((byte)ch);
            return;
        }

        FlushBytes();
        _text.Append(ch);
    }

    private void FlushBytes()
    {
        if (_bytes.Count == 0)
        {
            return;
        }

        _text.Append(_encoding.GetString(_bytes.ToArray()));
        _bytes.Clear();
    }

    private RtfToken TakeText()
    {
        FlushBytes();
        var text = _text.ToString();
        _text.Clear();
        return new RtfToken(RtfTokenKind.Text, text);
    }

    /// <summary>
    /// Returns -1 for any character that is not a hex digit, including the -1 that marks end of
    /// input.
    /// </summary>
    private static int HexValue(int ch) => ch switch
    {
        >= '0' and <= '9' => ch - '0',
        >= 'a' and <= 'f' => ch - 'a' + 10,
        >= 'A' and <= 'F' => ch - 'A' + 10,
        _ => -1
    };
}
