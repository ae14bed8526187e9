// Stand-in for the ERP client's DI API (SAPbobsCOM.MultiLanguageTranslations): the translations of a field value
// of a table row into the client's user languages (OMLT: one entry per table/field/key, MLT1: one text per language).
using System;
using System.Collections.Generic;
using Npgsql;

namespace SAPbobsCOM
{
    public class MultiLanguageTranslations
    {
        private readonly Company company;
        private int tranEntry = -1;

        internal MultiLanguageTranslations(Company company)
        {
            this.company = company;
            TranslationsInUserLanguages = new TranslationsInUserLanguages();
        }

        public string TableName { get; set; }
        public string FieldAlias { get; set; }
        public string PrimaryKeyofobject { get; set; }
        public TranslationsInUserLanguages TranslationsInUserLanguages { get; private set; }

        public bool GetByKey(int Numerator)
        {
            using (NpgsqlCommand cmd = company.CreateCommand("SELECT \"TableName\", \"FieldAlias\", \"PK\" FROM \"OMLT\" WHERE \"TranEntry\" = @p0", Numerator))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
            {
                if (!r.Read()) return false;
                TableName = r.GetString(0);
                FieldAlias = r.GetString(1);
                PrimaryKeyofobject = r.GetString(2);
            }
            tranEntry = Numerator;
            TranslationsInUserLanguages.Lines.Clear();
            using (NpgsqlCommand cmd = company.CreateCommand("SELECT \"LangCode\", \"Trans\" FROM \"MLT1\" WHERE \"TranEntry\" = @p0 ORDER BY \"LangCode\"", Numerator))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                    TranslationsInUserLanguages.Lines.Add(new string[] { r.GetInt32(0).ToString(), r.IsDBNull(1) ? "" : r.GetString(1) });
            }
            if (TranslationsInUserLanguages.Lines.Count == 0)
                TranslationsInUserLanguages.Lines.Add(new string[] { "0", "" });
            TranslationsInUserLanguages.SetCurrentLine(0);
            return true;
        }

        public int Add()
        {
            try
            {
                if (company.ExecuteScalar("SELECT 1 FROM \"OMLT\" WHERE \"TableName\" = @p0 AND \"FieldAlias\" = @p1 AND \"PK\" = @p2", TableName, FieldAlias, PrimaryKeyofobject) != null)
                {
                    company.SetError(-2035, "A translation already exists for " + TableName + "." + FieldAlias + " " + PrimaryKeyofobject);
                    return -2035;
                }
                tranEntry = Convert.ToInt32(company.ExecuteScalar("SELECT COALESCE(MAX(\"TranEntry\"), 0) + 1 FROM \"OMLT\""));
                company.ExecuteNonQuery("INSERT INTO \"OMLT\" (\"TranEntry\", \"TableName\", \"FieldAlias\", \"PK\") VALUES (@p0, @p1, @p2, @p3)", tranEntry, TableName, FieldAlias, PrimaryKeyofobject);
                WriteLines();
                company.NewObjectKey = tranEntry.ToString();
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
            if (tranEntry < 0)
            {
                company.SetError(-2028, "No matching records found");
                return -2028;
            }
            try
            {
                company.ExecuteNonQuery("DELETE FROM \"MLT1\" WHERE \"TranEntry\" = @p0", tranEntry);
                WriteLines();
                return 0;
            }
            catch (Exception ex)
            {
                company.SetError(-1, ex.Message);
                return -1;
            }
        }

        private void WriteLines()
        {
            foreach (string[] line in TranslationsInUserLanguages.Lines)
                if (line[0] != "0")
                    company.ExecuteNonQuery("INSERT INTO \"MLT1\" (\"TranEntry\", \"LangCode\", \"Trans\") VALUES (@p0, @p1, @p2)", tranEntry, int.Parse(line[0]), line[1]);
        }
    }

    /// <summary>The text per user language; one current line, Add appends a new current line.</summary>
    public class TranslationsInUserLanguages
    {
        internal readonly List<string[]> Lines = new List<string[]> { new string[] { "0", "" } };
        private int current;

        public int Count { get { return Lines.Count; } }

        public void SetCurrentLine(int LineNum) { current = LineNum; }

        public void Add()
        {
            Lines.Add(new string[] { "0", "" });
            current = Lines.Count - 1;
        }

        public int LanguageCodeOfUserLanguage { get { return int.Parse(Lines[current][0]); } set { Lines[current][0] = value.ToString(); } }
        public string Translationscontent { get { return Lines[current][1]; } set { Lines[current][1] = value; } }
    }
}
