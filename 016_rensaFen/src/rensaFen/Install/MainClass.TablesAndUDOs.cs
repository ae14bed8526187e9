/*
 * Creates or extends the add-on's user tables and fields, adjusts the size or type of fields that
 * already exist, migrates stored data for older database versions and registers user-defined
 * objects on those tables. AddTablesAndUDOs runs the table section in a loop of at most three
 * passes, which ends once CheckTablesAndFields returns an empty string. It then runs one-off data
 * updates and a second loop of at most three passes, which ends once AllUDOInstalled reports true.
 * Nearly every table, field or object step has its own try block, so one failure is logged and the
 * later steps still run. The method returns -3 when either loop needed a second pass, -99 when a
 * layout migration fails, and otherwise 1 or 0.
 */
#region

using System;
using System.Collections;
using System.Data.Common;
using System.Runtime.InteropServices;
using SAPbobsCOM;
using SAPbouiCOM;
using rensaFen.Data;
using rensaFen.DI;
using LayoutHelper;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Dialogs;
using Application = SAPbouiCOM.Application;
using BoYesNoEnum = SAPbobsCOM.BoYesNoEnum;
using UserTable = rensaFen.DI.UserTable;
using UserObject = rensaFen.DI.UserObject;

#endregion

namespace rensaFen.Install
{
    public partial class MainClass
    {
        //##############################################
        public static int AddTablesAndUDOs()
        {
            // iret starts at 0. Each table or object block that finishes without an exception sets
            // it to 1, and nothing ever resets it. A later failure therefore does not undo an
            // earlier 1, and the final return is 1 as soon as any block has succeeded.
            int iret = 0;
            // Holds a valid-value list that maps a code to a description and is handed to
            // addField. A new Hashtable is built for each list, and one instance is shared by two
            // fields of the PARAM table.
            Hashtable hsave;

            // The UI application object is fetched once and used for all status bar messages and
            // for the message boxes of the migration steps. The DI company object, by contrast, is
            // fetched again from the connector at each use.
            var app = B1Connector.GetB1Connector().Application;

            app.SetStatusBarMessage("Add/Update Tables...", BoMessageTime.bmt_Short, false);

            // The seed value only has to be non-empty so that the loop body runs at least once.
            // After each pass the variable takes the result of CheckTablesAndFields. An empty
            // result ends the loop and any other result starts another pass.
            string ret3 = "FrstPass";
            int icnt3 = 0;
            // Passes are capped at three. For example, if the first check returns non-empty text,
            // a second pass runs with icnt3 = 2. Whatever the later checks return, the test after
            // the loop then returns -3, because more than one pass was needed.
            while ((ret3 != "") && (icnt3 < 3))
            {
                icnt3++;
                Debug.WLine("zenterel designer : Table Install : " + icnt3);
                // Before each pass, finalizers run, a collection runs and finalizers run again.
                // Any wrapper from a previous pass whose finalizer releases COM objects is
                // therefore finished before new metadata objects are created.
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();

                app.SetStatusBarMessage("MAIN...", BoMessageTime.bmt_Short, false);
                // oUt is reused for every table in the pass. Each block assigns a new wrapper to
                // it, and each catch sets it to null and forces a collection, so the failed object
                // can be finalized before the next table is attempted.
                UserTable oUt = null;
                try
                {
                    // MAIN is a master data table of settings. Each addField call passes an alias,
                    // a description, a field type, a size, a yes/no flag and a default value. In
                    // this table, every field declared with the yes flag also gets a default
                    // value, for example '1', 'Y', 'N', '0' or a number as text.
                    oUt = new UserTable(prefix + "MAIN", "TALLANIX Maindata", BoUTBTableType.bott_MasterData);

                    oUt.addField("SQLConn", "SQL Connection", BoFieldTypes.db_Alpha, 250, BoYesNoEnum.tNO, "");

                    oUt.addField("Lang", "SQL Connection", BoFieldTypes.db_Alpha, 2, BoYesNoEnum.tNO, "");
                    
                    oUt.addField("Version", "Version", BoFieldTypes.db_Alpha, 25, BoYesNoEnum.tNO, "");
                    
                    oUt.addField("PrwWnd", "Preview - Window - Mode", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "1");
                    
                    oUt.addField("PrwSize", "Preview - Size", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "Y");

                    oUt.addField("LogQuery", "Log Queries", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("DefPrint", "Force Default Printer", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("SetFlagP", "Set Printflag Printing", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "Y");
                    oUt.addField("SetFlagE", "Set Printflag Emailing", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("SetFlagF", "Set Printflag Faxing", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("SetFPDF", "Set Printflag PDF", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    
                    oUt.addField("SelAuto", "Select all Rows in SelectGrid", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    // The SelectGrid fields are numeric with size 4, but their defaults are passed
                    // as text: '100', '100', '20', '20', '780' and '464'. All of these fit in four
                    // digits.
                    oUt.addField("SelGrdX", "SelectGrid X", BoFieldTypes.db_Numeric, 4, BoYesNoEnum.tYES, "100");
                    oUt.addField("SelGrdY", "SelectGrid Y", BoFieldTypes.db_Numeric, 4, BoYesNoEnum.tYES, "100");
                    oUt.addField("SelStepX", "SelectGrid Step X", BoFieldTypes.db_Numeric, 4, BoYesNoEnum.tYES, "20");
                    oUt.addField("SelStepY", "SelectGrid Step Y", BoFieldTypes.db_Numeric, 4, BoYesNoEnum.tYES, "20");
                    oUt.addField("SelWidth", "SelectGrid Width", BoFieldTypes.db_Numeric, 4, BoYesNoEnum.tYES, "780");
                    oUt.addField("SelHeight", "SelectGrid Height", BoFieldTypes.db_Numeric, 4, BoYesNoEnum.tYES, "464");
                    // The SMTP settings are alpha fields without defaults. The port is kept as 12
                    // characters of text rather than a number, so any numeric use needs a
                    // conversion. SmtpNtfy and MailMode below differ from these fields: they are
                    // declared with the yes flag and the default '0'.
                    oUt.addField("SmtpSrv", "Smtp Server", BoFieldTypes.db_Alpha, 250, BoYesNoEnum.tNO, "");
                    oUt.addField("SmtpPort", "Smtp Port", BoFieldTypes.db_Alpha, 12, BoYesNoEnum.tNO, "");
                    oUt.addField("SmtpUser", "Authenticate User", BoFieldTypes.db_Alpha, 50, BoYesNoEnum.tNO, "");
                    oUt.addField("SmtpPass", "Authenticate Password", BoFieldTypes.db_Alpha, 50, BoYesNoEnum.tNO, "");
                    oUt.addField("SmtpSSL", "Use SSL", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tNO, "");
                    oUt.addField("SmtpNtfy", "Delivery Notify", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "0");

                    oUt.addField("MailMode", "Mail mode", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "0");
                    
                    oUt.addField("BBTimer", "Batch Pollintervall", BoFieldTypes.db_Numeric, 4, BoYesNoEnum.tNO, "");
                    
                    oUt.addField("InUpdate", "Print in Update Mode", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "Y");
                    
                    oUt.addField("SpcToNBSP", "Space to NBSP Conv.", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tNO, "");
                    
                    oUt.addField("InstLock", "Install Lock", BoFieldTypes.db_Alpha, 50, BoYesNoEnum.tNO, "");
                    
                    oUt.addField("TextBR", "Write back <br> in editor", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    
                    oUt.addField("EndPrint", "Wait for Endprint", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    
                    oUt.addField("SimpleJob", "Use Simple Printjob Names", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    
                    oUt.addField("AddSig", "Add OL Signature", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    
                    oUt.addField("AutoDraft", "Autom. handle TALLANIX_DRAFT", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    
                    oUt.addField("ShowStatus", "Not Show Status", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    
                    oUt.addField("AutoMeta", "Allow Metatext Update", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "Y");
                    
                    oUt.addField("ExtPath", "Extend external Path", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tNO, "N");
                    
                    oUt.addField("PaneParam", "Matrix Param current Pane", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tNO, "Y");

                    oUt.addField("BNewL", "Email Body Auto NewLine", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tNO, "Y");

                    oUt.addField("SoftScale", "Use Soft Scaling upon Printing", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tNO, "N");

                    // This line is reached only when every addField call above ran without
                    // throwing. A failure part way through skips the remaining MAIN fields for
                    // this pass, and the check at the end of the pass decides whether the whole
                    // section runs again.
                    iret = 1;

                }
                catch (Exception excp)
                {
                    // The wrapper is dropped and a collection is forced, so any COM object it
                    // holds can be released before the next table is attempted. Only the exception
                    // message is logged, not the stack trace.
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                app.SetStatusBarMessage("CATEGORIES...", BoMessageTime.bmt_Short, false);

                try
                {
                    // CATEGORIES has no object type and receives rows rather than fields. Each
                    // entry of validCategories is split on dots, and the first two pieces are
                    // passed to addData with a null third argument.
                    oUt = new UserTable(prefix + "CATEGORIES", "TALLANIX Category", BoUTBTableType.bott_NoObject);
                    foreach (string s in validCategories)
                    {
                        //Add Categories
                        var spl = s.Split('.');
                        // For example, the entry 'A.B' gives spl[0] = 'A' and spl[1] = 'B'. An
                        // entry without a dot has no spl[1]; the resulting
                        // IndexOutOfRangeException is caught by the same empty handler as a
                        // duplicate, and the entry is skipped. Pieces after a second dot are
                        // ignored.
                        try
                        {
                            oUt.addData(spl[0], spl[1], null);
                        }
                        catch (Exception)
                        {
                            // Ignore it as it will throw errow if the record already exists.
                        }
                    }
                    // iret is set even when every addData call failed, because those failures are
                    // swallowed inside the loop. Only a failure while constructing the table
                    // wrapper skips this line.
                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                app.SetStatusBarMessage("PARAMHISTORY...", BoMessageTime.bmt_Short, false);

                try
                {
                    // PARAMHISTORY holds LayoutId, UserCode, an alpha ParamKey of 254 characters,
                    // a memo ParamVal, SetId, Desc and Sys. A later CUFD-driven step widens an
                    // existing ParamKey stored with fewer than 254 characters.
                    oUt = new UserTable(prefix + "PARAMHISTORY", "TALLANIX Paramhistory", BoUTBTableType.bott_NoObject);

                    oUt.addField("LayoutId", "Layout Code", BoFieldTypes.db_Alpha, 30, BoYesNoEnum.tNO, "");
                    // UpdateAlphaFieldSize receives the same size, 30, as the addField call before
                    // it. The same pairing is repeated for every 30-character LayoutId, FormType,
                    // Category, Code, ParamId, PrnDefId and BackLay field in this method, so keep
                    // both numbers equal when changing either.
                    UpdateAlphaFieldSize(prefix + "PARAMHISTORY", "LayoutId", 30);

                    oUt.addField("UserCode", "User Code", BoFieldTypes.db_Alpha, 8, BoYesNoEnum.tNO, "");

                    oUt.addField("ParamKey", "Param Key", BoFieldTypes.db_Alpha, 254, BoYesNoEnum.tNO, "");
                    // Memo fields in this method are always declared with size 16.
                    oUt.addField("ParamVal", "Param Value", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");

                    oUt.addField("SetId", "SetId", BoFieldTypes.db_Alpha, 32, BoYesNoEnum.tNO, "");
                    
                    oUt.addField("Desc", "Description", BoFieldTypes.db_Alpha, 100, BoYesNoEnum.tNO, "");
                    oUt.addField("Sys", "Created by System", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tNO, "");
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                app.SetStatusBarMessage("FORMTYPE...", BoMessageTime.bmt_Short, false);

                try
                {
                    // FORMTYPE is master data with FormType, ObjectId, Replace, With, Ignore and
                    // Category fields. The seventh addField argument names the linked table. For
                    // Category, that name is written literally instead of being built from prefix
                    // as the other links are.
                    oUt = new UserTable(prefix + "FORMTYPE", "TALLANIX Formtype", BoUTBTableType.bott_MasterData);

                    // FormType is declared with 50 characters. A step after LAYOUTPARAM later sets
                    // Size to 50 on an existing field stored at any other size, so the two values
                    // must stay in step.
                    oUt.addField("FormType", "Formtype", BoFieldTypes.db_Alpha, 50, BoYesNoEnum.tNO, "");
                    // ObjectId is declared with 20 characters. The step after the LAYOUT block
                    // sets EditSize to 20 on an existing field stored at any other size.
                    oUt.addField("ObjectId", "Object Id", BoFieldTypes.db_Alpha, 20, BoYesNoEnum.tNO, "");
                    oUt.addField("Replace", "Replace", BoFieldTypes.db_Alpha, 25, BoYesNoEnum.tNO, "");
                    oUt.addField("With", "With", BoFieldTypes.db_Alpha, 25, BoYesNoEnum.tNO, "");
                    oUt.addField("Ignore", "Ignore FormType", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("Category", "Category", BoFieldTypes.db_Alpha, 30, BoYesNoEnum.tNO, "", "TALLANIX_CATEGORIES");

                    UpdateAlphaFieldSize(prefix + "FORMTYPE", "Category", 30);

                    // PARAMFTYPE is created inside the FORMTYPE try block, so a failure on any
                    // FORMTYPE field skips it for this pass. It is a master data lines table whose
                    // FormType field links to FORMTYPE, and it becomes child 1 of the PARAM object
                    // in the UDO section.
                    oUt = new UserTable(prefix + "PARAMFTYPE", "TALLANIX Param FormType", BoUTBTableType.bott_MasterDataLines);
                    oUt.addField("FormType", "FormType", BoFieldTypes.db_Alpha, 30, BoYesNoEnum.tNO, "", prefix + "FORMTYPE");

                    UpdateAlphaFieldSize(prefix + "PARAMFTYPE", "FormType", 30);

                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                app.SetStatusBarMessage("LAYOUTTYPE...", BoMessageTime.bmt_Short, false);

                try
                {
                    // LAYOUTTYPE has a single numeric field. The LayTypId field of LAYOUT, created
                    // in the next block, names this table as its link, so this table is created
                    // first.
                    oUt = new UserTable(prefix + "LAYOUTTYPE", "TALLANIX Layout Type", BoUTBTableType.bott_MasterData);

                    oUt.addField("QueryGId", "Query(CategoryId)", BoFieldTypes.db_Numeric, 4, BoYesNoEnum.tNO, "");
                    iret = 1;

                }
                catch (Exception excp)
                {
                    oUt = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                app.SetStatusBarMessage("LAYOUT...", BoMessageTime.bmt_Short, false);

                try
                {
                    // LAYOUT holds layout settings, memo fields for command lines, paths, import
                    // history and used tables, and a LayTypId that links to LAYOUTTYPE. FormType
                    // and Status pass an empty seventh argument. The 30-character fields are
                    // followed by UpdateAlphaFieldSize with the same size.
                    oUt = new UserTable(prefix + "LAYOUT", "TALLANIX Layout", BoUTBTableType.bott_MasterData);

                    oUt.addField("UseData", "Use Template Data", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tNO, "");

                    oUt.addField("Status", "Status", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tNO, "", "");

                    oUt.addField("FormType", "FormType", BoFieldTypes.db_Alpha, 30, BoYesNoEnum.tNO, "", "");
                    UpdateAlphaFieldSize(prefix + "LAYOUT", "FormType", 30);

                    oUt.addField("LayTypId", "Layout Type Id", BoFieldTypes.db_Alpha, 30, BoYesNoEnum.tNO, "", prefix + "LAYOUTTYPE");
                    UpdateAlphaFieldSize(prefix + "LAYOUT", "LayTypId", 30);

                    oUt.addField("Details", "Details", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");

                    oUt.addField("IsTemplate", "Is Template", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    // Category here is a free 250-character alpha field. Unlike Category in
                    // FORMTYPE, it has no linked table.
                    oUt.addField("Category", "Category", BoFieldTypes.db_Alpha, 250, BoYesNoEnum.tNO, "");
                    oUt.addField("UseDataId", "Use Data Code", BoFieldTypes.db_Alpha, 30, BoYesNoEnum.tNO, "");
                    oUt.addField("Version", "Version", BoFieldTypes.db_Alpha, 25, BoYesNoEnum.tNO, "");
                    oUt.addField("FromForm", "Get Data from From", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tNO, "");
                    oUt.addField("AllowUsr", "Allow Users", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tNO, "");
                    oUt.addField("FileId", "Ext. Report File Id", BoFieldTypes.db_Alpha, 254, BoYesNoEnum.tNO, "");
                    oUt.addField("DataTimer", "Data Refresh Interval", BoFieldTypes.db_Numeric, 10, BoYesNoEnum.tNO, "");
                    oUt.addField("UseDes", "Use Design File", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("OnlyData", "Generate Data only", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("DataExpId", "Data export Format", BoFieldTypes.db_Alpha, 2, BoYesNoEnum.tYES, "0");
                    oUt.addField("UseDefData", "Company/User Data", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("UseParData", "Parameter Data ", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("UseTxtData", "Text Data ", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("PrwCmd", "Preview App Commandline", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("DesCmd", "Design App Commandline", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("PrwPath", "Preview File Path", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("FromDB", "Files From DB", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("DesPath", "Design File Path", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("B1Version", "Minimum B1 Version", BoFieldTypes.db_Numeric, 9, BoYesNoEnum.tNO, "");
                    oUt.addField("PkgId", "Package Id", BoFieldTypes.db_Alpha, 50, BoYesNoEnum.tNO, "");
                    oUt.addField("ImpHist", "Import History", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("Format", "Format", BoFieldTypes.db_Alpha, 8, BoYesNoEnum.tNO, "", "");
                    // NoNull is 8 characters long with the default 'Y' but the no flag. It is one
                    // of the few fields here that have a default without being declared with the
                    // yes flag.
                    oUt.addField("NoNull", "Remove DB Nulls", BoFieldTypes.db_Alpha, 8, BoYesNoEnum.tNO, "Y", "");
                    oUt.addField("ConnType", "Connection Type (CR)", BoFieldTypes.db_Alpha, 2, BoYesNoEnum.tYES, "C", "");
                    oUt.addField("DirtyRead", "Read uncommitted", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("ConnCache", "", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    // SoftScale also exists in MAIN. The two are separate fields of different
                    // tables, with different flags.
                    oUt.addField("SoftScale", "Use Soft Scaling upon prining", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("UsedTables", "Used Tables", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("OptimizeQ", "Optimize Queries", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                // A UserFieldsMD object is obtained to resize an existing field. GetByKey needs
                // the table name and the numeric field id, so the id is first looked up in CUFD,
                // the system table of user field definitions.
                var erg = SwissAddonFramework.B1Connector.GetB1Connector()
                    .Company
                    .GetBusinessObject(BoObjectTypes.oUserFields);

                var oUserFieldsMD = (UserFieldsMD)erg;

                try
                {
                    // If the query returns no row, iFieldID stays 0 and GetByKey is tried with id
                    // 0. When GetByKey returns false, the resize is skipped.
                    int iFieldID = 0;
                    using (DbDataReader dbRec = QueryUtils.ExecuteQueries("SELECT [FieldID] FROM [CUFD] T0 WHERE [TableID] = '@TALLANIX_FORMTYPE' AND [AliasID] = 'ObjectId'"))
                    {
                        if (dbRec.Read())
                        {
                            // FieldID is read as text and parsed. A value that does not parse
                            // throws, and the catch below only logs the message.
                            iFieldID = int.Parse(dbRec["FieldID"].ToString());
                        }
                    }

                    // The condition matches any size other than 20, so both a field stored at 10
                    // and one stored at 30 are set to 20. Update returns 0 on success. Any other
                    // code is logged with the company's last error description, and installation
                    // continues.
                    if (oUserFieldsMD.GetByKey("@TALLANIX_FORMTYPE", iFieldID) && oUserFieldsMD.EditSize != 20)
                    {
                        oUserFieldsMD.EditSize = 20;
                        int irc = oUserFieldsMD.Update();
                        if (irc != 0)
                        {
                            log("zenterel Designer error updating Object Id Size : " + irc + " " + SwissAddonFramework.B1Connector.GetB1Connector().Company.GetLastErrorDescription());
                        }
                    }
                }
                catch (Exception excp)
                {
                    log(excp.Message);
                }
                // The object is released after the try, whether it succeeded or not, followed by a
                // collection and a finalizer wait. This metadata object is therefore gone before
                // the LAYOUTBLOB metadata work starts.
                if (Marshal.IsComObject(oUserFieldsMD)) Marshal.ReleaseComObject(oUserFieldsMD);
                oUserFieldsMD = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();

                app.SetStatusBarMessage("LAYOUTBLOB...", BoMessageTime.bmt_Medium, false);

                try
                {
                    // LAYOUTBLOB holds XML split across memo columns: an unnumbered LdData plus
                    // LdData01 to LdData39, which makes 40 columns in all. LayoutId, declared
                    // last, links each row to LAYOUT, which was created earlier in the pass.
                    oUt = new UserTable(prefix + "LAYOUTBLOB", "TALLANIX Layout Blob", BoUTBTableType.bott_MasterData);
                    oUt.addField("LdData", "XML Layoutdata Part", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData01", "XML Data Part 01", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData02", "XML Data Part 02", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData03", "XML Data Part 03", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData04", "XML Data Part 04", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData05", "XML Data Part 05", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData06", "XML Data Part 06", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData07", "XML Data Part 07", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData08", "XML Data Part 08", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData09", "XML Data Part 09", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData10", "XML Data Part 10", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData11", "XML Data Part 11", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData12", "XML Data Part 12", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData13", "XML Data Part 13", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData14", "XML Data Part 14", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData15", "XML Data Part 15", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData16", "XML Data Part 16", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData17", "XML Data Part 17", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData18", "XML Data Part 18", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData19", "XML Data Part 19", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData20", "XML Data Part 20", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData21", "XML Data Part 21", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData22", "XML Data Part 22", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData23", "XML Data Part 23", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData24", "XML Data Part 24", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData25", "XML Data Part 25", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData26", "XML Data Part 26", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData27", "XML Data Part 27", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData28", "XML Data Part 28", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData29", "XML Data Part 29", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData30", "XML Data Part 30", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData31", "XML Data Part 31", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData32", "XML Data Part 32", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData33", "XML Data Part 33", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData34", "XML Data Part 34", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData35", "XML Data Part 35", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData36", "XML Data Part 36", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData37", "XML Data Part 37", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData38", "XML Data Part 38", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData39", "XML Data Part 39", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    // The link to LAYOUT only works because LAYOUT was processed before this block
                    // in the same pass. UpdateAlphaFieldSize then receives the same 30 characters.
                    oUt.addField("LayoutId", "Layout Id", BoFieldTypes.db_Alpha, 30, BoYesNoEnum.tNO, "", prefix + "LAYOUT");
                    UpdateAlphaFieldSize(prefix + "LAYOUTBLOB", "LayoutId", 30);
                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                app.SetStatusBarMessage("PKGHEAD...", BoMessageTime.bmt_Short, false);

                try
                {
                    // PKGHEAD is master data with an id, a version and a memo of valid countries.
                    // PKGBLOB, PKGLAYOUT and PKGPRNDEF after it are master data lines tables.
                    oUt = new UserTable(prefix + "PKGHEAD", "TALLANIX Package Header", BoUTBTableType.bott_MasterData);
                    oUt.addField("PkgId", "Package Id", BoFieldTypes.db_Alpha, 50, BoYesNoEnum.tNO, "");
                    oUt.addField("PkgVers", "Package Version", BoFieldTypes.db_Alpha, 32, BoYesNoEnum.tNO, "");
                    oUt.addField("ValidCty", "Valid Countries", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                app.SetStatusBarMessage("PKGBLOB...", BoMessageTime.bmt_Medium, false);

                try
                {
                    // PKGBLOB numbers its parts from LdData00 to LdData39, which also gives 40
                    // columns. LAYOUTBLOB instead uses an unnumbered LdData for its first part, so
                    // code that moves data between the two tables has to map that first column.
                    oUt = new UserTable(prefix + "PKGBLOB", "TALLANIX Package Blob", BoUTBTableType.bott_MasterDataLines);
                    oUt.addField("LdData00", "XML Data Part 00", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData01", "XML Data Part 01", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData02", "XML Data Part 02", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData03", "XML Data Part 03", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData04", "XML Data Part 04", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData05", "XML Data Part 05", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData06", "XML Data Part 06", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData07", "XML Data Part 07", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData08", "XML Data Part 08", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData09", "XML Data Part 09", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData10", "XML Data Part 10", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData11", "XML Data Part 11", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData12", "XML Data Part 12", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData13", "XML Data Part 13", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData14", "XML Data Part 14", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData15", "XML Data Part 15", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData16", "XML Data Part 16", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData17", "XML Data Part 17", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData18", "XML Data Part 18", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData19", "XML Data Part 19", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData20", "XML Data Part 20", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData21", "XML Data Part 21", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData22", "XML Data Part 22", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData23", "XML Data Part 23", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData24", "XML Data Part 24", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData25", "XML Data Part 25", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData26", "XML Data Part 26", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData27", "XML Data Part 27", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData28", "XML Data Part 28", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData29", "XML Data Part 29", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData30", "XML Data Part 30", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData31", "XML Data Part 31", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData32", "XML Data Part 32", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData33", "XML Data Part 33", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData34", "XML Data Part 34", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData35", "XML Data Part 35", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData36", "XML Data Part 36", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData37", "XML Data Part 37", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData38", "XML Data Part 38", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LdData39", "XML Data Part 39", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }


                app.SetStatusBarMessage("PKGLAYOUT...", BoMessageTime.bmt_Short, false);

                try
                {
                    // PKGLAYOUT stores a 30-character LayoutId with UpdateAlphaFieldSize, plus a
                    // layout version and a template flag without defaults.
                    oUt = new UserTable(prefix + "PKGLAYOUT", "TALLANIX Package Layouts", BoUTBTableType.bott_MasterDataLines);
                    oUt.addField("LayoutId", "Layout Id", BoFieldTypes.db_Alpha, 30, BoYesNoEnum.tNO, "");
                    UpdateAlphaFieldSize(prefix + "PKGLAYOUT", "LayoutId", 30);
                    oUt.addField("Version", "Layout Version", BoFieldTypes.db_Alpha, 25, BoYesNoEnum.tNO, "");
                    oUt.addField("IsTemplate", "Template Layout", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tNO, "");
                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                app.SetStatusBarMessage("PKGPRNDEF...", BoMessageTime.bmt_Short, false);

                try
                {
                    // NameId is declared with 130 characters. The CUFD step after PRNDEF widens an
                    // existing NameId below 130 in this table as well.
                    oUt = new UserTable(prefix + "PKGPRNDEF", "TALLANIX Package Printdefs", BoUTBTableType.bott_MasterDataLines);
                    oUt.addField("NameId", "Name Id", BoFieldTypes.db_Alpha, 130, BoYesNoEnum.tNO, "");
                    oUt.addField("Code", "Code", BoFieldTypes.db_Alpha, 30, BoYesNoEnum.tNO, "");
                    UpdateAlphaFieldSize(prefix + "PKGPRNDEF", "Code", 30);
                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                app.SetStatusBarMessage("LAYOUTSRC...", BoMessageTime.bmt_Short, false);

                try
                {
                    // LAYOUTSRC becomes child 1 of the LAYOUT object. MyFType is the column that
                    // the version-dependent CountMSQL copy further down joins on, and a row with
                    // an empty MyFType is excluded there.
                    oUt = new UserTable(prefix + "LAYOUTSRC", "TALLANIX Layout Src", BoUTBTableType.bott_MasterDataLines);
                    oUt.addField("QueryId", "Query ID 1", BoFieldTypes.db_Numeric, 8, BoYesNoEnum.tNO, "");
                    oUt.addField("LinkFld", "Linkfield 1", BoFieldTypes.db_Alpha, 50, BoYesNoEnum.tNO, "");
                    oUt.addField("QueryId2", "Query ID 2", BoFieldTypes.db_Numeric, 8, BoYesNoEnum.tNO, "");
                    oUt.addField("LinkFld2", "Linkfield 2", BoFieldTypes.db_Alpha, 50, BoYesNoEnum.tNO, "");
                    oUt.addField("MyFType", "Select Grid FormType", BoFieldTypes.db_Alpha, 50, BoYesNoEnum.tNO, "");
                    oUt.addField("MyFDesc", "Select Grid Description", BoFieldTypes.db_Alpha, 250, BoYesNoEnum.tNO, "");

                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                app.SetStatusBarMessage("LAYOUTMENU_S...", BoMessageTime.bmt_Short, false);

                try
                {
                    // The system menu table has an extra two-character Id field. Apart from that
                    // it has the same fields as LAYOUTMENU below. The two tables become children 6
                    // and 5 of LAYOUT.
                    oUt = new UserTable(prefix + "LAYOUTMENU_S", "TALLANIX Sys Menus", BoUTBTableType.bott_MasterDataLines);
                    oUt.addField("MenuId", "Menupos", BoFieldTypes.db_Alpha, 40, BoYesNoEnum.tNO, "");
                    oUt.addField("MenuDesc", "Menu Desc", BoFieldTypes.db_Alpha, 50, BoYesNoEnum.tNO, "");
                    oUt.addField("Id", "Access Id", BoFieldTypes.db_Alpha, 2, BoYesNoEnum.tNO, "");
                    oUt.addField("Sort", "Sort (opt.)", BoFieldTypes.db_Numeric, 4, BoYesNoEnum.tNO, "");
                    oUt.addField("Function", "Function", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                app.SetStatusBarMessage("LAYOUTMENU...", BoMessageTime.bmt_Short, false);

                try
                {
                    oUt = new UserTable(prefix + "LAYOUTMENU", "TALLANIX User Menus", BoUTBTableType.bott_MasterDataLines);
                    oUt.addField("MenuId", "Menupos", BoFieldTypes.db_Alpha, 40, BoYesNoEnum.tNO, "");
                    oUt.addField("MenuDesc", "Menu Desc", BoFieldTypes.db_Alpha, 50, BoYesNoEnum.tNO, "");
                    oUt.addField("Sort", "Sort (opt.)", BoFieldTypes.db_Numeric, 4, BoYesNoEnum.tNO, "");
                    oUt.addField("Function", "Function", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }
                //##################################################

                app.SetStatusBarMessage("PARAM...", BoMessageTime.bmt_Short, false);

                try
                {
                    // PARAM holds parameter definitions. Template defaults to 'N', Key is alpha
                    // 254, and PType receives a valid-value list mapping A, D and N to
                    // descriptions through the eighth addField argument, with a null link.
                    oUt = new UserTable(prefix + "PARAM", "TALLANIX Parameter", BoUTBTableType.bott_MasterData);
                    oUt.addField("Template", "Is Template", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("Key", "Key", BoFieldTypes.db_Alpha, 254, BoYesNoEnum.tNO, "");
                    hsave = new Hashtable();
                    hsave.Add("A", "Alphanumeric");
                    hsave.Add("D", "Date");
                    hsave.Add("N", "Numeric");
                    oUt.addField("PType", "Parameter Type", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tNO, "", null, hsave);
                    oUt.addField("ItemId", "Item Id", BoFieldTypes.db_Alpha, 64, BoYesNoEnum.tNO, "");
                    oUt.addField("MatrixId", "Matrix Id", BoFieldTypes.db_Alpha, 64, BoYesNoEnum.tNO, "");
                    // A new Hashtable is built so that the PType values do not carry over. The
                    // same instance then serves both VisOrder and ShowPrw, so the two fields offer
                    // identical Y and N choices.
                    hsave = new Hashtable();
                    hsave.Add("Y", "Yes");
                    hsave.Add("N", "No");
                    oUt.addField("VisOrder", "Use VisOrder", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tNO, "", null, hsave);
                    oUt.addField("ShowPrw", "Show in Preview Title", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tNO, "", null, hsave);

                    iret = 1;

                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                //##################################################

                app.SetStatusBarMessage("PRNDEF...", BoMessageTime.bmt_Short, false);

                try
                {
                    // PRNDEF holds print definitions: output channel flags that default to 'Y' or
                    // 'N', mail addresses and texts as memo fields, and export settings. Its
                    // NameId (130) and MatrixId (declared at 50) are rechecked against CUFD after
                    // this block, and MatrixId is raised to 64 there.
                    oUt = new UserTable(prefix + "PRNDEF", "TALLANIX Printdefinition", BoUTBTableType.bott_MasterData);
                    oUt.addField("FormType", "FormType", BoFieldTypes.db_Alpha, 30, BoYesNoEnum.tNO, "", "");
                    UpdateAlphaFieldSize(prefix + "PRNDEF", "FormType", 30);
                    oUt.addField("NameId", "NameId", BoFieldTypes.db_Alpha, 130, BoYesNoEnum.tNO, "", "");
                    oUt.addField("MLName", "Multilanguage Name", BoFieldTypes.db_Alpha, 100, BoYesNoEnum.tNO, "", "");
                    oUt.addField("Status", "Status", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tNO, "", "");
                    oUt.addField("MatrixId", "Matrix Id", BoFieldTypes.db_Alpha, 50, BoYesNoEnum.tNO, "");
                    oUt.addField("PMExpr", "Parameter Expression", BoFieldTypes.db_Alpha, 250, BoYesNoEnum.tNO, "");

                    // PrnKey holds a single character with the default '0'. The UPDATE after this
                    // block resets to '0' any stored value longer than one character.
                    oUt.addField("PrnKey", "Key Pressed", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "0");

                    oUt.addField("PrnN", "Output Printer", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "Y");

                    oUt.addField("PrnE", "Output Email", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");

                    oUt.addField("PrnF", "Output Fax", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");

                    oUt.addField("PrnPDF", "Output PDF", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");

                    oUt.addField("PrnWord", "Output Word", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");

                    oUt.addField("PrnExcel", "Output Excel", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");

                    oUt.addField("PrnSave", "Print after Save", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");

                    oUt.addField("PrnWeb", "Web enabled", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("OpenExp", "Open exported File", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "Y");

                    oUt.addField("HtmlBody", "Html", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");

                    oUt.addField("DefType", "Type", BoFieldTypes.db_Alpha, 2, BoYesNoEnum.tYES, "RG");

                    // AttType receives a list of six single-letter codes, which matches its
                    // one-character size. The Hashtable is rebuilt here, so the earlier yes/no
                    // list is not reused.
                    hsave = new Hashtable();
                    hsave.Add("P", "PDF");
                    hsave.Add("R", "RTF");
                    hsave.Add("T", "TIF");
                    hsave.Add("G", "GIF");
                    hsave.Add("E", "EMF");
                    hsave.Add("J", "JPG");
                    oUt.addField("AttType", "Attachment Type", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tNO, "", null, hsave);

                    oUt.addField("MailMode", "Mail mode", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "0");

                    oUt.addField("Quality", "Export Quality", BoFieldTypes.db_Alpha, 12, BoYesNoEnum.tNO, "");
                    oUt.addField("Res", "Resolution", BoFieldTypes.db_Alpha, 12, BoYesNoEnum.tNO, "");
                    oUt.addField("ExpPath", "Export Path", BoFieldTypes.db_Alpha, 250, BoYesNoEnum.tNO, "");
                    oUt.addField("ToAdr", "To Adr.", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("FromAdr", "From Adr.", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("FaxNr", "Fax Nr.", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("AddCC", "Additional CC Adr.", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("AddBCC", "Additional BCC Adr.", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("Subject", "Subject", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("EmailTxt", "Email Text", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");

                    oUt.addField("LangCode", "Language", BoFieldTypes.db_Numeric, 8, BoYesNoEnum.tNO, "");
                    oUt.addField("GridQry", "Grid Query", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("GridFTName", "Parameter Expression", BoFieldTypes.db_Alpha, 20, BoYesNoEnum.tNO, "");
                    oUt.addField("MailPrio", "Mail Priority", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("PkgId", "Package Id", BoFieldTypes.db_Alpha, 50, BoYesNoEnum.tNO, "");
                    oUt.addField("AttNoMail", "No Attachmnets No Mail", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");

                    iret = 1;

                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                //clean up keys in PrnDef table which are longer than allowed in B1 Lower limit SL/SP 1.54 keys where we have 1 digit more than allowed
                //no error handling here. we do not care for the result
                var dbResult = LayoutHelper.LD.QueryData("UPDATE [@TALLANIX_PRNDEF] SET [U_PrnKey] = '0' WHERE LEN([U_PrnKey]) > 1");

                // iret2, sComp2 and sRes2 are shared by the five resize blocks that follow. sComp2
                // and sRes2 are reset only before the last two blocks, and each block overwrites
                // them before use anyway.
                int iret2 = 0;
                string sComp2 = "";
                string sRes2 = "";

                try
                {
                    // Each resize block obtains its own UserFieldsMD and releases it after its
                    // catch, so only one such object is held at a time.
                    oUserFieldsMD = (UserFieldsMD)SwissAddonFramework.B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oUserFields);

                    //feld groesse aendern
                    sRes2 = LayoutHelper.LD.QueryData("SELECT [FieldID] FROM [CUFD] T0 WHERE [TableID] = '@TALLANIX_PRNDEF' AND [AliasID] = 'NameId' AND [EditSize] < 130");
                    // The WHERE clause only matches while EditSize is below 130, so once the field
                    // is wide enough the query returns nothing and no update happens. The
                    // empty-string test runs first, so int.Parse never sees an empty string. For
                    // example, a NameId at 100 yields its FieldID, GetByKey loads it and EditSize
                    // becomes 130. A wider field is never reduced here.
                    if (sRes2 != "" && oUserFieldsMD.GetByKey("@TALLANIX_PRNDEF", int.Parse(sRes2)))
                    {
                        oUserFieldsMD.EditSize = 130;
                        iret2 = oUserFieldsMD.Update();
                        if (iret2 != 0)
                        {
                            sComp2 = iret2.ToString() + " " + SwissAddonFramework.B1Connector.GetB1Connector().Company.GetLastErrorDescription();
                            // A failing Update is turned into an exception, so the catch below
                            // reports the code and the error text in the same way as any other
                            // failure in this block.
                            throw new Exception(sComp2);
                        }
                    }
                }
                catch (Exception excp)
                {
                    // Unlike the table blocks, which only log, these failures are also shown to
                    // the user in a message box. The message asks for the field to be created by
                    // hand and for a reinstall. Both the combined message and the full exception
                    // text are logged.
                    sComp2 = "zenterel designer error updating NameId Size to 130 Chars in @TALLANIX_PRNDEF: " + excp.ToString();
                    sComp2 += "\nPlease create the field manually and do a reinstall in zenterel designer configuration";

                    MessageBox.Show(sComp2, "Ok");
                    log(sComp2);
                    log(excp.ToString());
                }

                // The null check covers the case where GetBusinessObject threw before the variable
                // was assigned, because it is still null from the previous release. Setting it
                // back to null lets the next block start with a fresh object.
                if (oUserFieldsMD != null)
                {
                    if (Marshal.IsComObject(oUserFieldsMD)) Marshal.ReleaseComObject(oUserFieldsMD);

                    oUserFieldsMD = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                try
                {
                    oUserFieldsMD = (UserFieldsMD)SwissAddonFramework.B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oUserFields);

                    //feld groesse aendern
                    sRes2 = LayoutHelper.LD.QueryData("SELECT [FieldID] FROM [CUFD] T0 WHERE [TableID] = '@TALLANIX_PKGPRNDEF' AND [AliasID] = 'NameId' AND [EditSize] < 130");
                    // The package copy of print definitions follows the same pattern and gets the
                    // same 130-character limit for NameId as PRNDEF.
                    if (sRes2 != "" && oUserFieldsMD.GetByKey("@TALLANIX_PKGPRNDEF", int.Parse(sRes2)))
                    {
                        oUserFieldsMD.EditSize = 130;
                        iret2 = oUserFieldsMD.Update();
                        if (iret2 != 0)
                        {
                            sComp2 = iret2.ToString() + " " + SwissAddonFramework.B1Connector.GetB1Connector().Company.GetLastErrorDescription();
                            throw new Exception(sComp2);
                        }
                    }
                }
                catch (Exception excp)
                {
                    sComp2 = "zenterel designer error updating NameId Size to 130 Chars in @TALLANIX_PKGPRNDEF: " + excp.ToString();
                    sComp2 += "\nPlease create the field manually and do a reinstall in zenterel designer configuration";
                    MessageBox.Show(sComp2, "Ok");
                    log(sComp2);
                    log(excp.ToString());
                }

                if (oUserFieldsMD != null)
                {
                    if (Marshal.IsComObject(oUserFieldsMD)) Marshal.ReleaseComObject(oUserFieldsMD);
                    oUserFieldsMD = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                try
                {
                    oUserFieldsMD = (UserFieldsMD)SwissAddonFramework.B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oUserFields);

                    // ########### Alias MatrixId Size to 64
                    sRes2 = LayoutHelper.LD.QueryData("SELECT [FieldID] FROM [CUFD] T0 WHERE [TableID] = '@TALLANIX_PRNDEF' AND [AliasID] = 'MatrixId' AND [EditSize] < 64");
                    // PRNDEF declares MatrixId with 50 characters. On a table just created by the
                    // PRNDEF block, this query therefore finds EditSize below 64 and the field is
                    // raised to 64.
                    if (sRes2 != "" && oUserFieldsMD.GetByKey("@TALLANIX_PRNDEF", int.Parse(sRes2)))
                    {
                        oUserFieldsMD.EditSize = 64;
                        iret2 = oUserFieldsMD.Update();
                        if (iret2 != 0)
                        {
                            sComp2 = iret2.ToString() + " " + SwissAddonFramework.B1Connector.GetB1Connector().Company.GetLastErrorDescription();
                            throw new Exception(sComp2);
                        }
                    }
                }
                catch (Exception excp)
                {
                    sComp2 = "zenterel designer error updating MatrixId Size to 64 Chars in TALLANIX_PRNDEF: " + excp.ToString();
                    sComp2 += "\nPlease create the field manually and do a reinstall in zenterel designer configuration";

                    MessageBox.Show(sComp2, "Ok");
                    log(sComp2);
                    log(excp.ToString());
                }

                if (oUserFieldsMD != null)
                {
                    if (Marshal.IsComObject(oUserFieldsMD)) Marshal.ReleaseComObject(oUserFieldsMD);
                    oUserFieldsMD = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                sComp2 = "";
                sRes2 = "";

                try
                {
                    oUserFieldsMD = (UserFieldsMD)SwissAddonFramework.B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oUserFields);

                    // ########### Alias Key Size to 254
                    sRes2 = LayoutHelper.LD.QueryData("SELECT [FieldID] FROM [CUFD] T0 WHERE [TableID] = '@TALLANIX_PARAM' AND [AliasID] = 'Key' AND [EditSize] < 254");
                    // Key is declared with 254 characters in PARAM, so this query matches only a
                    // Key field stored with fewer characters.
                    if (sRes2 != "" && oUserFieldsMD.GetByKey("@TALLANIX_PARAM", int.Parse(sRes2)))
                    {
                        oUserFieldsMD.EditSize = 254;
                        iret2 = oUserFieldsMD.Update();
                        if (iret2 != 0)
                        {
                            sComp2 = iret2.ToString() + " " + SwissAddonFramework.B1Connector.GetB1Connector().Company.GetLastErrorDescription();
                            throw new Exception(sComp2);
                        }
                    }
                }
                catch (Exception excp)
                {
                    sComp2 = "zenterel designer error updating ParamKey Size to 254 Chars in @TALLANIX_PARAM: " + excp.ToString();
                    sComp2 += "\nPlease create the field manually and do a reinstall in zenterel designer configuration";

                    MessageBox.Show(sComp2, "Ok");
                    log(sComp2);
                    log(excp.ToString());
                }

                if (oUserFieldsMD != null)
                {
                    if (Marshal.IsComObject(oUserFieldsMD)) Marshal.ReleaseComObject(oUserFieldsMD);

                    oUserFieldsMD = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                sComp2 = "";
                sRes2 = "";

                try
                {
                    oUserFieldsMD = (UserFieldsMD)SwissAddonFramework.B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oUserFields);

                    // ########### Alias ParamKey Size to 254
                    sRes2 = LayoutHelper.LD.QueryData("SELECT [FieldID] FROM [CUFD] T0 WHERE [TableID] = '@TALLANIX_PARAMHISTORY' AND [AliasID] = 'ParamKey' AND [EditSize] < 254");
                    // This is the same widening to 254 for ParamKey in PARAMHISTORY. The ParamKey
                    // of SUBSCRPARAM2 is declared with 254 characters but is not checked here.
                    if (sRes2 != "" && oUserFieldsMD.GetByKey("@TALLANIX_PARAMHISTORY", int.Parse(sRes2)))
                    {
                        oUserFieldsMD.EditSize = 254;
                        iret2 = oUserFieldsMD.Update();
                        if (iret2 != 0)
                        {
                            sComp2 = iret2.ToString() + " " + SwissAddonFramework.B1Connector.GetB1Connector().Company.GetLastErrorDescription();
                            throw new Exception(sComp2);
                        }
                    }
                }
                catch (Exception excp)
                {
                    sComp2 = "zenterel designer error updating ParamKey Size to 254 Chars in @TALLANIX_PARAMHISTORY: " + excp.ToString();
                    sComp2 += "\nPlease create the field manually and do a reinstall in zenterel designer configuration";

                    MessageBox.Show(sComp2, "Ok");
                    log(sComp2);
                    log(excp.ToString());
                }

                if (oUserFieldsMD != null)
                {
                    if (Marshal.IsComObject(oUserFieldsMD)) Marshal.ReleaseComObject(oUserFieldsMD);
                    oUserFieldsMD = null;

                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                app.SetStatusBarMessage("PRNDEFCARD...", BoMessageTime.bmt_Short, false);

                try
                {
                    // PRNDEFCARD has a single 15-character CardCode field. It becomes child 1 of
                    // the PRNDEF object.
                    oUt = new UserTable(prefix + "PRNDEFCARD", "TALLANIX Printdef BP", BoUTBTableType.bott_MasterDataLines);
                    oUt.addField("CardCode", "Card Code", BoFieldTypes.db_Alpha, 15, BoYesNoEnum.tNO, "");
                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                app.SetStatusBarMessage("TEXT...", BoMessageTime.bmt_Short, false);

                try
                {
                    // TEXT holds a memo Text field and a PrnDefId that links to PRNDEF, which was
                    // created earlier in the same pass.
                    oUt = new UserTable(prefix + "TEXT", "TALLANIX_TEXT", BoUTBTableType.bott_MasterData);
                    oUt.addField("Text", "Text", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("PrnDefId", "Prndef Id", BoFieldTypes.db_Alpha, 30, BoYesNoEnum.tNO, "", prefix + "PRNDEF");
                    UpdateAlphaFieldSize(prefix + "TEXT", "PrnDefId", 30);
                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                app.SetStatusBarMessage("PRNDEFORD...", BoMessageTime.bmt_Short, false);

                try
                {
                    // PRNDEFORD becomes child 2 of PRNDEF. CountSQL and CountMSQL are the columns
                    // used by the version-dependent copy further down, which fills CountMSQL from
                    // CountSQL where CountMSQL is 0 or NULL.
                    oUt = new UserTable(prefix + "PRNDEFORD", "TALLANIX Print Order", BoUTBTableType.bott_MasterDataLines);

                    oUt.addField("LayoutId", "Layout Id", BoFieldTypes.db_Alpha, 30, BoYesNoEnum.tNO, "", "");
                    UpdateAlphaFieldSize(prefix + "PRNDEFORD", "LayoutId", 30);
                    oUt.addField("UserId", "User", BoFieldTypes.db_Alpha, 8, BoYesNoEnum.tNO, "");
                    oUt.addField("CountSQL", "Copies", BoFieldTypes.db_Numeric, 8, BoYesNoEnum.tNO, "");
                    oUt.addField("CountMSQL", "Copies M", BoFieldTypes.db_Numeric, 8, BoYesNoEnum.tNO, "");
                    oUt.addField("FreeText1", "Free Text", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("EFileName", "Export File Name", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("LangCode", "Language", BoFieldTypes.db_Numeric, 8, BoYesNoEnum.tNO, "");
                    oUt.addField("JobOption", "Printjob Option", BoFieldTypes.db_Alpha, 2, BoYesNoEnum.tNO, "");
                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }



                app.SetStatusBarMessage("LAYOUTPARAM...", BoMessageTime.bmt_Short, false);

                try
                {
                    // LAYOUTPARAM becomes child 3 of LAYOUT. ParamId links to PARAM. ParDesc and
                    // DesVal are rechecked by the metadata blocks that follow.
                    oUt = new UserTable(prefix + "LAYOUTPARAM", "TALLANIX Layout Param", BoUTBTableType.bott_MasterDataLines);

                    oUt.addField("ParamId", "Parameter Id", BoFieldTypes.db_Alpha, 30, BoYesNoEnum.tNO, "", prefix + "PARAM");
                    UpdateAlphaFieldSize(prefix + "LAYOUTPARAM", "ParamId", 30);
                    oUt.addField("ParDesc", "Description", BoFieldTypes.db_Alpha, 254, BoYesNoEnum.tNO, "", "");
                    oUt.addField("DesVal", "Design Default Value", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("ParamOrd", "Ask for Param Order", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");
                    oUt.addField("History", "Use History for this Param", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "Y");
                    oUt.addField("ParamMode", "ParamMode", BoFieldTypes.db_Alpha, 2, BoYesNoEnum.tNO, "0");
                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }



                // This block obtains UserFieldsMD outside the try, so an exception from
                // GetBusinessObject is not caught here. It and the next two blocks compare with !=
                // instead of <, so a stored value is replaced whenever it differs, including when
                // it is larger.
                oUserFieldsMD = (UserFieldsMD)
                    SwissAddonFramework.B1Connector.GetB1Connector()
                        .Company
                        .GetBusinessObject(BoObjectTypes.oUserFields);

                try
                {
                    // ExecuteQueries returns a reader that the using block disposes. Only the
                    // first row is read, and when there is no row nothing is changed.
                    using (DbDataReader oData = LayoutHelper.QueryUtils.ExecuteQueries("SELECT [FieldID] FROM [CUFD] T0 WHERE [TableID] = '@TALLANIX_LAYOUTPARAM' AND [AliasID] = 'ParDesc'"))
                    {
                        if (oData.Read())
                        {
                            if (oUserFieldsMD.GetByKey("@TALLANIX_LAYOUTPARAM", int.Parse(oData["FieldID"].ToString())))
                            {
                                // Any Size other than 254 is replaced, so a wider ParDesc is
                                // narrowed to 254 as well. A failing Update is logged and does not
                                // stop the install.
                                if (oUserFieldsMD.Size != 254)
                                {
                                    oUserFieldsMD.Size = 254;
                                    int irc = oUserFieldsMD.Update();
                                    if (irc != 0)
                                    {
                                        log("zenterel Designer error updating U_ParDesc to Size 254 : " + irc + " " + SwissAddonFramework.B1Connector.GetB1Connector().Company.GetLastErrorDescription());
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                // Between these blocks the object is released, then finalizers, a collection and
                // finalizers run again, so only one UserFieldsMD is alive at a time.
                if (Marshal.IsComObject(oUserFieldsMD)) Marshal.ReleaseComObject(oUserFieldsMD);
                oUserFieldsMD = null;
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();

                oUserFieldsMD = (UserFieldsMD)SwissAddonFramework.B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oUserFields);

                try
                {
                    using (DbDataReader oData = LayoutHelper.QueryUtils.ExecuteQueries("SELECT [FieldID] FROM [CUFD] T0 WHERE [TableID] = '@TALLANIX_LAYOUTPARAM' AND [AliasID] = 'DesVal'"))
                    {
                        if (oData.Read())
                        {
                            if (oUserFieldsMD.GetByKey("@TALLANIX_LAYOUTPARAM", int.Parse(oData["FieldID"].ToString())))
                            {
                                // DesVal is changed to memo when it is stored with any other type.
                                // Because addField above declares it as memo, this affects only a
                                // DesVal stored with another type.
                                if (oUserFieldsMD.Type != BoFieldTypes.db_Memo)
                                {
                                    oUserFieldsMD.Type = BoFieldTypes.db_Memo;
                                    int irc = oUserFieldsMD.Update();
                                    if (irc != 0)
                                    {
                                        log("zenterel Designer error updating U_DesVal to Memo : " + irc + " " + SwissAddonFramework.B1Connector.GetB1Connector().Company.GetLastErrorDescription());
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                if (Marshal.IsComObject(oUserFieldsMD)) Marshal.ReleaseComObject(oUserFieldsMD);
                oUserFieldsMD = null;
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();

                oUserFieldsMD = (UserFieldsMD)SwissAddonFramework.B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oUserFields);

                try
                {
                    using (DbDataReader oData = LayoutHelper.QueryUtils.ExecuteQueries("SELECT [FieldID] FROM [CUFD] T0 WHERE [TableID] = '@TALLANIX_FORMTYPE' AND [AliasID] = 'FormType'"))
                    {
                        if (oData.Read())
                        {
                            if (oUserFieldsMD.GetByKey("@TALLANIX_FORMTYPE", int.Parse(oData["FieldID"].ToString())))
                            {
                                // FormType in FORMTYPE is declared with 50 characters above. A
                                // stored Size of any other value is set to 50.
                                if (oUserFieldsMD.Size != 50)
                                {
                                    oUserFieldsMD.Size = 50;
                                    int irc = oUserFieldsMD.Update();
                                    if (irc != 0)
                                    {
                                        log("zenterel Designer error updating U_FormType to new Size 50 : " + irc + " " + SwissAddonFramework.B1Connector.GetB1Connector().Company.GetLastErrorDescription());
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                if (Marshal.IsComObject(oUserFieldsMD)) Marshal.ReleaseComObject(oUserFieldsMD);
                oUserFieldsMD = null;
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();

                app.SetStatusBarMessage("LAYOUTPRINT...", BoMessageTime.bmt_Short, false);

                try
                {
                    // LAYOUTPRINT becomes child 2 of LAYOUT. FormType and BackLay are 30-character
                    // alpha fields paired with UpdateAlphaFieldSize. Copy is numeric with size 2,
                    // and Page is a single character with the default '0'.
                    oUt = new UserTable(prefix + "LAYOUTPRINT", "TALLANIX Layout Printing", BoUTBTableType.bott_MasterDataLines);

                    oUt.addField("UserId", "User", BoFieldTypes.db_Alpha, 50, BoYesNoEnum.tNO, "");
                    oUt.addField("Printer", "Printer", BoFieldTypes.db_Alpha, 150, BoYesNoEnum.tNO, "");
                    oUt.addField("PaperSrc", "Papersource", BoFieldTypes.db_Alpha, 150, BoYesNoEnum.tNO, "");
                    oUt.addField("Page", "Page", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "0");
                    oUt.addField("Copy", "Copy", BoFieldTypes.db_Numeric, 2, BoYesNoEnum.tNO, "");

                    oUt.addField("FormType", "Formtype", BoFieldTypes.db_Alpha, 30, BoYesNoEnum.tNO, "", "");
                    UpdateAlphaFieldSize(prefix + "LAYOUTPRINT", "FormType", 30);

                    oUt.addField("FreeText1", "Free Text", BoFieldTypes.db_Alpha, 100, BoYesNoEnum.tNO, "");

                    oUt.addField("LangCode", "Language", BoFieldTypes.db_Numeric, 8, BoYesNoEnum.tNO, "");

                    oUt.addField("ChoosePrn", "Choose Printer", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tNO, "");

                    oUt.addField("BackLay", "Backside Layout", BoFieldTypes.db_Alpha, 30, BoYesNoEnum.tNO, "", "");
                    UpdateAlphaFieldSize(prefix + "LAYOUTPRINT", "BackLay", 30);

                    oUt.addField("Duplex", "Duplex Mode", BoFieldTypes.db_Alpha, 25, BoYesNoEnum.tNO, "", "");

                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                //##################################################

                app.SetStatusBarMessage("STARTLAYOUTS...", BoMessageTime.bmt_Short, false);

                try
                {
                    // STARTLAYOUTS and BATCHPRINT below become children 1 and 2 of the MAIN object
                    // in the UDO section.
                    oUt = new UserTable(prefix + "STARTLAYOUTS", "TALLANIX Startup Layouts", BoUTBTableType.bott_MasterDataLines);

                    oUt.addField("UserId", "User", BoFieldTypes.db_Alpha, 50, BoYesNoEnum.tNO, "");
                    oUt.addField("LayoutId", "Layout Id", BoFieldTypes.db_Alpha, 30, BoYesNoEnum.tNO, "", "");
                    UpdateAlphaFieldSize(prefix + "STARTLAYOUTS", "LayoutId", 30);
                    iret = 1;

                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                //##################################################
                GC.Collect();
                app.SetStatusBarMessage("BATCHPRINT...", BoMessageTime.bmt_Short, false);
                try
                {
                    oUt = new UserTable(prefix + "BATCHPRINT", "TALLANIX Batchprinting", BoUTBTableType.bott_MasterDataLines);
                    oUt.addField("UserId", "User", BoFieldTypes.db_Alpha, 50, BoYesNoEnum.tNO, "");
                    oUt.addField("AlertId", "Alert ID", BoFieldTypes.db_Alpha, 8, BoYesNoEnum.tNO, "", "");
                    oUt.addField("PrnMode", "PrintMode", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tNO, "", "");
                    oUt.addField("ScanPath", "Path to scan for Param", BoFieldTypes.db_Alpha, 250, BoYesNoEnum.tNO, "");

                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                //##################################################

                app.SetStatusBarMessage("LAYOUTPERMISSIONS...", BoMessageTime.bmt_Short, false);

                try
                {
                    // LAYOUTPERMS holds only a UserId. It becomes child 4 of LAYOUT and is also
                    // added again by a separate update of that object.
                    oUt = new UserTable(prefix + "LAYOUTPERMS", "TALLANIX Layoutpermissions", BoUTBTableType.bott_MasterDataLines);

                    oUt.addField("UserId", "User", BoFieldTypes.db_Alpha, 50, BoYesNoEnum.tNO, "");

                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                //##################################################
                app.SetStatusBarMessage("SUBSCRIPTIONS...", BoMessageTime.bmt_Short, false);

                try
                {
                    // SUBSCR2 groups its fields by prefix. T_ fields hold the trigger schedule and
                    // execution state, A_ fields are yes/no action flags, and M_ fields hold mail
                    // settings and column names. Query and NrOfRuns complete the row.
                    oUt = new UserTable(prefix + "SUBSCR2", "TALLANIX Subscriptions", BoUTBTableType.bott_MasterData);

                    oUt.addField("NameId", "Conf. Name Id", BoFieldTypes.db_Alpha, 130, BoYesNoEnum.tNO, "");
                    oUt.addField("Mode", "Mode Subscr. or SelectGrid", BoFieldTypes.db_Alpha, 2, BoYesNoEnum.tYES, "SB");
                    oUt.addField("Active", "Active", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");

                    // T_InExecution and T_StartTime both default to '00:00'. T_StartTime is
                    // limited to exactly five characters, which that text fills.
                    oUt.addField("T_InExecution", "Is in execution by", BoFieldTypes.db_Alpha, 100, BoYesNoEnum.tNO, "00:00");
                    oUt.addField("T_ExeStartD", "started (date)", BoFieldTypes.db_Date, 10, BoYesNoEnum.tNO, "");
                    oUt.addField("T_ExeEndD", "finished (date)", BoFieldTypes.db_Date, 10, BoYesNoEnum.tNO, "");
                    //schedule 
                    oUt.addField("T_StartDate", "Trigger Start Date", BoFieldTypes.db_Date, 10, BoYesNoEnum.tNO, "");
                    oUt.addField("T_StartTime", "StartTime (HH:SS)", BoFieldTypes.db_Alpha, 5, BoYesNoEnum.tNO, "00:00");
                    oUt.addField("T_EndDate", "Trigger End Date", BoFieldTypes.db_Date, 10, BoYesNoEnum.tNO, "");
                    oUt.addField("T_NrOfOccs", "And after x Occurencies", BoFieldTypes.db_Numeric, 10, BoYesNoEnum.tNO, "");
                    oUt.addField("T_EndAfter", "End After", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "1");
                    oUt.addField("T_Interval", "Interval Daily,Monthly,..", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "W");
                    oUt.addField("T_Seconds", "Every x seconds", BoFieldTypes.db_Numeric, 4, BoYesNoEnum.tNO, "60");
                    oUt.addField("T_Days", "Every x days", BoFieldTypes.db_Numeric, 4, BoYesNoEnum.tNO, "1");
                    oUt.addField("T_Weeks", "Every x weeks", BoFieldTypes.db_Numeric, 4, BoYesNoEnum.tNO, "1");
                    oUt.addField("T_Monday", "Monday", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("T_Tuesday", "Tuesday", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("T_Wednesday", "Wednesday", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("T_Thursday", "Thursday", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("T_Friday", "Friday", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("T_Saturday", "Saturday", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("T_Sunday", "Sunday", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("T_Day", "day x of month", BoFieldTypes.db_Numeric, 4, BoYesNoEnum.tNO, "0");
                    oUt.addField("T_Month", "every month x", BoFieldTypes.db_Numeric, 4, BoYesNoEnum.tNO, "0");

                    oUt.addField("T_YearlyM", "Yearly Month", BoFieldTypes.db_Numeric, 4, BoYesNoEnum.tNO, "1");
                    oUt.addField("T_YearlyD", "Yearly Day", BoFieldTypes.db_Numeric, 4, BoYesNoEnum.tNO, "1");
                    oUt.addField("T_User", "User(s) that polls", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "");

                    oUt.addField("A_SendEmail", "Send Email", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("M_ColAdrTo", "Email Adr To Column", BoFieldTypes.db_Alpha, 100, BoYesNoEnum.tNO, "");
                    oUt.addField("M_ColAdrFrom", "Email Adr From Column", BoFieldTypes.db_Alpha, 100, BoYesNoEnum.tNO, "");
                    oUt.addField("M_ColText", "Email Text Column", BoFieldTypes.db_Alpha, 100, BoYesNoEnum.tNO, "");
                    oUt.addField("M_ColSubject", "Email Text Column", BoFieldTypes.db_Alpha, 100, BoYesNoEnum.tNO, "");
                    oUt.addField("M_ColFileName", "FileName Text Column", BoFieldTypes.db_Alpha, 100, BoYesNoEnum.tNO, "");

                    // The static mail fields get sample text as defaults, and Query gets a sample
                    // SELECT. These are default values for new rows and are not read by this
                    // method.
                    oUt.addField("M_AdrFrom", "Email Static From Address", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "myself@domain.com");
                    oUt.addField("M_AdrTo", "Email Static To Address", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "customer@domain.com");
                    oUt.addField("M_Text", "Email Static Text", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "Dear Customer, thanks for your Order...");

                    oUt.addField("M_Subject", "Email Static Subject", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "[@T0000010]");

                    oUt.addField("A_Export", "Export", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");
                    oUt.addField("M_ColPath", "Exportpath Column", BoFieldTypes.db_Alpha, 100, BoYesNoEnum.tNO, "");

                    oUt.addField("A_Print", "Print", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");

                    oUt.addField("A_Preview", "Preview", BoFieldTypes.db_Alpha, 1, BoYesNoEnum.tYES, "N");

                    oUt.addField("M_ColAttGrp", "Group By", BoFieldTypes.db_Alpha, 100, BoYesNoEnum.tNO, "");
                    oUt.addField("M_ColFreeT", "FreeText", BoFieldTypes.db_Alpha, 100, BoYesNoEnum.tNO, "");
                    oUt.addField("M_ColLayDef", "Preselect LayoutDef", BoFieldTypes.db_Alpha, 100, BoYesNoEnum.tNO, "");
                    oUt.addField("M_ColDocType", "Preselect FormType", BoFieldTypes.db_Alpha, 100, BoYesNoEnum.tNO, "");

                    oUt.addField("Query", "Query", BoFieldTypes.db_Memo, 16, BoYesNoEnum.tNO, "SELECT DocEntry FROM ORDR WHERE Printed != 'Y' ");

                    oUt.addField("NrOfRuns", "Executed n times", BoFieldTypes.db_Numeric, 10, BoYesNoEnum.tNO, "0");

                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                app.SetStatusBarMessage("SUBSCRIPTIONS PARAM...", BoMessageTime.bmt_Short, false);

                try
                {
                    // SUBSCRPARAM2 is a master data lines table with a layout id, a column key and
                    // a 254-character parameter key. No object in this method lists it as a child.
                    // The same holds for CATEGORIES, PARAMHISTORY and the PKG tables.
                    oUt = new UserTable(prefix + "SUBSCRPARAM2", "TALLANIX Subscriptionparams", BoUTBTableType.bott_MasterDataLines);
                    oUt.addField("LayoutId", "Layout Id", BoFieldTypes.db_Alpha, 30, BoYesNoEnum.tNO, "", "");
                    oUt.addField("Column", "Col Key", BoFieldTypes.db_Alpha, 100, BoYesNoEnum.tNO, "", "");
                    oUt.addField("ParamKey", "Param Key", BoFieldTypes.db_Alpha, 254, BoYesNoEnum.tNO, "", "");
                    iret = 1;
                }
                catch (Exception excp)
                {
                    oUt = null; 
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    log(excp.Message);
                }

                //##################################################

                int icnt = 0;

                try
                {
                    // MAIN rows are counted by reading them all. With more than one row, every row
                    // except the two fixed codes is deleted. For example, codes 00000001, T0000001
                    // and 00000002 leave the first two. With a single row nothing is deleted,
                    // whatever its code. Errors such as a missing table are swallowed.
                    using (DbDataReader oDbData = QueryUtils.ExecuteQueries("SELECT [Code] FROM [@TALLANIX_MAIN]"))
                    {
                        while (oDbData.Read())
                        {
                            icnt++;
                        }
                    }

                    if (icnt > 1)
                    {
                        QueryUtils.ExecuteNonQuery("DELETE FROM [@TALLANIX_MAIN] WHERE [Code] <> '00000001' AND [Code] <> 'T0000001'");
                    }
                }
                catch
                {
                }

                // This step runs for recorded database versions from 0 up to, but not including,
                // 1.54. For example, 1.50 runs it and 1.54 does not.
                if (Globals.versiondb >= 0 && Globals.versiondb < 1.54)
                {
                    try
                    {
                        string sQry4 = "";

                        // The non-HANA form joins inside the UPDATE and uses bracketed names. The
                        // HANA form quotes names with double quotes and selects rows by Code
                        // through an IN subquery that carries the same joins and filters.
                        if (SwissAddonFramework.Global.DbType != SwissAddonFramework.Global.DATABASE.HANA)
                        {
                            // The joins lead from print order to print definition (same Code),
                            // then to form type (PRNDEF.U_FormType = FORMTYPE.Code), then to
                            // layout source (FORMTYPE.U_FormType = LAYOUTSRC.U_MyFType). CountMSQL
                            // is copied from CountSQL only where it is 0 or NULL, so rows that
                            // already have a value keep it.
                            sQry4 = @"UPDATE [@TALLANIX_PRNDEFORD] SET  U_CountMSQL = U_CountSQL
                FROM [@TALLANIX_PRNDEFORD] 
                INNER JOIN [@TALLANIX_PRNDEF] ON [@TALLANIX_PRNDEFORD].Code = [@TALLANIX_PRNDEF].Code 
                INNER JOIN [@TALLANIX_FORMTYPE] ON [@TALLANIX_PRNDEF].U_FormType = [@TALLANIX_FORMTYPE].Code 
                INNER JOIN [@TALLANIX_LAYOUTSRC] ON [@TALLANIX_FORMTYPE].U_FormType = [@TALLANIX_LAYOUTSRC].U_MyFType 
                WHERE  [@TALLANIX_LAYOUTSRC].U_MyFType <> '' AND ([@TALLANIX_PRNDEFORD].U_CountMSQL = 0 OR [@TALLANIX_PRNDEFORD].U_CountMSQL  IS NULL)"
                                ;
                        }
                        else
                        {
                            sQry4 = @"UPDATE ""@TALLANIX_PRNDEFORD"" SET  ""U_CountMSQL"" = ""U_CountSQL""
                FROM ""@TALLANIX_PRNDEFORD"" 
                WHERE ""Code"" IN (SELECT ""@TALLANIX_PRNDEFORD"".""Code"" FROM ""@TALLANIX_PRNDEFORD"" INNER JOIN ""@TALLANIX_PRNDEF"" ON ""@TALLANIX_PRNDEFORD"".""Code"" = ""@TALLANIX_PRNDEF"".""Code"" 
                INNER JOIN ""@TALLANIX_FORMTYPE"" ON ""@TALLANIX_PRNDEF"".""U_FormType"" = ""@TALLANIX_FORMTYPE"".""Code"" 
                INNER JOIN ""@TALLANIX_LAYOUTSRC"" ON ""@TALLANIX_FORMTYPE"".""U_FormType"" = ""@TALLANIX_LAYOUTSRC"".""U_MyFType"" 
                WHERE  ""@TALLANIX_LAYOUTSRC"".""U_MyFType"" <> '' AND (""@TALLANIX_PRNDEFORD"".""U_CountMSQL"" = 0 OR ""@TALLANIX_PRNDEFORD"".""U_CountMSQL"" IS NULL))"
                                ;
                        }

                        // The statement is executed with false as the second argument. Any
                        // exception is swallowed, so a failure leaves CountMSQL unchanged without
                        // any message.
                        QueryUtils.ExecuteNonQuery(sQry4, false);
                    }
                    catch
                    {
                    }
                }

                // The result of the check decides whether the whole table section runs again. A
                // non-empty result repeats every block of the pass, including all addField calls
                // and the metadata adjustments.
                ret3 = CheckTablesAndFields();
            }

            // icnt3 is 1 here only when the first check returned an empty string. A value of 2 or
            // 3 means a retry happened, and the method stops with -3 before any data update or UDO
            // work, even if the later pass succeeded.
            if (icnt3 > 1)
            {
                return -3; //something goes wrong in the Table structure
            }

            // Unlike the statements after it, this UPDATE is not wrapped in a try, so an exception
            // propagates to the caller. It sets the key of one fixed parameter row to CountryCode
            // when the key differs.
            LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_PARAM] SET [U_Key] = 'CountryCode'  WHERE [Code] = 'T0000034' AND [U_Key] <> 'CountryCode'");

            try
            {
                // U_AskParam is copied into U_ParamOrd where the latter is still empty, and the
                // next statement then clears U_AskParam in every row. The copy must run first, or
                // the values would be lost. Each statement has its own try, so if U_AskParam does
                // not exist both simply fail without notice.
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUTPARAM] SET [U_ParamOrd] = [U_AskParam] WHERE [U_ParamOrd] IS NULL AND [U_AskParam] IS NOT NULL");
            }
            catch{}

            try
            {
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUTPARAM] SET [U_AskParam] = NULL");
            }
            catch { }


            try
            {
                // Layouts flagged U_OnlyGrid = 'Y' get the fixed layout type code and lose the
                // flag in a single statement. Rows that already have that type keep their flag. A
                // NULL U_LayTypId does not satisfy <> in SQL, so such rows are left unchanged.
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_LayTypId] = 'T0000020',[U_OnlyGrid] = NULL WHERE [U_OnlyGrid] = 'Y' AND  [U_LayTypId] <> 'T0000020'  ");
            }
            catch { }


            //update keys of layouts per default from zenterel to T
            try
            {
                // All of these renames share one try: if any statement throws, for example because
                // the target Code is already taken, the remaining ones are skipped. The layout
                // code is changed in LAYOUT, LAYOUTSRC and LAYOUTPARAM and in the LayoutId
                // references of LAYOUTBLOB and PRNDEFORD. The two parameter ids are renamed in
                // LAYOUTPARAM.
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [Code] = 'T0000301' WHERE [Code] = 'COR00301'");
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUTSRC] SET [Code] = 'T0000301' WHERE [Code] = 'COR00301'");
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUTBLOB] SET [U_LayoutId] = 'T0000301' WHERE [U_LayoutId] = 'COR00301'");
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUTPARAM] SET [Code] = 'T0000301' WHERE [Code] = 'COR00301'");
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_PRNDEFORD] SET [U_LayoutId] = 'T0000301' WHERE [U_LayoutId] = 'COR00301'");

                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUTPARAM] SET [U_ParamId] = 'T0000201' WHERE [U_ParamId] = 'COR00302'");
                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUTPARAM] SET [U_ParamId] = 'T0006006' WHERE [U_ParamId] = 'COR00301'");

            }
            catch { }

            //delete externalreport in package installation table
            try
            {
                // These DELETE statements run through ExecuteReader with empty using bodies, so
                // each reader is only opened and disposed. The first statement addresses a table
                // in another database by its three-part name. If it throws, the other two deletes
                // in the same try are skipped as well.
                using (DbDataReader oD1 = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader("DELETE FROM zenterel.dbo.modules WHERE sipguid = 'PackageCRMDemo' OR sipguid = 'SWA_RTF' OR sipguid = 'RTF Text Editor' OR " +
                    " sipguid = 'TALLANIX_ExternalReport'  "))
                {
                }
                using (DbDataReader oD2 = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader("DELETE FROM [@COR_COR_MODULESUSER] WHERE U_ModuleGuid = 'SWA_RTF' OR U_ModuleGuid = 'RTF Text Editor' OR " +
                    " U_ModuleGuid = 'TALLANIX_ExternalReport'  "))
                {
                }
                using (DbDataReader oD3 = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader("DELETE FROM [@COR_COR_MODULES] WHERE U_ModuleGuid = 'SWA_RTF' OR U_ModuleGuid = 'RTF Text Editor' OR " +
            " U_ModuleGuid = 'TALLANIX_ExternalReport'  "))
                {
                }

            }
            catch
            { }

            //migration of data with update of Engine
            if ((Globals.versiondb > 0) && (Globals.versiondb < 0.988))
            {
                // This step runs only when the stored version is above 0 and below 0.988. A
                // version of exactly 0 is excluded here, while the CountMSQL copy above included
                // it.
                Debug.WLine("zenterel Designer : Updating Layouts (B1_x -> B1_Data)");

                try
                {
                    // Every layout is loaded by its code, and in its data text B1_1 is replaced by
                    // B1_Master while B1_2, B1_3, B1_4 and B1_9 are replaced by B1_Data. The
                    // result is then saved back with SaveLayout.
                    using (DbDataReader oRec2 = LayoutHelper.QueryUtils.ExecuteQueries("SELECT [Code] FROM [@TALLANIX_LAYOUT]"))
                    {
                        while (oRec2.Read())
                        {
                            string sCode = oRec2["Code"].ToString();

                            var oLayout = new Layout(sCode, true, "");
                            string sData = oLayout.GetLayoutData(sCode);

                            sData = sData.Replace("B1_1", "B1_Master");
                            sData = sData.Replace("B1_2", "B1_Data");
                            sData = sData.Replace("B1_3", "B1_Data");
                            sData = sData.Replace("B1_4", "B1_Data");
                            sData = sData.Replace("B1_9", "B1_Data");

                            oLayout.SaveLayout(sData, false);
                        }
                    }
                }
                catch (Exception exc)
                {
                    // One failing layout aborts the loop. Layouts saved before it keep their
                    // change, the user sees the message, and the method returns -99, which skips
                    // the UseDataId step, the package table and all UDO work.
                    string sMessage = "zenterel Designer : Error updating Layoutdatasource (B1_1 -> B1_Master B1_x -> B1_Data) " + exc.Message;
                    Debug.WLine(sMessage);
                    app.MessageBox(sMessage, 1, "&OK", "", "");
                    return -99;
                }
            }

            // The threshold 0.99 is above 0.988. A version of at least 0.988 and below 0.99 runs
            // only this step, and any version above 0 and below 0.988 runs both migrations.
            if ((Globals.versiondb > 0) && (Globals.versiondb < 0.99))
            {
                Debug.WLine("zenterel Designer : Updating Layouts (UseDataId)");

                try
                {
                    // Only layouts with U_UseData = 'Y' whose U_FormType matches a FORMTYPE Code
                    // are visited. The inner join drops layouts without a matching form type row.
                    using (DbDataReader oRec2 = LayoutHelper.QueryUtils.ExecuteQueries("SELECT T0.[Code],T0.[U_UseData],T1.[U_FormType]  FROM [@TALLANIX_LAYOUT] T0 INNER JOIN [@TALLANIX_FORMTYPE] T1 ON T0.[U_FormType] = T1.[Code] WHERE [U_UseData]='Y' "))
                    {
                        while (oRec2.Read())
                        {
                            string sCode = oRec2["Code"].ToString();
                            string sFType = oRec2["U_FormType"].ToString();
                            string sUseDataId = "";

                            // The form type text of the joined FORMTYPE row is mapped to a data
                            // id. The values 60110, 60126 and 651 each have their own id, and
                            // every other value falls back to Document.
                            switch (sFType)
                            {
                                case "60110":
                                    sUseDataId = "ServiceCall";
                                    break;
                                case "60126":
                                    sUseDataId = "ServiceContract";
                                    break;
                                case "651":
                                    sUseDataId = "ActivityBPLetter";
                                    break;
                                default:
                                    sUseDataId = "Document";
                                    break;
                            }

                            try
                            {
                                // sCode is escaped by doubling single quotes, while sUseDataId
                                // only ever takes one of the fixed names above. A failing row
                                // shows a message, and the loop moves on to the next layout.
                                LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_UseDataId] = '" + sUseDataId + "' WHERE [Code] = '" + sCode.Replace("'", "''") + "'");
                            }
                            catch (Exception exc)
                            {
                                string sMessage2 = "zenterel Designer : Error updating Layout. UseDataId " + sUseDataId + " " + exc.Message;
                                Debug.WLine(sMessage2);
                                app.MessageBox(sMessage2, 1, "&OK", "", "");
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Only a failure of the query or the reader itself ends the method with -99.
                    // Failures of individual row updates were already handled inside the loop.
                    string sMessage = "zenterel Designer : Error updating Layout (UseData) " + exc.Message;
                    Debug.WLine(sMessage);
                    app.MessageBox(sMessage, 1, "&OK", "", "");
                    return -99;
                }
            }

            //##################################################
            //Create Table for Installed Packages
            rensaFen.Data.DTOPackageInstalled oDTOPkg = new DTOPackageInstalled();

            // CreateTable is called after the migrations and outside any try, so an exception from
            // it propagates to the caller and the UDO loop never runs.
            oDTOPkg.DAO.CreateTable();

            //UDO
            int iccnt = 0;
            // AllUDOInstalled is evaluated before every pass. If it already reports true, no pass
            // runs and iccnt stays 0. One pass followed by true leaves iccnt at 1, while needing a
            // second pass leads to -3 after the loop. At most three passes run.
            while (!AllUDOInstalled() && (iccnt < 3))
            {
                iccnt++;
                Debug.WLine("zenterel designer : UDO Install : " + iccnt);
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();

                //################################################################################################################################################
                UserObject oUd = null;
                app.SetStatusBarMessage("UDO MAIN...", BoMessageTime.bmt_Short, false);

                try
                {
                    // Each UserObject receives a display name, the prefixed table name twice,
                    // eight yes/no flags, an object type, two empty strings and a final flag.
                    // MAIN, LAYOUTBLOB, LAYOUT, PRNDEF and SUBSCR2 use the same flags. TEXT,
                    // FORMTYPE, LAYOUTTYPE and PARAM differ only in setting the third flag to yes.
                    oUd = new UserObject("Main", prefix + "MAIN", prefix + "MAIN", BoYesNoEnum.tYES, BoYesNoEnum.tNO, BoYesNoEnum.tNO,
                                     BoYesNoEnum.tYES, BoYesNoEnum.tYES, BoYesNoEnum.tNO, BoYesNoEnum.tNO, BoYesNoEnum.tNO, BoUDOObjType.boud_MasterData, "", "", BoYesNoEnum.tNO);

                    // Child tables are numbered 1 and 2 in the order they are added. Both are
                    // master data lines tables created in the table section.
                    oUd.addChildTables(prefix + "STARTLAYOUTS", 1);
                    oUd.addChildTables(prefix + "BATCHPRINT", 2);

                    oUd.addFindColumns("Name", "Name");

                    // A failed create is only logged, and the update block below runs in either
                    // case.
                    oUd.create();
                    iret = 1;

                }
                catch (Exception excp)
                {
                    log(excp.Message);
                }

                //when the UDO exists then we do not get an error before but we really want to add the Child tables
                try
                {
                    // This constructor takes only the object code. The same two children are added
                    // with the same numbers as in create, and update is then called, so this runs
                    // on every pass.
                    oUd = new UserObject(prefix + "MAIN");

                    oUd.addChildTables(prefix + "STARTLAYOUTS", 1);
                    oUd.addChildTables(prefix + "BATCHPRINT", 2);

                    oUd.update();
                }
                catch (Exception excp)
                {
                    log(excp.Message);
                }

                app.SetStatusBarMessage("UDO TEXT...", BoMessageTime.bmt_Short, false);
                try
                {

                    // The output grid columns are passed with 0 as the third argument, as are all
                    // header columns in this section. The find grid lists Name, the print
                    // definition id and the text.
                    oUd = new UserObject("Text", prefix + "TEXT", prefix + "TEXT", BoYesNoEnum.tYES, BoYesNoEnum.tNO, BoYesNoEnum.tYES, BoYesNoEnum.tYES,
                        BoYesNoEnum.tYES, BoYesNoEnum.tNO, BoYesNoEnum.tNO, BoYesNoEnum.tNO, BoUDOObjType.boud_MasterData, "", "", BoYesNoEnum.tNO);
                    //settings for output grid
                    oUd.addFormColumns("Code", "Code", 0);
                    oUd.addFormColumns("U_Text", "Text", 0);

                    //settings for find grid
                    oUd.addFindColumns("Name", "Name");
                    oUd.addFindColumns("U_PrnDefId", "Id Printdefinition");
                    oUd.addFindColumns("U_Text", "Text");

                    oUd.create();
                    iret = 1;
                }
                catch (Exception excp)
                {
                    log(excp.Message);
                }
                //################################################################################################################################################
                app.SetStatusBarMessage("UDO FORMTYPE...", BoMessageTime.bmt_Short, false);
                try
                {

                    // FORMTYPE's grid includes U_Category. The CheckUDOField step after the UDO
                    // loop adds that column to an existing object that lacks it.
                    oUd = new UserObject("Form Types", prefix + "FORMTYPE", prefix + "FORMTYPE", BoYesNoEnum.tYES, BoYesNoEnum.tNO, BoYesNoEnum.tYES,
                        BoYesNoEnum.tYES, BoYesNoEnum.tYES, BoYesNoEnum.tNO, BoYesNoEnum.tNO, BoYesNoEnum.tNO, BoUDOObjType.boud_MasterData, "", "", BoYesNoEnum.tNO);
                    //settings for output grid
                    oUd.addFormColumns("Code", "Code", 0);
                    oUd.addFormColumns("U_FormType", "Formtype", 0);
                    oUd.addFormColumns("Name", "Name", 0);
                    oUd.addFormColumns("U_ObjectId", "Object Id", 0);
                    oUd.addFormColumns("U_Replace", "Replace", 0);
                    oUd.addFormColumns("U_With", "With", 0);
                    oUd.addFormColumns("U_Category", "Category", 0);

                    //settings for find grid
                    oUd.addFindColumns("Name", "Name");

                    oUd.create();
                    iret = 1;

                }
                catch (Exception excp)
                {
                    log(excp.Message);
                }
                //################################################################################################################################################
                app.SetStatusBarMessage("UDO LAYOUTBLOB...", BoMessageTime.bmt_Short, false);

                try
                {

                    // LAYOUTBLOB exposes only Code and Name in its grid and Name in its find list.
                    // None of the 40 memo parts are listed as columns.
                    oUd = new UserObject("Layout Blob", prefix + "LAYOUTBLOB", prefix + "LAYOUTBLOB",
                    BoYesNoEnum.tYES, BoYesNoEnum.tNO, BoYesNoEnum.tNO, BoYesNoEnum.tYES, BoYesNoEnum.tYES, BoYesNoEnum.tNO, BoYesNoEnum.tNO, BoYesNoEnum.tNO,
                    BoUDOObjType.boud_MasterData, "", "", BoYesNoEnum.tNO);
                    //settings for output grid
                    oUd.addFormColumns("Code", "Code", 0);
                    oUd.addFormColumns("Name", "Name", 0);

                    //settings for find grid
                    oUd.addFindColumns("Name", "Name");

                    oUd.create();
                    iret = 1;
                }
                catch (Exception excp)
                {
                    log(excp.Message);
                }
                //################################################################################################################################################
                app.SetStatusBarMessage("UDO LAYOUTTYPE...", BoMessageTime.bmt_Short, false);
                try
                {

                    oUd = new UserObject("Layout Types", prefix + "LAYOUTTYPE", prefix + "LAYOUTTYPE", BoYesNoEnum.tYES, BoYesNoEnum.tNO, BoYesNoEnum.tYES,
                        BoYesNoEnum.tYES, BoYesNoEnum.tYES, BoYesNoEnum.tNO, BoYesNoEnum.tNO, BoYesNoEnum.tNO, BoUDOObjType.boud_MasterData, "", "", BoYesNoEnum.tNO);
                    //settings for output grid
                    oUd.addFormColumns("Code", "Code", 0);
                    oUd.addFormColumns("Name", "Name", 0);

                    //settings for find grid
                    oUd.addFindColumns("Name", "Name");

                    oUd.create();
                    iret = 1;

                }
                catch (Exception excp)
                {
                    log(excp.Message);
                }
                //################################################################################################################################################
                app.SetStatusBarMessage("UDO PARAM...", BoMessageTime.bmt_Short, false);
                try
                {

                    // The header grid columns pass 0. PARAMFTYPE is then added as child 1, and the
                    // following addFormColumns call passes 1, which places U_FormType with that
                    // child rather than with the header.
                    oUd = new UserObject("Parameter", prefix + "PARAM", prefix + "PARAM", BoYesNoEnum.tYES, BoYesNoEnum.tNO, BoYesNoEnum.tYES,
                        BoYesNoEnum.tYES, BoYesNoEnum.tYES, BoYesNoEnum.tNO, BoYesNoEnum.tNO, BoYesNoEnum.tNO, BoUDOObjType.boud_MasterData, "", "", BoYesNoEnum.tNO);
                    //settings for output grid
                    oUd.addFormColumns("Code", "Code", 0);
                    oUd.addFormColumns("U_Key", "Key (In Queries)", 0);
                    oUd.addFormColumns("U_PType", "Type of Parameter", 0);
                    oUd.addFormColumns("U_ItemId", "Item Id", 0);
                    oUd.addFormColumns("U_MatrixId", "Matrix Id", 0);
                    oUd.addChildTables(prefix + "PARAMFTYPE", 1);
                    oUd.addFormColumns("U_FormType", "FormType", 1);

                    //settings for find grid
                    oUd.addFindColumns("Name", "Name");

                    oUd.create();
                    iret = 1;
                }
                catch (Exception excp)
                {
                    log(excp.Message);
                }
                //################################################################################################################################################
                app.SetStatusBarMessage("UDO LAYOUT...", BoMessageTime.bmt_Short, false);
                try
                {

                    // The six children are numbered 1 to 6 in this order: LAYOUTSRC, LAYOUTPRINT,
                    // LAYOUTPARAM, LAYOUTPERMS, LAYOUTMENU and LAYOUTMENU_S. The two update blocks
                    // below reuse numbers 4, 5 and 6 for the same tables, so renumbering here
                    // means changing them as well.
                    oUd = new UserObject("Layout", prefix + "LAYOUT", prefix + "LAYOUT", BoYesNoEnum.tYES, BoYesNoEnum.tNO, BoYesNoEnum.tNO,
                        BoYesNoEnum.tYES, BoYesNoEnum.tYES, BoYesNoEnum.tNO, BoYesNoEnum.tNO, BoYesNoEnum.tNO, BoUDOObjType.boud_MasterData, "", "", BoYesNoEnum.tNO);

                    oUd.addChildTables(prefix + "LAYOUTSRC", 1);
                    oUd.addChildTables(prefix + "LAYOUTPRINT", 2);
                    oUd.addChildTables(prefix + "LAYOUTPARAM", 3);
                    oUd.addChildTables(prefix + "LAYOUTPERMS", 4);
                    oUd.addChildTables(prefix + "LAYOUTMENU", 5);
                    oUd.addChildTables(prefix + "LAYOUTMENU_S", 6);

                    oUd.addFindColumns("Name", "Name");
                    oUd.addFindColumns("U_LayTypId", "Layout type");

                    oUd.create();
                    iret = 1;
                }
                catch (Exception excp)
                {
                    log(excp.Message);
                }

                //When UDO exists turn just add childtables Layoutuser and Printpermissions first-time Install
                try
                {
                    // Child number 4 must match the number used in create above. This update runs
                    // on every pass, even right after a successful create.
                    oUd = new UserObject(prefix + "LAYOUT");

                    oUd.addChildTables(prefix + "LAYOUTPERMS", 4);

                    oUd.update();
                }
                catch (Exception excp)
                {
                    log(excp.Message);
                }

                //When UDO exists turn on Menu entries 
                try
                {
                    // This update is kept separate from the LAYOUTPERMS update, so a failure when
                    // adding child 4 does not prevent children 5 and 6 from being tried.
                    oUd = new UserObject(prefix + "LAYOUT");

                    oUd.addChildTables(prefix + "LAYOUTMENU", 5);
                    oUd.addChildTables(prefix + "LAYOUTMENU_S", 6);

                    oUd.update();
                }
                catch (Exception excp)
                {
                    log(excp.Message);
                }

                //################################################################################################################################################

                app.SetStatusBarMessage("UDO PRNDEF...", BoMessageTime.bmt_Short, false);
                try
                {

                    // PRNDEFCARD and PRNDEFORD become children 1 and 2. Unlike MAIN and LAYOUT, no
                    // follow-up update adds them again when the object already exists.
                    oUd = new UserObject("Print Definition", prefix + "PRNDEF", prefix + "PRNDEF", BoYesNoEnum.tYES, BoYesNoEnum.tNO, BoYesNoEnum.tNO,
                        BoYesNoEnum.tYES, BoYesNoEnum.tYES, BoYesNoEnum.tNO, BoYesNoEnum.tNO, BoYesNoEnum.tNO, BoUDOObjType.boud_MasterData, "", "", BoYesNoEnum.tNO);

                    oUd.addChildTables(prefix + "PRNDEFCARD", 1);
                    oUd.addChildTables(prefix + "PRNDEFORD", 2);

                    //settings for find grid
                    oUd.addFindColumns("Name", "Name");
                    oUd.addFindColumns("U_FormType", "FormType");
                    oUd.addFindColumns("U_MatrixId", "Matrix Id");
                    oUd.addFindColumns("U_PrnSave", "Print after Save");

                    oUd.create();
                    iret = 1;
                }
                catch (Exception excp)
                {
                    log(excp.Message);
                }

                //################################################################################################################################################
                app.SetStatusBarMessage("UDO SUBSCRIPTION...", BoMessageTime.bmt_Short, false);
                try
                {

                    // SUBSCR2 is registered without child tables and with Name as its only find
                    // column.
                    oUd = new UserObject("Subscription", prefix + "SUBSCR2", prefix + "SUBSCR2", BoYesNoEnum.tYES, BoYesNoEnum.tNO, BoYesNoEnum.tNO,
                       BoYesNoEnum.tYES, BoYesNoEnum.tYES, BoYesNoEnum.tNO, BoYesNoEnum.tNO, BoYesNoEnum.tNO, BoUDOObjType.boud_MasterData, "", "", BoYesNoEnum.tNO);

                    oUd.addFindColumns("Name", "Name");

                    oUd.create();
                    iret = 1;
                }
                catch (Exception excp)
                {
                    log(excp.Message);
                }
                //################################################################################################################################################

                try
                {
                    // This releases the UserObject held in oUd at this point, which is the one
                    // from the last block that assigned it. The empty catch absorbs any failure of
                    // the release.
                    if (Marshal.IsComObject(oUd)) Marshal.ReleaseComObject(oUd);
                    oUd = null;
                    GC.Collect();
                }
                catch { }
            }
            // The same rule applies as for the table loop: more than one pass means at least one
            // retry, and -3 is returned before the FORMTYPE column check.
            if (iccnt > 1)
            {
                return -3; //error installing a UDO
            }

            //##################################################
            string sComp = "U_Category";

            // CheckUDOField reports whether U_Category is present for the FORMTYPE object. If it
            // is not, the existing object is loaded by its code, Code and U_Category are added as
            // header grid columns, and update is called.
            if (!CheckUDOField(sComp, "TALLANIX_FORMTYPE"))
            {
                SwissAddonFramework.Messaging.StatusBar.Write("Updating UDO FormType...");

                UserObject oUd = null;

                try
                {

                    oUd = new UserObject(prefix + "FORMTYPE");
                    //settings for output grid
                    oUd.addFormColumns("Code", "Code", 0);
                    oUd.addFormColumns(sComp, "Category", 0);

                    oUd.update();
                    iret = 1;
                }
                catch (Exception excp)
                {
                    log(excp.Message);
                }
                //################################################################################################################################################

                try
                {
                    // If the constructor threw, oUd is still null and Marshal.IsComObject throws
                    // ArgumentNullException, which the empty catch absorbs.
                    if (Marshal.IsComObject(oUd)) Marshal.ReleaseComObject(oUd);
                    oUd = null;
                    GC.Collect();
                }
                catch { }
            }
            // Returns 1 when any block set iret, otherwise 0. The -3 and -99 exits above return
            // before this point.
            return iret;
        }
    }
}
