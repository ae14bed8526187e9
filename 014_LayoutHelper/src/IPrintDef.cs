/*
 * Read-only contract for a print definition: its layout definitions, cancel state, mail fields
 * (recipient, subject, text), language, export path and identifiers.
 */
using System;

namespace LayoutHelper
{
    public interface IPrintDef
    {
        ILayoutDef[] LayoutDefList { get; }
        Boolean WasCanceled { get; }
        String ToAdr { get; }
        String LangCode { get; }
        String EmailText { get; }
        String Subject { get; }
        String Id { get; }
        String ExpPath { get; }
        String Name { get; }
        String Code { get; }
    }
}
