// Stand-in for the ERP client's UI API (SAPbouiCOM): a form's DB data source, the records of one table of
// the company database (Query reads them) that matrix columns and fields are bound to.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbouiCOM
{
    public class DBDataSources
    {
        private readonly Form form;
        private readonly List<DBDataSource> list = new List<DBDataSource>();

        internal DBDataSources(Form form)
        {
            this.form = form;
        }

        public int Count { get { return list.Count; } }

        internal DBDataSource Find(string tableName)
        {
            return list.FirstOrDefault(x => x.TableName == tableName);
        }

        public DBDataSource Add(string TableName)
        {
            DBDataSource d = Find(TableName);
            if (d != null)
                throw new System.Runtime.InteropServices.COMException("Data source - Already exists", -7020);
            d = new DBDataSource(form, TableName);
            list.Add(d);
            return d;
        }

        public DBDataSource Item(object Index)
        {
            if (Index is int)
                return list[(int)Index];
            DBDataSource d = Find(Convert.ToString(Index));
            if (d == null)
                throw new System.Runtime.InteropServices.COMException("Data source - not found", -7020);
            return d;
        }
    }

    public class DBDataSource
    {
        private readonly Form form;
        private readonly List<string> fields = new List<string>();
        private readonly List<Dictionary<string, string>> records = new List<Dictionary<string, string>>();

        internal DBDataSource(Form form, string tableName)
        {
            this.form = form;
            TableName = tableName;
        }

        public string TableName { get; private set; }

        /// <summary>The table's columns with their types and sizes, from the company database.</summary>
        public Fields Fields
        {
            get
            {
                System.Data.DataTable t = form.app.RunQuery("SELECT column_name, data_type, character_maximum_length FROM information_schema.columns WHERE table_name = '" + TableName.Replace("'", "''") + "' ORDER BY ordinal_position");
                Fields f = new Fields();
                foreach (System.Data.DataRow r in t.Rows)
                    f.list.Add(new Field(Convert.ToString(r[0]), Convert.ToString(r[1]), r[2] is DBNull ? 0 : Convert.ToInt32(r[2])));
                return f;
            }
        }
        public int Size { get { return records.Count; } }
        public int Offset { get; set; }

        /// <summary>Reads every record of the table.</summary>
        public void Query(object Conditions = null)
        {
            System.Data.DataTable t = form.app.RunQuery("SELECT * FROM \"" + TableName + "\"");
            fields.Clear();
            records.Clear();
            foreach (System.Data.DataColumn c in t.Columns)
                fields.Add(c.ColumnName);
            foreach (System.Data.DataRow r in t.Rows)
                records.Add(fields.ToDictionary(f => f, f => Convert.ToString(r[f])));
            Offset = 0;
        }

        private string Field(object index)
        {
            return index is int ? fields[(int)index] : Convert.ToString(index);
        }

        public string GetValue(object Index, int RecordNumber)
        {
            string v;
            return records[RecordNumber].TryGetValue(Field(Index), out v) ? v : "";
        }

        public void SetValue(object Index, int RecordNumber, string NewVal)
        {
            string f = Field(Index);
            if (!fields.Contains(f))
                fields.Add(f);
            records[RecordNumber][f] = NewVal ?? "";
        }

        public void InsertRecord(int RecordNumber)
        {
            records.Insert(Math.Min(RecordNumber, records.Count), fields.ToDictionary(f => f, f => ""));
        }

        public void RemoveRecord(int RecordNumber)
        {
            records.RemoveAt(RecordNumber);
        }

        public void Clear()
        {
            records.Clear();
        }

        /// <summary>The client's empty object record: the table's columns, and the given number of empty records.</summary>
        internal void Empty(int count)
        {
            fields.Clear();
            foreach (Field f in Fields.list)
                fields.Add(f.Name);
            records.Clear();
            for (int i = 0; i < count; i++)
                InsertRecord(i);
            Offset = 0;
        }

        /// <summary>Reads the records whose fields hold the values (an object's record or its lines), ordered by a number field.</summary>
        internal void QueryWhere(IDictionary<string, string> values, string orderBy = null)
        {
            Query();
            records.RemoveAll(r => values.Any(v => !r.ContainsKey(v.Key) || r[v.Key].Trim() != v.Value.Trim()));
            if (orderBy != null)
                records.Sort((a, b) => Convert.ToDecimal("0" + a[orderBy]).CompareTo(Convert.ToDecimal("0" + b[orderBy])));
        }

        internal IEnumerable<string> FieldNames { get { return fields; } }

        /// <summary>The records as the client hands them to its DI layer, typed after the table's columns.</summary>
        internal List<Dictionary<string, object>> Typed()
        {
            Fields types = Fields;
            return records.Select(r => r.ToDictionary(x => x.Key, x => Typed(types.list.FirstOrDefault(f => f.Name == x.Key), x.Value))).ToList();
        }

        private static object Typed(Field f, string value)
        {
            if (f == null || f.Type == BoFieldsType.ft_AlphaNumeric || f.Type == BoFieldsType.ft_Text)
                return value;
            if (string.IsNullOrEmpty(value))
                return null;
            if (f.Type == BoFieldsType.ft_Integer)
                return Convert.ToInt32(Convert.ToDecimal(value, System.Globalization.CultureInfo.InvariantCulture));
            DateTime day;
            if (f.Type == BoFieldsType.ft_Date)
                // the user types a date as the client keeps it (yyyyMMdd)
                return DateTime.TryParseExact(value, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out day) ? day : Convert.ToDateTime(value);
            return Convert.ToDecimal(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

namespace SAPbouiCOM
{
    public class Fields
    {
        internal readonly List<Field> list = new List<Field>();

        public int Count { get { return list.Count; } }

        public Field Item(object Index)
        {
            if (Index is int)
                return list[(int)Index];
            Field f = list.FirstOrDefault(x => x.Name == Convert.ToString(Index));
            if (f == null)
                throw new System.Runtime.InteropServices.COMException("Field - not found " + Index, -7020);
            return f;
        }
    }

    /// <summary>A column of a DB data source's table: its type and size as the client reports them.</summary>
    public class Field
    {
        internal Field(string name, string sqlType, int size)
        {
            Name = name;
            Size = size;
            if (sqlType.Contains("char"))
                Type = BoFieldsType.ft_AlphaNumeric;
            else if (sqlType == "text")
                Type = BoFieldsType.ft_Text;
            else if (sqlType == "integer" || sqlType == "smallint" || sqlType == "bigint")
                Type = BoFieldsType.ft_Integer;
            else if (sqlType.StartsWith("date") || sqlType.StartsWith("timestamp"))
                Type = BoFieldsType.ft_Date;
            else
                Type = BoFieldsType.ft_Float;
        }

        public string Name { get; private set; }
        public BoFieldsType Type { get; private set; }
        public int Size { get; private set; }
    }
}
