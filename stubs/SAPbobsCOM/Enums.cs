// Stand-in for the ERP client's DI API (SAPbobsCOM): the enumerations the add-on code uses.
namespace SAPbobsCOM
{
    public enum BoObjectTypes
    {
        oUsers = 12,
        oUserTables = 153,
        BoRecordset = 300,
        BoBridge = 305,
        oUserFields = 152,
        oUserObjectsMD = 206,
        oUserKeys = 155,
        oMessages = 81,
        oBusinessPartners = 2,
        oItems = 4,
        oDrafts = 112,
        oMultiLanguageTranslations = 223,
        oUserQueries = 110,
        oQueryCategories = 167,
        oUserPermissionTree = 251,
        oJournalEntries = 30,
        oJournalVouchers = 28,
        oChartOfAccounts = 1,
        oContacts = 33,
        oOrders = 17
    }

    public enum BoDataServerTypes
    {
        dst_MSSQL = 1,
        dst_DB_2 = 2,
        dst_SYBASE = 3,
        dst_MSSQL2005 = 4,
        dst_MAXDB = 5,
        dst_MSSQL2008 = 6,
        dst_MSSQL2012 = 7,
        dst_MSSQL2014 = 8,
        dst_HANADB = 9,
        dst_MSSQL2016 = 10,
        dst_MSSQL2017 = 11,
        dst_MSSQL2019 = 15
    }

    public enum BoFieldTypes
    {
        db_Alpha = 0,
        db_Memo = 1,
        db_Numeric = 2,
        db_Date = 3,
        db_Float = 4
    }

    public enum BoFldSubTypes
    {
        st_None = 0,
        st_Address = 63,
        st_Phone = 35,
        st_Time = 84,
        st_Rate = 82,
        st_Sum = 83,
        st_Price = 80,
        st_Quantity = 81,
        st_Percentage = 37,
        st_Measurement = 77,
        st_Link = 66,
        st_Image = 73
    }

    public enum BoUTBTableType
    {
        bott_NoObject = 0,
        bott_MasterData = 1,
        bott_MasterDataLines = 2,
        bott_Document = 3,
        bott_DocumentLines = 4,
        bott_NoObjectAutoIncrement = 5
    }

    /// <summary>The client's languages (the same numbers as the UI API's BoLanguages).</summary>
    public enum BoSuppLangs
    {
        ln_English = 3,
        ln_English_Gb = 8,
        ln_German = 9,
        ln_French = 22,
        ln_Italian = 13
    }

    public enum BoYesNoEnum
    {
        tNO = 0,
        tYES = 1
    }

    public enum BoWfTransOpt
    {
        wf_RollBack = 0,
        wf_Commit = 1
    }
}
