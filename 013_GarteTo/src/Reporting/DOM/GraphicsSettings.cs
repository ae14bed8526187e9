using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;

namespace GarteTo.Reporting.DOM
{
	#region GraphicsSettings
	/// <summary>
	/// Represents a set of rendering quality settings.
	/// </summary>
	[TypeConverter(typeof(GarteTo.Framework.Utilities.GenericTypeConverter))]
	public class GraphicsSettings : GarteTo.Framework.Atom
	{
	#region Fields
		private CompositingQuality compositingQuality;
		private InterpolationMode interpolationMode;
		private SmoothingMode smoothingMode;
		private System.Drawing.Text.TextRenderingHint textRenderingHint;
	#endregion

	#region Constructors
		/// <summary>
		/// Creates new instance of the <see cref="GarteTo.Reporting.DOM.GraphicsSettings">GraphicsSettings</see> class.
		/// </summary>
		public GraphicsSettings()
		{
		}

		/// <summary>
		/// Creates new instance of the <see cref="GarteTo.Reporting.DOM.GraphicsSettings">GraphicsSettings</see> class.
		/// </summary>
		/// <param name="settings">Instance of instance of the 
		/// <see cref="GarteTo.Reporting.DOM.GraphicsSettings">GraphicsSettings</see> class
		/// which will be copied.</param>
		public GraphicsSettings(GraphicsSettings settings)
		{
			// Fields are assigned directly, not through the setters, so no CheckMutable call runs
			// on the new instance. The source was normalised by its own setters.
			this.interpolationMode = settings.InterpolationMode;
			this.compositingQuality = settings.CompositingQuality;
			this.smoothingMode = settings.SmoothingMode;
			this.textRenderingHint = settings.TextRenderingHint;
		}
	#endregion

	#region Properties
		/// <summary>
		/// Gets or sets value determines the rendering quality of composited images.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "GraphicsSettings.CompositingQuality", "Determines the rendering quality of composited images.")]
		[XSerializable]
		[DefaultValue(CompositingQuality.Default)]
		public CompositingQuality CompositingQuality
		{
			get { return compositingQuality; }
			set
			{
				// CheckMutable runs before the assignment, so if it throws, the previous value
				// stays.
				CheckMutable();
				compositingQuality = value;
				// Invalid is replaced by Default, so the getter never returns Invalid.
				if (compositingQuality == CompositingQuality.Invalid)
					compositingQuality = CompositingQuality.Default;
			}
		}

		/// <summary>
		/// Gets or sets value determines the interpolation mode.
		/// </summary>
		[XSerializable]
		[LocalizableDescription("Reporting.Descriptions", "GraphicsSettings.InterpolationMode", "Determines the interpolation mode.")]
		[DefaultValue(InterpolationMode.Default)]
		public InterpolationMode InterpolationMode
		{
			get { return interpolationMode; }
			set
			{
				CheckMutable();
				interpolationMode = value;
				// Same fallback as CompositingQuality: Invalid is stored as Default.
				if (interpolationMode == InterpolationMode.Invalid)
					interpolationMode = InterpolationMode.Default;
			}
		}

		/// <summary>
		/// Gets or sets value determines the rendering quality.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "GraphicsSettings.SmoothingMode", "Determines the rendering quality.")]
		[XSerializable]
		[DefaultValue(SmoothingMode.Default)]
		public SmoothingMode SmoothingMode
		{
			get { return smoothingMode; }
			set
			{
				CheckMutable();
				smoothingMode = value;
				// Same fallback: Invalid is stored as Default.
				if (smoothingMode == SmoothingMode.Invalid)
					smoothingMode = SmoothingMode.Default;
			}
		}

		/// <summary>
		/// Gets or sets value determines the rendering mode for text.
		/// </summary>
		[DefaultValue(System.Drawing.Text.TextRenderingHint.SystemDefault)]
		[LocalizableDescription("Reporting.Descriptions", "GraphicsSettings.TextRenderingHint", "Determines the rendering mode for text.")]
		[XSerializable]
		public System.Drawing.Text.TextRenderingHint TextRenderingHint
		{
			get { return textRenderingHint; }
			set
			{
				CheckMutable();
				// TextRenderingHint has no Invalid member, so the value is stored without a
				// fallback.
				textRenderingHint = value;
			}
		}
	#endregion

	#region Methods
		/// <summary>
		/// Must match the DefaultValue attributes above. All four defaults have the underlying
		/// value 0, so a newly constructed instance already reports true.
		/// </summary>
		internal bool IsDefault() 
		{
			return CompositingQuality == CompositingQuality.Default &&
				InterpolationMode == InterpolationMode.Default &&
				SmoothingMode == SmoothingMode.Default &&
				TextRenderingHint == System.Drawing.Text.TextRenderingHint.SystemDefault;
		}

		/// <summary>
		/// Implements the ICloneable interface and returns a copy of this object.
		/// </summary>
		/// <returns>A copy of this object.</returns>
		public override object Clone()
		{
			// The copy carries all four settings.
			return new GraphicsSettings(this);
		}
	#endregion
	}
	#endregion
}
