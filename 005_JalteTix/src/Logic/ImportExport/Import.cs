/*
 * Loads customization export files (XML whose root is customize) into in-memory rule objects, then
 * writes the entries a user ticked in an import grid into the stored tables. Each Read method
 * parses the file independently and returns one list per kind of entry. Read returns a mixed list
 * of field, button, placement, item, menu and global-script DTOs built by FillList. The matching
 * Save method takes that list together with the grid, whose rows carry Import, Overwrite, Type and
 * Name columns. On overwrite it removes the stored entry first, then saves the imported one, and
 * finally refreshes forms, caches or links so the running session sees the result.
 */
using SAPbouiCOM.Framework;
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.UI.Components;
using System;
using System.Collections.Generic;
using System.Xml;

namespace JalteTix.Logic.ImportExport
{
    /// <summary>
    /// Holds no state of its own; every method is static, and each Read method loads the file
    /// again, so importing several kinds from one export parses that file once per kind.
    /// </summary>
    class Import
    {
        /// <summary>
        /// Returns every field, button, placement, item, menu and global-script entry in the file
        /// as one list, in the order FillList builds it.
        /// </summary>
        public static List<DTOUserTable> Read(string path)
        {
            var xdoc = new XmlDocument();
            // With no resolver, XmlDocument does not fetch external DTDs or entities that the file
            // refers to, so loading depends only on the file itself.
            xdoc.XmlResolver = null;
            // A missing file or malformed XML throws here, and nothing in this class catches it,
            // so the caller receives the exception.
            xdoc.Load(path);
            return FillList(xdoc);
        }


        /// <summary>
        /// Collects the grid configurations stored in the file, keeping only those that parse and
        /// carry a name, because SaveNewGridConfigs later matches them to grid rows by NameId.
        /// </summary>
        internal static List<GridHandler.GridConfig> ReadGridConfigs(string path)
        {
            var gridConfigs = new List<GridHandler.GridConfig>();
            var xdoc = new XmlDocument();
            xdoc.XmlResolver = null;
            xdoc.Load(path);

            // The absolute path matches only elements that are direct children of the customize
            // root; an element with the same name nested deeper is ignored.
            foreach (XmlNode node in xdoc.SelectNodes("/customize/RENROLOR_CUSTOM_GRID"))
            {
                var gridConfig = GridHandler.GridConfig.GetFromXml(node);
                // Entries for which GetFromXml returns null or an empty NameId are dropped
                // silently, so they never appear as importable rows.
                if (gridConfig != null && !string.IsNullOrEmpty(gridConfig.NameId))
                {
                    gridConfigs.Add(gridConfig);
                }
            }

            return gridConfigs;
        }

        /// <summary>
        /// Builds each EasyFunction rule from its element's attributes, with the nested condition
        /// elements attached as a dictionary keyed by condition name.
        /// </summary>
        internal static List<EasyFunction.EasyFunctionRule> ReadEasyFunctionRules(string path)
        {
            var rules = new List<EasyFunction.EasyFunctionRule>();
            var xdoc = new XmlDocument();
            xdoc.XmlResolver = null;
            xdoc.Load(path);

            foreach (XmlNode node in xdoc.SelectNodes("/customize/RENROLOR_CUSTOM_EFRULE"))
            {
                // Boolean flags are true only when the attribute is exactly "Y". An absent
                // attribute defaults to the empty string, so it reads as false, and so do "y" or
                // "yes".
                var rule = new EasyFunction.EasyFunctionRule(
                    GetAttValue(node, "RuleName", string.Empty),
                    GetAttValue(node, "RuleDesc", string.Empty),
                    GetAttValue(node, "Query", string.Empty),
                    GetAttValue(node, "ProcInnerEvents", string.Empty) == "Y");
                // Conditions is replaced with a fresh dictionary so that the rule holds only the
                // conditions read from this element.
                rule.Conditions = new Dictionary<string, EasyFunction.EasyFunctionCondition>();
                
                // The relative path selects only condition elements that are direct children of
                // this rule element.
                foreach (XmlNode node2 in node.SelectNodes("RENROLOR_CUSTOM_EFCOND"))
                {
                    var condition = new EasyFunction.EasyFunctionCondition(
                        GetAttValue(node2, "ConditionName", string.Empty),
                        GetAttValue(node2, "Rule", string.Empty),
                        GetAttValue(node2, "Commands", string.Empty),
                        GetAttValue(node2, "StopB1Action", string.Empty) == "Y",
                        GetAttValue(node2, "ActiveForm", string.Empty) == "Y");

                    // Dictionary.Add throws ArgumentException if two conditions under one rule
                    // share a ConditionName, which aborts the whole read.
                    rule.Conditions.Add(condition.ConditionName, condition);
                }

                rules.Add(rule);
            }

            return rules;
        }

