using System;
using System.Collections;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Components
{
	/// <summary>
	/// Something that renders a report and holds the rendered document (a report slot or
	/// generator); viewers, print documents and render sites work through it.
	/// </summary>
	public interface IReportSource
	{
		Document Document { get; set; }
		event EventHandler RenderCompleted;
		event EventHandler<RenderingErrorEventArgs> RenderingError;
		void OnRenderCompleted();
		void OnGetReportParameter(GetReportParameterEventArgs args);
		void OnHyperlinkClick(HyperlinkEventArgs args);
		void Prepare();
		void Prepare(GarteTo.Reporting.Rendering.IRenderSite renderSite);
	}

	public delegate void GetReportParameterEventHandler(object sender, GetReportParameterEventArgs e);
	public delegate void ResolveSubReportEventHandler(object sender, ResolveSubReportEventArgs e);
	public delegate void ResolveSubReportSourceEventHandler(object sender, ResolveSubReportSourceEventArgs e);
	public delegate void GetAvailableTemplateNamesEventHandler(object sender, GetAvailableTemplateNamesEventArgs e);
	public delegate void HyperlinkEventHandler(object sender, HyperlinkEventArgs e);
	public delegate void ResolveDataSourceEventHandler(object sender, ResolveDataSourceEventArgs e);

	/// <summary>
	/// A data source asked for by name; a handler may replace DataSource.
	/// </summary>
	public class ResolveDataSourceEventArgs : EventArgs
	{
		private string name;
		private object dataSource;

		public ResolveDataSourceEventArgs(string name, object dataSource)
		{
			this.name = name;
			this.dataSource = dataSource;
		}

		public string Name
		{
			get { return name; }
		}

		public object DataSource
		{
			get { return dataSource; }
			set { dataSource = value; }
		}
	}

	/// <summary>
	/// The report slots of a report manager; a slot added here belongs to the manager.
	/// </summary>
	public class ReportSlotCollection : CollectionBase
	{
		private ReportManager manager;

		public ReportSlotCollection()
		{
		}

		public ReportSlotCollection(ReportManager manager)
		{
			this.manager = manager;
		}

		public ReportSlot this[int index]
		{
			get { return (ReportSlot)List[index]; }
		}

		public ReportSlot this[string name]
		{
			get
			{
				foreach (ReportSlot slot in List)
				{
					if (slot.ReportName == name)
						return slot;
				}
				return null;
			}
		}

		public int Add(ReportSlot slot)
		{
			return List.Add(slot);
		}

		public void AddRange(ReportSlot[] slots)
		{
			foreach (ReportSlot slot in slots)
				Add(slot);
		}

		public void Remove(ReportSlot slot)
		{
			List.Remove(slot);
		}

		public bool Contains(ReportSlot slot)
		{
			return List.Contains(slot);
		}

		public int IndexOf(ReportSlot slot)
		{
			return List.IndexOf(slot);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			((ReportSlot)value).manager = manager;
			base.OnInsertComplete(index, value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			if (((ReportSlot)value).manager == manager)
				((ReportSlot)value).manager = null;
			base.OnRemoveComplete(index, value);
		}
	}
}
