namespace GarteTo.Reporting.Components {
    /// <summary>
    /// The class stays usable but is marked obsolete, so the compiler warns at every use.
    /// </summary>
    [System.Obsolete("Please use the ReportManager component instead.")]
    [System.ComponentModel.ToolboxItem(false)]
    [GarteTo.Framework.Licensing.LicenseOption("RSS")]
    [System.ComponentModel.LicenseProviderAttribute(typeof(GarteTo.Reporting.Licensing.ReportLicenseProvider))]
    [System.Drawing.ToolboxBitmapAttribute(typeof(GarteTo.Reporting.Components.ReportGenerator))]
    [System.ComponentModel.DesignerAttribute(typeof(GarteTo.Reporting.Components.Design.ReportGeneratorRootDesigner), typeof(System.ComponentModel.Design.IRootDesigner))]
    [System.ComponentModel.DesignerAttribute(typeof(GarteTo.Reporting.Components.Design.ReportGeneratorDesigner))]
    public class ReportGenerator : ReportBase, GarteTo.Reporting.Rendering.IRenderSite, GarteTo.Reporting.Rendering.IResolveSubReport, IReportSource {
        #region Fields
        /// <summary>
        /// When true and no external render site is given, Prepare shows the progress form with
        /// ShowDialog and blocks until the render ends.
        /// </summary>
        private bool modalProgressForm = true;
        /// <summary>
        /// Only the starting value. Each Prepare or RenderDocument copies it into
        /// currentExceptionMode, so changing this property during a render has no effect on that
        /// render.
        /// </summary>
        private GarteTo.Reporting.Rendering.ExceptionMode exceptionMode = GarteTo.Reporting.Rendering.ExceptionMode.Warning;
        /// <summary>
        /// the components container.
        /// </summary>
        private System.ComponentModel.Container components;
        /// <summary>
        /// License instance.
        /// </summary>
        private static GarteTo.Framework.Licensing.GarteToLicense license = null;
        /// <summary>
        /// allows timer to start after all is inialized.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        /// <summary>
        /// The render engine and the designer receive DataSources.Clone(), never this collection
        /// itself.
        /// </summary>
        private GarteTo.Reporting.Components.ObjectPointerCollection dataSources = new GarteTo.Reporting.Components.ObjectPointerCollection();
        private GarteTo.Reporting.DOM.Document template;
        private System.Windows.Forms.Form ownerForm;
        private GarteTo.Reporting.Components.Internal.RenderProgressForm progressForm;
        /// <summary>
        /// object for synchronization of ckeck license.
        /// </summary>
        private static object syncLicense = new object();
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new instance of class with specified container.
        /// </summary>
        /// <param name="container">The container that contains this component.</param>
        public ReportGenerator(System.ComponentModel.IContainer container) {
            // A null container throws here, before any initialization runs.
            container.Add(this);
            this.InitializeComponent();
            // License failures are swallowed by ValidateLicense(), so construction does not fail
            // on a LicenseException.
            this.ValidateLicense();
        }

        /// <summary>
        /// Creates a new instance of class.
        /// </summary>
        public ReportGenerator() {
            this.InitializeComponent();
            this.ValidateLicense();
        }

        /// <summary>
        /// Initializes components of the instance.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
        #endregion


        #region License
        /// <summary>
        /// Validates license.
        /// </summary>
        /// <param name="type">This component type.</param>
        private void ValidateLicense(System.Type type) {
            // This stays true only when the license was already cached before this call. The
            // instance that runs LicenseManager.Validate sets it to false, so the provider check
            // below runs on later calls only.
            bool valid = true;

            // The unlocked check avoids taking the lock once a license is cached. The second check
            // inside the lock covers another thread that loaded it in between.
            if (license == null) {
                lock (syncLicense) {

                    if (license == null) {
                        try {
                            valid = false;
                            // If Validate throws, license stays null and the next instance tries
                            // again.
                            license = (GarteTo.Framework.Licensing.GarteToLicense)System.ComponentModel.LicenseManager.Validate(type, this);
                        } catch (System.ComponentModel.LicenseException) { }
                    }
                }
            }
            if (valid)
                GarteTo.Framework.Licensing.GarteToLicenseProvider.ValidateLicense(license, typeof(ReportGenerator));
        }

