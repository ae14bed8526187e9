/*
 * Presents one instrument parameter as a property of a Widget in a PropertyGrid. Reads and writes
 * go to the parameter value, by name, of the component's own instrument. The reported type is
 * instead looked up through the instrument given to the constructor, as the type of the
 * parameter's target element property. The property is writable, cannot be reset and is marked
 * hidden from designer serialization.
 */
using System;
using System.ComponentModel;
using System.Collections;

using GarteTo.Instrumentation.Model;

namespace GarteTo.Instrumentation.Windows.Forms.Design
{
    /// <summary>
    /// Внутрений дескриптор для свойств параметров. Используется для отображения свойств в PropertyGrid.
    /// </summary>
    internal class ParameterPropertyDescriptor: PropertyDescriptor
    {
        private Parameter parameter;
        private Instrument instrument;

		/// <exclude/>
        public ParameterPropertyDescriptor(Parameter parameter, Instrument instrument): 
            base( parameter.Name, new Attribute[] { new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden) } )
        {
			this.parameter = parameter;
			this.instrument = instrument;
        }

		/// <exclude/>
		public override object GetValue(object component)
        {
			// A component that is not a Widget, or that has no instrument, reads as null.
			Widget w = component as Widget;
			if (w != null && w.Instrument != null)
				return w.Instrument.GetParameterValue( this.parameter.Name );
            return null;
        }

		/// <exclude/>
		public override void SetValue(object component, object value)
        {
			Widget w = component as Widget;
			if (w != null && w.Instrument != null)
			{
				w.Instrument.SetParameterValue( this.parameter.Name, value );
				// ValueChanged is raised only after a write that reached an instrument.
				OnValueChanged(component, new EventArgs());
			}
        }

        /// <exclude/>
        public override string Category
        {
            get
            {
                return "Instrument parameters";
            }
        }
		
		/// <exclude/>
		public override string DisplayName
		{
			get
			{
				return this.parameter.Name;
			}
		}

		/// <exclude/>
		public override bool CanResetValue(object component)
        {
            return false;
        }

		/// <exclude/>
		public override System.Type ComponentType
        {
            get { return typeof(object); }
        }

		/// <exclude/>
		public override bool IsReadOnly
        {
			get
			{
				return false;
			}
		}

        /// <exclude/>
        public override System.Type PropertyType
        {
            get 
            {
				// Finds the element named by the parameter, then that element's property named by
				// the parameter. If any step fails, the type is null.
				if ( this.instrument != null )
				{
					Element element = this.instrument.GetByName( this.parameter.ElementName );
					if ( element != null )
					{
						PropertyDescriptorCollection hash = TypeDescriptor.GetProperties( element );
						PropertyDescriptor pd = hash[ this.parameter.PropertyName ];
						if ( pd != null )
                            return pd.PropertyType;
                    }
                }
                return null; 
            }
        }

		/// <exclude/>
		public override void ResetValue(object component)
        {
        }

		/// <exclude/>
		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}

		/// <exclude/>
		protected override void FillAttributes(IList attributeList)
		{
			base.FillAttributes (attributeList);
			// Adds the hidden-serialization attribute alongside the base attributes.
			attributeList.Add ( new DesignerSerializationVisibilityAttribute (DesignerSerializationVisibility.Hidden) );
		}
	}
}
