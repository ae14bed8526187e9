/*
 * Stores, per user and category key, whether that category is switched on, as rows of the user
 * table COR_SEARCH_USERCS. Every static helper builds a where clause for the current B1 user and
 * reads the matching rows through the DAO of a fresh instance. Each helper holds the shared
 * lockObject while it works, so lookups and updates from different threads run one at a time. A
 * category with no row counts as activated. Activate creates the row on first use and otherwise
 * updates the first matching row before saving.
 */
using System;
using System.Collections.Generic;
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.DI;
using SwissAddonFramework;


namespace GarsaTia.Data
{
    [Tablename("COR_SEARCH_USERCS")]
    [Description("User category settings")]
    class UserCategorySettingsDTO : DTOUserTable
    {
        protected int userId;
        protected string category;
        protected string activated;

        [ToPersist]
        [Size(4)]
        [FieldType(FieldTypes.db_Numeric)]
        [Description("User ID")]
        public int UserId
        {
            get
            {
                return userId;
            }

            set
            {
                userId = value;
            }
        }

        [Description("Key")]
        [Size(64)]
        [ToPersist]
        [FieldType(FieldTypes.db_Alpha)]
        [DefaultValue("")]
        public string Category
        {
            get
            {
                return category;
            }

            set
            {
                category = value;
            }
        }

        /// <summary>
        /// Persisted flag column holding "Y" or "N". It is private so that callers go through
        /// Activated, and the where clauses below refer to it as U_Act.
        /// </summary>
        [DefaultValue("Y")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)]
        [ToPersist]
        [Description("Activated")]
        private string Act
        {
            get
            {
                return activated;
            }

            set
            {
                activated = value;
            }
        }

        /// <summary>
        /// Maps the stored text to a bool. Only exactly "Y" reads as true, so "N", null or any
        /// other value reads as false. Setting the property always writes "Y" or "N".
        /// </summary>
        public bool Activated
        {
            get
            {
                return Act == "Y";
            }
            set
            {
                Act = value ? "Y" : "N";
            }
        }

        /// <summary>
        /// Shared by all three static helpers, so within this process a read in IsActivated cannot
        /// interleave with the read-then-save in Activate.
        /// </summary>
        protected static object lockObject = new object();


        /// <summary>
        /// Returns the category keys the current user has switched off. The query already limits
        /// the rows to U_Act='N' and excludes rows marked deleted, and the Activated check in the
        /// loop applies the same filter again. With no rows the result is an empty list, never
        /// null.
        /// </summary>
        public static List<string> GetDeactivatedCategories()
        {
            lock (lockObject)
            {
                UserCategorySettingsDTO dto = new UserCategorySettingsDTO();
                List<IDTO> dtos = dto.DAO.GetByWhereClause(
                                                "WHERE U_DeletedF<>'Y' AND U_Act='N' AND U_UserId=" + B1Connector.GetB1Connector().UserId);
                if (dtos.Count > 0)
                {
                    List<string> list = new List<string>();
                    foreach (UserCategorySettingsDTO s in dtos) {
                        if (!s.Activated)
                        {
                            list.Add(s.Category);
                        }
                    }
                    return list;
                }
                else
                {
                    return new List<string>();
                }
            }
        }

        /// <summary>
        /// Returns the flag of the first matching non-deleted row for this user and category, and
        /// true when there is no row, so a category stays on until it is turned off. A null
        /// category is searched as the empty string, and each single quote is doubled to stay
        /// inside the SQL literal: O'Neil becomes 'O''Neil'.
        /// </summary>
        public static bool IsActivated(string category)
        {
            lock (lockObject)
            {
                UserCategorySettingsDTO dto = new UserCategorySettingsDTO();
                List<IDTO> dtos = dto.DAO.GetByWhereClause(
                                                "WHERE U_DeletedF<>'Y' AND U_Category='" + (category ?? "").Replace("'", "''") + "'" +
                                                " AND U_UserId=" + B1Connector.GetB1Connector().UserId);
                if (dtos.Count > 0)
                {
                    return ((UserCategorySettingsDTO)dtos[0]).Activated;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Insert-or-update for the current user. It reuses the first matching row if one exists;
        /// otherwise it fills a new DTO with the user id and category. It then sets the flag and
        /// saves. The lock covers both the lookup and the Save, so two concurrent calls in this
        /// process cannot both find no row and each create one.
        /// </summary>
        public static void Activate(string category, bool isActivated)
        {
            lock (lockObject)
            {
                UserCategorySettingsDTO dto = new UserCategorySettingsDTO();
                List<IDTO> dtos = dto.DAO.GetByWhereClause(
                                                "WHERE U_DeletedF<>'Y' AND U_Category='" + (category ?? "").Replace("'", "''") + "'" +
                                                " AND U_UserId=" + B1Connector.GetB1Connector().UserId);
                if (dtos.Count > 0)
                {
                    dto = (UserCategorySettingsDTO)dtos[0];
                }
                else
                {
                    dto = new UserCategorySettingsDTO();
                    dto.UserId = B1Connector.GetB1Connector().UserId;
                    dto.Category = category;
                }
                dto.Activated = isActivated;

                dto.Save();
            }
        }

    }
}
