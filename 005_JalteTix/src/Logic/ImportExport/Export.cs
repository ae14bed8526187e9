/*
 * Exports customization data into one XML file. GetExports gathers the stored DTOs of six tables,
 * and Write emits them, followed by easy function rules, row function rules, UDT handler configs,
 * UDTs and grid configs, under a single customize root. Table-backed DTOs are written from rows
 * read straight from the database, with most columns as attributes and a chosen few as child
 * elements. Rules are written attribute by attribute with booleans as Y or N, and the other object
 * types supply their own XML, which is copied raw.
 */
using BrilaNix.Logic.ImportExport;
using JalteTix.Logic.EasyFunction;
using JalteTix.Logic.GridHandler;
using JalteTix.Logic.RowFunction;
using SwissAddonFramework;
using SwissAddonFramework.DI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Xml;

namespace JalteTix.Logic.ImportExport
{
    class Export
    {
        /// <summary>
        /// Collects in a fixed order: utilities, placements, function buttons, new items, new
        /// menus, then global scripts; only the dictionary values are kept, so the keys are
        /// dropped.
        /// </summary>
        public static List<ILogicDTO> GetExports()
        {
            List<ILogicDTO> ret = new List<ILogicDTO>();

            foreach (KeyValuePair<string, UtilityDTO> util in UtilityDTO.GetUtilities())
                ret.Add(util.Value);

            foreach (KeyValuePair<string, PlacementDTO> place in PlacementDTO.GetPlacements())
                ret.Add(place.Value);

            foreach (KeyValuePair<string, FunctionButtonDTO> place in FunctionButtonDTO.GetFunctionButtons())
                ret.Add(place.Value);

            foreach (KeyValuePair<string, NewItemDTO> newItem in NewItemDTO.GetAllDTOs())
                ret.Add(newItem.Value);

            foreach (KeyValuePair<string, NewMenuDTO> newMenu in NewMenuDTO.GetDTOs())
                ret.Add(newMenu.Value);

            foreach (KeyValuePair<string, GlobalScriptDTO> local in GlobalScriptDTO.GetDTOs())
                ret.Add(local.Value);

            return ret;
        }

        /// <summary>
        /// The file at path is created or overwritten with UTF-16 (Encoding.Unicode) encoding, and
        /// sections appear in argument order. A null list throws in its foreach; like any other
        /// exception here, it is logged and the method returns false.
        /// </summary>
        public static bool Write(List<ILogicDTO> dtos, List<EasyFunctionRule> easyFunctionRules, List<RowFunctionRule> rowFunctionRules, List<Config> udtHandlers, List<UDT> udts, List<GridConfig> gridConfigs, string path)
        {
            try
            {
                // Boilerplate to write the XML file.
                XmlTextWriter textWriter = new XmlTextWriter(path, System.Text.Encoding.Unicode);
                textWriter.WriteStartDocument();
                textWriter.WriteStartElement("customize");

                foreach (var d in dtos)
                    Write(textWriter, d);
                foreach (var rule in easyFunctionRules)
                    Write(textWriter, rule);
                foreach (var rule in rowFunctionRules)
                    Write(textWriter, rule);
                foreach (var rule in udtHandlers)
                    Write(textWriter, rule);
                foreach (var d in udts)
                    Write(textWriter, d);
                foreach (var rule in gridConfigs)
                    Write(textWriter, rule);

                // WriteEndDocument closes the still open customize element before the writer is
                // closed.
                textWriter.WriteEndDocument();
                textWriter.Close();
                return true;
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
                return false;
            }
        }


