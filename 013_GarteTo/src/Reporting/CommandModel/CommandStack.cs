/*
 * Keeps an undo/redo history as a list of commands with a cursor, position, at the last applied
 * one. A save mark, modifiedPosition, lets IsModified report whether the cursor has moved since
 * the last Save.
 */
using GarteTo.Framework;

namespace GarteTo.Reporting.CommandModel
{
    /// <exclude />
	internal class CommandStack
	{
		private CommandCollection commands = new CommandCollection();
		private int position = -1;
		private int modifiedPosition = -1;

		public int Position
		{
			get { return position; }
		}

		public void Add(Command command)
		{
			if (CanRedo())
			{
				// Adding after some undos drops the redo tail. If the save mark pointed into that
				// tail it becomes -2, a value position never takes, so IsModified stays true until
				// the next Save.
				commands.RemoveRange(position + 1, commands.Count - position - 1);
				if (modifiedPosition > position)
				{
					modifiedPosition = -2;
				}
			}
			commands.Add(command);
			position = commands.Count - 1;
		}
		
		public void Undo()
		{
			if (!CanUndo())
			{
				throw ReportingExceptionBuilder.CanNotUndoCommand();
			}
			commands[position--].Undo();
		}
		
		public void Redo()
		{
			if (!CanRedo())
			{
				throw ReportingExceptionBuilder.CanNotRedoCommand();
			}
			commands[++position].Redo();
		}
		
		public bool CanUndo()
		{
			return position != -1;
		}
		
		public bool CanRedo()
		{
			return position != commands.Count - 1;
		}
		
		public bool IsModified()
		{
			return modifiedPosition != position;
		}
		
		public void Save()
		{
			modifiedPosition = position;
		}
		
		public void Clear()
		{
			commands.Clear();
			position = -1;
			modifiedPosition = -1;
		}
	}
}
