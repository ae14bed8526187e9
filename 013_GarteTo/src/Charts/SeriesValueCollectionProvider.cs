#region Using directives

using System.ComponentModel.Design;
using System.Data.SqlClient;
using System.Drawing.Design;
using System.Drawing.Text;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GarteTo.Charts.Design;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;

#endregion

namespace GarteTo.Charts {
	/// <summary>

	/// Provides series values stored in a single collection.

	/// </summary>

	[ExcludeDocumentation]
	[ComVisible(true)]
	public class SeriesValueCollectionProvider : DataProvider {

		#region Private fields & properties

			/// <summary>
			/// Created with the provider and never replaced, so references taken from Collection
			/// stay valid.
			/// </summary>
			private SeriesValueCollection collection = new SeriesValueCollection();

			/// <summary>

			/// Property that represents a collection of values stored in clolection provider.

			/// </summary>

			public SeriesValueCollection Collection {

				get { return collection; }

			}

		#endregion



		#region Overrides

			/// <summary>

			/// Gets the array of SeriesValueCollections.

			/// </summary>

			public override  SeriesValueCollection[] GetSeriesValueCollections() {

				// Builds a new one-element array on every call, always wrapping the same
				// collection. Editing the array has no effect on the provider, but editing its
				// element does.
				return new SeriesValueCollection[]{collection};

			}

		#endregion

	}

}
