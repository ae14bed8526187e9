/*
 * Keeps font names and font file paths in two parallel lists, where index i of one list always
 * pairs with index i of the other, and picks a font file for a family name and a set of style
 * flags. Every method that changes the lists changes both of them the same way, so their counts
 * stay equal. GetRelevantFontPath calls GetRelevantSliceCollection to find the names that start
 * with the family name, cut each one down to its style suffix, and record where each one sits. It
 * then checks those suffixes against the bold and italic bits and falls back through several
 * choices.
 */
using System;
using System.Collections.Generic;

namespace GarteTo.Reporting.Export.Pdf
{
    internal class FontPairList
    {
        /// <summary>
        /// Count reads only this list, so it must stay the same length as fontPaths.
        /// </summary>
        List<string> fontNames;
        List<string> fontPaths;

        FontPairList slicedCollection;

        public FontPairList(List<string> fontNames, List<string> fontPaths)
            : this()
        {
            // The check runs before any copying, so a mismatched pair of lists leaves this
            // collection empty.
            if (fontNames.Count != fontPaths.Count)
                throw new Exception("Arrays have different amount of elements. (fontNames.Count !=fontPaths.Count)");
            this.fontNames.AddRange(fontNames);
            this.fontPaths.AddRange(fontPaths);
        }
        public FontPairList()
        {
            this.fontNames = new List<string>();
            this.fontPaths = new List<string>();
        }
        public int Count
        {
            get { return fontNames.Count; }
        }
        /// <summary>
        /// Insert pair before specified position.
        /// </summary>
        public void Insert(string fontName, string fontPath, int position)
        {
            // List.Insert accepts positions 0 through Count. A bad position makes the first insert
            // throw before either list has changed.
            fontNames.Insert(position, fontName);
            fontPaths.Insert(position, fontPath);
        }
        /// <summary>
        /// Remove specified font from this collection.
        /// </summary>
        public void Remove(string fontName)
        {
            // CompareTo compares using the current culture, not ordinally. Only the first matching
            // name is removed, and the break also stops the loop after RemoveAt shifts the later
            // entries. If no name matches, nothing changes.
            for (int i = 0; i < Count; i++)
                if (fontNames[i].CompareTo(fontName) == 0)
                {
                    fontNames.RemoveAt(i);
                    fontPaths.RemoveAt(i);
                    break;
                }

        }
        /// <summary>
        /// Add new pair at the end of collection.
        /// </summary>
        public void Add(string fontName, string fontPath)
        {
            fontNames.Add(fontName);
            fontPaths.Add(fontPath);
        }
        /// <summary>
        /// Add arrays of pairs at the end of collection.
        /// </summary>
        public void AddRange(List<string> fontNames, List<string> fontPaths)
        {
            // As in the constructor, a mismatch throws before either list changes.
            if (fontNames.Count != fontPaths.Count)
                throw new Exception("Arrays have different amount of elements. (fontNames.Count !=fontPaths.Count)");
            this.fontNames.AddRange(fontNames);
            this.fontPaths.AddRange(fontPaths);
        }
        /// <summary>
        /// Clear all.
        /// </summary>
        public void Clear()
        {
            this.fontNames.Clear();
            this.fontPaths.Clear();
        }
        /// <summary>
        /// Returns the style suffix of each name that starts with fontName, ignoring case. For each
        /// match it also appends that name's position in the full lists to indexes, so suffix j
        /// belongs to fontPaths[indexes[j]]. An empty fontName matches every entry.
        /// </summary>
        private List<string> GetRelevantSliceCollection(string fontName, List<int> indexes)
        {
            List<string> relevantSliceCollection = new List<string>();

            for (int i = 0; i < Count; i++)
            {
                string name = fontNames[i].ToLower(System.Globalization.CultureInfo.InvariantCulture);
                string search = fontName.ToLower(System.Globalization.CultureInfo.InvariantCulture);

                // A name matches only when the search text sits at position 0. For example, "Arial
                // Bold (TrueType)" with "arial" gives " bold (truetype)", then " bold ", then
                // "bold".
                if (name.Contains(search) && name.IndexOf(search) == 0)
                {

                    indexes.Add(i);
                    string slice = name.Substring(search.Length);
                    if (slice.EndsWith("(truetype)"))
                        slice = slice.Substring(0, slice.Length - "(truetype)".Length);

                    relevantSliceCollection.Add(slice.Trim());
                }
            }
            return relevantSliceCollection;
        }
        /// <summary>
        /// The code treats style bit 1 as bold and bit 2 as italic. Other bits pass through
        /// unchanged.
        /// </summary>
        public string GetRelevantFontPath(string fontName, ref int style)
        {
            List<int> relevantFontIndexes = new List<int>();
            List<string> sliceCollection = GetRelevantSliceCollection(fontName, relevantFontIndexes);

            const string boldSlice = "bold";
            const string italicSlice = "italic";
            const string regularSlice = "regular";

            bool found = false;

            int smallestRegularIndex = -1;
            int smallestOtherIndex = -1;
            int smallestRegularCount = Int32.MaxValue;
            int smallestOtherCount = Int32.MaxValue;
            // While it searches for an exact style match, the loop also records the shortest
            // "regular" suffix and the shortest other plain suffix as fallbacks. On equal lengths
            // the earlier entry wins.
            for (int i = 0; i < sliceCollection.Count; i++)
            {
                if (!sliceCollection[i].Contains(boldSlice) && !sliceCollection[i].Contains(italicSlice))
                {
                    if (sliceCollection[i].Contains(regularSlice))
                    {
                        if (sliceCollection[i].Length < smallestRegularCount)
                        {
                            smallestRegularCount = sliceCollection[i].Length;
                            smallestRegularIndex = i;
                        }
                    }
                    else
                    {
                        if (sliceCollection[i].Length < smallestOtherCount)
                        {
                            smallestOtherCount = sliceCollection[i].Length;
                            smallestOtherIndex = i;
                        }
                    }
                }

                // A style matches only when the suffix has exactly the requested words. With both
                // bits set, a "bold"-only face is not accepted.
                if ((style & 1) != 0 && (style & 2) != 0)
                {
                    if (sliceCollection[i].Contains(boldSlice) && sliceCollection[i].Contains(italicSlice))
                    {
                        found = true;
                        // The matched bits are cleared in the caller's style. For example, 3
                        // becomes 0. On every fallback return, style keeps its bits.
                        style &= (~3);
                    }
                }
                else
                    if ((style & 1) != 0)
                {
                    if (sliceCollection[i].Contains(boldSlice) && !sliceCollection[i].Contains(italicSlice))
                    {
                        found = true;
                        style &= (~1);
                    }
                }
                else
                        if ((style & 2) != 0)
                {
                    if (!sliceCollection[i].Contains(boldSlice) && sliceCollection[i].Contains(italicSlice))
                    {
                        found = true;
                        style &= (~2);
                    }
                }

                // The first exact match in list order is returned at once.
                if (found)
                {
                    return fontPaths[relevantFontIndexes[i]];
                }
            }
            if (smallestOtherIndex != -1)
            {
                // A suffix that is empty after trimming spaces and hyphens is the bare family
                // name, such as "arial" or "arial -". It is preferred over everything else.
                if (String.IsNullOrEmpty(sliceCollection[smallestOtherIndex].Trim(' ', '-')))
                    return fontPaths[relevantFontIndexes[smallestOtherIndex]];
            }
            // A "regular" face is chosen here only when neither the bold nor the italic bit is
            // set.
            if ((style & (1 | 2)) == 0 && smallestRegularIndex != -1)
                return fontPaths[relevantFontIndexes[smallestRegularIndex]];
            if (smallestOtherIndex != -1)
                return fontPaths[relevantFontIndexes[smallestOtherIndex]];
            if (smallestRegularIndex != -1)
                return fontPaths[relevantFontIndexes[smallestRegularIndex]];

            // At this point only suffixes containing bold or italic remain, so the first matched
            // entry is returned.
            if (sliceCollection.Count != 0)
                return fontPaths[relevantFontIndexes[0]];
            // An empty string means that no name starts with fontName.
            return "";
        }
    }
}
