using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Resources;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;

namespace GarteTo.Reporting.DOM
{
    /// <summary>
    /// Defines formatting options used by the Layouter.
    /// </summary>
    public class Style : IDisposable, ICloneable
    {
        /// <summary>
        /// Style name.
        /// </summary>
        string name = string.Empty;

        /// <summary>
        /// RenderFont used by the style.
        /// </summary>
        FontDescriptor font = new FontDescriptor("Arial", 12F);

        /// <summary>
        /// Fill used by the style.
        /// </summary>
        Fill fill;

        /// <summary>
        /// Text Fill used by the style.
        /// </summary>
        Fill textFill;

        /// <summary>
        /// Border used by the style.
        /// </summary>
        Border border;

        /// <summary>
        /// Text alignment.
        /// </summary>
        ContentAlignment textAlign = ContentAlignment.MiddleCenter;

        /// <summary>
        /// Style name.
        /// </summary>
        [XSerializable]
        [DefaultValue("")]
        [Category("Appearance")]
        [Description("Get and set font value")]
        [LocalizableDescription("Reporting.Descriptions", "Style.Name",
             "Determines name of the given style.")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// RenderFont used by the style.
        /// </summary>
        [XSerializable]
        [Category("Appearance")]
        [Description("Get and set font value")]
        [LocalizableDescription("Reporting.Descriptions", "Style.Font",
             "Determines the font defined by the style.")]
        public FontDescriptor Font
        {
            get { return font; }
            set { font = value; }
        }

        /// <summary>
        /// Fill used by the style.
        /// </summary>
        [XSerializable]
        [DefaultValue(null)]
        [Category("Appearance")]
        [Description("Get and set fill style")]
        [LocalizableDescription("Reporting.Descriptions", "Style.Fill",
             "Determines the fill pattern defined by the style.")]
        public Fill Fill
        {
            get { return fill; }
            // The setter stores the result of Atom.GetImmutableOrNull, not the passed object, so
            // the getter may return a different instance. A null value, or a result that is not a
            // Fill, leaves the field null.
            set { fill = Atom.GetImmutableOrNull(value) as Fill; }
        }

        /// <summary>
        /// Text Fill used by the style.
        /// </summary>
        [XSerializable]
        [DefaultValue(null)]
        [Category("Appearance")]
        [Description("Get and set text fill style")]
        [LocalizableDescription("Reporting.Descriptions", "Style.TextFill",
             "Determines the text fill pattern defined by the style.")]
        public Fill TextFill
        {
            get { return textFill; }
            // Like Fill, this stores the result of Atom.GetImmutableOrNull, so the stored text
            // fill may differ from the object assigned.
            set { textFill = Atom.GetImmutableOrNull(value) as Fill; }
        }

        /// <summary>
        /// Border used by the style.
        /// </summary>
        [XSerializable]
        [DefaultValue(null)]
        [Category("Appearance")]
        [Description("Get and set border style")]
        [LocalizableDescription("Reporting.Descriptions", "Style.Border",
             "Determines the border defined by the style.")]
        public Border Border
        {
            get { return border; }
            // The border is stored as given, unlike the fills, so the caller and this style share
            // the same instance.
            set { border = value; }
        }

        /// <summary>
        /// Text alignment.
        /// </summary>
        [XSerializable]
        [Category("Appearance")]
        [DefaultValue(ContentAlignment.MiddleCenter)]
        [LocalizableDescription("Reporting.Descriptions", "Style.TextAlign",
             "Determines the text alignment of the style.")]
        public ContentAlignment TextAlign
        {
            get { return textAlign; }
            set { textAlign = value; }
        }

        /// <summary>
		/// Returns style name
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Shown as the style's display text, so an unnamed style shows as an empty string.
			return this.name;
		}

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Border, fills and font are copied, so disposing or editing the clone leaves this
            // style untouched. If this style has no font, the clone keeps the default Arial 12
            // font rather than null.
            Style c = new Style();
            if (this.Border != null) c.Border = (Border)this.Border.Clone();
            if (this.Fill != null) c.Fill = (Fill)this.Fill.Clone();
            if (this.Font != null) c.Font = new FontDescriptor(this.Font);
            c.Name = this.Name;
            if (this.TextFill != null) c.TextFill = (Fill)this.TextFill.Clone();
            c.TextAlign = this.TextAlign;
            return c;
        }

        #region IDisposable Members
        /// <summary>
        /// Disposes the object resources.
        /// </summary>
        public void Dispose()
        {
            // Only the font holds resources here. Nulling it makes a second Dispose do nothing,
            // but afterwards Font returns null and Clone falls back to the default font.
            if (font != null)
            {
                font.Dispose();
                font = null;
            }
        }
        #endregion
    }
}
