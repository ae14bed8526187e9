// Stand-in for the ERP client's DI API (SAPbobsCOM.UserPermissionTree / UserPermissionForms): an add-on's
// authorization entry (OUPT) and the form types it covers (UPT1).
using System;
using System.Collections.Generic;
using Npgsql;

namespace SAPbobsCOM
{
    public enum BoUPTOptions
    {
        bou_FullNone = 0,
        bou_FullReadNone = 1,
        bou_FullReadNoneOneWay = 2
    }

    public class UserPermissionTree
    {
        private readonly Company company;
        private readonly UserPermissionForms forms = new UserPermissionForms();

        internal UserPermissionTree(Company company)
        {
            this.company = company;
            Options = BoUPTOptions.bou_FullNone;
        }

        public string PermissionID { get; set; }
        public string Name { get; set; }
        public string ParentID { get; set; }
        public BoUPTOptions Options { get; set; }
        public UserPermissionForms UserPermissionForms { get { return forms; } }

        public bool GetByKey(string PermissionID)
        {
            using (NpgsqlCommand cmd = company.CreateCommand("SELECT \"Name\", \"ParentID\", \"Options\" FROM \"OUPT\" WHERE \"PermId\" = @p0", PermissionID))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
            {
                if (!r.Read()) return false;
                this.PermissionID = PermissionID;
                Name = r.IsDBNull(0) ? "" : r.GetString(0);
                ParentID = r.IsDBNull(1) ? "" : r.GetString(1);
                Options = (BoUPTOptions)r.GetInt32(2);
            }
            forms.Lines.Clear();
            using (NpgsqlCommand cmd = company.CreateCommand("SELECT \"FormId\" FROM \"UPT1\" WHERE \"PermId\" = @p0 ORDER BY \"LineNum\"", PermissionID))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
            {
                while (r.Read()) forms.Lines.Add(r.IsDBNull(0) ? "" : r.GetString(0));
            }
            forms.SetCurrentLine(0);
            return true;
        }

        public int Add()
        {
            try
            {
                if (company.ExecuteScalar("SELECT 1 FROM \"OUPT\" WHERE \"PermId\" = @p0", PermissionID) != null)
                {
                    company.SetError(-2035, "Permission already exists: " + PermissionID);
                    return -2035;
                }
                company.ExecuteNonQuery("INSERT INTO \"OUPT\" (\"PermId\", \"Name\", \"ParentID\", \"Options\") VALUES (@p0, @p1, @p2, @p3)", PermissionID, Name, ParentID, (int)Options);
                WriteForms();
                return 0;
            }
            catch (Exception ex)
            {
                company.SetError(-1, ex.Message);
                return -1;
            }
        }

        public int Update()
        {
            try
            {
                if (company.ExecuteNonQuery("UPDATE \"OUPT\" SET \"Name\" = @p1, \"ParentID\" = @p2, \"Options\" = @p3 WHERE \"PermId\" = @p0", PermissionID, Name, ParentID, (int)Options) == 0)
                {
                    company.SetError(-2028, "No matching records found: " + PermissionID);
                    return -2028;
                }
                WriteForms();
                return 0;
            }
            catch (Exception ex)
            {
                company.SetError(-1, ex.Message);
                return -1;
            }
        }

        public int Remove()
        {
            company.ExecuteNonQuery("DELETE FROM \"UPT1\" WHERE \"PermId\" = @p0", PermissionID);
            company.ExecuteNonQuery("DELETE FROM \"OUPT\" WHERE \"PermId\" = @p0", PermissionID);
            return 0;
        }

        private void WriteForms()
        {
            company.ExecuteNonQuery("DELETE FROM \"UPT1\" WHERE \"PermId\" = @p0", PermissionID);
            for (int i = 0; i < forms.Lines.Count; i++)
            {
                if (!string.IsNullOrEmpty(forms.Lines[i]))
                {
                    company.ExecuteNonQuery("INSERT INTO \"UPT1\" (\"PermId\", \"LineNum\", \"FormId\") VALUES (@p0, @p1, @p2)", PermissionID, i, forms.Lines[i]);
                }
            }
        }
    }

    /// <summary>The form types of a permission; like every DI lines collection it starts with one empty line.</summary>
    public class UserPermissionForms
    {
        internal readonly List<string> Lines = new List<string> { "" };
        private int current;

        public int Count { get { return Lines.Count; } }

        public void SetCurrentLine(int LineNum)
        {
            if (Lines.Count == 0) Lines.Add("");
            current = LineNum;
        }

        public void Add()
        {
            Lines.Add("");
            current = Lines.Count - 1;
        }

        public string FormType
        {
            get { return Lines[current]; }
            set { Lines[current] = value; }
        }
    }
}
