/*
 * Registers the user-table DTOs in the shared Global.tableList, then uses that list to create any
 * missing tables and to check that all of them exist. SetTableList must run before CreateTables or
 * CheckTables, because both only iterate whatever the list holds at that moment. Each entry is
 * asked through its DAO whether its table exists.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Utils;
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.DI;

namespace IxbeRel.Data
{
    internal class DTO
    {
        /// <summary>
        /// Replaces any earlier list instead of appending to it, so calling this twice still leaves
        /// the 13 entries below, each once.
        /// </summary>
        public static void SetTableList()
        {
            Global.tableList = new List<IDTO>();
            
            // Create DTO Objects and add them.
            Global.tableList.Add(new DTOAccountCalcDef());

            Global.tableList.Add(new DTOAccountClass());

            Global.tableList.Add(new DTOAccountClassGrp());

            Global.tableList.Add(new DTOAccountCoreMask());

            Global.tableList.Add(new DTOAccountGroupMask());
           
            Global.tableList.Add(new DTOAccountingConfig());

            Global.tableList.Add(new DTOACCTCFLOW());

            Global.tableList.Add(new DTOKPI1());

            Global.tableList.Add(new DTOOKPI());

            Global.tableList.Add(new DTOSystemAccount());

            Global.tableList.Add(new DTOSystemBudgetProfitCenter());

            Global.tableList.Add(new DTOAccountClassPrp());

            Global.tableList.Add(new DTOAccountGroupPrp());

        }

        /// <summary>
        /// Tables that already exist are skipped. A failure on one table is logged with its stack
        /// trace and the loop moves on, so one bad table does not stop the others from being
        /// created.
        /// </summary>
        public static void CreateTables()
        {
            foreach (IDTO dtoObject in Global.tableList)
            {
                if (dtoObject.DAO.TableExists() == false)
                {
                    if (Global.additionalDebugInfo)
                        Debug.WriteMessage("zenterel accounting & reports: CreateTables - User Table " + dtoObject.GetType().Name + "...", Debug.DebugLevel.DEBUG);

                    try
                    {
                        dtoObject.DAO.CreateTable();
                    }
                    catch (Exception e)
                    {
                        var strMessage = "zenterel accounting & reports: CreateTables - Error creating User Table " + dtoObject.GetType().Name ;
                        Debug.WriteMessage(string.Format("{0}\n{1}\n{2}", strMessage, e.Message, e.StackTrace), Debug.DebugLevel.ERROR);
                    }
                }
                
            }
        }

        /// <summary>
        /// Stops at the first missing table and returns false. Returns true when every table
        /// exists, and also when the list is empty.
        /// </summary>
        public static bool CheckTables()
        {
            bool allTablesCreated = true;
            foreach (IDTO dtoObject in Global.tableList)
            {               

                if (dtoObject.DAO.TableExists() == false)
                {
                    Debug.WriteMessage("zenterel accounting & reports: CheckTables - User Table " + dtoObject.GetType().Name + " is missing. Restart zenterel", Debug.DebugLevel.DEBUG);
                    allTablesCreated = false;
                    break;
                }
            }

            return allTablesCreated;

        }

    }
}
