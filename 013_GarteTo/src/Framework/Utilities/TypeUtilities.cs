using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Utilities
{
    [ExcludeDocumentation]
    [ComVisible(true)]
    public sealed class TypeUtilities
    {
		static Hashtable typesList = new Hashtable();

        private TypeUtilities()
        {
        }

        /// <summary>
        /// Type.GetType is tried first. If it returns null, every loaded assembly is searched and
        /// the first match wins.
        /// </summary>
        private static Type FindTypeInternal(string typeName)
        {
            Type t = Type.GetType(typeName);

            if (t == null)
            {
                Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly assm in asms)
                {
                    t = assm.GetType(typeName);
                    if (t != null)
                    {
                        break;
                    }
                }
            }

            return t;
        }

        /// <summary>
        /// Names with the JalveVex prefix are rewritten to GarteTo before lookup, so the cache
        /// keys use the rewritten name. Null or empty names return null. Only types that are found
        /// get cached, so a missing name rescans the assemblies on every call.
        /// </summary>
        public static Type FindType(string typeName)
        {
			// compatibility fix:
			if (typeName != null)
				typeName = typeName.Replace("JalveVex", "GarteTo");

			if (typeName == null || typeName.Length == 0)
                return null;


			// The cache is read without the lock, and only writes take it.
			if(typesList.ContainsKey(typeName))
				return (Type)typesList[typeName];

			Type t = FindTypeInternal(typeName);

			if (t != null)
			{
				lock (typesList.SyncRoot)
				{
					// The key is checked again under the lock because another thread may have
					// added it after the first check.
					if(!typesList.ContainsKey(typeName))
						typesList.Add(typeName, t);
				}
			}

			return t;

           
        }

        /// <summary>
        /// Проверяет является ли переменная type результатом выражения x as т.е. можно ли привести type к destinationType.
        /// </summary>
        /// <param name="type">проверямый тип.</param>
        /// <param name="destinationType">Тип которому должен соответствовать проверяемый тип (type).</param>
        /// <returns>True - проверка выполнилась успешно. False - в противном случае.</returns>
        private static bool IsCast(Type type, Type destinationType)
        {
            // A null type throws here. CastType prevents this by handling a null value first.
            return type == destinationType || type.IsSubclassOf(destinationType) || destinationType.IsAssignableFrom(type);
        }

        /// <summary>
        /// Приводит value к типу destinationType.
        /// </summary>
        /// <param name="value">Значения приводимое к типу.</param>
        /// <param name="destinationType">Тип в который необходимо привести значение.</param>
        /// <returns>Приведенное к указанному типу значение.</returns>
        public static object CastType(object value, System.Type destinationType)
        {
            object result = null;
            // A null value, or one already assignable to the target type, is returned unchanged.
            if (value == null || IsCast(value.GetType(), destinationType))
            {
                result = value;
            }
            else
            {
                // Conversion runs in the invariant culture. Any exception is swallowed, so a
                // failed conversion returns null.
                try
                {
                    object convertedValue = null;

                    TypeConverter converter = TypeDescriptor.GetConverter(destinationType);
                    if (converter != null && converter.CanConvertFrom(value.GetType()))
                    {
                        convertedValue = converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
                    }
                    else if (value is IConvertible)
                    {
                        convertedValue = Convert.ChangeType(value, destinationType, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        TypeConverter dstConverter = TypeDescriptor.GetConverter(value.GetType());
                        if (converter != null && dstConverter.CanConvertTo(destinationType))
                        {
                            convertedValue = dstConverter.ConvertTo(null, CultureInfo.InvariantCulture, value, destinationType);
                        }
                    }

                    // A converted value is returned only if it really fits destinationType.
                    // Otherwise the result stays null.
                    if (convertedValue != null && IsCast(convertedValue.GetType(),destinationType))
						result = convertedValue;                            
                }
				catch
				{
				}          
            }
            return result;
        }

        #region GetAllDerived
        public static void FillAllDerived(System.Reflection.Assembly assm, System.Type neededBaseType,List<System.Type> types)
        {
            // GetTypes throws if an assembly has types that cannot be loaded, and that exception
            // leaves the whole call.
            System.Type[] asmTypes = assm.GetTypes();
            foreach (System.Type type in asmTypes)
            {
                // Types are added in the order the assembly lists them, and existing entries are
                // kept.
                if (ProcessType(neededBaseType, type))
                {
                    types.Add(type);
                }
            }

        }

        /// <summary>
        /// Создает массив типов производных от neededBaseType.
        /// </summary>
        /// <param name="neededBaseType">Базовый тип.</param>
        /// <returns>Массив типов производных от neededBaseType.</returns>
        public static Type[] GetAllDerived(Type neededBaseType)
        {
            List<System.Type> types = new List<System.Type>();
            // Only assemblies already loaded into the current AppDomain are searched.
            System.Reflection.Assembly[] asms = System.AppDomain.CurrentDomain.GetAssemblies();

            foreach (System.Reflection.Assembly assm in asms)
            {
                FillAllDerived(assm, neededBaseType, types);
            }

            System.Type[] retVal = new System.Type[types.Count];

            for (int i = 0; i < types.Count; i++)
            {
                retVal[i] = types[i];
            }
            return retVal;
        }

        /// <summary>
        /// Рекурсивная процедура спуска по иерархии типов в поиске базового типа.
        /// </summary>
        /// <param name="neededBaseType">Искомый базовый тип.</param>
        /// <param name="type">Рассматриваемый тип.</param>
        /// <returns>True - если type наследуется от neededBaseType, False - в противном случае.</returns>
        private static bool ProcessType(System.Type neededBaseType, System.Type type)
        {
            // Only base classes are followed, never interfaces. neededBaseType itself is never
            // counted. An interface's null BaseType ends the walk with false.
            if (type == null)
                return false;

            System.Type tmpType = type.BaseType;
            if (tmpType == neededBaseType)
                return true;
            // When neededBaseType is Object, the check above already matched it, so only classes
            // deriving directly from Object are found.
            if (tmpType == typeof(System.Object))
                return false;
            return ProcessType(neededBaseType, tmpType);
        }
        #endregion
    }

	
}
