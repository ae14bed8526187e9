/*
 * Describes the shape of a type without holding data. Every record member reports an empty, first
 * position. Child navigators are built from the type's properties, each a further TypeNavigator
 * named after its property, so a schema tree can be walked recursively.
 */
namespace GarteTo.Reporting.Data
{
    using GarteTo.Reporting;
    using System;
    using System.ComponentModel;
    
    internal class TypeNavigator : DataNavigator
    {
        private Type itemType;

        public TypeNavigator(Type itemType)
        {
            this.itemType = itemType;
        }

        public Type ItemType
        {
            get { return itemType; }
        }

        public override object Current
        {
            get { return null; }
        }

        public override object FirstRecord
        {
            get { return null; ; }
        }

        public override void MoveNext()
        {
        }

        public override void Reset()
        {
        }
        
        public override System.Collections.IList GetList()
        {
            // Describes a type only and holds no records.
            return new object[0];
        }

        public override bool HasMoreItems
        {
            get { return false; }
        }

        public override int RecordNumber
        {
            get { return 0; }
        }

        public override bool IsFirstRecord
        {
            get { return true; }
        }
        
        public override DataNavigator[] GetChildNavigators()
        {
            PropertyDescriptorCollection propColl = GetTypePropertiesDescriptors(itemType);
            DataNavigator[] navs = new DataNavigator[propColl.Count];
            int i = 0;
            // Each child gets the property's type and name. i is advanced only after Name is set,
            // so navigator i and property i stay paired, and the array length equals the property
            // count.
            foreach (PropertyDescriptor propDesc in propColl)
            {
                navs[i] = new TypeNavigator(propDesc.PropertyType);
                navs[i++].Name = propDesc.Name;
            }

            return navs;
        }
    }
}
