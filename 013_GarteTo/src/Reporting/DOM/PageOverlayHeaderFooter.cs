/*
 * Defines three report bands: an overlay and a page header, both placed at the top of the page
 * render area, and a footer that can be pushed to the bottom of the page. Each band places the
 * engine caret or adjusts the page render area that it shares with the engine. PageHeader shrinks
 * that area from the top by its rendered height, so later content starts below it. PageOverlay
 * reserves no space. Footer, allowed only inside data bands, can move to a new column or page when
 * it does not fit, then renders through the base band.
 */
namespace GarteTo.Reporting.DOM
{
    using System.Drawing;

    using GarteTo.Framework.Drawing;
    using GarteTo.Framework.Drawing.Design;
    using GarteTo.Reporting.Export;

    [ToolboxImage(typeof(PageOverlay))]
    public class PageOverlay : PageBand
    {
        #region SectionCaption

        protected override Color GetSectionCaptionColor()
        {
            return Color.Lavender;
        }
        #endregion

        protected override void CalculateCaretPosition()
        {
            // The overlay starts at the left edge (x 0) and at the top of the current render area.
            Engine.Caret = new Vector(0, Engine.PageRenderArea.Y);
        }

        protected override void UpdatePageArea()
        {
        }
    }

    [ToolboxImage(typeof(PageHeader))]
    public class PageHeader : PageBand
    {
        protected override void CalculateCaretPosition()
        {
            Engine.Caret = new Vector(0, Engine.PageRenderArea.Y);
        }


        public override int SortPriority
        {
            get
            {
                return 0;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public virtual bool ProcessAggregatesAfter
        {
            get { return false; }
        }

        protected override void UpdatePageArea()
        {
            VectorRectangle rect = Engine.PageRenderArea;
            // With an area at Y 50 and height 1000 and a RenderHeight of 80, the area becomes Y
            // 130 and height 920.
            rect.Y += RenderHeight;
            rect.Height -= RenderHeight;
            Engine.PageRenderArea = rect;
        }

    }


    [ToolboxImage(typeof(Footer))]
    public class Footer : DetailBase
    {
        /// <summary>
        /// Its initial value matches the DefaultValue attribute on the property.
        /// </summary>
        private bool placeInBottom = false;
        [System.ComponentModel.Category("Render")]
        [GarteTo.Framework.Serialization.XSerializable]
        [System.ComponentModel.DefaultValue(false)]
        [GarteTo.Framework.Localization.LocalizableDescription("Reporting.Descriptions", "Footer.PlaceInBottom", "Places footer at the bottom of the page")]
        public bool PlaceInBottom
        {
            get { return placeInBottom; }
            set { placeInBottom = value; }
        }


        #region SectionCaption
        protected override Color GetSectionCaptionColor()
        {
            return Color.Lavender;
        }
        #endregion

        public override int SortPriority
        {
            get
            {
                return 1000;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public virtual bool ProcessAggregatesAfter
        {
            get { return false; }
        }

        public override void Render()
        {
            if (PlaceInBottom)
            {
                // The height must be known before it is compared with the free space.
                CalculateRenderHeight();

                // The footer moves only when it would not fit and cannot be split; a breakable
                // footer renders where it is.
                if (Engine.FreeHeight < RenderHeight + MinSpaceAfter && !CanBreak)
                {
                    // Multi-column layouts try the next column before starting a new page.
                    if (Engine.ColumnsCount > 1)
                        Engine.NewColumn();
                    else
                        Engine.NewPage(SydeBySide);

                    // After the move, the conditions are checked again, and the footer is skipped
                    // if they fail.
                    if (!CheckConditions())
                        return;
                }
                // When it fits, pads used height so the footer ends at the bottom, leaving MinSpaceAfter below
                // it. For example, with FreeHeight 300, RenderHeight 80 and MinSpaceAfter 20,
                // UsedHeight grows by 200.
                if (Engine.FreeHeight > RenderHeight + MinSpaceAfter)
                    Engine.UsedHeight += Engine.FreeHeight - (RenderHeight + MinSpaceAfter);
            }
            // A footer without PlaceInBottom goes straight to this step.
            base.Render();
        }

        public override bool IsValidParent(ReportControl c)
        {
            return c is DataBandBase;
        }
    }

}
