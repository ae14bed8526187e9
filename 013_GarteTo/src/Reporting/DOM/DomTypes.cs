using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting.Rendering;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// The language the scripts and expressions of a template are written in.
	/// </summary>
	public enum ScriptLanguage
	{
		VisualBasicNET,
		CSharp,
		Custom
	}

	/// <summary>
	/// What happens when the pages of a double-pass render differ in length between the passes.
	/// </summary>
	public enum InvalidRenderLength
	{
		Ignore,
		ThrowException
	}

	public enum AggregateDataType
	{
		Integer,
		Double,
		Decimal
	}

	/// <summary>
	/// A control holding child controls.
	/// </summary>
	public interface IContainerControl
	{
		ReportControlCollection Controls { get; }
		ReportComponent Parent { get; }
		bool IsValidChild(ReportControl c);
	}

	/// <summary>
	/// A band in the data flow: bands are rendered by SortPriority, then from top to bottom.
	/// </summary>
	public interface IRegularBand
	{
		int SortPriority { get; }
		bool ProcessAggregatesAfter { get; }
		void Render();
	}

	/// <summary>
	/// A band iterating over data: DataItem is its current record.
	/// </summary>
	public interface IDataBand
	{
		object DataItem { get; }
	}

	/// <summary>
	/// A produced control that can be split at a height, the rest going to the next page.
	/// </summary>
	public interface IBreakable
	{
		ReportControl Break(double maxHeight, RenderEngine engine);
	}

	/// <summary>
	/// The child controls of a container; a control added here gets the container as its parent.
	/// </summary>
	[Serializable]
	public class ReportControlCollection : CollectionBase
	{
		private ReportComponent owner;

		public ReportControlCollection()
		{
		}

		public ReportControlCollection(ReportComponent owner)
		{
			this.owner = owner;
		}

		public ReportControl this[int index]
		{
			get { return (ReportControl)List[index]; }
		}

		public ReportControl this[string name]
		{
			get
			{
				foreach (ReportControl control in List)
				{
					if (control.Name == name)
						return control;
				}
				return null;
			}
		}

		public int Add(ReportControl control)
		{
			return List.Add(control);
		}

		public void AddRange(ReportControl[] controls)
		{
			foreach (ReportControl control in controls)
				Add(control);
		}

		public void Insert(int index, ReportControl control)
		{
			List.Insert(index, control);
		}

		public void Remove(ReportControl control)
		{
			List.Remove(control);
		}

		public bool Contains(ReportControl control)
		{
			return List.Contains(control);
		}

		public int IndexOf(ReportControl control)
		{
			return List.IndexOf(control);
		}

		public void SetChildIndex(ReportControl control, int index)
		{
			List.Remove(control);
			List.Insert(Math.Min(index, List.Count), control);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			if (owner != null)
				((ReportControl)value).Parent = owner;
			base.OnInsertComplete(index, value);
		}
	}

	/// <summary>
	/// Binds a property of a control to an expression evaluated by the report script.
	/// </summary>
	[Serializable]
	public class ReportDataBinding : ICloneable
	{
		private string propertyName = string.Empty;
		private string expression = string.Empty;

		public ReportDataBinding()
		{
		}

		public ReportDataBinding(string propertyName, string expression)
		{
			this.propertyName = propertyName;
			this.expression = expression;
		}

		[XSerializable]
		[DefaultValue("")]
		public string PropertyName
		{
			get { return propertyName; }
			set { propertyName = value; }
		}

		[XSerializable]
		[DefaultValue("")]
		public string Expression
		{
			get { return expression; }
			set { expression = value; }
		}

		public object Clone()
		{
			return new ReportDataBinding(propertyName, expression);
		}

		public override string ToString()
		{
			return propertyName + " = " + expression;
		}
	}

	[Serializable]
	public class AggregateGroupCollection : CollectionBase
	{
		public AggregateGroup this[int index]
		{
			get { return (AggregateGroup)List[index]; }
		}

		public AggregateGroup Add(AggregateGroup value)
		{
			List.Add(value);
			return value;
		}

		public void Remove(AggregateGroup value)
		{
			List.Remove(value);
		}
	}

	[Serializable]
	public class DataBandTotalCollection : CollectionBase
	{
		public DataBandTotal this[int index]
		{
			get { return (DataBandTotal)List[index]; }
		}

		public DataBandTotal this[string name]
		{
			get
			{
				foreach (DataBandTotal total in List)
				{
					if (total.Name == name)
						return total;
				}
				return null;
			}
		}

		public DataBandTotal Add(DataBandTotal value)
		{
			List.Add(value);
			return value;
		}

		public void AddRange(DataBandTotal[] values)
		{
			foreach (DataBandTotal value in values)
				Add(value);
		}

		public void Remove(DataBandTotal value)
		{
			List.Remove(value);
		}

		public int IndexOf(DataBandTotal value)
		{
			return List.IndexOf(value);
		}
	}

	/// <summary>
	/// The parameters of a document, found by name.
	/// </summary>
	[Serializable]
	public class ParameterCollection : CollectionBase
	{
		public Parameter this[int index]
		{
			get { return (Parameter)List[index]; }
		}

		public Parameter this[string name]
		{
			get
			{
				foreach (Parameter parameter in List)
				{
					if (parameter.Name == name)
						return parameter;
				}
				return null;
			}
		}

		public Parameter Add(Parameter value)
		{
			List.Add(value);
			return value;
		}

		public Parameter Add(string name, object value)
		{
			Parameter parameter = new Parameter();
			parameter.Name = name;
			parameter.Value = value;
			return Add(parameter);
		}

		public void AddRange(Parameter[] values)
		{
			foreach (Parameter value in values)
				Add(value);
		}

		public void Remove(Parameter value)
		{
			List.Remove(value);
		}

		public bool Contains(Parameter value)
		{
			return List.Contains(value);
		}

		public int IndexOf(Parameter value)
		{
			return List.IndexOf(value);
		}
	}

	public delegate void CalculateSubReportParameterEventHandler(object sender, CalculateSubReportParameterEventArgs e);

	/// <summary>
	/// An error raised by a report control while the report renders.
	/// </summary>
	public class ReportControlException : ApplicationException
	{
		private ReportControl control;

		public ReportControlException(ReportControl control, string message, Exception innerException)
			: base(message, innerException)
		{
			this.control = control;
		}

		public ReportControl Control
		{
			get { return control; }
		}
	}

	/// <summary>
	/// Options of a text search in a rendered document.
	/// </summary>
	public class FindTextOptions
	{
		private bool matchCase;

		public bool MatchCase
		{
			get { return matchCase; }
			set { matchCase = value; }
		}
	}

	public enum FindScope
	{
		All,
		FromCursor,
		FromEnd
	}

	public enum FindDirection
	{
		Down,
		Up
	}

	/// <summary>
	/// What the user searches for and how.
	/// </summary>
	public class FindTextArgument
	{
		private string findText = string.Empty;
		private FindTextOptions options = new FindTextOptions();
		private FindScope findScope = FindScope.All;
		private FindDirection findDirection = FindDirection.Down;

		public string FindText { get { return findText; } set { findText = value; } }
		public FindTextOptions Options { get { return options; } set { options = value; } }
		public FindScope FindScope { get { return findScope; } set { findScope = value; } }
		public FindDirection FindDirection { get { return findDirection; } set { findDirection = value; } }
	}
}
