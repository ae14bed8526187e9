// Stand-in for the ERP client's DI API (SAPbobsCOM.GeneralService and its data objects): reads and writes
// the records of a user-defined object (OUDO) - a row of its table ("@" + TableName, keyed by Code) and
// the rows of its child tables (UDO1; keyed by Code and LineId).
using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;

namespace SAPbobsCOM
{
    public enum GeneralServiceDataInterfaces
    {
        gsGeneralData = 0,
        gsGeneralDataParams = 1,
        gsGeneralDataCollection = 2
    }

    public class GeneralService
    {
        private readonly Company company;
        private readonly string table;
        private readonly List<string> children = new List<string>();

        internal GeneralService(Company company, string udoCode)
        {
            this.company = company;
            object t = company.ExecuteScalar("SELECT \"TableName\" FROM \"OUDO\" WHERE \"Code\" = @p0", udoCode);
            if (t == null)
            {
                throw new Exception("User-defined object " + udoCode + " does not exist");
            }
            table = Convert.ToString(t);
            using (NpgsqlCommand cmd = company.CreateCommand("SELECT \"TableName\" FROM \"UDO1\" WHERE \"Code\" = @p0 ORDER BY \"SonNum\"", udoCode))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
            {
                while (r.Read()) children.Add(r.GetString(0));
            }
        }

        public object GetDataInterface(GeneralServiceDataInterfaces Interface)
        {
            if (Interface == GeneralServiceDataInterfaces.gsGeneralDataParams)
                return new GeneralDataParams();
            return new GeneralData(children);
        }

        public GeneralDataParams Add(GeneralData Data)
        {
            string code = Convert.ToString(Data.GetProperty("Code"));
            if (company.ExecuteScalar("SELECT 1 FROM \"@" + table + "\" WHERE \"Code\" = @p0", code) != null)
                throw new Exception("This entry already exists in the following tables: @" + table + " " + code);
            Insert(table, Data.Properties, null, 0);
            // the client stamps a new record with its creation date and time (HHMM)
            company.ExecuteNonQuery("UPDATE \"@" + table + "\" SET \"CreateDate\" = @p1, \"CreateTime\" = @p2 WHERE \"Code\" = @p0", code, DateTime.Today, (short)(DateTime.Now.Hour * 100 + DateTime.Now.Minute));
            WriteChildren(code, Data);
            GeneralDataParams key = new GeneralDataParams();
            key.SetProperty("Code", code);
            return key;
        }

        public void Update(GeneralData Data)
        {
            string code = Convert.ToString(Data.GetProperty("Code"));
            if (company.ExecuteScalar("SELECT 1 FROM \"@" + table + "\" WHERE \"Code\" = @p0", code) == null)
                throw new Exception("No matching records found: @" + table + " " + code);
            List<KeyValuePair<string, object>> fields = Data.Properties.Where(p => p.Key != "Code").ToList();
            if (fields.Count > 0)
            {
                string set = string.Join(", ", fields.Select((p, i) => "\"" + p.Key + "\" = @p" + (i + 1)));
                company.ExecuteNonQuery("UPDATE \"@" + table + "\" SET " + set + " WHERE \"Code\" = @p0", new object[] { code }.Concat(fields.Select(p => p.Value)).ToArray());
            }
            // and a changed one with the date and time of the change
            company.ExecuteNonQuery("UPDATE \"@" + table + "\" SET \"UpdateDate\" = @p1, \"UpdateTime\" = @p2 WHERE \"Code\" = @p0", code, DateTime.Today, (short)(DateTime.Now.Hour * 100 + DateTime.Now.Minute));
            foreach (string child in children)
                company.ExecuteNonQuery("DELETE FROM \"@" + child + "\" WHERE \"Code\" = @p0", code);
            WriteChildren(code, Data);
        }

        public void Delete(GeneralDataParams GeneralDataParams)
        {
            string code = Convert.ToString(GeneralDataParams.GetProperty("Code"));
            foreach (string child in children)
                company.ExecuteNonQuery("DELETE FROM \"@" + child + "\" WHERE \"Code\" = @p0", code);
            if (company.ExecuteNonQuery("DELETE FROM \"@" + table + "\" WHERE \"Code\" = @p0", code) == 0)
                throw new Exception("No matching records found: @" + table + " " + code);
        }

        private void WriteChildren(string code, GeneralData data)
        {
            foreach (string child in children)
            {
                GeneralDataCollection lines = data.Child(child);
                for (int i = 0; i < lines.Count; i++)
                    Insert(child, lines.Item(i).Properties.Where(p => p.Key != "Code" && p.Key != "LineId").ToList(), code, i + 1);
            }
        }

        private void Insert(string tableName, List<KeyValuePair<string, object>> fields, string parentCode, int lineId)
        {
            List<KeyValuePair<string, object>> all = new List<KeyValuePair<string, object>>(fields);
            if (parentCode != null)
            {
                all.Insert(0, new KeyValuePair<string, object>("LineId", lineId));
                all.Insert(0, new KeyValuePair<string, object>("Code", parentCode));
            }
            else if (!all.Any(p => p.Key == "Name") && all.Any(p => p.Key == "Code"))
            {
                all.Add(new KeyValuePair<string, object>("Name", all.First(p => p.Key == "Code").Value));
            }
            string cols = string.Join(", ", all.Select(p => "\"" + p.Key + "\""));
            string vals = string.Join(", ", all.Select((p, i) => "@p" + i));
            company.ExecuteNonQuery("INSERT INTO \"@" + tableName + "\" (" + cols + ") VALUES (" + vals + ")", all.Select(p => p.Value).ToArray());
        }
    }

    /// <summary>The key of a record (Code).</summary>
    public class GeneralDataParams
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetProperty(string Name, object Value) { values[Name] = Value; }

        public object GetProperty(string Name)
        {
            object v;
            return values.TryGetValue(Name, out v) ? v : null;
        }
    }

    /// <summary>The fields of a record (or of one line) and its child lines.</summary>
    public class GeneralData
    {
        internal readonly List<KeyValuePair<string, object>> Properties = new List<KeyValuePair<string, object>>();
        private readonly Dictionary<string, GeneralDataCollection> children = new Dictionary<string, GeneralDataCollection>();

        internal GeneralData(IEnumerable<string> childTables)
        {
            foreach (string child in childTables)
                children[child] = new GeneralDataCollection();
        }

        public void SetProperty(string Name, object Value)
        {
            int i = Properties.FindIndex(p => p.Key == Name);
            KeyValuePair<string, object> entry = new KeyValuePair<string, object>(Name, Value);
            if (i >= 0) Properties[i] = entry; else Properties.Add(entry);
        }

        public object GetProperty(string Name)
        {
            int i = Properties.FindIndex(p => p.Key == Name);
            if (i < 0) throw new Exception("Property " + Name + " not found");
            return Properties[i].Value;
        }

        public GeneralDataCollection Child(string Name)
        {
            GeneralDataCollection c;
            if (!children.TryGetValue(Name.TrimStart('@'), out c))
                throw new Exception("Child table " + Name + " is not part of this object");
            return c;
        }
    }

    public class GeneralDataCollection
    {
        private readonly List<GeneralData> lines = new List<GeneralData>();

        public int Count { get { return lines.Count; } }

        public GeneralData Add()
        {
            GeneralData line = new GeneralData(new string[0]);
            lines.Add(line);
            return line;
        }

        public GeneralData Item(object Index) { return lines[Convert.ToInt32(Index)]; }
    }
}
