/*
 * Holds one row of the @COR_CUSTOM_NEWITEMS table describing an added-item rule: form type, item
 * uid, description, source and alias, geometry, panes, flags, item type, linked object type,
 * query, tab order and reference item. Two static readers list the rows not marked deleted, either
 * as loaded DTOs or as a rule-name-to-code lookup. The string properties tagged [Map], some with
 * an explicit name such as AffFormMode, carry the stored values. Y/N flags and the item type are
 * kept as strings, with bool or enum wrappers over the same fields.
 */
using SwissAddonFramework.DI;
using System.Collections.Generic;
using System.Linq;

namespace JalteTix.Logic
{
    class NewItemDTO : DTO.ACustomizeDTO<Data.NewItemsDTO>
    {
        /// <summary>
        /// Backing fields for the properties below. active, affectsFormMode, invisible and disabled
        /// hold "Y"/"N" strings, and descriptionLength and itemType are each shared by two
        /// properties.
        /// </summary>
        private string active;
        private string ruleName;
        private string formType;
        private string itemUID;
        private string description;
        private string descriptionLength;
        private string source;
        private string alias;
        private string left;
        private string top;
        private string width;
        private string height;
        private string from_pane;
        private string to_pane;
        private string affectsFormMode;
        private string invisible;
        private string disabled;
        private string itemType;
        private string linkedObjType;
        private string query;
        private string tabOrder;
        private string refItem;

        /// <summary>
        /// Creates a new containing all Data to replace the original RuleFile
        /// </summary>
        public NewItemDTO()
        {

        }

        /// <summary>
        /// Only sets Code; no row is read until Load is called, as GetAllDTOs does.
        /// </summary>
        public NewItemDTO(string code)
        {
            Code = code;
        }

        // MORE Items in User Table -----------------------
        public static Dictionary<string, NewItemDTO> GetAllDTOs()
        {
            // Reads the codes of rows whose U_DeletedF is not 'Y', with NULL counted as 'N', then
            // calls Load on a new DTO per code. n rows thus cost one query plus n loads. The
            // result is keyed by Code.
            Dictionary<string, NewItemDTO> return_value = new Dictionary<string, NewItemDTO>();
            string query = QueryUtils.FormatQuery(@"SELECT [Code] FROM [@COR_CUSTOM_NEWITEMS] WHERE ISNULL([U_DeletedF], 'N') != 'Y' ORDER BY [U_RuleName]");
            using (System.Data.Common.DbDataReader reader = QueryUtils.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    string code = (string)reader["Code"];
                    NewItemDTO dto = new NewItemDTO();
                    dto.Code = code;
                    dto.Load(); // load the data from db

                    // Dictionary.Add throws if the same code is read twice.
                    return_value.Add(code, dto);
                }
            }

            return return_value;
        }

        public static Dictionary<string, string> GetAllDTONames()
        {
            // Maps rule name to code for non-deleted rows with a non-empty name.
            Dictionary<string, string> return_value = new Dictionary<string, string>();
            string query = QueryUtils.FormatQuery(@"SELECT [Code], ISNULL([U_RuleName],'') AS [RuleName] FROM [@COR_CUSTOM_NEWITEMS] WHERE ISNULL([U_DeletedF], 'N') != 'Y' AND ISNULL([U_RuleName],'') != '' ORDER BY [U_RuleName]");
            using (System.Data.Common.DbDataReader reader = QueryUtils.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    string code = (string)reader["Code"];
                    string ruleName = (string)reader["RuleName"];
                    // When several rows share a name, only the first one read is kept, and ORDER
                    // BY leaves the order among equal names open.
                    if (!return_value.ContainsKey(ruleName))
                        return_value.Add(ruleName, code);
                }
            }

