/*
 * Turns layout and print-definition requests into an XML job and passes it to the static DoLayout
 * event. The string-pair overloads first fold their key/value arguments into one Hashtable inside
 * an ArrayList, and the print-definition overloads read the definition's form type from the
 * database; these paths end in the six-argument OpenLayout, which serializes mode, form type,
 * layout code and every parameter set. While DoLayout has no subscriber no job is built, and
 * RegisterLayoutDataService only records the code in RegisteredLayouts. StartDoLayout and the
 * batch ExecutePrintDef by name id catch errors; the other entry points let them reach the caller.
 */
using System;
using System.Collections;
using System.Xml;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Dialogs;

namespace LayoutHelper
{
    public class LayoutOpener
    {
        /// <summary>
        /// Receives the job XML, whether the run is a batch without user interaction, and whether
        /// only data is wanted.
        /// </summary>
        public delegate void DoLayoutEvent_Handler(string xml, bool batchPrint, bool onlyData);

        /// <summary>
        /// Static, so one set of subscribers serves the whole process; whether it is null decides
        /// between sending a job and doing nothing (or, in RegisterLayoutDataService, only
        /// recording the code).
        /// </summary>
        public static event DoLayoutEvent_Handler DoLayout;

        public enum PreviewFormActions
        {
            None = 0,
            Close = 1,
            Refresh = 2,
        }

        /// <summary>
        /// Written into the job by name, not number: Enum.GetName turns Preview into "Preview" and
        /// UserQuery into "UserQuery", so renaming a member changes the mode text handlers receive.
        /// </summary>
        public enum OpenLayoutModes
        {
            Print = 0,
            Preview = 1,
            Email = 2,
            Fax = 3,
            Word = 4,
            Excel = 5,
            PDF = 6,
            Design = 7,
            PrnAfterSave = 8,
            UserQuery = 99,
        }

        /// <summary>
        /// Used as a set of layout codes: keys are codes and values are always empty strings; it is
        /// only filled while DoLayout has no subscriber.
        /// </summary>
        public static Hashtable RegisteredLayouts = new Hashtable();

        /// <summary>
        /// Raises DoLayout with XML the caller built; a handler exception is caught and shown in a
        /// message box with its message, and nothing happens without a subscriber.
        /// </summary>
        public static void StartDoLayout(string xml, bool batchPrint, bool onlyData)
        {
            try
            {
                if (DoLayout != null)
                    DoLayout(xml, batchPrint, onlyData);
            }
            catch (Exception e)
            {
                MessageBox.Show("Error in Open Layout : " + e.Message, "Ok");
            }
        }

        /// <summary>
        /// opens a zenterel designer layout
        /// </summary>
        /// <param name="layoutCode">the layout code</param>
        /// <param name="paramList">the data filter like key1, value1, key2, value2 </param>
        public static void OpenLayout(string layoutCode, params string[] paramList)
        {
            // An odd count such as ("DocEntry", "5", "Type") throws before any work, since the
            // last key would have no value.
            if ((paramList.Length % 2) != 0)
                throw new Exception("Error in StartDoLayout : paramList needs to be in Format key1,value1,key2,value2,...");

            ArrayList alist = new ArrayList();
            Hashtable paraSet = new Hashtable();

            // Steps two at a time; with the length known to be even, i visits every key and i + 1
            // its value, and each value is stored with null as "" and every "<@@>" as ";", so
            // "1<@@>2" becomes "1;2".
            for (int i = 0; i < paramList.Length -1; i += 2)
            {
                // When the key is TALLANIX_PREVIEWFORMACTION, that pair is skipped. A repeated
                // key makes Hashtable.Add throw here.
                if (paramList[i] != "TALLANIX_PREVIEWFORMACTION")
                    paraSet.Add(paramList[i], (paramList[i + 1] ?? "").Replace("<@@>", ";"));
                else
                    continue;
            }

            // Exactly one parameter set is sent, in UserQuery mode with an empty form type and the
            // given layout code, not as a batch.
            alist.Add(paraSet);

            OpenLayout(OpenLayoutModes.UserQuery, "", layoutCode, alist, false);
        }


