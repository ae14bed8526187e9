/*
 * Posts one journal voucher for each distinct row date, so every voucher's header date matches all
 * of its lines.
 */
using System.Collections.Generic;
using System.Linq;

namespace SeldaRix.Logic
{
    class JVPostingPerHeader : JVPostingBase, IJVPosting
    {
        public JVPostingPerHeader(List<JournalVoucherRow> jvRows) : base(jvRows)
        {
        }

        public void Post()
        {
            // GroupBy keeps groups in the order their dates first appear; rows dated 1st, 2nd, 1st
            // give two vouchers, the first holding two rows.
            var grouped = JVRows.GroupBy(x => new { x.date }).ToList();

            List<JournalVoucherRow> currentJV;
            foreach (var group in grouped)
            {
                currentJV = group.ToList();
                // A failure throws out of the loop, leaving vouchers for earlier dates already
                // posted.
                Post(currentJV);
            }
        }
    }
}
