using System;
using System.Collections.Generic;
using JalteTix.Logic.DTO;
using SwissAddonFramework.DI;
using System.Data.Common;

namespace JalteTix.Logic
{
    /// <summary>
    /// Transfer Object of the database table: "@COR_CUSTOM_PLACE"
    /// </summary>
    class PlacementDTO : ACustomizeDTO<Data.PlacementDTO>
    {
        #region properties
        private string active;
        private string ruleName;
        private string udf;
        private string formType;
        private string itemUID;
        private string left;
        private string top;
        private string width;
        private string height;
        private string from_pane;
        private string to_pane;
        private string invisible;
        private string disabled;
        private string codeXML;
        private string tabOrder;
        private string refItem;
        private string ingoreDisabled;
        private string ingoreInvisible;
        private int fontSize;
        private string fontStyle;
        #endregion

        #region methods
        /// <summary>
        /// Used by GetPlacements, which sets Code and then calls Load.
        /// </summary>
        public PlacementDTO()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlacementDTO"/> class.
        /// </summary>
        /// <param name="code">The code.</param>
        public PlacementDTO(string code)
        {
            this.Code = code;
        }

        /// <summary>
        /// Gets all placements in a Dictionary. (Code, Placemenet)
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, PlacementDTO> GetPlacements()
        {
            Dictionary<string, PlacementDTO> placements = new Dictionary<string, PlacementDTO>();


            // Rows flagged as deleted are skipped, and a NULL flag counts as not deleted.
            String query = QueryUtils.FormatQuery("SELECT [Code] FROM [@COR_CUSTOM_PLACE] WHERE ISNULL([U_DeletedF], 'N') != 'Y' ORDER BY [U_RuleName]");

            using (DbDataReader reader = QueryUtils.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    // Each placement is read again by its own Load call after its Code is fetched.
                    string code = (string)reader["Code"];
                    PlacementDTO pDTO = new PlacementDTO();
                    pDTO.Code = code;
                    pDTO.Load();
                    placements.Add(code, pDTO);
                }
            }
            return placements;
        }

