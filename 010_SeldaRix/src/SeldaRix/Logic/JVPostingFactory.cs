/*
 * Picks the journal voucher posting strategy from the company's RefDNoEdit setting in OADM.
 */
using SwissAddonFramework;
using System.Collections.Generic;

namespace SeldaRix.Logic
{
    class JVPostingFactory
    {
        /// <summary>
        /// Runs the OADM query on each read; only the exact value "Y" counts as blocked.
        /// </summary>
        private static bool BlockPostingPerRow
        {
            get
            {
                string refD = (string)B1Connector.GetB1Connector().ExecuteScalar("SELECT TOP 1 RefDNoEdit FROM OADM WITH(NOLOCK)");
                return refD == "Y";
            }
        }
        public static IJVPosting GetJVPosting(List<JournalVoucherRow> jvRows)
        {
            // When blocked, rows are grouped into one voucher per date; otherwise a single voucher
            // carries each row's date on its lines.
            if (BlockPostingPerRow) return new JVPostingPerHeader(jvRows);
            else return new JVPostingPerRow(jvRows);
        }
    }
}
