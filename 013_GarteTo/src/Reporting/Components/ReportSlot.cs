using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting.Components.Design;
#if REPORT_DESIGNER
using GarteTo.Reporting.Designer.RibbonUI;
#endif
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Rendering;

namespace GarteTo.Reporting.Components
{
	/// <summary>
	/// Kept out of the toolbox and design surface; the class is abstract, so only derived slots are
	/// ever created.
	/// </summary>
	[ToolboxItem(false), DesignTimeVisible(false)]
	public abstract class ReportSlot : Component, IReportSource
	{
		private string reportName = string.Empty;
		private ExceptionMode exceptionMode = ExceptionMode.Warning;
		private Document document;

		#region Abstract

		/// <summary>
		/// Загружает шаблон отчета.
		/// </summary>
		public abstract Document LoadReport();

		/// <summary>
		/// Сохраняет шаблон отчета.
		/// </summary>
		/// <param name="document">Шаблон отчета.</param>
		public abstract void SaveReport(Document document);
		
		/// <summary>
		/// Возвращает значение, указывающее, поддерживает ли слот
		/// возможность сохранения шаблона.
		/// </summary>
		/// <value>
		/// True, если слот поддерживает возможность сохранения шаблона, иначе false.
		/// </value>
		[Browsable(false)]
		public abstract bool SupportsSaving { get; }

		#endregion

		#region Public

		/// <summary>
		/// Возвращает или устанавливает экземпляр объекта StyleSheet, который используется
		/// при рендеринге шаблона отчета.
		/// </summary>
		/// <value>
		/// Экземпляр объекта StyleSheet, который используется при рендеринге 
		/// шаблона отчета.
		/// </value>
		/// <remarks>
		/// Свойства StyleSheet нужно использовать, если стиль для редактируемого отчета
		/// определяется его владельцем. Например, это может быть окно с возможностью
		/// изменения стиля при помощи палитры с различными стилями. При этом, внутри самого
		/// отчета могут быть ссылки на конкретные стили.
		/// При присвоении свойству StyleSheet нового значения, он назначается
		/// текущему документу.
		/// </remarks>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public StyleSheet StyleSheet
		{
			get
			{
				return this.styleSheet;
			}
			set
			{
				// The comparison is by reference, so assigning the same instance again does not
				// reapply it. Assigning null leaves the style already on Document in place,
				// because TryChangeStyleSheet skips a null StyleSheet.
				if (this.styleSheet != value)
				{
					this.styleSheet = value;
					this.TryChangeStyleSheet();
				}
			}
		}
		private StyleSheet styleSheet = null;

		/// <summary>
		/// Возвращает или устанавливает имя отчета.
		/// </summary>
		/// <value>Строка с именем отчета. По умолчанию - пустая строка.</value>
		public string ReportName
		{
			get
			{
				return this.reportName;
			}
			set
			{
				this.reportName = value;
			}
		}

		/// <summary>
		/// Возвращает менеджер репортов.
		/// </summary>
		/// <value>Экземпляр класса ReportManager.</value>
		[Browsable(false)]
		public ReportManager Manager
		{
			get 
			{
				return this.manager;
			}
		}
		/// <summary>
		/// Set only from inside the assembly; Manager has no setter.
		/// </summary>
		internal ReportManager manager = null;

		/// <summary>
		/// Указывает как формируется отчет в случае возникновения ошибок.
		/// </summary>
		/// <value>
		/// <para>Значения перечислимого типа ExceptionMode.</para>
		/// <para>По умолчанию - ExceptionMode.Warning</para>
		/// </value>
		[DefaultValue(ExceptionMode.Warning)]
		public ExceptionMode ExceptionMode
		{
			get
			{
				return this.exceptionMode;
			}
			set
			{
				this.exceptionMode = value;
			}
		}

		/// <summary>
		/// Открывает главное окно для редактирования шаблона отчета.
		/// </summary>
		public void DesignTemplate()
		{
#if REPORT_DESIGNER
			using (RibbonDesignerForm designerForm = new RibbonDesignerForm())
			{
				designerForm.WindowState = System.Windows.Forms.FormWindowState.Maximized;

				#region ReportManager

				// Without a manager, these designer properties are left untouched.
				if (this.Manager != null)
				{
					designerForm.Designer.DataSourceManager = this.Manager.GetCloneDataSource();
					designerForm.Designer.SubReportsResolver = this.Manager;
					designerForm.Designer.DataSourceResolver = this.Manager;
				}

				Document doc = null;

				// An ArgumentException from LoadReport is swallowed, and the designer opens with
				// no document attached. Other exceptions propagate to the caller.
				try
				{
					doc = this.LoadReport();
				}
				catch (ArgumentException)
				{
				}

				if (doc != null)
				{
					designerForm.Designer.AttachDocument(this, doc);
				}
				
				#endregion

				// The dialog is modal, so this call returns only after the designer closes. The
				// using block then disposes the form.
				designerForm.ShowDialog();
			}
#endif
		}

