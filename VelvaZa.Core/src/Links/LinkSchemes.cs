/*
 * Checks a link URI string before it is handed to the OS shell and returns the parsed Uri only
 * when every check passes. TryOpen runs cheap text checks on the raw string first, then parses it
 * and branches by scheme. Web URIs get host checks and, for international hosts, a rebuild with
 * the ASCII host form. Mailto URIs are rebuilt by WithoutMailtoAttach. HasEncodedControl and Hex
 * scan the text for percent-escapes.
 */
using System;
using System.Collections.Generic;

namespace VelvaZa.Core.Links;

public static class LinkSchemes
{
    /// <summary>
    /// The limit is checked twice: once on the trimmed input and once on the parsed AbsoluteUri.
    /// </summary>
    public const int MaxLength = 8192;

    /// <summary>
    /// Allowlist gate for the OS shell (web + mailto). Rejects empty, control characters,
    /// percent-encoded controls, oversized URIs, relative URIs, backslashes, schemes other
    /// than http/https/mailto, web URIs with userinfo or without a DNS/IP host. IDN hosts are
    /// converted to their ASCII form. mailto attach is stripped.
    /// </summary>
    public static bool TryOpen(string uri, out Uri open)
    {
        open = null!;
        if (string.IsNullOrWhiteSpace(uri))
        {
            return false;
        }

        // This runs before Trim so that a CR, LF or NUL anywhere is rejected, including a trailing
        // one that Trim would otherwise remove.
        if (uri.IndexOfAny(['\r', '\n', '\0']) >= 0)
        {
            return false;
        }

        // Backslash sneaks Windows UNC / ShellExecute paths past scheme parsing (\\host\share).
        if (uri.Contains('\\'))
        {
            return false;
        }

        var text = uri.Trim();
        if (text.Length > MaxLength || text.Length == 0)
        {
            return false;
        }

        if (HasEncodedControl(text))
        {
            return false;
        }

        if (!Uri.TryCreate(text, UriKind.Absolute, out var result) || !result.IsAbsoluteUri)
        {
            return false;
        }

        // The parsed form can be longer than the input, because Uri escapes characters such as a
        // space into three-character %20 sequences.
        if (result.AbsoluteUri.Length > MaxLength)
        {
            return false;
        }

        if (result.Scheme is not ("http" or "https" or "mailto"))
        {
            return false;
        }

        if (result.Scheme is "http" or "https")
        {
            if (string.IsNullOrEmpty(result.Host))
            {
                return false;
            }

            if (result.UserInfo.Length > 0)
            {
                return false; // userinfo tricks (https://good.example@bad.example)
            }

            if (result.HostNameType is not (UriHostNameType.Dns or UriHostNameType.IPv4 or UriHostNameType.IPv6))
            {
                return false; // Unknown/Basic host types are not valid remote targets here
            }

            // For an international host, Host holds the Unicode form and IdnHost the ASCII form,
            // so rebuilding makes the shell receive the ASCII host.
            if (!string.Equals(result.Host, result.IdnHost, StringComparison.Ordinal))
            {
                result = new UriBuilder(result) { Host = result.IdnHost }.Uri;
            }
        }
        else
        {
            result = WithoutMailtoAttach(result);
        }

        open = result;
        return true;
    }

    private static bool HasEncodedControl(string s)
    {
        // The bound i + 2 < s.Length ensures two characters follow the percent sign. For example,
        // "%0A" at the very end (i = 0, length 3) is still scanned.
        for (var i = 0; i + 2 < s.Length; i++)
        {
            if (s[i] == '%' && Hex(s[i + 1], out var hi) && Hex(s[i + 2], out var lo))
            {
                // For example, "%0d" gives hi = 0 and lo = 13, so b = 13 (CR) and the string is
                // rejected.
                var b = (hi << 4) | lo;
                if (b == 0 || b is 9 or 10 or 13)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private static bool Hex(char c, out int v)
    {
        // Any non-hex character maps to -1, so Hex returns false and that escape is skipped.
        v = c switch
        {
            >= '0' and <= '9' => c - '0',
            >= 'a' and <= 'f' => c - 'a' + 10,
            >= 'A' and <= 'F' => c - 'A' + 10,
            _ => -1
        };
        return v >= 0;
    }

    private static Uri WithoutMailtoAttach(Uri uri)
    {
        var s = uri.AbsoluteUri;
        var q = s.IndexOf('?');
        if (q < 0)
        {
            return uri;
        }

        var keep = new List<string>();
        // Empty entries are dropped, so "?&&to=x" keeps only "to=x".
        foreach (var part in s[(q + 1)..].Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            var eq = part.IndexOf('=');
            // The key is unescaped before comparison, so an escaped spelling of attach is still
            // removed. Kept parts stay in their original escaped form.
            var key = Uri.UnescapeDataString(eq < 0 ? part : part[..eq]);
            if (!key.Equals("attach", StringComparison.OrdinalIgnoreCase)
                && !key.Equals("attachment", StringComparison.OrdinalIgnoreCase))
            {
                keep.Add(part);
            }
        }

        // If no parameters remain, the query and its '?' are removed entirely. If the rebuilt
        // string fails to parse, the unmodified uri is returned.
        return Uri.TryCreate(keep.Count == 0 ? s[..q] : s[..q] + "?" + string.Join("&", keep),
            UriKind.Absolute, out var rebuilt) ? rebuilt : uri;
    }
}
