/*
 * Emits and caches one MetaProperty subclass per property in a run-only dynamic assembly. Each
 * generated type forwards its constructor to the base and overrides GetValue, SetValue and
 * ShouldSerialize with direct calls to the property accessors and its ShouldSerialize method.
 * GetMetaProperty keys the cache by declaring type full name plus property name, so emission and
 * instantiation happen on the first request only.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Serialization
{
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class MetaPropertyProvider
	{
		private static Hashtable metaProperties = new Hashtable();		
		private static AssemblyBuilder assembly = null;
		private static ModuleBuilder module = null;
		/// <summary>
		/// Appended to each generated type name so names stay unique within the module, even when
		/// two declaring types share a short name.
		/// </summary>
		private static int count = 0;

		static MetaPropertyProvider()
		{
			AppDomain myDomain = System.Threading.Thread.GetDomain();
			AssemblyName myAsmName = new AssemblyName();
			myAsmName.Name = "DynamicMetaProperties";
			
			assembly = myDomain.DefineDynamicAssembly(myAsmName, AssemblyBuilderAccess.Run);
			module = assembly.DefineDynamicModule("DynamicMetaProperties");
		}
	
		private static void CreateConstructor(TypeBuilder type)
		{ 
			ConstructorBuilder constructor = type.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new Type[]{typeof(PropertyInfo)});
			constructor.DefineParameter(1, ParameterAttributes.None, "info");
			ILGenerator il = constructor.GetILGenerator();
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldarg_1);
			// Calls MetaProperty(PropertyInfo) on the new instance, so it gets all the
			// attribute-based setup of the base constructor.
			il.Emit(OpCodes.Call, typeof(MetaProperty).GetConstructor(new Type[]{typeof(PropertyInfo)}));				
			il.Emit(OpCodes.Ret);
		}

		private static void CreateGetValue(TypeBuilder type, PropertyInfo property)
		{ 
			MethodBuilder method = type.DefineMethod("GetValue", MethodAttributes.Virtual | MethodAttributes.Public, typeof(object), new Type[]{typeof(object)});
			method.DefineParameter(1, ParameterAttributes.None, "obj");

			ILGenerator il = method.GetILGenerator();
			il.Emit(OpCodes.Ldarg_1);
			// The untyped target is cast to the declaring type before the virtual getter call. A
			// target of another type throws InvalidCastException.
			il.Emit(OpCodes.Castclass, property.DeclaringType);
			il.EmitCall(OpCodes.Callvirt, property.GetGetMethod(), null);			
			// Value-type results are boxed to fit the object return type; for example, an int
			// property returns a boxed Int32.
			if (property.PropertyType.IsValueType)
				il.Emit(OpCodes.Box, property.PropertyType);
			il.Emit(OpCodes.Ret);										
		}

		private static void CreateSetValue(TypeBuilder type, PropertyInfo property)
		{ 
			MethodBuilder method = type.DefineMethod("SetValue", MethodAttributes.Virtual | MethodAttributes.Public, null, new Type[]{typeof(object),typeof(object)});
			method.DefineParameter(1, ParameterAttributes.None, "obj");
			method.DefineParameter(2, ParameterAttributes.None, "value");

			ILGenerator il = method.GetILGenerator();
			il.Emit(OpCodes.Ldarg_1);
			il.Emit(OpCodes.Castclass, property.DeclaringType);
			il.Emit(OpCodes.Ldarg_2);
			if (property.PropertyType.IsValueType)
			{
				// Value types are unboxed and loaded by value. Reference values pass through
				// isinst, so an incompatible value reaches the setter as null instead of throwing.
				il.Emit(OpCodes.Unbox, property.PropertyType);
				il.Emit(OpCodes.Ldobj, property.PropertyType);
			}
			else
				il.Emit(OpCodes.Isinst, property.PropertyType);

			il.EmitCall(OpCodes.Callvirt, property.GetSetMethod(), null);
			il.Emit(OpCodes.Ret);										
		}				
		private static void CreateShouldSerialize(TypeBuilder type, PropertyInfo property)
		{ 
			MethodInfo m = property.DeclaringType.GetMethod("ShouldSerialize" + property.Name);
			// Uses the same name lookup as the base constructor. NeedSerialize therefore calls
			// this override only when the method exists; otherwise the throwing base stays.
			if (m != null)
			{
				MethodBuilder method = type.DefineMethod("ShouldSerialize", MethodAttributes.Virtual | MethodAttributes.Public, typeof(bool), new Type[]{typeof(object)});
				method.DefineParameter(1, ParameterAttributes.None, "obj");
			
				ILGenerator il = method.GetILGenerator();
				il.Emit(OpCodes.Ldarg_1);
				il.Emit(OpCodes.Castclass, property.DeclaringType);				
				il.EmitCall(OpCodes.Callvirt, m, null);			
				il.Emit(OpCodes.Ret);										
			}
		}

		private static Type CreateMetaPropertyType(PropertyInfo property, string typeName)
		{
			TypeBuilder type = module.DefineType(typeName, TypeAttributes.Public, typeof(MetaProperty));					
			CreateConstructor(type);
			// A read-only or write-only property gets only one accessor override. Calling the
			// other accessor throws NotSupportedException from the base.
			if (property.CanRead) CreateGetValue(type, property);
			if (property.CanWrite) CreateSetValue(type, property);
			CreateShouldSerialize(type, property);
			return type.CreateType();
		}
		public static MetaProperty GetMetaProperty(PropertyInfo property)
		{
			string key = property.DeclaringType.FullName + "+" + property.Name;
			MetaProperty metaProperty = (MetaProperty)metaProperties[key];
			if (metaProperty == null)
			{
				count++;
				// For example, property Width on type Shape with count 3 gives
				// Dynamic.ShapeWidthMetaProperty3.
				Type type = CreateMetaPropertyType(property, "Dynamic." + property.DeclaringType.Name + property.Name + "MetaProperty" + count.ToString());
				// The base constructor runs here. If it throws for an unmarked property, nothing
				// is added to the cache.
				metaProperty = (MetaProperty)Activator.CreateInstance(type, new object[]{property});
				metaProperties.Add(key, metaProperty);
			}
			return metaProperty;
		}
	}
}
