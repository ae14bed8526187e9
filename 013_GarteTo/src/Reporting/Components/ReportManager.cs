/*
 * Component that supplies named data sources and sub-report templates to the reporting code
 * through IDataSourceManager, IResolveSubReport and IResolveDataSource. Each lookup first computes
 * a default from its own state, either the DataSources collection or the ReportSlot entries in
 * Reports matched by ReportName, and puts it in event args. Any subscribed handler can then
 * replace that value, and the value left in the args is returned. Handlers live in private
 * delegate fields updated by compare-and-swap accessors. Construction validates a license held in
 * a static field shared by all instances.
 */
namespace GarteTo.Reporting.Components
{
	using System;
	using System.ComponentModel.Design;
	using System.ComponentModel;
	using System.Drawing;
	using System.Reflection;
	using System.Resources;
	using System.Windows.Forms;
	using System.Web.UI;
	using GarteTo.Reporting.DOM;
	using GarteTo.Reporting.Components.Design;
	using GarteTo.Reporting.Data;
	using GarteTo.Reporting.Rendering;
	using GarteTo.Framework.Licensing;
	using Microsoft.Win32;
	using System.Collections.Specialized;
	using GarteTo.Reporting.Licensing;

#region Designer/Serializer
	[ToolboxBitmap(typeof (Components.ReportManager))]
	[LicenseProvider(typeof(ReportLicenseProvider))]
	[LicenseOption("RSS")]
	[Designer(typeof(Components.Design.ReportManagerDesigner))]
	public class ReportManager : Component, IDataSourceManager, IResolveSubReport, IResolveDataSource
	{
		#region private fields

		/// <summary>
		/// Created by InitializeComponent and disposed in Dispose before the report slots.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Starts empty; the DataSources setter can replace it with any reference, including null,
		/// which GetCloneDataSource checks for.
		/// </summary>
		private ObjectPointerCollection dataSources = new ObjectPointerCollection();

		/// <summary>
		/// Created by SetRegKey; timer_Tick disables it on its first tick.
		/// </summary>
		private Timer timer;

		private ReportSlotCollection reports;

		/// <summary>
		/// Null until a handler subscribes, so every raiser tests it before invoking.
		/// </summary>
		private ResolveDataSourceEventHandler resolveDataSourceHandler;
		private HyperlinkEventHandler hyperlinkClickHandler;
		private GetReportParameterEventHandler getReportParameterHandler;

		private Form ownerForm;

		private ResolveSubReportEventHandler resolveSubReportHandler;
		private GetAvailableTemplateNamesEventHandler getAvailableTemplateNamesHandler;
		private ResolveSubReportSourceEventHandler resolveSubReportSourceHandler;

		private Type reportScriptType = typeof(ReportScriptBase);

		/// <summary>
		/// Static, so one license serves every ReportManager; assigned by the first successful
		/// LicenseManager.Validate and read by IsTrialLicence.
		/// </summary>
		private static GarteToLicense license = null;
		/// <summary>
		/// Lock object guarding the first assignment of license.
		/// </summary>
		private static object syncLicense = new object();

		#endregion
		#region init

		public ReportManager(IContainer container)
		{
			// Container.Add sites this component in the given container before the rest of
			// construction runs.
			container.Add(this);
			InitializeComponent();
			// The slot collection receives this manager as its owner.
			this.reports = new ReportSlotCollection(this);

			#region

			// Runs after the fields are ready; the wrapper discards LicenseException, so
			// construction never fails with that exception.
			ValidateLicense();

			#endregion
		}

