/*
 * Creates, but does not throw, the framework's exceptions. Each static method looks up its message
 * in the "Framework.Exceptions" section of the current language, using a key equal to the method's
 * own name and passing an English default text along with it. It then wraps the message in an
 * exception type suited to the case: InvalidOperationException for degenerate or immutable state,
 * ApplicationException for type and constructor lookups, and ArgumentException for a property that
 * is not XSerializable. Callers must throw the returned object themselves.
 */
using System;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;

namespace GarteTo.Framework
{
	/// <summary>
	/// The class encapsulates methods for construction of the Exceptions related to the Framework assembly.
	/// </summary>
	internal class FrameworkExceptionBuilder
	{
		/// <summary>
		/// The private constructor leaves the class usable only through its static methods.
		/// </summary>
		private FrameworkExceptionBuilder()
		{
		}

		public static Exception AnalyticEllipseDegenerated()
		{
			string message = Language.CurrentLanguage.GetString("Framework.Exceptions",
				"AnalyticEllipseDegenerated",
				"AnalyticEllipse is degenerated - both HalfAxis must be positive");
			return new InvalidOperationException(message);
		}
		public static Exception MatrixDegenerated()
		{
			string message = Language.CurrentLanguage.GetString("Framework.Exceptions",
				"MatrixDegenerated",
				"Matrix is degenerated");
			return new InvalidOperationException(message);
		}
		public static Exception IntersectionNotFound()
		{
			string message = Language.CurrentLanguage.GetString("Framework.Exceptions",
				"IntersectionNotFound",
				"Intersection not found");
			return new InvalidOperationException(message);
		}
		public static Exception UnknowType()
		{
			string message = Language.CurrentLanguage.GetString("Framework.Exceptions",
				"UnknowType",
				"Unknown type");
			return new ApplicationException(message);
		}
		public static Exception PropertyIsNotXSerializable()
		{
			string message = Language.CurrentLanguage.GetString("Framework.Exceptions",
				"PropertyIsNotXSerializable",
				"Property is not XSerializable");
			return new ArgumentException(message);
		}
		/// <summary>
		/// The type's full name is passed as an extra argument for the {0} placeholder in the
		/// message text. A null type throws NullReferenceException before any exception object is
		/// built.
		/// </summary>
		public static Exception CanNotFindDefaultConstructor(Type type)
		{
			string message = Language.CurrentLanguage.GetString("Framework.Exceptions",
				"CanNotFindDefaultConstructor",
				"Can't find default constructor for type {0}", type.FullName);
			return new ApplicationException(message);
		}
		public static Exception CanNotModifyImmutableObject()
		{
			string message = Language.CurrentLanguage.GetString("Framework.Exceptions",
				"CanNotModifyImmutableObject",
				"Can't modify immutable object");
			return new InvalidOperationException(message);
		}
	}
}
