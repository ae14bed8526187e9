using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using SAPbobsCOM;

namespace SwissAddonFramework.DI.UserTables
{
    /// <summary>
    /// Maps a DTOUserTable class to its user table through the DI API: creates the table and its
    /// fields, saves rows through UserTables and reads them with SQL.
    /// </summary>
    public class DAOUserTable : IDAO
    {
        private readonly DTOUserTable dto;
        private readonly string tableName;

        public DAOUserTable(DTOUserTable dto)
        {
            this.dto = dto;
            tableName = TableNameOf(dto.GetType());
        }

        public static string TableNameOf(Type dtoType)
        {
            TablenameAttribute attr = (TablenameAttribute)Attribute.GetCustomAttribute(dtoType, typeof(TablenameAttribute));
            if (attr == null)
            {
                throw new Exception("DTO " + dtoType.FullName + " has no Tablename");
            }
            return attr.Name;
        }

        private static List<PropertyInfo> PersistedProperties(Type dtoType)
        {
            List<PropertyInfo> list = new List<PropertyInfo>();
            foreach (PropertyInfo p in dtoType.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (Attribute.IsDefined(p, typeof(ToPersistAttribute)))
                {
                    list.Add(p);
                }
            }
            return list;
        }

        private static T Attr<T>(MemberInfo m) where T : Attribute
        {
            return (T)Attribute.GetCustomAttribute(m, typeof(T));
        }

        private static Company Company { get { return B1Connector.GetB1Connector().Company; } }

        private static string Sql(string tsql)
        {
            return Global.DbType == Global.DATABASE.HANA ? Utils.Hana.ConvertSqlQuery2HanaQuery(tsql) : tsql;
        }

        public bool TableExists()
        {
            UserTablesMD md = (UserTablesMD)Company.GetBusinessObject(BoObjectTypes.oUserTables);
            return md.GetByKey(tableName);
        }

        /// <summary>Creates the table if it is missing and adds the fields it lacks.</summary>
        public void CreateTable()
        {
            if (!TableExists())
            {
                UserTablesMD md = (UserTablesMD)Company.GetBusinessObject(BoObjectTypes.oUserTables);
                md.TableName = tableName;
                DescriptionAttribute descr = Attr<DescriptionAttribute>(dto.GetType());
                md.TableDescription = Limit(descr != null ? descr.Text : tableName, 30);
                md.TableType = BoUTBTableType.bott_NoObject;
                if (md.Add() != 0)
                {
                    throw new Exception("Could not create table " + tableName + ": " + Company.GetLastErrorDescription());
                }
            }

            List<string> existing = new List<string>();
            UserFieldsMD field = (UserFieldsMD)Company.GetBusinessObject(BoObjectTypes.oUserFields);
            for (int id = 0; field.GetByKey("@" + tableName, id); id++)
            {
                existing.Add(field.Name);
            }
            if (!existing.Contains("DeletedF"))
            {
                AddField("DeletedF", "Deleted", DTOUserTable.FieldTypes.db_Alpha, 1, "N");
            }
            foreach (PropertyInfo p in PersistedProperties(dto.GetType()))
            {
                if (existing.Contains(p.Name))
                {
                    continue;
                }
                FieldTypeAttribute type = Attr<FieldTypeAttribute>(p);
                SizeAttribute size = Attr<SizeAttribute>(p);
                DescriptionAttribute descr = Attr<DescriptionAttribute>(p);
                DefaultValueAttribute def = Attr<DefaultValueAttribute>(p);
                SubTypeAttribute sub = Attr<SubTypeAttribute>(p);
                LinkedTableAttribute link = Attr<LinkedTableAttribute>(p);
                AddField(p.Name, descr != null ? descr.Text : p.Name,
                    type != null ? type.FieldType : DTOUserTable.FieldTypes.db_Alpha,
                    size != null ? size.Size : 0,
                    def != null ? def.Value : null,
                    sub != null ? sub.SubType : DTOUserTable.SubTypes.st_None,
                    link != null ? link.Table : null);
            }
        }

