/*
 * Embeds .NET Windows Forms windows into the SAP Business One client, running each form on its own
 * thread and message loop. GetManager hands out one shared manager, whose constructor creates the
 * form-settings table and hooks SAP menu items "1025" and "1026" to the cascade and close-all
 * handlers. ShowForm builds a form on a new thread, records it in dotNetForms and, when the form
 * is InsideSAP, makes SAP's MDI client window its parent before running it. FormClosed takes it
 * out of the list again, and CurrentForms gives a copy of that list to the menu handlers.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using SwissAddonFramework.Messaging;
using System.Drawing;
using SAPbouiCOM;
using System.Collections.Generic;
using SwissAddonFramework.UI.Components.Windows.Data;

namespace SwissAddonFramework.UI.Components.Windows {
    using Rectangle = System.Drawing.Rectangle;
    public class SAPDotNetFormsManager {

        protected const int WS_CHILD = 0x40000000;
        protected const int WS_MAXIMIZEBOX = 0x00010000;
        protected const int WS_THICKFRAME = 0x00040000;
        protected const int WS_BORDER = 0x00800000;
        protected const int WS_CLIPSIBLINGS = 0x04000000;
        protected const int WS_DLGFRAME = 0x00400000;
        protected const int WS_MINIMIZEBOX = 0x00020000;
        protected const int WS_SYSMENU = 0x00080000;
        protected const int WS_VISIBLE = 0x10000000;
        protected const int WS_EX_MDICHILD = 0x00000040;
        protected const int WS_EX_APPWINDOW = 0x00040000;
        protected const int WS_EX_LEFT = 0x00000000;
        protected const int WS_EX_LTRREADING = 0x00000000;
        protected const int WS_EX_RIGHTSCROLLBAR = 0x00000000;
        protected const int WS_EX_WINDOWEDGE = 0x00000100;

        protected const int GWL_STYLE = -16;
        protected const int GWL_EXSTYLE = -20;

        /// <summary>
        /// Created lazily by GetManager and then reused for the whole process.
        /// </summary>
        protected static SAPDotNetFormsManager manager;
        public delegate SAPDotNetForm CreateFormDelegate();
        /// <summary>
        /// Set by the first ShowForm call once cross-thread checks are switched off, so that switch
        /// happens only once.
        /// </summary>
        protected bool init;
        protected int sapTitleHeight = -1;

        [DllImport("user32.dll")]
        protected static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("User32", CharSet = CharSet.Auto)]
        protected extern static Int32 GetWindowLong(IntPtr hWnd, Int32 Index);

        //only >32 bit applications are using SetWindowLongPtr
        [DllImport("USER32.DLL")]
        protected extern static Int32 SetWindowLong(IntPtr hWnd, Int32 nIndex, Int32 dwNewLong);

        [DllImport("User32.dll")]
        protected static extern Int32 SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Guarded by locking the list itself, because every form thread adds to it and removes
        /// from it.
        /// </summary>
        protected List<System.Windows.Forms.Form> dotNetForms = new List<System.Windows.Forms.Form>();

        public static SAPDotNetFormsManager GetManager() {
            if (manager == null) {
                manager = new SAPDotNetFormsManager();
            }
            return manager;
        }

        /// <summary>
        /// Metadata auto-refresh is turned off only while the settings table is created, then
        /// turned back on.
        /// </summary>
        public SAPDotNetFormsManager() {

            //enforce database to be available...
            SwissAddonFramework.B1Connector.GetB1Connector().Application.MetadataAutoRefresh = false;
            SwissAddonFramework.UI.Components.Windows.Data.FormSettings formSettings = new SwissAddonFramework.UI.Components.Windows.Data.FormSettings();
            formSettings.DAO.CreateTable();
            SwissAddonFramework.B1Connector.GetB1Connector().Application.MetadataAutoRefresh = true;
            
            //menu item cascade forms...
            SwissAddonFramework.UI.Components.MenuItem.GetFromUID("1025").AddHandler_Click(CascadeForms);
            SwissAddonFramework.UI.Components.MenuItem.GetFromUID("1026").AddHandler_Click(CloseAllForms);
        }

        /// <summary>
        /// Cascades forms, if they should be affected.
        /// </summary>
        protected void CascadeForms(SwissAddonFramework.UI.EventHandling.MenuEvents.MenuClick ev) {
            // Offsets grow only for affected forms: the first lands at (25,25), the second at
            // (50,50), and so on, with each keeping its own size.
            int x = 0, y = 0;
            foreach (SAPDotNetForm form in this.CurrentForms) {
                if (form.AffectedByFormCascade)
                    form.SetDimensionsInSAP(new System.Drawing.Rectangle(x += 25, y += 25, form.Width, form.Height));
            }
                
        }

        /// <summary>
        /// Closes all forms. if they should be affected.
        /// </summary>
        protected void CloseAllForms(SwissAddonFramework.UI.EventHandling.MenuEvents.MenuClick ev) {
            // Iterates the CurrentForms copy, so FormClosed removing entries from dotNetForms does
            // not change the list being enumerated.
            foreach (SAPDotNetForm form in this.CurrentForms) {
                if (form.AffectedByCloseForms) {
                    form.Close();
                }
            }
        }

        /// <summary>
        /// Shows Forms
        /// </summary>
        /// <param name="frm"></param>
        /// <param name="staThread"></param>
        public void ShowForm(SAPDotNetForm frm, bool staThread) {
            // Wraps the ready-made form in a delegate so both overloads go through the same
            // thread-starting path.
            ShowForm(() =>
            {
                return frm;
            }, true);
        }

        /// <summary>
        /// Defaults to a single-threaded apartment thread.
        /// </summary>
        public void ShowForm(SAPDotNetForm frm) {
            ShowForm(frm, true);
        }

        public void ShowForm(CreateFormDelegate createFormDelegate, bool staThread) {
            if (!init) {
                // This is a static Windows Forms setting, so it affects every form in the process,
                // not just those shown here.
                System.Windows.Forms.Form.CheckForIllegalCrossThreadCalls = false;
                init = true;
            }

            // Each form gets its own thread, and the form is created and run on it.
            Thread thread = new Thread(delegate()
            {
                try {
                    SAPDotNetForm frm = createFormDelegate();
                    // Forms embedded in SAP stay out of the taskbar, and free-standing ones appear
                    // in it.
                    frm.ShowInTaskbar = !frm.InsideSAP;
                    lock (dotNetForms)
                        dotNetForms.Add(frm);
                    //remove form on closed
                    frm.FormClosed += delegate(object sender, System.Windows.Forms.FormClosedEventArgs e)
                    {
                        lock (dotNetForms)
                            dotNetForms.Remove(frm);
                        //we set the parent manually to null... fixes ctrl+alt+del shortcut to work.
                        SetParent(frm.Handle, IntPtr.Zero);
                    };



                    // If reparenting throws, the error is logged and the form is still shown, just
                    // without the SAP parent.
                    try {
                        if (frm.InsideSAP) {
                            SetParent(frm.Handle, SAPMdiHandle.GetSAPMdiWindow().Hwnd);
                        }
                    }
                    catch (Exception ex) {
                        Debug.WriteMessage("SetParent: " + ex.Message, Debug.DebugLevel.ERROR);
                    }

                    if (!frm.InsideSAP) {
                        SetForegroundWindow(frm.Handle);
                        frm.WindowState = System.Windows.Forms.FormWindowState.Normal;
                    }

                    // Runs after any reparenting and after the top-level form has been brought to
                    // the front.
                    frm.SetDimensions();

                    // Blocks this thread in a message loop until the form closes, and the thread
                    // ends after that.
                    System.Windows.Forms.Application.Run(frm);
                }
                catch (Exception e) {
                    // Any exception from creating or running the form is logged here, and only
                    // that form's thread ends.
                    Debug.WriteMessage(".Net (Native Form) form thread crashed. Message: " + e, Debug.DebugLevel.ERROR);
                }

            });
            // A foreground thread keeps the process alive for as long as the form stays open.
            thread.IsBackground = false;
            // Windows Forms features such as clipboard and drag-and-drop require an STA thread.
            if (staThread)
                thread.SetApartmentState(ApartmentState.STA);

            thread.Start();

        }

        /// <summary>
        /// Get alive forms which have been already created with the manager.
        /// </summary>
        public List<System.Windows.Forms.Form> CurrentForms {
            get {
                // Returns a copy taken under the lock, so callers can iterate it while form
                // threads change the real list.
                var toReturn = new List<System.Windows.Forms.Form>();
                lock (dotNetForms)
                    foreach (var form in dotNetForms) {
                        toReturn.Add(form);
                    }

                return toReturn;
            }
        }

        /// <summary>
        /// Gets the dimensions of the SAP Main Window
        /// </summary>
        /// <returns></returns>
        public Rectangle GetSAPDimensions() {
            // Dimensions turns the right and bottom edges from GetWindowRect into a width and
            // height.
            return SAPMdiHandle.GetSAPMdiWindow().Dimensions;
        }

        /// <summary>
        /// Gets the underlying pointer of the Mdi window of SAP
        /// </summary>
        /// <returns></returns>
        public IntPtr GetSAPHwnd() {
            // IntPtr.Zero if the first search found no child window of class "TMMDIClientClass".
            return SAPMdiHandle.GetSAPMdiWindow().Hwnd;
        }

    }
}
