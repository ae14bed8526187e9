using System;
using SeldaRix.Logic;
using Xunit;

namespace AccountingTests
{
    /// <summary>
    /// The JV import's row validation (010 SeldaRix JournalVoucherRow.Validate): the rules that need no lookup. The
    /// lookups of accounts, currencies, VAT codes and dimensions are SQL Server queries (WITH(NOLOCK)), so they
    /// and the posting stop on this HANA company database as on a HANA server.
    /// </summary>
    [Collection("company")]
    public class JournalVoucherImportTests
    {
        [Fact]
        public void ARowGetsANoteForEachMissingValueAndEachTooLongText()
        {
            JournalVoucherRow row = new JournalVoucherRow();

            Assert.False(row.Validate());

            Assert.Contains("Invalid date", row.notes);
            Assert.Contains("Empty debit or credit account", row.notes);
            Assert.Contains("Both debit amount and credit amount are zero", row.notes);
            Assert.Contains("Currency not specified", row.notes);
            Assert.False(row.isValid);

            // Texts longer than their fields.
            row = new JournalVoucherRow();
            row.date = new DateTime(2026, 3, 31);
            row.text = new string('x', 51);
            row.ref1 = new string('x', 100);
            row.ref3 = new string('x', 28);

            Assert.False(row.Validate());

            Assert.DoesNotContain("Invalid date", row.notes);
            Assert.Contains("Text is too long (max 50 characters)", row.notes);
            Assert.DoesNotContain("Ref1 is too long", row.notes);
            Assert.Contains("Ref3 is too long (max 27 characters)", row.notes);
        }
    }
}
