/*
 * Gathers what serialization needs for one type, all in the constructor. It keeps the public
 * properties marked XSerializable, each wrapped by MetaPropertyProvider and keyed by property
 * name, together with one serializer and the TypeDescriptor converter. An XSerializer attribute on
 * the type, inherited ones included, overrides the built-in choice. Otherwise the first matching
 * rule in a fixed order picks one of the static serializer instances that all MetaType objects
 * share.
 */
using System;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing;
using GarteTo.Framework.Drawing;


namespace GarteTo.Framework.Serialization
{
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class MetaType
	{
		private TypeConverter converter;
		private XSerializer serializer;
		private Type descriptedType;
		private Hashtable properties = new Hashtable();
		public MetaType(Type type){
			descriptedType = type;
			PropertyInfo[] pi = type.GetProperties();
			foreach(PropertyInfo p in pi){
				// Properties without XSerializable are skipped.
				XSerializableAttribute xsa = (XSerializableAttribute)Attribute.GetCustomAttribute(p, typeof(XSerializableAttribute));
				if(xsa != null){
					properties.Add(p.Name, MetaPropertyProvider.GetMetaProperty(p));
				}
			}
			{// serializer initialization - begin
				XSerializerAttribute a = (XSerializerAttribute)Attribute.GetCustomAttribute(type, typeof(XSerializerAttribute), true);
				if(a!=null){
					serializer = a.Serializer;
				}else{
					// Order matters: byte[] is tested before IList because arrays implement IList.
					// int, bool, float, double and Vector are tested before the general value-type
					// rule, which would otherwise catch the value types among them.
					if (type.IsSubclassOf(typeof(Image)) || type == typeof(Image)){
						serializer = imageSerializer;
					} 
					else if(type == typeof(byte[])){
						serializer = byteArraySerializer;
					}else
						if(type.GetInterface("IList") != null){
						serializer = collectionSerializer;
					}else if(type.GetInterface("IDictionary") != null){
						serializer = dictionarySerializer;
					}else if(type == typeof(object)){
						serializer = unknownTypeSerializer;
					}else if(type == typeof(int)){
						serializer = int32Serializer;
					}else if(type == typeof(bool)){
						serializer = booleanSerializer;
					}else if(type == typeof(float)){
						serializer = floatSerializer;
					}else if(type == typeof(double)){
						serializer = doubleSerializer;
					}else if(type == typeof(Vector)){
						serializer = vectorSerializer;
					}else if(type.IsValueType || type.Equals(typeof(System.String)) || type.Equals(typeof(System.Drawing.Font))){
						serializer = builtInTypeSerializer;
					}else{
						serializer = objectSerializer;
					}
				}
				converter = TypeDescriptor.GetConverter(type);
			}// serializer initialization - end
		}
		
		public TypeConverter Converter{
			get{
				return converter;
			}
		}

		/// <summary>
		/// Created once by static initialization and reused by every MetaType.
		/// </summary>
		static BuiltInTypeSerializer builtInTypeSerializer = new BuiltInTypeSerializer();
		static ObjectSerializer objectSerializer = new ObjectSerializer();
		static CollectionSerializer collectionSerializer = new CollectionSerializer();
		static DictionarySerializer dictionarySerializer = new DictionarySerializer();
		static ImageSerializer imageSerializer = new ImageSerializer();
		static Int32Serializer int32Serializer = new Int32Serializer();
		static BooleanSerializer booleanSerializer = new BooleanSerializer();
		static FloatSerializer floatSerializer = new FloatSerializer();
		static DoubleSerializer doubleSerializer = new DoubleSerializer();
		static VectorSerializer vectorSerializer = new VectorSerializer();
		static ByteArraySerializer byteArraySerializer = new ByteArraySerializer();
		static UnknownTypeSerializer unknownTypeSerializer = new UnknownTypeSerializer();

		public XSerializer Serializer{
			get{
				return serializer;
			}
		}

		public Type DescriptedType{
			get{
				return descriptedType;
			}
		}
		
		public Hashtable Properties{
			get{
				return properties;
			}
		}
	}
}
