/*
 * Small borderless, half-transparent 16x16 form that shows an activity picture over the host
 * application's main MDI window. One instance is created lazily by GetProgressForm and belongs to
 * the thread that first calls it; InitProgressForm starts a background STA thread that creates it
 * and runs a message loop, after which the static Set, Stop and Close methods marshal their work
 * onto that thread with Invoke and swallow all errors. Placement comes from the static desktop and
 * date-box coordinates, and the back color doubles as transparency key so only the picture shows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SAPbouiCOM;

namespace LayoutHelper.View
{
    /// <summary>
    /// Summary description for ProgressForm.
    /// </summary>
    public class ProgressForm : System.Windows.Forms.Form
    {
        
        /// <summary>
        /// Read only in the constructor, as back color and transparency key, so a later change does
        /// not affect an existing form.
        /// </summary>
        public static Color B1DefBackColor;
        public static Color B188FormColor = System.Drawing.Color.FromArgb(255,239,243,247);  //SBO_SKIN_FORM_BOTTOM_BAR _ COLOR   
        public static Color B1SmallerThan88FormColor = System.Drawing.Color.FromArgb(255,222,223,206);  //SBO_SKIN_FORM_BOTTOM_BAR _ COLOR   

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public System.Windows.Forms.PictureBox pictureBox1;

        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string strclassName, string strWindowName);

        /// <summary>
        /// Screen geometry used by SetPosition; all start at zero, which puts the form at Left -20,
        /// Top 0 until assigned.
        /// </summary>
        public static int DesktopTop = 0;
        public static int DesktopLeft = 0;
        public static int DesktopWidth = 0;
        public static int DesktopHeight = 0;
        public static int DateBoxLeft = 0;
        public static int DateBoxWidth = 0;
        public static int DateBoxTop = 0;

        /// <summary>
        /// Evaluated when the type is first used, so any access to ProgressForm queries the host
        /// through B1Connector, and a failure there surfaces as a TypeInitializationException.
        /// </summary>
        public static string DesktopTitle = B1Connector.GetB1Connector().Application.Desktop.Title;
        public static int ApplicationLanguage = (int)B1Connector.GetB1Connector().Application.Language;

        private static IntPtr hwndBusinessOne;

        /// <summary>
        /// Shared instance created once by GetProgressForm and never cleared in this class.
        /// </summary>
        private static ProgressForm formRef;
        /// <summary>
        /// Wraps the host window handle so it can serve as owner in Show; released in
        /// _CloseIndicator and DestroyHandle.
        /// </summary>
        private NativeWindow nativeWindow;

        /// <summary>
        /// Replaces the designer's gray back color with B1DefBackColor and makes it the
        /// transparency key; the picture stays hidden until SetPosition shows it.
        /// </summary>
        public ProgressForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            this.BackColor = ProgressForm.B1DefBackColor;
            pictureBox1.Visible = false;
            pictureBox1.BackColor = ProgressForm.B1DefBackColor;
            TransparencyKey = ProgressForm.B1DefBackColor;
            MinimumSize = new Size(1,1);
            Text = "";
            ControlBox = false;


        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressForm));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // ProgressForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size(16, 16);
            this.ControlBox = false;
            this.Controls.Add(this.pictureBox1);
            this.ForeColor = System.Drawing.Color.Transparent;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.Opacity = 0.5D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Like _SetSpinningIndicator it only calls SetPosition, so both indicators behave the
        /// same.
        /// </summary>
        private void _SetDBIndicator()
        {
            SetPosition();
        }

        private void _SetSpinningIndicator()
        {
            SetPosition();
        }

        /// <summary>
        /// Hides the picture but keeps the form, so a later Set call can show it again.
        /// </summary>
        private void _StopIndicate()
        {
            if (this.pictureBox1.Visible)
            {
                this.pictureBox1.Enabled = false;
                this.pictureBox1.Visible = false;
            }
        }

        /// <summary>
        /// Detaches the wrapper from the host window before closing; the repeated release in
        /// DestroyHandle has its own catch, and any error here is ignored.
        /// </summary>
        private void _CloseIndicator()
        {
            try
            {
                nativeWindow.ReleaseHandle();
                this.pictureBox1.Enabled = false;
                this.Visible = false;
                this.Close();
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// positions and makes the form visible or non-visible
        /// </summary>
        private void SetPosition()
        {
            // With DesktopLeft 0, DateBoxLeft 900 and DateBoxWidth 100, Left is 980; with
            // DesktopTop 0, DesktopHeight 700 and DateBoxTop 40, Top is 660, so DateBoxTop counts
            // up from the desktop's bottom edge.
            this.Left = ProgressForm.DesktopLeft + ProgressForm.DateBoxLeft + ProgressForm.DateBoxWidth - 20;
            this.Top = ProgressForm.DesktopTop + ProgressForm.DesktopHeight - ProgressForm.DateBoxTop;

            // A minimized form keeps the picture hidden and disabled.
            if (this.WindowState != FormWindowState.Minimized)
            {
                this.pictureBox1.Enabled = true;
                this.pictureBox1.Visible = true;
            }
            else
            {
                this.pictureBox1.Enabled = false;
                this.pictureBox1.Visible = false;
            }
        }

        /// <summary>
        /// The first call creates and shows the form on the calling thread, which decides the
        /// thread later Invoke calls run on; InitProgressForm makes that first call from a thread
        /// with a message loop.
        /// </summary>
        public static ProgressForm GetProgressForm()
        {
            if (ProgressForm.formRef == null)
            {
                ProgressForm.formRef = new ProgressForm();
                ProgressForm.formRef.pictureBox1.Visible = false;
                ProgressForm.formRef.ShowOnHandle();
            }

            return ProgressForm.formRef;
        }


        
       /// <summary>
       /// displays the ProgresssForm on business one mdi window
       /// </summary>
        public void ShowOnHandle()
        {
            IntPtr handle = IntPtr.Zero;
            try
            {
               // Takes the first MDI window handle; if the lookup throws, handle stays
               // IntPtr.Zero.
               handle =  SwissAddonFramework.Utils.Windows.SAPMdiHandles.MdiWindow.Hwnds[0];
            }
            catch (Exception)
            {
            }
            
            try
            {
                nativeWindow = new NativeWindow();
                nativeWindow.AssignHandle(handle);
                // Showing with the host window as owner keeps the indicator above it and hides it
                // when the owner is minimized.
                Show(nativeWindow);
            }
            finally
            {
                handle = IntPtr.Zero;
            }
        }

       

        /// <summary>
        /// Detaches the host handle before the form's own handle is destroyed; exceptions, such as
        /// one from a wrapper never created, are ignored.
        /// </summary>
        protected override void DestroyHandle()
        {
            try
            {
                nativeWindow.ReleaseHandle();
            }
            catch (Exception)
            {
                
            }
            base.DestroyHandle();
        }

        /// <summary>
        /// thread for opening the progress form
        /// </summary>
        public static void InitProgressForm()
        {
            // A Windows Forms message loop needs an STA thread; as a background thread it does not
            // keep the process alive at exit.
            System.Threading.Thread a = new System.Threading.Thread(OpenProgressForm);
            a.SetApartmentState(System.Threading.ApartmentState.STA);
            a.IsBackground = true;
            a.Start();
        }

        public static void CloseIndicator()
        {
            try
            {
                // Invoke blocks until the delegate has run on the form's thread; any exception,
                // including one from a closed form, is swallowed so indicator calls never fail the
                // caller.
                ProgressForm.GetProgressForm().Invoke((MethodInvoker)delegate()
                {
                    ProgressForm.GetProgressForm()._CloseIndicator();
                });
            }
            catch (Exception)
            {

            }
        }

        public static void SetDBIndicator()
        {
            try
            {
                ProgressForm.GetProgressForm().Invoke((MethodInvoker)delegate()
                {
                    ProgressForm.GetProgressForm()._SetDBIndicator();
                });
            }
            catch (Exception)
            {
            }
        }


        public static void SetSpinningIndicator()
        {
            try
            {
                ProgressForm.GetProgressForm().Invoke((MethodInvoker)delegate()
                {
                    ProgressForm.GetProgressForm()._SetSpinningIndicator();
                });
            }
            catch (Exception)
            {
            }
        }

        public static void StopIndicate()
        {
            try
            {
                ProgressForm.GetProgressForm().Invoke((MethodInvoker)delegate()
                {
                    ProgressForm.GetProgressForm()._StopIndicate();
                });
            }
            catch (Exception)
            {
                
            }
        }

        private static void OpenProgressForm()
        {
            try
            {
                // Creates and shows the form on this thread; Application.Run without a form then
                // pumps messages until Exit or ExitThread, so Invoke from other threads can be
                // serviced.
                ProgressForm.GetProgressForm();
                System.Windows.Forms.Application.Run();
            }
            catch (Exception e)
            {
                Debug.WriteMessage("zenterel designer ProgressForm : " + e.Message, Debug.DebugLevel.ERROR);
            }
        }


        /// <summary>
        /// Ignores back color resets so the transparency-key color stays in place.
        /// </summary>
        public override void ResetBackColor()
        {
            return;
        }
    }
}
