namespace GarteTo.Reporting.Components {
	using System;
	using System.IO;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing.Design;
	using GarteTo.Reporting.DOM;
	using GarteTo.Framework.Drawing.Design;
	using GarteTo.Framework.Serialization;
	using GarteTo.Reporting.Components.Design;

	/// <summary>
	/// Represents a file reporting slot component. 
	/// </summary>
	public class FileReportSlot : ReportSlot {

		private string filePath = "";

		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}

		private System.ComponentModel.Container components;

		/// <summary>
		/// Конструктор файлового слота отчетов.
		/// </summary>
		public FileReportSlot(IContainer container) {
			///
			/// Требуется для поддержки конструктора компонентов Windows.Forms
			///
			container.Add(this);
			// Adding the slot to the container means the container disposes it along with its
			// other components.
			InitializeComponent();
		}

		/// <summary>
		/// FileReportSlot
		/// </summary>
		public FileReportSlot() {
			InitializeComponent();
		}

		/// <summary>
		/// Освободить все используемые ресурсы.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Получает или задает имя файла с отчетом.
		/// </summary>
		[
		Editor(typeof(GarteTo.Reporting.Components.Design.FileReportSlotFileNameEditor), typeof(System.Drawing.Design.UITypeEditor))
		]
		public string FilePath {
			get {
				return filePath;
			}
			set {
				filePath = value;
			}
		}
		/// <summary>
		/// Загружает отчет.
		/// </summary>
		/// <returns>Возвращает загруженный отчет.</returns>
		public override Document LoadReport() {			
			// A missing file, or an empty or null path, returns null instead of throwing.
			if (File.Exists(FilePath)) {				
				// The cast throws if the file holds something other than a Document.
				Document document = (Document)XSerializationManager.Read(FilePath);
				return document;
			}
			return null;
		}
		/// <summary>
		/// Сохраняет отчет
		/// </summary>
		/// <param name="document">Сохраняемый отчет.</param>
		public override void SaveReport(Document document) {
			// Every save gets a fresh DocumentGuid, so two saves of one document never share it.
			// The Guid is changed even if the write then fails.
			document.DocumentGuid = Guid.NewGuid();
			XSerializationManager.Write(document, FilePath);
		}

		/// <summary>
		/// Поддерживает методы записи и чтения.
		/// </summary>
		public override bool SupportsSaving {
			get {
				return true;
			}
		}
	}
}
