/*
 * Scans an XML string forward, one tag per Read call, with no nesting or attribute parsing. Each
 * call reports the tag name, whether it is opening or closing, and, for opening tags, the trimmed
 * text before the next '<'. Read(endingTag) returns false at that closing tag so it can end a
 * loop.
 */
using System;

// lightweight class for reading xml files
public class TinyXmlReader
{
    /// <summary>
    /// Position of the last '&gt;' consumed; it becomes -1 once no '&lt;' remains.
    /// </summary>
    private int idx = 0;
    private string xmlString = String.Empty;
    public string tagName = String.Empty;
    public string content = String.Empty;
    public bool isOpeningTag = false;

    public TinyXmlReader(string newXmlString)
    {
        xmlString = newXmlString;
    }

    private int IndexOf(char _c, int _i){
        for (int i=_i; i<xmlString.Length; ++i){
            if (xmlString[i] == _c) return i;
        }
        return -1;
    }

    public bool Read() {

		// Once idx is -1 the search is skipped, so every later call returns false.
		if(idx>-1)
		{
        	idx = xmlString.IndexOf("<", idx);
		}

        if (idx == -1) return false;

        ++idx;

        int next = IndexOf('>', idx);

        int nextSpace = IndexOf(' ', idx);

        // The name stops at the first space only if that space comes before '>'; for "<item
        // id='3'>" the name is "item".
        if ((nextSpace == -1) || (next < nextSpace)) { // no attributes in this element
            nextSpace = next;
        }

        if (next == -1) return false;

        tagName = xmlString.Substring(idx, nextSpace - idx);

        idx = next;

        if (tagName.StartsWith("/"))
        {
            isOpeningTag = false;
            tagName = tagName.Remove(0,1);
        }
        else
        {
            isOpeningTag = true;
        }

        if (isOpeningTag)
        {
            int second = xmlString.IndexOf("<", idx);

            if (second == -1) return false;

            // For "<count> 5 </count>" the content is "5"; on closing tags content keeps the
            // previous value.
            content = xmlString.Substring(idx + 1, second - idx - 1);
            content = content.Trim();

        }

        return true;
    }

    public bool Read(string endingTag)
    {
        bool result = Read();
        if ((tagName == endingTag) && (!isOpeningTag)) result = false;
        return result;
    }
}
