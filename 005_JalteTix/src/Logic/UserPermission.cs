using System;
using System.Collections.Generic;
using SwissAddonFramework;
using SAPbobsCOM;
using SwissAddonFramework.Utils;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;

namespace JalteTix.Logic
{
    class UserPermission
    {
        /// <summary>
        /// True for superusers. Otherwise true only if USR3 holds a Full ('F') right on
        /// EVVILIX_FORMS for the current user. Any error is logged and yields false.
        /// </summary>
        public static bool CurrentUserHasFullCustomizeFormsPermission
        {
            get
            {
                bool hasPermission = false;

                try
                {
                    if (ModuleUtils.IsCurrentUserSuperUser())
                        hasPermission = true;
                    else
                    {
                        string query = QueryUtils.FormatQuery(String.Format(@"
                    SELECT COUNT(*)
                    FROM [USR3]
                    WHERE [UserLink] = {0}
                    AND [PermId] = 'EVVILIX_FORMS'
                    AND [Permission] = 'F'", B1Connector.GetB1Connector().UserId));
                        int count = Convert.ToInt32(QueryUtils.ExecuteScalar(query));
                        hasPermission = count > 0;
                    }
                }
                catch (Exception e)
                {
                    ModuleUtils.Log(e);
                }

                return hasPermission;
            }
        }

        /// <summary>
        /// Create the users permission "EVVILIX".
        /// </summary>
        public static void SetUserPermission()
        {
            try
            {
                // Form types to register under the EVVILIX_FORMS node. UpdateGroupPermissions
                // removes the entries it already finds from this list.
                List<string> zenteRelMenus = new List<string>();
                zenteRelMenus.Add("COR_CUSTOM_FO");
                zenteRelMenus.Add("COR_CUSTOM_PL");
                zenteRelMenus.Add("COR_CUSTOM_FB");
                zenteRelMenus.Add("COR_CUSTOM_NI");
                zenteRelMenus.Add("COR_CUSTOM_NM");
                zenteRelMenus.Add("COR_CUSTOM_EC");
                zenteRelMenus.Add("COR_CUSTOM_EX");
                zenteRelMenus.Add("COR_CUSTOM_IM");
                zenteRelMenus.Add("COR_CUSTOM_IX");
                zenteRelMenus.Add("COR_CUSTOM_EFRULE");
                zenteRelMenus.Add("COR_CUSTOM_RFRULE");
                zenteRelMenus.Add("RENROLOR_UDT_CONFIG");

                // Add searches
                zenteRelMenus.Add("COR_CUSTOM_SEARCH");

                // Add grid configuration
                zenteRelMenus.Add("COR_CUSTOM_GRID");

                // Add master data management
                zenteRelMenus.Add("COR_CUSTOM_MDM");

                UserPermissionTree oPermission = (UserPermissionTree)B1Connector.GetB1Connector()
                    .Company.GetBusinessObject(BoObjectTypes.oUserPermissionTree);
                if (oPermission.GetByKey("EVVILIX"))
                {
                    // The old layout is recognised by more than one form line and a filled form
                    // type on the current line. In that case the tree is removed and the code
                    // falls through to create it anew.
                    if (oPermission.UserPermissionForms.Count > 1 &&
                        !String.IsNullOrEmpty(oPermission.UserPermissionForms.FormType))
                    {
                        // The permission was defined in the old style with each form as a separate line
                        // Remove the old stuff first - otherwise we will later have problems, when opening the form and clicking OK
                        if (oPermission.Remove() != 0)
                        {
                            WriteDebugInformation("Could not remove old customize permission: " + B1Connector.GetB1Connector().Company.GetLastErrorDescription());
                            return;
                        }
                    }
                    else
                    {
                        // Otherwise simply update the permission
                        if (UpdateFormsPermissions(zenteRelMenus, oPermission))
                        {
                            if (oPermission.Update() != 0)
                            {
                                WriteDebugInformation("Could not update customize permission: " + B1Connector.GetB1Connector().Company.GetLastErrorDescription());
                            }
                        }

                        return;
                    }
                }

                // zenteRel permissions not set
                oPermission = (UserPermissionTree)B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oUserPermissionTree);
                StatusBar.WriteWarning(LanguageManager.T("EVVILIX", "zenterel customize: creating userpermissions..."));
                oPermission.Name = "zenterel customize";
                oPermission.PermissionID = "EVVILIX";
                oPermission.Options = BoUPTOptions.bou_FullReadNone;

                if (oPermission.Add() != 0)
                {
                    WriteDebugInformation("Could not add new customize permission: " + B1Connector.GetB1Connector().Company.GetLastErrorDescription());
                    return;
                }

                // The new parent is reloaded by key; the forms node is then created under it and
                // every user receives a right on it.
                if (oPermission.GetByKey("EVVILIX"))
                {
                    UpdateFormsPermissions(zenteRelMenus, oPermission);
                    if (oPermission.Update() != 0)
                        WriteDebugInformation("Could not update new customize permission: " + B1Connector.GetB1Connector().Company.GetLastErrorDescription());
                }
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }

        private static bool UpdateFormsPermissions(List<string> permissionList, UserPermissionTree oPermission)
        {
            // The parameter is reassigned to a new object loaded for EVVILIX_FORMS. The caller's
            // EVVILIX object is not changed here.
            oPermission = (UserPermissionTree)B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oUserPermissionTree);
            if (!oPermission.GetByKey("EVVILIX_FORMS"))
            {
                oPermission.ParentID = "EVVILIX";
                oPermission.PermissionID = "EVVILIX_FORMS";
                oPermission.Name = "zenterel customize windows";
                oPermission.Options = BoUPTOptions.bou_FullReadNone;

                UpdateGroupPermissions(permissionList, oPermission);

                if (oPermission.Add() != 0)
                {
                    WriteDebugInformation("Could not create permission for forms: " + B1Connector.GetB1Connector().Company.GetLastErrorDescription());
                    return false;
                }

                // Additionally change all current user permissions for zenteRelCustomize to FullPermission
                List<int> ids = GetAllUserIds();
                // This runs only when the forms node is first created. Each user gets a right on
                // it derived from their EVVILIX right.
                foreach (int userId in ids)
                {
                    Users oUser = (Users) B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oUsers);
                    oUser.GetByKey(userId);
                    string userCode = oUser.UserName;

                    BoPermission originalPermission = BoPermission.boper_Full;
                    // Elements start by 0; GetByKey leaves line 0 current
                    int permissionLineIndex = 0;
                    // Walks forward to a line with an empty PermissionID, adding a line when the
                    // end is reached. That line receives the new entry.
                    while (!String.IsNullOrEmpty(oUser.UserPermission.PermissionID))
                    {
                        // Store the original permisson, because if we usurp the parent permissons later, the user might have denied permissions for lower levels
                        if (oUser.UserPermission.PermissionID == "EVVILIX")
                        {
                            originalPermission = oUser.UserPermission.Permission;
                        }

                        if (++permissionLineIndex == oUser.UserPermission.Count)
                        {
                            oUser.UserPermission.Add();
                        }
                        oUser.UserPermission.SetCurrentLine(permissionLineIndex);
                    }

                    oUser.UserPermission.PermissionID = oPermission.PermissionID;
                    // A user whose EVVILIX right is None gets None on the forms node. Everyone
                    // else, Read included, gets Full.
                    oUser.UserPermission.Permission =
                        originalPermission == BoPermission.boper_None
                            ? BoPermission.boper_None
                            : BoPermission.boper_Full;
                    oUser.Update();
                }
            }
            else
            {
                UpdateGroupPermissions(permissionList, oPermission);
                if (oPermission.Update() != 0)
                {
                    WriteDebugInformation("Could not update permission for forms: " + B1Connector.GetB1Connector().Company.GetLastErrorDescription());
                    return false;
                }
            }

            // False only when adding or updating the forms node failed.
            return true;
        }

