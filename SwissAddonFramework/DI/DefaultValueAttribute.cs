using System;

namespace SwissAddonFramework.DI
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class DefaultValueAttribute : Attribute
    {
        public DefaultValueAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }
}
