using System.Collections.Generic;
using System.Linq;

namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// The columns of a matrix by uid, or by position.
    /// </summary>
    public class MatrixColumns : Dictionary<string, MatrixColumn>
    {
        public MatrixColumn this[int index]
        {
            get { return Values.ElementAt(index); }
        }
    }
}
