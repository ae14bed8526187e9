#region Using directives

using GarteTo.Framework;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Localization;
using System;
using System.ComponentModel.Design;
using System.Data.SqlClient;
using System.Drawing.Design;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;

#endregion

namespace GarteTo.Charts {
	/// <summary>

	/// Data binding specific exception.

	/// </summary>

	[ComVisible(true)]
	public class DataBindingException: InvalidOperationException {

		/// <summary>

		/// Initializes a new instance of the <see cref="DataBindingException"/> class.

		/// </summary>

		public DataBindingException(string message): base(message) {

		}

	}

}
