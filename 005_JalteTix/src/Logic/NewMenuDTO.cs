/*
 * Holds one custom menu entry from the [@COR_CUSTOM_NEWMENU] table and offers two static lookups
 * over that table. The mapped properties keep raw strings, while IsActive, MenuType and
 * FunctionType convert those strings to a bool or an enum on every read and write. GetDTOs builds
 * one fully loaded object per non-deleted row by setting Code and then calling Load.
 * GetNewMenuNames returns only a name-to-code map for rows that have a menu name.
 */
using System.Collections.Generic;
using System.Data.Common;
using JalteTix.Logic.DTO;
using SwissAddonFramework;
using SwissAddonFramework.DI;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Components;

namespace JalteTix.Logic
{
    class NewMenuDTO : ACustomizeDTO<Data.NewMenuDTO>
    {
        /// <summary>
        /// Creates an empty entry; GetDTOs sets Code on it and then calls Load.
        /// </summary>
        public NewMenuDTO() { }

        /// <summary>
        /// Sets only the key; the other properties stay null until something loads or assigns them.
        /// </summary>
        public NewMenuDTO(string code)
        {
            this.Code = code;
        }

        /// <summary>
        /// Raw active flag as stored, expected to be "Y" or "N".
        /// </summary>
        private string active;

        [Map]
        private string Active
        {
            get { return this.active; }
            set { this.active = value; }
        }

        /// <summary>
        /// Only the exact text "Y" reads as true; null, "N" or any other value reads as false.
        /// Setting always writes "Y" or "N".
        /// </summary>
        public bool IsActive
        {
            get { return "Y" == this.active ? true : false; }
            set { this.active = value ? "Y" : "N"; }
        }

        private string description;
        [Map]
        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        private string menuName;
        [Map]
        public string MenuName
        {
            get { return this.menuName; }
            set { this.menuName = value; }
        }

        private string menuUID;
        [Map]
        public string MenuUID
        {
            get { return this.menuUID; }
            set { this.menuUID = value; }
        }

        private string parent;
        [Map]
        public string Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }

        private string picturePath;
        [Map]
        public string PicturePath
        {
            get { return this.picturePath; }
            set { this.picturePath = value; }
        }

        /// <summary>
        /// Raw menu type as text; the typed MenuType property below reads and writes it.
        /// </summary>
        private string menuType;
        [Map("MenuType")]
        private string MenuTypeString
        {
            get { return this.menuType; }
            set { this.menuType = value; }
        }

        /// <summary>
        /// The enum is stored as its integer in text, so "2" reads as the member with value 2. Null
        /// or empty reads as mt_STRING, and non-numeric text makes int.Parse throw.
        /// </summary>
        public MenuItem.MenuType MenuType
        {
            get
            {
                if (string.IsNullOrEmpty(this.menuType))
                {
                    return MenuItem.MenuType.mt_STRING;
                }
                else
                {
                    return (MenuItem.MenuType)int.Parse(this.menuType);
                }
            }
            // Writes the integer value, not the member name, so the getter can parse it back.
            set { this.menuType = ((int)value).ToString(); }
        }

        private string functionTye;
        [Map("FunctionType")]
        private string FunctionTypeString
        {
            get { return this.functionTye; }
            set { this.functionTye = value; }
        }

        /// <summary>
        /// Same text-to-enum scheme as MenuType. Null or empty reads as SHELL, and non-numeric text
        /// throws.
        /// </summary>
        public FunctionButton.FunctionType FunctionType
        {
            get
            {
                if (string.IsNullOrEmpty(this.functionTye))
                {
                    return FunctionButton.FunctionType.SHELL;
                }
                else
                {
                    return (FunctionButton.FunctionType)(int.Parse(this.functionTye));
                }
            }
            set { this.functionTye = ((int)value).ToString(); }
        }

        private string function;

        [Map]
        public string Function
        {
            get { return this.function; }
            set { this.function = value; }
        }

        private string position;
        [Map]
        public string Position
        {
            get { return this.position; }
            set { this.position = value; }
        }

        [Map]
        public string Dependency { get; set; }

        [Map]
        public string RuleId { get; set; }

        /// <summary>
        /// Returns every non-deleted entry keyed by Code, with each one loaded on its own after the
        /// code list is read.
        /// </summary>
        public static Dictionary<string, NewMenuDTO> GetDTOs()
        {
            Dictionary<string, NewMenuDTO> list = new Dictionary<string, NewMenuDTO>();

            // A NULL deleted flag counts as 'N', so only rows explicitly flagged 'Y' are skipped.
            string query = QueryUtils.FormatQuery("SELECT [Code] FROM [@COR_CUSTOM_NEWMENU] WHERE ISNULL([U_DeletedF], 'N') != 'Y' ORDER BY [U_Description]");

            using (DbDataReader reader = QueryUtils.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    string code = (string)reader["Code"];

                    NewMenuDTO dto = new NewMenuDTO();
                    dto.Code = code;
                    // Load fills the rest of the mapped properties for this Code, which means one
                    // extra read per row.
                    dto.Load();
                    // Add throws if the same code is returned twice.
                    list.Add(code, dto);
                }
            }

            return list;
        }

        /// <summary>
        /// Maps menu name to code for non-deleted rows whose menu name is neither NULL nor empty.
        /// </summary>
        public static Dictionary<string, string> GetNewMenuNames()
        {
            Dictionary<string, string> list = new Dictionary<string, string>();

            string query = QueryUtils.FormatQuery("SELECT [Code], ISNULL([U_MenuName],'') AS [RuleName] FROM [@COR_CUSTOM_NEWMENU] WHERE ISNULL([U_DeletedF], 'N') != 'Y' AND ISNULL([U_MenuName],'') != '' ORDER BY [U_MenuName]");

            using (DbDataReader reader = QueryUtils.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    string code = (string)reader["Code"];
                    string name = (string)reader["RuleName"];
                    
                    // Names are the keys, so when rows share a name only the first one in name
                    // order is kept. For example, of two rows named "Tools", the code read first
                    // stays.
                    if (!list.ContainsKey(name)) 
                    {
                        list.Add(name, code);
                    }
                }
            }

            return list;
        }
    }
}
