/*
 * Registers RENROLOR_CUSTOM_MDM as a deletable, findable user-defined object without cancel, log,
 * year transfer, default form or series management.
 */
namespace JalteTix.Data.UDO {
    internal class MasterDataManagementUDO : UDOBase, IUDO {
        public MasterDataManagementUDO() {
            Code = "RENROLOR_CUSTOM_MDM";
            Name = "Master Data Management";
			TableName = "RENROLOR_CUSTOM_MDM";
            CanCancel = false;
            CanDelete = true;
            CanFind = true;
            CanLog = false;
            CanYearTransfer = false;
            CanCreateDefaultForm = false;
            ManageSeries = false;
            UseUniqueFormType = false;
            OverwriteDllfile = false;
			// Code is the table's own key; U_NameId and U_Name are the user fields named NameId
			// and Name in the schema.
			FindColumns = new string[] { "Code", "U_NameId", "U_Name" };
        }
    }
}
