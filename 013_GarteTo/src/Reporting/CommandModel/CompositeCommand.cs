namespace GarteTo.Reporting.CommandModel {
	/// <summary>
	/// Represents a composition of commands.
	/// </summary>
	public class CompositeCommand : Command {

		CommandCollection commands = new CommandCollection();
		/// <summary>
		/// Initializes a new instance of the <see cref="CompositeCommand"/> class.
		/// </summary>
		public CompositeCommand() {
		}

		/// <summary>
		/// Gets the collection of the commands.
		/// </summary>
		/// <value>The collection of the commands.</value>
		public CommandCollection Commands {
			get { return commands; }
		}

		/// <summary>
		/// Abstract method for undo command operation.
		/// Every derived class must override this method 
		/// in order to implement undo the command.
		/// </summary>
		public override void Undo() {
			// Commands are undone in reverse order so each one sees the state it left after Redo;
			// commands 0, 1, 2 undo as 2, 1, 0.
			for (int i = Commands.Count - 1; i >= 0; i--)
				Commands[i].Undo();
		}

		/// <summary>
		/// Abstract method for redo command operation.
		/// Every derived class must override this method 
		/// in order to implement redo the command.
		/// </summary>
		public override void Redo() {
			// Redo replays the commands in insertion order. An empty collection does nothing.
			for(int i = 0; i < Commands.Count; i++){
				Commands[i].Redo();
			}
		}
	}
}