        /// <summary>
        /// Validates license.
        /// </summary>
        private void ValidateLicense() {
            try {
                this.ValidateLicense(typeof(ReportGenerator));
            } catch (System.ComponentModel.LicenseException) { }
        }

        /// <summary>
        /// Returns true if the trial version is used.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [GarteTo.Framework.ExcludeDocumentation]
        internal bool IsTrialLicence {
            // The component counts as trial when no license was loaded, when the license is a
            // trial, or when it has expired for this type.
            get { return license == null || license.IsTrial || license.IsExpire(typeof(ReportGenerator)); }
        }

        /// <summary>
        /// Gets or sets the license key.
        /// </summary>
        [GarteTo.Framework.ExcludeDocumentation]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Browsable(false)]
        public string StringRegKey {
            get { return string.Empty; }
            set {
            }
        }

        /// <summary>
        /// Sets trial license.
        /// </summary>
        /// <param name="newRegKey">New registration key.</param>
        private void SetRegKey(string newRegKey) {
            // This runs only in design mode and only for a key that the current license does not
            // already accept.
            if (this.DesignMode && !GarteTo.Framework.Licensing.LicensingUtilities.ValidRegKey(license, newRegKey)) {
                license = GarteTo.Framework.Licensing.LicensingUtilities.CheckRegKey(license, newRegKey);
                // This is a one-shot delay of 1000 ms. timer_Tick disables the timer on its first
                // tick.
                this.timer = new System.Windows.Forms.Timer();
                timer.Interval = 1000;
                timer.Tick += new System.EventHandler(this.timer_Tick);
                timer.Enabled = true;
            }
        }

        /// <summary>
        /// Enables timer.
        /// </summary>
        /// <param name="sender">Event object.</param>
        /// <param name="e">Event arguments.</param>
        private void timer_Tick(object sender, System.EventArgs e) {
            // The timer is disabled first so the change notification is raised only once.
            this.timer.Enabled = false;
            if (this.Site != null && this.Site.DesignMode) {
                System.ComponentModel.Design.IComponentChangeService changeSvc = (System.ComponentModel.Design.IComponentChangeService)this.Site.GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
                if (changeSvc != null) {
                    System.ComponentModel.PropertyDescriptor propDescriptor = System.ComponentModel.TypeDescriptor.GetProperties(this)["StringRegKey"];
                    // Old and new values are both StringRegKey. The call only raises
                    // ComponentChanged for that property so designer listeners see the component
                    // as changed.
                    changeSvc.OnComponentChanged(this, propDescriptor, this.StringRegKey, this.StringRegKey);
                }
            }
        }
        #endregion


        #region ReportBase Members
        /// <summary>
        /// Gets or sets reporting template.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(null)]
        public GarteTo.Reporting.DOM.Document Template {
            get { return this.template; }
            set { this.template = value; }
        }

