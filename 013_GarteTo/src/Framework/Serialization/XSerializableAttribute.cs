using System;

namespace GarteTo.Framework.Serialization
{
    /// <summary>
    /// Marks what the serializer writes. A referenced object is embedded unless the attribute
    /// says it is written as a reference.
    /// </summary>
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
