using System.Collections;


namespace GarteTo.Reporting.CommandModel
{
	/// <summary>
	/// Performs command "Add object to collection".
	/// </summary>
	public class AddCommand : Command
	{
		object target;
		IList list;
		int position;


		/// <summary>
		/// Initializes a new instance of the <see cref="AddCommand"/> class.
		/// </summary>
		public AddCommand(object target, IList list, int position)
		{
			this.target = target;
			this.list = list;
			this.position = position;
		}

		/// <summary>
		/// Cancel command previous performing.
		/// </summary>
		public override void Undo()
		{
			// Expects the item to still be at position. Commands must be undone in reverse order
			// of execution so the indexes still match.
			list.RemoveAt(position);
		}
		/// <summary>
		/// Perform command.
		/// </summary>
		public override void Redo()
		{
			list.Insert(position, target);
		}
	}
}
