using System.Collections;
using SAPbobsCOM;

namespace rensaFen.DI
{
    /// <summary>
    /// A table whose user fields the install defines (user table or client system table).
    /// </summary>
    public interface ITable
    {
        void addField(string fieldName, string description, BoFieldTypes type, int editSize, BoYesNoEnum mandatory, string defaultValue, string linkedTable, Hashtable validValues);

        void addField(string fieldName, string description, BoFieldTypes type, int editSize, BoYesNoEnum mandatory, string defaultValue);

        void removeField(string fieldName);

        void removeTable();

        string addData(string code, string name, Hashtable hTable);

        string addData(Hashtable hTable);
    }

    /// <summary>
    /// A user-defined object (UDO) definition the install creates, changes or removes.
    /// </summary>
    public interface IUserObject
    {
        void create();

        void remove();

        void update();

        void addFindColumns(string columnAlias, string columnDescription);

        void addFormColumns(string formColumnAlias, string formColumnDescription, int sonNumber);

        int addChildTables(string tableName, int sonnumber);
    }
}
