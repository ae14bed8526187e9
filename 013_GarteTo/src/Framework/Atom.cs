/*
 * Base for objects that can be frozen. After MakeImmutable, subclasses call CheckMutable before
 * changing state, and it throws. GetImmutableVersion returns the object itself if it is already
 * frozen, otherwise a frozen clone.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GarteTo.Framework
{
	[ComVisible(true)]
	public abstract class Atom : ICloneable
	{
		private bool isImmutable;

		public void MakeImmutable()
		{
			isImmutable = true;
		}

		[Browsable(false)]
		public bool IsImmutable
		{
			get{return isImmutable;}
		}

		protected void CheckMutable()
		{
			if(isImmutable)
				throw FrameworkExceptionBuilder.CanNotModifyImmutableObject();
		}

		public Atom GetImmutableVersion()
		{
			if (IsImmutable) return this;
			Atom clone = (Atom)Clone();
			clone.MakeImmutable();
			return clone;
		}
		public static Atom GetImmutableOrNull(Atom source)
		{
			if (source == null) return null;
			return source.GetImmutableVersion();
		}
		/// <summary>
		/// Subclasses must override this for GetImmutableVersion to work, because the base throws
		/// NotSupportedException.
		/// </summary>
		public virtual object Clone()
		{
			throw new NotSupportedException();
		}
	}
}
