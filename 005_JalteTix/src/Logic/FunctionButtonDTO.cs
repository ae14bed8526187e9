/*
 * Represents one row of the @COR_CUSTOM_FUNCB table, with [Map] marking the persisted properties
 * and naming the column where it differs from the property. Flags are stored as "Y"/"N" strings in
 * private mapped members, and public bool properties convert them. The button type is stored as
 * its integer value in text. Static readers list the rows that are not marked deleted. Save also
 * keeps a FunctionButtonUDOLink, keyed by Code, in step with the row.
 */
using System;
using System.Collections.Generic;
using JalteTix.Logic.DTO;
using SwissAddonFramework.DI;

namespace JalteTix.Logic
{
    class FunctionButtonDTO : ACustomizeDTO<Data.FunctionButtonDTO>
    {
        private string active; 
        private string description; 
        private string functionName; 
        private string type;
        private string formType; 
        private string function;
        private string picturePath;
        private string noButton;
        private int position;

        public FunctionButtonDTO() 
        { 
        }
        public FunctionButtonDTO(string code)
        {
            Code = code; 
        }

        /// <summary>
        /// Runs one query for the codes, then calls Load once per code, so N rows cost N+1 round
        /// trips. A null U_DeletedF counts as not deleted through ISNULL. Each button is keyed by
        /// its Code.
        /// </summary>
        public static Dictionary<string, FunctionButtonDTO> GetFunctionButtons()
        {
            Dictionary<string, FunctionButtonDTO> list = new Dictionary<string, FunctionButtonDTO>();

            string code;
            string query = QueryUtils.FormatQuery(@"SELECT [Code] "
                                                + @" FROM [@COR_CUSTOM_FUNCB]"
                                                + @" WHERE ISNULL([U_DeletedF], 'N') != 'Y' ORDER BY [U_Description]");

            using (System.Data.Common.DbDataReader rs = QueryUtils.ExecuteReader(query))
            {
                while (rs.Read())
                {
                    code = (string)rs["Code"];
                    FunctionButtonDTO dto = new FunctionButtonDTO();
                    dto.Code = code;
                    dto.Load();
                    list.Add(code, dto);
                }
            }
            return list;
        }

        /// <summary>
        /// Maps description to code and skips rows with a blank description. When two rows share a
        /// description, only the first one read is kept and the later codes are silently dropped.
        /// The casts cannot meet DBNull for RuleName because of the ISNULL.
        /// </summary>
        public static Dictionary<string, string> GetFunctionButtonsNames()
        {
            Dictionary<string, string> list = new Dictionary<string, string>();

            string code;
            string query = QueryUtils.FormatQuery(@"SELECT [Code] ,ISNULL([U_Description],'') AS [RuleName]"
                                                + @" FROM [@COR_CUSTOM_FUNCB]"
                                                + @" WHERE ISNULL([U_DeletedF], 'N') != 'Y' AND ISNULL([U_Description],'') != ''"
                                                + @" ORDER BY [U_Description]");

            using (System.Data.Common.DbDataReader rs = QueryUtils.ExecuteReader(query))
            {
                while (rs.Read())
                {
                    code = (string)rs["Code"];
                    string ruleName = (string)rs["RuleName"];
                    if (!list.ContainsKey(ruleName))
                    {
                        list.Add(ruleName, code);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// The row is written first. If it is live, its link is created or updated, and a null
        /// FunctionName is stored as an empty RuleName. If it is flagged Deleted, any existing link
        /// is removed; when none exists, nothing more happens.
        /// </summary>
        public override void Save()
        {
            base.Save();

            if (!Deleted)
            {
                FunctionButton.FunctionButtonUDOLink link = FunctionButton.FunctionButtonUDOLink.GetByRuleCode(Code);
                if (link == null)
                {
                    link = new FunctionButton.FunctionButtonUDOLink();
                }
                link.RuleCode = Code;
                link.RuleName = string.IsNullOrEmpty(FunctionName) ? string.Empty : FunctionName;
                link.Save();
            }
            else
            {
                FunctionButton.FunctionButtonUDOLink link = FunctionButton.FunctionButtonUDOLink.GetByRuleCode(Code);
                if (link != null)
                {
                    link.Delete();
                }
            }
        }

        /// <summary>
        /// Writes only the row and leaves any FunctionButtonUDOLink untouched, even when Deleted is
        /// set.
        /// </summary>
        public void SaveDontCreateLink()
        {
            base.Save();
        }

        [Map]
        private string Active
        {
            get { return active; }
            set { active = value; }
        }
        /// <summary>
        /// Only an exact "Y" counts as true, so null, "N" or "y" all read false. The setter always
        /// stores "Y" or "N".
        /// </summary>
        public bool IsActive
        {
            get
            {
                if (active == "Y")
                    return true;
                return false;
            }
            set { active = value ? "Y" : "N"; }
        }

        [Map]
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        [Map]
        public string FunctionName
        {
            get { return functionName; }
            set { functionName = value; }
        }

        [Map("Type")]
        private string TypeString
        {
            get { return type; }
            set { type = value; }
        }
        /// <summary>
        /// A null or empty stored value reads as SHELL. Otherwise the text is parsed: "2" becomes
        /// (FunctionType)2, a non-numeric value throws FormatException, and a number outside the
        /// enum is cast without a check. The setter stores the enum's integer as text.
        /// </summary>
        public FunctionButton.FunctionType Type
        {
            get
            {
                if (string.IsNullOrEmpty(type))
                {
                    return FunctionButton.FunctionType.SHELL;
                }
                return (FunctionButton.FunctionType)int.Parse(type);
            }
            set { type = ((int)value).ToString(); }
        }

        [Map]
        public string FormType
        {
            get { return formType; }
            set { formType = value; }
        }

        [Map]
        public string Function
        {
            get { return function; }
            set { function = value; }
        }

        [Map]
        public string PicturePath
        {
            get { return picturePath; }
            set { picturePath = value; }
        }

        [Map]
        private string NoButton
        {
            get { return noButton; }
            set { noButton = value; }
        }
        /// <summary>
        /// Converts the mapped NoButton string under the same "Y"-only rule as IsActive.
        /// </summary>
        public bool DisplNoButton
        {
            get
            {
                if (noButton == "Y")
                    return true;
                return false;
            }
            set { noButton = value ? "Y" : "N"; }
        }

        [Map]
        public int Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// This private string holds the "ErrorBox" column and differs only in case from the public
        /// bool below. ErrorStatus and displayOnSide follow the same pattern.
        /// </summary>
        [Map("ErrorBox")]
        private string errorBox { get; set; }
        public bool ErrorBox
        {
            get
            {
                if (errorBox == "Y")
                    return true;
                return false;
            }
            set { errorBox = value ? "Y" : "N"; }
        }

        [Map("ErrorStatus")]
        private string errorStatus { get; set; }
        public bool ErrorStatus
        {
            get
            {
                if (errorStatus == "Y")
                    return true;
                return false;
            }
            set { errorStatus = value ? "Y" : "N"; }
        }

        /// <summary>
        /// EasyFunctionRule, Dependency and RuleId are plain mapped strings that nothing in this
        /// class reads.
        /// </summary>
        [Map]
        public string EasyFunctionRule { get; set; }

        [Map]
        public string Dependency { get; set; }

        [Map]
        public string RuleId { get; set; }

        [Map("DisplayOnSide")]
        private string displayOnSide { get; set; }
        public bool DisplayOnSide
        {
            get
            {
                if (displayOnSide == "Y")
                    return true;
                return false;
            }
            set { displayOnSide = value ? "Y" : "N"; }
        }
    }
}
