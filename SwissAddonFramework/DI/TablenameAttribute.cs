using System;

namespace SwissAddonFramework.DI
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class TablenameAttribute : Attribute
    {
        public TablenameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
