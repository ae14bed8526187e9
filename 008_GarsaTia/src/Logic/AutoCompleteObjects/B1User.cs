/*
 * Autocomplete source for users. UpdateCache reads every row of OUSR, left-joined to OHEM for an
 * optional empID. It then clears the cache shared by this type and refills it with B1UserCacheItem
 * entries. CreateNewFromCache turns those entries back into B1User objects, and LoadFromDb fills
 * one instance from the same columns by its Key. Database errors are logged through Debug and not
 * rethrown.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using System.Windows.Controls;

namespace GarsaTia.Logic.AutoCompleteObjects
{
    class B1User: AutoCompleteObject
    {
        /// <summary>
        /// Cache entry that carries the user's code, name, e-mail and employee id next to the base
        /// fields, so CreateNewFromCache can rebuild a full B1User without a query.
        /// </summary>
        public class B1UserCacheItem : CacheItem
        {
            public string UserId { get { return Key; } }
            public string UserCode;
            public string UserName;
            public string EMail;
            public string EmpId;

            public override CacheItem Copy()
            {
                return new B1UserCacheItem
                {
                    Key = this.Key,
                    Description = this.Description,
                    KeyWords = this.KeyWords,
                    UserCode = UserCode,
                    UserName = UserName,
                    EMail = EMail,
                    EmpId = EmpId
                };
            }
        }

        public string UserId { get { return Key; } }
        public string UserCode { get; set; }
        public string UserName { get; set; }
        public string EMail { get; set; }
        public string EmpId { get; set; }

        public override void UpdateCache()
        {
            try
            {
                SqlCommand cmd = new SqlCommand();

                // ISNULL turns missing names and e-mails into empty strings, so the GetString
                // calls below get a value. empID stays NULL for users without an OHEM row because
                // of the LEFT JOIN.
                cmd.CommandText = @"SELECT T0.USERID, T0.USER_CODE, ISNULL(T0.U_NAME,'') AS 'U_NAME', ISNULL(T0.E_Mail, '') AS 'E_Mail', T1.empID
                                    FROM OUSR T0
                                    LEFT JOIN OHEM T1 ON T0.USERID = T1.userId";

                CacheManager cache = CacheManager.GetInstance(GetObjectType());
                // Cleared before reading. If the query throws, the exception is logged and the
                // cache keeps only the rows added up to that point.
                cache.Clear();
                using (SqlDataReader rs = B1Connector.GetB1Connector().ExecuteQuery(cmd))
                {
                    while (rs.Read())
                    {
                        string keyWords = "";
                        object[] values = new object[rs.FieldCount];
                        rs.GetValues(values);

                        // Keywords are columns 1 to 4 joined by spaces, leaving out the numeric
                        // USERID. A row (5, "mgr", "Main", "", 12) gives " mgr Main  12", trimmed
                        // to "mgr Main  12". A NULL empID adds only a trailing space, which Trim
                        // removes.
                        for (int i = 1; i < values.Length; i++)
                        {
                            keyWords += " " + values[i].ToString();
                        }

                        var ci = new B1UserCacheItem
                        {
                            Key = Convert.ToString(rs.GetInt32(0)),     //UserId
                            Description = Convert.ToString(values[2]),  //UserName
                            KeyWords = keyWords.Trim(),
                            UserCode = rs.GetString(1),
                            UserName = rs.GetString(2),
                            EMail = Convert.ToString(values[3]),
                            EmpId = (rs.IsDBNull(4) == true) ? "" : Convert.ToString(rs.GetInt32(4))
                        };

                        cache.Add(ci);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }
        }

        public override AutoCompleteObject CreateNewFromCache(CacheItem ci)
        {
            // Any other CacheItem yields a B1User with only Key and Description, and empty strings
            // for the user fields.
            if (ci as B1UserCacheItem != null)
            {
                B1UserCacheItem item = (B1UserCacheItem)ci;
                return new B1User()
                {
                    Key = item.Key,
                    Description = item.Description,
                    UserCode = item.UserCode,
                    UserName = item.UserName,
                    EMail = item.EMail,
                    EmpId = item.EmpId
                };
            }
            else
            {
                return new B1User()
                {
                    Key = ci.Key,
                    Description = ci.Description,
                    UserCode = "",
                    UserName = "",
                    EMail = "",
                    EmpId = ""
                };
            }
        }

        
        public override Type GetObjectType()
        {
            // Uses the runtime type, which is the key of the shared cache in UpdateCache and
            // GetObjects.
            return this.GetType();
        }

        public override bool KeyCanBeUsedForAutocomplete
        {
            get { return false; }
        }

        /// <summary>
        /// Needs Key set to a USERID. Returns true after filling the fields from the matching row,
        /// and false when no row matches or the query throws.
        /// </summary>
        public bool LoadFromDb()
        {
            try
            {
                SqlCommand cmd = new SqlCommand();

                cmd.CommandText = @"SELECT T0.USERID, T0.USER_CODE, ISNULL(T0.U_NAME,'') AS 'U_NAME', ISNULL(T0.E_Mail, '') AS 'E_Mail', T1.empID
                                FROM OUSR T0
                                LEFT JOIN OHEM T1 ON T0.USERID = T1.userId
                                WHERE T0.USERID = @prm ";

                cmd.Parameters.AddWithValue("@prm", Key);

                using (SqlDataReader rs = B1Connector.GetB1Connector().ExecuteQuery(cmd))
                {
                    if (!rs.HasRows)
                    {
                        return false;
                    }
                    
                    rs.Read();
                    Description = rs.GetString(2);

                    UserCode = rs.GetString(1);
                    UserName = rs.GetString(2);
                    // Column 3 goes through ISNULL, so GetString gets a string even for users
                    // without an e-mail.
                    EMail = rs.GetString(3);
                    EmpId = (rs.IsDBNull(4) == true)? "" : Convert.ToString(rs.GetInt32(4));
                }
                
                return true;
            }
            catch(Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                return false;
            }
        }

    }
}
