using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GarteTo.Framework.Localization;

namespace GarteTo.Framework.Windows.Forms.Design {
    /// <summary>
    /// Представляет вкладку "Свойства" в окне свойств.
    /// </summary>
    [ExcludeDocumentation]
    [ComVisible(true)]
    public class LocalizablePropertyTab : PropertyTab {
#region Свойства
        /// <summary>
        /// This is set by the three-argument GetProperties and read by the two-argument one. It
        /// keeps the context of the last call.
        /// </summary>
        private ITypeDescriptorContext context;

        /// <summary>
        /// Возвращает имя вкладки.
        /// </summary>
        public override string TabName {
            get { return Language.CurrentLanguage.GetString(
                      "Common.Properties", "Properties", "Properties"); }
        }
		
        /// <summary>
        /// Возвращает изображение вкладки.
        /// </summary>
        public override Bitmap Bitmap {
            get {
                // A new 16×16 bitmap is made on every read, and the caller owns it. The resource
                // is drawn at 0,0 unscaled, so any larger image is cropped and a smaller one
                // leaves transparent space.
                Image image = GarteTo.Framework.Properties.Resources.Properties;

                Bitmap bm = new Bitmap(16, 16);
                Graphics gr = Graphics.FromImage(bm);
                gr.DrawImage(image, 0, 0);
                gr.Dispose();

                return bm;
            }
        }
#endregion
		
#region Методы
        /// <summary>
        /// Содержит метод, который возвращает значение, показывающее, 
        /// можно ли связать данную вкладку с указанным объектом.
        /// </summary>
        /// <param name="extendee">
        /// Объект, для которого проверяется, можно ли с ним связать эту вкладку.
        /// </param>
        /// <returns>
        /// Истина, если эту вкладку можно связать с указанным объектом, иначе ложь.
        /// </returns>
        public override bool CanExtend(object extendee) {		
            // The tab is offered for every object.
            return true;
        }

        /// <summary>
        /// Возвращает контекст описателя свойств.
        /// </summary>
        protected ITypeDescriptorContext Context {
            get {
                return this.context;
            }
        }

        /// <summary>
        /// Содержит метод, который возвращает коллекцию свойств 
        /// указанного объекта, отфильтрованную при помощи заданных атрибутов.
        /// </summary>
        /// <param name="component">
        /// Объект, свойства которого нужно получить.
        /// </param>
        /// <param name="attributes">
        /// Массив атрибутов, которые используются для фильтрации свойств.
        /// </param>
        /// <returns>
        /// Коллекция свойств указанного объекта, удовлетворяющая заданным атрибутам.
        /// </returns>
        public override PropertyDescriptorCollection GetProperties(object component,
            Attribute[] attributes) {	
            // Only properties marked browsable are shown, and their names come out through
            // LocalizablePropertyDescriptor.
            PropertyDescriptorCollection properties =
                TypeDescriptor.GetProperties(component, new Attribute[] { BrowsableAttribute.Yes });
			
            return LocalizablePropertyDescriptor.GetProperties(properties,
                Context);
        }

        /// <summary>
        /// Содержит метод, который возвращает коллекцию свойств 
        /// указанного объекта, отфильтрованную при помощи заданных атрибутов, 
        /// используя контекст заданного формата.
        /// </summary>		
        /// <param name="context">
        /// Объект, описывающий контекст, из которого этот метод вызван.
        /// </param>
        /// <param name="component">	
        /// Объект, свойства которого нужно получить.
        /// </param>
        /// <param name="attributes">
        /// Массив атрибутов, которые используются для фильтрации свойств.
        /// </param>
        /// <returns>
        /// Коллекция свойств указанного объекта, удовлетворяющая заданным атрибутам.
        /// </returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
            object component, Attribute[] attributes) {
            // The context must be stored before delegating, because the two-argument overload
            // passes Context on to LocalizablePropertyDescriptor.
            this.context = context;

            return GetProperties(component, attributes);
        }
#endregion
    }
}
