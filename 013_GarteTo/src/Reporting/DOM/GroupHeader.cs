/*
 * Implements an obsolete group header band that renders when the master band's group value changes
 * and can repeat on new pages or columns. Render forgets the remembered group on the master
 * navigator's first record. CheckConditions raises the generate event and then compares the
 * remembered value with the current Group. RenderControls stores the current Group after drawing
 * so the next comparison sees it.
 */
using System;
using System.ComponentModel;
using Microsoft.Win32;
using System.Drawing;
using System.Drawing.Printing;
using System.Xml.Serialization;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Rendering;
using GarteTo.Reporting.Data.Groupping;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Licensing;

namespace GarteTo.Reporting.DOM
{
    [ToolboxImage(typeof(GroupHeader))]
    [Obsolete("The GroupHeader is an obsoleted type. Please use the GroupBand and Header instead.")]
    public class GroupHeader : GroupBandBase
    {
        private bool repeatEveryPage;
        [Category("Render")]
        [DefaultValue(false)]
        [XSerializable]
        [LocalizableDescription("Reporting.Descriptions", "GroupHeader.RepeatEveryPage", "Indicates whether the band content should be repeated at the top of every page.")]        
        public bool RepeatEveryPage
        {
            get
            {
                return this.repeatEveryPage;
            }
            set
            {
                this.repeatEveryPage = value;
            }
        }

        private bool repeatEveryColumn;
        [Category("Render")]
        [DefaultValue(false)]
        [XSerializable]
        [LocalizableDescription("Reporting.Descriptions", "GroupHeader.RepeatEveryColumn", "Indicates whether the band content should be repeated at the beginning of every column.")]
        public bool RepeatEveryColumn
        {
            get
            {
                return this.repeatEveryColumn;
            }
            set
            {
                this.repeatEveryColumn = value;
            }
        }        

        protected override Color GetSectionCaptionColor()
        {
            return Color.Lavender;
        }

        public override int SortPriority
        {
            get
            { 
                return 200; 
            }
        }

        [Browsable(false)]
        public override bool ProcessAggregatesAfter
        {
            get
            { 
                return true; 
            }
        }

        protected override void RenderControls()
        {
            base.RenderControls();            
            this.lastGroup = this.Group;
        }

        public bool checkConditions = false;
        protected override bool CheckConditions()
        {
            // Without a master band there is nothing to compare against, so the header always
            // renders.
            if (this.MasterBand == null)
                return true;
            
            // Raised before the comparison, so any change a handler makes to Group is seen by it.
            this.RaiseGenerate();
            
            // The master's first line or a group change renders the header, except at a new page
            // or column. Those cases fall through to the repeat rules below.
            if (this.MasterBand.IsFirstLine || !object.Equals(lastGroup, Group))
            {                
                if (!this.MasterBand.NewPageRender && !this.MasterBand.NewColumnRender)
                    return true;
            }

            // Example: at a new page with only RepeatEveryColumn set, the header still renders; at
            // a new column, RepeatEveryPage alone is not enough.
            return (MasterBand.NewPageRender && (RepeatEveryPage || RepeatEveryColumn))
                || (MasterBand.NewColumnRender && RepeatEveryColumn);
        }

        public override void Render()
        {
            // Clearing the remembered group on the first record makes the first group count as
            // changed.
            if (this.MasterBand.Navigator.IsFirstRecord)
                this.lastGroup = null;
            
            base.Render();
        }
    }
}
