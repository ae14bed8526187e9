using System;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.CommandModel;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.Data;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Designer
{
	/// <summary>
	/// What a control's property designer may ask of the report designer hosting it: the
	/// document and page being edited, the data sources, and the undo stack for its changes.
	/// </summary>
	public interface IReportDesignerService : IServiceProvider, IMeasureUnitService
	{
		Document Document { get; }
		Page CurrentPage { get; }
		ReportControl ReportControl { get; }
		IReportSource ReportSource { get; }
		IDataSourceManager DataSourceManager { get; set; }
		void AddCommand(Command command);
		void ObjectPropertyChanged(object component, string name, object oldValue, object newValue);
		void ObjectBindingChanged(object component, string name, string oldValue, string newValue);
	}
}
