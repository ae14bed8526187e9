/*
 * Converts between .NET types and COM VarEnum codes in both directions, using one static table of
 * type/code pairs. GetType scans the table for a code and returns its type, or null. GetVarEnum
 * scans for a type and returns its code, or VT_EMPTY. Array entries pair a one-dimensional array
 * type with its element code OR-ed with VT_ARRAY.
 */
using System;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Utilities
{
	/// <summary>
	/// Iniplements useful methods for manipulate on COM types.
	/// </summary>
	[ComVisible(true)]
	public sealed class COMUtilities
	{
		/// <summary>
		/// The private constructor blocks instances; every member is static.
		/// </summary>
		private COMUtilities()
		{}

		/// <summary>
		/// Return the type for specified VarEnum type
		/// </summary>
		/// <param name="varEnum">VarEnum type</param>
		/// <returns>Corresponding type</returns>
		public static Type GetType(VarEnum varEnum)
		{
			// Linear scan, first match wins. For example, VT_I4|VT_ARRAY returns typeof(int[]).
			for (int i=0; i<map.Length; i++)
			{
				if (map[i].varEnum == varEnum)
				{
					return map[i].type;
				}
			}

			// Codes absent from the table, such as VT_VARIANT alone, give null, so callers must
			// check the result.
			return null;
		}
		
		/// <summary>
		/// Return the VarEnum designation for specified type
		/// </summary>
		/// <param name="type">Type for determine</param>
		/// <returns>Corresponding VarEnum value</returns>
		public static VarEnum GetVarEnum(Type type)
		{
			for (int i=0; i<map.Length; i++)
			{
				// Type comparison is exact, so typeof(object) or a derived type never matches a
				// listed entry.
				if (map[i].type == type)
				{
					return map[i].varEnum;
				}
			}

			// VT_EMPTY doubles as the "no mapping" result, so it cannot be told apart from a real
			// empty variant.
			return VarEnum.VT_EMPTY;
		}

		private struct VarEnum2Type
		{
			public Type type;
			public VarEnum varEnum;

			public VarEnum2Type(Type type, VarEnum varEnum)
			{
				this.type = type;
				this.varEnum = varEnum;
			}
		}

		/// <summary>
		/// Every type and every code appears once, so the two lookups invert each other for all
		/// listed pairs.
		/// </summary>
		private static VarEnum2Type[] map = new VarEnum2Type[]
			{
				new VarEnum2Type(typeof(sbyte), VarEnum.VT_I1),
				new VarEnum2Type(typeof(short), VarEnum.VT_I2),
				new VarEnum2Type(typeof(int), VarEnum.VT_I4),
				new VarEnum2Type(typeof(long), VarEnum.VT_I8),
				new VarEnum2Type(typeof(byte), VarEnum.VT_UI1),
				new VarEnum2Type(typeof(ushort), VarEnum.VT_UI2),
				new VarEnum2Type(typeof(uint), VarEnum.VT_UI4),
				new VarEnum2Type(typeof(ulong), VarEnum.VT_UI8),
				new VarEnum2Type(typeof(float), VarEnum.VT_R4),
				new VarEnum2Type(typeof(double), VarEnum.VT_R8),
				new VarEnum2Type(typeof(bool), VarEnum.VT_BOOL),
				new VarEnum2Type(typeof(DateTime), VarEnum.VT_DATE),
				new VarEnum2Type(typeof(decimal), VarEnum.VT_DECIMAL),
				new VarEnum2Type(typeof(string), VarEnum.VT_BSTR),
				new VarEnum2Type(typeof(sbyte[]), VarEnum.VT_I1|VarEnum.VT_ARRAY),
				new VarEnum2Type(typeof(short[]), VarEnum.VT_I2|VarEnum.VT_ARRAY),
				new VarEnum2Type(typeof(int[]), VarEnum.VT_I4|VarEnum.VT_ARRAY),
				new VarEnum2Type(typeof(long[]), VarEnum.VT_I8|VarEnum.VT_ARRAY),
				new VarEnum2Type(typeof(byte[]), VarEnum.VT_UI1|VarEnum.VT_ARRAY),
				new VarEnum2Type(typeof(ushort[]), VarEnum.VT_UI2|VarEnum.VT_ARRAY),
				new VarEnum2Type(typeof(uint[]), VarEnum.VT_UI4|VarEnum.VT_ARRAY),
				new VarEnum2Type(typeof(ulong[]), VarEnum.VT_UI8|VarEnum.VT_ARRAY),
				new VarEnum2Type(typeof(float[]), VarEnum.VT_R4|VarEnum.VT_ARRAY),
				new VarEnum2Type(typeof(double[]), VarEnum.VT_R8|VarEnum.VT_ARRAY),
				new VarEnum2Type(typeof(bool[]), VarEnum.VT_BOOL|VarEnum.VT_ARRAY),
				new VarEnum2Type(typeof(DateTime[]), VarEnum.VT_DATE|VarEnum.VT_ARRAY),
				new VarEnum2Type(typeof(decimal[]), VarEnum.VT_DECIMAL|VarEnum.VT_ARRAY),
				new VarEnum2Type(typeof(string[]), VarEnum.VT_BSTR|VarEnum.VT_ARRAY)
			};

	}
}
