using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;

using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Model.Drawing;
using GarteTo.Instrumentation.Model.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;

namespace GarteTo.Instrumentation.Styles
{
	/// <summary>
	/// Представляет описание визуального стиля.
	/// </summary>
	[ComVisible(true)]
	public class Style : ICloneable
	{
	    /// <summary>
	    /// Lists show the style by name. A null name shows as an empty string.
	    /// </summary>
	    public override string ToString()
	    {
	        return Name ?? string.Empty;
	    }
	    #region Свойство Name

		/// <summary>
		/// Возвращает или задает имя стиля.
		/// </summary>
		[XSerializable]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		/// <summary>
		/// New styles start with an empty name, not null.
		/// </summary>
		private string name = String.Empty;
	
		#endregion
	
		#region Свойство Fill

		/// <summary>
		/// Возвращает или задает описание заливки стиля.
		/// </summary>
		[DefaultValue(null)]
		[XSerializable]
		public Fill Fill
		{
			get { return fill; }
			set { fill = value; }
		}
		/// <summary>
		/// Fill, Stroke and Font carry DefaultValue(null), so designers treat null as their
		/// default, shown unbolded and restored by Reset. Image has no such default.
		/// </summary>
		private Fill fill;
	
		#endregion
	
		#region Свойство Stroke

		/// <summary>
		/// Возвращает или задает описание контура обводки стиля.
		/// </summary>
		[DefaultValue(null)]
		[XSerializable]
		public Stroke Stroke
		{
			get { return stroke; }
			set { stroke = value; }
		}
		private Stroke stroke;
	
		#endregion
	
		#region Свойство Font

		/// <summary>
		/// Возвращает или задает описание текста стиля.
		/// </summary>
		[DefaultValue(null)]
		[XSerializable]
		public FontDescriptor Font
		{
			get { return font; }
			set { font = value; }
		}
		private FontDescriptor font;

		#endregion
	
		#region Свойство Image

		/// <summary>
		/// Возвращает или задает изображение стиля.
		/// </summary>
		[XSerializable]
		public Image Image
		{
			get { return image; }
			set { image = value; }
		}
		private Image image;
	
		#endregion
	
		#region Клонирование (Clone)

		/// <summary>
		/// Создает новый объект, скопированный с текущего экземпляра.
		/// </summary>
		/// <returns>Копия текущего объекта.</returns>
		public object Clone()
		{
			// Copying is delegated to XSerializationManager and no fields are copied here. A new
			// property is carried over only as far as that serializer handles it.
			return XSerializationManager.Clone(this);
		}
	
		#endregion
	}
}
