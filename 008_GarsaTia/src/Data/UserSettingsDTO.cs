using System;
using System.Collections.Generic;
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.DI;

namespace GarsaTia.Data
{
    /// <summary>
    /// user settings
    /// </summary>
    [Tablename("COR_SEARCH_USERSE")]
    [Description("User settings")]
    class UserSettingsDTO : DTOUserTable
    {
        #region Fields

        /// <summary>
        /// Id of the user
        /// </summary>
        protected int userId;

        [Description("User ID")]
        [ToPersist()]
        [FieldType(FieldTypes.db_Numeric)]
        [Size(4)]
        public int UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        /// <summary>
        /// detail key
        /// </summary>
        protected string name;

        /// <summary>
        /// detail key
        /// </summary>
        [ToPersist()]
        [Description("Key")]
        [DefaultValue("")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(64)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }


        /// <summary>
        /// activated flag
        /// </summary>
        protected string act;



        /// <summary>
        /// is activated
        /// </summary>
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)]
        [DefaultValue("Y")]
        [Description("Activated")]
        string Act
        {
            get { return act; }
            set { act = value; }
        }

        /// <summary>
        /// is activated
        /// </summary>
        public bool Activated
        {
            // Act is stored as 'Y' or 'N'. Any other stored value reads as not activated.
            set { Act = value ? "Y" : "N"; }
            get { return Act == "Y"; }
        }
        #endregion Fields

        /// <summary>
        /// Gets the activated settings.
        /// </summary>
        /// <returns></returns>
        public static List<string> GetActivatedSettings()
        {
            // Both the query and the loop require Act = 'Y'. The result holds setting names only
            // and is empty when the user has none.
            UserSettingsDTO o = new UserSettingsDTO();
            var res = o.DAO.GetByWhereClause("WHERE U_DeletedF<>'Y' AND U_Act='Y' AND U_UserId=" + SwissAddonFramework.B1Connector.GetB1Connector().UserId);

            if (res.Count > 0)
            {
                List<string> l = new List<string>();

                foreach (UserSettingsDTO ro in res)
                {
                    if (ro.Activated)
                        l.Add(ro.Name);
                }

                return l;
            }

            // return
            return new List<string>();
        }

        /// <summary>
        /// Determines whether the specified name is activated.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>
        ///   <c>true</c> if the specified name is activated; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsActivated(string name)
        {
            // get user settings
            UserSettingsDTO o = new UserSettingsDTO();
            // Single quotes in the name are doubled so it stays one SQL string literal. A null
            // name searches for an empty name. The first matching row decides.
            var res = o.DAO.GetByWhereClause("WHERE U_DeletedF<>'Y' AND U_Name='" + (name ?? "").Replace("'", "''") + "' AND U_UserId=" + SwissAddonFramework.B1Connector.GetB1Connector().UserId);
            if (res.Count > 0)
                return ((UserSettingsDTO)res[0]).Activated;

            // everything except maps is activated by default
            if (name != "widget_map")
            {
                // With no stored row, every setting except "widget_map" is saved as activated for
                // this user, so the default is written once and found by later calls. "widget_map"
                // stays off, and nothing is saved for it.
                o = new UserSettingsDTO();
                o.UserId = SwissAddonFramework.B1Connector.GetB1Connector().UserId;
                o.Name = name;
                o.Activated = true;
                o.Save();

                // return
                return o.Activated;
            }

            // return
            return false;
        }

        /// <summary>
        /// Activates the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="isActivated">if set to <c>true</c> [is activated].</param>
        public static void Activate(string name, bool isActivated)
        {
            // save user selection
            UserSettingsDTO o = new UserSettingsDTO();
            // Updates the user's existing row for this name or creates one, so each call saves
            // exactly one row.
            var res = o.DAO.GetByWhereClause("WHERE U_DeletedF<>'Y' AND U_Name='" + (name ?? "").Replace("'", "''") + "' AND U_UserId=" + SwissAddonFramework.B1Connector.GetB1Connector().UserId);

            if (res.Count > 0)
                o = (UserSettingsDTO)res[0];
            else
            {
                o = new UserSettingsDTO();
                o.UserId = SwissAddonFramework.B1Connector.GetB1Connector().UserId;
                o.Name = name;
            }

            o.Activated = isActivated;
            o.Save();
        }
    }
}