		#endregion

		#region Protected

		private RenderEngine GetRenderEngine(IRenderSite renderSite)
		{
			// Manager serves as both resolvers and may be null here.
			RenderEngine engine = new RenderEngine(renderSite, this.Manager, this.Manager);
			if (this.Manager != null)
			{
				engine.Objects = this.Manager.GetCloneDataSource();
				engine.reportScriptBaseType = this.Manager.ReportScriptType;
			}
			else 
			{
				// Without a manager, the engine gets an empty collection rather than null.
				engine.Objects = new ObjectPointerCollection();
			}
			// Parameter requests from the engine go through OnGetReportParameter, which reaches
			// both the manager and the slot's subscribers.
			engine.GetReportParameter += new GetReportParameterEventHandler(this.engine_GetReportParameter);
			return engine;
		}

		private Document GetTemplate()
		{
			return this.LoadReport();
		}

		/// <summary>
		/// Формирует отчет в асинхронном режиме.
		/// </summary>
		public void Prepare()
		{
			// ExceptionMode is copied now, so a later change does not affect a render already
			// started.
			ReportSlotRenderSite renderSite = new ReportSlotRenderSite(this);
			renderSite.ExceptionMode = this.exceptionMode;
			this.Prepare(renderSite);
		}

		/// <summary>
		/// Формирует отчет в асинхронном режиме.
		/// </summary>
		/// <param name="renderSite">
		/// Класс для обработки событий рендеринга отчета в прикладном потоке.
		/// </param>
		public void Prepare(IRenderSite renderSite)
		{
			Document template = GetTemplate();
			// When there is no template, nothing is started and renderSite never receives a
			// completion notice.
			if (template != null)
			{
				if (template.IsTemplate)
				{
					this.GetRenderEngine(renderSite).StartRender(template);
				}
				else 
				{
					// A document that is already rendered skips the engine and is reported as
					// completed at once.
					renderSite.DocumentCompleted(template);
				}
			}
		}

		/// <summary>
		/// Формирует отчет в синхронном режиме.
		/// </summary>
		public Document RenderDocument()
		{
			EmptyRenderSite emptyRenderSite = new EmptyRenderSite(this);
			emptyRenderSite.ExceptionMode = this.ExceptionMode;
			return this.RenderDocument(emptyRenderSite);
		}

		/// <summary>
		/// Формирует отчет в синхронном режиме.
		/// </summary>
		/// <param name="renderSite">
		/// Класс для обработки событий рендеринга отчета в прикладном потоке.
		/// </param>
		public Document RenderDocument(IRenderSite renderSite)
		{
			Document template = this.GetTemplate();
			
			#region Generate new DocumentGuid

			if (template != null)
			{
				// A template with an empty DocumentGuid gets a new one before rendering. Prepare
				// does not do this step.
				Guid guid = Guid.Empty;
				if (guid.Equals(template.DocumentGuid))
				{
					template.DocumentGuid = Guid.NewGuid();
				}
			}

			#endregion

			if (template != null)
			{
				if (template.IsTemplate)
				{
					return this.GetRenderEngine(renderSite).RenderDocument(template);
				}
				else
				{
					return template;
				}
			}

			// Null means LoadReport yielded no template.
			return null;
		}

		/// <summary>
		/// Событие. Возникает, когда закончилось формирование отчета.
		/// </summary>
		public event EventHandler RenderCompleted;


		void IReportSource.OnRenderCompleted()
		{
			this.OnRenderCompleted();
		}
		
		internal void OnRenderCompleted()
		{
			// The style is reapplied after every render, so Document carries the slot's StyleSheet
			// again.
			this.TryChangeStyleSheet();

			if (this.RenderCompleted != null)
			{
				// When called from another thread, the handlers run on the owner form's thread,
				// and Invoke blocks until they finish. With no manager or no form, they run on the
				// calling thread.
				if (this.manager != null && this.manager.OwnerForm != null && this.manager.OwnerForm.InvokeRequired)
				{
					this.manager.OwnerForm.Invoke(new System.Windows.Forms.MethodInvoker(this.RunRenderCompleted));
				}
				else
				{
					this.RunRenderCompleted();
				}
			}
		}

		private void TryChangeStyleSheet()
		{
			if (this.Document != null && this.StyleSheet != null)
			{
				this.Document.StyleSheet = styleSheet;
			}
		}

		private void RunRenderCompleted()
		{
			RenderCompleted(this, new EventArgs());
		}

		/// <summary>
		/// Событие. Возникает при щелчке мыши по гиперссылке.
		/// </summary>
		public event HyperlinkEventHandler HyperlinkClick;

