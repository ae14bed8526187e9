namespace GarteTo.Reporting.Export.Tracing
{
    /// <summary>
    /// Class describes cell in the continued document.
    /// </summary>
    [GarteTo.Framework.ExcludeDocumentation]
	public class Cell
	{
		/// <summary>
		/// The flag is only stored here; nothing in this class reads it.
		/// </summary>
		private bool rendered;
        private GarteTo.Reporting.DOM.ReportControl control;
        private GarteTo.Framework.Drawing.VectorRectangle bounds;

		/// <summary>
		/// Creates an instance of <see cref="Cell"/> class. 
		/// </summary>
		public Cell() {	}

		/// <summary>
		/// Creates an instance of <see cref="Cell"/> class. 
		/// </summary>
		/// <param name="bounds">Bounds of the cell.</param>
        public Cell(GarteTo.Framework.Drawing.VectorRectangle bounds) {
			this.bounds = bounds;
		}

		/// <summary>
		/// Gets if the cell was rendered or not.
		/// </summary>
		public bool Rendered
		{
			get
			{
				return this.rendered;
			}			
			set
			{
				this.rendered = value;
			}
		}

		/// <summary>
		/// Gets cell's control.
		/// </summary>
        public GarteTo.Reporting.DOM.ReportControl Control
		{
			get
			{
				return this.control;
			}
			set
			{
				this.control = value;
			}
		}

		/// <summary>
		/// Gets cell's bounds.
		/// </summary>
        public GarteTo.Framework.Drawing.VectorRectangle Bounds
		{
			get
			{
				return this.bounds;
			}
			set
			{
				this.bounds = value;
			}
		}	

		/// <summary>
		/// Compares if first object is less than second.
		/// </summary>
		/// <param name="value1"><see cref="Cell"/> class.</param>
		/// <param name="value2"><see cref="Cell"/> class.</param>
		/// <returns>true if first object is less than second; otherwise, false.</returns>
		internal static bool Less(Cell value1, Cell value2) {
			// A cell without a control never compares less, in either argument position.
			if (value1.Control == null || value2.Control == null) {
				return false;
			}

			// Order is by Top first, then by Left. For example, (Top 5, Left 10) is less than (Top
			// 5, Left 20), and equal positions return false.
			if(value1.Bounds.Top>value2.Bounds.Top) return false;
			if(value2.Bounds.Top>value1.Bounds.Top) return true;
			if(value2.Bounds.Left>value1.Bounds.Left) return true;
			return false;
		}

		/// <summary>
		/// Compares if first object is greater than second.
		/// </summary>
		/// <param name="value1"><see cref="Cell"/> class.</param>
		/// <param name="value2"><see cref="Cell"/> class.</param>
		/// <returns>true if the first object is greater than second; otherwise, false.</returns>
		internal static bool Greather(Cell value1, Cell value2) {
			if (value1.Control == null || value2.Control == null) {
				return false;
			}

			// Equal positions return false before the reversed Less check.
			if(Cell.Equil(value1, value2))
				return false;

			return Cell.Less(value2, value1);
		}

		/// <summary>
		/// Compares if first object is equal to second.
		/// </summary>
		/// <param name="value1"><see cref="Cell"/> class.</param>
		/// <param name="value2"><see cref="Cell"/> class.</param>
		/// <returns>true if the first object is equal to second; otherwise, false.</returns>
		internal static bool Equil(Cell value1, Cell value2) {
			// Only Top and Left are compared; Control is ignored. Any exception, such as a null
			// argument, yields false.
			try {
				return value1.Bounds.Top == value2.Bounds.Top && value1.Bounds.Left == value2.Bounds.Left;
			} catch {
				return false;
			}
		}

		/// <summary>
		/// Compares if first object is not equal to second.
		/// </summary>
		/// <param name="value1"><see cref="Cell"/> class.</param>
		/// <param name="value2"><see cref="Cell"/> class.</param>
		/// <returns>true if first object is not equal to second; otherwise, false.</returns>
		internal static bool NotEquil(Cell value1, Cell value2) {
			// Missing controls return false here too, so NotEquil is not always the negation of
			// Equil.
			if (value1.Control == null || value2.Control == null) {
				return false;
			}

			return !Cell.Equil(value1, value2);
		}
	}
}