        /// <summary>
        /// Builds each RowFunction rule with its rows grouped by condition name and its end actions
        /// kept in document order.
        /// </summary>
        internal static List<RowFunction.RowFunctionRule> ReadRowFunctionRules(string path)
        {
            var rules = new List<RowFunction.RowFunctionRule>();
            var xdoc = new XmlDocument();
            xdoc.XmlResolver = null;
            xdoc.Load(path);

            foreach (XmlNode node in xdoc.SelectNodes("/customize/RENROLOR_CUSTOM_RFRULE"))
            {
                // ScanDirection defaults to "0" when absent. A non-numeric value makes int.Parse
                // throw FormatException, and the enum cast does not check that the number is a
                // defined member.
                var rule = new RowFunction.RowFunctionRule(
                    GetAttValue(node, "RuleName", string.Empty),
                    GetAttValue(node, "RuleDesc", string.Empty),
                    GetAttValue(node, "Query", string.Empty),
                    GetAttValue(node, "ProcInnerEvents", string.Empty) == "Y",
                    GetAttValue(node, "ExcludeLastRow", string.Empty) == "Y",
                    GetAttValue(node, "IgnoreSubTotals", string.Empty) == "Y",
                    GetAttValue(node, "MatrixId", string.Empty),
                    (RowFunction.RowFunctionRule.ScanDirection)int.Parse(GetAttValue(node, "ScanDirection", "0")));

                // Unlike EasyFunction conditions, one condition name may own several rows, so the
                // value is a list rather than a single row.
                rule.Conditions = new Dictionary<string, List<RowFunction.RowFunctionRow>>();

                foreach (XmlNode node2 in node.SelectNodes("RENROLOR_CUSTOM_RFROW"))
                {
                    var row = new RowFunction.RowFunctionRow(
                        GetAttValue(node2, "ConditionName", string.Empty),
                        GetAttValue(node2, "Rule", string.Empty),
                        GetAttValue(node2, "Commands", string.Empty),
                        GetAttValue(node2, "ParamName", string.Empty),
                        GetAttValue(node2, "ParamValue", string.Empty),
                        GetAttValue(node2, "StopScanning", string.Empty) == "Y",
                        GetAttValue(node2, "StopB1Action", string.Empty) == "Y");

                    // The first row with a new name creates its list. For example, rows named A,
                    // B, A produce A → [row1, row3] and B → [row2], each list keeping document
                    // order.
                    if (!rule.Conditions.ContainsKey(row.ConditionName))
                    {
                        rule.Conditions.Add(row.ConditionName, new List<RowFunction.RowFunctionRow>());
                    }

                    rule.Conditions[row.ConditionName].Add(row);
                }

                // End actions are kept in a flat list in the order their elements appear in the
                // file.
                rule.EndResults = new List<RowFunction.RowFunctionAction>();

                foreach (XmlNode node2 in node.SelectNodes("RENROLOR_CUSTOM_RFACT"))
                {
                    var endResult = new RowFunction.RowFunctionAction(
                        GetAttValue(node2, "Query", string.Empty),
                        GetAttValue(node2, "Rule", string.Empty),
                        GetAttValue(node2, "Commands", string.Empty),
                        GetAttValue(node2, "StopB1Action", string.Empty) == "Y",
                        GetAttValue(node2, "Description", string.Empty),
                        GetAttValue(node2, "QueryDisp", string.Empty));

                    rule.EndResults.Add(endResult);
                }

                rules.Add(rule);
            }

            return rules;
        }

        /// <summary>
        /// Collects the UDT handler configurations in the file, keeping only those that parse and
        /// carry a NameId, because SaveNewUDTHandlers matches grid rows on that name.
        /// </summary>
        internal static List<BrilaNix.Logic.ImportExport.Config> ReadUDTHandlers(string path)
        {
            var udtHandlers = new List<BrilaNix.Logic.ImportExport.Config>();
            var xdoc = new XmlDocument();
            xdoc.XmlResolver = null;
            xdoc.Load(path);

            foreach (XmlNode node in xdoc.SelectNodes("/customize/COR_CUSTOM_UDTCONF"))
            {
                var conf = BrilaNix.Logic.ImportExport.Config.GetFromXml(node);
                // A null result or an empty NameId drops the entry, mirroring the filter used for
                // grid configurations.
                if (conf != null && !string.IsNullOrEmpty(conf.NameId))
                {
                    udtHandlers.Add(conf);
                }
            }

            return udtHandlers;
        }

        /// <summary>
        /// Collects the user-defined table definitions in the file, keeping those that parse and
        /// have a TableName, which is the key SaveNewUDTs matches on.
        /// </summary>
        internal static List<UDT> ReadUDTs(string path)
        {
            var udts = new List<UDT>();
            var xdoc = new XmlDocument();
            xdoc.XmlResolver = null;
            xdoc.Load(path);

            foreach (XmlNode node in xdoc.SelectNodes("/customize/OUTB"))
            {
                var udt = UDT.GetFromXml(node);
                // Entries without a table name are skipped, because they could never match a grid
                // row's Name.
                if (udt != null && !string.IsNullOrEmpty(udt.TableName))
                {
                    udts.Add(udt);
                }
            }

            return udts;
        }

