using System.Globalization;
using System.Text;

namespace VelvaZa.PdfCore;

/// <summary>
/// One lexical token of a content stream. Offset is the byte offset of its first byte; Text is the raw
/// source text (Latin-1). An operand also carries its raw text in RawText and, for a number, its value.
/// An inline image is one BI operator token whose RawText holds the dictionary between BI and ID, or
/// null when the image data has no EI boundary.
/// </summary>
public readonly record struct ContentToken(string Text, int Offset, bool Operand, string? RawText = null, double? Number = null);

/// <summary>Splits decoded content-stream bytes into operands and operators.</summary>
public static class ContentLexer
{
    static bool White(byte b) => b is 0 or 9 or 10 or 12 or 13 or 32;
    static bool Delimiter(byte b) => b is (byte)'(' or (byte)')' or (byte)'<' or (byte)'>' or (byte)'[' or (byte)']'
        or (byte)'{' or (byte)'}' or (byte)'/' or (byte)'%';

    public static IEnumerable<ContentToken> Tokens(byte[] data)
    {
        int i = 0;
        while (true)
        {
            i = Skip(data, i);
            if (i >= data.Length) yield break;
            int start = i;
            byte c = data[i];
            if (c == '(') i = StringEnd(data, i);
            else if (c == '<' && i + 1 < data.Length && data[i + 1] == '<') i = Nested(data, i, (byte)'<', (byte)'>');
            else if (c == '<') { i = Array.IndexOf(data, (byte)'>', i); i = i < 0 ? data.Length : i + 1; }
            else if (c == '[') i = Nested(data, i, (byte)'[', (byte)']');
            else if (c == '/') { i++; while (i < data.Length && !White(data[i]) && !Delimiter(data[i])) i++; }
            else if (Delimiter(c)) i++;
            else
            {
                while (i < data.Length && !White(data[i]) && !Delimiter(data[i])) i++;
                string word = Encoding.Latin1.GetString(data, start, i - start);
                if (word == "BI")
                {
                    var (dictionary, end) = InlineImage(data, i);
                    yield return new ContentToken(word, start, false, dictionary);
                    if (dictionary is null) yield break;
                    i = end;
                    continue;
                }
                if (double.TryParse(word, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var number))
                    yield return new ContentToken(word, start, true, word, number);
                else if (word is "true" or "false" or "null")
                    yield return new ContentToken(word, start, true, word);
                else
                    yield return new ContentToken(word, start, false);
                continue;
            }
            string text = Encoding.Latin1.GetString(data, start, i - start);
            yield return new ContentToken(text, start, true, text);
        }
    }

    /// <summary>A name token without its slash, with #xx escapes decoded.</summary>
    public static string DecodeName(string name)
    {
        var s = name.StartsWith('/') ? name[1..] : name;
        if (!s.Contains('#')) return s;
        var bytes = new List<byte>(s.Length);
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == '#' && i + 2 < s.Length &&
                byte.TryParse(s.AsSpan(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var b))
            { bytes.Add(b); i += 2; }
            else bytes.Add((byte)s[i]);
        }
        return Encoding.Latin1.GetString(bytes.ToArray());
    }

    static int Skip(byte[] data, int i)
    {
        while (i < data.Length)
        {
            if (White(data[i])) i++;
            else if (data[i] == '%') { while (i < data.Length && data[i] is not (10 or 13)) i++; }
            else break;
        }
        return i;
    }

    // The end of a literal string: balanced parentheses, backslash escapes.
    static int StringEnd(byte[] data, int i)
    {
        int depth = 0;
        for (; i < data.Length; i++)
        {
            if (data[i] == '\\') i++;
            else if (data[i] == '(') depth++;
            else if (data[i] == ')' && --depth == 0) return i + 1;
        }
        return data.Length;
    }

    // The end of an array or dictionary, skipping strings inside it.
    static int Nested(byte[] data, int i, byte open, byte close)
    {
        int depth = 0;
        while (i < data.Length)
        {
            byte c = data[i];
            if (c == '(') { i = StringEnd(data, i); continue; }
            if (c == '%') { i = Skip(data, i); continue; }
            if (open == '<' ? c == '<' && i + 1 < data.Length && data[i + 1] == '<' : c == open) { depth++; i += open == '<' ? 2 : 1; continue; }
            if (open == '<' ? c == '>' && i + 1 < data.Length && data[i + 1] == '>' : c == close)
            {
                i += open == '<' ? 2 : 1;
                if (--depth == 0) return i;
                continue;
            }
            i++;
        }
        return data.Length;
    }

    // From just after BI: the dictionary text up to ID, and the offset after the EI that ends the data.
    static (string? Dictionary, int End) InlineImage(byte[] data, int i)
    {
        int dictStart = i;
        while (true)
        {
            i = Skip(data, i);
            if (i >= data.Length) return (null, data.Length);
            if (data[i] == 'I' && i + 1 < data.Length && data[i + 1] == 'D' && (i + 2 >= data.Length || White(data[i + 2]) || Delimiter(data[i + 2])))
                break;
            int s = i;
            if (data[i] == '(') i = StringEnd(data, i);
            else if (data[i] == '<' && i + 1 < data.Length && data[i + 1] == '<') i = Nested(data, i, (byte)'<', (byte)'>');
            else if (data[i] == '[') i = Nested(data, i, (byte)'[', (byte)']');
            else { i++; while (i < data.Length && !White(data[i]) && !Delimiter(data[i])) i++; }
            if (i == s) i++;
        }
        string dictionary = Encoding.Latin1.GetString(data, dictStart, i - dictStart);
        // One white-space byte follows ID; the data ends at an EI between white space and a delimiter.
        for (int j = i + 3; j + 1 < data.Length; j++)
            if (data[j] == 'E' && data[j + 1] == 'I' && White(data[j - 1]) && (j + 2 >= data.Length || White(data[j + 2]) || Delimiter(data[j + 2])))
                return (dictionary, j + 2);
        return (null, data.Length);
    }
}