        /// <summary>
        /// Gets is document prepared or not.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override bool IsPrepared {
            // DocumentCompleted stores null for a result with zero pages, so an empty render
            // counts as not prepared.
            get { return Document != null; }
        }
                
        /// <summary>
        /// A non-null engine means a render is in progress. DocumentCompleted and
        /// IReportSource.OnRenderCompleted reset it to null.
        /// </summary>
        private GarteTo.Reporting.Rendering.RenderEngine engine;

        /// <summary>
        /// prepare doc using RenderSite
        /// </summary>
        /// <param name="renderSite">RenderSite for show progressForm.</param>
        public override void Prepare(GarteTo.Reporting.Rendering.IRenderSite renderSite) {
            // The previous result is cleared even when the guard below throws.
            this.Document = null;
            if (this.engine != null) {
                throw ReportingExceptionBuilder.RenderingAlreadyStarted();
            }
            // This must be set before the engine starts. The engine gets this object as its site,
            // and every IRenderSite member forwards to externalRenderSite when it is set.
            externalRenderSite = renderSite;
            // This is a per-render copy that HandleException may switch to Fail or Ignore.
            currentExceptionMode = exceptionMode;
            engine = new GarteTo.Reporting.Rendering.RenderEngine(this, this);
            engine.GetReportParameter += new GarteTo.Reporting.Components.GetReportParameterEventHandler(this.engine_GetReportParameter);
            engine.Objects = DataSources.Clone();
            // In the modal path, the form starts the engine and ShowDialog blocks until
            // ProgressEndInvoke closes the form. Otherwise the engine starts directly, and
            // DoProgressStart shows a non-modal form when no external site exists.
            if (modalProgressForm && null == externalRenderSite) {
                CreateProgressForm();
                progressForm.StartRender(this.engine, template);
                progressForm.ShowDialog();
            } else
                engine.StartRender(template);
        }

        /// <summary>
        /// Render document.
        /// </summary>
        /// <param name="renderSite">Render site.</param>
        public override GarteTo.Reporting.DOM.Document RenderDocument(GarteTo.Reporting.Rendering.IRenderSite renderSite) {
            this.Document = null;
            if (this.engine != null) {
                throw ReportingExceptionBuilder.RenderingAlreadyStarted();
            }
            // A null site is replaced by an EmptyRenderSite carrying this ExceptionMode. From here
            // on externalRenderSite is never null, so this component's own progress form is not
            // used.
            if (renderSite == null) {
                EmptyRenderSite defaultRenderSite = new EmptyRenderSite(this);
                defaultRenderSite.ExceptionMode = this.ExceptionMode;
                renderSite = defaultRenderSite;
            }
            externalRenderSite = renderSite;
            currentExceptionMode = exceptionMode;
            engine = new GarteTo.Reporting.Rendering.RenderEngine(renderSite, this);
            engine.GetReportParameter += new GarteTo.Reporting.Components.GetReportParameterEventHandler(this.engine_GetReportParameter);
            engine.Objects = DataSources.Clone();
            // The rendered document is returned to the caller; this method does not assign
            // Document itself.
            return engine.RenderDocument(this.template);
        }

        /// <summary>
        /// Loads the template from the specified stream.
        /// </summary>
        /// <param name="stream">The stream to load the report template from.</param>
        public void LoadTemplate(System.IO.Stream stream) {
            // The cast throws InvalidCastException when the stream's root object is not a
            // Document.
            this.Template = (GarteTo.Reporting.DOM.Document)GarteTo.Framework.Serialization.XSerializationManager.Read(stream);
        }

        /// <summary>
        /// Loads the template from the specified file.
        /// </summary>
        /// <param name="filename">The report template file name.</param>
        public void LoadTemplate(string filename) {
            this.Template = (GarteTo.Reporting.DOM.Document)GarteTo.Framework.Serialization.XSerializationManager.Read(filename);
        }

        /// <summary>
        /// Saves the template to the specified file.
        /// </summary>
        /// <param name="filename">The report template file name.</param>
        public void SaveTemplate(string filename) {
            // FileMode.Create overwrites an existing file.
            using (System.IO.FileStream fs = new System.IO.FileStream(filename, System.IO.FileMode.Create)) {
                this.SaveTemplate(fs);
            }
        }

        /// <summary>
        /// Shows print document.
        /// </summary>
        /// <param name="ps"><see cref="System.Drawing.Printing.PrinterSettings"/> class.</param>
        public void Print(System.Drawing.Printing.PrinterSettings ps) {
            // With no document or zero pages, nothing is printed and no error is raised.
            if (this.Document != null && this.Document.Pages.Count > 0) {
                using (ReportPrintDocument pd = new ReportPrintDocument()) {
                    pd.Source = this;
                    pd.PrinterSettings = ps;
                    pd.Print();
                }
            }
        }

        /// <summary>
        /// Save the template to the specified stream.
        /// </summary>
        /// <param name="stream">The stream to save the report template to.</param>
        public void SaveTemplate(System.IO.Stream stream) {
            GarteTo.Framework.Serialization.XSerializationManager.Write(template, stream);
        }

        /// <summary>
        /// Raises the cancel render event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="System.EventArgs"/> that contains
        /// the event data.</param>
        public void CancelPrepare(object sender, System.EventArgs e) {
            // This is wired to the progress form's Cancel button. It raises the handlers that were
            // added through IRenderSite.CancelRender.
            if (this.cancelRender != null)
                this.cancelRender(this, e);
        }
        #endregion
        #region DataSources
        /// <summary>
        /// Data sources collection.
        /// </summary>
        [System.ComponentModel.Category("Data")]
        [System.ComponentModel.Editor(typeof(GarteTo.Reporting.Components.Design.ObjectPointerCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public GarteTo.Reporting.Components.ObjectPointerCollection DataSources {
            get {
                return this.dataSources;
            }
            set {
                this.dataSources = value;
            }
        }
        #endregion
        #region Design Template Related Code
        #region Design Template Method

        /// <summary>
        /// Opens the report designer for editing the report template.
        /// </summary>
        public void DesignTemplate() {
            // An empty file name is passed to AttachDocument.
            this.DesignTemplate(string.Empty);
        }

        /// <summary>
        /// Opens the report designer for editing the specified template file.
        /// </summary>
        /// <param name="fileName">The report template file name.</param>
        public void DesignTemplate(string fileName) {
            // The designer edits a clone of DataSources.
#if REPORT_DESIGNER
            using (GarteTo.Reporting.Designer.RibbonUI.RibbonDesignerForm designer = new GarteTo.Reporting.Designer.RibbonUI.RibbonDesignerForm()) {
                designer.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                designer.Designer.DataSourceManager = this.DataSources.Clone();
                designer.Designer.SubReportsResolver = this;
                designer.Designer.AttachDocument(fileName, this.template);
                if (this.template != null) designer.Text = this.template.Name;
                designer.ShowDialog();
                // The template is read back however the dialog was closed.
                this.template = designer.Designer.Document;
            }
#endif
        }
        #endregion

        /// <summary>
        /// Prepare document using invisible RenderSite.
        /// </summary>
        public override void Prepare() {
            // The cast selects the IRenderSite overload. With a null site, the modal progress form
            // is used when ModalProgressForm is true.
            this.Prepare((GarteTo.Reporting.Rendering.IRenderSite)null);
        }

        /// <summary>
        /// Occurs every time the missing report parameter is requested.
        /// </summary>
        public event GarteTo.Reporting.Components.GetReportParameterEventHandler GetReportParameter;

        /// <summary>
        /// Raises the <see cref="GetReportParameter"/> event.
        /// </summary>
        /// <param name="args">A <see cref="GarteTo.Reporting.Components.GetReportParameterEventArgs"/> that contains the event data.</param>
        public void OnGetReportParameter(GarteTo.Reporting.Components.GetReportParameterEventArgs args) {
            if (this.GetReportParameter != null)
                this.GetReportParameter(this, args);
        }

        /// <summary>
        /// Occurs when the error was thrown while rendering.
        /// </summary>
        public event System.EventHandler<RenderingErrorEventArgs> RenderingError;

        /// <summary>
        /// Raises the <see cref="RenderingError"/> event.
        /// </summary>
        /// <param name="e">A <see cref="RenderingErrorEventArgs"/>  that contains the event data.</param>
        public virtual void OnRenderingError(RenderingErrorEventArgs e) {
            if (this.RenderingError != null) {
                this.RenderingError(this, e);
            }
        }

        /// <summary>
        /// Occurs when the rendering was canceled.
        /// </summary>
        public event System.EventHandler RenderCanceled;

        /// <summary>
        /// Raises the <see cref="RenderCanceled"/> event.
        /// </summary>
        /// <param name="e">A <see cref="System.EventArgs"/>  that contains the event data.</param>
        public virtual void OnRenderCanceled(System.EventArgs e) {
            if (this.RenderCanceled != null) {
                this.RenderCanceled(this, e);
            }
        }

        /// <summary>
        /// Gets or sets owner form.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        [System.ComponentModel.TypeConverter]
        public System.Windows.Forms.Form OwnerForm {
            get { return this.ownerForm; }
            set { ownerForm = value; }
        }
        #endregion
        #region IRenderSite Members

        /// <summary>
        /// Occurs when the rendering is canceled.
        /// </summary>
        private event System.EventHandler cancelRender;

        /// <summary>
        /// Creates progress form.
        /// </summary>
        private void CreateProgressForm() {
            this.progressForm = new GarteTo.Reporting.Components.Internal.RenderProgressForm();
            // Show progress window on top of all other windows, if only ownerForm is not specified.
            this.progressForm.TopMost = this.ownerForm == null && !this.ModalProgressForm;
            // Cancel on the form raises cancelRender through CancelPrepare.
            progressForm.CancelClick += new System.EventHandler(this.CancelPrepare);
        }

        /// <summary>
        /// Called when this RenderSite object attached with the RenderEngine and render begin.
        /// </summary>
        void GarteTo.Reporting.Rendering.IRenderSite.ProgressStart() {
            // Every IRenderSite member follows this pattern. It forwards to the external site when
            // one was given, and otherwise drives this component's progress form.
            if (externalRenderSite == null) {
                DoProgressStart();
            } else {
                externalRenderSite.ProgressStart();
            }
        }

        /// <summary>
        /// Show progress form, creates it if needed.
        /// </summary>
        private void DoProgressStart() {
            // In modal mode the form was already created in Prepare. In non-modal mode a new form
            // is created for each render.
            if (!this.ModalProgressForm) {
                CreateProgressForm();
            }
            // The engine may call from another thread, so the work is marshalled to the form's UI
            // thread.
            if (progressForm.InvokeRequired) {
                progressForm.Invoke(new System.Windows.Forms.MethodInvoker(this.ProgressStartInvoke));
            } else {
                ProgressStartInvoke();
            }
        }

        /// <summary>
        /// Shows the progress form if it is not modal.
        /// </summary>
        private void ProgressStartInvoke() {
            // A modal form is already shown by ShowDialog in Prepare.
            if (!this.ModalProgressForm) {
                this.progressForm.Show();
            }
        }

        /// <summary>
        /// Called when this RenderSite object attached with the RenderEngine and render end.
        /// </summary>
        void GarteTo.Reporting.Rendering.IRenderSite.ProgressEnd() {
            if (externalRenderSite == null) {
                DoProgressEnd();
            } else {
                externalRenderSite.ProgressEnd();
            }
        }

        /// <summary>
        /// Disposes progress form.
        /// </summary>
        private void DoProgressEnd() {
            // ProgressEnd can arrive when no form exists, for example after an earlier close.
            if (this.progressForm != null) {
                if (progressForm.InvokeRequired) {
                    progressForm.Invoke(new System.Windows.Forms.MethodInvoker(this.ProgressEndInvoke));
                } else {
                    ProgressEndInvoke();
                }
            }
        }

        /// <summary>
        /// Closes ProgressForm and set field progressForm to null.
        /// </summary>
        private void ProgressEndInvoke() {
            // For the modal case, closing the form ends the ShowDialog call in Prepare. Setting
            // the field to null makes the later progress, error and exception-dialog calls do
            // nothing.
            progressForm.Close();
            this.progressForm = null;
        }

        /// <summary>
        /// Called when RenderSite need to show progress.
        /// </summary>
        /// <param name="state">Report status.</param>
        /// <param name="subState">Detail status.</param>
        void GarteTo.Reporting.Rendering.IRenderSite.ShowProgress(string state, string subState) {
            if (externalRenderSite == null) {
                DoShowProgress(state, subState);
            } else {
                externalRenderSite.ShowProgress(state, subState);
            }
        }

        /// <summary>
        /// Calls form to update the progress on it.
        /// </summary>
        /// <param name="state">Report status.</param>
        /// <param name="subState">Detail status.</param>
        private void DoShowProgress(string state, string subState) {
            if (this.progressForm != null) {
                if (progressForm.InvokeRequired) {
                    progressForm.Invoke(new ShowProgressInvoker(this.ShowProgressInvoke), new object[] { state, subState });
                } else {
                    ShowProgressInvoke(state, subState);
                }
            }
        }

        /// <summary>
        /// Updates form.
        /// </summary>
        /// <param name="state">Report status.</param>
        /// <param name="subState">Detail status.</param>
        private void ShowProgressInvoke(string state, string subState) {
            progressForm.UpdateProgress(state, subState);
        }
        /// <summary>
        /// Invoke needs a delegate matching the two string arguments.
        /// </summary>
        private delegate void ShowProgressInvoker(string state, string subState);

        /// <summary>
        /// Called when RenderSite need to show error.
        /// </summary>
        /// <param name="e">"Exception class (or its descendant) object with error.</param>
        void GarteTo.Reporting.Rendering.IRenderSite.ShowError(System.Exception e) {
            // Without an external site, errors are shown only while a progress form exists;
            // otherwise they are dropped.
            if (this.externalRenderSite == null) {
                if (this.progressForm != null) {
                    if (e is GarteTo.Reporting.Rendering.ScriptException) {
                        using (GarteTo.Reporting.Components.Internal.ScriptErrorsListForm form = new GarteTo.Reporting.Components.Internal.ScriptErrorsListForm()) {
                            form.ErrorListBox.BeginUpdate();
                            form.ErrorListBox.Items.Clear();
                            // Each compiler error becomes one line built from member, line, column
                            // and text. The localized pattern falls back to the literal format.
                            foreach (System.CodeDom.Compiler.CompilerError error in (e as GarteTo.Reporting.Rendering.ScriptException).CompilerResults.Errors) {
                                GarteTo.Reporting.Rendering.ScriptGenerator.ErrorInfo errorInfo = new GarteTo.Reporting.Rendering.ScriptGenerator.ErrorInfo(error);
                                form.ErrorListBox.Items.Add(GarteTo.Framework.Localization.Language.CurrentLanguage.GetString("Reporting.CommonStrings", "ErrorPattern", "{0} line: {1} column: {2} {3}", new object[] { errorInfo.MemberName, errorInfo.Line, errorInfo.Column, errorInfo.ErrorText }));
                            }
                            form.ErrorListBox.EndUpdate();
                            form.ShowDialog();
                        }
                    } else {
                        // Other exceptions show only their Message.
                        System.Windows.Forms.MessageBox.Show(e.Message, "Report Sharp-Shooter", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                }
            } else {
                this.externalRenderSite.ShowError(e);
            }
        }

        /// <summary>
        /// Called when this RenderSite object attached with the RenderEngine and render end.
        /// </summary>
        /// <param name="document">Result document.</param>
        void GarteTo.Reporting.Rendering.IRenderSite.DocumentCompleted(GarteTo.Reporting.DOM.Document document) {
            // A null or zero-page result is stored as null so IsPrepared and Print treat it as
            // nothing rendered.
            if (null != document && document.Pages.Count > 0) {
                this.Document = document;
            } else {
                this.Document = null;
            }
            // The engine is cleared before OnRenderCompleted, so completion handlers can start a
            // new render without tripping the guard.
            this.engine = null;
            OnRenderCompleted();
            if (externalRenderSite != null) {
                // The external site receives the original document, even when it has no pages.
                externalRenderSite.DocumentCompleted(document);
            }
        }

        void IReportSource.OnRenderCompleted() {
            engine = null;
            OnRenderCompleted();
        }

        /// <summary>
        /// Occurs when the rendering is canceled.
        /// </summary>
        event System.EventHandler GarteTo.Reporting.Rendering.IRenderSite.CancelRender {
            // Handlers also go to the external site, so a cancel from either source reaches them.
            // externalRenderSite is read at subscribe time, so a subscription made before it is
            // set stays local.
            add {
                this.cancelRender += value;
                if (this.externalRenderSite != null) {
                    this.externalRenderSite.CancelRender += value;
                }
            }
            remove {
                this.cancelRender -= value;
                if (this.externalRenderSite != null) {
                    this.externalRenderSite.CancelRender -= value;
                }
            }
        }

        private delegate GarteTo.Reporting.Windows.Forms.ExceptionDialog CreateExceptionDialogInvoker();

        private GarteTo.Reporting.Windows.Forms.ExceptionDialog CreateExceptionDialog() {
            return new GarteTo.Reporting.Windows.Forms.ExceptionDialog();
        }

        void GarteTo.Reporting.Rendering.IRenderSite.HandleException(System.Exception e) {
            // The dialog appears only in Warning mode and only while a progress form exists.
            if (this.progressForm != null && currentExceptionMode == GarteTo.Reporting.Rendering.ExceptionMode.Warning) {
                // The dialog is created on the progress form's thread through Invoke.
                using (GarteTo.Reporting.Windows.Forms.ExceptionDialog form = (Reporting.Windows.Forms.ExceptionDialog)this.progressForm.Invoke(new CreateExceptionDialogInvoker(CreateExceptionDialog))) {
                    // Abort makes the rest of this render fail, and IgnoreAll silences it. Any
                    // other answer keeps Warning.
                    switch (form.ShowException(e, this.progressForm)) {
                        case GarteTo.Reporting.Rendering.ExceptionQueryResult.Abort:
                            this.currentExceptionMode = GarteTo.Reporting.Rendering.ExceptionMode.Fail;
                            break;
                        case GarteTo.Reporting.Rendering.ExceptionQueryResult.IgnoreAll:
                            this.currentExceptionMode = GarteTo.Reporting.Rendering.ExceptionMode.Ignore;
                            break;
                    }
                }
            }
            // In Fail mode every handled exception is rethrown to the engine.
            if (currentExceptionMode == GarteTo.Reporting.Rendering.ExceptionMode.Fail) {
                throw e;
            }
        }

        /// <summary>
        /// Handled starts false, so without RenderingError subscribers this returns false.
        /// </summary>
        bool GarteTo.Reporting.Rendering.IRenderSite.HandleRenderingException(System.Exception e) {
            if (externalRenderSite == null) {
                RenderingErrorEventArgs args = new RenderingErrorEventArgs(e);
                args.Handled = false;
                OnRenderingError(args);
                return args.Handled;
            } else {
                return externalRenderSite.HandleRenderingException(e);
            }
        }

        void GarteTo.Reporting.Rendering.IRenderSite.NotifyCancelRendering() {
            if (externalRenderSite == null) {
                OnRenderCanceled(System.EventArgs.Empty);
            } else {
                externalRenderSite.NotifyCancelRendering();
            }
        }
        #endregion

        #region IResolveSubReport Members

        /// <summary>
        /// Gets or sets whether the progress form is shown modally.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool ModalProgressForm {
            get { return modalProgressForm; }
            set { modalProgressForm = value; }
        }

        /// <summary>
        /// This is not cleared after a render; it stays until the next Prepare or RenderDocument
        /// replaces it.
        /// </summary>
        GarteTo.Reporting.Rendering.IRenderSite externalRenderSite;

                
        /// <summary>
        /// Without a ResolveSubReport handler this returns null. Otherwise it returns whatever the
        /// handler left in args.Template.
        /// </summary>
        GarteTo.Reporting.DOM.Document GarteTo.Reporting.Rendering.IResolveSubReport.GetSubReportTemplate(string templateName) {
            if (this.ResolveSubReport != null) {
                ResolveSubReportEventArgs args = new GarteTo.Reporting.Components.ResolveSubReportEventArgs(templateName);
                this.ResolveSubReport(this, args);
                return args.Template;
            }
            return null;
        }

        /// <summary>
        /// Occurs when subreport is being resolved.
        /// </summary>
        public event GarteTo.Reporting.Components.ResolveSubReportEventHandler ResolveSubReport;


        private GarteTo.Reporting.Rendering.ExceptionMode currentExceptionMode;

        /// <summary>
        /// Occurs when subreport is being resolved.
        /// </summary>
        public event GarteTo.Reporting.Components.GetAvailableTemplateNamesEventHandler GetAvailableTemplateNames;

        System.Collections.Specialized.StringCollection GarteTo.Reporting.Rendering.IResolveSubReport.GetAvailableTemplateNames() {
            // This always returns a collection, which is empty when no handler adds names.
            GarteTo.Reporting.Components.GetAvailableTemplateNamesEventArgs args = new GarteTo.Reporting.Components.GetAvailableTemplateNamesEventArgs(new System.Collections.Specialized.StringCollection());
            if (this.GetAvailableTemplateNames != null) {
                this.GetAvailableTemplateNames(this, args);
            }
            return args.TemplateNames;
        }

        GarteTo.Reporting.Components.IReportSource GarteTo.Reporting.Rendering.IResolveSubReport.GetSubReportSource(string name) {
            // Every sub-report is rendered through this same component, with the same data sources
            // and events.
            return this;
        }
        #endregion

        private void engine_GetReportParameter(object sender, GarteTo.Reporting.Components.GetReportParameterEventArgs e) {
            this.OnGetReportParameter(e);
        }

        /// <summary>
        /// Gets or sets exception mode.
        /// </summary>
        [System.ComponentModel.DefaultValue(GarteTo.Reporting.Rendering.ExceptionMode.Warning)]
        public GarteTo.Reporting.Rendering.ExceptionMode ExceptionMode {
            get { return exceptionMode; }
            set { exceptionMode = value; }
        }
    }
}
