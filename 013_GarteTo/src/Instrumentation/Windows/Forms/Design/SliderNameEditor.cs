/*
 * Lets the Properties window edit a property by picking, from a drop-down list, the name of a
 * slider element of the instrument being edited. EditValue finds the instrument through the
 * selected object, or the first object of a multi-selection, gathers names recursively and shows
 * them in a ListBox. A click stores the chosen name in oldValue and closes the drop-down, after
 * which EditValue returns oldValue.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;
using GarteTo.Instrumentation.Model;

namespace GarteTo.Instrumentation.Windows.Forms.Design
{
	internal class SliderNameEditor : UITypeEditor
	{
        private IWindowsFormsEditorService edSvc;
        private string oldValue;

		/// <summary>
		/// Walks depth-first, so nested composites are searched too and appear in the list
		/// themselves when their type matches.
		/// </summary>
		private void GetObjectNames(Composite composite, Type type, ArrayList list)
		{
			foreach(Element elem in composite.Elements)
			{
				// IsSubclassOf is false for the exact type passed, so elements that are plain
				// SliderBase instances are not listed.
				if(elem.GetType().IsSubclassOf(type))
					list.Add(elem.Name);
				if(elem is Composite)
					GetObjectNames(elem as Composite, type, list);
			}
		}

		public ArrayList GetObjectNames(Instrument instrument, Type type)
		{
			ArrayList list = new ArrayList();
			GetObjectNames(instrument as Composite, type, list);
			return list;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) 
		{
			// Set before the guards so any early exit returns the incoming value unchanged.
			oldValue = value as string;
			if ((context != null) && (context.Instance != null) && (provider != null))
			{
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSvc != null) 
				{
					IInstrumentSource source = null;
					if(context.Instance is IInstrumentSource)
					{
						source = context.Instance as IInstrumentSource;
					}
					else if(context.Instance is IList)
					{
						IList list = (IList) context.Instance;
						if(list.Count > 0 && list[0] is IInstrumentSource)
						{
							source = list[0] as IInstrumentSource;
						}
					}
					if (source != null && source.Instrument != null)
					{
						ListBox lbox = new ListBox();
						ArrayList stringList = GetObjectNames(source.Instrument, typeof(SliderBase));
						foreach(string s in stringList)
						{
							lbox.Items.Add(s);
						}
						if (value != null)
							lbox.SelectedIndex = lbox.Items.IndexOf(value);
						lbox.Click += new EventHandler(ValueChanged);
						oldValue = value as string;
						// Use the IWindowsFormsEditorService to display a 
						// drop-down UI in the Properties window.
						edSvc.DropDownControl(lbox);
					}
				}
			}
			return oldValue;
		}

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null) 
	        {
                return UITypeEditorEditStyle.DropDown;
            }
            return base.GetEditStyle(context);
        }

        private void ValueChanged(object sender, EventArgs e) 
        {
            if (edSvc != null) 
	        {
                ListBox lbox = sender as ListBox;
                // A click on empty space leaves the index at -1, so the previous value is kept.
                if (lbox.SelectedIndex != -1) 
		        {
                    oldValue = (string) lbox.SelectedItem;
                }
                edSvc.CloseDropDown();
            }
        }
	}
}
