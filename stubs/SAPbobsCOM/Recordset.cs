// Stand-in for the ERP client's DI API (SAPbobsCOM.Recordset / Fields / Field): runs a query on the company
// database and holds the rows it returned.
using System;
using System.Data;
using Npgsql;

namespace SAPbobsCOM
{
    public class Recordset
    {
        private readonly Company company;
        private DataTable table = new DataTable();
        private int position;

        internal Recordset(Company company)
        {
            this.company = company;
        }

        public void DoQuery(string QueryStr)
        {
            DoQuery(HanaSelectTop(QueryStr), new object[0]);
        }

        /// <summary>
        /// HANA reads "SELECT TOP n ..."; the company database (PostgreSQL) reads it as "SELECT ... LIMIT n"
        /// (a statement with one TOP, at its start; a SELECT TOP inside one as "(SELECT ... LIMIT n)"). HANA's type NVARCHAR is read as VARCHAR and its function
        /// CHAR(n) as CHR(n), a capital alias declared quoted and used unquoted as on HANA. The framework's own
        /// connection to the company database reads it so too.
        /// </summary>
        public static string HanaSelectTop(string sql)
        {
            sql = System.Text.RegularExpressions.Regex.Replace(sql, @"\bAS\s+NVARCHAR\b", "AS VARCHAR", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            sql = System.Text.RegularExpressions.Regex.Replace(sql, @"(?<!\bAS\s+)\bCHAR\s*\(\s*(\d+)\s*\)", "CHR($1)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // HANA folds an unquoted name to capitals, so a table alias declared quoted in capitals (AS "C") is
            // also named unquoted (C."Code"); PostgreSQL folds to small letters, so such references get the quotes.
            foreach (System.Text.RegularExpressions.Match alias in System.Text.RegularExpressions.Regex.Matches(sql, @"\bAS\s+""([A-Z][A-Z0-9_]*)"""))
            {
                sql = System.Text.RegularExpressions.Regex.Replace(sql, @"(?<![""\w.])" + alias.Groups[1].Value + @"\.(?="")", "\"" + alias.Groups[1].Value + "\".");
            }
            // HANA's local temporary tables are named #name; PostgreSQL takes that name quoted
            sql = System.Text.RegularExpressions.Regex.Replace(sql, @"(?<=\b(TABLE|FROM|JOIN|INTO)\s+)#(\w+)\b", "\"#$2\"", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            System.Text.RegularExpressions.Match top = System.Text.RegularExpressions.Regex.Match(sql, @"^\s*SELECT\s+TOP\s*\(?\s*(\d+)\s*\)?\s", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (!top.Success || System.Text.RegularExpressions.Regex.Matches(sql, @"\bTOP\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Count != 1)
            {
                return SelectTopParts(sql);
            }
            return "SELECT " + sql.Substring(top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[1].Value;
        }

        /// <summary>
        /// Several TOPs, as in "SELECT TOP 1 ... UNION SELECT TOP 1 ...": each such SELECT, up to the UNION or
        /// bracket that ends it, is read as "(SELECT ... LIMIT n)".
        /// </summary>
        private static string SelectTopParts(string sql)
        {
            System.Text.RegularExpressions.MatchCollection tops = System.Text.RegularExpressions.Regex.Matches(sql, @"\bSELECT\s+TOP\s*\(?\s*(\d+)\s*\)?\s", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            System.Text.RegularExpressions.Regex union = new System.Text.RegularExpressions.Regex(@"\G\bUNION\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            for (int m = tops.Count - 1; m >= 0; m--)
            {
                int start = tops[m].Index + tops[m].Length, end = start, depth = 0;
                for (bool quoted = false; end < sql.Length; end++)
                {
                    char c = sql[end];
                    if (c == '\'') quoted = !quoted;
                    if (quoted) continue;
                    if (c == '(') depth++;
                    if (c == ')' && --depth < 0) break;
                    if (depth == 0 && (c == ';' || union.IsMatch(sql, end))) break;
                }
                sql = sql.Substring(0, tops[m].Index) + "(SELECT " + sql.Substring(start, end - start).TrimEnd() + " LIMIT " + tops[m].Groups[1].Value + ") " + sql.Substring(end);
            }
            return sql;
        }

        /// <summary>The query with its values as parameters @p0, @p1 ...</summary>
        internal void DoQuery(string QueryStr, params object[] values)
        {
            table = new DataTable();
            position = 0;
            try
            {
                lock (company)
                using (NpgsqlCommand cmd = company.CreateCommand(QueryStr, values))
                using (NpgsqlDataReader reader = cmd.ExecuteReader())
                {
                    table.Load(reader);
                }
            }
            catch (Exception ex)
            {
                company.SetError(-1, ex.Message);
                throw new System.Runtime.InteropServices.COMException(ex.Message, -1);
            }
        }

        public int RecordCount { get { return table.Rows.Count; } }
        public bool EoF { get { return position >= table.Rows.Count; } }
        public void MoveFirst() { position = 0; }
        public void MoveNext() { position++; }
        public Fields Fields { get { return new Fields(this); } }

        internal DataTable Table { get { return table; } }
        internal int Position { get { return position; } }
    }

    public class Fields
    {
        private readonly Recordset rs;

        internal Fields(Recordset rs)
        {
            this.rs = rs;
        }

        public int Count { get { return rs.Table.Columns.Count; } }

        public Field Item(object Index)
        {
            DataColumn col = Index is int ? rs.Table.Columns[(int)Index] : rs.Table.Columns[Index.ToString()];
            if (col == null)
            {
                throw new Exception("Field not found: " + Index);
            }
            return new Field(rs, col);
        }
    }

    public class Field
    {
        private readonly Recordset rs;
        private readonly DataColumn col;
        private readonly string name;
        private object value;

        internal Field(Recordset rs, DataColumn col)
        {
            this.rs = rs;
            this.col = col;
            name = col.ColumnName;
        }

        /// <summary>A field of a user table row (UserTable.UserFields).</summary>
        internal Field(string name, BoFieldTypes type)
        {
            this.name = name;
            Type = type;
        }

        public string Name { get { return name; } }
        public BoFieldTypes Type { get; private set; }
        internal bool Changed { get; private set; }

        public object Value
        {
            set
            {
                this.value = value;
                Changed = true;
            }
            get
            {
                if (rs == null) return value;
                if (rs.EoF) return null;
                object v = rs.Table.Rows[rs.Position][col];
                if (v == DBNull.Value)
                {
                    return col.DataType == typeof(string) ? (object)"" : null;
                }
                return v;
            }
        }
    }
}
