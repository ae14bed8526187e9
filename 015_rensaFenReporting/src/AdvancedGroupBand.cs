/*
 * Gives a group band the same DBNull replacement on field reads as AdvancedDataBand, driven by the
 * settings of the nearest AdvancedDataBand above it. The indexer walks the MasterBand chain past
 * GroupBands to find that data band and keeps it once found. Column types are looked up under the
 * master's DataSource plus the field name. Each field's conversion, or its failure, is cached in
 * the same way as in the data band.
 */
using GarteTo.Reporting.DOM;
using System;
using System.Collections.Generic;
using GarteTo.Reporting.Rendering;

namespace rensaFen.Reporting
{
    public class AdvancedGroupBand : GroupBand
    {
        System.Collections.Hashtable errorFields = new System.Collections.Hashtable();
        System.Collections.Hashtable okFields = new System.Collections.Hashtable();
        private Dictionary<string, string> cache = new Dictionary<string, string>();
        /// <summary>
        /// Set on first use by walking up the master bands; while it is still null, every read
        /// walks the chain again.
        /// </summary>
        AdvancedDataBand masterDataBand = null;
        /// <summary>
        /// Same tri-state as in the data band: 0 means unread, 1 means handling is needed, 2 means
        /// NoNull is set.
        /// </summary>
        int needsNullHandling = 0;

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

        private string GetCachedColumnType(string path, RenderEngine e)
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
        /// Hides the base indexer; reads are passed through unchanged when no AdvancedDataBand sits
        /// above this group.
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

                string type = "";
                object v =null;

                // GroupBands are skipped so that nested groups reach the data band that owns them.
                if (this.masterDataBand == null)
                {
                    GarteTo.Reporting.DOM.DataBandBase b = this.MasterBand;
                    while (b is GarteTo.Reporting.DOM.GroupBand) b = b.MasterBand;
                    if (b is AdvancedDataBand) masterDataBand = b as AdvancedDataBand;
                }
                if (this.masterDataBand == null)
                    return base[field];

                // Already SQL handling to DBNull?
                if (!NeedsNullHandling)
                {
                    // When NoNull is set, non-null values are returned unchanged; a type lookup
                    // happens only for null values.
                    v = base[field];
                    if (v == null)
                    {
                        type = GetCachedColumnType(masterDataBand.DataSource + "." + field, Engine);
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
                    // Without NoNull, the type is looked up on every read; the field is an error
                    // only if both value and type are empty.
                    type = GetCachedColumnType(masterDataBand.DataSource + "." + field, Engine);
                    
                    v = base[field];
                    if (v == null && type == "")
                    {
                        errorFields.Add(field, "");
                        this.Engine.Site.ShowError(new Exception(DesignerScriptBase.GetAdditionalErrorInfo(Document, this.Name + "(&quot;" + field + "&quot;)") + "\nDatasource " + field + " not found!"));
                        return null;
                    }
                }

                // The numeric match lists Decimal, Double, Int64, Int32 and Int16 explicitly, so
                // "Float" and other Int types are returned unconverted here.
                if (masterDataBand.EmptyNum && (type == "Decimal" || type == "Double" || type == "Int64" || type == "Int32" || type == "Int16"))
                {
                    okFields.Add(field, "N");
                    return LayoutHelper.LD.GetNum(v);
                }
                if (masterDataBand.EmptyText && type == "String")
                {
                    okFields.Add(field, "A");
                    return LayoutHelper.LD.GetText(v);
                }

                if (masterDataBand.EmptyDate && type == "DateTime")
                {
                    okFields.Add(field, "D");
                    return LayoutHelper.LD.GetDate(v);
                }

                // SQL handling only needed for nested query results
                return v;
            }
        }
    }
}
