/*
 * Colors Python source in a DevExpress rich-edit document. ProcessHighlighting runs a series of
 * regex searches over the document text. Each match that does not overlap an already accepted
 * token becomes a colored token, so comments win over strings, strings over keywords, keywords
 * over built-in names, and those over API method names. The tokens are then sorted by start and
 * the gaps are filled with the theme's default fore color, giving one contiguous list that Execute
 * applies before setting the whole text to 11-point Consolas.
 */
using System.Collections.Concurrent;
using System.Drawing;
using System.Text.RegularExpressions;
using Atom.Core;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Services;
using Atom.Mvp.Form.Themes;

namespace Atom.Mvp.Form.Helpers;

/// <summary>
/// Implements the rich-edit syntax highlight service; the target document is fixed at construction
/// and every token is recomputed on each Execute call.
/// </summary>
public class PythonSyntaxHighlighter : ISyntaxHighlightService
{
    private readonly Regex _commentPattern = new(@"#.*");
    private readonly Regex _stringPattern = new("\"[^\"]*\"|'[^']*'");
    /// <summary>
    /// Strings and comments in one left-to-right scan, so a '#' inside a string stays part of it.
    /// </summary>
    private readonly Regex _commentOrStringPattern;
    /// <summary>
    /// The \b anchors make this match whole words only: "in" inside "int" is not a keyword hit,
    /// while "int" is picked up by the built-in pattern.
    /// </summary>
    private readonly Regex _keywordPattern = new(@"\b(" + string.Join("|", new[]
    {
        "False","None","True","and","as","assert","async","await","break","class",
        "continue","def","del","elif","else","except","finally","for","from","global",
        "if","import","in","is","lambda","nonlocal","not","or","pass","raise",
        "return","try","while","with","yield"
    }) + @")\b");
    private readonly Regex _builtInFunctionUsePattern = new(@"\b(" + string.Join("|", new[]
    {
        "bool","bytearray","bytes","chr","complex","dict","divmod",
        "enumerate","filter","float","format","frozenset",
        "getattr","globals","hasattr","hex","id","input","int","isinstance","issubclass",
        "iter","len","list","locals","map","max","memoryview","min",
        "next","object","oct","ord","pow","print","range","repr",
        "round","set","setattr","slice","sorted","str","sum","super","tuple","type","vars","zip"
    }) + @")\b");
    /// <summary>
    /// Null when no API method list was given, which makes ProcessHighlighting skip its last pass.
    /// </summary>
    private readonly Regex? _apiMethodPattern;
    private readonly Document _document;

    public PythonSyntaxHighlighter(Document document, IEnumerable<CoupleGuidText>? apiMethods)
    {
        _document = document;
        // Regex.ToString returns the source pattern, so this joins the two patterns as
        // alternatives, with the string pattern tried first at each position; field initializers
        // have already run, so both are set here.
        _commentOrStringPattern = new Regex(_stringPattern + "|" + _commentPattern);
        // Each method's Text becomes one alternative, enclosed by word boundaries.
        _apiMethodPattern = apiMethods != null ? new Regex(@"\b(" + string.Join("|", apiMethods.Select(x => x.Text)) + @")\b") : null;
    }

    public void ForceExecute()
    {
        Execute();
    }

    public void Execute()
    {
        // The token search runs on a thread pool thread, but Result waits for it to finish, so
        // ApplySyntaxHighlight gets the complete list.
        var task = HighlightAsync();
        _document.ApplySyntaxHighlight(task.Result);
        // Font settings go through a Begin/End pair over the full range; EndUpdateCharacters
        // receives the same properties object to commit them.
        var cp = _document.BeginUpdateCharacters(_document.Range);
        cp.FontSize = 11;
        cp.FontName = "Consolas";
        _document.EndUpdateCharacters(cp);
    }

    private Task<List<SyntaxHighlightToken>> HighlightAsync()
    {
        return Task.Run(ProcessHighlighting);
    }

    /// <summary>
    /// Expects tokens sorted by start and not overlapping. Example: a document 0..20 with tokens
    /// [4,7) and [10,15) gives default [0,4), token, default [7,10), token, default [15,20).
    /// </summary>
    private List<SyntaxHighlightToken> AddDefaultHighLight(List<SyntaxHighlightToken> tokens)
    {
        var resultTokens = new List<SyntaxHighlightToken>(tokens.Count * 2 + 1); // +1 for the document end

        var documentStart = _document.Range.Start.ToInt();
        var documentEnd = _document.Range.End.ToInt();
        
        // With no matches, the whole document gets one default-colored token.
        if (tokens.Count == 0)
        {
            resultTokens.Add(GetDefaultHighlight(documentStart, documentEnd, ThemeHelper.CurrentThemeForeColor));
        }
        else
        {
            // Add default color for the beginning of the document
            var firstToken = tokens[0];
            if (documentStart < firstToken.Start)
            {
                resultTokens.Add(GetDefaultHighlight(documentStart, firstToken.Start, ThemeHelper.CurrentThemeForeColor));
            }
            resultTokens.Add(firstToken);
            
            // Add default colors for the gaps between tokens
            for (var i = 1; i < tokens.Count; i++)
            {
                var currentToken = tokens[i];
                var previousToken = tokens[i - 1];
                // Tokens that touch, where the previous End equals the current Start, need no
                // filler between them.
                if (previousToken.End != currentToken.Start)
                {
                    resultTokens.Add(GetDefaultHighlight(previousToken.End, currentToken.Start, ThemeHelper.CurrentThemeForeColor));
                }

                resultTokens.Add(currentToken);
            }
            
            // Add default color for the end of the document
            var lastToken = tokens[tokens.Count - 1];
            if (documentEnd > lastToken.End)
            {
                resultTokens.Add(GetDefaultHighlight(lastToken.End, documentEnd, ThemeHelper.CurrentThemeForeColor));
            }
        }

        return resultTokens;
    }

