// Stand-in for CrystalDecisions.Shared (Crystal Reports runtime, Windows only): the logon, parameter
// and export types that 016 CrystalHandler uses, as plain data holders.
using System;
using System.Collections;
using System.Collections.Generic;

namespace CrystalDecisions.Shared
{
    public enum ConnectionInfoType
    {
        Unknown = 0,
        CRQE = 1,
        MetaData = 2,
        SQL = 3
    }

    public enum ParameterValueKind
    {
        NumberParameter = 0,
        CurrencyParameter = 1,
        BooleanParameter = 2,
        DateParameter = 3,
        StringParameter = 4,
        DateTimeParameter = 5,
        TimeParameter = 6
    }

    public enum ExportFormatType
    {
        NoFormat = 0,
        Excel = 4,
        PortableDocFormat = 5
    }

    public class ConnectionInfo
    {
        public ConnectionInfoType Type { get; set; }

        public string ServerName { get; set; }

        public string DatabaseName { get; set; }

        public string UserID { get; set; }

        public string Password { get; set; }

        public bool IntegratedSecurity { get; set; }
    }

    public class TableLogOnInfo
    {
        private ConnectionInfo connectionInfo = new ConnectionInfo();

        public ConnectionInfo ConnectionInfo
        {
            get { return connectionInfo; }
            set { connectionInfo = value; }
        }
    }

    public class ParameterValues : List<object>
    {
        public void AddValue(object value)
        {
            Add(value);
        }
    }

    public class ParameterField
    {
        private readonly ParameterValues currentValues = new ParameterValues();

        public string Name { get; set; }

        public string ReportName { get; set; }

        public ParameterValueKind ParameterValueType { get; set; }

        public ParameterValues CurrentValues
        {
            get { return currentValues; }
        }
    }

    public class ParameterFields : List<ParameterField>
    {
    }

    public class ReportPageRequestContext
    {
    }
}
