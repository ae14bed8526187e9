/*
 * Holds static settings and helpers shared across the add-on. It lazily reads date patterns and a
 * suggestion-list switch from the company database. Its launchers hand a record key to other
 * loaded assemblies through reflection, or to another window through SendMessage. Both date
 * patterns are filled together by GeneratePatterns on first read, guarded by patternLock. The
 * reflection launchers rely on oAssemblyCT and oAssemblyMAP being assigned elsewhere before use,
 * and the window launchers on beasWinPtr being nonzero. Every launcher catches its own exceptions
 * and only logs them, so callers get no failure signal.
 */
using System;
using System.Windows;
using System.Data.SqlClient;
using System.Globalization;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using System.Reflection;
using System.Runtime.InteropServices;

namespace GarsaTia
{


    public class Global
    {
        public const string ADDON_KEY = "GarsaTia";
        public const string VERSION = "4.60.20981";
        /// <summary>
        /// Key passed as the first argument to LanguageManager.T throughout the add-on, so
        /// translations are looked up under this name.
        /// </summary>
        public static string AddOn = "COR_Enterprise_Search";
        public static bool enablePurchaseQuotations = false;

        internal const string PICTURE_PATH = @"\\GarsaTia\\search.bmp";


        /// <summary>
        /// Both stay null until GeneratePatterns runs; a null shortDatePattern is what tells
        /// GeneratePatterns that the query has not run yet.
        /// </summary>
        private static string shortDatePattern = null;
        private static string longDatePattern = null;

        /// <summary>
        /// Assigned outside this class; while null, the launchers below throw inside their try
        /// blocks and only write a log entry.
        /// </summary>
        public static Assembly oAssemblyCT = null;
        public static Assembly oAssemblyMAP = null;

        /// <summary>
        /// Cached raw flag from the search configuration table; null or empty means it has not been
        /// read yet.
        /// </summary>
        private static string enableSuggestionList;

        private static object patternLock = new object();
        internal static bool MapIsActive = false;

        /// <summary>
        /// Native window handle kept as an int; 0 means there is no target window, and the BEAS
        /// launchers then log and return.
        /// </summary>
        public static int beasWinPtr = 0;

        /// <summary>
        /// Win32 SendMessage from user32, used to push a command string to another window one
        /// character per call.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, UIntPtr Msg,
                                        IntPtr wParam, IntPtr lParam);

        public static string ShortDatePattern
        {
            get
            {
                // The lock makes a concurrent first read wait for the query. Without it, a reader
                // could see shortDatePattern set while longDatePattern is still null.
                lock (patternLock)
                {
                    GeneratePatterns();
                    return shortDatePattern;
                }
            }
        }

        public static bool EnableSuggestionList
        {
            get
            {
                if (string.IsNullOrEmpty(enableSuggestionList))
                {
                    enableSuggestionList = (string)B1Connector.GetB1Connector().ExecuteQueryScalar(
                      "  SELECT ISNULL(U_EnableSuggestList, 'Y') AS EnableSuggestionList " +
                      "  FROM [@COR_SEARCH_CONF]"
                    );
                }

                // Only the exact string "Y" enables the list; "N", lowercase "y" or any other
                // value returns false.
                if (enableSuggestionList != "Y")
                {
                    return false;
                }
                return true;
            }
        }

        public static string LongDatePattern
        {
            get
            {
                lock (patternLock)
                {
                    GeneratePatterns();
                    return longDatePattern;
                }
            }
        }