    /// <summary>
    /// Used for every token color, not only the default one; the token stores start and length, so
    /// the end is turned into end minus start.
    /// </summary>
    private SyntaxHighlightToken GetDefaultHighlight(int start, int end, Color foreColor)
    {
        var properties = new SyntaxHighlightProperties { ForeColor = foreColor };
        return new SyntaxHighlightToken(start, end - start, properties);
    }
    
    private bool HasOverlap(DocumentRange range, List<SyntaxHighlightToken> highlights)
    {
        return highlights.Any(x => HasOverlapInternal(range, x));
    }
    
    /// <summary>
    /// Treats both spans as half-open, with rangeEnd as the index of the range's last character.
    /// Example: range [5,8) and token [7,10) give rangeEnd 7, which lies inside the token, so they
    /// overlap; range [3,12) around token [5,8) is caught by the containment check.
    /// </summary>
    private bool HasOverlapInternal(DocumentRange range, SyntaxHighlightToken token)
    {
        // 1. Check if range starts inside the token
        var rangeStart = range.Start.ToInt();
        if (rangeStart >= token.Start && rangeStart < token.End)
        {
            return true;
        }

        // 2. Check if range ends inside the token
        var rangeEnd = range.End.ToInt() - 1;
        if (rangeEnd >= token.Start && rangeEnd < token.End)
        {
            return true;
        }

        // 3. Check if token is completely contained within the range
        if (rangeStart < token.Start && rangeEnd >= token.End)
        {
            return true;
        }

        return false;
    }

    private List<SyntaxHighlightToken> ProcessHighlighting()
    {
        var tokens = new List<SyntaxHighlightToken>();

        // One search yields both comments and strings; this pass keeps only the matches that start
        // with '#'.
        var commentRanges = _document.FindAll(_commentOrStringPattern).GetAsFrozen() as DocumentRange[];
        for (var i = 0; i < commentRanges.Length; i++)
        {
            if (!_document.GetText(commentRanges[i]).StartsWith("#"))
                continue;
            tokens.Add(GetDefaultHighlight(commentRanges[i].Start.ToInt(), commentRanges[i].End.ToInt(), ThemeHelper.CurrentThemePythonComment));
        }

        // The same matches are reused: comment matches already in tokens fail the overlap check,
        // leaving only the quoted strings.
        var stringRanges = commentRanges;
        for (var i = 0; i < stringRanges.Length; i++)
        {
            if (HasOverlap(stringRanges[i], tokens))
                continue;
            tokens.Add(GetDefaultHighlight(stringRanges[i].Start.ToInt(), stringRanges[i].End.ToInt(), ThemeHelper.CurrentThemePythonString));
        }

        // Keywords inside strings or comments are dropped by the overlap check; each later pass
        // likewise yields to every token added before it.
        var keywordRanges = _document.FindAll(_keywordPattern).GetAsFrozen() as DocumentRange[];
        for (var i = 0; i < keywordRanges.Length; i++)
        {
            if (HasOverlap(keywordRanges[i], tokens))
                continue;
            
            tokens.Add(GetDefaultHighlight(keywordRanges[i].Start.ToInt(), keywordRanges[i].End.ToInt(), ThemeHelper.CurrentThemePythonKeyword));
        }
        
        var builtInFunctionUseRanges = _document.FindAll(_builtInFunctionUsePattern).GetAsFrozen() as DocumentRange[];
        for (var i = 0; i < builtInFunctionUseRanges.Length; i++)
        {
            if (HasOverlap(builtInFunctionUseRanges[i], tokens))
                continue;
            
            tokens.Add(GetDefaultHighlight(builtInFunctionUseRanges[i].Start.ToInt(), builtInFunctionUseRanges[i].End.ToInt(), ThemeHelper.CurrentThemePythonPythonMethod));
        }
        
        if (_apiMethodPattern != null)
        {
            var apiMethods = _document.FindAll(_apiMethodPattern).GetAsFrozen() as DocumentRange[];
            for (var i = 0; i < apiMethods.Length; i++)
            {
                if (HasOverlap(apiMethods[i], tokens))
                    continue;

                tokens.Add(GetDefaultHighlight(apiMethods[i].Start.ToInt(), apiMethods[i].End.ToInt(), ThemeHelper.CurrentThemePythonTeamDbMethod));
            }
        }

        // AddDefaultHighLight needs start order, while the passes added tokens grouped by kind.
        tokens.Sort(new SyntaxHighlightTokenComparer());
        tokens = AddDefaultHighLight(tokens);
        return tokens;
    }
}

public class SyntaxHighlightTokenComparer : IComparer<SyntaxHighlightToken>
{
    public int Compare(SyntaxHighlightToken? token1, SyntaxHighlightToken? token2)
    {
        // Negative when token1 starts first, zero for equal starts.
        return token1.Start - token2.Start;
    }
}
