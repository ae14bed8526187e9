using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GarteTo.Framework.Utilities
{
	/// <exclude/>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class FactoryTypeEditor : UITypeEditor
	{
		#region Inner variables

		private IWindowsFormsEditorService edSvc;
		private bool returnCode;
		private ArrayList types;

		#endregion

		#region Private methods

		/// <summary>
		/// Lists t itself when it is concrete, then its concrete subclasses. Only t's own assembly
		/// is searched, so subtypes declared elsewhere never appear.
		/// </summary>
		private ArrayList GetList(Type t)
		{
			//Create an empty list.
			ArrayList list = new ArrayList();

			// If the type is not abstract, add it to the returned list.
			if( !t.IsAbstract )
				list.Add(t);

			//Get the Assembly.
			System.Reflection.Assembly asmbly = t.Assembly;

			//Step through the list of types in the module.
			foreach( Type type in asmbly.GetTypes() )
			{
				// Add to the list if it is a subclass of t and is not abstract
				if( type.IsSubclassOf(t) && !type.IsAbstract)
					list.Add(type);
			}

			//Return the list of types
			return list;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Gets the editor style used by the <see cref="M:System.Drawing.Design.UITypeEditor.EditValue(System.ComponentModel.ITypeDescriptorContext,System.IServiceProvider,System.Object)"/> method.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that can be used to gain additional contextual information.</param>
		/// <returns>
		/// A <see cref="T:System.Drawing.Design.UITypeEditorEditStyle"/> value that indicates the style of editor used by <see cref="M:System.Drawing.Design.UITypeEditor.EditValue(System.ComponentModel.ITypeDescriptorContext,System.IServiceProvider,System.Object)"/>.
		/// </returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// The drop-down is offered only when a real instance is being edited. Otherwise the
			// base style applies.
			if (context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.DropDown;
			}
			return base.GetEditStyle(context);
		}

		/// <summary>
		/// Edits the specified object's value using the editor style indicated by the <see cref="M:System.Drawing.Design.UITypeEditor.GetEditStyle(System.ComponentModel.ITypeDescriptorContext)"/> method.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that can be used to gain additional context information.</param>
		/// <param name="provider">An <see cref="T:System.IServiceProvider"/> that this editor can use to obtain services.</param>
		/// <param name="value">The object to edit.</param>
		/// <returns>
		/// The new value of the object. If the value of the object has not changed, this should return the same object it was passed.
		/// </returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context != null && context.Instance != null && provider != null)
			{
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSvc != null)
				{
					//Create a ListBox and populate it.
					ListBox lb = new ListBox();
					lb.BorderStyle = BorderStyle.None;

					//Add the first item
					lb.Items.Add("[None]");

					//Add the types
					types = GetList(context.PropertyDescriptor.PropertyType);
					foreach (Type t in types)
					{
						lb.Items.Add(RepresentType(t));
					}

					//Make sure something is selected.
					if (value == null)
					{
						lb.SelectedIndex = 0;
					}
					else
					{
						// If the value's type is not in the list, IndexOf returns -1 and the index
						// becomes 0, so "[None]" appears selected.
						lb.SelectedIndex = 1 + types.IndexOf(value.GetType());
					}

					//Handle the events
					lb.MouseUp += new MouseEventHandler(ListBox_MouseUp);
					// Set to false here and made true only by a mouse release or Return. Closing
					// the drop-down any other way leaves the value unchanged.
					lb.KeyUp += new KeyEventHandler(ListBox_KeyUp);

					//Initialize the flag to false.
					returnCode = false;

					//Show the control.
					edSvc.DropDownControl(lb);

					//Was a selection made?
					if (returnCode == true && lb.SelectedIndex != -1)
					{
						// Index 0 maps to null, which clears the property.
						if (lb.SelectedIndex == 0)
						{
							return null;
						}
						else
						{
							Type t = (Type)types[lb.SelectedIndex - 1];
							// Picking the current value's own type keeps the existing instance.
							// Any other type needs a public parameterless constructor.
							if (value == null || value.GetType() != t)
							{
								//Return an instance of the selected type
								System.Reflection.ConstructorInfo ctor = t.GetConstructor(Type.EmptyTypes);
								if (ctor != null)
								{
									return ctor.Invoke(null);
								}
							}
						}
					}
				}
			}

			return value;
		}

		/// <summary>
		/// Represent type t with a string.
		/// </summary>
		/// <param name="t">Specified type</param>
		/// <returns>Type Name</returns>
		protected virtual string RepresentType(Type t)
		{
			return t.Name;
		}

		/// <summary>
		/// Any mouse release commits whatever item is selected at that moment.
		/// </summary>
		private void ListBox_MouseUp(object sender, MouseEventArgs e)
		{
			//Set the flag to true and close the ListBox.
			returnCode = true;
			if (edSvc != null)
			{
				edSvc.CloseDropDown();
			}
		}

		private void ListBox_KeyUp(object sender, KeyEventArgs e)
		{
			// Return commits the selection, Escape discards it, and other keys leave the drop-down
			// open.
			if ((e.KeyCode == Keys.Return) || (e.KeyCode == Keys.Escape))
			{
				//Set the flag based on which key was pressed
				if (e.KeyCode == Keys.Return)
				{
					returnCode = true;
				}
				if (e.KeyCode == Keys.Escape)
				{
					returnCode = false;
				}

				//Close the drop down control.
				if (edSvc != null)
				{
					edSvc.CloseDropDown();
				}
			}
		}

		#endregion
	}
}