        /// <summary>
        /// Dispatches on runtime type; the elements list names the columns that go out as child
        /// elements instead of attributes. Placements list none, so every column becomes an
        /// attribute, and a DTO of any other type writes nothing.
        /// </summary>
        public static void Write(XmlTextWriter _textWriter, ILogicDTO dto)
        {
            List<string> elements = new List<string>();
            if (dto is UtilityDTO)
            {
                UtilityDTO util = (UtilityDTO)dto;
                elements.Add("U_Expression");
                WriteElement(_textWriter, "LANVAVEL_FIELD", util.Code, elements);
            }
            else if (dto is PlacementDTO)
            {
                PlacementDTO place = (PlacementDTO)dto;
                WriteElement(_textWriter, "COR_CUSTOM_PLACE", place.Code, elements);
            }
            else if (dto is FunctionButtonDTO)
            {
                FunctionButtonDTO func = (FunctionButtonDTO)dto;
                elements.Add("U_Function");
                elements.Add("U_PicturePath");
                WriteElement(_textWriter, "COR_CUSTOM_FUNCB", func.Code, elements);
            }
            else if (dto is NewItemDTO)
            {
                NewItemDTO newItem = (NewItemDTO)dto;
                elements.Add("U_Query");
                WriteElement(_textWriter, "COR_CUSTOM_NEWITEMS", newItem.Code, elements);
            }
            else if (dto is NewMenuDTO)
            {
                NewMenuDTO newMenu = (NewMenuDTO)dto;
                elements.Add("U_Function");
                elements.Add("U_PicturePath");
                WriteElement(_textWriter, "COR_CUSTOM_NEWMENU", newMenu.Code, elements);
            }
            else if (dto is GlobalScriptDTO)
            {
                GlobalScriptDTO global = (GlobalScriptDTO)dto;
                elements.Add("U_Script");
                elements.Add("U_Usings");
                WriteElement(_textWriter, "COR_CUSTOM_GSCRIPT", global.Code, elements);
            }
        }

        public static void Write(XmlTextWriter _textWriter, EasyFunctionRule rule)
        {
            // One RENROLOR_CUSTOM_EFRULE element per rule, with its conditions nested as
            // RENROLOR_CUSTOM_EFCOND children in the order Conditions.Values yields them.
            _textWriter.WriteStartElement("RENROLOR_CUSTOM_EFRULE");

            // Write rule information.
            _textWriter.WriteAttributeString("RuleName", rule.RuleName);
            _textWriter.WriteAttributeString("RuleDesc", rule.RuleDesc);
            _textWriter.WriteAttributeString("Query", rule.Query);
            _textWriter.WriteAttributeString("ProcInnerEvents", rule.ProcInnerEvents ? "Y" : "N");

            foreach (EasyFunctionCondition condition in rule.Conditions.Values)
            {
                _textWriter.WriteStartElement("RENROLOR_CUSTOM_EFCOND");
                _textWriter.WriteAttributeString("ConditionName", condition.ConditionName);
                _textWriter.WriteAttributeString("Rule", condition.Rule);
                _textWriter.WriteAttributeString("Commands", condition.Commands);
                _textWriter.WriteAttributeString("StopB1Action", condition.StopB1Action ? "Y" : "N");
                _textWriter.WriteAttributeString("ActiveForm", condition.ActiveForm ? "Y" : "N");
                _textWriter.WriteEndElement();
            }

            _textWriter.WriteEndElement();
        }


        public static void Write(XmlTextWriter _textWriter, RowFunctionRule rule)
        {
            _textWriter.WriteStartElement("RENROLOR_CUSTOM_RFRULE");

            // Write rule information.
            _textWriter.WriteAttributeString("RuleName", rule.RuleName);
            _textWriter.WriteAttributeString("RuleDesc", rule.RuleDesc);
            _textWriter.WriteAttributeString("Query", rule.Query);
            _textWriter.WriteAttributeString("ProcInnerEvents", rule.ProcInnerEvents ? "Y" : "N");
            _textWriter.WriteAttributeString("ExcludeLastRow", rule.ExcludeLastRow ? "Y" : "N");
            _textWriter.WriteAttributeString("IgnoreSubTotals", rule.IgnoreSubTotals ? "Y" : "N");
            _textWriter.WriteAttributeString("MatrixId", rule.MatrixId);
            // The scan direction is stored as the underlying integer of its enum, not its name.
            _textWriter.WriteAttributeString("ScanDirection", ((int)rule.ScanDir).ToString());
            // Conditions maps keys to lists of rows; all rows of all lists are flattened into
            // sibling RENROLOR_CUSTOM_RFROW elements, and the dictionary keys themselves are not
            // written.
            foreach (List<RowFunctionRow> RowFunctionRows in rule.Conditions.Values)
                foreach (RowFunctionRow condition in RowFunctionRows)
                {
                    _textWriter.WriteStartElement("RENROLOR_CUSTOM_RFROW");
                    _textWriter.WriteAttributeString("ConditionName", condition.ConditionName);
                    _textWriter.WriteAttributeString("Rule", condition.Rule);
                    _textWriter.WriteAttributeString("Commands", condition.Commands);
                    _textWriter.WriteAttributeString("ParamName", condition.ParamName);
                    _textWriter.WriteAttributeString("ParamValue", condition.ParamValue);
                    _textWriter.WriteAttributeString("StopScanning", condition.StopScanning ? "Y" : "N");
                    _textWriter.WriteAttributeString("StopB1Action", condition.StopB1Action ? "Y" : "N");
                    _textWriter.WriteEndElement();
                }
            // End results follow after all condition rows, as RENROLOR_CUSTOM_RFACT children.
            foreach (RowFunctionAction endResult in rule.EndResults)
            {
                _textWriter.WriteStartElement("RENROLOR_CUSTOM_RFACT");
                _textWriter.WriteAttributeString("Query", endResult.Query);
                _textWriter.WriteAttributeString("Rule", endResult.Rule);
                _textWriter.WriteAttributeString("Commands", endResult.Commands);
                _textWriter.WriteAttributeString("StopB1Action", endResult.StopB1Action ? "Y" : "N");
                _textWriter.WriteAttributeString("Description", endResult.Description);
                _textWriter.WriteAttributeString("QueryDisp", endResult.QueryDisp);
                _textWriter.WriteEndElement();
            }

            _textWriter.WriteEndElement();
        }

