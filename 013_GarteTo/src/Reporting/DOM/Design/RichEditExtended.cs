using System;
using System.Windows.Forms;
using GarteTo.Reporting.Designer;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace GarteTo.Reporting.DOM.Design
{
    /// <summary>
    /// Поле ввода, использующее элемент RICHEDIT50W из библиотеки msftedit.dll,
    /// если эта библиотека доступна.
    /// </summary>
    [ToolboxItem(false)]
    public class RichEditExtended: RichTextBox
    {

        /// <summary>
        /// Данная функция обращается к Kernel32 и возвращает указатель библиотеки.
        /// В случае неудачи возвращается 0.
        /// Мы используем эту функцию для определения доступности библиотеки msftedit.dll
        /// функция получает указатель.
        /// </summary>
    	[DllImport("kernel32.dll", EntryPoint = "LoadLibrary", CharSet = CharSet.Auto)]
        private static extern IntPtr LoadLibrary(
        string lpFileName   // имя файла модуля
        );

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;

                // RICHEDIT50W is registered by msftedit.dll, so it is requested only after the
                // load succeeds. On IntPtr.Zero the base class name stays. The handle is never
                // freed here.
                if (LoadLibrary("msftedit.dll") != IntPtr.Zero)
                {
                    createParams.ClassName = "RICHEDIT50W";
                }

                return createParams;
            }
        }
    }
}
