/*
 * Static helpers for HTML fragments shown in rich text controls: reduce a fragment to plain text,
 * collect CSS rules from style blocks, wrap bare links in anchors, and format colours as hex. The
 * link pass splits the HTML into tag or anchor runs and text runs with AnchorOrTagRegex, and only
 * the text runs go through LinkText, which asks UrlHelpers.NextLink for each link in turn.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Small HTML helpers for rich text controls.
  /// </summary>
  public static class HtmlHelper
  {
    private static readonly Regex TagRegex = new Regex(@"<[^>]*>", RegexOptions.Compiled);
    private static readonly Regex StyleBlockRegex = new Regex(@"<style[^>]*>(.*?)</style>", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled);
    private static readonly Regex RuleRegex = new Regex(@"([^{}]+)\{([^}]*)\}", RegexOptions.Compiled);
    /// <summary>
    /// Whole anchors come first in the alternation, so the text inside an existing link is skipped
    /// together with its tags and is never wrapped twice.
    /// </summary>
    private static readonly Regex AnchorOrTagRegex = new Regex(@"<a\b[^>]*>.*?</a>|<[^>]*>", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled);

    /// <summary>
    /// Plain text of an HTML fragment: style/script blocks and tags removed, line tags turned into
    /// line breaks, entities decoded.
    /// </summary>
    public static string TrimHtml(string html)
    {
      if (string.IsNullOrEmpty(html))
      {
        return html ?? string.Empty;
      }
      // Style and script blocks are removed first, so their contents are not left behind as text
      // when only the tags are stripped later; \1 makes the closing tag match the opening one.
      string text = Regex.Replace(html, @"<(style|script)[^>]*>.*?</\1>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
      // Line-ending tags become newlines before the general tag strip below would drop them.
      text = Regex.Replace(text, @"<br\s*/?>|</p>|</div>|</li>", Environment.NewLine, RegexOptions.IgnoreCase);
      text = TagRegex.Replace(text, string.Empty);
      // Decoding happens after tag removal, so an encoded &lt; in the text is not taken for a tag.
      return WebUtility.HtmlDecode(text).Trim();
    }

    /// <summary>
    /// CSS rules of the &lt;style&gt; blocks: selector to declarations. A class selector ".name" is keyed "class-name".
    /// </summary>
    public static Dictionary<string, string> GetStyles(string html)
    {
      var styles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
      if (string.IsNullOrEmpty(html))
      {
        return styles;
      }
      foreach (Match block in StyleBlockRegex.Matches(html))
      {
        // CSS comments and the HTML comment markers that may wrap a style block are removed before
        // rules are matched.
        string css = Regex.Replace(block.Groups[1].Value, @"/\*.*?\*/|<!--|-->", string.Empty, RegexOptions.Singleline);
        foreach (Match rule in RuleRegex.Matches(css))
        {
          // Runs of whitespace collapse to single spaces; for example, "color: red;\n  margin: 0"
          // becomes "color: red; margin: 0".
          string declarations = Regex.Replace(rule.Groups[2].Value.Trim(), @"\s+", " ");
          // A grouped selector such as "h1, .x" gives entries for both h1 and class-x with the
          // same declarations.
          foreach (string rawSelector in rule.Groups[1].Value.Split(','))
          {
            string selector = rawSelector.Trim();
            if (selector.Length == 0)
            {
              continue;
            }
            if (selector.StartsWith(".", StringComparison.Ordinal))
            {
              selector = "class-" + selector.Substring(1);
            }
            // A selector seen again keeps its earlier declarations and gets the new ones appended
            // after a space; keys compare ignoring case.
            styles[selector] = styles.TryGetValue(selector, out string previous) ? previous + " " + declarations : declarations;
          }
        }
      }
      return styles;
    }

    /// <summary>
    /// Wraps the links found in the text parts of the HTML (outside tags and existing anchors) in &lt;a href&gt;.
    /// </summary>
    public static string AddHtmlHrefForLinks(string html, bool allowInternalLinks)
    {
      if (string.IsNullOrEmpty(html))
      {
        return html ?? string.Empty;
      }
      var result = new StringBuilder(html.Length);
      int position = 0;
      // Each tag or anchor is copied verbatim; only the text between matches is scanned for links.
      foreach (Match skipped in AnchorOrTagRegex.Matches(html))
      {
        result.Append(LinkText(html.Substring(position, skipped.Index - position), allowInternalLinks));
        result.Append(skipped.Value);
        position = skipped.Index + skipped.Length;
      }
      // The text after the last tag is scanned as well.
      result.Append(LinkText(html.Substring(position), allowInternalLinks));
      return result.ToString();
    }

    /// <summary>
    /// "#RRGGBB" of a colour.
    /// </summary>
    public static string ColorToHex(Color color)
    {
      // Alpha is dropped; for example, R=255, G=128, B=0 gives "#FF8000".
      return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
    }

    private static string LinkText(string text, bool allowInternalLinks)
    {
      var result = new StringBuilder(text.Length);
      int position = 0;
      Match link;
      // NextLink returns null once no link remains from position onward.
      while ((link = UrlHelpers.NextLink(text, position, allowInternalLinks)) != null)
      {
        result.Append(text, position, link.Index - position);
        // The link is decoded before it is checked so that the tests see the real characters; the
        // visible text keeps the original encoded value.
        string target = WebUtility.HtmlDecode(link.Value);
        // Fragments, targets with a scheme and mailto links are used as they are found; any other
        // target gets a scheme added.
        if (!target.StartsWith("#", StringComparison.Ordinal) && !target.Contains("://") && !target.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
        {
          target = target.Contains("@") ? "mailto:" + target : "http://" + target;
        }
        // The target is encoded again so it can sit inside the quoted href attribute.
        result.Append("<a href=\"").Append(WebUtility.HtmlEncode(target)).Append("\">").Append(link.Value).Append("</a>");
        position = link.Index + link.Length;
      }
      result.Append(text, position, text.Length - position);
      return result.ToString();
    }
  }
}
