using System.Windows.Forms;
using System.IO;
using System.Reflection;


namespace GarteTo.Instrumentation.Model.Drawing
{
	/// <summary>
	/// Provides access to cursors, included to <b><see cref="GarteTo.Instrumentation.Model"/></b> assembly.
	/// </summary>
	[GarteTo.Framework.ExcludeDocumentation(),
	System.Runtime.InteropServices.ComVisible(true)]
	public class InstrumentationCursors
	{
		/// <summary>
		/// These fields cache each cursor after the first lookup. Null means either not yet loaded
		/// or not found, so a missing resource is looked up again on every access.
		/// </summary>
		private static Cursor move;
		private static Cursor frozenPoint;
		private static Cursor changePointLink;
		private static Cursor link;
		private static Cursor linkPoint;
		private static Cursor sizeWE;
		private static Cursor sizeNS;
		private static Cursor sizeNWSE;
		private static Cursor sizeNESW;
		private static Cursor rotate;
		private static Cursor rotatePoint;
		private static Cursor movePoint;
		private static Cursor test;
		private static Cursor insertBehind;
		private static Cursor insertInto;

		// Prevents this class instantiating.
		private InstrumentationCursors()
		{
		}


		/// <summary>
		/// Loads a cursor embedded in this assembly. The name is resolved relative to the namespace
		/// of InstrumentationCursors, so "Move.cur" must be embedded under that namespace.
		/// </summary>
		private static Cursor GetCursor(string name)
		{
			Assembly assembly = typeof(InstrumentationCursors).Assembly;
			Stream s = assembly.GetManifestResourceStream(typeof(InstrumentationCursors), name);

			Cursor result = null;
			// Returns null instead of throwing when no resource of that name is embedded. Every
			// property getter can therefore return null.
			if (s != null)
			{
				result = new Cursor(s);
				// The stream is closed only after the cursor has been constructed from it.
				s.Close();
			}

			return result;
		}

		#region Instrumetation Cursors

		/// <summary>
		/// Gets the Move <b><see cref="System.Windows.Forms.Cursor"/></b>. 
		/// </summary>
		public static Cursor Move
		{
			get
			{
				// The cursor is loaded on first access and the same instance is returned
				// afterwards. All getters below follow this pattern with their own resource name.
				if (move == null)
				{
					move = GetCursor("Move.cur");
				}
				return move;
			}
		}


		
		/// <summary>
		/// Gets the FrozenPoint <b><see cref="System.Windows.Forms.Cursor"/></b>. 
		/// </summary>
		public static Cursor FrozenPoint
		{
			get
			{
				if (frozenPoint == null)
				{
					frozenPoint = GetCursor("FrozenPoint.cur");
				}
				return frozenPoint;
			}
		}

		
		/// <summary>
		/// Gets the ChangePointLink <b><see cref="System.Windows.Forms.Cursor"/></b>. 
		/// </summary>
		public static Cursor ChangePointLink
		{
			get
			{
				if (changePointLink == null)
				{
					changePointLink = GetCursor("ChangePointLink.cur");
				}
				return changePointLink;
			}
		}

			
		/// <summary>
		/// Gets the Link <b><see cref="System.Windows.Forms.Cursor"/></b>. 
		/// </summary>
		public static Cursor Link
		{
			get
			{
				if (link == null)
				{
					link = GetCursor("Link.cur");
				}
				return link;
			}
		}

			
		/// <summary>
		/// Gets the LinkPoint <b><see cref="System.Windows.Forms.Cursor"/></b>. 
		/// </summary>
		public static Cursor LinkPoint
		{
			get
			{
				if (linkPoint == null)
				{
					linkPoint = GetCursor("LinkPoint.cur");
				}
				return linkPoint;
			}
		}

			
		/// <summary>
		/// Gets the SizeWE <b><see cref="System.Windows.Forms.Cursor"/></b>. 
		/// </summary>
		public static Cursor SizeWE
		{
			get
			{
				if (sizeWE == null)
				{
					sizeWE = GetCursor("SizeWE.cur");
				}
				return sizeWE;
			}
		}

		
		/// <summary>
		/// Gets the SizeNS <b><see cref="System.Windows.Forms.Cursor"/></b>. 
		/// </summary>
		public static Cursor SizeNS
		{
			get
			{
				if (sizeNS == null)
				{
					sizeNS = GetCursor("SizeNS.cur");
				}
				return sizeNS;
			}
		}

			
		/// <summary>
		/// Gets the SizeNWSE <b><see cref="System.Windows.Forms.Cursor"/></b>. 
		/// </summary>
		public static Cursor SizeNWSE
		{
			get
			{
				if (sizeNWSE == null)
				{
					sizeNWSE = GetCursor("SizeNWSE.cur");
				}
				return sizeNWSE;
			}
		}

		
		/// <summary>
		/// Gets the SizeNESW <b><see cref="System.Windows.Forms.Cursor"/></b>. 
		/// </summary>
		public static Cursor SizeNESW
		{
			get
			{
				if (sizeNESW == null)
				{
					sizeNESW = GetCursor("SizeNESW.cur");
				}
				return sizeNESW;
			}
		}

			
		/// <summary>
		/// Gets the Rotate <b><see cref="System.Windows.Forms.Cursor"/></b>. 
		/// </summary>
		public static Cursor Rotate
		{
			get
			{
				if (rotate == null)
				{
					rotate = GetCursor("Rotate.cur");
				}
				return rotate;
			}
		}


		/// <summary>
		/// Gets the RotatePoint <b><see cref="System.Windows.Forms.Cursor"/></b>. 
		/// </summary>
		public static Cursor RotatePoint
		{
			get
			{
				if (rotatePoint == null)
				{
					rotatePoint = GetCursor("RotatePoint.cur");
				}
				return rotatePoint;
			}
		}
		

		/// <summary>
		/// Gets the MovePoint <b><see cref="System.Windows.Forms.Cursor"/></b>. 
		/// </summary>
		public static Cursor MovePoint
		{
			get
			{
				if (movePoint == null)
				{
					movePoint = GetCursor("MovePoint.cur");
				}
				return movePoint;
			}
		}
				

		/// <summary>
		/// Gets the Test <b><see cref="System.Windows.Forms.Cursor"/></b>. 
		/// </summary>
		public static Cursor Test
		{
			get
			{
				if (test == null)
				{
					test = GetCursor("Test.cur");
				}
				return test;
			}
		}

		
		/// <summary>
		/// Gets the InsertBehind <b><see cref="System.Windows.Forms.Cursor"/></b>. 
		/// </summary>
		public static Cursor InsertBehind
		{
			get
			{
				if (insertBehind == null)
				{
					insertBehind = GetCursor("InsertBehind.cur");
				}
				return insertBehind;
			}
		}
		

		/// <summary>
		/// Gets the InsertInto <b><see cref="System.Windows.Forms.Cursor"/></b>. 
		/// </summary>
		public static Cursor InsertInto
		{
			get
			{
				if (insertInto == null)
				{
					insertInto = GetCursor("InsertInto.cur");
				}
				return insertInto;
			}
		}

		#endregion
	}
}
