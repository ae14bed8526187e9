using System.ComponentModel;

using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// RegularBandBase - base class for bands, it's data driven
	/// </summary>
	public class RegularBandBase : BandBase, IRegularBand
	{		
		internal bool SydeBySide
		{
			get 
			{
				// Looks through ancestors only while they derive from RegularBandBase; any other
				// kind of parent ends the chain with false.
				if (GetType() == typeof(SideBySide)) return true;

				return 
					(Parent.GetType().IsSubclassOf(typeof(RegularBandBase))) && 
					((RegularBandBase)Parent).SydeBySide;
			}
		}
		
		/// <summary>
		/// The page and column break flags all default to false, matching their DefaultValue
		/// attributes.
		/// </summary>
		private bool newPageBefore;
		
		private bool newPageAfter;
		
		private bool newColumnBefore;
		
		private bool newColumnAfter;

		/// <summary>
		/// Indicates whether new page should be started for rendering current band.
		/// </summary>
		[DefaultValue(false)]
		[LocalizableDescription("Reporting.Descriptions","RegularBandBase.NewPageBefore","Indicates whether the band should be rendered on a new page.")]
		[Category("Render")]
		[XSerializable]
		[ReportBindable]
		public  bool NewPageBefore 
		{
			get { return newPageBefore; }
			set { newPageBefore = value; }
		}
		
		/// <summary>
		/// Indicates whether new page should be started after rendering the content of the current band.
		/// </summary>
		[Category("Render")]
		[ReportBindable]
		[LocalizableDescription("Reporting.Descriptions","RegularBandBase.NewPageAfter","Indicates whether a new page should be inserted after the band's content.")]
		[XSerializable]
		[DefaultValue(false)]
		public bool NewPageAfter
		{
			get { return newPageAfter; }
			set { newPageAfter = value; }
		}

		/// <summary>
		/// Indicates whether new column should be started before rendering band.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions","RegularBandBase.NewColumnBefore", "Indicates whether a new column should be started for the band's content rendering.")]
		[ReportBindable]
		[Category("Render")]
		[XSerializable]
		[DefaultValue(false)]
		public bool NewColumnBefore 
		{
			get { return newColumnBefore; }
			set { newColumnBefore = value; }
		}

		/// <summary>
		/// Indicates whether new column should be started after rendering band.
		/// </summary>
		[ReportBindable]
		[DefaultValue(false)]
		[LocalizableDescription("Reporting.Descriptions","RegularBandBase.NewColumnAfter","Indicates whether a new column should be inserted after the band's content.")]
		[Category("Render")]
		[XSerializable]
		public bool NewColumnAfter 
		{
			get { return newColumnAfter; }
			set { newColumnAfter = value; }
		}

		/// <summary>
		/// Returns true if @c is VisualControl or CrossBand
		/// </summary>
		/// <param name="c">control should be checked</param>
		public override bool IsValidChild(ReportControl c)
		{
			// Unlike Section, cross bands are accepted here as well as visual controls.
			return c is VisualControl || c is CrossBand;
		}

		public RegularBandBase() : base()
		{
		}
		
	}
	
}
