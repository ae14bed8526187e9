// Stand-in for the ERP client's DI API (SAPbobsCOM.UserObjectsMD): registers a user-defined object (UDO) over
// an existing user table in OUDO, with its find columns and child tables in UDO1/UDO2.
using System;
using System.Collections.Generic;
using Npgsql;

namespace SAPbobsCOM
{
    public class UserObjectsMD
    {
        private readonly Company company;
        private readonly UserObjectMD_FindColumns findColumns = new UserObjectMD_FindColumns();
        private readonly UserObjectMD_ChildTables childTables = new UserObjectMD_ChildTables();
        private readonly UserObjectMD_FormColumns formColumns = new UserObjectMD_FormColumns();

        internal UserObjectsMD(Company company)
        {
            this.company = company;
            ObjectType = BoUDOObjType.boud_MasterData;
        }

        public string Code { get; set; }
        public string Name { get; set; }
        public string TableName { get; set; }
        public BoUDOObjType ObjectType { get; set; }
        public BoYesNoEnum CanCancel { get; set; }
        public BoYesNoEnum CanClose { get; set; }
        public BoYesNoEnum CanDelete { get; set; }
        public BoYesNoEnum CanFind { get; set; }
        public BoYesNoEnum CanLog { get; set; }
        public BoYesNoEnum CanYearTransfer { get; set; }
        public BoYesNoEnum CanCreateDefaultForm { get; set; }
        public BoYesNoEnum ManageSeries { get; set; }
        public BoYesNoEnum UseUniqueFormType { get; set; }
        public BoYesNoEnum OverwriteDllfile { get; set; }
        public UserObjectMD_FindColumns FindColumns { get { return findColumns; } }
        public UserObjectMD_ChildTables ChildTables { get { return childTables; } }
        public UserObjectMD_FormColumns FormColumns { get { return formColumns; } }
        public string LogTableName { get; set; }
        public string ExtensionName { get; set; }
        public BoYesNoEnum EnableEnhancedForm { get; set; }
        public BoYesNoEnum RebuildEnhancedForm { get; set; }

        /// <summary>Unregisters the object read with GetByKey (or named by Code) with its child tables and columns.</summary>
        public int Remove()
        {
            try
            {
                if (company.ExecuteNonQuery("DELETE FROM \"OUDO\" WHERE \"Code\" = @p0", Code) == 0)
                {
                    company.SetError(-2028, "No matching records found: " + Code);
                    return -2028;
                }
                company.ExecuteNonQuery("DELETE FROM \"UDO1\" WHERE \"Code\" = @p0", Code);
                company.ExecuteNonQuery("DELETE FROM \"UDO2\" WHERE \"Code\" = @p0", Code);
                company.ExecuteNonQuery("DELETE FROM \"UDO3\" WHERE \"Code\" = @p0", Code);
                return 0;
            }
            catch (Exception ex)
            {
                company.SetError(-1, ex.Message);
                return -1;
            }
        }

        public bool GetByKey(string Code)
        {
            using (NpgsqlCommand cmd = company.CreateCommand("SELECT \"Name\", \"TableName\", \"CanDefForm\" FROM \"OUDO\" WHERE \"Code\" = @p0", Code))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
            {
                if (!r.Read()) return false;
                this.Code = Code;
                Name = r.IsDBNull(0) ? "" : r.GetString(0);
                TableName = r.IsDBNull(1) ? "" : r.GetString(1);
                CanCreateDefaultForm = !r.IsDBNull(2) && r.GetString(2) == "Y" ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
            }
            // the default form's columns (UDO3), then an empty current line for the next one added
            formColumns.Lines.Clear();
            using (NpgsqlCommand cmd = company.CreateCommand("SELECT \"ColAlias\", \"ColumnDesc\", \"SonNum\" FROM \"UDO3\" WHERE \"Code\" = @p0 ORDER BY \"ColumnNumber\"", Code))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
            {
                while (r.Read()) formColumns.Lines.Add(new UserObjectMD_FormColumns.Line { Alias = r.GetString(0), Description = r.IsDBNull(1) ? "" : r.GetString(1), SonNumber = r.IsDBNull(2) ? 0 : r.GetInt32(2) });
            }
            formColumns.Lines.Add(new UserObjectMD_FormColumns.Line());
            findColumns.Names.Clear();
            using (NpgsqlCommand cmd = company.CreateCommand("SELECT \"ColAlias\" FROM \"UDO2\" WHERE \"Code\" = @p0 ORDER BY \"ColumnNumber\"", Code))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
            {
                while (r.Read()) findColumns.Names.Add(r.GetString(0));
            }
            if (findColumns.Names.Count == 0) findColumns.Names.Add("");
            childTables.Names.Clear();
            using (NpgsqlCommand cmd = company.CreateCommand("SELECT \"TableName\" FROM \"UDO1\" WHERE \"Code\" = @p0 ORDER BY \"SonNum\"", Code))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
            {
                while (r.Read()) childTables.Names.Add(r.GetString(0));
            }
            return true;
        }

