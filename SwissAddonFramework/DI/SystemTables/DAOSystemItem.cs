using System;
using System.Collections.Generic;
using System.Reflection;
using SAPbobsCOM;
using SwissAddonFramework.DI.UserTables;

namespace SwissAddonFramework.DI.SystemTables
{
    /// <summary>
    /// The user fields of a DTOSystemTable class on its client table: they "exist" when every
    /// [ToPersist] property has its field, and CreateTable adds the missing ones through the DI API.
    /// </summary>
    public class DAOSystemItem : IDAO
    {
        private readonly DTOSystemTable dto;
        private readonly string tableName;

        public DAOSystemItem(DTOSystemTable dto)
        {
            this.dto = dto;
            tableName = DAOUserTable.TableNameOf(dto.GetType());
        }

        private static Company Company { get { return B1Connector.GetB1Connector().Company; } }

        private List<PropertyInfo> Fields()
        {
            List<PropertyInfo> list = new List<PropertyInfo>();
            foreach (PropertyInfo p in dto.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (Attribute.IsDefined(p, typeof(ToPersistAttribute)))
                {
                    list.Add(p);
                }
            }
            return list;
        }

        private bool FieldExists(string name)
        {
            string sql = "SELECT COUNT(*) FROM [CUFD] WHERE [TableID] = '" + tableName.Replace("'", "''") + "' AND [AliasID] = '" + name.Replace("'", "''") + "'";
            if (Global.DbType == Global.DATABASE.HANA)
            {
                sql = Utils.Hana.ConvertSqlQuery2HanaQuery(sql);
            }
            return Convert.ToInt32(B1Connector.GetB1Connector().ExecuteScalar(sql)) > 0;
        }

        public bool TableExists()
        {
            foreach (PropertyInfo p in Fields())
            {
                if (!FieldExists(p.Name))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Adds the fields the table lacks.</summary>
        public void CreateTable()
        {
            foreach (PropertyInfo p in Fields())
            {
                if (FieldExists(p.Name))
                {
                    continue;
                }
                FieldTypeAttribute type = (FieldTypeAttribute)Attribute.GetCustomAttribute(p, typeof(FieldTypeAttribute));
                SizeAttribute size = (SizeAttribute)Attribute.GetCustomAttribute(p, typeof(SizeAttribute));
                DescriptionAttribute descr = (DescriptionAttribute)Attribute.GetCustomAttribute(p, typeof(DescriptionAttribute));
                UserFieldsMD md = (UserFieldsMD)Company.GetBusinessObject(BoObjectTypes.oUserFields);
                md.TableName = tableName;
                md.Name = p.Name;
                md.Description = descr != null ? descr.Text : p.Name;
                md.Type = (BoFieldTypes)Enum.Parse(typeof(BoFieldTypes), (type != null ? type.FieldType : DTOUserTable.FieldTypes.db_Alpha).ToString());
                if (size != null)
                {
                    md.EditSize = size.Size;
                }
                if (md.Add() != 0)
                {
                    throw new Exception("Could not create field U_" + p.Name + " of " + tableName + ": " + Company.GetLastErrorDescription());
                }
            }
        }

        public List<IDTO> Search(params string[] propertyNames)
        {
            throw new NotSupportedException("Rows of the client table " + tableName + " are read by its own business object");
        }

        public List<IDTO> GetByWhereClause(string whereClause)
        {
            throw new NotSupportedException("Rows of the client table " + tableName + " are read by its own business object");
        }
    }
}
