/*
 * Holds per-user settings stored in the LANVAVEL_USRSET user table, currently a user code and a
 * wizard flag persisted as "Y"/"N". GetUserSettings keeps a static cache with one instance per
 * user code. On first request it loads the stored row if one exists, and otherwise builds an
 * unsaved default.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;

namespace JalteTix.Data {
	[Tablename("LANVAVEL_USRSET")]
	internal class UserSettingsDTO : DTOUserTable {
	
		/// <summary>
		/// Filled only by GetUserSettings and never cleared here, so every later call for a user
		/// code returns the same instance.
		/// </summary>
		static private Dictionary<String, UserSettingsDTO> userSettings = new Dictionary<string, UserSettingsDTO>();
		
		private string	userCode;
		private bool		enableWizard;
		
		internal UserSettingsDTO() {}
		
		/// <summary>
		/// Sets Code before calling Load, which fills the instance from the stored row with that
		/// code.
		/// </summary>
		private UserSettingsDTO(string code) {
			Code = code;
			Load();
		}

		/// <summary>
		/// Builds an in-memory default with Code unset. Nothing here saves it.
		/// </summary>
		private UserSettingsDTO(string userCode, bool enableWizard) {
			this.userCode = userCode;
			this.enableWizard = enableWizard;
		}

		[Size(20)]
		[ToPersist]
		[FieldType(FieldTypes.db_Alpha)]
		internal string UserCode {
			get { return userCode; }
			set { userCode = value; }
		}
		
		/// <summary>
		/// The persisted form of EnableWizard. Any stored value other than "Y", including null,
		/// reads back as false.
		/// </summary>
		[Size(1)]
		[ToPersist]
		[FieldType(FieldTypes.db_Alpha)]
		private string EnableWizardF {
			get {
				return (enableWizard ? "Y" : "N");
			}
			set {
				enableWizard = (value == "Y" ? true : false);
			}
		}
		internal bool EnableWizard {
			get { return enableWizard; }
			set { enableWizard = value; }
		}
		
		internal static UserSettingsDTO GetUserSettings(string userCode) {
			if (!userSettings.ContainsKey(userCode)) {
				UserSettingsDTO model = null;
			
				try {
					// Rows whose U_DeletedF is 'Y' are ignored, and TOP 1 picks a single row if
					// several match.
					String query = QueryUtils.FormatQuery(string.Format("SELECT TOP 1 [Code] FROM [@LANVAVEL_USRSET] WHERE [U_UserCode] = '{0}' AND ISNULL([U_DeletedF],'') != 'Y'", userCode.Replace("'", "''")));	
					object oValue = QueryUtils.ExecuteScalar(query);
					
					if (oValue != null) {
						String code = (String)oValue;
						
						model = new UserSettingsDTO(code);
					} else {
						//Without stored settings the wizard is enabled for the super user only
						bool superUser = ModuleUtils.IsSuperUser(int.Parse(userCode));
						
						model = new UserSettingsDTO(userCode, superUser);
					}
				} catch (Exception ex) {
					// Any query, load or parse error is logged and yields wizard disabled. That
					// fallback is cached like a real result, so it is not retried for this user
					// code.
					ModuleUtils.Log(ex);
					
					model = new UserSettingsDTO(userCode, false);
				}
				
				userSettings.Add(userCode, model);
			}
			
			return userSettings[userCode];
		}
	}

}
