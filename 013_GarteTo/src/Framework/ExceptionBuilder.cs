using System;
using GarteTo.Framework.Localization;

namespace GarteTo.Framework
{
	/// <summary>
	/// Builds the common exceptions of the engine. Each message is looked up by key in the
	/// "Framework.Exceptions" section of the current language, with the English text as the
	/// default. The exception is returned, not thrown: callers write "throw ExceptionBuilder.X()".
	/// </summary>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ExceptionBuilder
	{
		private ExceptionBuilder()
		{
		}

		private static string Message(string key, string defaultText, params object[] args)
		{
			return Language.CurrentLanguage.GetString("Framework.Exceptions", key, defaultText, args);
		}

		public static Exception ArgumentNull(string argumentName)
		{
			return new ArgumentNullException(argumentName, Message("ArgumentNull", "Value of '{0}' cannot be null.", argumentName));
		}

		public static Exception ArgumentInvalid(string argumentName)
		{
			return new ArgumentException(Message("ArgumentInvalid", "Value of '{0}' is invalid.", argumentName), argumentName);
		}

		public static Exception ArgumentEqual(string argumentName, object value)
		{
			return new ArgumentException(Message("ArgumentEqual", "'{0}' cannot be equal to {1}.", argumentName, value), argumentName);
		}

		public static Exception ArgumentHasInvalidFormat(string argumentName)
		{
			return new FormatException(Message("ArgumentHasInvalidFormat", "Value of '{0}' has an invalid format.", argumentName));
		}

		public static Exception ArgumentLessLimitation(string argumentName, object limitation)
		{
			return new ArgumentOutOfRangeException(argumentName, Message("ArgumentLessLimitation", "'{0}' cannot be less than {1}.", argumentName, limitation));
		}

		public static Exception ArgumentMustImplementInterface(string argumentName, Type interfaceType)
		{
			return new ArgumentException(Message("ArgumentMustImplementInterface", "'{0}' must implement {1}.", argumentName, interfaceType.FullName), argumentName);
		}

		public static Exception ArgumentNaNOrInfinity(string argumentName)
		{
			return new ArgumentOutOfRangeException(argumentName, Message("ArgumentNaNOrInfinity", "'{0}' cannot be NaN or infinity.", argumentName));
		}

		public static Exception ArgumentNegative(string argumentName)
		{
			return new ArgumentOutOfRangeException(argumentName, Message("ArgumentNegative", "'{0}' cannot be negative.", argumentName));
		}

		public static Exception ArgumentNegativeOrZero(string argumentName)
		{
			return new ArgumentOutOfRangeException(argumentName, Message("ArgumentNegativeOrZero", "'{0}' must be positive.", argumentName));
		}

		public static Exception ArgumentZero(string argumentName)
		{
			return new ArgumentOutOfRangeException(argumentName, Message("ArgumentZero", "'{0}' cannot be zero.", argumentName));
		}

		public static Exception ArgumentOutOfRange(string argumentName)
		{
			return new ArgumentOutOfRangeException(argumentName, Message("ArgumentOutOfRange", "'{0}' is out of range.", argumentName));
		}

		public static Exception ArgumentOutOfSpecificRange(string argumentName, object minimum, object maximum)
		{
			return new ArgumentOutOfRangeException(argumentName, Message("ArgumentOutOfSpecificRange", "'{0}' must be from {1} to {2}.", argumentName, minimum, maximum));
		}

		public static Exception ArgumentVectorHasNegativeOrZeroCoordinate(string argumentName)
		{
			return new ArgumentOutOfRangeException(argumentName, Message("ArgumentVectorHasNegativeOrZeroCoordinate", "Both coordinates of '{0}' must be positive.", argumentName));
		}

		public static Exception ArrayEmpty(string argumentName)
		{
			return new ArgumentException(Message("ArrayEmpty", "Array '{0}' cannot be empty.", argumentName), argumentName);
		}

		public static Exception ArrayHasInvalidLength(string argumentName, object length)
		{
			return new ArgumentException(Message("ArrayHasInvalidLength", "Length of '{0}' must be {1}.", argumentName, length), argumentName);
		}

		public static Exception ArrayLengthOutOfRange(string argumentName, object minimum, object maximum)
		{
			return new ArgumentException(Message("ArrayLengthOutOfRange", "Length of '{0}' must be from {1} to {2}.", argumentName, minimum, maximum), argumentName);
		}

		public static Exception AddElementTwice()
		{
			return new InvalidOperationException(Message("AddElementTwice", "The element is already added."));
		}

		public static Exception InvalidTypeObjectPlaceInCollection(Type type)
		{
			return new ArgumentException(Message("InvalidTypeObjectPlaceInCollection", "Only objects of type {0} can be placed in the collection.", type.FullName));
		}

		public static Exception MethodMustBeOverriden()
		{
			return new NotSupportedException(Message("MethodMustBeOverriden", "The method must be overridden."));
		}

		public static Exception NotImplementedFor(string name)
		{
			return new NotImplementedException(Message("NotImplementedFor", "Not implemented for {0}.", name));
		}

		public static Exception InvalidFormat()
		{
			return new FormatException(Message("InvalidFormat", "Invalid format."));
		}

		public static Exception InvalidState()
		{
			return new InvalidOperationException(Message("InvalidState", "The object is in an invalid state."));
		}

		public static Exception OperationShouldCorrespondOperation(string operation)
		{
			return new InvalidOperationException(Message("OperationShouldCorrespondOperation", "The operation must be paired with {0}.", operation));
		}

		public static Exception PageNotFound()
		{
			return new InvalidOperationException(Message("PageNotFound", "Page not found."));
		}

		public static Exception WrongType(string typeName)
		{
			return new ArgumentException(Message("WrongType", "Wrong type {0}.", typeName));
		}

		public static Exception GetDataCodewordsException()
		{
			return new InvalidOperationException(Message("GetDataCodewordsException", "The data does not fit the bar code version."));
		}

		public static Exception GetGFCharactericticException()
		{
			return new InvalidOperationException(Message("GetGFCharactericticException", "Invalid Galois field element."));
		}

		public static Exception GetKanjiSymbolJISCode(string symbol)
		{
			return new ArgumentException(Message("GetKanjiSymbolJISCode", "Symbol '{0}' has no Shift JIS code.", symbol));
		}

		public static Exception GetModeIndicatorException(string mode)
		{
			return new ArgumentException(Message("GetModeIndicatorException", "Unknown mode indicator {0}.", mode));
		}

		public static Exception GetUnknownSymbolException(string symbol)
		{
			return new ArgumentException(Message("GetUnknownSymbolException", "Symbol '{0}' cannot be encoded.", symbol));
		}

		public static Exception SetMicroCodeVersionException()
		{
			return new ArgumentOutOfRangeException("Version", Message("SetMicroCodeVersionException", "Micro QR code version must be from 1 to 4."));
		}

		public static Exception SetVersionQrCode(object maxVersion)
		{
			return new ArgumentOutOfRangeException("Version", Message("SetVersionQrCode", "QR code version must be from 1 to {0}.", maxVersion));
		}
	}
}
