/*
 * Describes one user-defined field as read from or written to a CUFD XML element, and can create
 * that field on a table through the DI API user-field metadata object. GetFromXml and ToXml copy
 * the attributes and nested valid values in both directions. Type and EditType turn the stored
 * letter codes into DI API enums. Add uses them to fill and add a UserFieldsMD object, commits or
 * rolls back any open transaction, and releases the COM object afterwards.
 */
using System;
using System.Collections.Generic;
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.Utils;
using System.Xml;

namespace JalteTix.Logic.ImportExport
{
    internal class UDF
    {
        public short FieldID { get; set; }
        public string AliasID { get; set; }
        public string Descr { get; set; }
        public string TypeID { get; set; }
        /// <summary>
        /// Maps the one-letter TypeID to the DI API field type; any other value, null included,
        /// throws InvalidOperationException, which also makes EditType and Add throw.
        /// </summary>
        public SAPbobsCOM.BoFieldTypes Type
        {
            get
            {
                switch (TypeID)
                {
                    case "A":
                        return BoFieldTypes.db_Alpha;
                    case "B":
                        return BoFieldTypes.db_Float;
                    case "D":
                        return BoFieldTypes.db_Date;
                    case "M":
                        return BoFieldTypes.db_Memo;
                    case "N":
                        return BoFieldTypes.db_Numeric;

                }
                throw new InvalidOperationException(string.Format("Invalid TypeID: {0}", TypeID));
            }
        }
        public string EditTypeID { get; set; }
        /// <summary>
        /// A subtype letter counts only for its own field type: "M" gives st_Measurement for a
        /// float field but st_None for others, and "B" gives st_Link only for a memo field. Every
        /// other pair falls back to st_None.
        /// </summary>
        public BoFldSubTypes EditType
        {
            get
            {
                switch (Type)
                {
                    case BoFieldTypes.db_Alpha:
                        if (EditTypeID == "?") { return BoFldSubTypes.st_Address; }
                        if (EditTypeID == "#") { return BoFldSubTypes.st_Phone; }
                        if (EditTypeID == "I") { return BoFldSubTypes.st_Image; }
                        break;
                    case BoFieldTypes.db_Memo:
                        if (EditTypeID == "B") { return BoFldSubTypes.st_Link; }
                        break;
                    case BoFieldTypes.db_Numeric:
                        if (EditTypeID == "T") { return BoFldSubTypes.st_Time; }
                        break;
                    case BoFieldTypes.db_Float:
                        if (EditTypeID == "R") { return BoFldSubTypes.st_Rate; }
                        if (EditTypeID == "S") { return BoFldSubTypes.st_Sum; }
                        if (EditTypeID == "P") { return BoFldSubTypes.st_Price; }
                        if (EditTypeID == "Q") { return BoFldSubTypes.st_Quantity; }
                        if (EditTypeID == "%") { return BoFldSubTypes.st_Percentage; }
                        if (EditTypeID == "M") { return BoFldSubTypes.st_Measurement; }
                        break;
                }
                return BoFldSubTypes.st_None;
            }
        }
        /// <summary>
        /// Nullable so that attributes absent from the XML leave Size and EditSize unset in Add.
        /// </summary>
        public short? SizeID { get; set; }
        public short? EditSize { get; set; }
        public string Dflt { get; set; }
        public string NotNull { get; set; }
        public string IndexID { get; set; }
        public string RTable { get; set; }
        public short? RField { get; set; }
        public string Action { get; set; }
        public DateTime? DfltDate { get; set; }
        public List<ValidValue> ValidValues { get; set; }

