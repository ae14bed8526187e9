/*
 * Posts every row as one journal voucher, with per-line reference dates.
 */
using System.Collections.Generic;

namespace SeldaRix.Logic
{
    class JVPostingPerRow : JVPostingBase, IJVPosting
    {
        public JVPostingPerRow(List<JournalVoucherRow> jvRows) : base(jvRows)
        {
        }

        public void Post()
        {
            Post(JVRows);
        }
    }
}
