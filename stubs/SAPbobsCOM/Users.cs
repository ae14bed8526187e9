// Stand-in for the ERP client's DI API (SAPbobsCOM.Users): a user (OUSR) and the user's authorizations on
// add-on permission entries (USR3: 'F' full, 'R' read-only, 'N' none).
using System;
using System.Collections.Generic;
using Npgsql;

namespace SAPbobsCOM
{
    public enum BoPermission
    {
        boper_Full = 0,
        boper_ReadOnly = 1,
        boper_None = 2
    }

    public class Users
    {
        private readonly Company company;
        private readonly UserPermission permission = new UserPermission();
        private int userId = -1;

        internal Users(Company company)
        {
            this.company = company;
        }

        public string UserCode { get; set; }
        public string UserName { get; set; }
        public BoYesNoEnum Superuser { get; set; }
        public UserPermission UserPermission { get { return permission; } }

        public bool GetByKey(int UserID)
        {
            using (NpgsqlCommand cmd = company.CreateCommand("SELECT \"USER_CODE\", \"U_NAME\", \"SUPERUSER\" FROM \"OUSR\" WHERE \"USERID\" = @p0", (short)UserID))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
            {
                if (!r.Read()) return false;
                userId = UserID;
                UserCode = r.GetString(0);
                UserName = r.IsDBNull(1) ? "" : r.GetString(1);
                Superuser = !r.IsDBNull(2) && r.GetString(2) == "Y" ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
            }
            permission.Lines.Clear();
            using (NpgsqlCommand cmd = company.CreateCommand("SELECT \"PermId\", \"Permission\" FROM \"USR3\" WHERE \"UserLink\" = @p0 ORDER BY \"PermId\"", (short)UserID))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                    permission.Lines.Add(new KeyValuePair<string, BoPermission>(r.GetString(0), Parse(r.IsDBNull(1) ? "N" : r.GetString(1))));
            }
            if (permission.Lines.Count == 0)
                permission.Lines.Add(new KeyValuePair<string, BoPermission>("", BoPermission.boper_None));
            permission.SetCurrentLine(0);
            return true;
        }

        private static BoPermission Parse(string value)
        {
            return value == "F" ? BoPermission.boper_Full : value == "R" ? BoPermission.boper_ReadOnly : BoPermission.boper_None;
        }

        /// <summary>Writes the user's name and authorization lines back.</summary>
        public int Update()
        {
            if (userId < 0)
            {
                company.SetError(-2028, "No matching records found");
                return -2028;
            }
            try
            {
                company.ExecuteNonQuery("UPDATE \"OUSR\" SET \"U_NAME\" = @p1 WHERE \"USERID\" = @p0", (short)userId, UserName);
                foreach (KeyValuePair<string, BoPermission> line in permission.Lines)
                {
                    if (string.IsNullOrEmpty(line.Key)) continue;
                    string value = line.Value == BoPermission.boper_Full ? "F" : line.Value == BoPermission.boper_ReadOnly ? "R" : "N";
                    company.ExecuteNonQuery("DELETE FROM \"USR3\" WHERE \"UserLink\" = @p0 AND \"PermId\" = @p1", (short)userId, line.Key);
                    company.ExecuteNonQuery("INSERT INTO \"USR3\" (\"UserLink\", \"PermId\", \"Permission\") VALUES (@p0, @p1, @p2)", (short)userId, line.Key, value);
                }
                return 0;
            }
            catch (Exception ex)
            {
                company.SetError(-1, ex.Message);
                return -1;
            }
        }
    }

    /// <summary>The authorization lines of a user; one current line.</summary>
    public class UserPermission
    {
        internal readonly List<KeyValuePair<string, BoPermission>> Lines = new List<KeyValuePair<string, BoPermission>>();
        private int current;

        public int Count { get { return Lines.Count; } }

        public void SetCurrentLine(int LineNum) { current = LineNum; }

        public void Add()
        {
            Lines.Add(new KeyValuePair<string, BoPermission>("", BoPermission.boper_None));
            current = Lines.Count - 1;
        }

        public string PermissionID
        {
            get { return Lines[current].Key; }
            set { Lines[current] = new KeyValuePair<string, BoPermission>(value, Lines[current].Value); }
        }

        public BoPermission Permission
        {
            get { return Lines[current].Value; }
            set { Lines[current] = new KeyValuePair<string, BoPermission>(Lines[current].Key, value); }
        }
    }
}
