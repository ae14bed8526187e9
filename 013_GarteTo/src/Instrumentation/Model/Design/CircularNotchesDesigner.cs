using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;

using GarteTo.Framework.Model.Design;
using GarteTo.Instrumentation.Model;
using System.Runtime.InteropServices;

namespace GarteTo.Instrumentation.Model.Design
{
    /// <summary>
    /// Provides functionality to visually edit the state of the <see cref="CircularNotches"/>.
    /// </summary>
    [ComVisible(true)]
    [ExcludeDocumentation]
    public class CircularNotchesDesigner : CircularShapeDesigner
    {
        /// <summary>
        /// Gets the <see cref="CircularNotches"/> element being designed.
        /// </summary>
        public CircularNotches CircularNotches
        {
            get { return Element as CircularNotches; }
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        public override void InitNew()
        {
            // Base setup runs first so the values below override whatever it sets; a new element
            // starts with 5 notches of length 30.
            base.InitNew();
            CircularNotches.Length = 30;
            CircularNotches.Count = 5;
        }
    }
}
