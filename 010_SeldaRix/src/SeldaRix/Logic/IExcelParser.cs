/*
 * Defines the contract for turning an Excel source into a list of journal voucher rows.
 */
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;

namespace SeldaRix.Logic
{
    internal interface IExcelParser
    {
        List<JournalVoucherRow> Parse();
    }
}
