/*
 * Shows a borderless, semi-transparent, topmost WPF window at the bottom right of the primary
 * screen, with a background image and one status line of text. GetSplash hands out one shared
 * instance and SetMessage updates its text. Close clears the shared reference, so the next
 * GetSplash builds a fresh window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using privoRa.Loader.Data;
using System.Data.Common;
using SAPbobsCOM;
using SwissAddonFramework;
using System.Windows.Media;
using System.Windows.Input;

namespace privoRa.Loader
{ 
    public class Splash: Window
    {
        protected static Splash splash = null;

        private TextBlock txt;

        public static Splash GetSplash()
        {
            if (splash == null)
            {
                splash = new Splash();
            }

            return splash;
        }

        /// <summary>
        /// The window size is taken from the image so the background fills it exactly.
        /// </summary>
        public Splash()
        {
            
            this.AllowsTransparency = true;
            this.WindowStyle = WindowStyle.None;
            this.Background = Brushes.Transparent;
            this.Opacity = 0.9;
            this.ShowInTaskbar = false;
            this.Topmost = true;
            this.MouseUp += new MouseButtonEventHandler(Splash_MouseUp);
            ImageSourceConverter isc = new ImageSourceConverter();
            ImageSource tmp = (ImageSource)isc.ConvertFromString(GetPackURI());
            this.Width = tmp.Width;
            this.Height = tmp.Height;
            // Subtracting the window size from the working area places the window in the bottom
            // right corner; with a 1920 by 1040 working area and a 400 by 300 image, left is 1520
            // and top is 740.
            int top = (int)(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - this.Height);
            int left = (int)(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - this.Width);
            this.Top = top;
            this.Left = left;

            
            txt = new TextBlock();
            // Message Colour
            txt.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(120, 123, 124));

            
            // Message position
            txt.Margin = new Thickness(87, 0, 10, 0);


            //Grid background
            Grid gridRoot = new Grid();
            gridRoot.Background = new ImageBrush(tmp);
            RowDefinition rowInfo = new RowDefinition();
            gridRoot.RowDefinitions.Add(rowInfo);
            RowDefinition rowData = new RowDefinition();
            // The first row takes the remaining height, and the message sits in row 1, a 23-unit
            // strip along the bottom of the image.
            rowData.Height = new GridLength(23);
            gridRoot.RowDefinitions.Add(rowData);
            StackPanel root = new StackPanel();
            root.HorizontalAlignment = HorizontalAlignment.Center;
            root.Children.Add(txt);
            gridRoot.Children.Add(root);
            Grid.SetRow(root,1);
            this.Content = gridRoot;
            this.UpdateLayout();
        }

        void Splash_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private string GetPackURI()
        {
            string lang = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            if (lang == "de")
            {
                return @"pack://application:,,,/Loader;component/Images/splash.png";
            }
            else
            {
                // We only have german....
                return @"pack://application:,,,/Loader;component/Images/splash.png";
            }
        }
        
        public void SetMessage(String msg)
        {
            txt.Text = msg;
            // Pumps pending window messages so the new text can appear while the caller keeps the
            // thread busy.
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Because this hides rather than overrides Window.Close, only calls made through a Splash
        /// reference clear the shared instance.
        /// </summary>
        public new void Close()
        {
            splash = null;
            base.Close();
        }
    }

    
}
