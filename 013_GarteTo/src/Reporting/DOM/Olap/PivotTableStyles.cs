/*
 * Holds the style names for the kinds of pivot-table cells: the X and Y dimension cells, fact
 * cells in even and odd rows, group totals, row or column totals, the overall total, field
 * captions and the table caption. Each of the nine properties is a plain get/set over a string
 * field. Each carries XSerializable, a localizable description and StyleEditor as its UI type
 * editor, so all nine are handled the same way by the serializer and the designer.
 */
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting.DOM.Design;

namespace GarteTo.Reporting.DOM.Olap
{
    public class PivotTableStyles
    {
        /// <summary>
        /// Every field starts as an empty string rather than null, so a getter returns "" until its
        /// style is set.
        /// </summary>
        private string xDimensionStyle = string.Empty;
        private string yDimensionStyle = string.Empty;
        private string evenRowfactStyle = string.Empty;
        private string oddRowfactStyle = string.Empty;
        private string groupTotalStyle = string.Empty;
        private string totalStyle = string.Empty;
        private string mainTotalStyle = string.Empty;
        private string fieldCaptionStyle = string.Empty;
        private string tableCaptionStyle = string.Empty;

        /// <summary>
        /// The first argument names the resource set and the second the key for the description
        /// text, and the third is the English text written in the code.
        /// </summary>
        [LocalizableDescription("Reporting.Descriptions", "PivotTableStyles.XDimensionStyle", 
            "Determines the style for X dimension cells.")]
        [XSerializable]
        [System.ComponentModel.Editor(typeof(StyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string XDimensionStyle
        {
            get { return xDimensionStyle; }
            // The setter stores any value as given, including null, with no check against known
            // styles.
            set { xDimensionStyle = value; }
        }

        /// <summary>
        /// Attribute order differs from property to property, which has no effect in C#, since
        /// attributes are looked up by type and not by position.
        /// </summary>
        [System.ComponentModel.Editor(typeof(StyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizableDescription("Reporting.Descriptions", "PivotTableStyles.YDimensionStyle", 
            "Determines the style for Y dimension cells.")]
        [XSerializable]
        public string YDimensionStyle
        {
            get { return yDimensionStyle; }
            set { yDimensionStyle = value; }
        }

        [LocalizableDescription("Reporting.Descriptions", "PivotTableStyles.EvenRowFactStyle", 
            "Determines the style for fact cells included in even row.")]
        [XSerializable]
        [System.ComponentModel.Editor(typeof(StyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EvenRowFactStyle
        {
            // Per the descriptions, the even-row and odd-row fact styles are the two styles used
            // for alternating fact rows.
            get { return evenRowfactStyle; }
            set { evenRowfactStyle = value; }
        }

        [XSerializable]
        [LocalizableDescription("Reporting.Descriptions", "PivotTableStyles.OddRowFactStyle", 
            "Determines the style for fact cells included in odd row.")]
        [System.ComponentModel.Editor(typeof(StyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string OddRowFactStyle
        {
            get { return oddRowfactStyle; }
            set { oddRowfactStyle = value; }
        }

        [LocalizableDescription("Reporting.Descriptions", "PivotTableStyles.GroupTotalStyle", 
            "Determines the style for fact cells containing group total.")]
        [XSerializable]
        [System.ComponentModel.Editor(typeof(StyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string GroupTotalStyle
        {
            // Per its description, this style is for group subtotals, as distinct from TotalStyle
            // for row or column totals and MainTotalStyle for the whole table.
            get { return groupTotalStyle; }
            set { groupTotalStyle = value; }
        }

        [XSerializable]
        [LocalizableDescription("Reporting.Descriptions", "PivotTableStyles.TotalStyle", 
            "Determines the style for fact cells containing total by row or column.")]
        [System.ComponentModel.Editor(typeof(StyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string TotalStyle
        {
            get { return totalStyle; }
            set { totalStyle = value; }
        }

        [LocalizableDescription("Reporting.Descriptions", "PivotTableStyles.MainTotalStyle", 
            "Determines the style for fact cells containing pivot table total.")]
        [XSerializable]
        [System.ComponentModel.Editor(typeof(StyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string MainTotalStyle
        {
            get { return mainTotalStyle; }
            set { mainTotalStyle = value; }
        }

        [XSerializable]
        [LocalizableDescription("Reporting.Descriptions", "PivotTableStyles.FieldCaptionStyle", 
            "Determines the style for cells representing field caption.")]
        [System.ComponentModel.Editor(typeof(StyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string FieldCaptionStyle
        {
            get { return fieldCaptionStyle; }
            set { fieldCaptionStyle = value; }
        }

        [XSerializable]
        [System.ComponentModel.Editor(typeof(StyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizableDescription("Reporting.Descriptions", "PivotTableStyles.TableCaptionStyle", 
            "Determines the style for cells representing table caption.")]
        public string TableCaptionStyle
        {
            get { return tableCaptionStyle; }
            set { tableCaptionStyle = value; }
        }

        /// <summary>
        /// Returns an empty string, so wherever the object is shown as text it appears blank,
        /// whatever styles it holds.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
