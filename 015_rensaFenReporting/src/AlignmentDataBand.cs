/*
 * Provides a data band that can be pushed to the bottom of the page, plus two script bases for
 * report expressions. AlignmentDataBand measures itself during the first render pass (starting
 * page, final page and height used). On the second pass, when AlignBottom is set, it moves to a
 * new page if it had spanned pages and sets UsedHeight so that it ends at the bottom of the render
 * area. ScriptBase and DesignerScriptBase read named values from the base GetData and convert them
 * by a cached column type. The first swallows lookup errors in GetData, IsEmpty and Data, while
 * the second reports unknown data sources through the engine's site.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.Rendering;
using GarteTo.Framework.Serialization;

namespace rensaFen.Reporting
{
    public class AlignmentDataBand : DataBand
    {
        /// <summary>
        /// Limits the first pass to a single re-render after the band moved to another page.
        /// </summary>
        private bool first = true;
        private List<DataBand> dataBands = new List<DataBand>();
        /// <summary>
        /// In the first pass this holds UsedHeight before rendering, then the height the band
        /// consumed; the second pass subtracts it from the page area height.
        /// </summary>
        private double renderHeight;

        /// <summary>
        /// Page where the band started in the first pass (0 until recorded); lastPage is where it
        /// ended, and differing values make the second pass begin on a new page.
        /// </summary>
        private int firstPage;
        private int lastPage;

        [ReportBindable]
        [DefaultValue(false)]
        [XSerializable]
        public bool AlignBottom
        {
            get { return alignBottom; }
            set { alignBottom = value; }
        }

        public override void Render()
        {
            // Records UsedHeight once, at the first render of the first pass.
            if (!Engine.IsDoublePass && firstPassHeight == 0)
            {
                firstPassHeight = Engine.UsedHeight;
            }

            if (Engine.IsDoublePass && AlignBottom)
            {
                // A band that spanned pages in the first pass starts on a fresh page.
                if (firstPage != lastPage)
                {
                    Engine.NewPage();
                }

                // Example: a render area 270 high and a band that used 40 give UsedHeight 230, so
                // the band ends at the bottom edge.
                Engine.UsedHeight = Engine.PageRenderArea.Height - renderHeight;
            }
            else
            {
                // firstPage is recorded once; the re-render below clears it so that the current
                // page is taken.
                if (firstPage == 0)
                {
                    firstPage = Engine.PageNumber;
                }
                renderHeight = Engine.UsedHeight;

            }
            base.Render();
            if (!Engine.IsDoublePass)
            {
                // If the band ended on a different page than it started, the first pass renders
                // its content once more from the top of the current page. UsedHeight is reset, and
                // firstPage is cleared so the recursive call records the current page and measures
                // from 0. The original page is restored afterwards, so firstPage and lastPage
                // differ.
                if (firstPage != Engine.PageNumber && first)
                {
                    first = false;
                    Engine.UsedHeight = 0;
                    int page = firstPage;
                    firstPage = 0;
                    Render();
                    firstPage = page;
                }
                else
                {
                    // Reached when the band stayed on its starting page, or inside the re-render:
                    // consumed height is the current UsedHeight minus the value at the start.
                    renderHeight = Engine.UsedHeight - renderHeight;
                    lastPage = Engine.PageNumber;
                }
            }
        }

        private bool alignBottom;

        private double firstPassHeight;

        private void UnBindEvent()
        {

        }

        private void BindEvent(DataBand dataBand)
        {

        }

        private int pn;

        private double fh;

        /// <summary>
        /// On the first pass, stores the page number and free height the first time it runs and
        /// again on each call while the page is unchanged, so pn and fh keep the last values seen
        /// on that first page.
        /// </summary>
        private void DataBand_GetData(object sender, System.EventArgs e)
        {


            if (!Engine.IsDoublePass)
            {
                if (pn == 0 || pn == Engine.PageNumber)
                {
                    pn = Engine.PageNumber;
                    fh = Engine.FreeHeight;
                }
            }
        }
    }

    /// <summary>
    /// Script helpers used while rendering, where a lookup that throws turns into null.
    /// </summary>
    public class ScriptBase : ReportScriptBase
    {
        public ScriptBase(Document document, ObjectPointerCollection dataObjects, RenderEngine engine) : 
            base(document, dataObjects, engine)
        { }

        /// <summary>
        /// Caches the column type string per path for the lifetime of this object, including an
        /// empty result; the lookup goes through the Engine property.
        /// </summary>
        protected string GetCachedColumnType(string path, RenderEngine e)
        {
            if (cache.ContainsKey(path))
            {
                return cache[path];
            }

            string type = LayoutHelper.LD.GetColumnType(path, Engine);
            cache.Add(path, type);
            return type;
        }

        private Dictionary<string, string> cache = new Dictionary<string, string>();

        /// <summary>
        /// Hides the base GetData with a version that returns null when the lookup throws.
        /// </summary>
        public object GetData(string name)
        {
            object resultValue = null;
            try
            {
                resultValue = base.GetData(name);
            }
            catch (Exception) { }

            return resultValue;

        }

        public bool IsEmpty(string name)
        {
            object resultValue = null;
            try
            {
                resultValue = base.GetData(name);
            }
            catch (Exception) { }

            // A failed lookup reaches IsEmpty as null.
            return LayoutHelper.LD.IsEmpty(resultValue);
        }

        /// <summary>
        /// Returns the value converted by its column type: the numeric types to decimal via GetNum,
        /// String via GetText and DateTime via GetDate. Any other type, or a conversion that
        /// throws, yields the raw value, which is null if the lookup failed.
        /// </summary>
        public object Data(string name)
        {
            object resultValue = null;
            try
            {
                try
                {
                    resultValue = base.GetData(name);
                }
                catch (Exception) { }

                string tmp = GetCachedColumnType(name, Engine);


                if (tmp == "Decimal" || tmp == "Double" || tmp == "Int64" || tmp == "Int32" || tmp == "Int16")
                    return LayoutHelper.LD.GetNum(resultValue);

                if (tmp == "String")
                    return LayoutHelper.LD.GetText(resultValue);

                if (tmp == "DateTime")
                    return LayoutHelper.LD.GetDate(resultValue);
            }
            catch (Exception) 
            {
            }

            return resultValue;
            
            
        }

        /// <summary>
        /// Unlike the methods above, the typed getters let lookup exceptions propagate.
        /// </summary>
        public string GetText(string name)
        {
            object value = base.GetData(name);

            return LayoutHelper.LD.GetText(value);
        }

        public decimal GetNum(string name)
        {
            object value = base.GetData(name);

            return LayoutHelper.LD.GetNum(value);

        }

        public DateTime GetDate(string name)
        {
            object value = base.GetData(name);
            return LayoutHelper.LD.GetDate(value);
        }

    }

    /// <summary>
    /// Designer counterpart with the same helpers, except that a name whose column type is unknown
    /// is reported through Engine.Site.ShowError.
    /// </summary>
    public class DesignerScriptBase : ReportScriptBase
    {
        public DesignerScriptBase(Document document, ObjectPointerCollection dataObjects, RenderEngine engine) : 
            base(document, dataObjects, engine)
        { }

        private Dictionary<string, string> cache = new Dictionary<string, string>();

        protected string GetCachedColumnType(string path, RenderEngine e)
        {
            if (cache.ContainsKey(path))
            {
                return cache[path];
            }

            string type = LayoutHelper.LD.GetColumnType(path, Engine);
            cache.Add(path, type);
            return type;
        }

        /// <summary>
        /// Builds an 'Error in ...' text locating the report item whose serialized attribute
        /// contains name. Scanning back from the first occurrence of name finds the opening quote
        /// of the attribute value, then the previous '&lt;' or '"'. The attribute name lies between
        /// them, minus that character, the following space and the '='. Example: in Name="A"
        /// Script="Data(&amp;quot;X&amp;quot;)" it resolves to Script. Returns "" when name is
        /// absent or anything throws.
        /// </summary>
        public static string GetAdditionalErrorInfo(Document rssdoc, string name)
        {
            string result = "";
            try
            {
                GarteTo.Framework.Serialization.XSerializationManager xk = new XSerializationManager();


                System.Text.StringBuilder sb = new System.Text.StringBuilder(10000);
                xk.Serialize(rssdoc, System.Xml.XmlWriter.Create(sb));
                string content = sb.ToString();

                int pos = content.IndexOf(name);
                int idx = -1;
                int l = -1;
                string atributeName = "";
                if (pos >= 0)
                {
                    int i;
                    for (i = pos; i > 0; i--)
                    {
                        if (content[i] == '"' && atributeName == "")
                        {
                            idx = i;
                            int j;
                            for (j = idx - 1; j > 0; j--)
                            {
                                if (content[j] == '<' || content[j] == '"')
                                {
                                    l = j;
                                    break;
                                }
                            }
                            atributeName = content.Substring(l + 2, idx - l - 3);
                            break;
                        }
                    }


                    // With the resolver cleared, loading does not fetch external resources.
                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(content);
                    // The name arrives escaped as it appears in the raw XML, but attribute values
                    // from XmlDocument are unescaped, so "&quot;" is turned back into a quote.
                    // When several items match, the last one wins.
                    string path = ".//Item[contains(@" + atributeName + ",'" + name.Replace("&quot;", "\"") + "')]";
                    System.Xml.XmlNodeList xn = xmlDoc.SelectNodes(path);
                    string itemPath = "";
                    foreach (System.Xml.XmlNode node in xn)
                    {
                        itemPath = GetItemName(node, "");
                        itemPath += atributeName;
                    }


                    result = "Error in " + itemPath;
                }
            }
            catch (Exception) { }


            return result;
        }

        /// <summary>
        /// Walks from node up to the document, prepending 'Property X' for a PropertyName
        /// attribute, or the Name value, each followed by ' / '. Example: an item named Page1
        /// holding an item with PropertyName Text yields 'Page1 / Property Text / '. Recursion
        /// stops below the document node, whose Attributes is null.
        /// </summary>
        private static string GetItemName(System.Xml.XmlNode node, string itemPath)
        {
            string name = "";
            if (node.Attributes["PropertyName"] != null)
            {
                name = "Property " + node.Attributes["PropertyName"].Value;
            }
            else if (node.Attributes["Name"] != null)
            {
                name = node.Attributes["Name"].Value;
            }
            if (name != "")
            {
                itemPath = name + " / " + itemPath;
            }
            if (node.ParentNode != null && node.ParentNode.Attributes != null)
            {
                itemPath = GetItemName(node.ParentNode, itemPath);
            }
            return itemPath;
        }

        /// <summary>
        /// Names already checked by GetData, so each missing source is reported at most once per
        /// script object.
        /// </summary>
        private System.Collections.Hashtable errorFields = new System.Collections.Hashtable();
        public object GetData(string name)
        {
            object resultValue = null;
            try
            {
                resultValue = base.GetData(name);
            }
            catch (Exception){}

            // A null value alone is not reported; only a name whose cached column type is empty
            // raises an error.
            if (resultValue == null && !errorFields.Contains(name))
            {
                errorFields.Add(name, "");
                if (GetCachedColumnType(name, Engine) == "")
                {
                    // The hint is searched for with quotes written as &quot;, the escaped form a
                    // quote takes inside an XML attribute value.
                    Engine.Site.ShowError(new Exception(GetAdditionalErrorInfo(Document, "GetData(&quot;" + name + "&quot;)") + "\nDatasource " + name + " not found!"));
                    return null;
                }
            }

            return resultValue;

        }

        /// <summary>
        /// Unlike GetData, reports an unknown source on every call and returns true without reading
        /// the value.
        /// </summary>
        public bool IsEmpty(string name)
        {
            if (GetCachedColumnType(name, Engine) == "")
            {
                Engine.Site.ShowError(new Exception("Datasource " + name + " not found!"));
                return true;
            }


            object resultValue = null;
            try
            {
                resultValue = base.GetData(name);
            }
            catch (Exception) { }


            return LayoutHelper.LD.IsEmpty(resultValue);
        }

        public object Data(string name)
        {
            // An unknown source is reported on every call and yields null; otherwise conversion
            // follows the same column-type rules as ScriptBase.Data.
            if (GetCachedColumnType(name, Engine) == "")
            {
                Engine.Site.ShowError(new Exception(GetAdditionalErrorInfo(Document, "Data(&quot;" + name + "&quot;)") + "\nDatasource " + name + " not found!"));
                return null;
            }
            object resultValue = null;
            try
            {
                

                try
                {
                    resultValue = base.GetData(name);
                }
                catch (Exception) { }

                string tmp = GetCachedColumnType(name, Engine);

                if (tmp == "Decimal" || tmp == "Double" || tmp == "Int64" || tmp == "Int32" || tmp == "Int16")
                    return LayoutHelper.LD.GetNum(resultValue);

                if (tmp == "String")
                    return LayoutHelper.LD.GetText(resultValue);

                if (tmp == "DateTime")
                    return LayoutHelper.LD.GetDate(resultValue);
            }
            catch (Exception){}

            return resultValue;
        }

        /// <summary>
        /// The typed getters neither check the column type nor catch lookup exceptions.
        /// </summary>
        public string GetText(string name)
        {
            object value = base.GetData(name);

            return LayoutHelper.LD.GetText(value);
        }

        public decimal GetNum(string name)
        {
            object value = base.GetData(name);

            return LayoutHelper.LD.GetNum(value);

        }

        public DateTime GetDate(string name)
        {
            object value = base.GetData(name);
            return LayoutHelper.LD.GetDate(value);
        }
    }
}
