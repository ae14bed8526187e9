namespace GarteTo.Charts.Design
{
    using System.Drawing.Design;
    
    /// <summary>
    /// Provides members for design and modelling a chart area.
    /// </summary>
    [GarteTo.Framework.ExcludeDocumentation]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ChartAreaDesigner 
        : GarteTo.Charts.Design.RectangleCompositeDesigner
    {
        #region Properties

        /// <summary>
        /// The associated chart area instance.
        /// </summary>
        public ChartArea ChartArea
        {
            get
            {
                // This is a direct cast, so it throws InvalidCastException when the designed
                // element is not a ChartArea.
                return (ChartArea)this.Element;
            }
        }
		#endregion // Properties
  
        /// <summary>
        /// Initializes a new instance of the <b>ChartAreaDesigner</b> class.
        /// </summary>
        public ChartAreaDesigner()
        {
        }

        /// <inheritdoc/>
        public override void InitNew()
        {
            // The base initialisation runs first, then the contrast palette is applied. Only newly
            // created areas get it; loaded areas keep their own palette.
            base.InitNew();
            this.ChartArea.Palette = new PaletteContrast();
        }
    }
}
