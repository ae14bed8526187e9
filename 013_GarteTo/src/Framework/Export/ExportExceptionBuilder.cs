/*
 * Declares a class with only a private constructor, so outside code cannot instantiate it.
 */
using GarteTo.Framework.Localization;

namespace GarteTo.Framework.Export
{
	internal class ExportExceptionBuilder
	{
		private ExportExceptionBuilder()
		{
		}
	}
}
