/*
 * Registers the user-defined object over the configuration table, with the parameter table as its
 * child table. When OUDO has no row for the code, it builds a UserObjectsMD with fixed options,
 * find columns and table names, and adds it. Otherwise it compares the stored name and the UDO2
 * find columns with the expected ones, and updates only when something differs. Any failure is
 * logged, an open company transaction is rolled back, and a wrapping exception is thrown. The COM
 * metadata object is released in the finally block.
 */
using System;
using System.Collections.Generic;
using LayoutHelper;
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.Utils;

namespace BrilaNix.Data
{
    internal class ConfigUDO
    {
        /// <summary>
        /// udoHasName compares this with OUDO.Name, and a different stored name causes an update.
        /// </summary>
        private const string UDOName = "UDT Handler Configuration";

        /// <summary>
        /// Used both as the UDO code and as its main table, so OUDO and UDO2 lookups filter on this
        /// value.
        /// </summary>
        private const string TableNameConfig = "COR_CUSTOM_UDTCONF";

        private const string TableNameParam = "COR_CUSTOM_UDTPARAM";

        private static ConfigUDO _instance;
        public static ConfigUDO Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ConfigUDO();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Expected find columns; on an existing UDO, only the aliases missing from UDO2 are
        /// appended.
        /// </summary>
        private readonly string[] _findColumns = { "Code", "Name", "U_NameId", "U_SrcFType", "U_FormDesc" };

        private ConfigUDO()
        {
        }

        /// <summary>
        /// Returns true when an Add or an Update was sent; when neither name nor columns differ,
        /// nothing is sent and the result is false.
        /// </summary>
        public bool CreateUDO()
        {
            var schemaChanged = false;

            UserObjectsMD oUserObjectsMD = null;
            var oCompany = B1Connector.GetB1Connector().Company;

            try
            {
                if (!udoExists())
                {
                    oUserObjectsMD = (UserObjectsMD)oCompany.GetBusinessObject(BoObjectTypes.oUserObjectsMD);

                    //configuration
                    oUserObjectsMD.CanCancel = BoYesNoEnum.tNO;
                    oUserObjectsMD.CanDelete = BoYesNoEnum.tYES;
                    oUserObjectsMD.CanFind = BoYesNoEnum.tYES;
                    oUserObjectsMD.CanLog = BoYesNoEnum.tNO;
                    oUserObjectsMD.CanYearTransfer = BoYesNoEnum.tNO;
                    oUserObjectsMD.CanCreateDefaultForm = BoYesNoEnum.tNO;
                    oUserObjectsMD.ManageSeries = BoYesNoEnum.tNO;
                    oUserObjectsMD.UseUniqueFormType = BoYesNoEnum.tNO;
                    oUserObjectsMD.OverwriteDllfile = BoYesNoEnum.tNO;
                    // Each alias is written to the current line before Add opens the next one.
                    foreach (var findColumn in _findColumns)
                    {
                        oUserObjectsMD.FindColumns.ColumnAlias = findColumn;
                        oUserObjectsMD.FindColumns.Add();
                    }

                    // UDO data
                    oUserObjectsMD.Code = TableNameConfig;
                    oUserObjectsMD.Name = UDOName;
                    oUserObjectsMD.TableName = TableNameConfig;
                    oUserObjectsMD.ChildTables.TableName = TableNameParam;

                    // Set before Add; if Add fails, the exception skips the return, so a true
                    // result is never reported for a failed add.
                    schemaChanged = true;

                    if (oUserObjectsMD.Add() != 0)
                    {
                        string error = oCompany.GetLastErrorDescription();
                        throw new Exception(error);
                    }

                    // Commits only when a company transaction happens to be open; the Add itself
                    // does not open one here.
                    if (oCompany.InTransaction)
                    {
                        oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                    }
                }

                else
                {
                    var hasRightName = udoHasName();

                    var columnsToAdd = new List<string>();
                    var existingColumns = getFindColumns();
                    // Example: if UDO2 holds only Code and Name, columnsToAdd becomes U_NameId,
                    // U_SrcFType and U_FormDesc; the match is case-sensitive List.Contains.
                    foreach (var column in _findColumns)
                    {
                        if (!existingColumns.Contains(column))
                        {
                            columnsToAdd.Add(column);
                        }
                    }
                    
                    if (columnsToAdd.Count > 0 || !hasRightName)
                    {
                        oUserObjectsMD = (UserObjectsMD)oCompany.GetBusinessObject(BoObjectTypes.oUserObjectsMD);

                        // The existing definition must be loaded so that Update changes it instead
                        // of creating a new one.
                        if (!oUserObjectsMD.GetByKey(TableNameConfig))
                        {
                            throw new Exception(string.Format("Failed to get UDO: {0}", TableNameConfig));
                        }

                        oUserObjectsMD.Name = UDOName;                        

                        foreach (var column in columnsToAdd)
                        {
                            // Here Add runs first, opening a new line after the lines that were
                            // loaded, and the alias is then written into that new line.
                            oUserObjectsMD.FindColumns.Add();
                            oUserObjectsMD.FindColumns.ColumnAlias = column;
                        }

                        schemaChanged = true;

                        if (oUserObjectsMD.Update() != 0)
                        {
                            string error = oCompany.GetLastErrorDescription();
                            throw new Exception(error);
                        }

                        if (oCompany.InTransaction)
                        {
                            oCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logic.UDTUtils.Log(exception);

                // Undoes any metadata change still inside an open transaction before the error is
                // passed on.
                if (oCompany.InTransaction)
                {
                    oCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                }

                var msg = string.Format("Failed to create or update UDO: {0}", TableNameConfig);

                // The original exception is kept as the inner exception for diagnosis.
                throw new Exception(msg, exception);
            }
            finally
            {
                if (oUserObjectsMD != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(oUserObjectsMD)) System.Runtime.InteropServices.Marshal.ReleaseComObject(oUserObjectsMD);
                    oUserObjectsMD = null;
                }

                // Forces a collection after releasing the COM object.
                GC.Collect();
            }

            return schemaChanged;
        }

        /// <summary>
        /// False both when the stored name differs and when OUDO has no row for the code.
        /// </summary>
        private bool udoHasName()
        {
            var hasRightName = false;

            var query = LayoutHelper.QueryUtils.FormatQuery(string.Format("SELECT [Name] FROM [OUDO] WHERE [Code] = '{0}'", TableNameConfig));
            using (var reader = SwissAddonFramework.Utils.SQL.ExecuteReader(query))
            {
                if (reader.Read())
                {
                    var name = reader["Name"].ToString();
                    hasRightName = name == UDOName;
                }
            }

            return hasRightName;
        }

        private bool udoExists()
        {
            var exists = false;

            // Any returned row means the UDO is registered.
            var query = LayoutHelper.QueryUtils.FormatQuery(string.Format("SELECT 1 FROM [OUDO] WHERE [Code] = '{0}'", TableNameConfig));
            using (var reader = SwissAddonFramework.Utils.SQL.ExecuteReader(query))
            {
                if (reader.Read())
                {
                    exists = true;
                }
            }

            return exists;
        }

        private List<string> getFindColumns()
        {
            var columns = new List<string>();

            // UDO2 holds one row per find column of the UDO.
            var query = LayoutHelper.QueryUtils.FormatQuery(string.Format("SELECT [ColAlias] FROM [UDO2] WHERE [Code] = '{0}'", TableNameConfig));
            using (var reader = SwissAddonFramework.Utils.SQL.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    columns.Add(reader["ColAlias"].ToString());
                }
            }

            return columns;
        }
    }
}