        /// <summary>
        /// Starts a Printdefinition
        /// </summary>
        /// <param name="printDefCode">Printdef to execute</param>
        /// <param name="layoutMode">Printmode(Preview, Print, Email, ...)</param>
        /// <param name="paramList">List of parameters in pairs format like  key1, value1, key2, value2,..</param>
        public static void ExecutePrintDef(string printDefCode, OpenLayoutModes layoutMode, params string[] paramList)
        {
            // Unlike the layout-code overload, a repeated key keeps its first value instead of
            // throwing, and TALLANIX_PREVIEWFORMACTION pairs are dropped as there.
            if ((paramList.Length % 2) != 0)
                throw new Exception("Error in StartDoLayout : paramList needs to be in Format key1,value1,key2,value2,...");

            ArrayList alist = new ArrayList();
            Hashtable paraSet = new Hashtable();

            int i;

            for (i = 0; i < paramList.Length - 1; i += 2)
            {
                if (paramList[i] != "TALLANIX_PREVIEWFORMACTION")
                {
                    if (!paraSet.Contains(paramList[i]))
                        paraSet.Add(paramList[i], (paramList[i + 1] ?? "").Replace("<@@>", ";"));
                }
                else
                    continue;
            }

            // A caller-supplied PrintDef pair wins: ExecutePrintDef("A", Print, "PrintDef", "B")
            // sends PrintDef=B while the form type below is still read for "A".
            if (!paraSet.Contains("PrintDef"))
                paraSet.Add("PrintDef", printDefCode);

            alist.Add(paraSet);

            string formtype = "";
            // Finds the form type linked to the print definition; single quotes are doubled so the
            // code stays one SQL string literal, and a null code becomes an empty one.
            string qry =
                QueryUtils.FormatQuery(
                    "SELECT T1.[U_FormType] FROM [@TALLANIX_PRNDEF] T0 INNER JOIN [@TALLANIX_FORMTYPE] T1 ON T0.[U_FormType] = T1.[Code] WHERE T0.[Code] = '" +
                    (printDefCode ?? "").Replace("'", "''") + "'");

            // Only the first row is read; with no row formtype stays empty and the job is still
            // sent.
            using (var reader = B1Connector.GetB1Connector().ExecuteReader(qry))
            {
                if (reader.Read())
                {
                    formtype = reader["U_FormType"].ToString();
                }
            }

            // The job carries an empty layoutid; the print definition travels only as the PrintDef
            // parameter.
            OpenLayout(layoutMode, formtype, "", alist, false);
        }

        public static void ExecutePrintDef(string printDefCode, Boolean useNameId, OpenLayoutModes layoutMode, params string[] paramList)
        {
            // With useNameId the argument is taken as a U_NameId and replaced by the result of
            // LD.QueryData on a Code lookup by that value.
            if (useNameId)
            {
                printDefCode = LD.QueryData("SELECT [Code] FROM [@TALLANIX_PRNDEF] WHERE [U_NameId] = '" + (printDefCode ?? "").Replace("'", "''") + "'", true);
            }

            // An empty code ends the call silently: no job and no error.
            if (printDefCode != "")
                ExecutePrintDef(printDefCode, layoutMode, paramList);
        }


        /// <summary>
        /// Sends the caller's parameter sets unchanged as a batch job with empty form type and
        /// layout code; no PrintDef key is added.
        /// </summary>
        public static void ExecutePrintDef(OpenLayoutModes layoutMode, ArrayList paramSet)
        {
            OpenLayout(layoutMode, "", "", paramSet, true);
        }

