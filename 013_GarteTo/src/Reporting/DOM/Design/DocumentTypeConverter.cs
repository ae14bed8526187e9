using System;
using System.IO;
using System.ComponentModel;
using System.Globalization;
using GarteTo.Framework;
using GarteTo.Framework.Serialization;

namespace GarteTo.Reporting.DOM.Design
{
	/// <summary>
	/// Provides a type converter to convert Document objects to and from various other representations.
	/// </summary>
	internal class DocumentTypeConverter : TypeConverter
	{
		#region CanConvertFrom
		
		/// <summary>
		/// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
		/// </summary>
		/// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a format context. </param>
		/// <param name="sourceType">A System.Type that represents the type you want to convert from. </param>
		/// <returns>
		/// true if this converter can perform the conversion; otherwise, false.
		/// </returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// byte[] is the only source type added beyond the base converter's.
			if (sourceType == typeof(byte[]))
				return true;

			return base.CanConvertFrom (context, sourceType);
		}
		#endregion
		
		#region CanConvertTo
		
		/// <summary>
		/// Returns whether this converter can convert the object to the specified type, using the specified context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context. </param>
		/// <param name="destinationType">A Type that represents the type you want to convert to. </param>
		/// <returns>
		/// true if this converter can perform the conversion; otherwise, false.
		/// </returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// String is not listed here because the base TypeConverter already reports it as
			// convertible.
			if (destinationType == typeof(byte[]))
				return true;
				
			return base.CanConvertTo (context, destinationType);
		}
		
		#endregion

		#region ConvertFrom

        /// <summary>
        /// Converts the given value to the type of this converter, using the specified context and culture information.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The bytes are read back as a serialized document through XSerializationManager.
            if (value is byte[])
            {
                MemoryStream stream = new MemoryStream((byte[])value);
                return XSerializationManager.Read(stream);
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A null destination type throws before any conversion is tried.
            if (destinationType == null)
                throw ExceptionBuilder.ArgumentNull("destinationType");

            if (destinationType == typeof(string))
            {
                if (value != null)
                {
                    Document document = (Document)value;
                    return document.ToString();
                }

                // A null document converts to the literal text "Null String", not to null or an
                // empty string.
                return "Null String";
            }
            else if (destinationType == typeof(byte[]))
            {
                if (value != null)
                {
                    MemoryStream stream = new MemoryStream();
                    Document document = (Document)value;
                    XSerializationManager.Write(document, stream);
                    // MemoryStream.ToArray still returns the written bytes after Close, so this
                    // order is valid.
                    stream.Close();
                    return stream.ToArray();
                }
                // A null document converts to an empty array, not to null.
                return new byte[0];
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }


        #endregion

        #region GetProperties

        /// <summary>
        /// Returns the properties for this instance of a component using the attribute array as a filter.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Properties always come from the Document type, whatever the value's runtime type is.
            // Members that only exist on a subclass do not appear.
            return TypeDescriptor.GetProperties(typeof(Document), attributes);
        }

		
		/// <summary>
		/// Specifies whether this object supports properties.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context. </param>
		/// <returns>
		/// true if Overload:System.ComponentModel.TypeConverter.GetProperties is supported; otherwise, false.
		/// </returns>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		#endregion

	}
}
