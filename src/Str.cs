/*
 * String helpers for UTF-8 Base64 round trips and for case-insensitive searches in HTML-like text.
 * The IndexOfAny overloads find the earliest of several markers. FindBeginTag uses IndexOfAny to
 * find an opening tag. FindEndTag calls FindBeginTag repeatedly to track nesting depth until it
 * reaches the matching closing tag. ExportTags pairs the two to collect each top-level element's
 * full text. Unless a comparison is passed in, searches ignore case with ordinal comparison.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class Str
{
    public Str()
	{
	}

    public static string Base64Encode(string s)
    {
        // Null and empty input both give an empty string, so callers never receive null.
        if (s != null && s.Length > 0)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(s);
            return Convert.ToBase64String(bytes);
        }
        return "";
    }

    public static string Base64Decode(string s)
    {
        if (s != null && s.Length > 0)
        {
            // Text that is not valid Base64 makes Convert.FromBase64String throw a
            // FormatException.
            byte[] rt = Convert.FromBase64String(s);
            return Encoding.UTF8.GetString(rt);
        }
        return "";
    }


    //从text里的startIndex位置开始查找第一个以begin开头end结束的字符串
    //返回该字符串
    //如果没有找到，返回空字符串
    public static string getSubstring(string text, string begin, string end, int startIndex)
    {
        int pos = -1;
        return getSubstring(text, begin, end, startIndex, ref pos);
    }

    /// <summary>
    /// The result includes both markers, and pos receives the start of begin, or -1. For example,
    /// with text "x&lt;a&gt;1&lt;/a&gt;", begin "&lt;a&gt;" and end "&lt;/a&gt;", begin_pos is 1
    /// and end_pos is 5, so the length is 5+4-1=8 and the result is "&lt;a&gt;1&lt;/a&gt;".
    /// </summary>
    public static string getSubstring(string text, string begin, string end, int startIndex, ref int pos)
    {
        string result = "";
        pos = -1;
        int begin_pos = text.IndexOf(begin, startIndex, StringComparison.OrdinalIgnoreCase);
        if (begin_pos >= 0)
        {
            // The search for end starts past begin, so a marker that begins and ends a match is
            // never counted twice.
            int end_pos = text.IndexOf(end, begin_pos + begin.Length, StringComparison.OrdinalIgnoreCase);
            if (begin_pos >= 0 && end_pos > begin_pos)
            {
                result = text.Substring(begin_pos, end_pos + end.Length - begin_pos);
                pos = begin_pos;
            }
        }
        return result;
    }

    /// <summary>
    /// Markers are excluded from the result. For "&lt;b&gt;hi&lt;/b&gt;", pos is 0 and end_pos is
    /// 5, so Substring(3, 2) gives "hi". Adjacent markers fail the check below and give "", the
    /// same as no match.
    /// </summary>
    public static string getInnerString(string text, string begin, string end, int startIndex)
    {
        string result = "";
        int pos = text.IndexOf(begin, startIndex, StringComparison.OrdinalIgnoreCase);
        if (pos >= 0)
        {
            int end_pos = text.IndexOf(end, pos + begin.Length, StringComparison.OrdinalIgnoreCase);
            if (pos >= 0 && end_pos > pos + begin.Length)
            {
                result = text.Substring(pos + begin.Length, end_pos - pos - begin.Length);
            }
        }
        return result;
    }


    public static int IndexOfAny(string text, string[] anyOf, int startIndex, ref string result)
    {
       return IndexOfAny(text, anyOf, startIndex, StringComparison.OrdinalIgnoreCase, ref result);
    }

    public static int IndexOfAny(string text, string[] anyOf, int startIndex, StringComparison comp, ref string result)
    {
        int pos = -1;
        foreach (string s in anyOf)
        {
            int sPos = text.IndexOf(s, startIndex, comp);
            if (sPos < 0)
                continue;

            // The strict comparison keeps the earlier-listed candidate when two match at the same
            // position. If nothing matches, result is left unchanged and -1 is returned.
            if (sPos < pos || pos < 0)
            {
                pos = sPos;
                result = s;
            }

        }
        return pos;
    }

    public static int IndexOfAny(string text, string[] anyOf, int startIndex, StringComparison comp)
    {
        string result = "";
        return IndexOfAny(text, anyOf, startIndex, comp, ref result);
    }

    // 找出startIndex前的最后一个符合要求的Index
    public static int LastIndexOfAny(string text, string[] anyOf, int startIndex)
    {
        return LastIndexOfAny(text, anyOf, startIndex, StringComparison.OrdinalIgnoreCase);
    }

    public static int LastIndexOfAny(string text, string[] anyOf, int startIndex, StringComparison comp)
    {
        int pos = -1;
        foreach (string s in anyOf)
        {
            // LastIndexOf searches backward from startIndex, and the greatest hit across all
            // candidates wins.
            int sPos = text.LastIndexOf(s, startIndex, comp);
            if (sPos < 0)
                continue;

            if (sPos > pos)
            {
                pos = sPos;
            }

        }
        return pos;
    }

    //返回包含middle的最近的begin与end之间的字符串
    //比如：
    //html = "ddddd<P>aaa<TABLE><TBODY><b>bbb</b></TBODY><TABLE>dddd</P>"
    //middle = "bb";
    //begin = "<TBODY>";
    //end = "</TBODY>";
    //返回：   
    //         "<TBODY><b>bbb</b></TBODY>"
    public static string getOuterString(string html, string begin, string end, string middle, int index)
    {
        string result = "";
        int pos = html.IndexOf(middle, index, StringComparison.OrdinalIgnoreCase);
        if (pos >= 0)
        {
            // The nearest begin at or before middle and the nearest end after it are taken, with
            // no regard to nesting.
            int first = html.LastIndexOf(begin, pos, StringComparison.OrdinalIgnoreCase);
            int last = html.IndexOf(end, pos + middle.Length, StringComparison.OrdinalIgnoreCase);
            if (first >= 0 && last > first)
            {
                result = html.Substring(first, last - first + end.Length);
            }
        }
        return result;
    }

    public static int FindBeginTag(string text, string tagName, int startIndex)
    {
        string desc = "";
        return FindBeginTag(text, tagName, startIndex, ref desc);
    }

    public static int FindBeginTag(string text, string tagName, int startIndex, ref string beg)
    {
        // The space or '>' suffix stops "<tb" from matching "<tbody"; beg reports which form
        // matched so callers can skip its length.
        string beginTag1 = "<" + tagName + " ";
        string beginTag2 = "<" + tagName + ">";

        return IndexOfAny(text, new string[] { beginTag1, beginTag2 }, startIndex, ref beg);
    }

    public static int FindEndTag(string text, string tagName, int startIndex)
    {
        string endTag = "";

        return FindEndTag(text, tagName, startIndex, ref endTag);
    }

    /// <summary>
    /// startIndex should be just past the opening tag. For
    /// "&lt;b&gt;x&lt;b&gt;y&lt;/b&gt;&lt;/b&gt;" starting at 3, the inner "&lt;b&gt;" at 4 makes
    /// depth 1, the "&lt;/b&gt;" at 8 brings depth back to 0, and the "&lt;/b&gt;" at 12 is
    /// returned.
    /// </summary>
    public static int FindEndTag(string text, string tagName, int startIndex, ref string end)
    {
        end = "</" + tagName + ">";
        int depth = 0;

        for (int sPos = startIndex; sPos >= 0; )
        {
            string beg = "";
            int nextBeginTagPos = FindBeginTag(text, tagName, sPos, ref beg);
            int ePos = text.IndexOf(end, sPos, StringComparison.OrdinalIgnoreCase);
            if (ePos < 0)
                return -1;
            // A closing tag found before the next opening tag either ends the search at depth zero
            // or closes one nested level.
            if (ePos < nextBeginTagPos || nextBeginTagPos < 0)
            {
                if (depth == 0)
                    return ePos;
                depth--;
                sPos = ePos + end.Length;
            }
            else
            {
                depth++;
                sPos = nextBeginTagPos + beg.Length;
            }
        }
        return -1;
    }

    public static List<string> ExportTags(string text, string tagName, int startIndex)
    {
        List<string> ret = new List<string>();
        for (int sPos = startIndex; sPos >= 0; )
        {
            string beg = "";
            // Each pass takes the next opening tag and its depth-matched closing tag, so nested
            // same-name elements stay inside their parent's text and are not listed separately.
            sPos = FindBeginTag(text, tagName, sPos, ref beg);
            string end = "";
            int ePos = FindEndTag(text, tagName, sPos + beg.Length, ref end);
            if (ePos > sPos)
            {
                string tmp = text.Substring(sPos,  ePos + end.Length - sPos);
                ret.Add(tmp);
                // The scan resumes after the closing tag, so elements are collected in document
                // order without overlap.
                sPos = ePos + end.Length;
            }
            else
            {
                sPos = -1;
            }
        }
        return ret;
    }

}
