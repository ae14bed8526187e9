using System;
using GarteTo.Framework.Localization;

namespace GarteTo.Writers.Flash
{
	/// <summary>
	/// The exceptions of the Flash writer, on the pattern of the other exception builders.
	/// </summary>
	internal class FlashExceptionBuilder
	{
		private FlashExceptionBuilder()
		{
		}

		public static Exception UnknownFlashPointType()
		{
			return new InvalidOperationException(Language.CurrentLanguage.GetString("Writers.Flash.Exceptions",
				"UnknownFlashPointType", "Unknown Flash point type."));
		}

		public static Exception UnknownGraphicsPathStructure(string argumentName)
		{
			return new ArgumentException(Language.CurrentLanguage.GetString("Writers.Flash.Exceptions",
				"UnknownGraphicsPathStructure", "The structure of the graphics path '{0}' is unknown.", argumentName), argumentName);
		}

		public static Exception FirstPointMustBeMoveToPoint()
		{
			return new InvalidOperationException(Language.CurrentLanguage.GetString("Writers.Flash.Exceptions",
				"FirstPointMustBeMoveToPoint", "A Flash path must begin with a move-to point."));
		}

		public static Exception InvalidDefineBezierCurve()
		{
			return new InvalidOperationException(Language.CurrentLanguage.GetString("Writers.Flash.Exceptions",
				"InvalidDefineBezierCurve", "A Bezier curve needs a control point and an anchor point."));
		}
	}
}
