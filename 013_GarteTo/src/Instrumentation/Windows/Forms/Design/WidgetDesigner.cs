/*
 * Lets a Widget's instrument be edited at design time. Double-click and the Run Designer smart-tag
 * item both reach ExecuteDesigner, which loads the widget's serialized instrument or a new one,
 * shows the designer form and, on OK, assigns the result under change notifications so the host
 * records it. A second smart-tag list edits ZoomScale and HideFocusRectangle, and a hint is
 * painted in the widget's bottom-right corner.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model;

namespace GarteTo.Instrumentation.Windows.Forms.Design
{
	class WidgetDesigner: ControlDesigner
	{
		#region Properties

		/// <summary>
		/// Hides the base Component with a typed view; it is null when the component is not a
		/// Widget.
		/// </summary>
		public Widget Component
		{
			get { return base.Component as Widget; }
		}
			
		private DesignerActionListCollection actionLists;

		/// <summary>
		/// Gets the action lists.
		/// </summary>
		/// <value>The action lists.</value>
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				// Built once and cached, so both action lists are created a single time with this
				// designer as owner.
				if (actionLists == null)
				{
					actionLists = new DesignerActionListCollection();
					actionLists.Add(new RunDesignerActionList(this));
					actionLists.Add(new PropertiesDesignerActionList(this));
				}
				return actionLists;
			}
		}
		#endregion

		#region Methods

		public override void DoDefaultAction()
		{
			ExecuteDesigner();
		}

		/// <summary>
		/// Executes the designer.
		/// </summary>
		private void ExecuteDesigner()
		{
			using (DesignerForm form = Instrument.CreateInstrumentDesignerForm())
			{
				Widget component = Component;
				Instrument instrument = null;
				string data = component.InstrumentationStream;
				// An empty stream means nothing has been saved yet, so a new instrument named
				// Instrument is created; otherwise the stored text is read back and must hold an
				// Instrument.
				if (data.Length > 0)
				{
					instrument = (Instrument)XSerializationManager.Read(new StringReader(data));
				}
				else
				{
					instrument = new Instrument();
					instrument.Name = "Instrument";
				}
				
				form.Instrument = instrument;				
				form.WidgetSize = (Vector)component.Size;
				if (form.ShowDialog() == DialogResult.OK)
				{
					PropertyDescriptorCollection attributes = TypeDescriptor.GetProperties(component);
					PropertyDescriptor descriptor = attributes.Find("Instrument", false);
					// The old value is captured before the assignment so the change notification
					// below can carry both values; RaiseComponentChanging must come before the
					// set.
					object oldInstrument = component.Instrument;
					RaiseComponentChanging(descriptor);
					component.Instrument = form.Instrument;

					// Tells the design host that Instrument changed, so the change is persisted
					// and can be undone. The previous and the new value are both passed.
					RaiseComponentChanged(descriptor, oldInstrument, component.Instrument);
				}
			}
		}
		#endregion

        /// <summary>
        /// When overridden in a derived class, paints adornments on the control.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
		protected override void OnPaintAdornments(PaintEventArgs e)
		{
			base.OnPaintAdornments(e);
			
			Widget widget = Component;
			using (StringFormat format = new StringFormat())
			{
				// Far on both axes anchors the text's bottom-right corner at the given point, so
				// the hint sits inside the widget's bottom-right corner.
				format.LineAlignment = StringAlignment.Far;
				format.Alignment = StringAlignment.Far;
				using (Font font = new Font("Times", 8))
				{
					e.Graphics.DrawString("Double click to run designer.", font, Brushes.Blue, 
						widget.ClientRectangle.Right, widget.ClientRectangle.Bottom, format);
				}
			}
		}

		#region Lists

		protected class RunDesignerActionList : DesignerActionList
		{
			private WidgetDesigner owner;
			public RunDesignerActionList(WidgetDesigner owner)
				: base(owner.Component)
			{
				this.owner = owner;
			}

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection items = new DesignerActionItemCollection();
				// The member name must match the public RunDesigner method below, which the
				// designer-action service calls by name.
				DesignerActionMethodItem designerMethod = new DesignerActionMethodItem(this, "RunDesigner", "Run Designer");
				designerMethod.RelatedComponent = owner.Component;
				items.Add(designerMethod);
				return items;
			}

			public void RunDesigner()
			{
				owner.ExecuteDesigner();
			}
		}
		protected class PropertiesDesignerActionList : DesignerActionList
		{
			private WidgetDesigner owner;
			public PropertiesDesignerActionList(WidgetDesigner owner)
				: base(owner.Component)
			{
				this.owner = owner;
			}

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection items = new DesignerActionItemCollection();
				// These names must match the public properties of this list, which the smart tag
				// reads and writes by name.
				items.Add(new DesignerActionPropertyItem("ZoomScale", "Zoom scale"));
				items.Add(new DesignerActionPropertyItem("HideFocusRectangle", "Hide focus rectangle"));
				foreach (DesignerActionPropertyItem item in items)
				{
					item.RelatedComponent = owner.Component;
				}
				return items;
			}

			public double ZoomScale
			{
				get
				{
					return owner.Component.ZoomScale;
				}
				set
				{
					// Setting through the property descriptor rather than the property lets the
					// design host see the change, so it is persisted and undoable like an edit in
					// the Properties window.
					PropertyDescriptor descriptor = TypeDescriptor.GetProperties(typeof(Widget))["ZoomScale"];
					descriptor.SetValue(owner.Component, value);
				}
			}

			public bool HideFocusRectangle
			{
				get
				{
					return owner.Component.HideFocusRectangle;
				}
				set
				{
					PropertyDescriptor descriptor = TypeDescriptor.GetProperties(typeof(Widget))["HideFocusRectangle"];
					descriptor.SetValue(owner.Component, value);
				}
			}
		}
		#endregion
	}
}
