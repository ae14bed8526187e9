namespace GarteTo.Reporting.Components {
	using System;
	using System.ComponentModel;
	using System.IO;
	using System.Net;
	using GarteTo.Reporting.DOM;
	using GarteTo.Framework.Serialization;

	/// <summary>
	/// A report slot whose template is read from a URL (http, https, ftp or file). It cannot save.
	/// </summary>
	public class UrlReportSlot : ReportSlot {
		private string url = "";

		public UrlReportSlot() {
		}

		public UrlReportSlot(IContainer container) {
			container.Add(this);
		}

		[DefaultValue("")]
		public string Url {
			get {
				return url;
			}
			set {
				url = value;
			}
		}

		public override Document LoadReport() {
			// An empty URL gives no template, like a missing file for a file slot.
			if (string.IsNullOrEmpty(Url))
				return null;
			WebRequest request = WebRequest.Create(Url);
			using (WebResponse response = request.GetResponse())
			using (Stream stream = response.GetResponseStream())
			using (MemoryStream buffer = new MemoryStream()) {
				stream.CopyTo(buffer);
				buffer.Position = 0;
				return (Document)XSerializationManager.Read(buffer);
			}
		}

		public override void SaveReport(Document document) {
			throw new NotSupportedException();
		}

		public override bool SupportsSaving {
			get {
				return false;
			}
		}
	}
}
