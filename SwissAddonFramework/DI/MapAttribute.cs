using System;

namespace SwissAddonFramework.DI
{
    /// <summary>
    /// Marks a property of a logic DTO that is copied to and from the property of its data DTO with
    /// the same name, or with the name given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MapAttribute : Attribute
    {
        private string name;

        public MapAttribute()
        {
        }

        public MapAttribute(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }
    }
}
