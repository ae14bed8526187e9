/*
 * Exception type carrying only a message, for EasyFunction errors.
 */
using System;

namespace JalteTix.Logic.EasyFunction
{
	class EasyFunctionException : Exception
	{
		public EasyFunctionException(string message)
			: base(message)
		{
		}
	}
}