        /// <summary>Writes the name, the child tables (each must exist as a user table) and the find columns of an object read with GetByKey.</summary>
        public int Update()
        {
            try
            {
                childTables.Names.RemoveAll(string.IsNullOrEmpty);
                string missing = MissingTable(childTables.Names);
                if (missing != null)
                {
                    company.SetError(-1, "User table " + missing + " does not exist");
                    return -1;
                }
                if (company.ExecuteNonQuery("UPDATE \"OUDO\" SET \"Name\" = @p1 WHERE \"Code\" = @p0", Code, Name) == 0)
                {
                    company.SetError(-2028, "No matching records found: " + Code);
                    return -2028;
                }
                company.ExecuteNonQuery("DELETE FROM \"UDO1\" WHERE \"Code\" = @p0", Code);
                for (int i = 0; i < childTables.Names.Count; i++)
                    company.ExecuteNonQuery("INSERT INTO \"UDO1\" (\"Code\", \"SonNum\", \"TableName\") VALUES (@p0, @p1, @p2)", Code, i + 1, childTables.Names[i].TrimStart('@'));
                findColumns.Names.RemoveAll(string.IsNullOrEmpty);
                company.ExecuteNonQuery("DELETE FROM \"UDO2\" WHERE \"Code\" = @p0", Code);
                for (int i = 0; i < findColumns.Names.Count; i++)
                    company.ExecuteNonQuery("INSERT INTO \"UDO2\" (\"Code\", \"ColumnNumber\", \"ColAlias\") VALUES (@p0, @p1, @p2)", Code, i + 1, findColumns.Names[i]);
                return 0;
            }
            catch (Exception ex)
            {
                company.SetError(-1, ex.Message);
                return -1;
            }
        }

