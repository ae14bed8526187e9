/*
 * Base component for reports that holds the current Document, leaves preparing and rendering to
 * subclasses, and saves or loads the Document as files or streams through XSerializationManager.
 * The static constructor initializes the framework and DOM assemblies before any report exists.
 * RenderDocument without arguments passes a null render site to the abstract overload. Subclasses
 * raise RenderCompleted and HyperlinkClick through the On methods.
 */
using System;
using System.IO;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Rendering;
using GarteTo.Framework.Serialization;

namespace GarteTo.Reporting.Components
{
	public abstract class ReportBase : System.ComponentModel.Component
	{
		/// <summary>
		/// Runs once, before the first instance or static member is used, so both assemblies are
		/// initialized before any report code touches them.
		/// </summary>
		static ReportBase()
		{
			// инициализация сборки
			GarteTo.Framework.Initializator.InitializeAssembly(typeof(GarteTo.Framework.Initializator).Assembly);
			GarteTo.Framework.Initializator.InitializeAssembly(typeof(GarteTo.Reporting.DOM.ReportControl).Assembly);
		}

		/// <summary>
		/// Adding to the container ties this component's disposal to it; a null container makes Add
		/// throw before InitializeComponent runs.
		/// </summary>
		public ReportBase(System.ComponentModel.IContainer container)
		{
			container.Add(this);

			this.InitializeComponent();
		}

		public ReportBase()
		{
			this.InitializeComponent();
		}

		private System.ComponentModel.Container components;
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// Backing field shared by Document, SaveDocument, which writes it, and LoadDocument, which
		/// replaces it.
		/// </summary>
		private Document document;
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DefaultValue(null)]
		public virtual Document Document
		{
			get
			{
				return this.document;
			}

			set
			{
				this.document = value;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), 
		 System.ComponentModel.Editor(typeof(GarteTo.Reporting.Components.Design.AboutEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string About
		{
			get { return GarteTo.Reporting.Components.Design.AboutForm.Copyright; }
		}

		#region RenderCompleted event
		/// <summary>
		/// Occurs when rendering completed.
		/// </summary>
		public event System.EventHandler RenderCompleted;
		/// <summary>
		/// Raises the RenderCompleted event.
		/// </summary>
		protected void OnRenderCompleted()
		{
			if (this.RenderCompleted != null)
				this.RenderCompleted(this, EventArgs.Empty);
		}
		#endregion

		#region HyperlinkClick event
		/// <summary>
		/// Occurs when the user clicks mouse button on the hyperlink.
		/// </summary>
		public event HyperlinkEventHandler HyperlinkClick;
		/// <summary>
		/// Raises the HyperlinkClick event.
		/// </summary>
		/// <param name="e">A HyperlinkEventArgs that contains the event data.</param>
		public void OnHyperlinkClick(HyperlinkEventArgs e)
		{
			if (this.HyperlinkClick != null)
				this.HyperlinkClick(this, e);
		}
		#endregion
		
		public abstract bool IsPrepared { get; }
		public abstract void Prepare();
		public abstract void Prepare(IRenderSite renderSite);
		public abstract Document RenderDocument(IRenderSite renderSite);
		/// <summary>
		/// FileMode.Create creates the file or overwrites an existing one.
		/// </summary>
		public void SaveDocument(string filename)
		{
			FileStream fs = new FileStream(filename, FileMode.Create);
			SaveDocument(fs);
			fs.Close();
		}
		public void SaveDocument(Stream stream)
		{
			XSerializationManager.Write(this.document, stream);
		}
		public void LoadDocument(string filename)
		{
			// Opens read-only, and FileMode.Open requires the file to already exist.
			FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
			LoadDocument(fs);
			fs.Close();
		}
		public void LoadDocument(Stream stream)
		{
			// The cast throws InvalidCastException if the stream deserializes to anything other
			// than a Document.
			this.document = (Document)XSerializationManager.Read(stream);
		}
		public Document RenderDocument()
		{
			return this.RenderDocument(null);
		}
	}
}
