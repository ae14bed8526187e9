/*
 * Hosts a real WinForms control, picked by its type name, inside a report box and turns it into a
 * picture. Setting ControlTypeName creates a new control instance. Both on-screen painting and
 * rendering go through GetControlImage. It sizes the control to the content rectangle in pixels,
 * copies the text and fill colour to it, and has it paint itself into a white bitmap. PaintContent
 * draws that bitmap and then disposes it. Render puts the bitmap into a Picture on the production
 * page.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;

namespace GarteTo.Reporting.DOM
{
    /// <summary>
    /// Объект <b>WinFormsControl</b> предназначен для представления 
    /// внеших даталогических элементов управления WinForms (наследников класса <see cref="System.Windows.Forms.Control"/>).
    /// </summary>
    [DefaultBindingProperty("Text")]
    [ToolboxImage(typeof(WinFormsControl))]
    public class WinFormsControl : Box
    {
        private string text = string.Empty;
        private string controlTypeName = string.Empty;
        /// <summary>
        /// Owned by this object and disposed when the type name changes; stays null when the name
        /// does not resolve to a Control subclass, and then nothing is painted.
        /// </summary>
        private Control control = null;

        /// <summary>
        /// Задает текст элемента управления.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue("")]
        [Editor(typeof(TextEditor), typeof(UITypeEditor))]
        [ReportBindable]
        [LocalizableDescription("Reporting.Descriptions", "WinFormsControl.Text", "Determines the text string for the control.")]
        [XSerializable()]
        public string Text
        {
            get {return text;}
            set {text = value;}
        }

        /// <summary>
        /// Задает имя типа элемента управления.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue("")]
        [LocalizableDescription("Reporting.Descriptions", "WinFormsControl.ControlTypeName", "Determines the string that represents the name of the type of the control.")]
        [XSerializable()]
        public string ControlTypeName
        {
            get {return controlTypeName;}
            set 
            {
                // Only a different name recreates the control, so assigning the same name keeps
                // the current instance and its state.
                if (value != controlTypeName)
                {
                    controlTypeName = value;
                    RecreateControl();
                }
            }
        }

        ///<summary>
        ///Свойство для получения объекта элемента управления
        ///</summary>
        [Browsable(false)]
        public Control Control
        {
            get {return control;}
        }

        private void RecreateControl()
        {
            // The old control is disposed before the lookup, so an unresolvable new name leaves
            // this object with no control at all.
            if (control != null)
            {
                control.Dispose();
                control = null;
            }
             
            Type controlType = TypeUtilities.FindType(controlTypeName);

            if (controlType != null && controlType.IsSubclassOf(typeof(Control)))
            {
                // Built through the type's public parameterless constructor; the instance is never
                // placed on a form.
                control = (Control)controlType.GetConstructor(new Type[] {}).Invoke(null);
            }
        }

        private void PaintControl(Graphics g)
        {
            if (control != null)
            {
                Type controlType = control.GetType();

                // SetStyle, GetStyle and WndProc are protected members of Control, so they are
                // reached through reflection with NonPublic and Instance flags.
                MethodInfo setStyleInfo = controlType.GetMethod("SetStyle", BindingFlags.NonPublic | BindingFlags.Instance);
                MethodInfo getStyleInfo = controlType.GetMethod("GetStyle", BindingFlags.NonPublic | BindingFlags.Instance);
                MethodInfo wndProcInfo = controlType.GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
                
                bool wasDoubleBufferStyle = (bool)getStyleInfo.Invoke(control, new object[] { ControlStyles.DoubleBuffer });
                // Double buffering is turned off so the control paints straight onto the supplied
                // device context rather than into its own off-screen buffer; the earlier setting
                // is restored after painting.
                setStyleInfo.Invoke(control, new object[] { ControlStyles.DoubleBuffer, false });

                IntPtr p = g.GetHdc();
                // 0x000F is WM_PAINT, and the HDC goes in wParam so the control paints into g;
                // reading control.Handle creates the window handle if it does not exist yet.
                Message m = Message.Create(control.Handle, 0x000F, p, IntPtr.Zero);
                wndProcInfo.Invoke(control, new object[] { m });
                g.ReleaseHdc(p);                

                setStyleInfo.Invoke(control, new object[] { ControlStyles.DoubleBuffer, wasDoubleBufferStyle });                
            }
        }

        private Image GetControlImage(RectangleF contentRectangle)
        {
            if (control != null)
            {
                // Report units are turned into pixels and truncated, so a content rectangle less
                // than one pixel wide or high gives 0 and no image.
                int width = (int)(contentRectangle.Width / Unit.Pixel.K);
                int height = (int)(contentRectangle.Height / Unit.Pixel.K);

                if (width != 0 && height != 0)
                {
                    control.Width = width;
                    control.Height = height;
                    control.Text = Text;

                    // The control only takes the report fill colour when a Fill is set; otherwise
                    // it keeps its own BackColor.
                    if (Fill != null) 
                        control.BackColor = Fill.GetReplaceColor();

                    Bitmap bitmap = new Bitmap(width, height);

                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        // Pre-filled with white so areas the control leaves unpainted do not stay
                        // transparent.
                        g.FillRectangle(Brushes.White, 0, 0, width, height);
                        PaintControl(g);
                    }
                    return bitmap;
                }
            }
            return null;
        }

        /// <summary>
        /// Отрисовывает содержимое объекта.
        /// </summary>
        /// <param name="args">Параметры отрисовки.</param>
        /// <param name="contentRectangle">Прямоугольник, в котором следует отрисовать содержимое.</param>
        protected override void PaintContent(PaintArguments args, RectangleF contentRectangle)
        {
            Graphics g = args.Graphics;
            
            // A new bitmap is built on every paint and disposed right after drawing; a null image
            // is skipped.
            using (Image image = GetControlImage(contentRectangle)) {
                if (image != null)
                {
                    g.DrawImage(image, contentRectangle.Location);
                }
            }
        }
        
        /// <summary>
        /// Инициализирует объект после его размещения в коллекцию,
        /// например, в коллекцию страницы.
        /// </summary>
        public override void InitNew()
        {
            // Defaults to a check box; the setter creates the control, and the caption starts as
            // the object's name.
            this.ControlTypeName = "System.Windows.Forms.CheckBox";
            this.Text = this.Name;
        }

        /// <summary>
        /// Заполняет свойства объекта производстного образца параметрами текущего контрола.
        /// </summary>
        /// <param name="production">Производственный образец объекта.</param>
        protected override void PopulateProperties(ReportControl production)
        {
            base.PopulateProperties(production);

            Picture pict = production as Picture;
            // Uses the rotated content rectangle so the bitmap matches the area the Picture
            // occupies; the Picture keeps the bitmap, which is not disposed here.
            pict.Image = GetControlImage(GetRotatedContentRectangle(ContentRectangle));
        }
        
        /// <summary>
        /// Производит рендеринг объекта.
        /// </summary>
        public override void Render()
        {
            // Render passes a new Picture to PopulateProperties, places it with RenderLocation and
            // adds it to the engine's current production page.
            Picture pict = new Picture();
            PopulateProperties(pict);
            RenderLocation(pict);
            this.Engine.ProductionPage.Controls.Add(pict);
        }
    }
}
