/*
 * Builds and maintains the ribbon group that edits a selected subreport's shift, parameter list
 * and template name. Create adds the controls only when the edited type exposes all three
 * properties. Update reads the current values into local fields and controls with componentInit
 * raised, and the control event handlers write edits back through SaveValue. Shift is shown in the
 * document's metric unit but stored in the internal unit, and the template list offers the
 * manager's templates except the report itself.
 */
namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs
{
    using ComponentFactory.Krypton.Ribbon;
    using GarteTo.Framework.Drawing;
    using GarteTo.Framework.Windows.Forms.Design;
    using GarteTo.Reporting.CommandModel;
    using GarteTo.Reporting.Components;
    using GarteTo.Reporting.DOM;
    using GarteTo.Reporting.Rendering;
    using System;
    using System.Collections.Specialized;
    using System.Windows.Forms;

    internal class GroupSubReportSettings : GroupBase
    {
        private KryptonRibbonGroupNumericUpDown _udShift;
        private KryptonRibbonGroupComboBox _cbTemplateName;
        private KryptonRibbonGroupButton _btParameters;
        /// <summary>
        /// Shift in the document's metric unit, matching the spinner value.
        /// </summary>
        private double _shift;
        /// <summary>
        /// Working copy of the parameters; Update replaces it with the collection read from the
        /// selection, and the parameters editor refills it in place.
        /// </summary>
        private SubReportParameterCollection _parameters = new SubReportParameterCollection();
        /// <summary>
        /// Template name as typed. Text edits only update this field; saving happens on selection
        /// change, Enter or focus loss.
        /// </summary>
        private string _templateName;

        private string propertyShift = "Shift";
        private string propertyParameters = "Parameters";
        private string propertyTemplateName = "TemplateName";
        
        public GroupSubReportSettings(ReportDesigner designer, Type type) : base(designer, type) { }

        protected override KryptonRibbonGroup Create()
        {
            KryptonRibbonGroup group = null;
            // Returns null when any of the three properties is missing, so no group is created for
            // such types.
            if (HasProperty(propertyShift) && HasProperty(propertyParameters) && HasProperty(propertyTemplateName))
            {
                group = new KryptonRibbonGroup();
                group.KeyTipGroup = "S";
                group.Image = RibbonResources.InsertSubReport16;
                this.Localizer.Add(group, "SubReportSettings", "TextLine1", "SubReport");
                this.Localizer.Add(group, "SubReportSettings", "TextLine2", "Settings");
                group.DialogBoxLauncher = false;

                KryptonRibbonGroupTriple groupTriple = new KryptonRibbonGroupTriple();
                groupTriple.MaximumSize = GroupItemSize.Large;
                group.Items.Add(groupTriple);

                #region Parameters

                _btParameters = new KryptonRibbonGroupButton();
                _btParameters.KeyTip = "SP";
                this.Localizer.Add(_btParameters, "SubReportSettings.Parameters", "TextLine1", "Parameters");
                this.Localizer.Add(_btParameters, "SubReportSettings.Parameters", "TextLine2", "");
                this.Localizer.Add(_btParameters, "SubReportSettings.Parameters", "ToolTipBody", "Parameters");
                _btParameters.ImageLarge = RibbonResources.Parameters32;
                _btParameters.ImageSmall = RibbonResources.Parameters16;
                _btParameters.Click += new EventHandler(_btParameters_Click);
                groupTriple.Items.Add(_btParameters);
                #endregion

                group.Items.Add(new KryptonRibbonGroupSeparator());
                KryptonRibbonGroupLines lines = new KryptonRibbonGroupLines();
                group.Items.Add(lines);

                #region TemplateName
                KryptonRibbonGroupLabel lbTemplateName = new KryptonRibbonGroupLabel();
                this.Localizer.Add(lbTemplateName, "SubReportSettings.TemplateName", "TextLine1", "Template");
                this.Localizer.Add(lbTemplateName, "SubReportSettings.TemplateName", "TextLine2", "Name");
                this.Localizer.Add(lbTemplateName, "SubReportSettings.TemplateName", "ToolTipBody", "Template Name");
                lines.Items.Add(lbTemplateName);
                #endregion

                #region Shift
                KryptonRibbonGroupLabel lbShift = new KryptonRibbonGroupLabel();
                this.Localizer.Add(lbShift, "SubReportSettings.Shift", "TextLine1", "Shift");
                this.Localizer.Add(lbShift, "SubReportSettings.Shift", "TextLine2", "");
                this.Localizer.Add(lbShift, "SubReportSettings.Shift", "ToolTipBody", "Shift");
                lines.Items.Add(lbShift);
                #endregion

                lines = new KryptonRibbonGroupLines();
                group.Items.Add(lines);

                #region TemplateName
                _cbTemplateName = new KryptonRibbonGroupComboBox();
                _cbTemplateName.KeyTip = "ST";
                _cbTemplateName.TextUpdate += new EventHandler(_cbTemplateName_TextUpdate);
                _cbTemplateName.KeyUp += new KeyEventHandler(_cbTemplateName_KeyUp);
                _cbTemplateName.LostFocus += new EventHandler(_cbTemplateName_LostFocus);
                _cbTemplateName.SelectedIndexChanged += new EventHandler(_cbTemplateName_SelectedIndexChanged);
                lines.Items.Add(_cbTemplateName);
                #endregion

                #region Shift
                _udShift = new KryptonRibbonGroupNumericUpDown();
                _udShift.KeyTip = "SH";
                // Only an upper bound is set here; values step by 0.1 and show three decimals.
                _udShift.Maximum = int.MaxValue;
                _udShift.Increment = 0.1m;
                _udShift.DecimalPlaces = 3;
                _udShift.ValueChanged += new EventHandler(_udShift_ValueChanged);
                lines.Items.Add(_udShift as KryptonRibbonGroupItem);
                #endregion
            }

            return group;
        }

        #region parameters
        void _btParameters_Click(object sender, EventArgs e)
        {
            CollectionEditorForm dlg = new CollectionEditorForm(_designer);
            dlg.SetList(_parameters);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The undo command is built from the old and new lists before _parameters is
                // cleared, since it needs the old contents. Clearing and refilling keeps the same
                // collection object.
                CompositeCommand compositeCommand = GenerateUndoCommandOnLists(_parameters, dlg.GetList());
                _parameters.Clear();
                foreach (object obj in dlg.GetList())
                {
                    _parameters.Add((SubReportParameter)obj);
                }
                SaveValue(propertyParameters + "", _parameters, compositeCommand);
            }
        }
        #endregion

        #region TemplateName
        void _cbTemplateName_SelectedIndexChanged(object sender, EventArgs e)
        {
            _templateName = _cbTemplateName.Text;
            SaveValue(propertyTemplateName, _templateName);

            // The text is written back with componentInit raised, the same flag Update raises
            // while it fills the controls.
            componentInit = true;
            _cbTemplateName.Text = _templateName;
            componentInit = false;
        }

        void _cbTemplateName_LostFocus(object sender, EventArgs e)
        {
            // Saves whatever name was last typed or loaded, even when nothing changed.
            SaveValue(propertyTemplateName, _templateName);
        }

        void _cbTemplateName_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                SaveValue(propertyTemplateName, _templateName);
        }

        void _cbTemplateName_TextUpdate(object sender, EventArgs e)
        {
            _templateName = _cbTemplateName.Text;
        }

        private void UpdateTemplateNameList()
        {
            _cbTemplateName.Items.Clear();

            // The list is filled only when the report source is a ReportSlot with a manager;
            // otherwise it stays empty after the clear.
            var reportSlot = ((IReportDesignerService)_designer).ReportSource as ReportSlot;
            if (reportSlot != null)
            {
                if (reportSlot.Manager != null)
                {
                    StringCollection templates = ((IResolveSubReport)reportSlot.Manager).GetAvailableTemplateNames();
                    foreach (string template in templates)
                    {
                        // Empty names and the report's own name are skipped, so the list never
                        // offers the current report as its own subreport.
                        if (template.Length > 0 &&
                            template != reportSlot.ReportName
                            )
                        {
                            _cbTemplateName.Items.Add(template);
                        }
                    }
                }
            }
        }

        #endregion

        #region Shift
        void _udShift_ValueChanged(object sender, EventArgs e)
        {
            _shift = Convert.ToDouble(_udShift.Value);
            // The stored value is in the internal unit, the inverse of the conversion Update
            // applies when reading.
            SaveValue(propertyShift, Unit.Convert(Convert.ToDouble(_udShift.Value), _designer.Document.MetricUnit, Unit.InternalUnit));
        }
        #endregion
        public override void Update()
        {
            componentInit = true;
            bool customTypeConvertNeeded = false;
            // Each of the three reads below uses the out flag to choose between the value read and
            // a default: zero shift, a disabled parameters button, or an empty template name.
            object obj = GetOnlyPropertyValue(propertyShift, out customTypeConvertNeeded);
            if (customTypeConvertNeeded)
            {
                // Converts the stored internal-unit value into the document's metric unit for
                // display.
                _shift = Unit.Convert(Convert.ToDouble((double)obj), Unit.InternalUnit, _designer.Document.MetricUnit);
            }
            else
            {
                _shift = 0f;
            }
            _udShift.Value = (decimal)_shift;

            customTypeConvertNeeded = false;
            obj = GetOnlyPropertyValue(propertyParameters, out customTypeConvertNeeded);
            if (customTypeConvertNeeded)
            {
                // The local list becomes the collection read from the selection, so the parameters
                // editor starts from it.
                _parameters = (SubReportParameterCollection)obj;
                _btParameters.Enabled = true;
            }
            else
            {
                _btParameters.Enabled = false;
            }

            customTypeConvertNeeded = false;
            obj = GetOnlyPropertyValue(propertyTemplateName, out customTypeConvertNeeded);
            if (customTypeConvertNeeded)
            {
                _templateName = (string)obj;
            }
            else
            {
                _templateName = string.Empty;
            }

            _cbTemplateName.Text = _templateName;

            // The template list is rebuilt on every Update, after the text has been set.
            UpdateTemplateNameList();
            
            componentInit = false;
        }
    }
}