        /// <summary>
        /// Returns the attribute's text, or defaultValue only when the attribute is absent. A
        /// present but empty attribute yields "", so U_Active="" gives "" rather than the default
        /// "N".
        /// </summary>
        private static string GetAttValue(XmlNode node, string name, string defaultValue)
        {
            if (node.Attributes[name] != null)
            {
                return node.Attributes[name].Value;
            }
            else
                return defaultValue;
        }

        /// <summary>
        /// Maps each supported element kind to its DTO in a fixed order: fields, function buttons,
        /// placements, new items, new menus, then global scripts. SaveNewRules pairs list positions
        /// with grid rows, so the grid has to list rows in this same order.
        /// </summary>
        private static List<DTOUserTable> FillList(XmlDocument xdoc)
        {
            var list = new List<DTOUserTable>();

            // Each field element becomes a UtilityDTO. Absent attributes take the defaults shown,
            // for example inactive ("N"), Before "Y" and a placeholder rule name.
            foreach (XmlNode node in xdoc.SelectNodes("/customize/LANVAVEL_FIELD"))
            {
                var dto = new JalteTix.Data.UtilityDTO();

                dto.Action = GetAttValue(node, "U_Action", "0");
                dto.Active = GetAttValue(node, "U_Active", "N");
                dto.Before = GetAttValue(node, "U_Before", "Y");
                dto.Column = GetAttValue(node, "U_Column", "");
                dto.ColumnBasis = GetAttValue(node, "U_ColumnBasis", "");
                dto.EventType = GetAttValue(node, "U_EventType", "1");
                dto.FormType = GetAttValue(node, "U_FormType", "");
                dto.FormTypeBasis = GetAttValue(node, "U_FormTypeBasis", "N");
                dto.ItemUID = GetAttValue(node, "U_ItemUID", "");
                dto.ItemUIDBasis = GetAttValue(node, "U_ItemUIDBasis", "");
                dto.Mode = GetAttValue(node, "U_Mode", "0");
                dto.RuleName = GetAttValue(node, "U_RuleName", "NO NAME DECLARED");
                dto.Type = GetAttValue(node, "U_Type", "0");
                dto.Warning = GetAttValue(node, "U_Warning", "N");
                dto.WarningBox = GetAttValue(node, "U_WarningBox", "N");
                dto.WarningStatus = GetAttValue(node, "U_WarningStatus", "N");
                dto.WarningText = GetAttValue(node, "U_WarningText", "");
                dto.Refresh = GetAttValue(node, "U_Refresh", "N");
                dto.Permission = GetAttValue(node, "U_Permission", "");
                // Expression is read from a child element's inner text rather than an attribute,
                // so it can hold multi-line text. A missing child gives "".
                dto.Expression = node.SelectSingleNode("U_Expression") == null ? "" : node.SelectSingleNode("U_Expression").InnerText;
                dto.EasyFunctionRule = GetAttValue(node, "U_EasyFunctionRule", "");
                dto.InnerEvent = GetAttValue(node, "U_InnerEvent", "Y");
                dto.RuleId = GetAttValue(node, "U_RuleId", "");
                dto.Dependency = GetAttValue(node, "U_Dependency", "");

                list.Add(dto);
            }

            // Function button elements; the function body and picture path come from child
            // elements, and the other settings come from attributes.
            foreach (XmlNode node in xdoc.SelectNodes("/customize/COR_CUSTOM_FUNCB"))
            {
                var dto = new JalteTix.Data.FunctionButtonDTO();

                dto.Active = GetAttValue(node, "U_Active", "N");
                dto.Description = GetAttValue(node, "U_Description", "NO DESCRIPTION");
                dto.FormType = GetAttValue(node, "U_FormType", "");
                dto.FunctionName = GetAttValue(node, "U_FunctionName", "NO FUNCTIONNAME");
                dto.Type = GetAttValue(node, "U_Type", "10");
                dto.NoButton = GetAttValue(node, "U_NoButton", "N");
                // Position is left unset when the attribute is absent or empty. A non-numeric
                // value makes int.Parse throw and stops the whole read.
                string position = GetAttValue(node, "U_Position", "");
                if (!string.IsNullOrEmpty(position))
                {
                    dto.Position = int.Parse(position);
                }
                dto.Permission = GetAttValue(node, "U_Permission", "");
                dto.Function = node.SelectSingleNode("U_Function") == null ? "" : node.SelectSingleNode("U_Function").InnerText;
                dto.PicturePath = node.SelectSingleNode("U_PicturePath") == null ? "" : node.SelectSingleNode("U_PicturePath").InnerText;
                dto.EasyFunctionRule = GetAttValue(node, "U_EasyFunctionRule", "");
                dto.RuleId = GetAttValue(node, "U_RuleId", "");
                dto.Dependency = GetAttValue(node, "U_Dependency", "");

                list.Add(dto);
            }

            // Placement elements carry every setting as an attribute, including coordinates, which
            // stay strings here.
            foreach (XmlNode node in xdoc.SelectNodes("/customize/COR_CUSTOM_PLACE"))
            {
                var dto = new JalteTix.Data.PlacementDTO();

                dto.Active = GetAttValue(node, "U_Active", "N");
                dto.CodeXML = GetAttValue(node, "U_CodeXML", "N");
                dto.Disabled = GetAttValue(node, "U_Disabled", "N");
                dto.FormType = GetAttValue(node, "U_FormType", "");
                dto.From_pane = GetAttValue(node, "U_From_pane", "");
                dto.Height = GetAttValue(node, "U_Height", "");
                dto.Invisible = GetAttValue(node, "U_Invisible", "N");
                dto.ItemUID = GetAttValue(node, "U_ItemUID", "");
                dto.Left = GetAttValue(node, "U_Left", "");
                dto.RuleName = GetAttValue(node, "U_RuleName", "NO NAME SPECIFIED");
                dto.TabOrder = GetAttValue(node, "U_TabOrder", "");
                dto.To_pane = GetAttValue(node, "U_To_pane", "");
                dto.Top = GetAttValue(node, "U_Top", "");
                dto.Width = GetAttValue(node, "U_Width", "");
                dto.TabOrder = GetAttValue(node, "U_TabOrder", "");
                dto.Permission = GetAttValue(node, "U_Permission", "");
                dto.RefItem = GetAttValue(node, "U_RefItem", "");

                list.Add(dto);
            }

            // New item elements; only the query text comes from a child element, so it can span
            // several lines.
            foreach (XmlNode node in xdoc.SelectNodes("/customize/COR_CUSTOM_NEWITEMS"))
            {
                var dto = new JalteTix.Data.NewItemsDTO();

                dto.Active = GetAttValue(node, "U_Active", "N");
                dto.ItemType = GetAttValue(node, "U_ItemType", "0");
                dto.RuleName = GetAttValue(node, "U_RuleName", "NO NAME");
                dto.FormType = GetAttValue(node, "U_FormType", "");
                dto.ItemUID = GetAttValue(node, "U_ItemUID", "");
                dto.From_pane = GetAttValue(node, "U_From_pane", "");
                dto.Left = GetAttValue(node, "U_Left", "");
                dto.To_pane = GetAttValue(node, "U_To_pane", "");
                dto.Top = GetAttValue(node, "U_Top", "");
                dto.Width = GetAttValue(node, "U_Width", "");
                dto.Height = GetAttValue(node, "U_Height", "");
                dto.Invisible = GetAttValue(node, "U_Invisible", "N");
                dto.Disabled = GetAttValue(node, "U_Disabled", "N");
                dto.Description = GetAttValue(node, "U_Description", "NO DESCRIPTION");
                dto.DescLength = GetAttValue(node, "U_DescLength", "");
                dto.Source = GetAttValue(node, "U_Source", "");
                dto.Alias = GetAttValue(node, "U_Alias", "");
                dto.AffFormMode = GetAttValue(node, "U_AffFormMode", "N");
                dto.LinkedObjType = GetAttValue(node, "U_LinkedObjType", "N");
                dto.TabOrder = GetAttValue(node, "U_TabOrder", "");
                dto.Permission = GetAttValue(node, "U_Permission", "");
                dto.RefItem = GetAttValue(node, "U_RefItem", "");
                dto.Query = node.SelectSingleNode("U_Query") == null ? "" : node.SelectSingleNode("U_Query").InnerText;

                list.Add(dto);
            }

            // New menu elements. Unlike function buttons, Position stays a string here and is not
            // parsed.
            foreach (XmlNode node in xdoc.SelectNodes("/customize/COR_CUSTOM_NEWMENU"))
            {
                var dto = new JalteTix.Data.NewMenuDTO();

                dto.Active = GetAttValue(node, "U_Active", "N");
                dto.Description = GetAttValue(node, "U_Description", "NO DESCRIPTION");
                dto.MenuName = GetAttValue(node, "U_MenuName", "");
                dto.MenuUID = GetAttValue(node, "U_MenuUID", "");
                dto.Parent = GetAttValue(node, "U_Parent", "");
                dto.Position = GetAttValue(node, "U_Position", "");
                dto.MenuType = GetAttValue(node, "U_MenuType", "1");
                dto.FunctionType = GetAttValue(node, "U_FunctionType", "10");
                dto.Permission = GetAttValue(node, "U_Permission", "");
                dto.Function = node.SelectSingleNode("U_Function") == null ? "" : node.SelectSingleNode("U_Function").InnerText;
                dto.PicturePath = node.SelectSingleNode("U_PicturePath") == null ? "" : node.SelectSingleNode("U_PicturePath").InnerText;
                dto.RuleId = GetAttValue(node, "U_RuleId", "");
                dto.Dependency = GetAttValue(node, "U_Dependency", "");

                list.Add(dto);
            }

            // Loads every stored global-script record (the empty where clause applies no filter).
            // If several share a code type, the last one enumerated is kept.
            var scriptDTOs = new JalteTix.Data.GlobalScriptDTO().DAO.GetByWhereClause("");
            JalteTix.Data.GlobalScriptDTO csDTO = null, vbDTO = null;
            foreach (JalteTix.Data.GlobalScriptDTO globalDTO in scriptDTOs)
            {
                if (globalDTO.CodeType == "0")
                {
                    csDTO = globalDTO;
                }
                if (globalDTO.CodeType == "1")
                {
                    vbDTO = globalDTO;
                }
            }

            // For each script element, reuses the stored record of the same code type when there
            // is one, so the list entry is that record object with its fields replaced by the
            // file's values.
            foreach (XmlNode node in xdoc.SelectNodes("/customize/COR_CUSTOM_GSCRIPT"))
            {
                // A code type other than "0" or "1" keeps this fresh DTO. A second element with
                // the same type receives the same reused object, so both list entries show the
                // later element's values.
                var dto = new JalteTix.Data.GlobalScriptDTO();
                // U_CodeType and U_Debug are read without GetAttValue, so an element missing
                // either attribute throws NullReferenceException.
                if (node.Attributes["U_CodeType"].Value == "0")
                {
                    if (csDTO != null)
                    {
                        dto = csDTO;
                    }
                    else
                    {
                        dto = new JalteTix.Data.GlobalScriptDTO();
                    }
                }
                else if (node.Attributes["U_CodeType"].Value == "1")
                {
                    if (vbDTO != null)
                    {
                        dto = vbDTO;
                    }
                    else
                    {
                        dto = new JalteTix.Data.GlobalScriptDTO();
                    }
                }
                dto.CodeType = node.Attributes["U_CodeType"].Value;
                dto.DebugMode = node.Attributes["U_Debug"].Value == "Y";
                // The script body is taken from the first child node and the usings from the
                // second, so the element's children must appear in that order; fewer than two
                // children makes this indexing throw.
                dto.Script = node.ChildNodes[0].InnerText;
                dto.Usings = node.ChildNodes[1].InnerText;
                list.Add(dto);
            }
            return list;
        }

