/*
 * Small dialog that asks for a number of copies, prefilled with InitialCopies and labelled with
 * the given text. The caller reads the answer from ResCopies. It holds -1 until the user acts, the
 * parsed number after OK or Enter, and 0 after cancel, close or input that cannot be parsed.
 * Because the field is volatile, a read from another thread sees its latest write.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SwissAddonFramework.Language;
using static SwissAddonFramework.UI.Components.ModeComponent;
using SwissAddonFramework.UI.Components.Windows;
using SwissAddonFramework.UI.EventHandling.ItemEvents;

namespace rensaFen.Viewer {
    public partial class frmNrOfCopy : SwissAddonFramework.UI.Components.Windows.SAPDotNetForm {

        /// <summary>
        /// The two arguments are only stored here. InitComponents copies them into the text box and
        /// label.
        /// </summary>
        public frmNrOfCopy(int initialCopies, string labelText)
            : base(true, "TALLANIX_NrOfCopy", SwissAddonFramework.Utils.UniqueStringGenerator.Next()) {
            InitialCopies = initialCopies;
            this.labelText = labelText;
        }

        private string labelText = "";
        public int InitialCopies = 1;
        /// <summary>
        /// -1 means no answer yet. Both btnOk_Click and Enter set the value through GetValue
        /// without closing the form.
        /// </summary>
        public volatile int ResCopies = -1;
 
        /// <summary>
        /// Set formcolor!
        /// </summary>
        public override void ResetBackColor() {
            this.BackColor = LayoutHelper.View.ProgressForm.B1DefBackColor;
        }

        void CloseSAPForm(FormClose e) {
            ResCopies = 0; // copies canceled
           
        }


        public override void Close() {
            // Any close through this method reports 0 copies, whatever was entered before.
            ResCopies = 0;
            base.Close();
        }

        protected override Rectangle GetInitialDimensions() {
            Rectangle r = new Rectangle(0, 0, 405, 120);
            return r;
        }

        protected override void InitComponents() {
            InitializeComponent();
            // The handler registered for all form modes makes closing the SAP form report 0
            // copies.
            SAPForm.AddHandler_Close(FormModes.All, CloseSAPForm);

            SAPForm.Value = LanguageManager.T("TALLANIX", "Copies");
            this.txtCopies.Text = InitialCopies.ToString();
            this.lblCopies.Text = this.labelText;
            this.BackColor = LayoutHelper.View.ProgressForm.B1DefBackColor;

            this.btnOk.Click += new EventHandler(btnOk_Click);
            this.txtCopies.KeyDown += new KeyEventHandler(txtCopies_KeyDown);
            this.txtCopies.Focus();
        }

        private void btnOk_Click(object sender, EventArgs e) {
            GetValue();
        }

        private void GetValue() {
            
            try {
                // NumberStyles.Any accepts surrounding spaces, signs and group separators of the
                // current culture, so "1,000" gives 1000 under en-US. A fractional value such as
                // "2.5", or an empty text, throws and leads to 0.
                ResCopies = int.Parse(txtCopies.Text, System.Globalization.NumberStyles.Any);
            }
            catch (Exception ) {
                ResCopies = 0;
            }
        }

        private void txtCopies_KeyDown(object sender, KeyEventArgs e) {
            // Key value 13 is Enter. Marking the event handled stops the text box from processing
            // the key further.
            if (e.KeyValue == 13) {
                e.Handled = true;
                GetValue();
            }
        }
    }    
}
