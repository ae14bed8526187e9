using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// Paper sizes of a page; the names match System.Drawing.Printing.PaperKind, so the two can be
	/// compared by name.
	/// </summary>
	public enum PaperKind
	{
		Custom = 0, Letter = 1, LetterSmall = 2, Tabloid = 3, Ledger = 4, Legal = 5, Statement = 6,
		Executive = 7, A3 = 8, A4 = 9, A4Small = 10, A5 = 11, B4 = 12, B5 = 13, Folio = 14,
		Quarto = 15, Standard10x14 = 16, Standard11x17 = 17, Note = 18, Number10Envelope = 20,
		DLEnvelope = 27, C5Envelope = 28, C4Envelope = 30, A6 = 70
	}

	public enum PageOrientation
	{
		Portrait,
		Landscape
	}

	/// <summary>
	/// A page of a report: in a template it holds the bands, in a rendered document the produced
	/// controls at their places on the sheet. Sizes are in the internal unit (1/300 inch).
	/// </summary>
	[ToolboxImage(typeof(Page))]
	public class Page : ContainerControl
	{
		private PaperKind paperKind = PaperKind.A4;
		private PageOrientation orientation = PageOrientation.Portrait;
		private Vector customSize = new Vector(Unit.Convert(210, Unit.Millimeter, Unit.InternalUnit), Unit.Convert(297, Unit.Millimeter, Unit.InternalUnit));
		private Margins margins = new Margins(Unit.Convert(10, Unit.Millimeter, Unit.InternalUnit));

		public Page() : base()
		{
		}

		[XSerializable]
		[DefaultValue(PaperKind.A4)]
		[Category("Layout")]
		[RefreshProperties(RefreshProperties.All)]
		[LocalizableDescription("Reporting.Descriptions", "Page.PaperKind", "Determines the paper size of the page.")]
		public PaperKind PaperKind
		{
			get { return paperKind; }
			set { paperKind = value; }
		}

		[XSerializable]
		[DefaultValue(PageOrientation.Portrait)]
		[Category("Layout")]
		[RefreshProperties(RefreshProperties.All)]
		[LocalizableDescription("Reporting.Descriptions", "Page.Orientation", "Determines the page orientation.")]
		public PageOrientation Orientation
		{
			get { return orientation; }
			set { orientation = value; }
		}

		[XSerializable]
		[Category("Layout")]
		[LocalizableDescription("Reporting.Descriptions", "Page.CustomSize", "Determines the page size when the paper kind is Custom.")]
		public Vector CustomSize
		{
			get { return customSize; }
			set { customSize = value; }
		}

		[XSerializable]
		[Category("Layout")]
		[LocalizableDescription("Reporting.Descriptions", "Page.Margins", "Determines the page margins.")]
		public Margins Margins
		{
			get { return margins; }
			set { margins = value; }
		}

		/// <summary>
		/// Portrait size of a paper kind in millimeters.
		/// </summary>
		private static Vector GetPaperSize(PaperKind kind)
		{
			switch (kind)
			{
				case PaperKind.Letter: case PaperKind.LetterSmall: case PaperKind.Note: return new Vector(215.9, 279.4);
				case PaperKind.Legal: return new Vector(215.9, 355.6);
				case PaperKind.Tabloid: case PaperKind.Ledger: case PaperKind.Standard11x17: return new Vector(279.4, 431.8);
				case PaperKind.Statement: return new Vector(139.7, 215.9);
				case PaperKind.Executive: return new Vector(184.15, 266.7);
				case PaperKind.A3: return new Vector(297, 420);
				case PaperKind.A5: return new Vector(148, 210);
				case PaperKind.A6: return new Vector(105, 148);
				case PaperKind.B4: return new Vector(250, 353);
				case PaperKind.B5: return new Vector(182, 257);
				case PaperKind.Folio: return new Vector(215.9, 330.2);
				case PaperKind.Quarto: return new Vector(215, 275);
				case PaperKind.Standard10x14: return new Vector(254, 355.6);
				case PaperKind.Number10Envelope: return new Vector(104.775, 241.3);
				case PaperKind.DLEnvelope: return new Vector(110, 220);
				case PaperKind.C5Envelope: return new Vector(162, 229);
				case PaperKind.C4Envelope: return new Vector(229, 324);
				default: return new Vector(210, 297);
			}
		}

		/// <summary>
		/// Portrait size of a paper kind in the internal unit (the designer's paper list shows it).
		/// </summary>
		public static Vector GetPageSize(PaperKind kind)
		{
			Vector mm = GetPaperSize(kind);
			return new Vector(Unit.Convert(mm.X, Unit.Millimeter, Unit.InternalUnit), Unit.Convert(mm.Y, Unit.Millimeter, Unit.InternalUnit));
		}

		/// <summary>
		/// The sheet size after orientation: a landscape page swaps width and height.
		/// </summary>
		[Browsable(false)]
		public Vector PageSize
		{
			get
			{
				Vector size;
				if (paperKind == PaperKind.Custom)
					size = customSize;
				else
					size = GetPageSize(paperKind);
				if (orientation == PageOrientation.Landscape)
					size = new Vector(size.Y, size.X);
				return size;
			}
		}

		/// <summary>
		/// The width bands take in the template: the whole sheet width.
		/// </summary>
		[Browsable(false)]
		public Vector TemplateSize
		{
			get { return PageSize; }
		}

		protected override VectorRectangle ReCalculateBounds(VectorRectangle currentBounds)
		{
			return new VectorRectangle(new Vector(0, 0), PageSize);
		}

		/// <summary>
		/// The printable area: the sheet less its margins, in page coordinates.
		/// </summary>
		public VectorRectangle GetInternalRectangle()
		{
			Vector size = PageSize;
			return new VectorRectangle(margins.Left, margins.Top,
				size.X - margins.Left - margins.Right, size.Y - margins.Top - margins.Bottom);
		}

		public override bool IsValidChild(ReportControl c)
		{
			return c is BandBase;
		}

		internal void RaiseGenerateScript()
		{
			RaiseGenerate();
		}

		protected override ReportControl CreateBlankControl()
		{
			return new Page();
		}

		protected override void PopulateProperties(ReportControl production)
		{
			base.PopulateProperties(production);
			Page page = (Page)production;
			page.PaperKind = PaperKind;
			page.Orientation = Orientation;
			page.CustomSize = CustomSize;
			page.Margins = Margins;
			page.Visible = Visible;
		}

		/// <summary>
		/// Bands of this page sorted for rendering: lower SortPriority first, then from top to bottom.
		/// </summary>
		internal IRegularBand[] GetSortedBands()
		{
			ArrayList bands = new ArrayList();
			foreach (ReportControl control in Controls)
			{
				if (control is IRegularBand)
					bands.Add(control);
			}
			IRegularBand[] array = (IRegularBand[])bands.ToArray(typeof(IRegularBand));
			for (int i = 0; i < array.Length; i++)
			{
				for (int j = i + 1; j < array.Length; j++)
				{
					if ((array[i].SortPriority > array[j].SortPriority) ||
						((array[i].SortPriority == array[j].SortPriority) &&
						(((ReportControl)array[i]).Location.Y > ((ReportControl)array[j]).Location.Y)))
					{
						IRegularBand temp = array[i];
						array[i] = array[j];
						array[j] = temp;
					}
				}
			}
			return array;
		}

		/// <summary>
		/// Renders the template page: a first production page, then every band that is not a page
		/// band. The engine starts further pages through RenderInstance as the bands need them.
		/// </summary>
		public override void Render()
		{
			RaiseGenerate();
			// A page its script hides produces nothing; the document then does not move on.
			if (!Visible)
				return;
			Engine.TemplatePage = this;
			RenderInstance();
			Engine.isFirstPageInstance = true;
			foreach (IRegularBand band in GetSortedBands())
			{
				if (!(band is PageBand))
					((ReportControl)band).Render();
			}
		}

		/// <summary>
		/// Starts a new production page from this template and renders the page bands on it
		/// (page header, page footer, overlay).
		/// </summary>
		public Page RenderInstance()
		{
			Page production = (Page)CreateBlankControl();
			PopulateProperties(production);
			production.Parent = Engine.ProductionDocument;
			Engine.RenderPage(production);
			foreach (IRegularBand band in GetSortedBands())
			{
				if (band is PageBand && ((ReportControl)band).Visible)
					((ReportControl)band).Render();
			}
			return production;
		}
	}

	/// <summary>
	/// The pages of a document; a page added here gets the document as its parent.
	/// </summary>
	[Serializable]
	public class PageCollection : CollectionBase
	{
		private Document owner;

		public PageCollection()
		{
		}

		public PageCollection(Document owner)
		{
			this.owner = owner;
		}

		public Page this[int index]
		{
			get { return (Page)List[index]; }
		}

		public int Add(Page page)
		{
			return List.Add(page);
		}

		public void AddRange(Page[] pages)
		{
			foreach (Page page in pages)
				Add(page);
		}

		public void Insert(int index, Page page)
		{
			List.Insert(index, page);
		}

		public void Remove(Page page)
		{
			List.Remove(page);
		}

		public bool Contains(Page page)
		{
			return List.Contains(page);
		}

		public int IndexOf(Page page)
		{
			return List.IndexOf(page);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			if (owner != null)
				((Page)value).Parent = owner;
			base.OnInsertComplete(index, value);
		}
	}
}
