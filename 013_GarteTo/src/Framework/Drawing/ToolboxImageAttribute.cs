/*
 * Gives a class its toolbox images in three sizes, loaded from resources embedded in the class's
 * own assembly. The constructor loads the small, medium and large images once, while the attribute
 * is built. The static GetImage(Type, mode) is the lookup entry point. It tries this attribute
 * declared on the type, then inherited ones, then a ToolboxBitmapAttribute. When all of those give
 * nothing, it scales the framework's default toolbox bitmap to 16, 24 or 32 pixels to match the
 * display mode.
 */
using System;
using System.Reflection;
using System.Drawing;
namespace GarteTo.Framework.Drawing
{
    /// <summary>
    /// Attribute to display image in toolbox.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ToolboxImageAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ToolboxImageAttribute"/> class.
        /// </summary>
        /// <param name="type">Type.</param>
        public ToolboxImageAttribute(Type type)
        {
            // Resource names come from the simple type name plus a size suffix, so a type named
            // Foo is served by resources whose names contain ".FooSmall.", ".FooMedium." and
            // ".FooLarge.".
            string nameSmall = type.Name + "Small";
            string nameMedium = type.Name + "Medium";
            string nameLarge = type.Name + "Large";

            // Each image is read eagerly here and stays null when no matching resource exists.
            smallImage = GetImageFromResource(type, nameSmall);
            mediumImage = GetImageFromResource(type, nameMedium);
            largeImage = GetImageFromResource(type, nameLarge);
        }

        #region private fields...
        private Image smallImage;
        private Image mediumImage;
        private Image largeImage;
        #endregion

        #region statics...
        /// <summary>
        /// Scans every manifest resource name in the type's assembly and opens the matching stream.
        /// It returns null when no name matches or when no stream is returned.
        /// </summary>
        private static Image GetImageFromResource(Type type, string name)
        {
            if (name == null || name == "")
            {
                return null;
            }

            string resourceName = "";

            string [] resources = type.Module.Assembly.GetManifestResourceNames();

            foreach (string res in resources)
            {
                // The dots on both sides keep "FooSmall" from matching "BarFooSmallX"; for example
                // "Assembly.Images.FooSmall.png" matches. The loop does not stop at a match, so
                // the last matching name wins.
                if (res.Contains("." + name + "."))
                {
                    resourceName = res;
                }
            }

            if (resourceName == "")
            {
                return null;
            }

            Image image = null;

            System.IO.Stream stream = type.Module.Assembly.GetManifestResourceStream(resourceName);
            if (stream != null)
            {
                image = Image.FromStream(stream);
            }
            return image;
        }

        /// <summary>
        /// Returns the image cached by the constructor; a mode other than the three sizes gives
        /// null.
        /// </summary>
        public System.Drawing.Image GetImage(ToolButtonsDisplayMode mode)
        {
            switch (mode)
            {
                case ToolButtonsDisplayMode.Small: return smallImage;
                case ToolButtonsDisplayMode.Medium: return mediumImage;
                case ToolButtonsDisplayMode.Large: return largeImage;
            }

            return null;
        }

        public System.Drawing.Image GetSmallImage()
        {
            return smallImage;
        }

        /// <summary>
        /// Reads only the first attribute found. A ToolboxBitmapAttribute is consulted only when no
        /// ToolboxImageAttribute exists at this inheritance level, and its image is returned at
        /// whatever size it has.
        /// </summary>
        private static Image GetImage(Type controlType, ToolButtonsDisplayMode mode, bool inherit)
        {
            Image img = null;
            object[] attrs = controlType.GetCustomAttributes(typeof(ToolboxImageAttribute), inherit);

            if (attrs.Length > 0)
            {
                ToolboxImageAttribute tblvAttr = (ToolboxImageAttribute)attrs[0];

                if (tblvAttr != null)
                {
                    img = tblvAttr.GetImage(mode);
                }
            }
            else
            {
                attrs = controlType.GetCustomAttributes(typeof(ToolboxBitmapAttribute), inherit);
                if (attrs.Length > 0)
                {
                    ToolboxBitmapAttribute tblbAttr = (ToolboxBitmapAttribute)attrs[0];
                    img = tblbAttr.GetImage(controlType);
                }
            }
            return img;
        }
       

      
        public static Image GetImage(Type controlType, ToolButtonsDisplayMode mode)
        {
            Image img = null;
            // Attributes declared directly on the type take priority; inherited ones are searched
            // only when the direct search yields no image.
            img = GetImage(controlType, mode, false);

            if (img == null)
            {
                img = GetImage(controlType, mode, true);
            }

            if (img == null)
            {
                // code to provide backward compatibility, if Image was not found then we default to the one provided by .Net
                img = ToolboxBitmapAttribute.Default.GetImage(controlType);
                // The default bitmap is scaled so callers still get the size the mode asks for.
                img = ConvertImage(img, mode);
            }

            return img;
        }

       
      
        /// <summary>
        /// Scales to 16, 24 or 32 pixels square for Small, Medium or Large; any other mode returns
        /// null.
        /// </summary>
        private static Image ConvertImage(Image image, ToolButtonsDisplayMode mode)
        {
            Bitmap converted = null;
            switch (mode)
            {
                case ToolButtonsDisplayMode.Small: converted = new Bitmap(image, 16, 16); break;
                case ToolButtonsDisplayMode.Medium: converted = new Bitmap(image, 24, 24); break;
                case ToolButtonsDisplayMode.Large: converted = new Bitmap(image, 32, 32); break;
            }

            return converted;
        }
        #endregion
    }
}