        /// <summary>
        /// Saves every given rule's DTO, then reloads all rule forms once if at least one rule is
        /// active, so that saving only inactive rules leaves the forms untouched.
        /// </summary>
        internal static void SaveRules(List<JalteTix.Rules.Rule> rules)
        {
            var needRefresh = false;
            foreach (var rule in rules)
            {
                if (rule.IsActive)
                {
                    needRefresh = true;
                }
                // Every rule is saved whether it is active or not; activity affects only the
                // refresh decision.
                rule.DTO.Save();
            }

            if (needRefresh)
            {
                // Each form is handed a freshly loaded list from storage, so it reflects what was
                // just saved.
                View.OptimizerForm.RefreshUserRules(JalteTix.Logic.UtilityDTO.GetUtilities());

                View.PlacementForm2.RefreshUserRules(JalteTix.Logic.PlacementDTO.GetPlacements());

                View.FunctionButtonForm.RefreshUserRules(JalteTix.Logic.FunctionButtonDTO.GetFunctionButtons());

                View.NewItemForm2.RefreshUserRules(JalteTix.Logic.NewItemDTO.GetAllDTOs());

                View.NewMenuForm.RefreshUserRules(JalteTix.Logic.NewMenuDTO.GetDTOs());

                // The extended-code form is refreshed twice, once with the C# instance and once
                // with the VB instance.
                View.ExtendedCodeForm.RefreshUserRules(JalteTix.Data.GlobalScriptDTO.GetCSInstance());
                View.ExtendedCodeForm.RefreshUserRules(JalteTix.Data.GlobalScriptDTO.GetVBInstance());
            }
        }

