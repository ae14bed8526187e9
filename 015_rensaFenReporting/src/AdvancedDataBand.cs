/*
 * Extends a data band so that field reads can replace DBNull values with empty numbers, text or
 * dates, and so that the band can be placed at the bottom of the page during a two-pass render.
 * The indexer looks up a field's column type through LayoutHelper.LD, using the band's DataSource
 * plus the field name as the path and caching the result. It then chooses a GetNum, GetText or
 * GetDate conversion from the EmptyNum, EmptyText and EmptyDate flags and remembers that choice
 * per field. Render measures the band's height in the first pass and uses that height in the
 * second pass to set Engine.UsedHeight.
 */
using GarteTo.Reporting.DOM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using GarteTo.Reporting.Rendering;
using GarteTo.Framework.Serialization;

namespace rensaFen.Reporting
{
    public class AdvancedDataBand : DataBand
    {
        /// <summary>
        /// Fields whose column type could not be found; the indexer returns null for them at once,
        /// so each missing field is reported only once.
        /// </summary>
        System.Collections.Hashtable errorFields = new System.Collections.Hashtable();
        /// <summary>
        /// Maps a field name to the conversion chosen on its first successful read: "N" for GetNum,
        /// "A" for GetText, "D" for GetDate.
        /// </summary>
        System.Collections.Hashtable okFields = new System.Collections.Hashtable();
        /// <summary>
        /// Column types keyed by "DataSource.field"; an empty result is cached as well, so a failed
        /// lookup is not repeated.
        /// </summary>
        private Dictionary<string, string> cache = new Dictionary<string, string>();
        bool emptyText = true;
        bool emptyNum = true;
        /// <summary>
        /// Cleared after the measuring re-render in Render, so the band is re-rendered at most
        /// once.
        /// </summary>
        bool first = true;

        /// <summary>
        /// In the first pass this ends up as the band's rendered height; the second pass subtracts
        /// it from the page area height.
        /// </summary>
        double renderHeight;
        int firstPage, lastPage;
        double firstPassHeight;

        /// <summary>
        /// Tri-state cache: 0 means not yet read, 1 means DBNull handling is needed, 2 means the
        /// "NoNull" system parameter already handles it.
        /// </summary>
        int needsNullHandling = 0;
        private bool alignBottom;
        private bool emptyDate;

        /// <summary>
        /// Reads row 0, column "NoNull", of the "LD.SysPar" table in Engine.Objects once. If that
        /// read throws, the getter returns true without caching, so the read is tried again on the
        /// next access.
        /// </summary>
        private bool NeedsNullHandling
        {
            get
            {
                if (needsNullHandling == 0)
                {
                    try
                    {
                        System.Data.DataTable paraTable = (System.Data.DataTable)base.Engine.Objects["LD.SysPar"];
                        if (paraTable.Rows[0]["NoNull"].ToString() == "True") needsNullHandling = 2; else needsNullHandling = 1;
                    }
                    catch (Exception)
                    {
                        // Default is noNull = false
                        return true;
                    }
                }
                return needsNullHandling == 1;
            }
        }

        /// <summary>
        /// Lookups go through Engine; only the first call for a path reaches
        /// LayoutHelper.LD.GetColumnType.
        /// </summary>
        private string GetCachedColumnType(string path, RenderEngine e)
        {
            if(cache.ContainsKey(path))
            {
                return cache[path];
            }

            string type = LayoutHelper.LD.GetColumnType(path, Engine);
            cache.Add(path, type);
            return type;
        }

        [DefaultValue(false)]
        [ReportBindable]
        [Description("Renders this DataBand from bottom up (use only on last page as the last element)")]
        [Category("Render")]
        [XSerializable]
        public bool AlignBottom { get { return alignBottom; } set { alignBottom = value; } }

        [DefaultValue(true)]
        [ReportBindable]
        [Description("Automatically returns \" \" if Field is DBNull")]
        [Category("DBNull handling")]
        [XSerializable]
        public bool EmptyText { get { return this.emptyText; } set { this.emptyText = value; } }

        [DefaultValue(true)]
        [ReportBindable]
        [Description("Automatically returns 0 if Field is DBNull")]
        [Category("DBNull handling")]
        [XSerializable]
        public bool EmptyNum { get { return this.emptyNum; } set { this.emptyNum = value; } }

        [DefaultValue(false)]
        [ReportBindable]
        [Description("Automatically returns 01.01.0001 if Field is DBNull")]
        [Category("DBNull handling")]
        [XSerializable]
        public bool EmptyDate { get { return this.emptyDate; } set { this.emptyDate = value; } }

        /// <summary>
        /// Any exception from the base indexer, such as an unknown field, is swallowed, so the
        /// field is tested as null.
        /// </summary>
        public bool IsEmpty(string field)
        {
            object o = null;
            try
            {
                o = base[field];
            }
            catch (Exception)
            {
            }
            return LayoutHelper.LD.IsEmpty(o);
        }

        public bool IsEmptyDate(string field)
        {
            object o = null;
            try
            {
                o = base[field];
            }
            catch (Exception)
            {
            }
            return LayoutHelper.LD.IsEmptyDate(o);
        }
        
