using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing;
using SwissAddonFramework;
using SwissAddonFramework.Language;

namespace JalteTix.Logic
{
    /// <summary>
    /// Paths, colours, texts and lists shared by the customize forms and handlers.
    /// </summary>
    class Constants
    {
        public static readonly Color COLOR_BLUE = Color.FromArgb(210, 225, 245);
        public static readonly Color COLOR_RED = Color.FromArgb(245, 210, 210);
        public static readonly Color COLOR_GREEN = Color.FromArgb(215, 240, 210);
        public static readonly Color COLOR_LIGHTGREY = Color.FromArgb(240, 240, 240);
        public static readonly Color COLOR_DARKGREY = Color.FromArgb(190, 190, 190);

        /// <summary>The module's folders beside the add-on (form XML files, images).</summary>
        public static readonly string XMLPATH = SwissAddonFramework.Global.BaseDirectory + @"\EvviLix\XML\";
        public static readonly string IMGPATH = SwissAddonFramework.Global.BaseDirectory + @"\EvviLix\PICTURE\";
        /// <summary>The image of the module's popup menus.</summary>
        public static readonly string PICTUREPATH = IMGPATH + "customize.bmp";

        /// <summary>Key prefix of the function buttons and menus the rules add.</summary>
        public const string PREFIX = "RENROLOR_CUS_";

        public static string OK { get { return LanguageManager.T("EVVILIX", "OK"); } }
        public static string YES { get { return LanguageManager.T("EVVILIX", "Yes"); } }
        public static string NO { get { return LanguageManager.T("EVVILIX", "No"); } }

        /// <summary>Link texts of the grid columns that open the editor and the permission form.</summary>
        public const string EDITTEXT = "...";
        public const string PERMISSIONTEXT = "...";

        /// <summary>Permission groups EVVILIX_GRP1..n; a rule's Permission holds one '1'/'0' per group.</summary>
        public const int PERMISSIONCOUNT = 15;

        /// <summary>Object types a linked button (golden arrow) or grid link can open.</summary>
        public enum ObjectType
        {
            None = -1,
            ChartOfAccounts = 1,
            BusinessPartner = 2,
            Item = 4,
            SalesInvoice = 13,
            SalesCreditNote = 14,
            Delivery = 15,
            Return = 16,
            SalesOrder = 17,
            PurchaseInvoice = 18,
            PurchaseCreditNote = 19,
            GoodsReceiptPO = 20,
            GoodsReturn = 21,
            PurchaseOrder = 22,
            SalesQuotation = 23,
            IncomingPayment = 24,
            JournalEntry = 30,
            Activity = 33,
            OutgoingPayment = 46,
            BatchNumber = 106,
            ServiceCall = 191,
            ProductionOrder = 202,
            PurchaseQuotation = 540000006
        }

        /// <summary>Form type -> menu entry that opens the form (filled by SetList).</summary>
        private static Dictionary<string, string> menuIds = new Dictionary<string, string>();

        /// <summary>Fills the list of form types and the main menu entries that open them.</summary>
        public static void SetList()
        {
            menuIds.Clear();
            menuIds["134"] = "2561";
            menuIds["150"] = "3073";
            menuIds["149"] = "2049";
            menuIds["139"] = "2050";
            menuIds["140"] = "2051";
            menuIds["180"] = "2052";
            menuIds["133"] = "2053";
            menuIds["179"] = "2055";
            menuIds["540000988"] = "2317";
            menuIds["142"] = "2305";
            menuIds["143"] = "2306";
            menuIds["182"] = "2307";
            menuIds["141"] = "2308";
            menuIds["181"] = "2309";
            menuIds["170"] = "2817";
            menuIds["426"] = "2818";
            menuIds["392"] = "1540";
            menuIds["651"] = "2563";
            menuIds["60110"] = "3587";
        }

        /// <summary>The menu entry that opens forms of this type; the type itself when none is known.</summary>
        public static string GetMenuIDFromFormType(string formType)
        {
            string menuId;
            if (formType != null && menuIds.TryGetValue(formType, out menuId))
                return menuId;
            return formType;
        }

        /// <summary>Replaces the text parameters of the designer's text table and translates the text.</summary>
        public static string ReplaceAndTranslate(string text)
        {
            if (String.IsNullOrEmpty(text))
                return text;
            return LanguageManager.T("EVVILIX", LayoutHelper.LD.ReplaceTextParam(text));
        }

        /// <summary>
        /// True when the current user is a super user or belongs to a permission group
        /// (EVVILIX_GRPn with a full right in USR3) whose position in the permission holds '1'.
        /// </summary>
        public static bool CheckPermission(string permission)
        {
            if (String.IsNullOrEmpty(permission) || ModuleUtils.IsCurrentUserSuperUser())
                return true;
            string query = QueryUtils.FormatQuery(String.Format("SELECT [PermId] FROM [USR3] WHERE [UserLink] = {0} AND [PermId] LIKE 'EVVILIX_GRP%' AND [Permission] = 'F'", B1Connector.GetB1Connector().UserId));
            using (DbDataReader rdr = QueryUtils.ExecuteReader(query))
            {
                while (rdr.Read())
                {
                    int group;
                    if (int.TryParse(Convert.ToString(rdr[0]).Substring("EVVILIX_GRP".Length), out group) && group >= 1 && group <= permission.Length && permission[group - 1] == '1')
                        return true;
                }
            }
            return false;
        }
    }
}