            return return_value;
        }

        #region "Members"

        /// <summary>
        /// Raw stored flag. IsActive reads the same field, so only the exact string "Y" counts as
        /// active, and null or any other value counts as inactive.
        /// </summary>
        [Map]
        private string Active
        {
            get
            {
                return active;
            }
            set
            {
                active = value;
            }
        }

        /// <summary>
        /// Indicates if executing rule is active
        /// </summary>
        public bool IsActive
        {
            get
            {
                return active == "Y";
            }
            set
            {
                // Writes back only "Y" or "N", whatever was stored before.
                active = value ? "Y" : "N";
            }
        }

        #endregion //"Members"

        [Map]
        public string RuleName
        {
            get
            {
                return ruleName;
            }
            set
            {
                ruleName = value;
            }
        }

        [Map]
        public string FormType
        {
            get
            {
                return formType;
            }
            set
            {
                formType = value;
            }
        }

        [Map]
        public string ItemUID
        {
            get
            {
                return itemUID;
            }
            set
            {
                itemUID = value;
            }
        }

        [Map]
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        /// <summary>
        /// Private mapped view of descriptionLength. DescriptionLength below is the public,
        /// unmapped accessor to the same field, so setting either changes both.
        /// </summary>
        [Map]
        private string DescLength
        {
            get
            {
                return descriptionLength;
            }
            set
            {
                descriptionLength = value;
            }
        }

        public string DescriptionLength
        {
            get
            {
                return descriptionLength;
            }
            set
            {
                descriptionLength = value;
            }
        }
        [Map]
        public string Source
        {
            get
            {
                return source;
            }
            set
            {
                source = value;
            }
        }

        [Map]
        public string Alias
        {
            get
            {
                return alias;
            }
            set
            {
                alias = value;
            }
        }

        [Map]
        public string Left
        {
            get
            {
                return left;
            }
            set
            {
                left = value;
            }
        }

        [Map]
        public string Top
        {
            get
            {
                return top;
            }
            set
            {
                top = value;
            }
        }

        [Map]
        public string Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        [Map]
        public string Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }

        [Map]
        public string From_pane
        {
            get
            {
                return from_pane;
            }
            set
            {
                from_pane = value;
            }
        }

        [Map]
        public string To_pane
        {
            get
            {
                return to_pane;
            }
            set
            {
                to_pane = value;
            }
        }

        /// <summary>
        /// Mapped under the name AffFormMode; AffectsFormMode wraps the same field as a bool.
        /// </summary>
        [Map("AffFormMode")]
        private string AffectsFormModeString
        {
            get
            {
                return affectsFormMode;
            }
            set
            {
                affectsFormMode = value;
            }
        }

        /// <summary>
        /// Sets or gets if the rule has effect on the form mode.
        /// </summary>
        public bool AffectsFormMode
        {
            get
            {
                return affectsFormMode == "Y";
            }
            set
            {
                affectsFormMode = value ? "Y" : "N";
            }
        }

        /// <summary>
        /// Raw stored flag. Invisible reads only "Y" as true, so a null field reads as visible.
        /// </summary>
        [Map("Invisible")]
        private string InvisibleString
        {
            get
            {
                return invisible;
            }
            set
            {
                invisible = value;
            }
        }

        /// <summary>
        /// Gets or sets if the item is visible.
        /// <para>
        /// Default for checkbox rules is false
        /// </para>
        /// </summary>
        public bool Invisible
        {
            get
            {
                return (invisible == "Y");
            }
            set
            {
                invisible = value ? "Y" : "N";
            }
        }

        /// <summary>
        /// Raw stored flag. Disabled reads only "Y" as true, so a null field reads as enabled.
        /// </summary>
        [Map("Disabled")]
        private string DisabledString
        {
            get
            {
                return disabled;
            }
            set
            {
                disabled = value;
            }
        }

        /// <summary>
        /// Gets or sets if the item is enabled.
        /// <para>
        /// Default for checkbox rules is false
        /// </para>
        /// </summary>
        public bool Disabled
        {
            get
            {
                return (disabled == "Y");
            }
            set
            {
                disabled = value ? "Y" : "N";
            }
        }

        [Map("ItemType")]
        private string ItemTypeString
        {
            get
            {
                // This prevent parse exceptions
                // For Example, entries with ItemType = null
                if(string.IsNullOrEmpty(itemType))
                {
                    // The getter writes "0" into the field itself, so after the first read the
                    // stored value is no longer empty.
                    itemType = "0";
                }

                return itemType;
            }
            set
            {
                itemType = value;
            }
        }

        public Logic.NewItem.ItemType ItemType
        {
            get
            {
                // This prevent parse exceptions
                // For Example, entries with ItemType = null
                if(string.IsNullOrEmpty(itemType))
                {
                    itemType = "0";
                }

                // A non-numeric stored string still makes int.Parse throw FormatException. A
                // number with no named enum member is cast without error.
                return (Logic.NewItem.ItemType)int.Parse(itemType);
            }
            set
            {
                // Stores the enum's numeric value as a string, so a member with value 3 is kept as
                // "3".
                itemType = ((int)value).ToString();
            }
        }

        [Map]
        public string LinkedObjType
        {
            get
            {
                return linkedObjType;
            }
            set
            {
                linkedObjType = value;
            }
        }

        [Map]
        public string Query
        {
            get
            {
                return query;
            }
            set
            {
                query = value;
            }
        }

        [Map]
        public string TabOrder
        {
            get
            {
                return tabOrder;
            }
            set
            {
                tabOrder = value;
            }
        }

        [Map]
        public string RefItem
        {
            get
            {
                return refItem;
            }
            set
            {
                refItem = value;
            }
        }




    }
}