        /// <summary>
        /// Hides the base indexer. Fields already known to be missing return null, and fields with
        /// a known conversion reuse it without looking up the type again. Other fields go through
        /// the type lookup below.
        /// </summary>
        public object this[string field]
        {
            get
            {
                if (errorFields.Contains(field)) return null;
                if (okFields.Contains(field))
                    switch ((string)okFields[field])
                    {
                        case "N":
                            return LayoutHelper.LD.GetNum(base[field]);
                        case "A":
                            return LayoutHelper.LD.GetText(base[field]);
                        case "D":
                            return LayoutHelper.LD.GetDate(base[field]);
                    }

                object v = null;
                string type = "";

                // Déjà SQL handling to DBNull??

                if (!NeedsNullHandling)
                {
                    // When NoNull is set, a non-null value is returned unchanged and is never
                    // recorded in okFields. Only a null value leads to a type lookup, and that
                    // null is then converted below.
                    v = base[field];
                    if (v == null)
                    {
                        // An empty type means no such column; the error is shown once and the
                        // field is marked in errorFields.
                        type = GetCachedColumnType(this.DataSource + "." + field, Engine);
                        if (type == "")
                        {
                            errorFields.Add(field, "");
                            this.Engine.Site.ShowError(new Exception(DesignerScriptBase.GetAdditionalErrorInfo(Document, this.Name + "(&quot;" + field + "&quot;)") + "\nDatasource " + field + " not found!"));
                            return null;
                        }
                    }
                    else return v;
                }
                else
                {
                    // Without NoNull, the type is looked up for every read, and a field counts as
                    // missing only if both its value and its type are empty.
                    type = GetCachedColumnType(this.DataSource + "." + field, Engine);
                    v = base[field];
                    if (v == null && type == "")
                    {
                        errorFields.Add(field, "");
                        this.Engine.Site.ShowError(new Exception(DesignerScriptBase.GetAdditionalErrorInfo(Document, this.Name + "(&quot;" + field + "&quot;)") + "\nDatasource " + field + " not found!"));
                        return null;
                    }
                }

                // Any type name starting with "Int" counts as numeric, so "Int32" takes the GetNum
                // path. The chosen code is stored so later reads skip straight to the switch
                // above.
                if (EmptyNum && (type == "Decimal" || type == "Double" || type.StartsWith("Int") || type == "Float"))
                {
                    okFields.Add(field, "N");
                    return LayoutHelper.LD.GetNum(v);
                }
                if (EmptyText && type == "String")
                {
                    okFields.Add(field, "A");
                    return LayoutHelper.LD.GetText(v);
                }

                if (EmptyDate && type == "DateTime")
                {
                    okFields.Add(field, "D");
                    return LayoutHelper.LD.GetDate(v);
                }

                // SQL handling only needed if it is the nested query result
                return v;                
            }
        }

        /// <summary>
        /// Before base.Render, the band records its starting page and used height, or repositions
        /// itself in the second pass. After base.Render, the first pass computes the height and
        /// last page for AlignBottom.
        /// </summary>
        public override void Render()
        {
            if (Visible)
            {
                // The first pass records the engine's used height once, on the band's first
                // render.
                if (!Engine.IsDoublePass)
                {
                    if (firstPassHeight == 0)
                        firstPassHeight = Engine.UsedHeight;
                }

                // Second pass: if the band spanned pages in the first pass, it starts on a new
                // page. UsedHeight is then set so that the band ends just above the bottom of the
                // render area.
                if (Engine.IsDoublePass && AlignBottom)
                {
                    if (firstPage != lastPage)
                        Engine.NewPage();

                    // For example, an area height of 270 and a renderHeight of 40 give UsedHeight
                    // 229.999, leaving 0.001 below the band.
                    Engine.UsedHeight = Engine.PageRenderArea.Height - renderHeight - 0.001;
                }
                else
                {
                    // firstPage keeps the first page it was set to; the recursive call below
                    // clears it so that it can capture the new page.
                    if (firstPage == 0) firstPage = Engine.PageNumber;

                    renderHeight = Engine.UsedHeight;
                }

                base.Render();

                // If the band moved onto another page while rendering, it is rendered a second
                // time from the top of the current page, so that renderHeight measures the full
                // band without a page break.
                if (!Engine.IsDoublePass && AlignBottom)
                {
                    if (firstPage != Engine.PageNumber && first)
                    {
                        // Just render the same datasection again!

                        first = false;

                        // Starting from 0 makes the nested call's renderHeight equal the band's
                        // full height. Afterwards, firstPage is restored to the original starting
                        // page while lastPage keeps the page where the nested render ended.
                        Engine.UsedHeight = 0;
                        int firstPageHelper = firstPage;
                        firstPage = 0; // for Render
                        Render();
                        firstPage = firstPageHelper;

                        return;
                    }

                    // Used height after rendering minus used height before rendering gives the
                    // height, for example 180 − 140 = 40.
                    renderHeight = Engine.UsedHeight - renderHeight;
                    lastPage = Engine.PageNumber;
                }
            }
            else
            {
                // Hidden bands skip all measurement and are handed to the base class unchanged.
                base.Render();
            }
        }

    }
}
