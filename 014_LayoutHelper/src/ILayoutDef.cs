/*
 * Contract for a layout definition exposing two DataSets, line id, code and name, plus
 * CancelPrintDef.
 */
using System;
using System.Data;

namespace LayoutHelper
{
    public interface ILayoutDef
    {
        DataSet B1_Data { get; }
        DataSet LD_Data { get; }
        String LineId { get; }
        String Code { get; }
        String Name { get; }

        void CancelPrintDef();
    }
}