        /// <summary>
        /// Runs the OADM DateFormat query only while shortDatePattern is null, so it executes once
        /// unless it throws. Codes map in pairs; for example "3" gives "M/d/yy" and "M/d/yyyy". An
        /// unknown code falls back to the current culture's short pattern for both values.
        /// </summary>
        static void GeneratePatterns()
        {
            if (shortDatePattern == null)
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandText = "SELECT DateFormat FROM OADM";
                using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery(cmd))
                {
                    if (reader.Read())
                    {
                        switch (reader.GetString(0))
                        {
                            case "0":
                            case "1":
                                shortDatePattern = "d/M/yy";
                                longDatePattern = "d/M/yyyy";
                                return;
                            case "2":
                            case "3":
                                shortDatePattern = "M/d/yy";
                                longDatePattern = "M/d/yyyy";
                                return;
                            case "4":
                            case "6":
                                shortDatePattern = "yy/M/d";
                                longDatePattern = "yyyy/M/d";
                                return;
                            case "5":
                                shortDatePattern = "dd/MMMM/yy";
                                longDatePattern = "dd/MMMM/yyyy";
                                return;
                            default:
                                shortDatePattern = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                                longDatePattern = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                                return;
                        }

                    }

                    // Reached only when OADM returns no row, because every switch branch returns;
                    // both patterns then take the culture's short pattern.
                    shortDatePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                    longDatePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                }
            }
        }

        /// <summary>
        /// Calls the static ShowObject member of SWA_CT.View.FormObjects.FormObject in the CT
        /// assembly. It passes the object type and the project code. InvokeMember with a null
        /// target only binds to a static member.
        /// </summary>
        public static void Open_CT_Project(string prjCode)
        {
            try
            {
                object[] param = new object[] { "SWA_CT_PRJ", prjCode };
                oAssemblyCT.GetType("SWA_CT.View.FormObjects.FormObject").InvokeMember("ShowObject", BindingFlags.InvokeMethod, null, null, param);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("An error occurred @ Global.Open_CT_Project " + ex, Debug.DebugLevel.DEV_DEBUG_MESSAGES);
            }
        }

        /// <summary>
        /// Same ShowObject call, but with a null key and the business partner code as a third
        /// argument. Reflection therefore has to find a three-argument ShowObject.
        /// </summary>
        public static void OpenNew_CT_Project(string bpCardCode)
        {
            try
            {
                object[] param = new object[] { "SWA_CT_PRJ", null, bpCardCode };
                oAssemblyCT.GetType("SWA_CT.View.FormObjects.FormObject").InvokeMember("ShowObject", BindingFlags.InvokeMethod, null, null, param);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("An error occurred @ Global.Open_CT_Project " + ex, Debug.DebugLevel.DEV_DEBUG_MESSAGES);
            }
        }

        /// <summary>
        /// Same reflection call as Open_CT_Project, with the subscription object type and code.
        /// </summary>
        public static void Open_CT_Subscription(string subCode)
        {
            try
            {
                object[] param = new object[] { "SWA_CT_SUBSCR", subCode };
                oAssemblyCT.GetType("SWA_CT.View.FormObjects.FormObject").InvokeMember("ShowObject", BindingFlags.InvokeMethod, null, null, param);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("An error occurred @ Global.Open_CT_Subscription " + ex, Debug.DebugLevel.DEV_DEBUG_MESSAGES);
            }
        }

        public static void OpenNew_CT_Subscription(string bpCardCode)
        {
            try
            {
                object[] param = new object[] { "SWA_CT_SUBSCR", null, bpCardCode };
                oAssemblyCT.GetType("SWA_CT.View.FormObjects.FormObject").InvokeMember("ShowObject", BindingFlags.InvokeMethod, null, null, param);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("An error occurred @ Global.Open_CT_Project " + ex, Debug.DebugLevel.DEV_DEBUG_MESSAGES);
            }
        }



        /// <summary>
        /// Invokes the static StartSearch of RENROLOR_Widget_Map.RemoteAPI in the map assembly. It
        /// passes the entity kind and a one-element array of keys.
        /// </summary>
        public static void ShowBPOnMap(string bpCode)
        {
            try
            {
                object[] param = new object[] { "BusinessPartner", new string[1] { bpCode } };
                oAssemblyMAP.GetType("RENROLOR_Widget_Map.RemoteAPI").InvokeMember("StartSearch", BindingFlags.InvokeMethod, null, null, param);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("An error occurred @ Global.ShowBPOnMap " + ex, Debug.DebugLevel.DEV_DEBUG_MESSAGES);
            }
        }

        public static void ShowSCOnMap(string callID)
        {
            try
            {
                object[] param = new object[] { "ServiceCall", new string[1] { callID } };
                oAssemblyMAP.GetType("RENROLOR_Widget_Map.RemoteAPI").InvokeMember("StartSearch", BindingFlags.InvokeMethod, null, null, param);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("An error occurred @ Global.ShowSCOnMap " + ex, Debug.DebugLevel.DEV_DEBUG_MESSAGES);
            }
        }

        /// <summary>
        /// Employees are passed by name, so the key array has two entries: first name, then last
        /// name.
        /// </summary>
        public static void ShowEMPOnMap(string firstName, string lastName)
        {
            try
            {
                object[] param = new object[] { "Employee", new string[2] { firstName, lastName } };
                oAssemblyMAP.GetType("RENROLOR_Widget_Map.RemoteAPI").InvokeMember("StartSearch", BindingFlags.InvokeMethod, null, null, param);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("An error occurred @ Global.ShowSCOnMap " + ex, Debug.DebugLevel.DEV_DEBUG_MESSAGES);
            }
        }

        /// <summary>
        /// Sends a command string to the BEAS window. For workOrderCode 42 the text is the fixed
        /// prefix, then "42", then "[execute]".
        /// </summary>
        public static void Open_BEAS_WorkOrder(int workOrderCode)
        {
            try
            {
                if (Global.beasWinPtr == 0)
                {
                    Debug.WriteMessage("Opem_BEAS_WorkOrder has been called with pointer beasWinPtr=0, command terminated", Debug.DebugLevel.TESTING);
                    return;
                }

                string sendstring = "opennewwindow=fert_fthaupt_edit.psr=belnr_id:" + workOrderCode + "[execute]";
                // ASCII encoding yields one byte per character here, because the literal and the
                // integer digits are all ASCII.
                byte[] Zeichen = System.Text.Encoding.ASCII.GetBytes(sendstring);
                // One SendMessage per byte, using message 1024 + 1 with the byte as wParam and 0
                // as lParam. SendMessage waits for each call to be handled, so the characters
                // arrive in order.
                for (int test = 0; test < Zeichen.Length; test++)
                    SendMessage(new IntPtr(Global.beasWinPtr), new UIntPtr(1024 + 1), new IntPtr(Convert.ToInt32(Zeichen[test])), (IntPtr)0);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("An error occurred @ Global.Open_BEAS_WorkOrder " + ex, Debug.DebugLevel.DEV_DEBUG_MESSAGES);
            }
        }

        /// <summary>
        /// Same per-character mechanism as Open_BEAS_WorkOrder, with a different command prefix.
        /// </summary>
        public static void View_BEAS_WorkOrderStructure(int workOrderCode)
        {
            try
            {
                if (Global.beasWinPtr == 0)
                {
                    Debug.WriteMessage("View_BEAS_WorkOrderStructure has been called with pointer beasWinPtr=0, command terminated", Debug.DebugLevel.TESTING);
                    return;
                }

                string sendstring = "opennewwindow=fert_stuktur_browse.psr=belnr_id:" + workOrderCode + "[execute]";
                byte[] Zeichen = System.Text.Encoding.ASCII.GetBytes(sendstring);
                for (int test = 0; test < Zeichen.Length; test++)
                    SendMessage(new IntPtr(Global.beasWinPtr), new UIntPtr(1024 + 1), new IntPtr(Convert.ToInt32(Zeichen[test])), (IntPtr)0);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("An error occurred @ Global.View_BEAS_WorkOrderStructure " + ex, Debug.DebugLevel.DEV_DEBUG_MESSAGES);
            }
        }
    }
}