		/// <summary>
		/// Вызывает событие HyperlinkClick.
		/// </summary>
		/// <param name="args">Параметры события.</param>
		public void OnHyperlinkClick(HyperlinkEventArgs args)
		{
			// The slot's own subscribers run before the manager is notified.
			if (this.HyperlinkClick != null)
			{
				this.HyperlinkClick(this, args);
			}
			if (this.manager != null)
			{
				this.manager.RaiseHyperlinkClick(args);
			}
		}

		#endregion

		#region Document

		/// <summary>
		/// Возвращает или устанавливает шаблон отчета. Свойство не сохраняется во время сериализации.
		/// </summary>
		/// <value>Шаблон отчета.</value>
		[TypeConverter(typeof(ReportSlotDocumentTypeConverter))]
		[MergableProperty(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Editor(typeof(ReportSlotEditor), typeof(UITypeEditor))]
		public Document Document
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

		#endregion
		
		#region GetReportParameter

		/// <summary>
		/// Событие. Возникает при необходимости получить значение параметра (запроса) из вне.
		/// </summary>
		public event GetReportParameterEventHandler GetReportParameter;

		/// <summary>
		/// Вызывает событие GetReportParameter.
		/// </summary>
		/// <param name="args">Параметры события.</param>
		public virtual void OnGetReportParameter(GetReportParameterEventArgs args)
		{
			// The order here is the reverse of OnHyperlinkClick: manager handlers run first, so
			// the slot's subscribers see what was already placed in args.
			if (this.manager != null)
			{
				this.manager.RaiseGetReportParameter(args);
			}
			if (this.GetReportParameter != null)
			{
				this.GetReportParameter(this, args);
			}
		}

		private void engine_GetReportParameter(object sender, GetReportParameterEventArgs e)
		{
			this.OnGetReportParameter(e);
		}

		#endregion

		#region RenderCanceled

		public event EventHandler RenderCanceled = null;

		public virtual void OnRenderCanceled(EventArgs e)
		{
			// The delegate is copied to a local, so an unsubscribe between the check and the call
			// cannot leave a null delegate to invoke.
			EventHandler renderCanceledEvent = this.RenderCanceled;
			if (renderCanceledEvent != null)
				renderCanceledEvent(this, e);
		}

		#endregion

		#region OnRenderingError

		public event EventHandler<RenderingErrorEventArgs> RenderingError;

		public virtual void OnRenderingError(RenderingErrorEventArgs e)
		{
			EventHandler<RenderingErrorEventArgs> renderingErrorEvent = this.RenderingError;
			if (renderingErrorEvent != null)
				renderingErrorEvent(this, e);
		}

		#endregion

		protected ReportSlot()
		{
		}
	}


	/// <summary>
	/// Слот отчета, хранящий шаблон отчета в строке.
	/// </summary>
	public class InlineReportSlot : ReportSlot
	{
		/// <summary>
		/// Инициализирует экземпляр слота отчета, который будет сохранять шаблоны в строку.
		/// </summary>
		public InlineReportSlot(IContainer container)
		{
			// Adding the slot to the container ties its disposal to the container's.
			container.Add(this);

			InitializeComponent();
		}

		/// <summary>
		/// Инициализирует экземпляр слота отчета, который будет сохранять шаблоны в строку.
		/// </summary>
		public InlineReportSlot()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private string documentStream = string.Empty;
		private System.ComponentModel.Container components = null;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#region Abstract

		/// <summary>
		/// Возвращает или устанавливает строку, содержащуюю шаблон отчета.
		/// </summary>
		/// <value>Строка, содержащаяя шаблон отчета.</value>
		[Browsable(false)]
		public string DocumentStream
		{
			get
			{
				return this.documentStream;
			}
			set
			{
				this.documentStream = value;
			}
		}

		/// <summary>
		/// Загружает шаблон отчета.
		/// </summary>
		public override Document LoadReport()
		{
			// Null or empty text means there is no template; callers get null instead of a parse
			// error.
			if (this.documentStream == null || this.documentStream.Length == 0)
			{
				return null;
			}

			// The text is parsed on every call, and the result is not cached.
			using (System.IO.StringReader reader = new System.IO.StringReader(this.documentStream))
			{
                return (Document)XSerializationManager.Read(reader);
			}
		}

		/// <summary>
		/// Сохраняет шаблон отчета.
		/// </summary>
		public override void SaveReport(Document document)
		{
			// Every save changes the caller's document: it gets a new DocumentGuid before it is
			// written.
			document.DocumentGuid = Guid.NewGuid();
            using (System.IO.StringWriter writer = new System.IO.StringWriter())
			{
				XSerializationManager.Write(document, writer);
				this.documentStream = writer.GetStringBuilder().ToString();
			}
		}

		/// <summary>
		/// Возвращает значение, указывающее, что класс поддерживает 
		/// режим сохранения шаблонов отчетов.
		/// </summary>
		/// <value>
		/// Всегда возвращает true.
		/// </value>
		public override bool SupportsSaving
		{
			get
			{
				return true;
			}
		}

		#endregion
	}
}
