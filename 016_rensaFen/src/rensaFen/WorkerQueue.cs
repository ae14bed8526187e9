/*
 * Runs report jobs one at a time on a single background STA thread. Callers get the shared
 * instance from GetQueue, which creates it on first use and starts the thread. Enqueue adds a
 * PrintdefResolver under a lock and signals an auto-reset event so the thread wakes. Run takes
 * jobs in arrival order and raises a start report event that may cancel the job or change its
 * layout mode. It then dispatches on the job's Mode string to a starter and raises an end event.
 * Between jobs it restores the captured culture, clears isBusy, resets the LD state, and blocks on
 * the event when the queue is empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using LayoutHelper.View;
using rensaFen;

namespace rensaFen
{
    public class WorkerQueue
    {
        /// <summary>
        /// Captured when the worker thread starts and restored after every pass of the loop, so a
        /// job that changes the thread culture does not affect the next job.
        /// </summary>
        public static CultureInfo SavedCulture = null;

        /// <summary>
        /// Null until the first GetQueue call; Abort and a fatal worker error set it back to null,
        /// so the next GetQueue builds a new queue and a new thread.
        /// </summary>
        protected static WorkerQueue wq;
        protected Thread thread;
        /// <summary>
        /// Pending jobs in first-in, first-out order; the queue object is also the lock for every
        /// access to it.
        /// </summary>
        protected Queue<PrintdefResolver> queue = new Queue<PrintdefResolver>();
        /// <summary>
        /// Written by the worker loop and by Abort, and read by IsBusy without a lock, so callers
        /// see a snapshot.
        /// </summary>
        protected bool isBusy = false;
        /// <summary>
        /// One Set releases a single WaitOne and then resets itself. A Set made while a job is
        /// running stays signalled, so the next wait returns at once and the loop checks the queue
        /// again.
        /// </summary>
        private EventWaitHandle barrier = new AutoResetEvent(false);
        protected string jobStatus = "";

        public static WorkerQueue GetQueue()
        {
            // The null check is not locked; concurrent first calls could each construct an
            // instance and start a worker thread.
            if (wq == null)
            {
                wq = new WorkerQueue();
            }
            return wq;
        }

        protected WorkerQueue()
        {
            thread = new Thread(Run);
            // STA so Windows Forms and COM objects created by the jobs can run on this thread;
            // IsBackground keeps it from holding the process open at exit.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Clear()
        {
            lock (queue)
            {
                queue.Clear();
                // Wakes the worker, which then sees a count of zero and goes back to waiting.
                barrier.Set();
            }
        }

        public void Abort()
        {
            try
            {
                isBusy = false;
                // Cleared before the thread is aborted, so a later GetQueue call starts a new
                // worker. The abort surfaces in Run as a ThreadAbortException, and any exception
                // here is swallowed.
                wq = null;
                thread.Abort();
                //make Garbage Collection
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                SwissAddonFramework.Messaging.StatusBar.WriteSucess("Actions canceled...", SwissAddonFramework.Messaging.StatusBar.MessageTime.Short);
            }
            catch (Exception)
            {
            }
        }

        public void Enqueue(PrintdefResolver pr)
        {
            try
            {
                // Runs on the caller's thread before the job is queued.
                Globals.SetDesktopData();
                lock (queue)
                {
                    queue.Enqueue(pr);
                    SwissAddonFramework.Messaging.Debug.WLine("LD: Put to queue. Size:" + queue.Count);
                    barrier.Set();
                    SwissAddonFramework.Messaging.Debug.WLine("LD: Barrier Set");
                }
            }
            catch (Exception ex)
            {
                SwissAddonFramework.Messaging.Debug.WriteMessage("LD Enqueue has thrown an execption: " + ex, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }
        }

        protected PrintdefResolver Dequeue()
        {
            lock (queue)
            {
                // Logs the size the queue will have after this removal, e.g. 3 queued gives
                // "Size:2".
                SwissAddonFramework.Messaging.Debug.WLine("LD: Get from queue. Size:" + (queue.Count - 1));
                return queue.Dequeue();
            }
        }

        public int GetQueueCount()
        {
            lock (queue)
            {
                return queue.Count;
            }
        }

        public bool IsBusy()
        {
            return isBusy;
        }


        protected void Run()
        {
            try
            {
                //save the culture info
                SavedCulture = Thread.CurrentThread.CurrentCulture;

                while (true)
                {
                    LayoutHelper.ReportEvent.Definitions.General ldGeneralDef = null;
                    try
                    {
                        // The count check and the Dequeue take the lock separately. If Clear
                        // empties the queue in between, Dequeue throws, and the general catch
                        // below logs the exception.
                        if (GetQueueCount() > 0)
                        {
                            PrintdefResolver pr = Dequeue();
                            isBusy = true;
                            GC.Collect(); //remove the garbage
                            //Create Parameter Object
                            ldGeneralDef = new LayoutHelper.ReportEvent.Definitions.General(pr.OrigFormType, new LayoutHelper.ReportEvent.Definitions.General.SubmittedParameter(pr.GetSubmittedParamList()));

                            #region RE: Start

                            // Create the Event Object for RE 
                            LayoutHelper.ReportEvent.ReportEvent re = new LayoutHelper.ReportEvent.ReportEvent(true, pr.LayoutMode, ldGeneralDef, null, null);

                            //Start RE
                            LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(re);

                            //Check if the Report was cancel => Return
                            if (re.Cancel)
                            {
                                // The continue still runs the finally block, which restores the
                                // culture and stops the progress indicator. The LD reset calls
                                // after the try are skipped for this pass.
                                isBusy = false;
                                continue;
                            }

                            //Check if the Report output has changed
                            if (re.ModeChanged)
                            {
                                // A handler of the start event may switch the output, and later
                                // steps and the end event use the new layout mode.
                                pr.LayoutMode = re.Mode;
                            }
                            #endregion


                            // Print, Fax/Email and Excel/Word/PDF starters are only constructed,
                            // with no Start call; the viewer starters are started explicitly. A
                            // Mode that matches no case runs no job, but the end event is still
                            // raised.
                            switch (pr.Mode)
                            {
                                case "PrnAfterSave":
                                case "Print":
                                    SwissAddonFramework.Messaging.Debug.WLine("LD worker queue job print has started");
                                    PrintStarter ps = new PrintStarter(pr);
                                    SwissAddonFramework.Messaging.Debug.WLine("LD worker queue job print has ended");
                                    break;

                                case "Fax":
                                case "Email":
                                    SwissAddonFramework.Messaging.Debug.WLine("LD worker queue job email/fax has started");
                                    ExportStarter es = new ExportStarter(pr);
                                    SwissAddonFramework.Messaging.Debug.WLine("LD worker queue job email/fax has ended");
                                    break;

                                case "Excel":
                                case "Word":
                                case "PDF":
                                    SwissAddonFramework.Messaging.Debug.WLine("LD worker queue job exporter has started");
                                    ExporterStarter exs = new ExporterStarter(pr);
                                    SwissAddonFramework.Messaging.Debug.WLine("LD worker queue job exporter has ended");
                                    break;

                                case "UserQuery":
                                    SwissAddonFramework.Messaging.Debug.WLine("LD worker queue job userpreview has started");
                                    UserQueryViewerStarter vs = new UserQueryViewerStarter(pr);
                                    vs.Start();
                                    SwissAddonFramework.Messaging.Debug.WLine("LD worker queue job userpreview has ended");
                                    break;

                                case "Preview":
                                    SwissAddonFramework.Messaging.Debug.WLine("LD worker queue job preview has started");
                                    ViewerStarter ws = new ViewerStarter(pr);
                                    ws.Start();
                                    SwissAddonFramework.Messaging.Debug.WLine("LD worker queue job preview has ended");
                                    break;

                                case "DataView":
                                    SwissAddonFramework.Messaging.Debug.WLine("LD worker queue job dataview has started");
                                    DataViewerStarter dvs = new DataViewerStarter(pr);
                                    dvs.Start();
                                    SwissAddonFramework.Messaging.Debug.WLine("LD worker queue job dataview has ended");
                                    break;

                            }

                            #region RE: End
                            // Uses the same general definition as the start event and the layout
                            // mode as it stands after any change.
                            LayoutHelper.ReportEvent.ReportEvent reEnd = new LayoutHelper.ReportEvent.ReportEvent(false, pr.LayoutMode, ldGeneralDef, null, null);
                            LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(reEnd);
                            #endregion

                            isBusy = false;
                        }
                        else
                        {
                            isBusy = false;
                            // Blocks until Enqueue or Clear signals; a signal left over from
                            // earlier returns immediately.
                            barrier.WaitOne();
                        }
                    }
                    catch (ThreadAbortException ex)
                    {
                        // Passes the abort to the outer handler, so it is not logged as a job
                        // failure by the general catch below.
                        throw ex;
                    }
                    catch (Exception ex)
                    {
                        // A failing job is only logged, and the loop goes on to the next job.
                        SwissAddonFramework.Messaging.Debug.WriteMessage("LD worker queue job has thrown an execption: " + ex, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                    }
                    finally
                    {
                        //restore the original culture
                        Thread.CurrentThread.CurrentCulture = SavedCulture;

                        isBusy = false;
                        // The progress indicator is stopped unless Config.ShowStatus is "X".
                        if (Config.ShowStatus != "X")
                        {
                            ProgressForm.StopIndicate();
                        }
                    }

                    //Cleared Status 
                    LayoutHelper.LD.ResetAfterExportEvent();
                    LayoutHelper.LD.ResetAfterMailOrFaxEvent();
                    LayoutHelper.LD.ResetAfterPrintEvent();
                    LayoutHelper.LD.ResetAfterPrintOrPreviewEvent();

                    SwissAddonFramework.Messaging.Debug.WLine("LD: End Worker Queue");
                }

            }
            catch (ThreadAbortException)
            {
                SwissAddonFramework.Messaging.Debug.WriteMessage("LD worker queue aborted", SwissAddonFramework.Messaging.Debug.DebugLevel.VERBOSE);
            }
            catch (Exception ex)
            {
                try
                {
                    SwissAddonFramework.Messaging.Debug.WriteMessage("LD worker queue thread excpetion: " + ex, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                    // An unexpected error ends this thread. Clearing the shared instance lets the
                    // next GetQueue start a fresh worker.
                    wq = null;
                }
                catch (Exception e)
                {
                    // Shown only when the logging call itself throws.
                    MessageBox.Show("WorkerQueue Catch : " + e.Message);
                }
            }
        }
    }
}
