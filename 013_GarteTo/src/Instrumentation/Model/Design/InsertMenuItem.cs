/*
 * Menu item that only stores a Type, given to the constructor or set later through ElementType,
 * and adds no behavior of its own.
 */
using System;
using System.Windows.Forms;

namespace GarteTo.Instrumentation.Model.Design
{
    internal class InsertMenuItem : MenuItem
    {
        private Type elementType = null;

        public InsertMenuItem()
        {
        }

        public InsertMenuItem(Type elementType)
        {
            this.elementType = elementType;
        }

        public Type ElementType
        {
            get { return elementType; }
            set { elementType = value; }
        }
    }
}
