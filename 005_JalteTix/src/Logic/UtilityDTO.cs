/*
 * Wraps one utility rule record: each rule setting is kept as the raw text that is stored, and
 * public typed properties turn that text into enums and booleans on every read and write. Yes/no
 * settings count as true only for exactly "Y" and are written back as "Y" or "N". Enum settings
 * are stored as their integer value and fall back to a default when empty. Two static readers
 * query the @LANVAVEL_FIELD table for records not flagged deleted, either loading full objects
 * keyed by Code or mapping rule names to codes. Save persists the record and then keeps a matching
 * OptimizerUDOLink in step, creating it, updating its name or deleting it.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using SwissAddonFramework.DI;
using JalteTix.Data;
using JalteTix.Logic.DTO;
using JalteTix.Logic.FieldOptimizer;
using SwissAddonFramework.UI.Components;

namespace JalteTix.Logic
{
    /// <summary>
    /// The base class is given Data.UtilityDTO from JalteTix.Data, a different type that shares
    /// this class's simple name.
    /// </summary>
    internal class UtilityDTO : ACustomizeDTO<Data.UtilityDTO>
    {
        #region Fields
        /// <summary>
        /// These fields hold the text exactly as stored, and the typed properties parse it on each
        /// read, so any value written here directly must stay in the stored format: either "Y"/"N"
        /// or an integer string.
        /// </summary>
        private string ruleName;
        private string type;
        private string action;
        private string warning;
        private string warningText;
        private string warningBox;
        private string warningStatus;
        private string active;
        private string formTypeBasis;
        private string itemUIDBasis;
        private string columnBasis;
        private string formType;
        private string itemUID;
        private string column;
        private string eventType;
        private string before;
        private string formMode;
        private string expression;
        private string refresh;
        #endregion

        #region Properties
        [Map]
        public string RuleName
        {
            get { return ruleName; }
            set { ruleName = value; }
        }
        [Map]
        private string Type
        {
            get { return type; }
            set { type = value; }
        }
        /// <summary>
        /// An empty or null value reads as VBCODE; otherwise the text must be an integer, or
        /// int.Parse throws FormatException. The setter stores the enum's number, so reading it
        /// back gives the same member.
        /// </summary>
        public ExpressionType ExpressionType
        {
            get
            {
                if (String.IsNullOrEmpty(type))
                {
                    return ExpressionType.VBCODE;
                }
                else
                {
                    return (ExpressionType)int.Parse(type);
                }
            }
            set { type = ((int)value).ToString(); }
        }
        /// <summary>
        /// Mapped under the name "Action", while the public Action property below exposes the typed
        /// value.
        /// </summary>
        [Map("Action")]
        private string actionString
        {
            get { return action; }
            set { action = value; }
        }
        /// <summary>
        /// Follows the same scheme as ExpressionType but defaults to VALIDATE when nothing is
        /// stored; for example, a stored "2" is cast to the Action member with value 2.
        /// </summary>
        public FieldOptimizer.Action Action
        {
            get
            {
                if (String.IsNullOrEmpty(action))
                {
                    return FieldOptimizer.Action.VALIDATE;
                }
                else
                {
                    return (FieldOptimizer.Action)int.Parse(action);
                }
            }
            set { action = ((int)value).ToString(); }
        }
        [Map]
        private string Warning
        {
            get { return warning; }
            set { warning = value; }
        }
        /// <summary>
        /// True only for an exact "Y", so "y", "N", empty and null all read false; the setter never
        /// writes anything other than "Y" or "N".
        /// </summary>
        public bool DisplayWarning
        {
            get
            {
                if (warning == "Y") return true;
                else return false;
            }
            set { warning = value == true ? "Y" : "N"; }
        }
        [Map]
        public string WarningText
        {
            get { return warningText; }
            set { warningText = value; }
        }
        [Map("WarningBox")]
        private string WarningBoxString
        {
            get { return warningBox; }
            set { warningBox = value; }
        }
        /// <summary>
        /// WarningBox and WarningStatus follow the same exact-"Y" rule over their own mapped
        /// strings.
        /// </summary>
        public bool WarningBox
        {
            get
            {
                if (warningBox == "Y") return true;
                else return false;
            }
            set { warningBox = value == true ? "Y" : "N"; }
        }
        [Map("WarningStatus")]
        private string WarningStatusString
        {
            get { return warningStatus; }
            set { warningStatus = value; }
        }
        public bool WarningStatus
        {
            get
            {
                if (warningStatus == "Y") return true;
                else return false;
            }
            set { warningStatus = value == true ? "Y" : "N"; }
        }
        [Map]
        private string Active
        {
            get { return active; }
            set { active = value; }
        }
        /// <summary>
        /// The typed view of the mapped Active text, true only for "Y".
        /// </summary>
        public bool IsActive
        {
            get
            {
                if (active == "Y") return true;
                else return false;
            }
            set { active = value == true ? "Y" : "N"; }
        }
        [Map]
        public string FormTypeBasis
        {
            get { return formTypeBasis; }
            set { formTypeBasis = value; }
        }
        [Map]
        public string ItemUIDBasis
        {
            get { return itemUIDBasis; }
            set { itemUIDBasis = value; }
        }
        [Map]
        public string ColumnBasis
        {
            get { return columnBasis; }
            set { columnBasis = value; }
        }
        [Map]
        public string FormType
        {
            get { return formType; }
            set { formType = value; }
        }
        [Map]
        public string ItemUID
        {
            get { return itemUID; }
            set { itemUID = value; }
        }
        [Map]
        public string Column
        {
            get { return column; }
            set { column = value; }
        }
        [Map("EventType")]
        private string EventTypeString
        {
            get { return eventType; }
            set { eventType = value; }
        }
        /// <summary>
        /// Defaults to et_VALIDATE when empty; otherwise the stored text is the BoEventTypes
        /// integer value, parsed with int.Parse.
        /// </summary>
        public SAPbouiCOM.BoEventTypes EventType
        {
            get
            {
                if (String.IsNullOrEmpty(eventType))
                {
                    return SAPbouiCOM.BoEventTypes.et_VALIDATE;
                }
                else
                {
                    return (SAPbouiCOM.BoEventTypes)int.Parse(eventType);
                }
            }
            set { eventType = ((int)value).ToString(); }
        }
        [Map]
        private string Before
        {
            get { return before; }
            set { before = value; }
        }
        /// <summary>
        /// Only "Y" in the mapped Before text reads true.
        /// </summary>
        public bool BeforeEvent
        {
            get
            {
                if (before == "Y") return true;
                else return false;
            }
            set { before = value == true ? "Y" : "N"; }
        }
        /// <summary>
        /// Has no field in the Fields region; the auto-property itself holds the raw "Y"/"N" text
        /// behind InnerEventFlag.
        /// </summary>
        [Map]
        private string InnerEvent { get; set; }
        public bool InnerEventFlag
        {
            get
            {
                if (InnerEvent == "Y") return true;
                else return false;
            }
            set { InnerEvent = value == true ? "Y" : "N"; }
        }
        [Map]
        private string Mode
        {
            get { return formMode; }
            set { formMode = value; }
        }
        /// <summary>
        /// FormModes is combined as flags here. With nothing stored the result is Add | Update, and
        /// a stored value is the integer of the whole combination, so setting Add | Update writes
        /// the sum of those two flag values as text.
        /// </summary>
        public ModeComponent.FormModes FormMode
        {
            get
            {
                if (String.IsNullOrEmpty(formMode))
                {
                    return (ModeComponent.FormModes.Add | ModeComponent.FormModes.Update);
                }
                else
                {
                    return (ModeComponent.FormModes)int.Parse(formMode);
                }
            }
            set { formMode = ((int)value).ToString(); }
        }
        [Map]
        public string Expression
        {
            get { return expression; }
            set { expression = value; }
        }
        [Map]
        private string Refresh
        {
            get { return refresh; }
            set { refresh = value; }
        }
        /// <summary>
        /// Only "Y" in the mapped Refresh text reads true.
        /// </summary>
        public bool RefreshItem
        {
            get
            {
                if (refresh == "Y") return true;
                else return false;
            }
            set { refresh = value == true ? "Y" : "N"; }
        }
        [Map]
        public string EasyFunctionRule { get; set; }
        /// <summary>
        /// The lower-case private auto-properties mapped as "ErrorBox" and "ErrorStatus" back the
        /// public boolean ErrorBox and ErrorStatus, using the same exact-"Y" rule.
        /// </summary>
        [Map("ErrorBox")]
        private string errorBox { get; set; }
        public bool ErrorBox
        {
            get
            {
                if (errorBox == "Y") return true;
                else return false;
            }
            set { errorBox = value == true ? "Y" : "N"; }
        }
        [Map("ErrorStatus")]
        private string errorStatus { get; set; }
        public bool ErrorStatus
        {
            get
            {
                if (errorStatus == "Y") return true;
                else return false;
            }
            set { errorStatus = value == true ? "Y" : "N"; }
        }
        [Map]
        public string Dependency { get; set; }
        [Map]
        public string RuleId { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Any instance built here, including each one GetUtilities creates, starts with InnerEvent
        /// set to "Y" before anything else is assigned.
        /// </summary>
        public UtilityDTO()
        {
            // Inner events are anlayzed and need to raised manually by the create functions, that's why this flag is set.
            this.InnerEventFlag = true;
        }

        /// <summary>
        /// This overload only assigns Code, so InnerEvent stays null and InnerEventFlag reads false
        /// until something sets it.
        /// </summary>
        public UtilityDTO(string code)
        {
            this.Code = code;
        }
        #endregion

        /// <summary>
        /// Returns every rule whose U_DeletedF is not "Y", keyed by Code, and each row gets its own
        /// Load call after the query. Dictionary.Add throws ArgumentException if a Code comes back
        /// twice.
        /// </summary>
        public static Dictionary<string, UtilityDTO> GetUtilities()
        {
            Dictionary<string, UtilityDTO> utilities = new Dictionary<string, UtilityDTO>();
            // ISNULL makes a missing flag count as "N", so rows without the flag are kept.
            string query = QueryUtils.FormatQuery("SELECT [Code] FROM [@LANVAVEL_FIELD] WHERE ISNULL([U_DeletedF], 'N') != 'Y' ORDER BY [U_RuleName]");
            using (DbDataReader rdr = QueryUtils.ExecuteReader(query))
            {
                while (rdr.Read())
                {
                    string code = (string)rdr["Code"];
                    UtilityDTO utility = new UtilityDTO();
                    utility.Code = code;
                    utility.Load();


                    utilities.Add(code, utility);
                }
            }

            return utilities;
        }


        /// <summary>
        /// Maps rule name to Code for non-deleted rules that have a name. When two rules share a
        /// name, the first row read keeps the entry and later codes for that name are dropped. The
        /// query sorts only by name, so which code wins among equal names is not fixed.
        /// </summary>
        public static Dictionary<string, string> GetUtilitiesNames()
        {
            Dictionary<string, string> utilities = new Dictionary<string, string>();

            string query = QueryUtils.FormatQuery("SELECT [Code], ISNULL([U_RuleName],'') AS [RuleName] FROM [@LANVAVEL_FIELD] WHERE ISNULL([U_DeletedF], 'N') != 'Y' AND ISNULL([U_RuleName],'') != '' ORDER BY [U_RuleName]");
            using (DbDataReader rdr = QueryUtils.ExecuteReader(query))
            {
                while (rdr.Read())
                {
                    string code = (string)rdr["Code"];
                    // ISNULL in the query keeps RuleName from being DBNull, which the string cast
                    // would reject with InvalidCastException.
                    string ruleName = (string)rdr["RuleName"];
                    if (!utilities.ContainsKey(ruleName))
                    {
                        utilities.Add(ruleName, code);
                    }
                }
            }
            return utilities;
        }


        #region CRUD
        /// <summary>
        /// Saves the record through the base class first and then keeps the link record in step. A
        /// live rule gets an OptimizerUDOLink created or updated with its Code and RuleName, and a
        /// rule flagged Deleted has its existing link removed, if there is one.
        /// </summary>
        public override void Save()
        {
            base.Save();

            // every rule gets a optimizerUdoLink rule

            if (!Deleted)
            {
                OptimizerUDOLink link = OptimizerUDOLink.GetByRuleCode(Code);
                if (link == null)
                {
                    link = new OptimizerUDOLink();
                }
                link.RuleCode = Code;

                // A null RuleName is stored on the link as an empty string.
                link.RuleName = String.IsNullOrEmpty(RuleName) ? String.Empty : RuleName;
                link.Save();
                
            }
            else
            {
                // Nothing happens when a deleted rule has no link.
                OptimizerUDOLink link = OptimizerUDOLink.GetByRuleCode(Code);
                if (link != null)
                {
                    link.Delete();
                }
            }
            
        }

        /// <summary>
        /// Persists only the record; an existing link is neither created, renamed nor deleted, so
        /// its RuleName can drift from this record's.
        /// </summary>
        public void SaveDontCreateLink()
        {
            base.Save();
        }
        #endregion
    }
}