        /// <summary>
        /// Returns all Names of PlacementRules in a Dictionary. (RuleName, Code)
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetPlacementNames()
        {
            Dictionary<string, string> placements = new Dictionary<string, string>();

            // Rules with a NULL or empty name are left out. ISNULL also keeps the string cast
            // below from meeting DBNull.
            String query = QueryUtils.FormatQuery("SELECT [Code], ISNULL([U_RuleName],'') AS [RuleName] FROM [@COR_CUSTOM_PLACE] WHERE ISNULL([U_DeletedF], 'N') != 'Y' AND ISNULL([U_RuleName],'') != ''");
            using (DbDataReader reader = QueryUtils.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    string code = (string)reader["Code"];
                    string ruleName = (string)reader["RuleName"];

                    // When several rules share a name, the first row read wins. The query has no
                    // ORDER BY, so which code that is depends on the database.
                    if (!placements.ContainsKey(ruleName))
                    {
                        placements.Add(ruleName, code);
                    }
                }
            }
            return placements;
        }

        /// <summary>
        /// [ENG] Gets or sets the active. « NOT LISTED «
        /// [DE] Gibt an ob die Platzierung angezeigt wird.
        /// </summary>
        /// <value>The active.</value>
        [Map]
        private string Active
        {
            // The mapped column holds the raw flag text, and callers use IsActive instead.
            get { return active; }
            set { active = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        /// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
        public bool IsActive
        {
            get
            {
                // Only "Y" reads as true; "N", null and any other text read as false. The setter
                // writes only "Y" or "N". The same rule holds for UDF, Invisible, Disabled,
                // CodeXML and both ignore flags.
                if (active == "Y")
                    return true;

                return false;
            }
            set
            {
                if (value)
                    active = "Y";
                else
                    active = "N";
            }
        }


        /// <summary>
        /// [ENG] Gets or sets the name of the rule.
        /// [DE] Gibt den Namen der Platzierungsregel an.
        /// </summary>
        /// <value>The name of the rule.</value>
        [Map]
        public string RuleName
        {
            get { return ruleName; }
            set { ruleName = value; }
        }

        /// <summary>
        /// [ENG] Gets or sets the UDF string.
        /// [DE] Gibt an, ob die Platzierungsregel ein UDF sein soll.
        /// </summary>
        /// <value>The UDF string.</value>
        [Map("UDF")]
        private string UDFString
        {
            get { return udf; }
            set { udf = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [UDF].
        /// </summary>
        /// <value><c>true</c> if [UDF]; otherwise, <c>false</c>.</value>
        public bool UDF
        {
            get
            {
                if (udf == "Y")
                    return true;

                return false;
            }
            set
            {
                if (value)
                    udf = "Y";
                else
                    udf = "N";
            }
        }


        /// <summary>
        /// [ENG] Gets or sets the type of the form.
        /// [DE] Gibt den Formulartyp an auf das die Regel angewendet wird.
        /// </summary>
        /// <value>The type of the form.</value>
        [Map]
        public string FormType
        {
            get { return formType; }
            set { formType = value; }
        }

        /// <summary>
        /// [ENG] Gets or sets the item UID.
        /// [DE] Gibt die UID des Itemns an das Customised werden soll.
        /// </summary>
        /// <value>The item UID.</value>
        [Map]
        public string ItemUID
        {
            get { return itemUID; }
            set { itemUID = value; }
        }

        /// <summary>
        /// [ENG] Gets or sets the left.
        /// [DE] Die Entfernung vom Linken.
        /// </summary>
        /// <value>The left.</value>
        [Map]
        public string Left
        {
            // Left, Top, Width, Height, the panes and the tab order are kept as text and are not
            // parsed here.
            get { return left; }
            set { left = value; }
        }

        /// <summary>
        /// [ENG] Gets or sets the top.
        /// [DE] Die Entfernung vom Oberen Rad.
        /// </summary>
        /// <value>The top.</value>
        [Map]
        public string Top
        {
            get { return top; }
            set { top = value; }
        }

        /// <summary>
        /// [ENG] Gets or sets the width.
        /// [DE] Die Breite.
        /// </summary>
        /// <value>The width.</value>
        [Map]
        public string Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>
        /// [ENG] Gets or sets the height.
        /// [DE] Die Höhe.
        /// </summary>
        /// <value>The height.</value>
        [Map]
        public string Height
        {
            get { return height; }
            set { height = value; }
        }

        /// <summary>
        /// [ENG] Gets or sets from_pane. « NOT LISTED «
        /// [DE] Die Pane in welcher Itemns von anderen platziert werden.
        /// </summary>
        /// <value>From_pane.</value>
        [Map]
        public string From_pane
        {
            get { return from_pane; }
            set { from_pane = value; }
        }

        /// <summary>
        /// [ENG] Gets or sets to_pane. « NOT LISTED «
        /// [DE] Die Pane in welcher Itemns von anderen platziert werden.
        /// </summary>
        /// <value>To_pane.</value>
        [Map]
        public string To_pane
        {
            get { return to_pane; }
            set { to_pane = value; }
        }

        /// <summary>
        /// [ENG] Gets or sets the invisible string.
        /// [DE] Gibt an ob die Platzierung den Visible Status verändern soll.
        /// </summary>
        /// <value>The invisible string.</value>
        [Map("Invisible")]
        private string InvisibleString
        {
            get { return invisible; }
            set { invisible = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PlacementDTO"/> is invisible.
        /// </summary>
        /// <value><c>true</c> if invisible; otherwise, <c>false</c>.</value>
        public bool Invisible
        {
            get
            {
                if (invisible == "Y")
                    return true;

                return false;
            }
            set
            {
                if (value)
                    invisible = "Y";
                else
                    invisible = "N";
                // Setting Invisible through this property also clears IgnoreInvisible, so set
                // IgnoreInvisible afterwards if both are wanted. Assigning the mapped
                // InvisibleString does not clear it.
                IgnoreInvisible = false;
            }
        }

        /// <summary>
        /// [ENG] Gets or sets the disabled string.
        /// [DE] Gibt an ob die Platzierung den Diabled Status verändern soll.
        /// </summary>
        /// <value>The disabled string.</value>
        [Map("Disabled")]
        private string DisabledString
        {
            get { return disabled; }
            set { disabled = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PlacementDTO"/> is disabled.
        /// </summary>
        /// <value><c>true</c> if disabled; otherwise, <c>false</c>.</value>
        public bool Disabled
        {
            get
            {
                if (disabled == "Y")
                    return true;

                return false;
            }
            set
            {
                if (value)
                    disabled = "Y";
                else
                    disabled = "N";
                // Setting Disabled through this property also clears IgnoreDisable, so set
                // IgnoreDisable afterwards if both are wanted. Assigning DisabledString does not
                // clear it.
                IgnoreDisable = false;
            }
        }

        /// <summary>
        /// [ENG] Gets or sets the code XML string.
        /// [DE] Gibt an ob die Platzierungsregel ein C# oder VB.NET Script enthält.
        /// </summary>
        /// <value>The code XML string.</value>
        [Map("CodeXML")]
        private string CodeXMLString
        {
            get { return codeXML; }
            set { codeXML = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is a code rule.
        /// </summary>
        /// <value><c>true</c> if [code XML]; otherwise, <c>false</c>.</value>
        public bool CodeXML
        {
            get
            {
                if (codeXML == "Y")
                    return true;

                return false;
            }
            set
            {
                if (value)
                    codeXML = "Y";
                else
                    codeXML = "N";
            }
        }

        /// <summary>
        /// [ENG] Gets or sets the tab order.
        /// [DE] Gibt die TabOrder des Items an.
        /// </summary>
        /// <value>The tab order.</value>
        [Map]
        public string TabOrder
        {
            get { return tabOrder; }
            set { tabOrder = value; }
        }

        /// <summary>
        /// [ENG] Gets or sets the ref item.
        /// [DE] Gibt ein ReferenzItem für das Platzierungs Item an.
        /// </summary>
        /// <value>The ref item.</value>
        [Map]
        public string RefItem
        {
            get { return refItem; }
            set { refItem = value; }
        }

        /// <summary>
        /// [ENG] Gets or sets the ignore disabled string.
        /// [DE] Gibt an ob das Diabled-Attribut bei der Platzierung ignoriert werden soll.
        /// </summary>
        /// <value>The ignore disabled string.</value>
        [Map("IgnDis")]
        private string IgnoreDisabledString
        {
            get { return ingoreDisabled; }
            set { ingoreDisabled = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [ignore disable].
        /// </summary>
        /// <value><c>true</c> if [ignore disable]; otherwise, <c>false</c>.</value>
        public bool IgnoreDisable
        {
            get
            {
                if (ingoreDisabled == "Y")
                    return true;

                return false;
            }
            set
            {
                if (value)
                    ingoreDisabled = "Y";
                else
                    ingoreDisabled = "N";
            }
        }

        /// <summary>
        /// [ENG] Gets or sets the ignore invisible.
        /// [DE] Gibt an ob das Invisible-Attribut bei der Platzierung ignoriert werden soll.
        /// </summary>
        /// <value>The ignore invisible string.</value>
        [Map("IgnInv")]
        private string IngoreInvisibleString
        {
            get { return ingoreInvisible; }
            set { ingoreInvisible = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [ignore invisible].
        /// </summary>
        /// <value><c>true</c> if [ignore invisible]; otherwise, <c>false</c>.</value>
        public bool IgnoreInvisible
        {
            get
            {
                if (ingoreInvisible == "Y")
                    return true;

                return false;
            }
            set
            {
                if (value)
                    ingoreInvisible = "Y";
                else
                    ingoreInvisible = "N";
            }
        }

        /// <summary>
        /// [ENG] Gets or sets the size of the font.
        /// [DE] Hier kann die Schriftgröße angepasst werden.
        /// </summary>
        /// <value>The size of the font.</value>
        [Map]
        public int FontSize
        {
            // Mapped as an int, unlike the position and size fields, which stay strings.
            get { return fontSize; }
            set { fontSize = value; }
        }

        /// <summary>
        /// [ENG] Gets or sets the font style.
        /// [DE] Hier kann der Schriftstil angepasst werden.
        /// </summary>
        /// <value>The font style.</value>
        [Map]
        public string FontStyle
        {
            get { return fontStyle; }
            set { fontStyle = value; }
        }

        /// <summary>
        /// Gets or sets the font style SAP.
        /// </summary>
        /// <value>The font style SAP.</value>
        public SwissAddonFramework.UI.Components.Item.FontStyles FontStyleSAP
        {
            get
            {
                // int.Parse throws if FontStyle is null, empty or not a whole number, so read this
                // only when a numeric style is stored.
                return (SwissAddonFramework.UI.Components.Item.FontStyles)int.Parse(fontStyle);
            }
            set
            {
                // Stores the enum's numeric value as text; a member whose value is 3 is stored as
                // "3".
                fontStyle = ((int)value).ToString();
            }
        }
        #endregion
    }
}