		public ReportManager()
		{
			InitializeComponent();
			this.reports = new ReportSlotCollection(this);

			#region

			ValidateLicense();

			#endregion
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				// Both the components container and every non-null slot are disposed only when
				// disposing is true; base.Dispose runs in both cases.
				if (Reports != null)
				{
					foreach (ReportSlot r in Reports)
					{
						if (r != null)
						{
							r.Dispose();
						}
					}
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		#region license

		/// <summary>
		/// Only the caller that finds license still null inside the lock calls
		/// LicenseManager.Validate, and that caller skips the provider check below. Every other
		/// call, including a thread that lost the race, goes through
		/// GarteToLicenseProvider.ValidateLicense.
		/// </summary>
		void ValidateLicense(Type type)
		{
			// Stays true unless this caller is the one that performs LicenseManager.Validate.
			bool doValidate = true;
			if (license == null)
			{
				lock (syncLicense)
				{
					// Second check inside the lock: a thread that waited while another thread
					// assigned license sees it set and skips Validate.
					if (license == null)
					{
						try
						{
							// Cleared before Validate, so even when Validate throws, this caller
							// skips the provider check; license then stays null and a later call
							// tries Validate again.
							doValidate = false;
							license = (GarteToLicense)System.ComponentModel.LicenseManager.Validate(type, this);
						}
						catch (LicenseException)
						{
						}
					}
				}
			}

			if (doValidate)
			{
				// A LicenseException thrown here reaches the parameterless wrapper, which discards
				// it.
				GarteToLicenseProvider.ValidateLicense(license, typeof(ReportManager));
			}
		}

		void ValidateLicense()
		{
			try
			{
				// Only LicenseException is discarded here; any other exception propagates to the
				// constructor.
				ValidateLicense(typeof(ReportManager));
			}
			catch (LicenseException)
			{
			}
		}

		[Browsable(false)]
		[GarteTo.Framework.ExcludeDocumentation]
		internal bool IsTrialLicence
		{
			get
			{
				// True when no license was ever obtained, when it is a trial, or when it has
				// expired for ReportManager.
				return license == null || license.IsTrial ||
					license.IsExpire(typeof(ReportManager));
			}
		}

#endregion
		#region code for design regkey

		/// <exclude/>
		[GarteTo.Framework.ExcludeDocumentation]
		[Browsable(false)]
		[DefaultValue("")]
		public string StringRegKey
		{
			get { return String.Empty; }
			set { }
		}

		private void SetRegKey(string newRegKey)
		{
			// Outside design mode a new key has no effect.
			if (!DesignMode)
			{
				return;
			}

			// When ValidRegKey rejects the key for the current license, CheckRegKey produces the
			// replacement license, and a one-second timer is started to report the change.
			if (!GarteTo.Framework.Licensing.LicensingUtilities.ValidRegKey(license, newRegKey))
			{
				license = GarteTo.Framework.Licensing.LicensingUtilities.CheckRegKey(license, newRegKey);
				timer = new Timer();
				timer.Interval = 1000;
				timer.Tick += new EventHandler(timer_Tick);
				timer.Enabled = true;
			}
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			// Disabled first so the handler runs for one tick only.
			timer.Enabled = false;

			if (Site != null && Site.DesignMode)
			{
				IComponentChangeService changeService = (IComponentChangeService)Site.GetService(typeof(IComponentChangeService));
				if (changeService != null)
				{
					// Raises the designer's component-changed notification for StringRegKey,
					// passing the same value as both old and new.
					changeService.OnComponentChanged(this, TypeDescriptor.GetProperties(this)["StringRegKey"], StringRegKey, StringRegKey);
				}
			}
		}

#endregion
		#region DataSources

		[Category("Data")]
		[Editor(typeof(ObjectPointerCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ObjectPointerCollection DataSources
		{
			get
			{
				return dataSources;
			}
			set
			{
				// Stores the given reference as is; no copy is made.
				dataSources = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Editor(typeof(AboutEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string About
		{
			get { return AboutForm.Copyright; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ReportSlotCollection Reports
		{
			get
			{
				return reports;
			}

			// Internal setter; it assigns only when given a different reference.
			internal set
			{
				if (reports != value)
				{
					reports = value;
				}
			}
		}

#endregion

		/// <summary>
		/// Unlike GetDataSource, this path does not consult DataSources first; the caller's args go
		/// straight to the handlers.
		/// </summary>
		object IResolveDataSource.ResolveDataSource(ResolveDataSourceEventArgs e)
		{
			OnResolveDataSource(e);
			return e.DataSource;
		}

		// base
		public event ResolveDataSourceEventHandler ResolveDataSource {
			add {
				ResolveDataSourceEventHandler resolveDataSourceHandler = this.resolveDataSourceHandler;
				ResolveDataSourceEventHandler resolveDataSourceHandler2;
				// Compare-and-swap loop: combine with the delegate read last, and store the result
				// only if the field still holds that delegate. Example: A reads H1, B installs
				// H1+H2, A's exchange fails and returns H1+H2, so A retries and stores H1+H2+H3.
				do {
					resolveDataSourceHandler2 = resolveDataSourceHandler;
					ResolveDataSourceEventHandler value2 = (ResolveDataSourceEventHandler)System.Delegate.Combine(resolveDataSourceHandler2, value);
					resolveDataSourceHandler = System.Threading.Interlocked.CompareExchange(ref this.resolveDataSourceHandler, value2, resolveDataSourceHandler2);
				} while (resolveDataSourceHandler != resolveDataSourceHandler2);
			}
			remove {
				ResolveDataSourceEventHandler resolveDataSourceHandler = this.resolveDataSourceHandler;
				ResolveDataSourceEventHandler resolveDataSourceHandler2;
				do {
					resolveDataSourceHandler2 = resolveDataSourceHandler;
					// Delegate.Remove drops the last matching entry; if value is not subscribed,
					// the result equals the current delegate and the exchange stores it unchanged.
					ResolveDataSourceEventHandler value2 = (ResolveDataSourceEventHandler)System.Delegate.Remove(resolveDataSourceHandler2, value);
					resolveDataSourceHandler = System.Threading.Interlocked.CompareExchange(ref this.resolveDataSourceHandler, value2, resolveDataSourceHandler2);
				} while (resolveDataSourceHandler != resolveDataSourceHandler2);
			}
		}


		// Specialized
		public object GetDataSource(string name)
		{
			// The default comes from DataSources. The name is split into a path by
			// DataNavigationManager.StringToPath, its first element picks the entry, and further
			// elements pick a DataSet table and then follow child relations.
			ResolveDataSourceEventArgs e = new ResolveDataSourceEventArgs(name, ((IDataSourceManager)DataSources).GetDataSource(name));
			// Handlers run after the default is set; each sees the value the previous one left, so
			// the last assignment wins.
			OnResolveDataSource(e);
			return e.DataSource;
		}


		/// <summary>
		/// Virtual so a subclass can intercept resolution; an override that skips the base call
		/// stops the ResolveDataSource handlers from running.
		/// </summary>
		protected virtual void OnResolveDataSource(ResolveDataSourceEventArgs args)
		{
			if (this.resolveDataSourceHandler != null) {
				this.resolveDataSourceHandler(this, args);
			}
		}

		public string[] GetKnownDataSourceNames()
		{
			// The keys of DataSources in collection order, without raising ResolveDataSource.
			return ((IDataSourceManager)DataSources).GetKnownDataSourceNames();
		}

		public object[] GetDataSources()
		{
			// The values are read by index, so no path navigation or event is involved.
			return ((IDataSourceManager)DataSources).GetDataSources();
		}

		public event HyperlinkEventHandler HyperlinkClick
		{
			add
			{
				HyperlinkEventHandler hyperlinkClickHandler = this.hyperlinkClickHandler;
				HyperlinkEventHandler hyperlinkClickHandler2;
				do
				{
					hyperlinkClickHandler2 = hyperlinkClickHandler;
					// Same compare-and-swap loop as the ResolveDataSource accessors.
					HyperlinkEventHandler value2 = (HyperlinkEventHandler)System.Delegate.Combine(hyperlinkClickHandler2, value);
					hyperlinkClickHandler = System.Threading.Interlocked.CompareExchange(ref this.hyperlinkClickHandler, value2, hyperlinkClickHandler2);
				} while (hyperlinkClickHandler != hyperlinkClickHandler2);
			}
			remove
			{
				HyperlinkEventHandler hyperlinkClickHandler = this.hyperlinkClickHandler;
				HyperlinkEventHandler hyperlinkClickHandler2;
				do
				{
					hyperlinkClickHandler2 = hyperlinkClickHandler;
					HyperlinkEventHandler value2 = (HyperlinkEventHandler)System.Delegate.Remove(hyperlinkClickHandler2, value);
					hyperlinkClickHandler = System.Threading.Interlocked.CompareExchange(ref this.hyperlinkClickHandler, value2, hyperlinkClickHandler2);
				} while (hyperlinkClickHandler != hyperlinkClickHandler2);
			}
		}

		internal void RaiseHyperlinkClick(HyperlinkEventArgs args)
		{
			// Does nothing without subscribers; otherwise handlers receive this manager as sender.
			if (this.hyperlinkClickHandler != null)
			{
				this.hyperlinkClickHandler(this, args);
			}
		}

		public event GetReportParameterEventHandler GetReportParameter
		{
			add
			{
				GetReportParameterEventHandler getReportParameterHandler = this.getReportParameterHandler;
				GetReportParameterEventHandler getReportParameterHandler2;
				do
				{
					getReportParameterHandler2 = getReportParameterHandler;
					GetReportParameterEventHandler value2 = (GetReportParameterEventHandler)System.Delegate.Combine(getReportParameterHandler2, value);
					getReportParameterHandler = System.Threading.Interlocked.CompareExchange(ref this.getReportParameterHandler, value2, getReportParameterHandler2);
				} while (getReportParameterHandler != getReportParameterHandler2);
			}
			remove
			{
				GetReportParameterEventHandler getReportParameterHandler = this.getReportParameterHandler;
				GetReportParameterEventHandler getReportParameterHandler2;
				do
				{
					getReportParameterHandler2 = getReportParameterHandler;
					GetReportParameterEventHandler value2 = (GetReportParameterEventHandler)System.Delegate.Remove(getReportParameterHandler2, value);
					getReportParameterHandler = System.Threading.Interlocked.CompareExchange(ref this.getReportParameterHandler, value2, getReportParameterHandler2);
				} while (getReportParameterHandler != getReportParameterHandler2);
			}
		}

		internal void RaiseGetReportParameter(GetReportParameterEventArgs args)
		{
			// Same pattern as RaiseHyperlinkClick, for GetReportParameter handlers.
			if (this.getReportParameterHandler != null)
			{
				this.getReportParameterHandler(this, args);
			}
		}

		[Browsable(false)]
		[DefaultValue(typeof(ReportScriptBase))]
		public System.Type ReportScriptType
		{
			get { return reportScriptType; }
			// Any Type is accepted; no check against ReportScriptBase happens here.
			set { reportScriptType = value; }
		}

		[DefaultValue(null)]
		[TypeConverter]
		public Form OwnerForm
		{
			get
			{
				return ownerForm;
			}
			set
			{
				ownerForm = value;
			}
		}

		public event ResolveSubReportEventHandler ResolveSubReport
		{
			add
			{
				ResolveSubReportEventHandler resolveSubReportHandler = this.resolveSubReportHandler;
				ResolveSubReportEventHandler resolveSubReportHandler2;
				do
				{
					resolveSubReportHandler2 = resolveSubReportHandler;
					ResolveSubReportEventHandler value2 = (ResolveSubReportEventHandler)System.Delegate.Combine(resolveSubReportHandler2, value);
					resolveSubReportHandler = System.Threading.Interlocked.CompareExchange(ref this.resolveSubReportHandler, value2, resolveSubReportHandler2);
				} while (resolveSubReportHandler != resolveSubReportHandler2);
			}
			remove
			{
				ResolveSubReportEventHandler resolveSubReportHandler = this.resolveSubReportHandler;
				ResolveSubReportEventHandler resolveSubReportHandler2;
				do
				{
					resolveSubReportHandler2 = resolveSubReportHandler;
					ResolveSubReportEventHandler value2 = (ResolveSubReportEventHandler)System.Delegate.Remove(resolveSubReportHandler2, value);
					resolveSubReportHandler = System.Threading.Interlocked.CompareExchange(ref this.resolveSubReportHandler, value2, resolveSubReportHandler2);
				} while (resolveSubReportHandler != resolveSubReportHandler2);
			}
		}

		/// <summary>
		/// Loads the first slot whose ReportName equals name by ordinal string comparison; a null
		/// or empty name, or no match, gives null.
		/// </summary>
		private GarteTo.Reporting.DOM.Document ResolveSubReportTemplate(string name) 
		{
			if (name!=null && name.Length!=0)
				foreach (ReportSlot slot in Reports)
					if (slot.ReportName == name) return slot.LoadReport();
			return null;
		}

		public GarteTo.Reporting.DOM.Document GetSubReportTemplate(string name)
		{
			ResolveSubReportEventArgs e = new ResolveSubReportEventArgs(name);
			// The default is computed before the handlers run, so a handler can inspect it,
			// replace it, or set it to null.
			e.Template = ResolveSubReportTemplate(name);
			if (this.resolveSubReportHandler != null) {
				this.resolveSubReportHandler(this, e);
			}
			return e.Template;
		}
		
		public event GetAvailableTemplateNamesEventHandler GetAvailableTemplateNames
		{
			add
			{
				GetAvailableTemplateNamesEventHandler getAvailableTemplateNamesHandler = this.getAvailableTemplateNamesHandler;
				GetAvailableTemplateNamesEventHandler getAvailableTemplateNamesHandler2;
				do
				{
					getAvailableTemplateNamesHandler2 = getAvailableTemplateNamesHandler;
					GetAvailableTemplateNamesEventHandler value2 = (GetAvailableTemplateNamesEventHandler)System.Delegate.Combine(getAvailableTemplateNamesHandler2, value);
					getAvailableTemplateNamesHandler = System.Threading.Interlocked.CompareExchange(ref this.getAvailableTemplateNamesHandler, value2, getAvailableTemplateNamesHandler2);
				} while (getAvailableTemplateNamesHandler != getAvailableTemplateNamesHandler2);
			}
			remove
			{
				GetAvailableTemplateNamesEventHandler getAvailableTemplateNamesHandler = this.getAvailableTemplateNamesHandler;
				GetAvailableTemplateNamesEventHandler getAvailableTemplateNamesHandler2;
				do
				{
					getAvailableTemplateNamesHandler2 = getAvailableTemplateNamesHandler;
					GetAvailableTemplateNamesEventHandler value2 = (GetAvailableTemplateNamesEventHandler)System.Delegate.Remove(getAvailableTemplateNamesHandler2, value);
					getAvailableTemplateNamesHandler = System.Threading.Interlocked.CompareExchange(ref this.getAvailableTemplateNamesHandler, value2, getAvailableTemplateNamesHandler2);
				} while (getAvailableTemplateNamesHandler != getAvailableTemplateNamesHandler2);
			}
		}

		StringCollection GarteTo.Reporting.Rendering.IResolveSubReport.GetAvailableTemplateNames()
		{
			StringCollection collection = new StringCollection();
			// Includes every slot's name in order, duplicates included; handlers may then edit or
			// replace e.TemplateNames.
			foreach (ReportSlot slot in Reports)
				collection.Add(slot.ReportName);
			GetAvailableTemplateNamesEventArgs e = new GetAvailableTemplateNamesEventArgs(collection);
			if (this.getAvailableTemplateNamesHandler != null) {
				this.getAvailableTemplateNamesHandler(this, e);
			}
			return e.TemplateNames;
		}

		public event ResolveSubReportSourceEventHandler ResolveSubReportSource
		{
			add
			{
				ResolveSubReportSourceEventHandler resolveSubReportSourceHandler = this.resolveSubReportSourceHandler;
				ResolveSubReportSourceEventHandler resolveSubReportSourceHandler2;
				do
				{
					resolveSubReportSourceHandler2 = resolveSubReportSourceHandler;
					ResolveSubReportSourceEventHandler value2 = (ResolveSubReportSourceEventHandler)System.Delegate.Combine(resolveSubReportSourceHandler2, value);
					resolveSubReportSourceHandler = System.Threading.Interlocked.CompareExchange(ref this.resolveSubReportSourceHandler, value2, resolveSubReportSourceHandler2);
				} while (resolveSubReportSourceHandler != resolveSubReportSourceHandler2);
			}
			remove
			{
				ResolveSubReportSourceEventHandler resolveSubReportSourceHandler = this.resolveSubReportSourceHandler;
				ResolveSubReportSourceEventHandler resolveSubReportSourceHandler2;
				do
				{
					resolveSubReportSourceHandler2 = resolveSubReportSourceHandler;
					ResolveSubReportSourceEventHandler value2 = (ResolveSubReportSourceEventHandler)System.Delegate.Remove(resolveSubReportSourceHandler2, value);
					resolveSubReportSourceHandler = System.Threading.Interlocked.CompareExchange(ref this.resolveSubReportSourceHandler, value2, resolveSubReportSourceHandler2);
				} while (resolveSubReportSourceHandler != resolveSubReportSourceHandler2);
			}
		}

		/// <summary>
		/// Same match as ResolveSubReportTemplate, but it returns the slot itself as an
		/// IReportSource without loading it.
		/// </summary>
		private IReportSource GetSubReportSource(string name)
		{
			if (name !=null && name.Length!=0)
				foreach (ReportSlot slot in Reports)
					if (slot.ReportName == name) return slot;
			return null;
		}

		IReportSource GarteTo.Reporting.Rendering.IResolveSubReport.GetSubReportSource(string name)
		{
			ResolveSubReportSourceEventArgs e = new ResolveSubReportSourceEventArgs(name);
			// The default slot is set before handlers, which may replace it.
			e.ReportSource = GetSubReportSource(name);
			if (resolveSubReportSourceHandler != null) {
				resolveSubReportSourceHandler(this, e);
			}
			return e.ReportSource;
		}


		// cloning
		static bool isCloneDataSource = true;
		/// <summary>
		/// Static, so the setting applies to every ReportManager at once; it defaults to true.
		/// </summary>
		static public bool IsCloneDataSource
		{
			get
			{
				return isCloneDataSource;
			}
			set
			{
				isCloneDataSource = value;
			}
		}

		internal ObjectPointerCollection GetCloneDataSource()
		{
			if (IsCloneDataSource && DataSources != null)
			{
				// Clone re-adds each name with the object it maps to. Membership changes to the
				// copy leave DataSources untouched, but the data objects themselves are shared.
				return DataSources.Clone();
			}
			else
			{
				// When cloning is off or DataSources is null, callers get the shared collection
				// itself, possibly null.
				return DataSources;
			}
		}
	}
#endregion


}
