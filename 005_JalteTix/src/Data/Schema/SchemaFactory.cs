/*
 * Creates one instance of each class in the executing assembly that implements ISchema, found by
 * reflection, so the schema classes here are collected without being listed anywhere.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace JalteTix.Data.Schema
{
    class SchemaFactory
    {
        public static List<ISchema> CreateAll()
        {
            List<ISchema> result = new List<ISchema>();

            Assembly asm = Assembly.GetExecutingAssembly();
            Type[] types = asm.GetTypes();

            foreach(var t in types)
            {
                // Activator.CreateInstance(Type) needs a public parameterless constructor, which
                // each schema class shown here has.
                if (typeof(ISchema).IsAssignableFrom(t) && t.IsClass)
                    result.Add((ISchema)Activator.CreateInstance(t));
            }

            return result;
        }
    }
}
