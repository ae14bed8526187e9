namespace GarteTo.Reporting.Components.Design {
    /// <summary>
    /// Implements a collection editor for the collection of <see cref="ReportSlot"/> objects.
    /// </summary>
    [GarteTo.Framework.ExcludeDocumentation]
    public class ReportSlotCollectionEditor : System.ComponentModel.Design.CollectionEditor {
        /// <summary>
        /// Initializes a new instance of the class with the specified type
        /// </summary>
        public ReportSlotCollectionEditor()
            : base(typeof(GarteTo.Reporting.Components.ReportSlotCollection)) {
        }

        /// <summary>
        /// Specifies the set of item types that this collection can contain.
        /// </summary>
        /// <returns>An array of item types.</returns>
        protected override System.Type[] CreateNewItemTypes() {
            // The Add drop-down offers exactly these three slot types. No other slot type can be
            // created from this editor.
            return new System.Type[] { 
                typeof(FileReportSlot),
                typeof(InlineReportSlot),
                typeof(UrlReportSlot) 
            };
        }
    }
}