        /// <summary>
        /// Imports the grid-config rows that are ticked for import. The return value equals
        /// counterAdd; counterDeleted counts stored configs removed because Overwrite was ticked.
        /// </summary>
        internal static int SaveNewGridConfigs(List<GridHandler.GridConfig> gridConfigs, Grid grid, out int counterAdd, out int counterDeleted)
        {
            counterAdd = 0;
            counterDeleted = 0;
            // The Type column holds the translated label, so rows are recognised by comparing with
            // the same translation; the grid must be filled using this language manager.
            var typeGrid = SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Grid");
            for (int i = 0; i < grid.DataTable.Rows.Count; i++)
            {
                // Only rows whose Import is exactly "Y" and whose type matches are processed; rows
                // of other types are left for the other Save methods.
                if (grid.DataTable.GetValue("Import", i) == "Y" && grid.DataTable.GetValue("Type", i) == typeGrid)
                {
                    var name = grid.DataTable.GetValue("Name", i);

                    // With Overwrite "Y", an existing config of that name is deleted first, which
                    // lets the existence check below pass and the file's version be imported.
                    if (grid.DataTable.GetValue("Overwrite", i) == "Y")
                    {
                        var gridConfig = GridHandler.GridConfig.GetByName(name);
                        if (gridConfig != null)
                        {
                            gridConfig.Delete();
                            counterDeleted++;
                        }
                    }

                    // Without overwrite, a name that already exists is skipped. For example, row A
                    // (overwrite, stored) gives one delete and one add, while row B (stored, no
                    // overwrite) changes nothing.
                    if (!GridHandler.GridConfig.Exists(name))
                    {
                        // Only the first parsed config with a matching NameId is imported; any
                        // later duplicates in the list are ignored.
                        foreach (var gridConfig in gridConfigs)
                        {
                            if (gridConfig.NameId == name)
                            {
                                gridConfig.Import();
                                counterAdd++;
                                break;
                            }
                        }
                    }
                }
            }

            return counterAdd;
        }

