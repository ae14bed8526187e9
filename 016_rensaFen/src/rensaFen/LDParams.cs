using System;
using System.Collections;
using System.Data;

namespace rensaFen
{
    /// <summary>
    /// The parameters of one output job: P holds the parameter set (key -> FormParam), Param is the
    /// data set "LD" the report reads them from: table "Par" (one column per key, one row) and
    /// table "SysPar" (print and layout definition of the run, one row; "LD.SysPar" in scripts).
    /// </summary>
    public class LDParams
    {
        /// <summary>Keys every parameter set holds, with the value a set gets when it lacks one.</summary>
        static readonly string[,] defaultParams = new string[,]
        {
            { "FormType", "" }, { "PrintMode", "" }, { "Preview", "N" }, { "BatchPrint", "N" }, { "IsDesign", "N" },
            { "AddMode", "N" }, { "LangCode", "" }, { "Copy", "0" }, { "PrinterCopy", "" }, { "NrOfCp", "1" },
            { "ExportPath", "" }, { "AttGroup", "" }, { "FreeText", "" }, { "IsUDFForm", "N" }, { "MenuLayoutName", "" }
        };

        static readonly string[] sysParColumns = new string[]
        {
            "PrintDefCode", "LayoutDefCode", "LayoutDefName", "LayoutDefVersion", "LangCode", "Copy", "Printed", "NoNull"
        };

        public Hashtable P;

        public DataSet Param;

        public LDParams(Hashtable p)
        {
            P = p;
            Param = new DataSet("LD");

            DataTable par = Param.Tables.Add("Par");
            DataRow parRow = par.NewRow();
            foreach (FormParam fp in P.Values)
            {
                if (!par.Columns.Contains(fp.paramKey))
                    par.Columns.Add(fp.paramKey, typeof(string));
                parRow[fp.paramKey] = fp.paramVal;
            }
            par.Rows.Add(parRow);

            DataTable sysPar = Param.Tables.Add("SysPar");
            foreach (string column in sysParColumns)
                sysPar.Columns.Add(column, typeof(string));
            DataRow sysRow = sysPar.NewRow();
            foreach (string column in sysParColumns)
                sysRow[column] = P.Contains(column) ? ((FormParam)P[column]).paramVal : "";
            sysPar.Rows.Add(sysRow);
        }

        /// <summary>
        /// Adds each default key the set lacks, numbered with the set's position.
        /// </summary>
        public static void AddDefaultParams(Hashtable ht)
        {
            int pos = GetPosFromParamSet(ht);
            for (int i = 0; i < defaultParams.GetLength(0); i++)
            {
                if (!ht.Contains(defaultParams[i, 0]))
                    ht.Add(defaultParams[i, 0], new FormParam(pos, defaultParams[i, 0], "A", defaultParams[i, 1]));
            }
        }

        /// <summary>
        /// The position (row number) the set's parameters carry; 0 for an empty set.
        /// </summary>
        public static int GetPosFromParamSet(Hashtable ht)
        {
            foreach (FormParam fp in ht.Values)
                return fp.s;
            return 0;
        }
    }
}
