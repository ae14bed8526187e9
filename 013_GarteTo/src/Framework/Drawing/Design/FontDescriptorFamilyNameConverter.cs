using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Drawing.Design
{
	/// <summary>
	/// Конвертор семейства шрифта
	/// </summary>
	[ExcludeDocumentation]
    [ComVisible(true)]
    public class FontDescriptorFamilyNameConverter : GarteTo.Framework.Utilities.GenericTypeConverter
	{
		/// <summary>
		/// Возвращает, указывает ли данный объект, что он поддерживает
		/// и список стандартных значений.
		/// </summary>
		/// <param name="context">Контекст</param>
		/// <returns>
		/// true - в случае, если объект поддерживает список стандартных значений; 
		/// в противном случае - false
		/// </returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	
		/// <summary>
		/// Возвращает значение, указывающее, что этот объект
		/// поддерживает список стандартных значений.
		/// </summary>
		/// <param name="context">Контекст</param>
		/// <returns>
		/// true - если вернуть значение GetStandardValuesExclusive является невозможным;
		/// в противном случае - false
		/// </returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Not exclusive: the user may type a family name that is not in the dropdown list.
			return false;
		}
	
		/// <summary>
		/// Получает список допустимых значений данного объекта
		/// </summary>
		/// <param name="context">Контекст</param>
		/// <returns>Список допустимых значений</returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// Families is the set installed on this machine at call time, so the list can differ
			// between machines.
			System.Drawing.FontFamily[] fontFamilies = System.Drawing.FontFamily.Families;
			string[] families = new string[fontFamilies.Length];
			
			for (int i = 0; i < families.Length; i++)
			{
				// Language 0 requests the language-neutral family name, so the list does not
				// depend on the UI language.
				families[i] = fontFamilies[i].GetName(0);
			}
			
			return new StandardValuesCollection(families);
		}
	
		/// <summary>
		/// Получает PropertyDescriptorsCollection, об определенном наборе атрибутов для объекта
		/// </summary>
		/// <param name="context">Контекст</param>
		/// <param name="value">Объект</param>
		/// <param name="attributes">Атрибуты параметра</param>
		/// <returns> PropertyDescriptorsCollection, об определенном наборе атрибутов для объекта</returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, 
				                                                   object value, 
				                                                   System.Attribute[] attributes)
		{
			// Together with GetPropertiesSupported returning false, the family name shows as a
			// plain value with no expandable sub-items.
			return new PropertyDescriptorCollection(new PropertyDescriptor[]{});
		}
	
		/// <summary>
		/// Возвращает, поддерживает ли данный объект GetProperties со свойствами
		/// </summary>
		/// <param name="context">Контекст</param>
		/// <returns>true, если объект поддерживает метод GetProperties при свойствах; в противном случае - false</returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return false;
		}
	}
}