        private static List<int> GetAllUserIds()
        {
            // Every row of OUSR, with no filter.
            List<int> list = new List<int>();
            string query = QueryUtils.FormatQuery(@"SELECT [USERID] FROM [OUSR]");
            using (var sr = QueryUtils.ExecuteReader(query))
            {
                while (sr.Read())
                {
                    list.Add(Convert.ToInt32(sr["USERID"]));
                }
            }
            return list;
        }

        /// <summary>
        /// Iterate all forms and add them to the permission
        /// </summary>
        private static void UpdateGroupPermissions(List<string> permissionList, UserPermissionTree oPermission)
        {
            // Skips form types already present and appends the rest. When no line matched,
            // isNewLine stays false and the first id goes into the current line instead of an
            // added one. On a new tree that is its single empty line.
            bool isNewLine = false;

            for (int i = 0; i < oPermission.UserPermissionForms.Count; i++)
            {
                oPermission.UserPermissionForms.SetCurrentLine(i);
                if (permissionList.Contains(oPermission.UserPermissionForms.FormType))
                {
                    permissionList.Remove(oPermission.UserPermissionForms.FormType);
                    isNewLine = true;
                }
            }

            foreach (string id in permissionList)
            {
                if (isNewLine)
                    oPermission.UserPermissionForms.Add();

                oPermission.UserPermissionForms.FormType = id;
                isNewLine = true;
            }
        }

        private static void WriteDebugInformation(string info)
        {
            // Goes both to the debug log and to the status bar.
            Debug.WriteMessage(info, Debug.DebugLevel.DEBUG);
            StatusBar.WriteWarning(info);
        }

        /// <summary>
        /// Create the users permissions "EVVILIX_GRPXXX" to distinguish the groups.
        /// </summary>
        public static void SetAdditionalUserPermission()
        {
            try
            {
                // Creates EVVILIX_GRP1 up to EVVILIX_GRP{PERMISSIONCOUNT} under EVVILIX.
                // Existing groups are left alone, and a failed add is reported without stopping
                // the loop.
                for (int i = 1; i <= Constants.PERMISSIONCOUNT; i++)
                {
                    // Do nothing if zenteRel customize permissions already exist
                    UserPermissionTree oPermission = (UserPermissionTree)B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oUserPermissionTree);
                    if (!oPermission.GetByKey("EVVILIX_GRP" + i))
                    {
                        StatusBar.WriteWarning(LanguageManager.T("EVVILIX", "zenterel customize: creating UserGroupPermissions..."));

                        oPermission.ParentID = "EVVILIX";
                        oPermission.PermissionID = "EVVILIX_GRP" + i;
                        oPermission.Name = "Group " + i;
                        oPermission.Options = BoUPTOptions.bou_FullReadNone;

                        int err = oPermission.Add();

                        if (err != 0)
                        {
                            int iErrCode = 0;
                            string sErrMsg = "";
                            B1Connector.GetB1Connector().Company.GetLastError(out iErrCode, out sErrMsg);

                            Debug.WriteMessage("Could not create permission group: " + sErrMsg, Debug.DebugLevel.DEBUG);
                            StatusBar.WriteWarning(LanguageManager.T("EVVILIX", "zenterel customize: Could not create permission group: ") + sErrMsg);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
        }
    }
}
