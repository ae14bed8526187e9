/*
 * Shows an SAP Business One form that lists every exportable customization rule with an Export
 * checkbox and writes the checked ones to a file. One instance is kept in a static field:
 * GetExportForm either builds a form through the private constructor or makes the existing one
 * visible again, and the close handler clears that field. Building the form loads a layout XML and
 * fills the grid's data table from XML generated here, one row per rule, with the DTO rows first
 * and in the same order as the dtoList field. The export button walks the grid again, matching
 * DTOs by row position and other rule kinds by their translated Type label plus the Name or hidden
 * Code cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SAPbouiCOM;
using Framework = SwissAddonFramework.UI;
using System.IO.Compression;
using System.Xml;

namespace JalteTix.View
{
    internal partial class ExportForm2
    {
        /// <summary>
        /// The SAP form built from Export2.xml; it stays null if building the form fails before
        /// GetFormFromXML returns.
        /// </summary>
        private Framework.Components.Form exportForm;
        /// <summary>
        /// The "G_RULES" grid; its DataTable holds the Type, Name, Code and Export columns defined
        /// in CreateXmlDocument.
        /// </summary>
        private Framework.Components.Grid grid;
        /// <summary>
        /// DTOs loaded by FillGrid; entry q matches grid row q because FillGrid appends these rows
        /// first and in list order.
        /// </summary>
        private List<SwissAddonFramework.DI.ILogicDTO> dtoList;

        /// <summary>
        /// Currently open instance, set by the constructor and cleared by the close handler or by a
        /// failed build.
        /// </summary>
        private static ExportForm2 expForm;

        /// <summary>
        /// A new instance is not stored here; the constructor assigns expForm itself, and only when
        /// the form was built.
        /// </summary>
        public static ExportForm2 GetExportForm()
        {
            if (expForm == null)
            {
                return new ExportForm2();
            }
            else
                expForm.exportForm.Visible = true;

            return expForm;
        }

        /// <summary>
        /// Extension used to build the file filter passed to the directory dialog on export.
        /// </summary>
        private string fileEnding = ".cocu";

        private ExportForm2()
        {

            try
            {
                // If the form could not be built, no handlers are registered. The instance is
                // still returned, but not kept.
                expForm = this;
                if (!ShowForm())
                {
                    expForm = null;
                    return;
                }
                RegisterHandler();

            }
            catch (Exception e)
            {
                // Any exception during construction leaves no registered instance, so the next
                // GetExportForm call tries again.
                expForm = null;
                JalteTix.ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Returns false when any build step throws, after logging it; the form is unfrozen in
        /// every case.
        /// </summary>
        private bool ShowForm()
        {
            bool ok = true;
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(Logic.Constants.XMLPATH + "Export2.xml");
                // Translation and the $IMGPATH substitution work on the loaded XML text before the
                // form exists, so labels and image paths are already resolved when the form is
                // created.
                SwissAddonFramework.Language.LanguageManager.TranslateXml("EVVILIX", xml);
                xml.InnerXml = xml.InnerXml.Replace("$IMGPATH", Logic.Constants.IMGPATH);

                // The generated suffix gives each created form its own UID, so a form built after
                // an earlier one was closed gets a new name.
                exportForm = Framework.Components.Form.GetFormFromXML(xml.OuterXml, "RENROLOR_CUSTOM_EX2" + SwissAddonFramework.Utils.UniqueStringGenerator.Next());
                exportForm.Freeze(true);
                exportForm.Mode = Framework.Components.ModeComponent.FormModes.OK;
                // The UDT cache is loaded before FillGrid, which reads the UDT list for its rows.
                JalteTix.Logic.ImportExport.UDTCache.Instance.Load();
                grid = (Framework.Components.Grid)exportForm.Items["G_RULES"];
                // The table is emptied first; FillGrid then replaces its contents entirely through
                // LoadFromXml.
                grid.DataTable.Clear();

                FillGrid();
                SetGrid();
            }
            catch (Exception e)
            {
                JalteTix.ModuleUtils.Log(e);
                ok = false;
            }
            finally
            {
                exportForm.Freeze(false);
            }
            return ok;
        }

        /// <summary>
        /// Only called after ShowForm succeeded, since grid and exportForm must both exist here.
        /// </summary>
        private void RegisterHandler()
        {
            Framework.Components.Button.GetFromUID(exportForm, "1").AddHandler_ItemPressed(Framework.Components.ModeComponent.FormModes.All, ButtonExportPressed);
            grid.Columns["Export"].AddHandler_ItemPressed(Framework.Components.ModeComponent.FormModes.All, ExportClicked);
            // On close, the de handler removes all handlers and forgets the singleton.
            exportForm.AddHandler_Close(Framework.Components.ModeComponent.FormModes.All, null, de);
            exportForm.AddHandler_Resize(Framework.Components.ModeComponent.FormModes.All, null, FormResizeAfter);
        }

        /// <summary>
        /// Collects the checked rows per rule kind, writes them to the chosen path, reports the
        /// total and closes the form; errors are logged and the form stays open.
        /// </summary>
        private void ButtonExportPressed(ItemPressed eventVal)
        {
            try
            {
                DirectoryOpener dia = new DirectoryOpener();
                // An empty or null path means the dialog was cancelled, so nothing is written.
                string path = dia.OpenDirectory("zenterel customize files|*" + fileEnding);
                if (String.IsNullOrEmpty(path))
                {
                    return;
                }

                // This local list shadows the dtoList field and holds only the checked DTOs.
                List<SwissAddonFramework.DI.ILogicDTO> dtoList = new List<SwissAddonFramework.DI.ILogicDTO>();
                int q = 0;
                // Relies on DTO rows occupying grid rows 0 to dtoList.Count-1; q is that row
                // index.
                foreach (var utitilyDTO in this.dtoList)
                {
                    if (grid.DataTable.GetValue("Export", q) == "Y")
                    {
                        dtoList.Add(utitilyDTO);
                    }
                    q++;
                }

                /// Easyfunctions
                List<JalteTix.Logic.EasyFunction.EasyFunctionRule> ers = new List<Logic.EasyFunction.EasyFunctionRule>();
                // Rows are recognized by their translated Type text, so each label here must use
                // the same translation key FillGrid used for that kind.
                string tryType = SwissAddonFramework.Language.LanguageManager.T("EVVILIX","EasyFunction");
                for (int i = 0; i < grid.DataTable.Rows.Count; i++)
                {
                    // Easy functions and row functions are looked up by the Name cell, since
                    // FillGrid leaves their Code empty.
                    if (grid.DataTable.GetValue("Export", i) == "Y" && grid.DataTable.GetValue("Type", i) == tryType)
                        ers.Add(JalteTix.Logic.EasyFunction.EasyFunctionRule.GetByName(grid.DataTable.GetValue("Name", i)));
                }

                List<JalteTix.Logic.RowFunction.RowFunctionRule> rfr = new List<Logic.RowFunction.RowFunctionRule>();
                string stryType = SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "RowFunction");
                for (int i = 0; i < grid.DataTable.Rows.Count; i++)
                {
                    if (grid.DataTable.GetValue("Export", i) == "Y" && grid.DataTable.GetValue("Type", i) == stryType)
                        rfr.Add(JalteTix.Logic.RowFunction.RowFunctionRule.GetByName(grid.DataTable.GetValue("Name", i)));
                }

                List<BrilaNix.Logic.ImportExport.Config> hcs = new List<BrilaNix.Logic.ImportExport.Config>();
                string htryType = SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "UDT Handler");
                for (int i = 0; i < grid.DataTable.Rows.Count; i++)
                {
                    // Handlers, UDTs and grid configs are looked up by the hidden Code cell, which
                    // FillGrid fills with the key, table name or object key.
                    if (grid.DataTable.GetValue("Export", i) == "Y" && grid.DataTable.GetValue("Type", i) == htryType)
                        hcs.Add(BrilaNix.Logic.ImportExport.Config.GetByKey(grid.DataTable.GetValue("Code", i)));
                }

                List<JalteTix.Logic.ImportExport.UDT> udts = new List<Logic.ImportExport.UDT>();
                string tryUDT = SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "UDT");
                for (int i = 0; i < grid.DataTable.Rows.Count; i++)
                {
                    if (grid.DataTable.GetValue("Export", i) == "Y" && grid.DataTable.GetValue("Type", i) == tryUDT)
                    {
                        udts.Add(JalteTix.Logic.ImportExport.UDT.GetByName(grid.DataTable.GetValue("Code", i)));
                    }
                }

                List<JalteTix.Logic.GridHandler.GridConfig> gridConfigs = new List<Logic.GridHandler.GridConfig>();
                string gridConfig = SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Grid");
                for (int i = 0; i < grid.DataTable.Rows.Count; i++)
                {
                    if (grid.DataTable.GetValue("Export", i) == "Y" && grid.DataTable.GetValue("Type", i) == gridConfig)
                    {
                        gridConfigs.Add(JalteTix.Logic.GridHandler.GridConfig.Get(grid.DataTable.GetValue("Code", i)));
                    }
                }
                // Every list is passed even when empty, so the writer receives all six kinds in
                // one call.
                JalteTix.Logic.ImportExport.Export.Write(dtoList, ers, rfr, hcs, udts, gridConfigs, path);

                // Total of all selected items; for example 2 DTOs, 1 easy function and 3 UDTs give
                // "6" before the translated suffix.
                int count = dtoList.Count + ers.Count + rfr.Count + hcs.Count + udts.Count + gridConfigs.Count;
                Framework.Dialogs.MessageBox.Show(String.Format("{0} {1}", count, SwissAddonFramework.Language.LanguageManager.T("EVVILIX", " rules exported")),
                    "OK");
                // Clears the field list only after the write succeeded; an exception above leaves
                // it intact.
                this.dtoList.Clear();
                exportForm.Close();

            }
            catch (Exception e)
            {
                JalteTix.ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Handles clicks on the Export column; only a header click toggles the whole column.
        /// </summary>
        private void ExportClicked(ItemPressed eventVal)
        {
            try
            {
                // Row -1 is the column header; clicks on ordinary rows are left to the checkbox
                // itself.
                if (eventVal.Row != -1)
                    return;
                exportForm.Freeze(true);
                // The new state is the opposite of row 1; if row 1 is "Y", every row from 1 on
                // becomes "N".
                var text = grid.GetValue("Export", 1) == "Y" ? "N" : "Y";
                for (int i = 1; i < grid.Rows.Count; i++)
                {
                    // A row that cannot be set is skipped so the rest still toggle.
                    try
                    {
                        grid.SetValue("Export", i, text);
                    }
                    catch { }
                }
            }
            catch (Exception e)
            {
                JalteTix.ModuleUtils.Log(e);
            }
            finally
            {
                exportForm.Freeze(false);
            }
        }

        /// <summary>
        /// Refits column widths after each resize.
        /// </summary>
        private void FormResizeAfter(FormResize eventVal)
        {
            grid.AutoResizeColumns();
        }

        /// <summary>
        /// Builds the grid's table XML: DTO rows, then easy functions, row functions, UDT handlers,
        /// UDTs and grid configs, each row checked by default.
        /// </summary>
        private void FillGrid()
        {

            dtoList = JalteTix.Logic.ImportExport.Export.GetExports();
            var uns = dtoList;
            var ers = Logic.EasyFunction.EasyFunctionRule.GetAll();
            var rfrs = Logic.RowFunction.RowFunctionRule.GetAll();
            var hcs = BrilaNix.Logic.ImportExport.Config.GetAllWithValidNameId();
            var udts = JalteTix.Logic.ImportExport.UDT.GetAll();
            var grids = JalteTix.Logic.GridHandler.GridConfig.GetAll(true);

            XmlDocument doc = CreateXmlDocument();
            XmlNode rowsNode = doc.SelectSingleNode("/DataTable");
            XmlNode rowNode = doc.CreateElement("Rows");
            rowsNode.AppendChild(rowNode);

            string type;
            string name;
            // A DTO of a type not listed below still gets a row, with empty Type and Name.
            foreach (var un in uns)
            {
                type = string.Empty;
                name = string.Empty;
                if (un is Logic.UtilityDTO)
                {
                    type = SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Field Optimizer");
                    name = ((Logic.UtilityDTO)un).RuleName;
                } else if (un is Logic.PlacementDTO)
                {
                    type = SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Item Placement");
                    name = ((Logic.PlacementDTO)un).RuleName;
                } else if (un is Logic.FunctionButtonDTO) {
                    type = SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Function Button");
                    name = ((Logic.FunctionButtonDTO)un).Description;
                } else if (un is Logic.NewItemDTO) {
                    type = SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "New Item");
                    name = ((Logic.NewItemDTO)un).RuleName;
                }
                else if (un is Logic.NewMenuDTO)
                {
                    type = SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "New Menu");
                    name = ((Logic.NewMenuDTO)un).Description;
                }
                else if (un is Logic.GlobalScriptDTO) {
                    type = SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Extended Code");
                    // CodeType "0" shows as C#; any other value shows as VB.
                    name = ((Logic.GlobalScriptDTO)un).CodeType == "0" ? "CSHARP: Global Code" : "VB: Global Code";
                } 
                AppendRowNode(doc, rowNode, type, name, String.Empty);
            }

            foreach (var er in ers)
            {
                AppendRowNode(doc, rowNode, SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "EasyFunction"), er.RuleName, String.Empty);
            }

            foreach (var rfr in rfrs)
            {
                AppendRowNode(doc, rowNode, SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "RowFunction"), rfr.RuleName, String.Empty);
                
            }

            foreach (var hc in hcs)
            {
                AppendRowNode(doc, rowNode, SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "UDT Handler"), hc.NameId, hc.Code);
            }

            foreach (var udt in udts)
            {
                // For description "Orders" and table "ORD" the name reads "Orders: [@ORD]"; with
                // an empty description it reads "[@ORD]".
                AppendRowNode(doc, rowNode, SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "UDT"), String.Format("{0}{2}[@{1}]", udt.Description, udt.TableName, String.IsNullOrEmpty(udt.Description) ? string.Empty : ": "), udt.TableName);
            }

            foreach (var g in grids)
            {
                AppendRowNode(doc, rowNode, SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Grid"), g.NameId, g.ObjectKey);
            }

            // The XML is passed as a string, matching the UTF-16 declaration written by
            // CreateXmlDocument.
            grid.DataTable.LoadFromXml(doc.InnerXml);
        }

        /// <summary>
        /// Sets column captions, widths and editability after the data is loaded, since LoadFromXml
        /// defines the columns.
        /// </summary>
        private void SetGrid()
        {
            grid.Columns["Type"].Value = SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX","Type");
            grid.Columns["Name"].Value = SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Name");
            grid.Columns["Code"].Value = SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Code");
            grid.Columns["Export"].Value = SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Export");
            // Code is hidden but still read by ButtonExportPressed for lookups.
            grid.Columns["Code"].Visible = false;
            grid.Columns["Type"].Editable = false;
            grid.Columns["Name"].Editable = false;
            grid.CollapseLevel = 1;
            // Export becomes a checkbox; its "Y" and "N" values are what the export code compares
            // against.
            grid.Columns["Export"].Type = Framework.Components.GridColumn.Types.CheckBox;
            grid.Columns["Type"].Width = 100;
            grid.Columns["Name"].Width = 250;
            grid.Columns["Export"].Width = 50;
            grid.AutoResizeColumns();
        }

        private void AppendXmlAttribute(XmlDocument xml, XmlNode node, string name, string value)
        {
            XmlAttribute topAttr = xml.CreateAttribute(name);
            topAttr.Value = value;
            node.Attributes.Append(topAttr);
        }

        /// <summary>
        /// Adds one Cell element with ColumnUid and Value children under the given Cells node.
        /// </summary>
        private void AppendCellNode(XmlDocument xml, XmlNode cellsNode, string columnUid, string value)
        {
            XmlNode cellNode = xml.CreateElement("Cell");
            cellsNode.AppendChild(cellNode);
            XmlNode cellNodeColumnUid = xml.CreateElement("ColumnUid");
            cellNode.AppendChild(cellNodeColumnUid);
            cellNodeColumnUid.InnerText = columnUid;
            XmlNode cellNodeValue = xml.CreateElement("Value");
            cellNode.AppendChild(cellNodeValue);
            cellNodeValue.InnerText = value;
        }

        /// <summary>
        /// Every row gets all four cells in column order, with Export preset to "Y".
        /// </summary>
        private void AppendRowNode(XmlDocument xml, XmlNode rowsNode, string type, string name, string code)
        {
            XmlNode rowNode = xml.CreateElement("Row");
            rowsNode.AppendChild(rowNode);
            XmlNode cellsNode = xml.CreateElement("Cells");
            rowNode.AppendChild(cellsNode);

            AppendCellNode(xml, cellsNode, "Type", type);
            AppendCellNode(xml, cellsNode, "Name", name);
            AppendCellNode(xml, cellsNode, "Code", code);
            AppendCellNode(xml, cellsNode, "Export", "Y");
        }

        /// <summary>
        /// Creates the DataTable skeleton that LoadFromXml expects: the declaration, a root named
        /// after the grid, and four column definitions with rows added later by FillGrid.
        /// </summary>
        private XmlDocument CreateXmlDocument()
        {
            XmlDocument xml = new XmlDocument();

            xml.AppendChild(xml.CreateXmlDeclaration(
                "1.0",
                "UTF-16",
                null)
            );

            XmlNode topNode = xml.CreateElement("DataTable");
            // The Uid matches the grid item "G_RULES" whose table is loaded from this XML.
            AppendXmlAttribute(xml, topNode, "Uid", "G_RULES");
            xml.AppendChild(topNode);

            XmlNode columnsNode = xml.CreateElement("Columns");
            topNode.AppendChild(columnsNode);
            XmlNode columnNode = xml.CreateElement("Column");
            columnsNode.AppendChild(columnNode);
            // All four columns share the same type attribute and a maximum length of 254.
            AppendXmlAttribute(xml, columnNode, "Uid", "Type");
            AppendXmlAttribute(xml, columnNode, "Type", "1");
            AppendXmlAttribute(xml, columnNode, "MaxLength", "254");

            XmlNode columnNode2 = xml.CreateElement("Column");
            columnsNode.AppendChild(columnNode2);
            AppendXmlAttribute(xml, columnNode2, "Uid", "Name");
            AppendXmlAttribute(xml, columnNode2, "Type", "1");
            AppendXmlAttribute(xml, columnNode2, "MaxLength", "254");

            XmlNode columnNode3 = xml.CreateElement("Column");
            columnsNode.AppendChild(columnNode3);
            AppendXmlAttribute(xml, columnNode3, "Uid", "Code");
            AppendXmlAttribute(xml, columnNode3, "Type", "1");
            AppendXmlAttribute(xml, columnNode3, "MaxLength", "254");

            XmlNode columnNode4 = xml.CreateElement("Column");
            columnsNode.AppendChild(columnNode4);
            AppendXmlAttribute(xml, columnNode4, "Uid", "Export");
            AppendXmlAttribute(xml, columnNode4, "Type", "1");
            AppendXmlAttribute(xml, columnNode4, "MaxLength", "254");


            return xml;
        }

        /// <summary>
        /// Close handler: detaches every handler and clears expForm so the next GetExportForm
        /// builds a fresh form.
        /// </summary>
        private void de(FormClose ev)
        {
            exportForm.RemoveAllHandlers();
            expForm = null;
        }
    }

}
