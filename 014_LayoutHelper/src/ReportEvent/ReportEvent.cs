using System;
using LayoutHelper.ReportEvent.Definitions;

namespace LayoutHelper.ReportEvent
{
    /// <summary>
    /// Raised by the designer before (IsBefore) and after a print job, a print definition or one of
    /// its layouts runs. A subscriber may cancel the job or change its mode.
    /// </summary>
    public class ReportEvent
    {
        private bool isBefore;
        private bool cancel;
        private bool modeChanged;
        private LayoutOpener.OpenLayoutModes mode;
        private General general;
        private Definition printDef;
        private DefinitionPos layoutDef;

        public ReportEvent(bool isBefore, LayoutOpener.OpenLayoutModes mode, General general, Definition printDef, DefinitionPos layoutDef)
        {
            this.isBefore = isBefore;
            this.mode = mode;
            this.general = general;
            this.printDef = printDef;
            this.layoutDef = layoutDef;
        }

        public bool IsBefore
        {
            get { return isBefore; }
        }

        public bool Cancel
        {
            get { return cancel; }
        }

        public void CancelAction()
        {
            cancel = true;
        }

        /// <summary>
        /// Setting a mode other than the current one marks ModeChanged, and the job runs in the new mode.
        /// </summary>
        public LayoutOpener.OpenLayoutModes Mode
        {
            get { return mode; }
            set
            {
                if (value != mode)
                    modeChanged = true;
                mode = value;
            }
        }

        public bool ModeChanged
        {
            get { return modeChanged; }
        }

        public IGeneral GeneralData
        {
            get { return general; }
        }

        /// <summary>
        /// The print definition, or null for a job without one.
        /// </summary>
        public IPrintDef PrintDef
        {
            get { return printDef; }
        }

        /// <summary>
        /// The layout of the print definition, or null for an event about the whole job or definition.
        /// </summary>
        public ILayoutDef LayoutDef
        {
            get { return layoutDef; }
        }
    }
}
