using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using LayoutHelper.ReportEvent.Definitions;
using rensaFen;
using SpineTests;
using SwissAddonFramework;
using Xunit;

namespace DesignerTests
{
    /// <summary>
    /// The designer's output jobs of a print definition (export files, e-mail and fax through the
    /// client's mail) and the rules they rest on: the mail mode's mailer and the job queue.
    /// </summary>
    [Collection("company")]
    public class OutputTests
    {
        public OutputTests(CompanyDatabase db)
        {
            B1Connector.GetB1Connector();
            DesignerTests.Install();
            DesignerTests.Definitions();
        }

        /// <summary>The print definition's export folder, typed as in the client (a Windows path).</summary>
        private static string ExportFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tstexport" + Guid.NewGuid().ToString("N"));
            B1Connector.GetB1Connector().ExecuteNonQuery("UPDATE \"@TALLANIX_PRNDEF\" SET \"U_ExpPath\" = '" + folder.Replace('/', '\\') + "' WHERE \"Code\" = 'TSTPD'");
            return folder;
        }

        /// <summary>What the client prints while the action runs (its mail and fax lines).</summary>
        private static string Client(Action action)
        {
            TextWriter before = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(before);
            }
            return output.ToString();
        }

        /// <summary>The client's output menu on the form, as the module hands it on: a job of the queue, awaited.</summary>
        private static void Job(SAPbouiCOM.Form form, string menuID)
        {
            ManualResetEvent done = new ManualResetEvent(false);
            // The queue's end event: no print or layout definition (those of the job's own steps have one).
            ReportEventHandler.ReportEvent_Handler end = e =>
            {
                if (!e.IsBefore && e.PrintDef == null && e.LayoutDef == null)
                    done.Set();
            };
            ReportEventHandler.ReportEvent += end;
            try
            {
                PrintHandling.PrintHandler(new PrintdefResolver(form, menuID));
                Assert.True(done.WaitOne(120000));
            }
            finally
            {
                ReportEventHandler.ReportEvent -= end;
            }
        }

        [Fact]
        public void ExportMenusWriteTheDocumentAsPdfExcelAndWordFileInThePrintDefinitionsPath()
        {
            string folder = ExportFolder();
            SAPbouiCOM.Form form = DesignerTests.ClientForm("65300");
            try
            {
                Job(form, "7176");
                Job(form, "7169");
                Job(form, "7170");
            }
            finally
            {
                form.Close();
            }

            Assert.StartsWith("%PDF", File.ReadAllText(Directory.GetFiles(folder, "Invoice*.pdf").Single()));
            // BIFF (the old Excel format) keeps the cell texts as 8-bit strings.
            string xls = Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(Directory.GetFiles(folder, "Invoice*.xls").Single()));
            Assert.Contains("Muster AG", xls);
            Assert.Contains("A1000", xls);
            string rtf = File.ReadAllText(Directory.GetFiles(folder, "Invoice*.rtf").Single());
            Assert.StartsWith("{\\rtf1", rtf);
            Assert.Contains("Invoice 1", rtf);
            Assert.Contains("A2000", rtf);
        }

        [Fact]
        public void EmailAndFaxMenusSendTheExportedAttachmentThroughTheClientsMail()
        {
            string folder = ExportFolder();
            B1Connector b1 = B1Connector.GetB1Connector();
            SAPbouiCOM.Form form = DesignerTests.ClientForm("65300");
            string mail, fax;
            try
            {
                mail = Client(() => Job(form, "6657"));
                // Mail mode 9: the definition's fax goes out through the client's fax to its receiver.
                b1.ExecuteNonQuery("UPDATE \"@TALLANIX_PRNDEF\" SET \"U_MailMode\" = '9', \"U_ToAdr\" = '+41 44 000 00 00' WHERE \"Code\" = 'TSTPD'");
                fax = Client(() => Job(form, "6659"));
            }
            finally
            {
                form.Close();
            }

            string[] files = Directory.GetFiles(folder, "*.pdf");
            Assert.Equal(2, files.Length);
            Assert.Contains("MAIL: to customer@example.com subject \"Invoice\"", mail);
            Assert.Contains("FAX: to +41 44 000 00 00 subject \"Invoice\"", fax);
            Assert.DoesNotContain("MAIL:", fax);
            Assert.Contains(Path.GetFileName(files.OrderBy(f => File.GetLastWriteTime(f)).First()), mail);
        }

        [Fact]
        public void MailModeChoosesTheMailer()
        {
            string attachment = Path.GetTempFileName();
            Func<rensaFen.Email.EmailInfo> info = () =>
            {
                rensaFen.Email.EmailInfo e = new rensaFen.Email.EmailInfo();
                e.To = "a@example.com;b@example.com";
                e.Subject = "Invoice 1";
                e.Body = "Body";
                e.AddAttachment(attachment);
                return e;
            };
            bool sent = false;
            // 2: the client's mail at once, one message to every receiver.
            string output = Client(() => sent = Globals.MailHandler(info(), "2"));
            Assert.True(sent);
            Assert.Contains("MAIL: to a@example.com subject \"Invoice 1\"", output);
            Assert.Contains("MAIL: to b@example.com subject \"Invoice 1\"", output);
            // 9: the client's fax.
            output = Client(() => sent = Globals.MailHandler(info(), "9"));
            Assert.True(sent);
            Assert.Contains("FAX: to a@example.com", output);
            Assert.DoesNotContain("MAIL:", output);
            // 1: the e-mail form for the user to check; nothing is sent yet.
            SAPbouiCOM.Application app = B1Connector.GetB1Connector().Application;
            output = Client(() => sent = Globals.MailHandler(info(), "1"));
            Assert.True(sent);
            Assert.DoesNotContain("MAIL:", output);
            SAPbouiCOM.Form mailForm = app.Forms.Cast<SAPbouiCOM.Form>().Last(f => f.TypeEx == "TALLANIX_EMAIL");
            mailForm.Close();
            // 5: the desktop's simple MAPI, which is not here: reported as not sent.
            Assert.False(Globals.MailHandler(info(), "5"));
        }

        [Fact]
        public void JobQueueRunsJobsInTheirOrderAndCancelDropsTheWaitingOnes()
        {
            List<string> started = new List<string>();
            ManualResetEvent release = new ManualResetEvent(false);
            ReportEventHandler.ReportEvent_Handler handler = e =>
            {
                if (!e.IsBefore)
                    return;
                string job = e.GeneralData.OriginatingFormType;
                lock (started)
                    started.Add(job);
                // The first job keeps the worker busy until the test lets it go on.
                if (job == "A")
                    release.WaitOne();
            };
            Func<string, PrintdefResolver> Job = name =>
            {
                PrintdefResolver pr = new PrintdefResolver("Unknown");
                pr.OrigFormType = name;
                return pr;
            };
            Func<int, bool> Started = n =>
            {
                for (int i = 0; i < 100 && started.Count < n; i++)
                    Thread.Sleep(100);
                return started.Count >= n;
            };
            ReportEventHandler.ReportEvent += handler;
            try
            {
                WorkerQueue queue = WorkerQueue.GetQueue();
                queue.Enqueue(Job("A"));
                queue.Enqueue(Job("B"));
                queue.Enqueue(Job("C"));
                Assert.True(Started(1));
                Assert.Equal(2, queue.GetQueueCount());
                release.Set();
                Assert.True(Started(3));
                Assert.Equal(new[] { "A", "B", "C" }, started);

                // Cancel (TALLANIX_CPR) while A runs and B waits: the queue is emptied and the worker ends.
                release.Reset();
                started.Clear();
                queue.Enqueue(Job("A"));
                queue.Enqueue(Job("B"));
                Assert.True(Started(1));
                queue.Clear();
                queue.Abort();
                release.Set();
                Thread.Sleep(1000);
                Assert.Equal(new[] { "A" }, started);
                Assert.NotSame(queue, WorkerQueue.GetQueue());
                Assert.Equal(0, WorkerQueue.GetQueue().GetQueueCount());
            }
            finally
            {
                release.Set();
                ReportEventHandler.ReportEvent -= handler;
            }
        }
    }
}