        /// <summary>
        /// Creates the field on tableName. FieldID, IndexID, RField and Action round-trip through
        /// XML but are not set here. An invalid TypeID, a DI API failure or any other error is
        /// rethrown wrapped in an exception naming the field and table, after any open transaction
        /// is rolled back.
        /// </summary>
        public void Add(string tableName)
        {
            UserFieldsMD row = null;
            var company = B1Connector.GetB1Connector().Company;
            try
            {
                row = (UserFieldsMD)company.GetBusinessObject(BoObjectTypes.oUserFields);
                row.TableName = tableName;
                row.Name = AliasID;
                row.Description = Descr;
                row.Type = Type;
                // SubType is set only when an edit-type code is present; otherwise the DI API
                // default is kept.
                if (!string.IsNullOrEmpty(EditTypeID))
                {
                    row.SubType = EditType;
                }
                if (SizeID != null) { row.Size = Convert.ToInt32(SizeID); }
                if (EditSize != null) { row.EditSize = Convert.ToInt32(EditSize); }
                if (Dflt != null) { row.DefaultValue = Dflt; }
                // Only the exact value "Y" makes the field mandatory; null, "N" or anything else
                // means not mandatory.
                row.Mandatory = (NotNull == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                if (Type == BoFieldTypes.db_Date)
                {
                    if (DfltDate.HasValue)
                    {
                        DfltDate = DfltDate.Value;
                    }
                }
                if (RTable != null) { row.LinkedTable = RTable; }

                // The valid-values collection already holds one current row, so the first value is
                // written into it and Add() is called only before each later one; three values
                // mean two Add() calls.
                if (ValidValues != null && ValidValues.Count > 0)
                {
                    for (int i = 0; i < ValidValues.Count; i++)
                    {
                        //Create new row for every Value except the first.
                        if (i > 0) { row.ValidValues.Add(); }
                        row.ValidValues.Value = ValidValues[i].FldValue;
                        row.ValidValues.Description = ValidValues[i].Descr;
                    }
                }

                // Zero means success; any other code becomes an exception carrying the company's
                // last error text.
                var addResult = row.Add();

                if (addResult != 0)
                {
                    var error = company.GetLastErrorDescription();
                    throw new Exception(error);
                }

                // Commits only if a transaction is already open; this method opens none.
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
                var msgError = string.Format("Failed to create UDF: {0} on table: {1}", AliasID, tableName);
                throw new Exception(msgError, ex);
            }
            finally
            {
                // The COM object is released explicitly and a collection is forced, so its
                // reference does not wait for the garbage collector.
                if (row != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(row)) System.Runtime.InteropServices.Marshal.ReleaseComObject(row);
                    row = null;
                }
                GC.Collect();
            }
        }

        /// <summary>
        /// Builds a UDF for each CUFD element and ignores elements with other names; each field's
        /// valid values come from its child nodes. Returns an empty list if nothing matches.
        /// </summary>
        public static List<UDF> GetFromXml(XmlNodeList nodeList)
        {
            var list = new List<UDF>();
            foreach (XmlNode node in nodeList)
            {
                if (node.Name == "CUFD")
                {
                    var udf = new UDF();
                    udf.FieldID = XmlUtils.GetValueAsShort(node, "FieldID");
                    udf.AliasID = XmlUtils.GetValueAsString(node, "AliasID");
                    udf.Descr = XmlUtils.GetValueAsString(node, "Descr");
                    udf.TypeID = XmlUtils.GetValueAsString(node, "TypeID");
                    udf.EditTypeID = XmlUtils.GetValueAsString(node, "EditType");
                    udf.SizeID = XmlUtils.GetValueAsNullableShort(node, "SizeID");
                    udf.EditSize = XmlUtils.GetValueAsNullableShort(node, "EditSize");
                    udf.Dflt = XmlUtils.GetValueAsString(node, "Dflt");
                    udf.NotNull = XmlUtils.GetValueAsString(node, "NotNull");
                    udf.IndexID = XmlUtils.GetValueAsString(node, "IndexID");
                    udf.RTable = XmlUtils.GetValueAsString(node, "RTable");
                    udf.RField = XmlUtils.GetValueAsNullableShort(node, "RField");
                    udf.Action = XmlUtils.GetValueAsString(node, "Action");
                    udf.DfltDate = XmlUtils.GetValueAsNullableDateTime(node, "DfltDate");
                    udf.ValidValues = ValidValue.GetFromXml(node.ChildNodes);
                    list.Add(udf);
                }
            }
            return list;
        }

        /// <summary>
        /// Builds a CUFD element in the given document with one attribute per property, then
        /// appends each valid value's element; the caller places the returned node.
        /// </summary>
        public XmlNode ToXml(System.Xml.XmlDocument xml)
        {
            var node = xml.CreateNode(XmlNodeType.Element, "CUFD", string.Empty);

            XmlUtils.AddXmlAttribute(node, "FieldID", FieldID);
            XmlUtils.AddXmlAttribute(node, "AliasID", AliasID);
            XmlUtils.AddXmlAttribute(node, "Descr", Descr);
            XmlUtils.AddXmlAttribute(node, "TypeID", TypeID);
            XmlUtils.AddXmlAttribute(node, "EditType", EditTypeID);
            XmlUtils.AddXmlAttribute(node, "SizeID", SizeID);
            XmlUtils.AddXmlAttribute(node, "EditSize", EditSize);
            XmlUtils.AddXmlAttribute(node, "Dflt", Dflt);
            XmlUtils.AddXmlAttribute(node, "NotNull", NotNull);
            XmlUtils.AddXmlAttribute(node, "IndexID", IndexID);
            XmlUtils.AddXmlAttribute(node, "RTable", RTable);
            XmlUtils.AddXmlAttribute(node, "RField", RField);
            XmlUtils.AddXmlAttribute(node, "Action", Action);
            XmlUtils.AddXmlAttribute(node, "DfltDate", DfltDate);

            if (ValidValues != null)
            {
                foreach (var validValue in ValidValues)
                {
                    XmlNode vvalnode = validValue.ToXml(xml);
                    node.AppendChild(vvalnode);
                }
            }
            return node;
        }
    }
}
