// Stand-in for the ERP client's UI API (SAPbouiCOM): what the client does for a form bound to an object (its
// ObjectType): a user-defined object registered in OUDO, or one of the client's own documents. For a UDO, Add and
// Find mode hold one empty record in the DB data source of its main table and none in its child tables'; "1" in
// Find mode loads the record the bound fields name, in Add or Update mode it writes the record and its lines
// (through the DI stand-in's GeneralService); each with the client's form-data events (BusinessObjectInfo with
// the object's key), after which the form is in OK mode. A client document (stand-in command 'open') is not written
// here: "1" in Add mode raises the form-data events with the key the form shows (its DocEntry). Save as Draft (5907)
// in Add mode writes it as a draft (the DI stand-in's oDrafts) and raises et_FORM_DATA_ADD of object 112 with its key.
// A client form opened on a record holds that record in the DB data source of its main table (OCRD, OITM, OINV ...).
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbouiCOM
{
    public partial class Form
    {
        private SAPbobsCOM.UserObjectsMD udo;
        private bool udoRead;

        /// <summary>The object the form is bound to: a UDO code or a client object type; empty for none.</summary>
        internal string ObjectType { get; set; }

        /// <summary>The form's user-defined object as registered (OUDO, UDO1), or null.</summary>
        private SAPbobsCOM.UserObjectsMD Udo
        {
            get
            {
                if (!udoRead && !string.IsNullOrEmpty(ObjectType))
                {
                    udoRead = true;
                    try
                    {
                        SAPbobsCOM.Company c = (SAPbobsCOM.Company)app.Company.GetDICompany();
                        SAPbobsCOM.UserObjectsMD md = (SAPbobsCOM.UserObjectsMD)c.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserObjectsMD);
                        if (md.GetByKey(ObjectType))
                            udo = md;
                    }
                    catch (Exception)
                    {
                        // no company database: the form is bound to no registered object
                    }
                }
                return udo;
            }
        }

        /// <summary>The DB data source of the UDO's main table, or null (no UDO, or the form does not hold it).</summary>
        internal DBDataSource MainSource
        {
            get { return Udo == null ? null : dataSources.DBDataSources.Find("@" + Udo.TableName); }
        }

        private List<DBDataSource> ChildSources
        {
            get
            {
                List<DBDataSource> list = new List<DBDataSource>();
                for (int i = 0; Udo != null && i < Udo.ChildTables.Count; i++)
                {
                    Udo.ChildTables.SetCurrentLine(i);
                    DBDataSource d = dataSources.DBDataSources.Find("@" + Udo.ChildTables.TableName);
                    if (d != null)
                        list.Add(d);
                }
                return list;
            }
        }

        /// <summary>Add or Find mode of a UDO form: one empty record in the main table's source (in Add mode with the fields' defaults), none in the child tables'.</summary>
        private void EmptyRecord()
        {
            DBDataSource main = MainSource;
            if (main == null)
                return;
            main.Empty(1);
            // Add mode: the user fields' default values (CUFD.Dflt), as the client shows them
            if (mode == BoFormMode.fm_ADD_MODE)
                foreach (System.Data.DataRow r in app.RunQuery("SELECT \"AliasID\", \"Dflt\" FROM \"CUFD\" WHERE \"TableID\" = '" + main.TableName.Replace("'", "''") + "' AND \"Dflt\" <> ''").Rows)
                    main.SetValue("U_" + r[0], 0, Convert.ToString(r[1]));
            foreach (DBDataSource child in ChildSources)
                child.Empty(0);
            Refill(false);
        }

        /// <summary>The bound items show the record (a loaded one: printed); the matrices take their rows from their sources.</summary>
        private void Refill(bool print)
        {
            foreach (Item item in items.All)
            {
                Matrix m = item.Specific as Matrix;
                if (m != null && m.Columns.list.Any(c => c.DataBind.DBSource != null))
                    m.LoadFromDataSource();
                DataBind bind = item.Specific is EditText ? ((EditText)item.Specific).DataBind : item.Specific is CheckBox ? ((CheckBox)item.Specific).DataBind : item.Specific is ComboBox ? ((ComboBox)item.Specific).DataBind : item.Specific is OptionBtn ? ((OptionBtn)item.Specific).DataBind : null;
                if (print && bind != null && bind.DBSource != null)
                    ((ItemSpecific)item.Specific).Changed("value", ((ItemSpecific)item.Specific).Shown);
            }
        }

        /// <summary>What the client does for "1" between its press events on an object form (null on other forms).</summary>
        internal Action OkAction()
        {
            if (string.IsNullOrEmpty(ObjectType))
                return null;
            return delegate
            {
                if (mode == BoFormMode.fm_FIND_MODE && MainSource != null)
                    Find();
                else if (mode == BoFormMode.fm_ADD_MODE || mode == BoFormMode.fm_UPDATE_MODE)
                    Save();
            };
        }

        /// <summary>The user changed a value: a form in OK mode goes to Update mode, and so does one bound to no object in Find mode (it has nothing to find).</summary>
        internal void UserChanged()
        {
            if (mode == BoFormMode.fm_OK_MODE || (mode == BoFormMode.fm_FIND_MODE && string.IsNullOrEmpty(ObjectType)))
                Mode = BoFormMode.fm_UPDATE_MODE;
        }

        private void Find()
        {
            DBDataSource main = MainSource;
            Dictionary<string, string> typed = main.FieldNames.Where(f => main.GetValue(f, 0).Trim() != "").ToDictionary(f => f, f => main.GetValue(f, 0));
            DBDataSource found = new DBDataSource(this, main.TableName);
            found.QueryWhere(typed);
            if (found.Size == 0)
            {
                app.StatusBar.SetText("No matching records found  '" + ObjectType + "' (ODBC -2028)");
                return;
            }
            LoadByKey(found.GetValue("Code", 0));
        }

        /// <summary>Loads the UDO's record with the key (et_FORM_DATA_LOAD before and after); the form is then in OK mode.</summary>
        internal void LoadByKey(string code)
        {
            DBDataSource main = MainSource;
            if (main == null || !RaiseData(BoEventTypes.et_FORM_DATA_LOAD, true, Key(code)))
                return;
            Read(code);
            if (main.Size == 0)
            {
                app.StatusBar.SetText("No matching records found  '" + ObjectType + "' (ODBC -2028)");
                Mode = BoFormMode.fm_ADD_MODE;
                return;
            }
            Mode = BoFormMode.fm_OK_MODE;
            RaiseData(BoEventTypes.et_FORM_DATA_LOAD, false, Key(code));
        }

        private void Read(string code)
        {
            Dictionary<string, string> key = new Dictionary<string, string> { { "Code", code } };
            MainSource.QueryWhere(key);
            foreach (DBDataSource child in ChildSources)
                child.QueryWhere(key, "LineId");
            Refill(true);
        }

        private void Save()
        {
            bool add = mode == BoFormMode.fm_ADD_MODE;
            BoEventTypes type = add ? BoEventTypes.et_FORM_DATA_ADD : BoEventTypes.et_FORM_DATA_UPDATE;
            DBDataSource main = MainSource;
            if (main == null)
            {
                // a client document: the client writes it; the add-on learns its key
                Item entry = items.Find("DocEntry");
                string docEntry = entry != null && entry.Specific is EditText ? ((EditText)entry.Specific).Value : "";
                if (!RaiseData(type, true, add ? "" : DocumentKey(docEntry)))
                    return;
                RaiseData(type, false, DocumentKey(docEntry));
                Mode = BoFormMode.fm_OK_MODE;
                return;
            }
            // the matrices' rows go into their sources, as the client keeps them
            foreach (Item item in items.All)
                if (item.Specific is Matrix && ((Matrix)item.Specific).Columns.list.Any(c => c.DataBind.DBSource != null))
                    ((Matrix)item.Specific).FlushToDataSource();
            if (!RaiseData(type, true, add ? "" : Key(main.GetValue("Code", 0))))
                return;
            string code = main.GetValue("Code", 0).Trim();
            try
            {
                SAPbobsCOM.Company c = (SAPbobsCOM.Company)app.Company.GetDICompany();
                SAPbobsCOM.GeneralService service = c.GetCompanyService().GetGeneralService(ObjectType);
                SAPbobsCOM.GeneralData data = (SAPbobsCOM.GeneralData)service.GetDataInterface(SAPbobsCOM.GeneralServiceDataInterfaces.gsGeneralData);
                // an update writes the values that differ from the stored record: fields not on the form keep theirs
                DBDataSource stored = new DBDataSource(this, main.TableName);
                if (!add)
                    stored.QueryWhere(new Dictionary<string, string> { { "Code", code } });
                foreach (KeyValuePair<string, object> v in main.Typed()[0])
                    if (add ? v.Value != null && !"".Equals(v.Value) : v.Key == "Code" || stored.Size == 0 || stored.GetValue(v.Key, 0) != main.GetValue(v.Key, 0))
                        data.SetProperty(v.Key, v.Key == "Code" ? code : v.Value);
                foreach (DBDataSource child in ChildSources)
                {
                    SAPbobsCOM.GeneralDataCollection lines = data.Child(child.TableName);
                    foreach (Dictionary<string, object> record in child.Typed())
                    {
                        List<KeyValuePair<string, object>> values = record.Where(v => v.Key != "Code" && v.Key != "LineId" && v.Key != "Object" && v.Key != "LogInst" && v.Value != null && !"".Equals(v.Value)).ToList();
                        if (values.Count == 0)
                            continue;
                        SAPbobsCOM.GeneralData line = lines.Add();
                        foreach (KeyValuePair<string, object> v in values)
                            line.SetProperty(v.Key, v.Value);
                    }
                }
                if (code == "")
                    throw new Exception("Enter a code (" + main.TableName + ".Code)");
                if (add)
                    service.Add(data);
                else
                    service.Update(data);
            }
            catch (Exception ex)
            {
                app.StatusBar.SetText(ex.Message);
                RaiseData(type, false, "", false);
                return;
            }
            app.StatusBar.SetText("Operation completed successfully", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Success);
            Read(code);
            // the after event still sees the form in its Add/Update mode; after an add the client shows the form
            // empty again in Add mode for the next record
            RaiseData(type, false, Key(code));
            Mode = add ? BoFormMode.fm_ADD_MODE : BoFormMode.fm_OK_MODE;
        }

        /// <summary>The key of a UDO record as the client hands it to the add-on.</summary>
        private string Key(string code)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-16\" ?><" + ObjectType + "Params><Code>" + System.Security.SecurityElement.Escape(code) + "</Code></" + ObjectType + "Params>";
        }

        /// <summary>Save as Draft (5907): a client document form in Add mode is written as a draft of its object (card from its fields).</summary>
        internal void SaveAsDraft()
        {
            int objectType;
            if (mode != BoFormMode.fm_ADD_MODE || MainSource != null || !int.TryParse(ObjectType, out objectType))
                return;
            SAPbobsCOM.Company c = (SAPbobsCOM.Company)app.Company.GetDICompany();
            SAPbobsCOM.Documents draft = (SAPbobsCOM.Documents)c.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oDrafts);
            draft.DocObjectCode = (SAPbobsCOM.BoObjectTypes)objectType;
            Item card = items.Find("CardCode"), name = items.Find("CardName");
            draft.CardCode = card != null && card.Specific is EditText ? ((EditText)card.Specific).Value : "";
            draft.CardName = name != null && name.Specific is EditText ? ((EditText)name.Specific).Value : "";
            if (!RaiseData(BoEventTypes.et_FORM_DATA_ADD, true, "", true, "112"))
                return;
            draft.Add();
            app.StatusBar.SetText("Operation completed successfully", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Success);
            RaiseData(BoEventTypes.et_FORM_DATA_ADD, false, DocumentKey(c.GetNewObjectKey()), true, "112");
        }

        /// <summary>
        /// A client form opened on a record ('open', the client's menus): the DB data source of its main table (134 OCRD,
        /// 150 OITM, a document's table, or the table given, e.g. a draft's ODRF) holds the record its key field names (the
        /// CardCode or ItemCode in item 5, a document's DocEntry), or one empty record when there is none.
        /// </summary>
        internal void LoadClientRecord(string table)
        {
            if (table == null && !MainTables.TryGetValue(TypeEx, out table) || dataSources.DBDataSources.Find(table) != null)
                return;
            string column = table == "OCRD" ? "CardCode" : table == "OITM" ? "ItemCode" : "DocEntry";
            Item key = items.Find(column == "DocEntry" ? column : "5");
            DBDataSource source = dataSources.DBDataSources.Add(table);
            try
            {
                if (key != null && key.Specific is EditText && ((EditText)key.Specific).Value.Trim() != "")
                    source.QueryWhere(new Dictionary<string, string> { { column, ((EditText)key.Specific).Value } });
            }
            catch (Exception)
            {
                // the company database has no such table here
            }
            if (source.Size == 0)
                source.Empty(1);
        }

        private static string DocumentKey(string docEntry)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-16\" ?><DocumentParams><DocEntry>" + System.Security.SecurityElement.Escape(docEntry) + "</DocEntry></DocumentParams>";
        }

        private bool RaiseData(BoEventTypes type, bool before, string key, bool success = true, string objectType = null)
        {
            BusinessObjectInfo e = new BusinessObjectInfo();
            e.FormUID = UniqueID;
            e.FormTypeEx = TypeEx;
            e.EventType = type;
            e.BeforeAction = before;
            e.ActionSuccess = !before && success;
            e.ObjectKey = key;
            e.Type = objectType ?? ObjectType;
            return app.RaiseFormDataEvent(e);
        }
    }
}
