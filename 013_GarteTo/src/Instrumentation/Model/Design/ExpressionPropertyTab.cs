/*
 * Supplies a property-grid tab named Expressions that appears only for Element objects. The tab
 * lists an element's calculable properties, each wrapped in an ExpressionPropertyDescriptor, and
 * it derives from the undo-aware property tab. Its icon is read from an embedded bitmap resource
 * and redrawn onto a fresh 16x16 image on every request.
 */
using System;

using GarteTo.Framework;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;

using System.IO;
using System.Drawing;
using System.ComponentModel;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// Вкладка свойств для выражений.
	/// </summary>
	[ExcludeDocumentation]
	internal class ExpressionPropertyTab : UndoPropertyTab
	{
        /// <exclude/>
		public ExpressionPropertyTab()
		{
		}

        /// <summary>
        /// Выдача имени каждой вкладки.
        /// </summary>
        /// <value>Имя вкладки.</value>
        public override string TabName 
        {
            get
            {
                return "Expressions";
            }
        }

        /// <exclude/>
        static private Bitmap LoadBitmap()
        {
            // Загрузка изображения из Assembly.
            Stream stream = typeof(ExpressionPropertyTab).Assembly.GetManifestResourceStream(
                typeof(ExpressionPropertyTab),
                "ExpressionPropertyTab.bmp" );
            // The type-scoped overload prefixes the name with the type's namespace, so the
            // resource looked up is ExpressionPropertyTab.bmp in
            // GarteTo.Instrumentation.Model.Design. When there is no such resource, the stream and
            // the result stay null.
            Bitmap bitmap16 = null;
            if ( stream != null )
            {
                bitmap16 = new Bitmap( stream );
                stream.Close();
            }
            return bitmap16;
        }

        /// <summary>
        /// Иконка для вкладки.
        /// </summary>
        /// <value>Картинка вкладки.</value>
        public override Bitmap Bitmap 
        {
            get 
            {    
                // The image is loaded anew on each get and copied at the top-left corner into a
                // 16x16 bitmap, so a larger image is cropped.
                Bitmap image = LoadBitmap();

                Bitmap bitmap = new Bitmap( 16, 16 );
                Graphics bitmapGraphics = Graphics.FromImage( bitmap );
                bitmapGraphics.DrawImage( image, 0, 0 );
                bitmapGraphics.Dispose();

                return bitmap;
            }
        }

        /// <exclude/>
        public override bool CanExtend( object extendee )
        {
            return ( extendee is Element );
        }

        /// <exclude/>
        public override PropertyDescriptorCollection GetPropertiesCore( object component, Attribute[] attributes, System.ComponentModel.ITypeDescriptorContext context )
        {
            // Filters by CalculableAttribute.Yes, so only properties marked calculable reach the
            // tab, each wrapped for expression editing.
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties( component, new Attribute[]{CalculableAttribute.Yes} );
            PropertyDescriptor[] expressionProps = new PropertyDescriptor[props.Count];
            for ( int i = 0; i < expressionProps.Length; i++ )
				expressionProps[i] = new ExpressionPropertyDescriptor( props[i] );
			return new PropertyDescriptorCollection( expressionProps );
		}
	}
}
