/*
 * Marks classes, enums, properties and fields for the serializer. It can carry a
 * ReferencePersistMode, which is Embedding when the parameterless constructor is used.
 */
using System;

namespace GarteTo.Framework.Serialization
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Field)]
    public class XSerializableAttribute : Attribute
    {
        private ReferencePersistMode referenceMode = ReferencePersistMode.Embedding;

        public XSerializableAttribute()
        {
        }

        public XSerializableAttribute(ReferencePersistMode referenceMode)
        {
            this.referenceMode = referenceMode;
        }

        public ReferencePersistMode ReferenceMode
        {
            get { return referenceMode; }
        }
    }
}
