/*
 * Picks which print definition row from the print definition table applies to a form print
 * request, and rewrites layout queries that read rows from a form's matrix or grid. GetPrintDefs
 * builds a filtered SQL query from the resolver and the caller's parameter table. FillPrintDef
 * reads the rows and narrows them by each row's expression. WaitForSelection handles forms in add
 * mode and asks the user when several rows match; on MSSQL it then calls FillMatrixData. The
 * choice is cached in pr.selectedPrintDef and reused until a reload is forced, and the static
 * pList carries the request's parameters into FillPrintDef. ScrapeMatrix applies @@Action steps to
 * the last activated form, reads the matrix or grid rows into SQL, and then restores the changed
 * item values.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Xml;

using SAPbouiCOM;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using StatusBar = SwissAddonFramework.Messaging.StatusBar;
using TALLANIX.View;
using LayoutHelper;

namespace rensaFen
{
    /// <summary>
    /// Each instance holds one definition row, mostly as the unchanged column text; the static
    /// members run the selection flow and the matrix query rewriting.
    /// </summary>
    public class PrintDef
    {
        /// <summary>
        /// Key of the definition row; GetPrintDefs copies it into the caller's PrintDefCode
        /// parameter, and FillMatrixData uses it to find the definition's layouts.
        /// </summary>
        public String code;
        /// <summary>
        /// Display name: U_MLName, or Name when U_MLName is null, passed through
        /// LD.ReplaceTextParam when the row is read.
        /// </summary>
        public String name;
        /// <summary>
        /// Card code from the optional card link row; it is empty when no card row is joined, and
        /// FillPrintDef relies on that to cut the list after the card-specific rows.
        /// </summary>
        public String cardCode;
        /// <summary>
        /// Raw U_PrnKey text, which the selection query matches with LIKE against the resolver's
        /// prnKey pattern.
        /// </summary>
        public String prnK;
        /// <summary>
        /// The flags from prnN to prnExcel hold the raw column text; the selection query counts a
        /// flag as set only when it is 'Y'.
        /// </summary>
        public String prnN;
        public String prnE;
        public String prnF;
        public String prnWord;
        public String prnExcel;
        public String prnSave;
        public String attType;
        public String toAdr;
        public String addCC;
        public String addBCC;
        public String subject;
        public String emailTxt;
        public String fromAdr;
        public String mailPrio;
        public String langCode;
        public String quality;
        public String expPath;
        public String res;
        /// <summary>
        /// Per-definition condition. It is '0' when the column is null, and FillPrintDef treats '0'
        /// as having no condition; the constructor trims it.
        /// </summary>
        public String pmExpr;
        public String gridQry;
        public String gridFTName;        
        public String mailMode;
        public String openExp;        
        public String htmlBody;
        public String nameId;
        public String matrixId;
        /// <summary>
        /// True only when U_AttNoMail is exactly "Y"; any other text, including "y", gives false.
        /// </summary>
        public Boolean noMailIfNoAttachment;
        /// <summary>
        /// Shared by all calls: GetPrintDefs sets it to the request's parameter table on each
        /// reload, before FillPrintDef evaluates the per-definition expressions against it.
        /// </summary>
        private static System.Collections.Hashtable pList;

        /// <summary>
        /// Form type from the joined form type row. It is empty when that join finds nothing, and
        /// GetPrintDefs then fills it in from the caller's FormType parameter.
        /// </summary>
        private String formType;
        public String FormType { get { return this.formType; } }
       
        /// <summary>
        /// Returns the definition to print with, reusing pr.selectedPrintDef unless a reload is
        /// needed. It returns null when a reload finds nothing usable or the add-mode check
        /// refuses, and in that case the cached selection stays as it was.
        /// </summary>
        public static PrintDef GetPrintDefs(PrintdefResolver pr, Hashtable paramList)
        {
                string curFormType="";

                // A null table is replaced by an empty one so the Contains checks below can run;
                // the form type then stays empty.
                if (paramList == null)
                {
                    paramList = new Hashtable();
                }
                if (paramList.Contains("FormType"))
                {
                    curFormType = ((FormParam)paramList["FormType"]).paramVal;
                }
                else
                {
                    curFormType = "";
                }


                // A reload is needed when nothing is cached yet or when the cached row's form type
                // differs from the request's, for example a cached "A" against a requested "B".
                Boolean newPrintDef = false;

                if (pr.selectedPrintDef != null)
                {
                    newPrintDef = (pr.selectedPrintDef.formType != curFormType);
                }
                else
                {
                    newPrintDef = true;
                }


                // Reload when nothing is selected, when the form type changed, or when the caller
                // forces a definition or card code. Otherwise the previous selection is reused.
                // A definition is named by its code (PrintDef) or by its name id (PrintDefId, as a
                // subscription hands its own definition).
                String printDefKey = paramList.Contains("PrintDef") ? "PrintDef" : paramList.Contains("PrintDefId") && ((FormParam)paramList["PrintDefId"]).paramVal != "" ? "PrintDefId" : null;
                if (newPrintDef || printDefKey != null || paramList.Contains("CardCode")) // PrintDef from Form has different FormType:  Reload
                {
                    // Stored before FillPrintDef runs, because its expression evaluation reads
                    // pList and not the local table.
                    pList = paramList;
                    Debug.WLine("zenterel Designer : Start getPrintDef");

                    // Builds a parenthesised OR list of allowed matrix ids. Outside Design mode,
                    // rows with no matrix id or one of the pr.validMatrix values pass; in Design
                    // mode the leading 1=1 lets every row pass.
                    String validMatrixTerm = "";
                    if (pr.Mode != "Design")
                    {
                        validMatrixTerm = " ([U_MatrixId] IS NULL OR [U_MatrixId] = '' OR ";
                    }
                    else
                    {
                        validMatrixTerm = " (1=1 OR ";
                    }

                    foreach (var item in pr.validMatrix.Values)
                    {
                        // Each valid matrix value adds one more equality test, and each test ends
                        // in " OR ", which is cut off below.
                        validMatrixTerm = validMatrixTerm + " [U_MatrixId] = '" + item + "' OR ";
                    }

                    // Substring(1, Length - 4) drops the leading space and the final "OR ". With
                    // no valid matrices outside Design mode, the result is "([U_MatrixId] IS NULL
                    // OR [U_MatrixId] = '' )".
                    validMatrixTerm = validMatrixTerm.Substring(1, validMatrixTerm.Length - 4) + ")";
                    
                    // The WHERE clause is left open here, and one of the two branches below
                    // completes it. The CASE on U_PMExpr turns a null into '0', which marks "no
                    // expression" in FillPrintDef.
                    String sql = @"SELECT T0.[Code],ISNULL(T0.[U_MLName],T0.[Name]) AS [Name],T2.[U_CardCode] AS [U_CardCode],T1.[U_FormType],T0.[U_PrnKey],T0.[U_PrnWord],T0.[U_PrnExcel], T0.[U_PrnN], T0.[U_PrnE], T0.[U_PrnF],T0.[U_PrnSave],T0.[U_AttType], 
                  T0.[U_FromAdr],[U_MailPrio], T0.[U_ToAdr], T0.[U_AddCC],T0.[U_AddBCC],T0.[U_Subject],T0.[U_EmailTxt], T0.[U_LangCode],T0.[U_MatrixId], T0.[U_Quality], T0.[U_ExpPath], T0.[U_Res],T0.[U_OpenExp], CASE WHEN T0.[U_PMExpr] IS NULL THEN '0' ELSE [U_PMExpr] END AS [PMExpr], [U_GridQry], [U_GridFTName], [U_MailMode], [U_HtmlBody],[U_NameId], [U_MatrixId], [U_AttNoMail] FROM [@TALLANIX_PRNDEF] T0 
                  LEFT OUTER JOIN [@TALLANIX_FORMTYPE] T1 ON T0.[U_FormType] = T1.[Code] LEFT OUTER JOIN [@TALLANIX_PRNDEFCARD] T2 ON T0.[Code] = T2.[Code] WHERE  ";

                    ArrayList newPrintDefs;

                    // A definition named by the caller is checked for existence first, so an
                    // unknown code fails with an exception instead of giving an empty list.
                    if (printDefKey != null)
                    {
                        String printDefColumn = printDefKey == "PrintDef" ? "[Code]" : "[U_NameId]";
                        String printDefValue = ((FormParam)paramList[printDefKey]).paramVal;
                        // An empty value for the chosen key throws the same not-found error
                        // without querying the database.
                        if (String.IsNullOrEmpty(printDefValue)) {
                          throw new Exception("zenterel designer: PrintDef with Code : " + printDefValue + " not found...");              
                        }
                        else
                        {
                          String sqlQuery = "SELECT [Code] FROM [@TALLANIX_PRNDEF] WHERE " + printDefColumn + "  = '" + printDefValue.Replace("'", "''") + "'";
                          using (DbDataReader rs = QueryUtils.ExecuteQueries(sqlQuery, true))
                          {
                            if (!rs.HasRows)
                            {
                              throw new Exception("zenterel designer: PrintDef with Code : " + printDefValue + " not found...");
                            }
                          }

                        }                        
                        // A definition chosen by code or name id skips the status, form type, key, card and
                        // matrix filters.
                        sql = sql + " T0." + printDefColumn + " = '" + printDefValue.Replace("'", "''") + "'";
                    }
                    else
                    {
                       // The flag CASE expressions build a string in the fixed order N, E, F, P,
                       // W, X. A definition with N and F set yields "NF", so the pattern in
                       // pr.type has to follow the same order. pr.prnKey, pr.type and
                       // pr.prnAfterSaveWhere are put in without quote doubling. prnAfterSaveWhere
                       // is inserted as raw SQL inside the parenthesis, so it must be empty or a
                       // fragment that continues the condition.
                       // A subscription's own definitions (type SB) are run by their name id only.
                       sql = sql + @" (T0.[U_Status] ='0' OR T0.[U_Status] ='' OR T0.[U_Status] IS NULL) AND ISNULL(T0.[U_DefType],'') <> 'SB' AND T1.[U_FormType]='[%FormType]' AND T0.[U_PrnKey] LIKE '[%PrnKey]' AND (
	              CASE WHEN [U_PrnN] = 'Y' THEN 'N' ELSE '' END
	              /**/+ CASE WHEN [U_PrnE] = 'Y' THEN 'E' ELSE '' END
	              /**/+ CASE WHEN [U_PrnF] = 'Y' THEN 'F' ELSE '' END
                  /**/+ CASE WHEN [U_PrnPDF] = 'Y' THEN 'P' ELSE '' END
                    /**/+ CASE WHEN [U_PrnWord] = 'Y' THEN 'W' ELSE '' END
                    /**/+ CASE WHEN [U_PrnExcel] = 'Y' THEN 'X' ELSE '' END LIKE '[%Type]' [%PrnAfterSaveWhere])
	               AND (T2.[U_CardCode] LIKE '[%CardCode]' OR T2.[U_CardCode] IS NULL OR T2.[U_CardCode] = '' ) AND " + validMatrixTerm + " ORDER BY ISNULL([U_CardCode],'') DESC ,ISNULL([U_MatrixId],'') DESC, T0.[Name] ";

                        // "%" matches any card code. A CardCode parameter narrows the search only
                        // outside Design mode; rows with no card always pass through the IS NULL
                        // or empty tests.
                        String cardCode = "%";
                        if (paramList != null && Globals.prnMode != "Design")
                        {
                            if (paramList.Contains("CardCode"))
                            {
                                cardCode = ((FormParam)paramList["CardCode"]).paramVal;
                            }
                        }

                        // This rewrites pr.prnKey on the resolver itself, so any later read of it
                        // sees "%" as well.
                        if (Globals.prnMode == "Design" || pr.prnKey == "0")
                            pr.prnKey = "%";
                    

                        // Plain text replacement. Only the card code and the form type are
                        // quote-doubled here; the remaining placeholders are put in as they are.
                        sql = sql.Replace("[%CardCode]", cardCode.Replace("'", "''"));
                        sql = sql.Replace("[%FormType]", (curFormType ?? "").Replace("'", "''"));
                        sql = sql.Replace("[%PrnKey]", pr.prnKey);
                        sql = sql.Replace("[%Type]", pr.type);
                        sql = sql.Replace("[%PrnAfterSaveWhere]", pr.prnAfterSaveWhere);

                    }
                    // With the filter branch, the ORDER BY puts card-specific rows first and
                    // matrix-specific rows next within each card code. FillPrintDef depends on
                    // that order when it cuts the list.
                    newPrintDefs = FillPrintDef(sql,pr.Mode);
                        string nl = System.Environment.NewLine;

                        // The list is built only for the debug log that follows; it does not
                        // affect the selection.
                        String loggingList="List of potential Printdefs:"+nl;
                        foreach (PrintDef tempPd in newPrintDefs)
                        {
                            loggingList = loggingList + "Printdef : " + tempPd.name + " N:" + tempPd.prnN + " E:" + tempPd.prnE + " F:" + tempPd.prnF + " W:" + tempPd.prnWord + " X:" + tempPd.prnExcel + " PrintAfterSave:" + tempPd.prnSave + " Key:" + tempPd.prnK + " Att:" + tempPd.attType + " CardCode:" + tempPd.cardCode + nl;
                        }


                        Debug.WLine("zenterel Designer : Finished GetPrintDef");
                        // May ask the user, open a draft for a form in add mode, or fall back to
                        // the platform's own print menu; a null result ends the request here.
                        PrintDef tempPrintDef = WaitForSelection(newPrintDefs, pr, curFormType);
                        if (tempPrintDef == null)
                        {
                            return null;
                        }

                        // Cached so the next call with the same form type and no forced key reuses
                        // it without querying again.
                        pr.selectedPrintDef = tempPrintDef;

                        loggingList = loggingList + "Selected : " + tempPrintDef.name + " N:" + tempPrintDef.prnN + " E:" + tempPrintDef.prnE + " F:" + tempPrintDef.prnF + " W:" + tempPrintDef.prnWord + " X:" + tempPrintDef.prnExcel + " PrintAfterSave:" + tempPrintDef.prnSave + " Key:" + tempPrintDef.prnK + " Att:" + tempPrintDef.attType + " CardCode:" + tempPrintDef.cardCode + nl;
                        Debug.WLine("zenterel Designer : Printdef:"+nl+loggingList);

                }

            // Exceptions are swallowed here, so a request without a PrintDefCode parameter, or
            // without a FormType parameter when one is needed, still returns the selection.
            try
            {
                ((FormParam)paramList["PrintDefCode"]).paramVal = pr.selectedPrintDef.code;
                // A row whose form type join found nothing, for example one chosen by code, takes
                // the caller's FormType, so the reload test above can compare it next time.
                if (String.IsNullOrEmpty(pr.selectedPrintDef.FormType))
                {
                    pr.selectedPrintDef.formType = ((FormParam)paramList["FormType"]).paramVal;
                }
            }
            catch (Exception) { }

            return pr.selectedPrintDef;
        }



        /// <summary>
        /// Each text field passes through Globals.GetData with the form parameters and then through
        /// LD.ReplaceTextParam in the language that Globals.GetLang derives from them; nameId,
        /// name, langCode and code pass through unchanged.
        /// </summary>
        public LayoutHelper.ReportEvent.Definitions.Definition GetReportEventDef(Hashtable formParams)
        {
            return new LayoutHelper.ReportEvent.Definitions.Definition(this.nameId, this.name, LD.ReplaceTextParam(Globals.GetData(this.expPath, formParams), Globals.GetLang(formParams)), LD.ReplaceTextParam(Globals.GetData(this.subject, formParams), Globals.GetLang(formParams)), LD.ReplaceTextParam(Globals.GetData(this.emailTxt, formParams), Globals.GetLang(formParams)), this.langCode, LD.ReplaceTextParam(Globals.GetData(this.toAdr, formParams), Globals.GetLang(formParams)), this.code);
        }


       
        /// <summary>
        /// Handles Add Modes so that Reports dont return empty PDFs
        /// </summary>
        private static Boolean HandleAddMode(PrintdefResolver pr, String formType)
        {
            // Returns true to go on printing and false to stop; throwing aborts with a message.
            // Outside the four listed form types, a form in add mode goes through a draft: the
            // form is saved as a draft and the parameters are pointed at it.
            if ((pr.FormInAddMode) && formType != "504" && formType != "170" && formType != "426" && formType != "60014")
            {
                // When prnAfterSaveWhere is set or the mode is Design, the draft step is skipped
                // and true is returned at the end of the block.
                if (pr.prnAfterSaveWhere == "" && pr.Mode != "Design")
                {
                    if (pr.Mode != "Preview" && pr.Mode != "PrnAfterSave")
                    {
                        // Only modes other than Preview and PrnAfterSave ask for confirmation;
                        // choosing the second button (Cancel) aborts with AbortLayoutException.
                        if (SwissAddonFramework.UI.Dialogs.MessageBox.Show(LanguageManager.T("TALLANIX", "DraftDocument"), "OK", "Cancel", SwissAddonFramework.UI.Dialogs.MessageBox.Buttons.Button1) == SwissAddonFramework.UI.Dialogs.MessageBox.Buttons.Button2)
                        {
                            throw new AbortLayoutException(LanguageManager.T("TALLANIX", "Printing Aborted!"));
                        }
                    }

                    try
                    {
                        // The form is selected before the menu item acts, and a failure to select
                        // it is ignored.
                        pr.sapForm.Select();
                    }
                    catch (Exception) { }

                    //Test if we can create preview draft
                    if (SwissAddonFramework.UI.Components.Menu.MainMenu.MenuItems["5907"].Enabled)
                    {
                        String objectId = "";
                        // Looks up the business object id configured for this form type; without
                        // one, the draft path throws below.
                        using (System.Data.Common.DbDataReader record = QueryUtils.ExecuteQueries("SELECT [U_ObjectId] FROM [@TALLANIX_FORMTYPE] WHERE [U_FormType]='" + (formType ?? "").Replace("'", "''") + "'", true))
                        {
                            if (record.Read())
                            {
                                objectId = record["U_ObjectId"].ToString();
                            }
                        }
                                                 
                        
                        if (objectId != "")
                        {
                            // Remembered before the menu action so that this form can be closed
                            // once the draft preview is open.
                            SAPbouiCOM.Form currSelForm = RensaFen.LastActivatedForm;

                            try
                            {
                                // Acts as a sentinel. The code below reads it back as still
                                // "NEEDSVALUE" (no answer came), "" (the user cancelled), or any
                                // other text (the draft entry to use).
                                Globals.FlagDraftEntry = "NEEDSVALUE";
                                SwissAddonFramework.UI.Components.Menu.MainMenu.MenuItems["5907"].Activate();
                                System.Threading.ThreadStart newThread = delegate
                                {
                                    // A DateTime tick is 100 ns, so 100,000,000 ticks give a 10
                                    // second limit, checked every 200 ms.
                                    long Ticks = DateTime.Now.Ticks + 100000000;
                                    while (Globals.FlagDraftEntry == "NEEDSVALUE" && System.DateTime.Now.Ticks < Ticks)
                                    {
                                        System.Threading.Thread.Sleep(200);
                                    }
                                };

                                // The wait runs on an STA thread, and Join blocks the caller until
                                // the flag changes or the 10 seconds pass.
                                System.Threading.Thread thread = new System.Threading.Thread(newThread);
                                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                                thread.Start();
                                thread.Join();

                            }
                            catch (Exception) { }

                            if (Globals.FlagDraftEntry != "NEEDSVALUE") // Draft opened
                            {
                                // Only the first parameter table that has a DocNum is changed:
                                // AddMode becomes "Y" and DocEntry points at the new draft. The
                                // loop then stops.
                                foreach (Hashtable paramList in pr.paramList)
                                {
                                    if (paramList.ContainsKey("DocNum"))
                                    {
                                        if (!paramList.Contains("AddMode"))
                                        {
                                            FormParam param = new FormParam(0, "AddMode", "A", "Y");
                                            paramList.Add("AddMode", param);
                                        }
                                        else
                                        {
                                            ((FormParam)paramList["AddMode"]).paramVal = "Y";
                                        }


                                        // A fresh FormParam replaces any existing DocEntry entry
                                        // as a whole, not only its value.
                                        FormParam newParam = new FormParam(0, "DocEntry", "N", Globals.FlagDraftEntry);
                                        if (!paramList.Contains("DocEntry"))
                                        {
                                            paramList.Add("DocEntry", newParam);
                                        }
                                        else
                                        {
                                            paramList["DocEntry"] = newParam;
                                        }
                                        try
                                        {
                                            // Errors from checking the changed parameters are
                                            // ignored, so printing goes on with the draft entry
                                            // set.
                                            Globals.VerifyParams(paramList);
                                        }
                                        catch (Exception) { }
                                        break;
                                    }
                                }

                                if (Globals.FlagDraftEntry != "") // If Flag == "", user cancelled draft Screen instead of saving
                                {
                                    // Opens the draft for preview. Only an entry that came from a
                                    // data add event is queued for deletion, and the Contains
                                    // check keeps the same entry from being queued twice.
                                    Globals.OpenPreviewDraft(Globals.FlagDraftEntry);

                                    if (Globals.FlagDraftEventType == SAPbouiCOM.BoEventTypes.et_FORM_DATA_ADD)
                                    {
                                        if (!Globals.PreviewDraftsToDelete.Contains(Globals.FlagDraftEntry))
                                            Globals.PreviewDraftsToDelete.Add(Globals.FlagDraftEntry, Globals.FlagDraftEntry);
                                    }
                                    // The form captured before the menu action is closed after a
                                    // saved draft; after a cancel it stays open.
                                    currSelForm.Close();
                                }

                                // Cleared so that a later draft request does not read a stale
                                // entry.
                                Globals.FlagDraftEntry = "";
                                return true;
                            }
                            else // Business One does not support FormData Event!
                            {
                                // The 10 second wait ended without an answer, so the user is told
                                // that the document was left as a draft and the request fails.
                                String s = "Business One does not support FormData Event for this kind of document.\nThe document was saved as a draft.";
                                SwissAddonFramework.UI.Dialogs.MessageBox.Show(s, "Ok");
                                throw new LayoutException(s);
                            }
                        }
                        else
                        {
                            throw new LayoutException("No Object Id configured in FormType Table for FormType :" + formType);
                        }
                    }
                    else
                    {
                        throw new LayoutException("Draft saving not possible for this type of document");
                    }


                }

                return true;
            }

            
            // From here the form is not handled through a draft. Form type "60014" in add mode and
            // forms "170" or "426" in add mode report an error and return false; every other case
            // returns true.
            if (formType == "60014" && pr.FormInAddMode)
            {                
                StatusBar.WriteError(LanguageManager.T("TALLANIX", "FormNotFinished"));
            }
            else if (formType == "170" || formType == "426")
            {
                if (pr.FormInAddMode)
                {
                    StatusBar.WriteError(LanguageManager.T("TALLANIX", "PaymentDraft"));
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Turns the candidate list into one selection and returns it, or returns null.
        /// Globals.selectedPrintDef carries the result, because the popup writes its choice there.
        /// </summary>
        private static PrintDef WaitForSelection(ArrayList printDefs, PrintdefResolver pr, String formType)
        {
            if (printDefs.Count > 0)
            {
                // The add-mode check runs only when at least one definition matched.
                if (!HandleAddMode(pr, formType))
                {
                    return null;
                }

                // With several matches the popup is opened. Outside Design mode the caller then
                // waits, with no time limit, polling every 200 ms until a choice is made or
                // abortPopup is set.
                if (printDefs.Count > 1)
                {
                    Globals.selectedPrintDef = null;
                    Globals.abortPopup = false;
                    Globals.OpenPrintDefPopup(printDefs);
                    // In Design mode the method does not wait, so it returns whatever the popup
                    // has set by then, and null if nothing.
                    if (pr.Mode != "Design")
                    {
                        System.Threading.ThreadStart newThread = delegate
                        {
                            while (Globals.selectedPrintDef == null && !Globals.abortPopup)
                            {
                                System.Threading.Thread.Sleep(200);
                            }
                        };

                        System.Threading.Thread thread = new System.Threading.Thread(newThread);
                        thread.SetApartmentState(System.Threading.ApartmentState.STA);
                        thread.Start();
                        thread.Join();
                    }
                }
                else
                {
                    // A single match is taken without asking.
                    Globals.selectedPrintDef = (PrintDef)printDefs[0];
                }
            }
            else
            {
                // With no match in Design mode, the definition form opens for the current form
                // type, and the method goes on to return Globals.selectedPrintDef as it stands.
                if (pr.Mode == "Design")
                {
                    rensaFen.LinkFields.formType = formType;
                    Globals.OpenPrnDefForm("");
                }
                else
                {
                    String s = "";
                    // The status message is shown only when a mode is set; @@FormType in the
                    // translated text is replaced by the form type.
                    if (pr.Mode != "")
                    {
                        s = LanguageManager.T("TALLANIX", "NoPrintDefFound");
                        s = s.Replace("@@FormType", formType);
                        B1Connector.GetB1Connector().Application.SetStatusBarMessage("zenterel Designer : " + s, SAPbouiCOM.BoMessageTime.bmt_Short, false);
                    }

                    // When the platform's own print menu for this request is enabled, the request
                    // may be handed over to it; skipLD is set just before the menu item is
                    // activated.
                    if(B1Connector.GetB1Connector().Application.Menus.Item(pr.menuID).Enabled)
                    {
                        if (!pr.isDocPrinting || pr.OrigFormType == "191" || pr.OrigFormType == "3002" || pr.OrigFormType == "655") // No Not allowed for payment and delivery because of payment or delivery confirmation
                        {
                            Globals.skipLD = true;
                            B1Connector.GetB1Connector().Application.ActivateMenuItem(pr.menuID);
                        }
                        else
                        {
                            Debug.WriteMessage("zenterel designer: " + s, Debug.DebugLevel.ERROR);
                        }

                    }
                                        
                    return null;
                }
            }

            // Matrix queries are prepared only on MSSQL. A failure there is shown in the status
            // bar, and the selection is still returned.
            if (Global.DbType == Global.DATABASE.MSSQL && Globals.selectedPrintDef != null)
            {
                try {
                    pr.layoutMatrixQueries = FillMatrixData(Globals.selectedPrintDef);               
                }
                catch (Exception ex) {
                    SwissAddonFramework.Messaging.StatusBar.WriteError(ex.Message);                    
                }
            }
            

            return Globals.selectedPrintDef;
        }

        /// <summary>
        /// Opens a selection grid for the chosen definition when it has a grid query and the mode
        /// is not Design. It uses the first parameter table in pr.paramList, and any error,
        /// including a missing selection, is only logged.
        /// </summary>
        public static void CheckSelectGrid(PrintdefResolver pr)
        {
            try
            {
                String fromType = ((FormParam)((Hashtable)pr.paramList[0])["FormType"]).paramVal;
                if (pr.Mode != "Design" && Globals.selectedPrintDef.gridQry != "")
                {
                    String sql = Globals.selectedPrintDef.gridQry;
                    String name = "";
                    int queryKey;
                    // The form's grid query combo (cGrdQryId) stores the key of a saved query, as the
                    // copy and language combos do: the grid runs that query's text.
                    if (int.TryParse(sql, out queryKey))
                    {
                        DbCommand cmd = SwissAddonFramework.Utils.SQL.CreateCommand(QueryUtils.FormatQuery("SELECT [QString] FROM [OUQR] WHERE [IntrnalKey] = @p0"));
                        DbParameter p = cmd.CreateParameter();
                        p.ParameterName = "@p0";
                        p.Value = queryKey;
                        cmd.Parameters.Add(p);
                        sql = Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar(cmd));
                    }
                    if (sql != "")
                        {
                            // A form type can have a text replacement that is applied to the query
                            // before the parameters are filled in; it is applied only when its
                            // replace text is not empty.
                            Hashtable container = TemplateData.replaceWithContainers;
                            if (container.Contains(fromType))
                            {
                                ReplaceWithContainer rwc = (ReplaceWithContainer)container[fromType];
                                String replace = rwc.replace;
                                String with = rwc.with;
                                if (replace != "")
                                    {
                                        sql = sql.Replace(replace, with);
                                    }
                             }

                            sql = Globals.ReplaceParam(sql, (Hashtable)pr.paramList[0], true);
                           
                            // Without a configured name, the grid is named "GridSelect" plus the
                            // form type.
                            if (Globals.selectedPrintDef.gridFTName != "")
                            {
                                name = Globals.selectedPrintDef.gridFTName;
                            }
                            else
                            {
                                name = "GridSelect" + fromType;
                            }

                            // The name is cut to 20 characters: "GridSelect" is 10 characters, so
                            // an 11 character form type gives 21 characters and loses its last
                            // one.
                            if (name.Length > 20)
                            {
                                name = name.Substring(0, 20);
                            }

                            new TALLANIX.View.SelectGrid(new TALLANIX.View.SelectGridParam(sql, name, name, 0, 0, 0, 0));
                        }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("zenterel designer : SelectGrid : " + ex.Message, Debug.DebugLevel.ERROR);
            }
        }


        /// <summary>
        /// Reads the candidate rows in query order and builds PrintDef objects from them. Outside
        /// Design mode it then keeps only the rows whose expressions hold, as described below.
        /// </summary>
        private static ArrayList FillPrintDef(String sql, String mode)
        {
            Debug.WLine("zenterel Designer : Start FillPrintDef ");
            ArrayList alTemp = new ArrayList();
            using (System.Data.Common.DbDataReader rs = QueryUtils.ExecuteQueries(sql, true))
            {
                // Card rows come first in the filtered query's order. Once a card row has been
                // seen, the first row without a card ends the reading: rows with cards "A", "A",
                // "", "" give two definitions. With no card rows at all, every row is kept.
                Boolean cardFound = false;
                while (rs.Read())
                {
                    String cardCode = rs["U_CardCode"].ToString();
                    if (cardCode != "")
                    {
                        cardFound = true;
                    }

                    if (cardFound && cardCode == "" && mode != "Design")
                    {
                        break;
                    }

                    // Every column is read with ToString, so the constructor gets empty strings
                    // rather than nulls for database nulls.
                    PrintDef pd = new PrintDef(rs["Code"].ToString(), rs["U_FormType"].ToString(), LD.ReplaceTextParam(rs["Name"].ToString()), cardCode, rs["U_PrnKey"].ToString(),
                    rs["U_PrnN"].ToString(), rs["U_PrnE"].ToString(), rs["U_PrnF"].ToString(), rs["U_PrnWord"].ToString(), rs["U_PrnExcel"].ToString(), rs["U_PrnSave"].ToString(),
                    rs["U_AttType"].ToString(), rs["U_FromAdr"].ToString(), rs["U_MailPrio"].ToString(), rs["U_ToAdr"].ToString(), rs["U_AddCC"].ToString(), rs["U_AddBCC"].ToString(), rs["U_Subject"].ToString(),
                    rs["U_EmailTxt"].ToString(), rs["U_LangCode"].ToString(), rs["U_Quality"].ToString(), rs["U_Res"].ToString(), rs["U_ExpPath"].ToString(), rs["PMExpr"].ToString(),
                        rs["U_GridQry"].ToString(), rs["U_GridFTName"].ToString(), rs["U_MailMode"].ToString(), rs["U_OpenExp"].ToString(), rs["U_HtmlBody"].ToString(), rs["U_NameId"].ToString(), rs["U_MatrixId"].ToString(), rs["U_AttNoMail"].ToString());

                    alTemp.Add(pd);
                }
            }

            Debug.WLine("zenterel Designer : End FillPrintDef");
            
            if (mode != "Design" && alTemp.Count > 0)
            {
                //Eval PrintDef Expressions if printing and list is not empty...
                ArrayList alIf = new ArrayList();
                ArrayList alElse = new ArrayList();
                Boolean expr = false;
                for (int l = 0; l < alTemp.Count; l++)
                {
                    PrintDef pd = (PrintDef)alTemp[l];
                    // "0" means the definition has no expression; such rows go straight to the
                    // fallback list.
                    if (pd.pmExpr != "0")
                    {
                        expr = true;
                        try
                        {
                            // The result is discarded. This call only tests whether the parameters
                            // can be filled in, and a failure moves the definition to the fallback
                            // list.
                            Globals.ReplaceParam(pd.pmExpr, pList, true);
                        }
                        catch (Exception)
                        {
                            alElse.Add(pd);
                            continue;
                        }
                        //Add Select stement for expressions
                        if (!pd.pmExpr.ToLower().Contains("select"))
                        {
                            pd.pmExpr = "SELECT CASE WHEN(" + pd.pmExpr + ") THEN 1 ELSE 0 END AS [Expression] /*FROM DUMMY*/";
                        }

                        // Any result other than "0" counts as true. A definition whose expression
                        // gives "0" goes into neither list.
                        String data = Globals.GetData(pd.pmExpr, pList);
                        if (data != "0")
                        {
                            alIf.Add(pd);
                        }
                    }
                    else
                    {
                        alElse.Add(pd);
                    }
                }
                // When any expression existed, the definitions whose expressions held win. If none
                // held, the fallback list is used. Example: A has no expression, B is true and C
                // is false, giving [B]; if B were false too, the result would be [A].
                if (expr)
                {
                    if (alIf.Count > 0)
                    {
                        alTemp = alIf;
                    }
                    else
                    {
                        alTemp = alElse;
                    }
                }
            }

            return alTemp;
        }


        /// <summary>
        /// Copies the row values into the fields. pmExpr must not be null, because it is trimmed.
        /// </summary>
        public PrintDef(String code, String formType, String name, String cardCode, String prnK, String prnN, String prnE, String prnF, String prnWord, String prnExcel,
            String prnSave, String attType, String fromAdr, String mailPrio, String toAdr, String addCC, String addBCC, String subject, String emailTxt, String langCode,
            String quality, String res, String expPath, String pmExpr, String gridQry, String gridFTName, String mailMode, String openExp, String htmlBody, String nameId, String matrixId,
            String noMailIfNoAttachment)
        {

            this.code = code;
            this.formType = formType;
            this.name = name;
            this.cardCode = cardCode;
            this.prnK = prnK;
            this.prnN = prnN;
            this.prnE = prnE;
            this.prnF = prnF;
            this.prnWord = prnWord;
            this.prnExcel = prnExcel;
            this.prnSave = prnSave;
            this.attType = attType;
            this.fromAdr = fromAdr;
            this.mailPrio = mailPrio;
            this.toAdr = toAdr;
            this.addCC = addCC;
            this.addBCC = addBCC;
            this.subject = subject;
            this.emailTxt = emailTxt;
            this.langCode = langCode;
            this.quality = quality;
            this.expPath = expPath;
            this.res = res;
            this.pmExpr = pmExpr.Trim();
            this.gridQry = gridQry;
            this.gridFTName = gridFTName;
            this.mailMode = mailMode;
            this.openExp = openExp;
            this.htmlBody = htmlBody;
            this.nameId = nameId;
            this.matrixId = matrixId;
            this.noMailIfNoAttachment = noMailIfNoAttachment =="Y";

        }

        /// <summary>
        /// Returns a table from layout id to a table from query name to the rewritten query text,
        /// for the layouts attached to an active definition. A definition without a form type gives
        /// an empty table.
        /// </summary>
        public static Hashtable FillMatrixData(PrintDef pd)
        {
            Hashtable matrixQueries = new Hashtable();
            String formType = pd.formType;
            if (formType != "")
            {
                // Only layouts of a definition whose status is 0 or null are read, in the order
                // the reader returns them.
                using (DbDataReader record = QueryUtils.ExecuteQueries("SELECT T0.[U_LayoutId],T3.[U_Category], T3.[U_UseDataId] " +
                        " FROM [@TALLANIX_PRNDEFORD] T0 INNER JOIN [@TALLANIX_PRNDEF] T1 ON T0.[Code] = T1.[Code] INNER JOIN [@TALLANIX_LAYOUT] T3 ON T0.[U_LayoutId] = T3.[Code] WHERE (T1.[U_Status] = 0 OR T1.[U_Status] IS NULL) AND T0.[Code] = '" + pd.code + "'" , true))
                {

                    while (record.Read())
                    {
                        String layoutId = record["U_LayoutId"].ToString();
                        // In SQL Server LIKE, the bracketed characters match a literal "$[$", so
                        // only sources whose first query, and second query if present, refer to
                        // form items are read, in LineId order.
                        String sqlSources = "SELECT T0.[QName] AS [QName],T0.[QString] AS [QString],[U_LinkFld],T1.[QName] AS [QName2], " +
			      "T1.[QString] AS [QString2],[U_LinkFld2] FROM [@TALLANIX_LAYOUTSRC]  " +
			      "LEFT OUTER JOIN [OUQR] T0 ON T0.[IntrnalKey] = [@TALLANIX_LAYOUTSRC].[U_QueryId]  " +
			      "LEFT OUTER JOIN [OUQR] T1 ON T1.[IntrnalKey] = [@TALLANIX_LAYOUTSRC].[U_QueryId2]  " +
			      "WHERE (T1.[IntrnalKey] IS NULL OR T1.[IntrnalKey]>0) AND T0.[IntrnalKey]>0 " +
                  //Find only queries that contain $[$ References, so no database specific data query gets overwritten...
                  " AND T0.[QString] LIKE '%[$][[][$]%' AND (T1.[QString] LIKE '%[$][[][$]%' OR T1.[QString] IS NULL) " + 
                 
                  " AND [Code]='" + layoutId + "' ORDER BY [LineId]";

                        Hashtable queries = new Hashtable();
                        using (DbDataReader rs = QueryUtils.ExecuteQueries(sqlSources, true))
                        {
                            while (rs.Read())
                            {
                                // The first query is used when it contains "$[$"; otherwise the
                                // second query and its name are used.
                                String queryString = rs["QString"].ToString();
                                String queryName = "";
                                if (queryString.Contains("$[$"))
                                {
                                    queryName = rs["QName"].ToString();
                                }
                                else
                                {
                                    queryName = rs["QName2"].ToString();
                                    queryString = rs["QString2"].ToString();
                                }

                                // The first query per name in LineId order wins. The dedupe check
                                // uses the name after spaces are removed.
                                queryName = queryName.Replace(" ", "");
                                if (!queries.Contains(queryName))
                                {
                                    queries.Add(queryName, queryString);
                                }
                            }
                        }
                        String useDataId = record["U_UseDataId"].ToString();
                        String category = record["U_Category"].ToString();


                        // Queries from a semantic SQL data source are added when the layout names
                        // one other than "MasterData". Names already taken by the layout's own
                        // sources are skipped, so those take precedence.
                        if (useDataId != "" && useDataId != "MasterData" && (TALLANIX.SemanticLayer.SemanticManager.GetManager().GetDataSourceFromDataSrcId(category, useDataId) is TALLANIX.SemanticLayer.Sql.ISqlDataSource))
                        {
                            String formT = formType;
                            if (formType == "")
                            {
                                formT = "all";
                            }
                            // A data source missing from the "all" entry of its category stops the
                            // whole fill with a LayoutException.
                            if (!Globals.Categories[category]["all"].DataSourceExists(useDataId))
                            {
                                throw new LayoutException("UseData : " + useDataId + " for FormType " + formT + " not Found. Maybe the Package isn't installed.");
                            }

                            TALLANIX.SemanticLayer.Sql.ISqlDataSource usedDataSource = TALLANIX.SemanticLayer.SemanticManager.GetManager().GetSqlDataSourceFromDataSrcId(category, useDataId);
                            foreach (TALLANIX.SemanticLayer.Sql.SqlSourceParam sources in usedDataSource.GetSources())
                            {
                                String s1 = sources.QueryString;
                                String s2 = sources.QueryString2;
                                String queryString = "";
                                String queryName = "";
                                // The first query wins when it refers to form items; otherwise the
                                // second does, if present. When neither does, the query text stays
                                // empty and the source is skipped.
                                if (s1.Contains("$[$"))
                                {
                                    queryString = s1;
                                    queryName = sources.QueryName;
                                }
                                else if (s2 != null && s2.Contains("$[$"))
                                {
                                    queryString = s2;
                                    queryName = sources.QueryName2;
                                }

                                queryName = queryName.Replace(" ", "");
                                if (queryString != "" && !queries.Contains(queryName))
                                {
                                    queries.Add(queryName, queryString);
                                }
                            }
                        }
                        
                        // Layouts with no qualifying query are left out of the result.
                        if (queries.Count > 0)
                            matrixQueries.Add(layoutId, queries);
                    }
                }
                // Values and keys are copied into lists first, because assigning a Hashtable entry
                // while enumerating its keys would invalidate the enumerator.
                System.Collections.IList qs = new ArrayList(matrixQueries.Values);
                foreach (Hashtable sources in qs)
                {
                    System.Collections.IList keys = new ArrayList(sources.Keys);
                    foreach (String srcKey in keys)
                    {
                        // Each query is replaced by its rewritten form. An exception from
                        // ScrapeMatrix ends FillMatrixData, and WaitForSelection reports it.
                        String queryString = ScrapeMatrix((String)sources[srcKey]);
                        sources[srcKey] = queryString;
                    }
                }
            }
            return matrixQueries;
        }


        /// <summary>
        /// Rewrites one query so that the rows of a form matrix or grid become SQL. It returns the
        /// new text, which is empty when the query names no form items, the item is not a matrix or
        /// grid, or no rewrite takes place.
        /// </summary>
        private static String ScrapeMatrix(String qString)
        {
            String parKeyVals = "";
            Exception matrixError = null;
            // Runs the @@Action steps on the last activated form and removes them from qString;
            // the returned old values are restored at the end.
            Hashtable parVals = ExecuteActions(ref qString);

            Hashtable parames = Globals.GetColumns(qString);
            if (parames.Count > 0)
            {
                String matrixId = "";
                foreach (string matValue in parames.Keys)
                {
                    // The matrix id comes from the first key the Hashtable yields; for a key such
                    // as "$[$mx.col]" it is "mx".
                    matrixId = GetMatrixId(matValue);
                    break;
                }

                if (matrixId != "")
                {
                    ArrayList alMatrix = new ArrayList();

                    
                    try
                    {                        
                        // Looks up the item on the last activated form. An unknown id throws, and
                        // the exception is kept and passed on after the restore below.
                        Item currItem = RensaFen.LastActivatedForm.Items.Item(matrixId);

                        if ((currItem.Type == BoFormItemTypes.it_MATRIX || currItem.Type == BoFormItemTypes.it_GRID))
                        {
                            // A disabled or hidden item is refused with an error, passed on
                            // below.
                            if (currItem.Enabled && currItem.Visible)
                            {
                                
                                //New Matrix to Table
                                String tempTableName = "";
                                String repeatSection = "";
                                String followerSQL = "";

                                // The three values are filled only when the query contains
                                // @@MatrixToTable; otherwise tempTableName stays empty and the
                                // inline branch runs.
                                GetMatrixParams(qString, ref tempTableName, ref repeatSection, ref followerSQL);

                                    String strXML = "";
                                    Boolean forceNativeXML = false;
                                    if (currItem.Type == BoFormItemTypes.it_MATRIX)
                                    {
                                        strXML = ((SAPbouiCOM.Matrix)currItem.Specific).SerializeAsXML(SAPbouiCOM.BoMatrixXmlSelect.mxs_All);
                                        forceNativeXML = true;
                                    }
                                    else
                                    {
                                        // Grid serialization is used only above this version
                                        // value. Otherwise the exception is passed on below.
                                        if (Globals.CompanyVersion > 880160)
                                        { //SerializeAs XML Not availalbe in all prior versions
                                            strXML = GetXmlFromGrid(currItem);
                                        }
                                        else
                                        {                                           

                                            throw new Exception("SerializeAsXML not implemented for this SAP Version. Update to SAP 8.8 SP00 PL10+ to use it.");

                                        }                                                                 
                                    }

                                    // Each row becomes a table from column uid to value. A matrix
                                    // uses Matrix/Rows/Row with Columns/Column, and a grid data
                                    // table uses DataTable/Rows/Row with Cells/Cell.
                                    XmlDocument doc = new XmlDocument();
                                    doc.LoadXml(strXML);                                   
                                    XmlNodeList rowNodeList = null;

                                    String pathSelect = "Columns/Column";

                                    if (forceNativeXML)
                                    {
                                        rowNodeList = doc.SelectNodes("Matrix/Rows/Row");
                                    }
                                    else
                                    {                                       
                                        pathSelect = "Cells/Cell";
                                        rowNodeList = doc.SelectNodes("DataTable/Rows/Row");                                      
                                    }                                    

                                    for (int i = 0; i < rowNodeList.Count; i++)
                                    {
                                        Hashtable newRow = new Hashtable();

                                        XmlNode rowNode = rowNodeList.Item(i);

                                        foreach (XmlNode node in rowNode.SelectNodes(pathSelect))
                                        {
                                            // The first child node holds the uid and the second
                                            // the value; when a uid repeats, its first value is
                                            // kept.
                                            String columnUid = node.ChildNodes.Item(0).InnerText;
                                            String colVal = node.ChildNodes.Item(1).InnerText;
                                            if (!newRow.Contains(columnUid))
                                            {
                                                newRow.Add(columnUid, colVal);
                                            }
                                        }
                                        alMatrix.Add(newRow);
                                    }

                                // Builds one statement per row. The first row gives "SELECT
                                // <section> INTO #t" and each later row gives "INSERT INTO #t
                                // SELECT <section>", each with its $[$matrix.column] references
                                // replaced by the quoted, quote-doubled values. With no rows, only
                                // the trailing SQL is left.
                                if (tempTableName != "")
                                {
                                    String currentLine = "";
                                    String sqlBegin = "SELECT ";
                                    String sqlIns = "INTO " + tempTableName;
                                    String sqlIn2 = "INSERT INTO " + tempTableName + " SELECT ";

                                    foreach (Hashtable row in alMatrix)
                                    { 

                                        currentLine = repeatSection;

                                        foreach (String colUId in row.Keys)
                                        {
                                            currentLine = currentLine.Replace("$[$" + matrixId + "." + colUId + "]", "'" + ((String)row[colUId]).Replace("'","''")  + "'");
                                        }
                                        // Example: a section " $[$mx.a] AS A" with rows "v1" and
                                        // "v2" gives "SELECT   'v1' AS A INTO #T", then "INSERT
                                        // INTO #T SELECT   'v2' AS A ", each on its own line.
                                        parKeyVals = parKeyVals + sqlBegin + " " + currentLine + " " + sqlIns + System.Environment.NewLine;

                                        sqlBegin = sqlIn2;
                                        sqlIns = "";
                                    }

                                    parKeyVals += followerSQL;
                                }
                                else
                                {

                                    // Inline mode: the part of the query up to valueEnd is
                                    // repeated for the first row, and each later row uses an
                                    // INSERT INTO #Selected built from the text after the last
                                    // select.
                                    int posSelect = -1;
                                    int posInto = -1;
                                    int posEnd = -1;
                                    String selectInsert = "";


                                    // Searches for the first "into" after the first "select",
                                    // ignoring case.
                                    posInto = qString.ToLower().IndexOf("into", qString.ToLower().IndexOf("select") + 6);
                                    int valueEnd = 0;
                                    if (posInto != -1)
                                    {

                                        // The scans skip spaces forward and then run to the next
                                        // space, '*' or carriage return; reaching the end of the
                                        // text throws a LayoutException.
                                        int valueStart = posInto + 5;

                                        String currentLine = "";
                                        try
                                        {
                                            do
                                            {
                                                valueStart++;
                                                currentLine = qString.Substring(valueStart, 1);
                                            } while (currentLine == " ");
                                        }
                                        catch (Exception)
                                        {
                                            throw new LayoutException("Error finding Start of Value");
                                        }

                                        valueEnd = valueStart;
                                        currentLine = "";
                                        try
                                        {
                                            do
                                            {
                                                valueEnd++;
                                                currentLine = qString.Substring(valueEnd, 1);
                                            } while (currentLine != " " && currentLine != "*" && currentLine != "\r");
                                        }
                                        catch (Exception)
                                        {
                                            throw new LayoutException("Error finding End of Value");
                                        }
                                    }

                                    // valueEnd never ends up before posInto.
                                    posEnd = posInto;
                                    if (valueEnd < posInto)
                                    {
                                        valueEnd = posInto;
                                    }


                                    // Without an "into", the loop keeps the last position where
                                    // "end" was found, because it stops only when the next search
                                    // fails; with no "end" at all, posEnd stays -1.
                                    if (posInto == -1)
                                    {
                                        // Find end
                                        do
                                        {
                                            posEnd = posInto;
                                            posInto = qString.ToLower().IndexOf("end", posEnd + 1);
                                        } while (posInto != -1);
                                    }

                                    if (valueEnd < posEnd)
                                    {
                                        valueEnd = posEnd;
                                    }

                                    // Points at the space after the last "select ", ignoring case.
                                    posSelect = qString.ToLower().LastIndexOf("select ") + 6;

                                    // With no end marker found, the INSERT takes the text up to
                                    // the end of the query.
                                    if (posEnd == -1)
                                    {
                                        posEnd = qString.Length;
                                    }

                                    if (posSelect != -1)
                                    {
                                        selectInsert = "INSERT INTO #Selected SELECT " + qString.Substring(posSelect, posEnd - posSelect);
                                    }

                                    // For the first row, the query prefix up to valueEnd is used,
                                    // and each later row uses the INSERT text. Every column uid in
                                    // it is replaced by the row's quote-doubled value, with no
                                    // quotes added.
                                    String newString = qString.Substring(0, valueEnd);

                                    foreach (Hashtable row in alMatrix)
                                    { 
                                        foreach (String colUId in row.Keys)
                                        {

                                            newString = newString.Replace(colUId, ((String)row[colUId]).Replace("'", "''"));

                                        }
                                        parKeyVals = parKeyVals + newString + " " + Environment.NewLine;
                                        newString = selectInsert;
                                    }

                                    // The rest of the query after valueEnd is appended once, after
                                    // all rows.
                                    parKeyVals += qString.Substring(valueEnd, qString.Length - valueEnd);

                                }

                                
                            }
                            else
                            {
                                throw new LayoutException("zenterel Designer : Matrixdata for this Type is not supported!");
                            }
                        }
                        else
                        {
                            // Other item types only get a status bar error, and the query comes
                            // back empty.
                            StatusBar.WriteError("zenterel Designer : MatrixToTable -> Could not get data from Matrix. Item " + matrixId + " is not a valid Matrix or Grid");
                        }
                    }
                    catch (Exception ex) { matrixError = ex; }
                }
            }

            // Restores the values that the actions replaced. This runs even when reading the
            // matrix failed; the failure is passed on after it.
            foreach (string itemId in parVals.Keys)
            {
                // Each restore uses SetFormValue with the value recorded when the action ran.
                Item item = RensaFen.LastActivatedForm.Items.Item(itemId);
                SetFormValue(item, "", 0, (String)parVals[itemId]);
            }
            if (matrixError != null)
            {
                throw matrixError;
            }

                
            return parKeyVals;

        }

        /// <summary>
        /// Serializes only the data of the grid's DataTable, in the DataTable/Rows/Row layout that
        /// ScrapeMatrix reads.
        /// </summary>
        private static String GetXmlFromGrid(SAPbouiCOM.Item itm)
        {
            return ((SAPbouiCOM.Grid)itm.Specific).DataTable.SerializeAsXML(SAPbouiCOM.BoDataTableXmlSelect.dxs_DataOnly);
        }


        public static void GetMatrixParams(String qString, ref String tempTableName, ref String repeatSection, ref String followerSQL)
        {

            int posStart = qString.IndexOf("@@MatrixToTable");
            if (posStart != -1)
            {
                // 15 is the length of "@@MatrixToTable", so the search for "[[" starts right after
                // the marker.
                int posEnd = qString.IndexOf("[[", posStart + 15);
                if (posEnd == -1)
                {
                    throw new LayoutException("Error finding Start of TableName [[");
                }
                int posSpace = qString.IndexOf(" ", posEnd);
                if (posSpace == -1)
                {
                    throw new LayoutException("Error finding End of TableName defined by a Space Character");
                }

                // The table name runs from after "[[" to the first space; a name without "#" is
                // made a temporary table by adding one.
                tempTableName = qString.Substring(posEnd + 2, posSpace - (posEnd + 2));


                int posEnd2 = qString.IndexOf("]]", posEnd);
                if (posEnd2 == -1)
                {
                    throw new LayoutException("Error finding End of MatrixToTable ]]");
                }

                // The repeated section starts at that space and ends before the first "]]" after
                // "[[". Everything after "]]" is the SQL that follows.
                repeatSection = qString.Substring(posSpace, posEnd2 - posSpace);
                followerSQL = qString.Substring(posEnd2 + 2, qString.Length - (posEnd2 + 2));

                String oTableName = tempTableName;
                if (!tempTableName.Contains("#"))
                {
                    tempTableName = "#" + tempTableName;
                }

                // Only when the first mention of the name in the following SQL is not already
                // preceded by "#" are all mentions replaced by the temporary table name.
                int posFollSQL = followerSQL.IndexOf(oTableName);
                if (posFollSQL != -1)
                {
                    String checkHash = followerSQL.Substring(posFollSQL-1, 1);
                    if (checkHash != "#")
                    {
                        followerSQL = followerSQL.Replace(oTableName, tempTableName);
                    }
                }
                
            }
        }

        /// <summary>
        /// Takes the text from index 3, just past "$[$", up to the first '.'; "$[$mx.col]" gives
        /// "mx". Without a '.', a LayoutException is thrown.
        /// </summary>
        private static String GetMatrixId(String s)
        {
            int r = 0;

            r = s.IndexOf('.', 3);
            if (r == -1)
            {
                throw new LayoutException("Error in SQL-String " + s + "\n . expected");
            }

            String matrix = s.Substring(3, r - 3);

            return matrix;
        }

        /// <summary>
        /// Takes the text between the first '.' after index 3 and the next ']'; "$[$mx.col]" gives
        /// "col".
        /// </summary>
        private static String GetColumnId(String s)
        {
            int r = 0;
            int r2 = 0;

            r = s.IndexOf('.', 3);
            if (r == -1)
            {
                throw new LayoutException("Error in SQL-String " + s + "\n . expected");
            }

            r2 = s.IndexOf(']', r);
            if (r2 == -1)
            {
                throw new LayoutException("Error in SQL-String " + s + "\n . expected");
            }

            String matrix = s.Substring(r+1, r2 - r - 1);

            return matrix;
        }

        /// <summary>
        /// Applies the actions found in the query to the last activated form and returns item id to
        /// old value for each value set. Any failure stops the rest silently and returns what was
        /// recorded so far, so those values can still be restored.
        /// </summary>
        private static Hashtable ExecuteActions(ref String qString)
        {
            Hashtable parVals = new Hashtable();

            try
            {
                // qString is passed by ref, so the action markers that GetActions removes stay
                // removed even when a later step fails.
                ArrayList actions = GetActions(ref qString);
                SAPbouiCOM.Item item = null;
                foreach (LDAction action in actions)
                {

                    item = RensaFen.LastActivatedForm.Items.Item(action.itemId);

                    switch (action.type)
                    {
                        case LDAction.LDActionType.Val:
                            // A second value action on the same item makes Add throw, which ends
                            // the loop through the catch below.
                            String oldVal = SetFormValue(item, "", 0, action.value);
                            parVals.Add(action.itemId, oldVal);
                            break;
                        case LDAction.LDActionType.Click:
                            item.Click();
                            break;
                    }

                }
            }
            catch (Exception) { }
            return parVals;
        }

        private static ArrayList GetActions(ref String qString)
        {
            ArrayList alActions = new ArrayList();
            int posStart = 0;
            int valEnd = 0;
            do
            {
                posStart = qString.IndexOf("@@Action", 0);

                if (posStart != -1)
                {
                    LDAction action = new LDAction();
                    // The item id is taken from the first "$[$" in the string up to the next "]".
                    int posStartItem = qString.IndexOf("$[$");

                    if (posStartItem == -1)
                    {
                        throw new LayoutException("Item Id StartPos Expected in Action");
                    }

                    int posEndItem = qString.IndexOf("]", posStartItem);

                    if (posEndItem == -1)
                    {
                        throw new LayoutException("Item Id EndPos Expected in Action");
                    }

                    action.itemId = qString.Substring(posStartItem + 3, posEndItem - posStartItem - 3);

                    Boolean valSet = false;
                    // An "=" found less than 20 characters after the marker makes this a value
                    // action; otherwise it is a click.
                    int cPos = qString.IndexOf("=", posEndItem);

                    if (cPos - posStart < 20)
                    {
                        valSet = true;
                        action.type = LDAction.LDActionType.Val;

                        String currentLine = "";
                        try
                        {
                            do
                            {
                                cPos++;
                                currentLine = qString.Substring(cPos, 1);
                            } while (currentLine == " ");
                        }
                        catch (Exception)
                        {
                            throw new LayoutException("Error finding Start of Value");
                        }

                        valEnd = cPos;
                        currentLine = "";
                        try
                        {
                            do
                            {
                                valEnd++;
                                currentLine = qString.Substring(valEnd, 1);
                            } while (currentLine != " " && currentLine != "\r" && currentLine != "*");
                        }
                        catch (Exception)
                        {
                            throw new LayoutException("Error finding End of Value");
                        }

                        // The value runs from the first non-space after "=" up to the next space,
                        // carriage return or '*'.
                        action.value = qString.Substring(cPos, valEnd - cPos);
                    }



                    // A click action consumes the text after the item reference up to the next
                    // space, carriage return or '*'.
                    if (!valSet)
                    {
                        action.type = LDAction.LDActionType.Click;
                        String currentLine = "";
                        valEnd = posEndItem;
                        do
                        {
                            valEnd++;
                            currentLine = qString.Substring(valEnd, 1);
                        } while (currentLine != " " && currentLine != "\r" && currentLine != "*");

                    }

                    alActions.Add(action);
                    // Removes the action text up to valEnd before the next search, so each pass
                    // finds the next marker.
                    qString = qString.Remove(posStart, valEnd - posStart);
                }
            } while (posStart != -1);

            return alActions;
        }

        /// <summary>
        /// Writes setVal to a plain form item and returns the previous value; ExecuteActions and
        /// the restore in ScrapeMatrix both use it. A non-empty colId throws.
        /// </summary>
        private static String SetFormValue(object item, String colId, int row, String setVal)
        {
            String oldVal = "";
            if (colId != "")
            {
                throw new LayoutException("SetFormValue Matrix not implemented!");
            }

            SAPbouiCOM.Item itm = (SAPbouiCOM.Item)item;
            switch (itm.Type)
            {
                case BoFormItemTypes.it_EDIT:
                case BoFormItemTypes.it_EXTEDIT:
                case BoFormItemTypes.it_LINKED_BUTTON:
                    // Edit, extended edit and linked button items are read and written through
                    // their EditText value.
                    oldVal = ((SAPbouiCOM.EditText)itm.Specific).Value;
                    ((SAPbouiCOM.EditText)itm.Specific).Value = setVal;
                    break;
                case BoFormItemTypes.it_COMBO_BOX:
                    // A combo box reports the value of its selected entry and selects the new
                    // entry by value.
                    oldVal = ((SAPbouiCOM.ComboBox)itm.Specific).Selected.Value;
                    ((SAPbouiCOM.ComboBox)itm.Specific).Select(setVal);
                    break;
                // A check box reports "Y" or "N", and it is checked only when setVal is exactly
                // "Y".
                case BoFormItemTypes.it_CHECK_BOX:
                    if (((SAPbouiCOM.CheckBox)itm.Specific).Checked)
                    {
                        oldVal = "Y";
                    }
                    else
                    {
                        oldVal = "N";
                    }

                    if (setVal == "Y")
                    {
                        ((SAPbouiCOM.CheckBox)itm.Specific).Checked = true;
                    }
                    else
                    {
                        ((SAPbouiCOM.CheckBox)itm.Specific).Checked = false;
                    }

                    break;
                default:
                    // Other item types are left unchanged, and this text is returned as the old
                    // value; restoring it later also leaves the item unchanged.
                    oldVal = "Not Supported Control";
                    break;
            }

            return oldVal;
        }
    }


    
}