        private void AddField(string name, string description, DTOUserTable.FieldTypes type, int size, string defaultValue)
        {
            AddField(name, description, type, size, defaultValue, DTOUserTable.SubTypes.st_None, null);
        }

        private void AddField(string name, string description, DTOUserTable.FieldTypes type, int size, string defaultValue, DTOUserTable.SubTypes subType, string linkedTable)
        {
            UserFieldsMD md = (UserFieldsMD)Company.GetBusinessObject(BoObjectTypes.oUserFields);
            md.TableName = "@" + tableName;
            md.Name = name;
            md.Description = Limit(description, 30);
            md.Type = (BoFieldTypes)Enum.Parse(typeof(BoFieldTypes), type.ToString());
            if (type == DTOUserTable.FieldTypes.db_Alpha)
            {
                md.EditSize = size > 0 ? Math.Min(size, 254) : 254;
            }
            else if (type == DTOUserTable.FieldTypes.db_Numeric)
            {
                md.EditSize = size > 0 ? Math.Min(size, 11) : 11;
            }
            else if (type == DTOUserTable.FieldTypes.db_Float)
            {
                md.SubType = BoFldSubTypes.st_Sum;
            }
            if (subType != DTOUserTable.SubTypes.st_None)
            {
                md.SubType = (BoFldSubTypes)Enum.Parse(typeof(BoFldSubTypes), subType.ToString());
            }
            if (!string.IsNullOrEmpty(linkedTable))
            {
                md.LinkedTable = linkedTable;
            }
            if (!string.IsNullOrEmpty(defaultValue))
            {
                md.DefaultValue = defaultValue;
            }
            if (md.Add() != 0)
            {
                throw new Exception("Could not create field U_" + name + " of " + tableName + ": " + Company.GetLastErrorDescription());
            }
        }

        private static string Limit(string text, int length)
        {
            return text.Length > length ? text.Substring(0, length) : text;
        }

        /// <summary>Rows (not deleted) whose fields equal the given properties of this DTO.</summary>
        public List<IDTO> Search(params string[] propertyNames)
        {
            string where = "WHERE [U_DeletedF] <> 'Y'";
            object[] values = new object[propertyNames.Length];
            for (int i = 0; i < propertyNames.Length; i++)
            {
                values[i] = dto.GetType().GetProperty(propertyNames[i]).GetValue(dto, null);
                where += " AND [U_" + propertyNames[i] + "] = @p" + i;
            }
            return Query(where, values);
        }

        /// <summary>The rows of "SELECT * FROM [@table] " + whereClause (T-SQL, converted on HANA).</summary>
        public List<IDTO> GetByWhereClause(string whereClause)
        {
            return Query(whereClause, new object[0]);
        }

        private List<IDTO> Query(string whereClause, object[] values)
        {
            List<IDTO> result = new List<IDTO>();
            using (DbConnection con = B1Connector.GetB1Connector().CreateConnection())
            {
                con.Open();
                DbCommand cmd = con.CreateCommand();
                cmd.CommandText = Sql("SELECT * FROM [@" + tableName + "] " + (Global.DbType == Global.DATABASE.HANA ? QuoteColumns(whereClause) : whereClause));
                for (int i = 0; i < values.Length; i++)
                {
                    DbParameter p = cmd.CreateParameter();
                    p.ParameterName = "p" + i;
                    p.Value = values[i] ?? DBNull.Value;
                    cmd.Parameters.Add(p);
                }
                using (DbDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        DTOUserTable row = (DTOUserTable)Activator.CreateInstance(dto.GetType(), true);
                        Fill(row, r);
                        result.Add(row);
                    }
                }
            }
            return result;
        }