        /// <summary>
        /// Batch variant keyed by name id: it resolves the code, adds PrintDef to each set naming
        /// neither PrintDef nor PrintDefId, reads the form type, then sends one batch job for all
        /// sets.
        /// </summary>
        public static void ExecutePrintDef(string printDefNameId, OpenLayoutModes layoutMode, ArrayList paramSet)
        {
            try
            {
                // getting the printdef by nameID
                string printDefCode = "";
                using (var reader = B1Connector.GetB1Connector().ExecuteReader(QueryUtils.FormatQuery("SELECT [Code] FROM [@TALLANIX_PRNDEF] WHERE [U_NameId] = '" + (printDefNameId ?? "").Replace("'", "''") + "'")))
                {
                    if (reader.Read())
                    {
                        printDefCode = reader["Code"].ToString();
                    }
                    else
                    {
                        // An unknown name id throws here and is caught below, so the caller only
                        // gets the status bar and debug log message and no job is sent.
                        throw new Exception("PrintdefNameId " + printDefNameId + " not found!");
                    }
                }

                // Every element must be a Hashtable or the cast throws (caught below); the sets
                // are the caller's own objects, so an added PrintDef entry stays in them after the
                // call.
                foreach (Hashtable pSet in paramSet)
                {
                    if (!pSet.Contains("PrintDef") && !pSet.Contains("PrintDefId"))
                        pSet.Add("PrintDef", printDefCode);
                }
                string formtype = "";

                string qry = QueryUtils.FormatQuery("SELECT T1.[U_FormType] FROM [@TALLANIX_PRNDEF] T0 INNER JOIN [@TALLANIX_FORMTYPE] T1 ON T0.[U_FormType] = T1.[Code] WHERE T0.[Code] = '" + printDefCode.Replace("'", "''") + "'");

                using (var reader = B1Connector.GetB1Connector().ExecuteReader(qry))
                {
                    if (reader.Read())
                    {
                        formtype = reader["U_FormType"].ToString();
                    }
                }

                OpenLayout(layoutMode, formtype, "", paramSet, true);
            }
            catch (Exception e)
            {
                // Every failure, including those raised by DoLayout handlers inside OpenLayout,
                // ends here and is reported rather than rethrown.
                string msg = "zenterel designer. Error in ExecutePrintdef (Batch) : " + e.Message;
                msg += Environment.NewLine + "(Parameter paramSet Format: ArrayList containing HashTables which contains ParamKey and ParamValue)";

                StatusBar.WriteError(msg);
                Debug.WriteMessage(msg, Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// The caller picks mode and form type, and the job gets no layout code; values get the
        /// same null and "&lt;@@&gt;" conversion as the other overloads.
        /// </summary>
        public static void OpenLayout(OpenLayoutModes layoutMode, string formType, params string[] paramList)
        {
            if ((paramList.Length % 2) != 0)
                throw new Exception("Error in StartDoLayout : paramList needs to be in Format key1,value1,key2,value2,...");

            ArrayList alist = new ArrayList();
            Hashtable paraSet = new Hashtable();

            // The first occurrence of a key wins. There is no special handling for
            // TALLANIX_PREVIEWFORMACTION here.
            for (int i = 0; i < paramList.Length - 1; i += 2)
            {
                if (!paraSet.Contains(paramList[i]))
                    paraSet.Add(paramList[i], (paramList[i + 1] ?? "").Replace("<@@>", ";"));
            }

            alist.Add(paraSet);

            OpenLayout(layoutMode, formType, "", alist, false);
        }

        /// <summary>
        /// Single-pair shortcut with no even-count check; a null paramKey makes Hashtable.Add
        /// throw.
        /// </summary>
        public static void OpenLayout(OpenLayoutModes layoutMode, string formType, string paramKey, string paramVal)
        {
            ArrayList alist = new ArrayList();
            Hashtable paraSet = new Hashtable();

            paraSet.Add(paramKey, (paramVal ?? "").Replace("<@@>", ";"));

            alist.Add(paraSet);

            OpenLayout(layoutMode, formType, "", alist, false);
        }

        /// <summary>
        /// With a handler attached, the layout is opened at once as a data-only UserQuery job with
        /// no parameters; otherwise the code is recorded once and repeated calls add nothing.
        /// </summary>
        public static void RegisterLayoutDataService(string layoutCode)
        {
            if (DoLayout != null)
            {
                //no need to save a dataservicelayout if we are in the builder
                OpenLayout(layoutCode, true);
            }
            else
            {
                if (!RegisteredLayouts.Contains(layoutCode))
                    RegisteredLayouts.Add(layoutCode, "");
            }
        }

        /// <summary>
        /// Sends a UserQuery job with an empty parameter list, so the XML has no paramsets element;
        /// onlyData is passed through to the handler.
        /// </summary>
        public static void OpenLayout(string layoutCode, bool onlyData)
        {
            OpenLayout(OpenLayoutModes.UserQuery, "", layoutCode, new ArrayList(), false, onlyData);
        }

        public static void OpenLayout(OpenLayoutModes layoutMode, string formType, string layoutCode, ArrayList paramList, bool batchPrint)
        {
            OpenLayout(layoutMode, formType, layoutCode, paramList, batchPrint, false);
        }

        /// <summary>
        /// Opens a LORMEFEN Designer layout
        /// </summary>
        /// <param name="layoutMode">how to handle and print the layout</param>
        /// <param name="formType">form UID</param>
        /// <param name="layoutCode">LORMEFEN Designer layout code</param>
        /// <param name="paramList">Arraylist, containing multiple Hastables with paramKey and paramValue Pairs</param>
        /// <param name="batchPrint">No user interaction if true</param>
        public static void OpenLayout(OpenLayoutModes layoutMode, string formType, string layoutCode, ArrayList paramList, bool batchPrint, bool onlyData)
        {
            // Without a subscriber the method returns without building anything, so the request is
            // not kept.
            if (DoLayout != null)
            {
                XmlDocument xmlDoc = new XmlDocument();

                // DocumentElement is still null here, so InsertBefore places the declaration at
                // the end of the empty document; the job root is appended only later, which keeps
                // the declaration ahead of it.
                XmlDeclaration jobxmlDecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-16", null);
                XmlElement jobroot = xmlDoc.CreateElement("job");
                xmlDoc.InsertBefore(jobxmlDecl, xmlDoc.DocumentElement);

                // The type element carries mode, formtype and layoutid in that order; empty
                // strings are written as empty attributes rather than omitted.
                XmlElement typeNode = xmlDoc.CreateElement("type");
                XmlAttribute modeAttribute = xmlDoc.CreateAttribute("mode");
                modeAttribute.Value = Enum.GetName(typeof(OpenLayoutModes), layoutMode);

                XmlAttribute layoutIdAttribute = xmlDoc.CreateAttribute("layoutid");
                layoutIdAttribute.Value = layoutCode;

                XmlAttribute formtypeAttribute = xmlDoc.CreateAttribute("formtype");
                formtypeAttribute.Value = formType;

                typeNode.Attributes.Append(modeAttribute);
                typeNode.Attributes.Append(formtypeAttribute);
                typeNode.Attributes.Append(layoutIdAttribute);
                jobroot.AppendChild(typeNode);

                XmlElement psetsNode = null;

                psetsNode = xmlDoc.CreateElement("paramsets");

                // The paramsets element is attached only when at least one set exists, so an empty
                // list yields just the job root with its type element.
                if (paramList.Count > 0)
                {
                    // Each set becomes paramset/params/param with key and value attributes; keys
                    // and values must be strings or the casts throw, and params follow Hashtable
                    // enumeration order, not insertion order.
                    foreach (Hashtable paraSet in paramList)
                    {
                        XmlElement psetNode = xmlDoc.CreateElement("paramset");

                        XmlElement parNode = xmlDoc.CreateElement("params");

                        foreach (string paramKey in paraSet.Keys)
                        {
                            XmlElement parNode1 = xmlDoc.CreateElement("param");

                            XmlAttribute pKeyAttribute = xmlDoc.CreateAttribute("key");
                            pKeyAttribute.Value = paramKey;

                            XmlAttribute pValueAttribute = xmlDoc.CreateAttribute("value");
                            pValueAttribute.Value = (string)paraSet[paramKey];

                            parNode1.Attributes.Append(pKeyAttribute);
                            parNode1.Attributes.Append(pValueAttribute);

                            parNode.AppendChild(parNode1);
                        }

                        psetNode.AppendChild(parNode);

                        psetsNode.AppendChild(psetNode);
                    }

                    jobroot.AppendChild(psetsNode);
                }

                xmlDoc.AppendChild(jobroot);

                // A job with one set reads like <job><type mode="Print" formtype="" layoutid="L1"
                // /><paramsets><paramset><params><param key="DocEntry" value="5"
                // /></params></paramset></paramsets></job>, preceded by the declaration.
                string xml = xmlDoc.OuterXml.ToString();

                // Handlers run synchronously on the calling thread; unlike StartDoLayout, their
                // exceptions reach the caller.
                DoLayout(xml, batchPrint, onlyData);                
            }
        }
    }
}