        /// <summary>
        /// Same flow as SaveNewGridConfigs, applied to EasyFunction rules matched by RuleName.
        /// </summary>
        internal static int SaveNewEasyFunctionRules(List<EasyFunction.EasyFunctionRule> rules, Grid grid, out int counterAdd, out int counterDeleted)
        {
            counterAdd = 0;
            counterDeleted = 0;
            var typeGrid = SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "EasyFunctions");
            for (int i = 0; i < grid.DataTable.Rows.Count; i++)
            {
                if (grid.DataTable.GetValue("Import", i) == "Y" && grid.DataTable.GetValue("Type", i) == typeGrid)
                {
                    var name = grid.DataTable.GetValue("Name", i);

                    if (grid.DataTable.GetValue("Overwrite", i) == "Y")
                    {
                        var rule = EasyFunction.EasyFunctionRule.GetByName(name);
                        if (rule != null)
                        {
                            rule.Delete();
                            counterDeleted++;
                        }
                    }

                    if (!EasyFunction.EasyFunctionRule.RuleExists(name))
                    {
                        foreach (var rule in rules)
                        {
                            if (rule.RuleName == name)
                            {
                                rule.Import();
                                counterAdd++;
                                break;
                            }
                        }
                    }
                }
            }

            // Reloads the rule set once after all rows are handled, so that newly imported or
            // deleted rules take effect.
            EasyFunction.EasyFunctionRule.RefreshRules();

            return counterAdd;
        }

        /// <summary>
        /// Same flow as SaveNewGridConfigs, applied to RowFunction rules matched by RuleName.
        /// </summary>
        internal static int SaveNewRowFunctionRules(List<RowFunction.RowFunctionRule> rules, Grid grid, out int counterAdd, out int counterDeleted)
        {
            counterAdd = 0;
            counterDeleted = 0;
            var typeGrid = SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "RowFunctions");
            for (int i = 0; i < grid.DataTable.Rows.Count; i++)
            {
                if (grid.DataTable.GetValue("Import", i) == "Y" && grid.DataTable.GetValue("Type", i) == typeGrid)
                {
                    var name = grid.DataTable.GetValue("Name", i);

                    if (grid.DataTable.GetValue("Overwrite", i) == "Y")
                    {
                        var rule = RowFunction.RowFunctionRule.GetByName(name);
                        if (rule != null)
                        {
                            rule.Delete();
                            counterDeleted++;
                        }
                    }

                    if (!RowFunction.RowFunctionRule.RuleExists(name))
                    {
                        foreach (var rule in rules)
                        {
                            if (rule.RuleName == name)
                            {
                                rule.Import();
                                counterAdd++;
                                break;
                            }
                        }
                    }
                }
            }

            // Reloads the RowFunction rules once after the loop, so that imported and deleted
            // rules take effect.
            RowFunction.RowFunctionRule.RefreshRules();

