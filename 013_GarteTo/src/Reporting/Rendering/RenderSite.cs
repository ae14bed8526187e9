using System;
using System.Collections;
using System.CodeDom;
using System.Collections.Specialized;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.Data;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Rendering
{
	/// <summary>
	/// The place a rendering runs in: it shows progress and errors and is told when the document
	/// is complete.
	/// </summary>
	public interface IRenderSite
	{
		event EventHandler CancelRender;
		void ProgressStart();
		void ProgressEnd();
		void ShowProgress(string state, string subState);
		void ShowError(Exception e);
		void HandleException(Exception e);
		bool HandleRenderingException(Exception e);
		void NotifyCancelRendering();
		void DocumentCompleted(Document document);
	}

	/// <summary>
	/// Finds the templates of sub-reports by name.
	/// </summary>
	public interface IResolveSubReport
	{
		Document GetSubReportTemplate(string templateName);
		StringCollection GetAvailableTemplateNames();
		IReportSource GetSubReportSource(string name);
	}

	/// <summary>
	/// Lets the host replace a data source when the report asks for it by name.
	/// </summary>
	public interface IResolveDataSource
	{
		object ResolveDataSource(ResolveDataSourceEventArgs e);
	}

	/// <summary>
	/// What happens to an error raised while a report renders.
	/// </summary>
	public enum ExceptionMode
	{
		Ignore,
		Warning,
		Fail
	}

	/// <summary>
	/// The user's answer in the exception dialog.
	/// </summary>
	public enum ExceptionQueryResult
	{
		Ignore,
		IgnoreAll,
		Abort
	}

	/// <summary>
	/// A remembered position of the render engine (page, height and place in the page grid).
	/// </summary>
	public class Bookmark
	{
		private Page page;
		private int pageNumber;
		private double usedHeight;
		private int pageIndex;
		private int crossIndex;

		public Bookmark(Page page, int pageNumber, double usedHeight, int pageIndex, int crossIndex)
		{
			this.page = page;
			this.pageNumber = pageNumber;
			this.usedHeight = usedHeight;
			this.pageIndex = pageIndex;
			this.crossIndex = crossIndex;
		}

		public Page Page { get { return page; } }
		public int PageNumber { get { return pageNumber; } }
		public double UsedHeight { get { return usedHeight; } }
		public int PageIndex { get { return pageIndex; } }
		public int CrossIndex { get { return crossIndex; } }
	}

	/// <summary>
	/// The data sources the engine sees: the objects handed to it, each offered to the host's
	/// resolver before use.
	/// </summary>
	internal class DataSourceResolver : IDataSourceManager
	{
		private IDataSourceManager objects;
		private IResolveDataSource resolver;

		public DataSourceResolver(IDataSourceManager objects, IResolveDataSource resolver)
		{
			this.objects = objects;
			this.resolver = resolver;
		}

		public object GetDataSource(string name)
		{
			object result = objects != null ? objects.GetDataSource(name) : null;
			if (resolver != null)
				result = resolver.ResolveDataSource(new ResolveDataSourceEventArgs(name, result));
			return result;
		}

		public string[] GetKnownDataSourceNames()
		{
			return objects != null ? objects.GetKnownDataSourceNames() : new string[0];
		}

		public object[] GetDataSources()
		{
			return objects != null ? objects.GetDataSources() : new object[0];
		}
	}

	/// <summary>
	/// A script handler of one control event: the generator turns it into a method bound to the
	/// event.
	/// </summary>
	public class ScriptInfo
	{
		private ReportComponent control;
		private Type eventArgType;
		private Type eventDelegateType;
		private string eventName;
		private string scriptText;
		private ReportDataBindingCollection bindings;
		private CodeStatementCollection statements;

		public ReportComponent Control { get { return control; } set { control = value; } }
		public Type EventArgType { get { return eventArgType; } set { eventArgType = value; } }
		public Type EventDelegateType { get { return eventDelegateType; } set { eventDelegateType = value; } }
		public string EventName { get { return eventName; } set { eventName = value; } }
		public string ScriptText { get { return scriptText; } set { scriptText = value; } }
		public ReportDataBindingCollection Bindings { get { return bindings; } set { bindings = value; } }
		public CodeStatementCollection Statements { get { return statements; } set { statements = value; } }
	}

	public class ScriptInfoCollection : CollectionBase
	{
		public int Add(ScriptInfo info)
		{
			return List.Add(info);
		}

		public ScriptInfo this[int index]
		{
			get { return (ScriptInfo)List[index]; }
		}
	}
}