        /// <summary>Registers the object; its table (and each child table) must exist as a user table.</summary>
        public int Add()
        {
            try
            {
                if (company.ExecuteScalar("SELECT 1 FROM \"OUDO\" WHERE \"Code\" = @p0", Code) != null)
                {
                    company.SetError(-2035, "This entry already exists in the following tables: OUDO " + Code);
                    return -2035;
                }
                childTables.Names.RemoveAll(string.IsNullOrEmpty);
                List<string> tables = new List<string>(childTables.Names);
                tables.Insert(0, TableName);
                string missing = MissingTable(tables);
                if (missing != null)
                {
                    company.SetError(-1, "User table " + missing + " does not exist");
                    return -1;
                }
                company.ExecuteNonQuery("INSERT INTO \"OUDO\" (\"Code\", \"Name\", \"TableName\", \"ObjectType\", \"CanDelete\", \"CanFind\", \"CanDefForm\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                    Code, Name, TableName.TrimStart('@'), (int)ObjectType, CanDelete == BoYesNoEnum.tYES ? "Y" : "N", CanFind == BoYesNoEnum.tYES ? "Y" : "N", CanCreateDefaultForm == BoYesNoEnum.tYES ? "Y" : "N");
                for (int i = 0; i < childTables.Names.Count; i++)
                    company.ExecuteNonQuery("INSERT INTO \"UDO1\" (\"Code\", \"SonNum\", \"TableName\") VALUES (@p0, @p1, @p2)", Code, i + 1, childTables.Names[i].TrimStart('@'));
                findColumns.Names.RemoveAll(string.IsNullOrEmpty);
                for (int i = 0; i < findColumns.Names.Count; i++)
                    company.ExecuteNonQuery("INSERT INTO \"UDO2\" (\"Code\", \"ColumnNumber\", \"ColAlias\") VALUES (@p0, @p1, @p2)", Code, i + 1, findColumns.Names[i]);
                for (int i = 0; i < formColumns.Lines.Count; i++)
                    if (!string.IsNullOrEmpty(formColumns.Lines[i].Alias))
                        company.ExecuteNonQuery("INSERT INTO \"UDO3\" (\"Code\", \"ColumnNumber\", \"SonNum\", \"ColAlias\", \"ColumnDesc\") VALUES (@p0, @p1, @p2, @p3, @p4)", Code, i + 1, formColumns.Lines[i].SonNumber, formColumns.Lines[i].Alias, formColumns.Lines[i].Description ?? "");
                return 0;
            }
            catch (Exception ex)
            {
                company.SetError(-1, ex.Message);
                return -1;
            }
        }

        /// <summary>The first of the tables that is not a user table (OUTB), or null.</summary>
        private string MissingTable(List<string> tables)
        {
            foreach (string table in tables)
            {
                if (company.ExecuteScalar("SELECT 1 FROM \"OUTB\" WHERE \"TableName\" = @p0", table.TrimStart('@')) == null)
                {
                    return table;
                }
            }
            return null;
        }
    }

    /// <summary>The find columns of a UDO: one current line, Add appends a new current line.</summary>
    public class UserObjectMD_FindColumns
    {
        internal readonly List<string> Names = new List<string> { "" };

        public string ColumnAlias
        {
            get { return Names[Names.Count - 1]; }
            set { Names[Names.Count - 1] = value; }
        }

        public string ColumnDescription { get; set; }

        public int Count { get { return Names.Count; } }

        public void Add() { Names.Add(""); }
    }

    /// <summary>The columns of the object's default form (UDO3): one current line, Add appends a new current line.</summary>
    public class UserObjectMD_FormColumns
    {
        internal class Line { public string Alias; public string Description; public int SonNumber; }
        internal readonly List<Line> Lines = new List<Line> { new Line() };

        private int current = -1;
        private Line Current { get { return current >= 0 ? Lines[current] : Lines[Lines.Count - 1]; } }

        public string FormColumnAlias { get { return Current.Alias; } set { Current.Alias = value; } }
        public string FormColumnDescription { get { return Current.Description; } set { Current.Description = value; } }
        public int SonNumber { get { return Current.SonNumber; } set { Current.SonNumber = value; } }
        public int Count { get { return Lines.Count; } }

        /// <summary>Chooses the line the properties read (the client's lines of a UDO read with GetByKey).</summary>
        public void SetCurrentLine(int LineNum) { current = LineNum; }

        public void Add() { Lines.Add(new Line()); current = -1; }
    }

    /// <summary>The child tables of a UDO; Add appends a line whose TableName is then set.</summary>
    public class UserObjectMD_ChildTables
    {
        internal readonly List<string> Names = new List<string>();

        private int current = -1;

        /// <summary>The current line's table (the last one added, or the one chosen with SetCurrentLine).</summary>
        public string TableName
        {
            get { return Names.Count == 0 ? "" : Names[current >= 0 && current < Names.Count ? current : Names.Count - 1]; }
            set { if (Names.Count == 0) Names.Add(value); else Names[Names.Count - 1] = value; }
        }

        public int Count { get { return Names.Count; } }

        /// <summary>Chooses the line (from 0) that TableName reads.</summary>
        public void SetCurrentLine(int LineNum) { current = LineNum; }

        /// <summary>Number of the current line (1 = the first child table).</summary>
        public int SonNumber { get { return Math.Max(Names.Count, 1); } }

        public void Add() { Names.Add(""); current = -1; }
    }

    public enum BoUDOObjType
    {
        boud_Document = 3,
        boud_MasterData = 1
    }
}
