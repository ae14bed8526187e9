using System;
using System.Collections.Generic;

using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Rendering;
using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.DOM
{
    /// <summary>
    /// Represents a band, which can contain other report bands as child controls.
    /// </summary>
    /// <seealso cref="GarteTo.Reporting.DOM.ReportControl"/>
    /// <example>
    /// <b>Using the band container class for creating a report with groupping data.</b>
    /// <para>In this example we create a report which prints data records
    /// from data source. We'll group the recors by the Customer field. Each
    /// time as the customer changes we will change the backgound color of the
    /// header band and insert a new page (if it's not the first record of the
    /// dataset).</para>
    /// <code>
    ///int categoryCount = 0;
    ///public override void GroupBandSlot(int number)
    ///{
    ///    String customer = this["Customer"].ToString();
    ///    groupBand1.BandProperties.BackgroundColor = categoryCount % 2 == 0 
    ///        ? Color.White : Color.Gainsboro;
    ///    if (groupBand1.PrintOnEveryPage == true && number > 1)
    ///        NewPage();
    ///    categoryCount++;
    ///    customerTextBox.Text = customer;
    ///}
    ///        
    ///private void Form1_Load(object sender, System.EventArgs e)
    ///{
    ///    this.reportSource.Source = 
    ///         new GarteTo.Reporting.DOM.ReportXtraSource(this);
    ///    this.reportSource.Source.Create();
    ///    this.reportSource.Manager.SourceFileName = @"..\..\templates\sales.srt";
    ///    this.previewControl.PreviewDocumentSource = this.reportSource;
    ///    this.previewControl.PreviewDocument.Draw();
    ///}
    /// </code>	
    /// </example>
    [GarteTo.Framework.Drawing.ToolboxImage(typeof(GarteTo.Reporting.DOM.BandContainer))]
    public class BandContainer : RegularBand
    {
        /// <summary>
        /// Draws the control and its child controls.
        /// </summary>
        public override void Render()
        {
            // Generate is raised before the visibility and condition checks. Its handlers
            // therefore run even when the band ends up printing nothing, and they can change
            // Visible or the conditions before these are tested.
            this.RaiseGenerate();

            #region Render
            if (Visible)
            {
                if (CheckConditions())
                {
                    // The "before" breaks run column first, then page. The "after" breaks mirror
                    // this in reverse, page first, then column.
                    if (this.NewColumnBefore)
                        this.Engine.NewColumn();
                    if (this.NewPageBefore)
                        this.Engine.NewPage();

                    // Children render in the order GetSortedBands returns, which need not be their
                    // order in Controls.
                    IRegularBand[] childrens = GetSortedBands(this.Controls);
                    foreach (RegularBandBase control in childrens )
                    {
                        control.Render();
                    }

                    if (this.NewPageAfter)
                        this.Engine.NewPage();
                    if (this.NewColumnAfter)
                        this.Engine.NewColumn();
                }
            }
            #endregion
        }

        /// <summary>
        /// Determines whether the specified control is valid child.
        /// </summary>
        /// <param name="c">The control check which is it valid chield control.</param>
        /// <returns>
        /// true if the specified control is valid child; otherwise, false.
        /// </returns>
        public override bool IsValidChild(ReportControl c)
        {
            // Only bands can be nested here. Every other kind of report control is rejected as a
            // child.
            return c is RegularBandBase;
        }
    }
}
