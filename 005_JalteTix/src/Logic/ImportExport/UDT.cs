/*
 * Describes a user table and its fields, read from an OUTB XML element or from UDTCache and
 * written back as XML. Add creates the table through the DI API with no object type, then creates
 * each field on it through UDF.Add. Delete removes the table by name, and Exists counts matching
 * rows in OUTB. The DI API calls commit or roll back any open transaction, wrap failures in an
 * exception naming the table, and release their COM object.
 */
using System;
using System.Collections.Generic;
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.Utils;
using System.Xml;

namespace JalteTix.Logic.ImportExport
{
    internal class UDT
    {
        public string TableName { get; set; }
        public string Description { get; set; }
        public List<UDF> Fields { get; set; }

        /// <summary>
        /// Both lookups go to the shared UDTCache instance.
        /// </summary>
        public static List<UDT> GetAll()
        {
            return UDTCache.Instance.GetList();
        }

        public static UDT GetByName(string tableName)
        {
            return UDTCache.Instance.GetByName(tableName);
        }

        /// <summary>
        /// Returns null when the node is not an OUTB element; its child CUFD elements become
        /// Fields.
        /// </summary>
        public static UDT GetFromXml(XmlNode node)
        {
            UDT udt = null;
            if (node.Name == "OUTB")
            {
                udt = new UDT();
                udt.TableName = XmlUtils.GetValueAsString(node, "TableName");
                udt.Description = XmlUtils.GetValueAsString(node, "Description");
                udt.Fields = UDF.GetFromXml(node.ChildNodes);
            }
            return udt;
        }

        /// <summary>
        /// The table is added and its COM object released before any field is created. If a field
        /// then fails, its exception propagates with the table and earlier fields already created.
        /// A null Fields list throws once the table exists.
        /// </summary>
        public void Add()
        {
            UserTablesMD row = null;
            var company = B1Connector.GetB1Connector().Company;
            try
            {
                row = (UserTablesMD)company.GetBusinessObject(BoObjectTypes.oUserTables);
                row.TableName = TableName;
                row.TableDescription = Description;
                row.TableType = BoUTBTableType.bott_NoObject;

                // Nonzero means failure; the company's last error text becomes the inner
                // exception's message.
                var addResult = row.Add();

                if (addResult != 0)
                {
                    var error = company.GetLastErrorDescription();
                    throw new Exception(error);
                }

                if (company.InTransaction)
                {
                    company.EndTransaction(BoWfTransOpt.wf_Commit);
                }
            }
            catch (Exception ex)
            {
                if (company.InTransaction)
                {
                    company.EndTransaction(BoWfTransOpt.wf_RollBack);
                }
                var msgError = string.Format("Failed to create table: {0}", TableName);
                throw new Exception(msgError, ex);
            }
            finally
            {
                if (row != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(row)) System.Runtime.InteropServices.Marshal.ReleaseComObject(row);
                    row = null;
                }
                GC.Collect();
            }

            foreach (var field in Fields)
            {
                field.Add(TableName);
            }
        }

        public void Delete()
        {
            UserTablesMD row = null;
            var company = B1Connector.GetB1Connector().Company;
            try
            {
                row = (UserTablesMD)company.GetBusinessObject(BoObjectTypes.oUserTables);
                // Success is decided only by Remove's return code below.
                row.GetByKey(TableName);

                var removeResult = row.Remove();

                if (removeResult != 0)
                {
                    var error = company.GetLastErrorDescription();
                    throw new Exception(error);
                }

                if (company.InTransaction)
                {
                    company.EndTransaction(BoWfTransOpt.wf_Commit);
                }
            }
            catch (Exception ex)
            {
                if (company.InTransaction)
                {
                    company.EndTransaction(BoWfTransOpt.wf_RollBack);
                }
                var msgError = string.Format("Failed to remove table: {0}", TableName);
                throw new Exception(msgError, ex);
            }
            finally
            {
                if (row != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(row)) System.Runtime.InteropServices.Marshal.ReleaseComObject(row);
                    row = null;
                }
                GC.Collect();
            }
        }

        public static bool Exists(string tableName)
        {
            // Single quotes are doubled before the name goes into the literal, so A'B is queried
            // as 'A''B'; a null name becomes an empty string.
            var safeTableName = (tableName ?? string.Empty).Replace("'", "''");
            // The query is written in bracket form and passed through QueryUtils.FormatQuery
            // before it runs.
            string sql = QueryUtils.FormatQuery(string.Format(@"SELECT COUNT(*) FROM [OUTB] WHERE [TableName] = '{0}'", safeTableName));
            var result = Convert.ToInt32(QueryUtils.ExecuteScalar(sql));
            return result > 0;
        }

        /// <summary>
        /// Creates a fresh XmlDocument on each call and builds the OUTB node and its field nodes in
        /// it. The node is not inserted into that document, and another document must import it
        /// before appending it.
        /// </summary>
        public XmlNode ToXml()
        {
            var xml = new XmlDocument();
            var node = xml.CreateNode(XmlNodeType.Element, "OUTB", string.Empty);
            XmlUtils.AddXmlAttribute(node, "TableName", TableName);
            XmlUtils.AddXmlAttribute(node, "Description", Description);
            if (Fields != null)
            {
                foreach (var field in Fields)
                {
                    var fieldnode = field.ToXml(xml);
                    node.AppendChild(fieldnode);
                }
            }
            return node;
        }

        private void AddXmlAttribute(XmlNode node, string key, string value)
        {
            var attrKey = node.OwnerDocument.CreateAttribute(key);
            attrKey.Value = value;
            node.Attributes.Append(attrKey);
        }

        /// <summary>
        /// A missing attribute gives an empty string rather than null.
        /// </summary>
        private string GetAttributeValue(XmlNode node, string name)
        {
            if(node.Attributes[name] == null) { return string.Empty; }
            return node.Attributes[name].Value;
        }
    }
    
}
