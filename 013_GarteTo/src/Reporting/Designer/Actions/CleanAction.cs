/*
 * A designer action that resets the content property of selected report controls to an empty
 * value. A table maps each supported control type to a CleanerInfo, which holds parallel lists of
 * property names, property types and reset values. On execution the whole table and the designer
 * go to PropertyAssignerService.CleanSelectionPropertiesValue, which applies it to the selection.
 * IsLegalControl accepts only the exact types listed in allowedTypes.
 */
using System;
using System.Collections.Generic;

using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Designer.Services;
using GarteTo.Framework.Localization;

namespace GarteTo.Reporting.Designer.Actions
{
	internal class CleanAction : ReportAction
	{
		ReportDesigner designer;
		PropertyAssignerService service;
		CleanerInfo info;
		Dictionary<Type, CleanerInfo> cleanerInfoByType;
		/// <summary>
		/// Lists the same nine types that are keys of cleanerInfoByType; IsLegalControl checks this
		/// array, while execution uses the table.
		/// </summary>
		Type[] allowedTypes = new Type[]{
			typeof(GarteTo.Reporting.DOM.TextBox),
			typeof(GarteTo.Reporting.DOM.AdvancedText),
			typeof(GarteTo.Reporting.DOM.Picture),
			typeof(GarteTo.Reporting.DOM.ZipCode),
			typeof(GarteTo.Reporting.DOM.BarCode),
			typeof(GarteTo.Reporting.DOM.RichText),
			typeof(GarteTo.Reporting.DOM.WinFormsControl),
			typeof(GarteTo.Reporting.DOM.ChartControl),
			typeof(GarteTo.Reporting.DOM.Widget)
			};

		public CleanAction(PropertyAssignerService service, ReportDesigner designer)
			: base()
		{
			this.designer = designer;
			IsTypeSpecific = false;
			this.service = service;
			this.Name = "Clean";
			// Called here so that Text and ToolTip have values before the action is first shown.
			Localize();
			ShowTextInToolBar = false;
			this.Execute += new EventHandler(Action_Execute);

			// The table is built once for each action instance.
			InitCleanerTable();
		}

		private void InitCleanerTable()
		{
			this.cleanerInfoByType = new Dictionary<Type, CleanerInfo>();
			// Each entry resets one property; text-like types reset to string.Empty and Picture
			// resets to a null image.
			this.cleanerInfoByType.Add(typeof(GarteTo.Reporting.DOM.TextBox), new CleanerInfo(new List<string> { "Text" }, new List<Type> { typeof(string) }, new List<object> { string.Empty }));
			this.cleanerInfoByType.Add(typeof(AdvancedText), new CleanerInfo(new List<string> { "Text" }, new List<Type> { typeof(string) }, new List<object> { string.Empty }));
			this.cleanerInfoByType.Add(typeof(Picture), new CleanerInfo(new List<string> { "Image" }, new List<Type> { typeof(System.Drawing.Image) }, new List<object> { null }));
			this.cleanerInfoByType.Add(typeof(ZipCode), new CleanerInfo(new List<string> { "Code" }, new List<Type> { typeof(string) }, new List<object> { string.Empty }));
			this.cleanerInfoByType.Add(typeof(BarCode), new CleanerInfo(new List<string> { "Code" }, new List<Type> { typeof(string) }, new List<object> { string.Empty }));
			this.cleanerInfoByType.Add(typeof(RichText), new CleanerInfo(new List<string> { "RTFText" }, new List<Type> { typeof(string) }, new List<object> { string.Empty }));
			this.cleanerInfoByType.Add(typeof(WinFormsControl), new CleanerInfo(new List<string> { "ControlTypeName" }, new List<Type> { typeof(string) }, new List<object> { string.Empty }));
			// Chart and Widget reset to newly constructed default objects, which are created once
			// when the table is built, not on each execution.
			this.cleanerInfoByType.Add(typeof(ChartControl), new CleanerInfo(new List<string> { "Chart" }, new List<Type> { typeof(GarteTo.Charts.Chart) }, new List<object> { new GarteTo.Charts.Chart() }));
			this.cleanerInfoByType.Add(typeof(Widget), new CleanerInfo(new List<string> { "Instrument" }, new List<Type> { typeof(GarteTo.Instrumentation.Model.Instrument) }, new List<object> { new GarteTo.Instrumentation.Model.Instrument() }));
		}

		public override bool IsLegalControl(ReportControl rc)
		{
			foreach (Type type in allowedTypes)
			{
				// An exact type match, so subclasses of the listed types are not accepted.
				if (rc.GetType() == type)
				{
					return true;
				}
			}

			return false;
		}

		public override void Action_Execute(object sender, EventArgs e)
		{
			// The service receives the full table, not only the entries for the selected types.
			service.CleanSelectionPropertiesValue(cleanerInfoByType, designer);
		}

		public override void Localize()
		{
			this.Text = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "CleanText", "Clean");
			this.ToolTip = Language.CurrentLanguage.GetString("Reporting.Designer.ContextMenuModel", "CleanToolTip", "Reset to default");
		}

		internal class CleanerInfo
		{
			private List<string> propertyNames;
			private List<Type> propertyTypes;
			private List<object> propertyCleanValue;

			public CleanerInfo(List<string> propertyNames, List<Type> propertyTypes, List<object> propertyCleanValue)
			{
				// Names and types must have equal counts, otherwise an ArgumentException is
				// thrown; index i of each list describes the same property.
				if (propertyNames.Count != propertyTypes.Count)
				{
					throw new ArgumentException("propertyNames and propertyTypes counts are not equal");
				}
				this.propertyNames = propertyNames;
				this.propertyTypes = propertyTypes;
				this.propertyCleanValue = propertyCleanValue;
			}

			public List<string> PropertyNames
			{
				get { return propertyNames; }
			}

			public List<Type> PropertyTypes
			{
				get { return propertyTypes; }
			}

			public List<object> PropertyCleanValue
			{
				get { return propertyCleanValue; }
			}

			/// <summary>
			/// The number of properties to reset, taken from propertyNames.
			/// </summary>
			public int Count
			{
				get { return propertyNames.Count; }
			}
		}
	} 
}
