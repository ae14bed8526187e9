using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Windows.Forms;
using IContainerControl = GarteTo.Reporting.DOM.IContainerControl;

namespace GarteTo.Reporting.Designer
{
    [ToolboxBitmap(typeof(DesignerPropertyGrid))]
    [ToolboxItem(true)]
    public class DesignerPropertyGrid : DesignerToolControl
    {
        public DesignerPropertyGrid()
        {
            InitializeComponent();
            Init();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region private structures
        System.Collections.ArrayList objects = new System.Collections.ArrayList();
        System.Collections.ArrayList objectsNames = new System.Collections.ArrayList();
        private bool updateFlag;
        private string[] namesArray;
        private ReportComponent[] objectsArray;
        #endregion
        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private GarteTo.Framework.Windows.Forms.LocalizablePropertyGrid propertyGrid;
        private System.Windows.Forms.ComboBox comboBox;
        private GarteTo.Framework.Localization.LocalizationProvider lp;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// This method is required for Windows.Forms Designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.propertyGrid = new LocalizablePropertyGrid();
            this.comboBox = new ComboBox();
            this.lp = new LocalizationProvider(this.components);
            this.SuspendLayout();
            // 
            // propertyGrid
            // 
            this.propertyGrid.CommandsVisibleIfAvailable = true;
            this.propertyGrid.Dock = DockStyle.Fill;
            this.propertyGrid.LargeButtons = false;
            this.propertyGrid.LineColor = SystemColors.ScrollBar;
            this.lp.SetLocalization(this.propertyGrid, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            this.propertyGrid.Location = new Point(2, 23);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new Size(188, 223);
            this.propertyGrid.TabIndex = 0;
            this.propertyGrid.Text = "PropertyGrid";
            this.propertyGrid.ViewBackColor = SystemColors.Window;
            this.propertyGrid.ViewForeColor = SystemColors.WindowText;
            this.propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
            // 
            // comboBox
            // 
            this.comboBox.Dock = DockStyle.Top;
            this.comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.lp.SetLocalization(this.comboBox, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            this.comboBox.Location = new Point(2, 2);
            this.comboBox.Name = "comboBox";
            this.comboBox.Size = new Size(188, 21);
            this.comboBox.TabIndex = 1;
            this.comboBox.SelectedIndexChanged += new EventHandler(this.comboBox_SelectedIndexChanged);
            // 
            // DesignerPropertyGrid
            // 
            this.lp.SetLocalization(this.lp, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.comboBox);
            this.DockPadding.All = 2;
            this.lp.SetLocalization(this, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            this.Name = "DesignerPropertyGrid";
            this.Size = new Size(192, 248);
            this.VisibleChanged += new EventHandler(this.DesignerPropertyGrid_VisibleChanged);
            this.ResumeLayout(false);
        }
        #endregion
        #region properties for UI Designer

        public override ReportDesigner Designer
        {
            get
            {
                return base.Designer;
            }
            set
            {
                if (!DesignMode)
                    if (Designer != value)
                        propertyGrid.Provider = value;
                base.Designer = value;
            }
        }

        private SelectionGroup Selection
        {
            get
            {
                return this.Designer.Selection;
            }
        }

        #endregion
        #region private Function
        private void UpdateComboBox()
        {
            if (Designer.Document.IsTemplate)
            {
                updateFlag = true;
                comboBox.BeginUpdate();
                comboBox.Items.Clear();
                foreach (ReportComponent comp in objectsArray)
                {
                    comboBox.Items.Add(comp.Name + " " +
                        Language.CurrentLanguage.GetString("Reporting.Controls",
                        comp.GetType().Name, comp.GetType().Name));
                }
                comboBox.EndUpdate();
                updateFlag = false;
            }
        }
        void BuildList(IContainerControl container)
        {
            objectsNames.Add((container as ReportComponent).Name);
            objects.Add(container);
            foreach (ReportComponent item in container.Controls)
            {
                if (item is IContainerControl)
                    BuildList(item as IContainerControl);
                else
                {
                    objectsNames.Add(item.Name);
                    objects.Add(item);
                }
            }
        }
        private void UpdateControlList()
        {
            objects.Clear();
            objectsNames.Clear();
            if (Designer.Document != null)
            {
                objectsNames.Add(Designer.Document.Name);
                objects.Add(Designer.Document);
                if (Designer.Document.IsTemplate)
                    foreach (ReportComponent item in Designer.NameList.Values)
                    {
                        objectsNames.Add(item.Name);
                        objects.Add(item);
                    }
                else
                    foreach (Page page in Designer.Document.Pages)
                        BuildList(page);

                namesArray = (string[])objectsNames.ToArray(typeof(string));
                objectsArray = (ReportComponent[])objects.ToArray(typeof(ReportComponent));
                Array.Sort(namesArray, objectsArray);
                objects.Clear();
                objects.AddRange(objectsArray);

            }
            UpdateComboBox();
        }

        private void UpdateSelectedObject()
        {
            updateFlag = true;
            System.Globalization.CultureInfo oldCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en");
            propertyGrid.SelectedObjects = Designer.Selection.SelectedObjects;
            System.Threading.Thread.CurrentThread.CurrentUICulture = oldCulture;
            if (comboBox.Visible)
            {
                int idx = objects.IndexOf(propertyGrid.SelectedObject);
                comboBox.SelectedIndex = idx;
            }
            updateFlag = false;
        }
        public override void UpdateTool(DesignerToolArgs args)
        {
            if (Visible)
            {
                UpdateTabVisible();
                if (Designer != null && Designer.Document != null)
                {
                    comboBox.Visible = Designer.Document.IsTemplate;
                    if (args.Init || args.DocumentChanged)
                    {
                        UpdateControlList();
                        UpdateSelectedObject();
                    }
                    if (args.Init || args.SelectionChange)
                    {
                        UpdateSelectedObject();
                    }
                }
            }
        }
        private void UpdateTabVisible()
        {
            if (Designer != null && Designer.Document != null)
                if (Designer.Document.IsTemplate)
                {
                    if (propertyGrid.PropertyTabs.Count == 1)
                    {
                        propertyGrid.PropertyTabs.AddTabType(typeof(BindingsPropertyTab), PropertyTabScope.Static);
                        propertyGrid.Update();
                    }
                }
                else
                {
                    if (propertyGrid.PropertyTabs.Count == 2)
                        this.propertyGrid.PropertyTabs.RemoveTabType(typeof(BindingsPropertyTab));
                }
        }
        private void Init()
        {
            propertyGrid.PropertyTabs.RemoveTabType(propertyGrid.SelectedTab.GetType());
            propertyGrid.PropertyTabs.AddTabType(typeof(GarteTo.Framework.Windows.Forms.Design.LocalizablePropertyTab), PropertyTabScope.Static);
            propertyGrid.PropertyTabs.AddTabType(typeof(BindingsPropertyTab), PropertyTabScope.Static);
        }
        #endregion
        #region Events Function

        private void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            Designer.UpdateView();
        }

        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!updateFlag)
            {
                updateFlag = true;
                System.Globalization.CultureInfo oldCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en");
                Designer.Selection.SelectedObject = objects[comboBox.SelectedIndex];
                System.Threading.Thread.CurrentThread.CurrentUICulture = oldCulture;
                updateFlag = false;
            }
        }

        private void DesignerPropertyGrid_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible && Designer != null)
            {
                DesignerToolArgs dta = new DesignerToolArgs();
                dta.Init = true;
                dta.SelectionChange = true;
                UpdateTool(dta);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                lp.Localize();
            }
            catch (LocalizationException ex)
            {
                MessageBox.Show(ex.Message, ex.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion
    }
}
