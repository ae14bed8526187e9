using System;

namespace GarteTo.Framework.Expressions
{
	/// <summary>
	/// Provides the class for expression exceptions.
	/// </summary>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class CalculateException : System.ApplicationException
	{
		/// <overloads>
		/// Initializes a new instance of the <see cref="CalculateException"/> class.
		/// </overloads>
		/// <summary>
		/// Initializes a new instance of the <see cref="CalculateException"/> class.
		/// </summary>
		/// <param name="message">A string that describes the error.</param>
		public CalculateException(string message) : base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CalculateException"/> class.
		/// </summary>
		/// <param name="message">A string that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current exception.
		/// If the <b>innerException</b> parameter is not a null reference (<b>Nothing</b> in Visual Basic), the current
		/// exception is raised in a catch block that handles the inner exception. </param>
		public CalculateException(string message, Exception innerException)
			: base(message, innerException) { }
	}
}
