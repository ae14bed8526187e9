/*
 * Supplies the Windows Forms designer smart-tag panel for an IndicatorWidget. The action lists are
 * built on first request and then cached. The properties list puts a Slider name entry first,
 * which reads and writes the widget's SliderName.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using GarteTo.Instrumentation.Model;

namespace GarteTo.Instrumentation.Windows.Forms.Design
{
	/// <summary>
	/// Defines Designer for <see cref="IndicatorWidget"/> class.
	/// </summary>
	internal class IndicatorWidgetDesigner : WidgetDesigner
	{
		/// <summary>
		/// Stays null until ActionLists first runs, then holds the same collection for every later
		/// request.
		/// </summary>
		DesignerActionListCollection actionLists;

		public new IndicatorWidget Component
		{
			get { return base.Component as IndicatorWidget; }
		}

		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (actionLists == null)
				{
					actionLists = new DesignerActionListCollection();
					actionLists.Add(new RunDesignerActionList(this));
					actionLists.Add(new IWPropertiesDesignerActionList(this));
				}
				return actionLists;
			}
		}

		private class IWPropertiesDesignerActionList :
			PropertiesDesignerActionList, IInstrumentSource
		{
			/// <summary>
			/// Typed reference to the designer, so Component yields an IndicatorWidget without a
			/// cast.
			/// </summary>
			private new IndicatorWidgetDesigner owner;

			public IWPropertiesDesignerActionList(IndicatorWidgetDesigner owner)
				: base(owner)
			{
				this.owner = owner;
			}

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection designerActionItemCollection =
					base.GetSortedActionItems();

				DesignerActionPropertyItem item =
					new DesignerActionPropertyItem("SliderName", "Slider name");

				item.RelatedComponent = owner.Component;
				// Index 0 puts Slider name ahead of every item from the base list.
				designerActionItemCollection.Insert(0, item);
				return designerActionItemCollection;
			}

			[Editor(typeof(SliderNameEditor), typeof(UITypeEditor))]
			public string SliderName
			{
				get
				{
					return owner.Component.SliderName;
				}
				set
				{
					// Setting through the PropertyDescriptor lets the design-time component change
					// notifications record the edit.
					PropertyDescriptor pd =
						TypeDescriptor.GetProperties(typeof(IndicatorWidget))["SliderName"];
					pd.SetValue(owner.Component, value);
				}
			}

			public IndicatorWidget IndicatorWidget
			{
				get { return owner.Component; }
			}

			public Instrument Instrument
			{
				get { return owner.Component.Instrument; }
			}
		}
	}
}
