using System;
using System.Reflection;

namespace SwissAddonFramework.DI
{
    /// <summary>
    /// A logic object over a data DTO of type T: its [Map] properties (public or not) are copied to
    /// the data DTO's properties of the same (or the mapped) name on Save and back on Load.
    /// </summary>
    public abstract class LogicDTO<T> : ILogicDTO where T : IDTO, new()
    {
        private T data = new T();

        /// <summary>The data DTO this object is stored through, holding this object's current values.</summary>
        public T DataDTO
        {
            get
            {
                ToData();
                return data;
            }
        }

        public abstract string Code { get; set; }

        public abstract bool Deleted { get; set; }

        private void Copy(bool toData)
        {
            foreach (PropertyInfo p in GetType().GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                MapAttribute map = (MapAttribute)Attribute.GetCustomAttribute(p, typeof(MapAttribute));
                if (map == null)
                {
                    continue;
                }
                PropertyInfo target = typeof(T).GetProperty(map.Name ?? p.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (target == null)
                {
                    throw new Exception("The mapped property " + (map.Name ?? p.Name) + " is not in " + typeof(T).FullName);
                }
                if (toData)
                {
                    target.SetValue(data, p.GetValue(this, null), null);
                }
                else
                {
                    p.SetValue(this, target.GetValue(data, null), null);
                }
            }
        }

        protected virtual void ToData()
        {
            Copy(true);
        }

        protected virtual void FromData()
        {
            Copy(false);
        }

        public virtual void Save()
        {
            ToData();
            data.Save();
            FromData();
        }

        public virtual void Load()
        {
            ToData();
            data.Load();
            FromData();
        }
    }
}
