/*
 * Supplies a drop-down list editor for a subreport name property in the report designer. EditValue
 * asks the designer services for the current ReportSlot, fills a ListBox with the manager's
 * template names, and blocks in DropDownControl until the list closes. The Click handler stores
 * the picked name in oldValue and closes the drop-down. EditValue then returns that field, so the
 * two methods share state through it.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.Designer;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Rendering;

namespace GarteTo.Reporting.DOM.Design
{
    class SubReportNameEditor : UITypeEditor
    {
        /// <summary>
        /// Cached by EditValue so that the Click handler, which runs later, can close the same
        /// drop-down.
        /// </summary>
        IWindowsFormsEditorService edSvc = null;
        /// <summary>
        /// Holds the result of the edit. EditValue seeds it with the incoming value, and
        /// ValueChanged overwrites it when an item is clicked.
        /// </summary>
        private String oldValue;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                edSvc = (IWindowsFormsEditorService)provider.GetService(
                    typeof(IWindowsFormsEditorService));

                if (edSvc != null)
                {
                    IReportDesignerService rds = (IReportDesignerService)provider.GetService(typeof(IReportDesignerService));

                    if (rds != null && rds.ReportSource != null)
                    {
                        ReportSlot rs = rds.ReportSource as ReportSlot;

                        if (rs != null && rs.Manager != null)
                        {
                            ListBox listBox = new ListBox();

                            // rs.Manager is cast directly to IResolveSubReport. A manager that
                            // does not implement it throws InvalidCastException here.
                            System.Collections.Specialized.StringCollection sc = ((IResolveSubReport)rs.Manager).GetAvailableTemplateNames();

                            foreach (String str in sc)
                            {
                                // Empty names and the name of the report being edited are skipped,
                                // so a report is never offered as its own subreport.
                                if (str.Length != 0 && str != rs.ReportName)
                                    listBox.Items.Add(str);
                            }


                            // IndexOf returns -1 for a name that is not in the list, which leaves
                            // nothing selected.
                            if (value != null)
                                listBox.SelectedIndex = listBox.Items.IndexOf(value);

                            listBox.Click += new EventHandler(ValueChanged);

                            // Seeded before the drop-down opens, so closing it without a click
                            // returns the original value unchanged. A non-string value becomes
                            // null through the as cast.
                            oldValue = value as String;

                            // This call blocks until CloseDropDown is called from ValueChanged or
                            // the user dismisses the list.
                            edSvc.DropDownControl(listBox);
                        }
                    }
                }
            }

            return oldValue;
        }

        /// <summary>
        /// The drop-down style applies only when a concrete instance is being edited. Otherwise the
        /// base style is returned.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.DropDown;
            }
            return base.GetEditStyle(context);
        }

        private void ValueChanged(object sender, EventArgs e)
        {
            if (edSvc != null)
            {
                ListBox listBox = sender as ListBox;
                // A click on empty space leaves SelectedIndex at -1. The previous value is then
                // kept, and the list still closes.
                if (listBox.SelectedIndex != -1)
                {
                    oldValue = (String)listBox.SelectedItem;
                }
                edSvc.CloseDropDown();
            }
        }

    }
}
