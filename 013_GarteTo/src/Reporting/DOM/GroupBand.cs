/*
 * Defines a band that walks the groups of its parent data band. It reads the parent's DataItem as
 * a Group, wraps it in a GroupDataNavigator and registers that navigator with the engine. Element
 * groups are registered under the parent's data list name and any other group under "Groups".
 * Totals, record processing and page-total bookkeeping are forwarded to the nearest enclosing
 * DataBand found by GetMainBand. The band also serves as its own IGroupDescription, returning the
 * stored Group and Sort values whatever element is passed.
 */
using System;
using System.ComponentModel;
using Microsoft.Win32;
using System.Drawing.Printing;
using System.Xml.Serialization;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Rendering;
using GarteTo.Reporting.Data;
using GarteTo.Reporting.Data.Groupping;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Licensing;
using System.Text;

namespace GarteTo.Reporting.DOM
{
    /// <summary>
    /// Each group uses data from specified group of enumeration.
    /// </summary>    
    /// <seealso cref="GroupHeader"/>
    [ToolboxImage(typeof(GroupBand))]
    public class GroupBand : DataBandBase, GarteTo.Reporting.Data.Groupping.IGroupDescription
    {
        /// <summary>
        /// Returns or sets a group expression, value matching which to all records of data source defines the group.
        /// </summary>        
        [Category("Data")]
        [LocalizableDescription("Reporting.Descriptions", "DataBandBase.GroupExpression", "Group Expression")]
        [XSerializable]
        [DefaultValue("")]
        [Editor(typeof(GarteTo.Reporting.DOM.Design.ScriptEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string GroupExpression
        {
            get
            {
                return this.groupExpression;
            }
            set
            {
                this.groupExpression = value;
            }
        }
        /// <summary>
        /// Starts as an empty string, matching the DefaultValue attribute on the property.
        /// </summary>
        private string groupExpression = string.Empty;

        /// <summary>
        /// Holds the enum's zero value until set; the property's DefaultValue attribute declares
        /// KeepOriginal.
        /// </summary>
        private GroupOrder order;
        [XSerializable]
        [Category("Data")]
        [DefaultValue(GarteTo.Reporting.Data.Groupping.GroupOrder.KeepOriginal)]
        [LocalizableDescription("Reporting.Descriptions", "DataBandBase.Order", "Indicates the sort order")]
        public GroupOrder Order
        {
            get
            {
                return this.order;
            }
            set
            {
                this.order = value;
            }
        }

        private string sortExpression = string.Empty;
        [Category("Data")]
        [DefaultValue("")]
        [LocalizableDescription("Reporting.Descriptions", "DataBandBase.SortExpression", "Defines an object by which the sorting is performed")]
        [XSerializable]
        [Editor(typeof(GarteTo.Reporting.DOM.Design.ScriptEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string SortExpression
        {
            get
            {
                return this.sortExpression;
            }
            set
            {
                this.sortExpression = value;
            }
        }

        /// <summary>
        /// Returned by CalculateGroup for every element; CreateNavigator overwrites it with the top
        /// group's name.
        /// </summary>
        object group;
        [Browsable(false)]
        public object Group
        {
            get
            {
                return this.group;
            }
            set
            {
                this.group = value;
            }
        }

        /// <summary>
        /// Returned by CalculateSort for every element, and assigned only through the Sort
        /// property.
        /// </summary>
        object sort;
        [Browsable(false)]
        public object Sort
        {
            get
            {
                return this.sort;
            }
            set
            {
                this.sort = value;
            }
        }        

        /// <summary>
        /// A group band reports its parent data band's list name. The call recurses when the parent
        /// is another group band, and a band without a data-band parent yields an empty string.
        /// </summary>
        internal override string GetDataListName()
        {
            DataBandBase dataBand = this.Parent as DataBandBase;
            if (dataBand == null)
                return string.Empty;

            return dataBand.GetDataListName();
        }

        /// <summary>
        /// Set by CreateNavigator and returned by GetGroup, so GetGroup yields null until a
        /// navigator has been created.
        /// </summary>
        Group topGroup;
        protected override DataNavigator CreateNavigator()
        {
            DataBandBase dataBand = this.Parent as DataBandBase;
            if (dataBand == null)
                throw new Exception(Language.CurrentLanguage.GetString("Reporting.Descriptions", "ShouldBeInDataBand", "Should be in Data Band"));

            // Precondition: the parent's DataItem holds a Group. Otherwise topGroup is null and
            // reading its Name on the next line throws.
            topGroup = dataBand.DataItem as Group;
            group = topGroup.Name;
            DataNavigator navigator = new GroupDataNavigator(topGroup);
            string dlName;
            // Element groups reuse the parent's data list name; any other kind of group is
            // registered under the fixed name "Groups".
            if (topGroup is ElementsGroup)
                dlName = dataBand.GetDataListName();
            else
                dlName = "Groups";

            Engine.DataNavigationManager.StartNavigator(dlName, navigator);
            
            return navigator;
        }

        protected override string GetSectionCaption()
        {
            // Example: a base caption "GroupBand1" and expression "Customer" give "GroupBand1
            // Group = Customer", with the middle word taken from the current language.
            StringBuilder sb = new StringBuilder(base.GetSectionCaption());
            sb.Append("  ");
            sb.Append(Language.CurrentLanguage.GetString(
                "Reporting.CommonStrings", "Group", "Group"));
            sb.Append(" = ");
            sb.Append(this.GroupExpression);

            return sb.ToString();
        }

        /// <summary>
        /// Walks up the Parent chain until it meets a DataBand and returns null once a parent is
        /// not a ReportControl. The overrides below use the result without a null check, so a group
        /// band must sit somewhere under a DataBand.
        /// </summary>
        protected DataBand GetMainBand(ReportControl control)
        {
            if (!(control.Parent is ReportControl))
                return null;

            if (control.Parent is DataBand)
                return control.Parent as DataBand;

            return GetMainBand(control.Parent as ReportControl);
        }    

        protected override DataBandTotalCollection GetTotals()
        {
            return this.GetMainBand(this).Totals;
        }

        protected override Group GetGroup()
        {
            return this.topGroup;
        }

        /// <summary>
        /// Record processing and page totals are delegated to the enclosing DataBand, not handled
        /// by this band.
        /// </summary>
        protected internal override void ProcessRecordCore()
        {
            this.GetMainBand(this).ProcessRecordCore();
        }

        internal override void ClearPageTotalsStatus()
        {
            this.GetMainBand(this).ClearPageTotalsStatus();
        }

        internal override void CalculatePageTotals()
        {
            this.GetMainBand(this).CalculatePageTotals();
        }

        /// <summary>
        /// Any DataBandBase, including another group band, may hold a group band; that is what lets
        /// GetDataListName and CreateNavigator find a data-band parent.
        /// </summary>
        public override bool IsValidParent(ReportControl c)
        {
            return c is DataBandBase;
        }

        #region IGroupDescription Members

        /// <summary>
        /// The element argument is ignored, so every element maps to the same group value.
        /// </summary>
        object GarteTo.Reporting.Data.Groupping.IGroupDescription.CalculateGroup(
            object element)
        {
            return group;
        }

        object GarteTo.Reporting.Data.Groupping.IGroupDescription.CalculateSort(
            object element)
        {
            return sort;
        }

        #endregion
    }
}
