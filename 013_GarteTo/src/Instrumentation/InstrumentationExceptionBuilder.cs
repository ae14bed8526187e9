/*
 * Builds exceptions for the instrumentation code with localized messages. Each static method asks
 * the current language for a format text by resource section and key, with an English fallback,
 * and fills in the given names. It then returns, rather than throws, an ArgumentException or
 * InvalidOperationException.
 */
using System;
using GarteTo.Instrumentation;
using GarteTo.Framework;
using GarteTo.Framework.Localization;

namespace GarteTo.Instrumentation
{
	internal class InstrumentationExceptionBuilder
	{
		/// <summary>
		/// The private constructor keeps the class from being instantiated, so it is used through
		/// its static methods alone.
		/// </summary>
		private InstrumentationExceptionBuilder()
		{
		}

		static public Exception ArgumentContainUnknowElement ( string arg )
		{
			string messsage = Language.CurrentLanguage.GetString ( "GarteTo.Instrumentation.Exceptions", "ArgumentContainUnknowElement", "'{0}' argument contain unknow element", arg );
			// arg goes both into the message and in as the exception's parameter name.
			return new ArgumentException ( messsage, arg );
		}

		static public Exception UnknowElement( string elementName )
		{
			string message = Language.CurrentLanguage.GetString ( "GarteTo.Instrumentation.Exceptions", "UnknowElement", "'{0}' unknow element", elementName );
			return new InvalidOperationException( message );
		}

		static public Exception UnknowProperty ( string propertyName )
		{
			string message = Language.CurrentLanguage.GetString ( "GarteTo.Instrumentation.Exceptions", "UnknowProperty", "'{0}' unknow property", propertyName );
			return new InvalidOperationException ( message );
		}

		static public Exception WrongInheritorType( string inheritorTypeName, string typeName )
		{
			string message = Language.CurrentLanguage.GetString ( "GarteTo.Instrumentation.Exceptions", "WrongInstrumentType", "Class '{0}' does not inherit class '{1}'.",
				inheritorTypeName, typeName );
			return new ArgumentException ( message );
		}
	}
}
