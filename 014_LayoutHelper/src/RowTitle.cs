using System;

namespace LayoutHelper
{
    /// <summary>
    /// A title a layout script sets for the rows of one page (LD.AddTitle, LD.Titles).
    /// </summary>
    public class RowTitle
    {
    }
}