        private static void Fill(DTOUserTable row, DbDataReader r)
        {
            row.Code = Convert.ToString(r["Code"]);
            row.Name = r["Name"] == DBNull.Value ? null : Convert.ToString(r["Name"]);
            row.Deleted = Convert.ToString(r["U_DeletedF"]) == "Y";
            foreach (PropertyInfo p in PersistedProperties(row.GetType()))
            {
                object value = r["U_" + p.Name];
                if (!p.CanWrite)
                {
                    continue;
                }
                if (value == DBNull.Value)
                {
                    value = p.PropertyType == typeof(string) ? null : (p.PropertyType.IsValueType ? Activator.CreateInstance(p.PropertyType) : null);
                }
                else if (p.PropertyType != value.GetType())
                {
                    value = Convert.ChangeType(value, p.PropertyType, CultureInfo.InvariantCulture);
                }
                p.SetValue(row, value, null);
            }
        }

        /// <summary>
        /// The callers' where clauses name the table's columns unquoted, as T-SQL allows; HANA folds
        /// unquoted names to upper case, so outside string literals each column of this table
        /// (Code, Name, U_...) is quoted as the table spells it.
        /// </summary>
        private string QuoteColumns(string whereClause)
        {
            Dictionary<string, string> columns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            columns["Code"] = "Code";
            columns["Name"] = "Name";
            columns["U_DeletedF"] = "U_DeletedF";
            foreach (PropertyInfo p in PersistedProperties(dto.GetType()))
            {
                columns["U_" + p.Name] = "U_" + p.Name;
            }
            string pattern = @"(?<![\[""\w.@])(" + string.Join("|", new List<string>(columns.Keys).ToArray()) + @")(?![\]""\w])";
            string[] parts = whereClause.Split('\'');
            for (int i = 0; i < parts.Length; i += 2)
            {
                parts[i] = Regex.Replace(parts[i], pattern, m => "[" + columns[m.Value] + "]", RegexOptions.IgnoreCase);
            }
            return string.Join("'", parts);
        }

        public void Load()
        {
            List<IDTO> rows = Query("WHERE [Code] = @p0", new object[] { dto.Code });
            if (rows.Count == 0)
            {
                throw new Exception("No row " + dto.Code + " in " + tableName);
            }
            DTOUserTable row = (DTOUserTable)rows[0];
            dto.Name = row.Name;
            dto.Deleted = row.Deleted;
            foreach (PropertyInfo p in PersistedProperties(dto.GetType()))
            {
                if (p.CanWrite)
                {
                    p.SetValue(dto, p.GetValue(row, null), null);
                }
            }
        }

        private static readonly object SaveLock = new object();

        /// <summary>Adds the row (a new Code when it has none) or updates the row with its Code.</summary>
        public void Save()
        {
            // one save at a time: two threads (e.g. two forms closing) would otherwise pick the same next Code
            lock (SaveLock)
            {
                SaveRow();
            }
        }

        private void SaveRow()
        {
            UserTable table = Company.UserTables.Item(tableName);
            bool exists = !string.IsNullOrEmpty(dto.Code) && table.GetByKey(dto.Code);
            if (string.IsNullOrEmpty(dto.Code))
            {
                dto.Code = NextCode();
            }
            table.Code = dto.Code;
            table.Name = string.IsNullOrEmpty(dto.Name) ? dto.Code : dto.Name;
            table.UserFields.Fields.Item("U_DeletedF").Value = dto.Deleted ? "Y" : "N";
            foreach (PropertyInfo p in PersistedProperties(dto.GetType()))
            {
                object value = p.GetValue(dto, null);
                if (value == null && !exists)
                {
                    DefaultValueAttribute def = Attr<DefaultValueAttribute>(p);
                    value = def != null ? def.Value : null;
                }
                table.UserFields.Fields.Item("U_" + p.Name).Value = value;
            }
            if ((exists ? table.Update() : table.Add()) != 0)
            {
                throw new Exception("Could not save " + dto.Code + " in " + tableName + ": " + Company.GetLastErrorDescription());
            }
        }

        private string NextCode()
        {
            int max = 0;
            using (DbDataReader r = B1Connector.GetB1Connector().ExecuteReader(Sql("SELECT [Code] FROM [@" + tableName + "]")))
            {
                while (r.Read())
                {
                    int n;
                    if (int.TryParse(r.GetString(0), out n) && n > max)
                    {
                        max = n;
                    }
                }
            }
            return (max + 1).ToString("00000000");
        }
    }
}
