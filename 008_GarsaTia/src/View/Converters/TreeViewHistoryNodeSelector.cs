/*
 * Chooses the WPF style for each history tree node from the runtime type of the node's item.
 */
using System.Windows.Controls;
using System.Windows;
using GarsaTia.Data;

namespace GarsaTia.View.Converters
{
    class TreeViewHistoryNodeSelector : StyleSelector
    {
        public Style DateStyle { get; set; }
        public Style CategoryStyle { get; set; }
        public Style SearchObjectStyle { get; set; }

        /// <summary>
        /// HistoryDataItem is tested before DataItem, so if it derives from DataItem its nodes
        /// still get DateStyle. Any other item, including null, gets SearchObjectStyle.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is HistoryDataItem)
            {
                return this.DateStyle;
            }
            else if (item is DataItem)
            {
                return this.CategoryStyle;
            }
            else
            {
                return this.SearchObjectStyle;
            }
        }
    }
}
