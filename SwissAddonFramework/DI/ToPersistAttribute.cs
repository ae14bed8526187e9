using System;

namespace SwissAddonFramework.DI
{
    /// <summary>Marks a DTO property that is stored as a user field (U_ + property name).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ToPersistAttribute : Attribute
    {
    }
}