        /// <summary>
        /// The node's OuterXml is written raw, so the writer neither escapes nor checks it, and it
        /// lands inside the customize root as given.
        /// </summary>
        public static void Write(XmlTextWriter _textWriter, Config udtConfig)
        {
            System.Xml.XmlNode newNode = udtConfig.ToXml();
            _textWriter.WriteRaw(newNode.OuterXml);
        }

        public static void Write(XmlTextWriter _textWriter, UDT udt)
        {
            System.Xml.XmlNode newNode = udt.ToXml();
            _textWriter.WriteRaw(newNode.OuterXml);
        }

        public static void Write(XmlTextWriter _textWriter, GridConfig gridConfig)
        {
            System.Xml.XmlNode newNode = gridConfig.ToXml();
            _textWriter.WriteRaw(newNode.OuterXml);
        }

        private static void WriteElement(XmlTextWriter textWriter, string db, string code, List<string> elements)
        {
            // Single quotes are doubled before the code goes into the SQL literal, so a'b becomes
            // a''b; a null code becomes an empty string and matches only an empty Code.
            string safeCode = (code ?? string.Empty).Replace("'", "''");
            // Unlike GetDTOs, a NULL U_DeletedF is mapped to '' here; either way, only rows marked
            // 'Y' are skipped. The table name from db goes into the brackets unchanged.
            string query2 = QueryUtils.FormatQuery(string.Format("SELECT * FROM [@{0}] WHERE [Code] = '{1}' AND ISNULL([U_DeletedF],'') != 'Y'", db, safeCode));

            using (DbDataReader r2 = QueryUtils.ExecuteReader(query2))
            {
                while (r2.Read())
                {
                    // Each matching row becomes one element named after the table, for example
                    // COR_CUSTOM_FUNCB.
                    textWriter.WriteStartElement(db);

                    Dictionary<string, string> elementDic = new Dictionary<string, string>();

                    for (int i = 0; i < r2.FieldCount; i++)
                    {
                        // Every column value is turned into text with ToString, so a database NULL
                        // comes out as an empty string.
                        var value = r2.GetValue(i).ToString();
                        var name = r2.GetName(i);
                        // Code, Name and U_DeletedF are never exported.
                        if (name != "Code" && name != "Name" && name != "U_DeletedF")
                        {
                            if (elements != null && elements.Contains(name))
                                elementDic.Add(name, value);
                            else
                                textWriter.WriteAttributeString(name, value);
                        }
                    }

                    // Child elements are written only after all attributes, because an XmlWriter
                    // cannot add attributes to an element once content has been written. Example:
                    // a COR_CUSTOM_FUNCB row with U_Function, U_PicturePath and a column U_Other
                    // yields an element with attribute U_Other and children U_Function and
                    // U_PicturePath.
                    foreach (var ele in elementDic)
                        textWriter.WriteElementString(ele.Key, ele.Value);

                    textWriter.WriteEndElement();
                }
            }
        }
    }
}
