/*
 * A serializable report parameter that stores its type as a type-name string, a runtime Value and
 * a string default. GetValue resolves the type name, then casts Value, or DefaultValue when Value
 * is null, to that type. Cloning copies name, type and default but not Value. ToString calls
 * GetValue, so an unresolvable type name makes it throw too.
 */
using System;

using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
using GarteTo.Reporting.DOM.Design;

namespace GarteTo.Reporting.DOM
{
	// Represents the report parameter

	[XSerializable]
	public class Parameter: ICloneable
	{      
		public Parameter()
		{ 
		}

		public object GetValue()
		{
			Type t = TypeUtilities.FindType(parameterType);
			// An unresolvable type name throws before either value is examined.
			if (t == null)
				throw ReportingExceptionBuilder.CanNotCastParameter(Name, ParameterType);

			// A null Value falls back to casting the DefaultValue string to the resolved type.
			if (this.value == null)
				return TypeUtilities.CastType(defaultValue, t);

			return TypeUtilities.CastType(value, t);			
		}

		public Parameter Clone()
		{
			// Value stays null in the copy, so a clone starts from its default.
			Parameter p = new Parameter();
			p.parameterType = this.parameterType;
			p.name = this.name;
			p.defaultValue = this.defaultValue;
			return p;
		}

		object ICloneable.Clone()
		{
			return this.Clone();
		}

		public override string ToString()
		{
			object val = GetValue();			
			// A null cast result shows Name instead, or an empty string when Name is null.
			return val != null ? val.ToString() : ( Name ?? string.Empty );			
		}

		string name;
		
		[
		LocalizableDescription("Reporting.Descriptions", "Parameter.Name", "Determines the parameter name"),
		XSerializable,
		System.ComponentModel.DefaultValue("")
		]				
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		object value;
		
		[
		System.ComponentModel.Browsable(false)
		]				
		public object Value
		{
			get
			{
				return value;
			}
			set
			{
				this.value = value;
			}
		}
		private string parameterType = "System.String";
		[
		System.ComponentModel.TypeConverter( typeof( ParameterTypeConverter ) ),
		LocalizableDescription("Reporting.Descriptions", "Parameter.ParameterType", "Determines the parameter type"),
		System.ComponentModel.DefaultValue("System.String"),
		XSerializable	
		]				
		public string ParameterType
		{
			get
			{
				return parameterType;
			}
			set
			{
				parameterType = value;
			}
		}
		private string defaultValue;
		[
		LocalizableDescription("Reporting.Descriptions", "Parameter.DefaultValue", "Determines the parameter default value. Used when parameter value is null."),
		XSerializable,
		System.ComponentModel.DefaultValue("")
		]				
		public string DefaultValue
		{
			get
			{
				return defaultValue;
			}
			set
			{
				defaultValue = value;
			}
		}
	}
}
