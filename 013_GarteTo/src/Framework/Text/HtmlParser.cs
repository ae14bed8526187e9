/*
 * Turns HTML text into callbacks on an IHtmlParserSite, in document order: runs of text, opening
 * tags with their attributes, and closing tags. Parse creates a fresh HtmlScaner on each call and
 * wraps the pass in Parsing and Parsed calls. Both loops read one token too far and then step the
 * scanner back, so the next Scan returns that token again instead of losing it.
 */
using System.Collections;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Text
{
    /// <exclude/>
    [ExcludeDocumentation, ComVisible(true)]
    public class HtmlParser
    {
        /// <summary>
        /// Constructs a new instance of the HtmlParser class.
        /// </summary>
        /// <param name="htmlText">Contains the text that is being parsed.</param>
        public HtmlParser(string htmlText, IHtmlParserSite htmlParserSite)
        {
            this.htmlText = htmlText;
            this.htmlParserSite = htmlParserSite;
        }

        /// <summary>
        /// Starts a new operation of parsing.
        /// </summary>
        public void Parse()
        {
            scaner = new HtmlScaner(htmlText.ToCharArray());
            htmlParserSite.Parsing();
            HtmlParse();
            htmlParserSite.Parsed();
        }

        /// <summary>
        /// Parses all source text. The HtmlParser object parses all text inside the tags
        /// of Html, therefore in this function scaner works.
        /// </summary>
        private void HtmlParse()
        {
            HtmlToken token = HtmlToken.EndOfText;
            string value = string.Empty;
            token = scaner.Scan(out value);
            while (token != HtmlToken.EndOfText)
            {
                // Token kinds other than text and tags are skipped here.
                switch (token)
                {
                    // Adjacent Text tokens are joined so the site gets one FindText call per run.
                    // The loop stops on the first non-text token, which BackStep hands back to the
                    // outer Scan.
                    case HtmlToken.Text:
                        string text = string.Empty;
                        while (token == HtmlToken.Text)                        
                        {
                            text += value;
                            token = scaner.Scan(out value);                            
                        }
                        scaner.BackStep();
                        htmlParserSite.FindText(text);
                        break;
                    // AttributesParse consumes the attribute tokens that follow the tag name
                    // before the site is told about the tag.
                    case HtmlToken.OpeningTag:
                        htmlParserSite.FindOpeningTag(value, AttributesParse());
                        break;
                    case HtmlToken.ClosingTag:
                        htmlParserSite.FindClosingTag(value);
                        break;
                }

                token = scaner.Scan(out value);
            }
        }


        /// <summary>
        /// Defines attributes of the tag. Turns back on the one token.
        /// </summary>
        private Hashtable AttributesParse()
        {
            // attribName holds a name waiting for its value, and isEquality records that an = has
            // been seen since then. For a="x", the Value token stores a:x. For a=b with b an
            // identifier, b becomes the value of a and no name is left pending.
            string attribName = null;
            string attribValue = null;

            bool isEquality = false;

            // Keys are compared case-sensitively by the default Hashtable comparer, and when a
            // name repeats only its first value is kept.
            Hashtable attributes = new Hashtable();

            HtmlToken token = HtmlToken.EndOfText;
            string value = string.Empty;

            token = scaner.Scan(out value);
            while ((token == HtmlToken.Identificator) ||
                (token == HtmlToken.Equality) ||
                (token == HtmlToken.Value))
            {
                switch (token)
                {
                    case HtmlToken.Identificator:
                        if (attribName == null)
                        {
                            attribName = value;
                            attribValue = null;
                            isEquality = false;
                        }
                        else
                        {
                            // A second identifier arriving while a name is pending stores that
                            // name with this identifier's text as its value. Without a preceding
                            // =, as in a b=c, a gets the value b, and b then becomes the pending
                            // name for c.
                            if (!attributes.ContainsKey(attribName))
                                attributes.Add(attribName, value);
                            attribValue = null;
                            attribName = null;
                            if (!isEquality)
                            {
                                attribName = value;
                            }
                            isEquality = false;
                        }
                        break;
                    case HtmlToken.Equality:
                        isEquality = true;
                        break;
                    case HtmlToken.Value:
                        if (attribValue == null)
                        {
                            attribValue = value;
                        }
                        if (attribName != null)
                        {
                            if (!attributes.ContainsKey(attribName))
                                attributes.Add(attribName, value);
                            attribValue = null;
                            attribName = null;
                            isEquality = false;
                        }
                        break;
                }
                token = scaner.Scan(out value);
            }
            // A name still pending when a non-attribute token arrives is not added. BackStep
            // returns that token so HtmlParse handles it.
            scaner.BackStep();
            return attributes;
        }

        private string htmlText;
        private IHtmlParserSite htmlParserSite;
        private HtmlScaner scaner;
    }
}