            return counterAdd;
        }

        /// <summary>
        /// Works in two passes: first it deletes every stored handler marked for overwrite, then it
        /// imports each ticked handler from the list.
        /// </summary>
        internal static int SaveNewUDTHandlers(List<BrilaNix.Logic.ImportExport.Config> udtHandlers, Grid grid, out int counterAdd, out int counterDeleted)
        {
            counterAdd = 0;
            counterDeleted = 0;
            var typeGrid = SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "UDT Handler");
            for (int i = 0; i < grid.DataTable.Rows.Count; i++)
            {
                if (grid.DataTable.GetValue("Import", i) == "Y" && grid.DataTable.GetValue("Type", i) == typeGrid)
                {
                    var name = grid.DataTable.GetValue("Name", i);

                    if (grid.DataTable.GetValue("Overwrite", i) == "Y")
                    {
                        var udtHandler = BrilaNix.Logic.ImportExport.Config.GetByNameId(name);
                        if (udtHandler != null)
                        {
                            udtHandler.Delete();
                            counterDeleted++;
                        }
                    }
                }
            }

            // The second pass does not check whether a handler with that name still exists, so a
            // ticked row is imported whether or not Overwrite was set.
            for (int i = 0; i < grid.DataTable.Rows.Count; i++)
            {
                if (grid.DataTable.GetValue("Import", i) == "Y" && grid.DataTable.GetValue("Type", i) == typeGrid)
                {
                    var name = grid.DataTable.GetValue("Name", i);

                    foreach (var udtHandler in udtHandlers)
                    {
                        if (udtHandler.NameId == name)
                        {
                            udtHandler.Import();
                            counterAdd++;
                            break;
                        }
                    }
                }
            }

            // After importing, the config cache is reloaded and the function buttons are
            // registered again, so buttons defined by the imported handlers appear.
            BrilaNix.Data.ConfigData.RefreshCache();
            BrilaNix.Logic.FunctionButtonManager.Instance.RegisterFunctionButtons();

            return counterAdd;
        }

        /// <summary>
        /// Same flow as SaveNewGridConfigs for user-defined tables matched by TableName; a matching
        /// table is created with Add instead of Import.
        /// </summary>
        internal static int SaveNewUDTs(List<UDT> udts, Grid grid, out int counterAdd, out int counterDeleted)
        {
            counterAdd = 0;
            counterDeleted = 0;
            var typeUDT = SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "UDT");
            for (int i = 0; i < grid.DataTable.Rows.Count; i++)
            {
                if (grid.DataTable.GetValue("Import", i) == "Y" && grid.DataTable.GetValue("Type", i) == typeUDT)
                {
                    var name = grid.DataTable.GetValue("Name", i);

                    if (grid.DataTable.GetValue("Overwrite", i) == "Y")
                    {
                        var existingUdt = UDT.GetByName(name);
                        if (existingUdt != null)
                        {
                            existingUdt.Delete();
                            counterDeleted++;
                        }
                    }

                    if (!UDT.Exists(name))
                    {
                        foreach (var udt in udts)
                        {
                            if (udt.TableName == name)
                            {
                                udt.Add();
                                counterAdd++;
                                break;
                            }
                        }
                    }
                }
            }

            RowFunction.RowFunctionRule.RefreshRules();

            return counterAdd;
        }

        /// <summary>
        /// Saves the ticked entries of a Read result. Returns -1 with a message when no file was
        /// read; otherwise it returns counterAdd, the number of ticked rows handled.
        /// </summary>
        public static int SaveNewRules(List<DTOUserTable> dtoList, Grid grid, out int counterAdd, out int counterDeleted)
        {
            counterAdd = 0;
            counterDeleted = 0;
            // A null list means no file was read. The user is told to choose a file, and both
            // counters stay 0.
            if (dtoList == null)
            {
                SwissAddonFramework.UI.Dialogs.MessageBox.Show(SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Please choose a customize file (*.cocu)"), "OK");
                return -1;
            }

            // Each dictionary maps a stored entry's name to its Code, and the overwrite branch
            // uses that Code to load the record being replaced.
            var dictUtilities = JalteTix.Logic.UtilityDTO.GetUtilitiesNames();
            var dictPlacement = JalteTix.Logic.PlacementDTO.GetPlacementNames();
            var dictFunctionButton = JalteTix.Logic.FunctionButtonDTO.GetFunctionButtonsNames();
            var dictNewItems = JalteTix.Logic.NewItemDTO.GetAllDTONames();
            var dictNewMenu = JalteTix.Logic.NewMenuDTO.GetNewMenuNames();

            // Grid row cnt is taken to describe dtoList[cnt], so the grid rows must follow the
            // list's order one to one.
            var cnt = 0;
            foreach (var dto in dtoList)
            {
                if (grid.DataTable.GetValue("Import", cnt) == "Y")
                {
                    if (grid.DataTable.GetValue("Overwrite", cnt) == "Y")
                    {
                        // For a global script, the DTO from FillList is already the stored record
                        // when one existed, so only the count is raised and the Save below writes
                        // the file's content.
                        if (dto is JalteTix.Data.GlobalScriptDTO)
                        {
                            counterDeleted++;
                        }
                        else if (dto is JalteTix.Data.FunctionButtonDTO)
                        {
                            var funcDTO = dto as JalteTix.Data.FunctionButtonDTO;
                            // Function buttons are matched on Description, whereas items,
                            // placements and utilities use RuleName and menus use MenuName.
                            if (dictFunctionButton.ContainsKey(funcDTO.Description))
                            {
                                var funcButDTO = new JalteTix.Data.FunctionButtonDTO();
                                funcButDTO.Code = dictFunctionButton[funcDTO.Description];
                                funcButDTO.Load();
                                // The stored record is flagged Deleted and saved instead of being
                                // removed, and only then is the imported DTO saved below.
                                funcButDTO.Deleted = true;
                                funcButDTO.Save();
                                counterDeleted++;
                            }
                        }
                        else if (dto is JalteTix.Data.NewItemsDTO)
                        {
                            var nItemsDTO = dto as JalteTix.Data.NewItemsDTO;
                            if (dictNewItems.ContainsKey(nItemsDTO.RuleName))
                            {
                                var nItDTO = new JalteTix.Data.NewItemsDTO();
                                nItDTO.Code = dictNewItems[nItemsDTO.RuleName];
                                nItDTO.Load();
                                nItDTO.Deleted = true;
                                nItDTO.Save();
                                counterDeleted++;
                            }
                        }
                        else if (dto is JalteTix.Data.PlacementDTO)
                        {
                            var placeDTO = dto as JalteTix.Data.PlacementDTO;
                            if (dictPlacement.ContainsKey(placeDTO.RuleName))
                            {
                                var placDTO = new JalteTix.Data.PlacementDTO();
                                placDTO.Code = dictPlacement[placeDTO.RuleName];
                                placDTO.Load();
                                placDTO.Deleted = true;
                                placDTO.Save();
                                counterDeleted++;
                            }
                        }
                        else if (dto is JalteTix.Data.UtilityDTO)
                        {
                            var helperDTO = dto as JalteTix.Data.UtilityDTO;
                            if (dictUtilities.ContainsKey(helperDTO.RuleName))
                            {
                                var nHelpDTO = new JalteTix.Data.UtilityDTO();
                                nHelpDTO.Code = dictUtilities[helperDTO.RuleName];
                                nHelpDTO.Load();
                                nHelpDTO.Deleted = true;
                                nHelpDTO.Save();
                                counterDeleted++;
                            }
                        }
                        else if (dto is JalteTix.Data.NewMenuDTO)
                        {
                            var nNewMenuDTO = dto as JalteTix.Data.NewMenuDTO;
                            if (dictNewMenu.ContainsKey(nNewMenuDTO.MenuName))
                            {
                                var nItDTO = new JalteTix.Data.NewMenuDTO();
                                nItDTO.Code = dictNewMenu[nNewMenuDTO.MenuName];
                                nItDTO.Load();
                                nItDTO.Deleted = true;
                                nItDTO.Save();
                                counterDeleted++;
                            }
                        }

                        // Runs for every overwritten row, including one whose name had no stored
                        // match, in which case it simply adds the entry.
                        dto.Save();
                    }
                    else
                    {
                        // Without overwrite, a global script is appended to the stored one instead
                        // of replacing it. The rows are separated by a marker line that holds the
                        // current time, written as a comment in the matching language.
                        if (dto is JalteTix.Data.GlobalScriptDTO)
                        {
                            var globalDTO = dto as JalteTix.Data.GlobalScriptDTO;
                            JalteTix.Data.GlobalScriptDTO instance;

                            // Code type "0" is appended to the C# instance with a // marker; any
                            // other value goes to the VB instance with a ' marker.
                            if (globalDTO.CodeType == "0")
                            {
                                instance = JalteTix.Data.GlobalScriptDTO.GetCSInstance();
                                instance.Script = instance.Script + "\n// NEW " + DateTime.Now + " ========\n" + globalDTO.Script;
                                instance.Usings = instance.Usings + "\n// NEW " + DateTime.Now + " ========\n" + globalDTO.Usings;
                            }
                            else
                            {
                                instance = JalteTix.Data.GlobalScriptDTO.GetVBInstance();
                                instance.Script = instance.Script + "\n' NEW " + DateTime.Now + " ========\n" + globalDTO.Script;
                                instance.Usings = instance.Usings + "\n' NEW " + DateTime.Now + " ========\n" + globalDTO.Usings;
                            }

                            instance.Save();
                        }
                        else
                        {
                            // Other kinds are saved as new entries even when an entry of the same
                            // name exists, because only the overwrite branch removes the old one.
                            dto.Save();
                        }
                    }

                    // Both overwritten and plain imports count here, so counterAdd equals the
                    // number of ticked rows.
                    counterAdd++;
                }
                // The index advances for every list entry, ticked or not, which keeps it aligned
                // with the grid rows.
                cnt++;
            }

            // All rule forms reload from storage so that the imported and deleted entries are
            // visible.
            View.OptimizerForm.RefreshUserRules(JalteTix.Logic.UtilityDTO.GetUtilities());

            View.PlacementForm2.RefreshUserRules(JalteTix.Logic.PlacementDTO.GetPlacements());

            View.FunctionButtonForm.RefreshUserRules(JalteTix.Logic.FunctionButtonDTO.GetFunctionButtons());

            View.NewItemForm2.RefreshUserRules(JalteTix.Logic.NewItemDTO.GetAllDTOs());

            View.NewMenuForm.RefreshUserRules(JalteTix.Logic.NewMenuDTO.GetDTOs());

            View.ExtendedCodeForm.RefreshUserRules(JalteTix.Data.GlobalScriptDTO.GetCSInstance());
            View.ExtendedCodeForm.RefreshUserRules(JalteTix.Data.GlobalScriptDTO.GetVBInstance());

            // Afterwards the links for field rules and function buttons are synchronised and stale
            // links removed, so they match the changed entries.
            Logic.FieldOptimizer.OptimizerUDOLink.SynchronizeLinks();
            Logic.FieldOptimizer.OptimizerUDOLink.RemoveStaleLinks();
            Logic.FunctionButton.FunctionButtonUDOLink.SynchronizeLinks();
            Logic.FunctionButton.FunctionButtonUDOLink.RemoveStaleLinks();

            return counterAdd;
        }
    }
}
