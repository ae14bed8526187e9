using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Model.CommandsModel
{
	/// <summary>
	/// An undoable change.
	/// </summary>
	[ComVisible(true)]
	public abstract class Command
	{
		public abstract void Undo();

		public abstract void Redo();
	}

	[ComVisible(true)]
	public class CommandCollection : CollectionBase
	{
		public int Add(Command command)
		{
			return List.Add(command);
		}

		public Command this[int index]
		{
			get { return (Command)List[index]; }
		}
	}

	/// <summary>
	/// Several commands undone and redone as one step.
	/// </summary>
	[ComVisible(true)]
	public class CompositeCommand : Command
	{
		private CommandCollection commands = new CommandCollection();

		public CommandCollection Commands
		{
			get { return commands; }
		}

		public override void Undo()
		{
			for (int i = commands.Count - 1; i >= 0; i--)
				commands[i].Undo();
		}

		public override void Redo()
		{
			for (int i = 0; i < commands.Count; i++)
				commands[i].Redo();
		}
	}

	/// <summary>
	/// A property set from an old value to a new one.
	/// </summary>
	[ComVisible(true)]
	public class ChangePropertyCommand : Command
	{
		private object target;
		private PropertyDescriptor property;
		private object newValue;
		private object oldValue;

		public ChangePropertyCommand(object target, PropertyDescriptor property, object newValue, object oldValue)
		{
			this.target = target;
			this.property = property;
			this.newValue = newValue;
			this.oldValue = oldValue;
		}

		public ChangePropertyCommand(object target, string propertyName, object newValue, object oldValue)
			: this(target, TypeDescriptor.GetProperties(target)[propertyName], newValue, oldValue)
		{
		}

		public override void Undo()
		{
			property.SetValue(target, oldValue);
		}

		public override void Redo()
		{
			property.SetValue(target, newValue);
		}
	}

	/// <summary>
	/// An item added to (Redo) or taken from (Undo) a list at a position.
	/// </summary>
	[ComVisible(true)]
	public class AddCommand : Command
	{
		private object item;
		private IList list;
		private int position;

		public AddCommand(object item, IList list, int position)
		{
			this.item = item;
			this.list = list;
			this.position = position;
		}

		public override void Undo()
		{
			list.Remove(item);
		}

		public override void Redo()
		{
			list.Insert(Math.Min(position, list.Count), item);
		}
	}

	/// <summary>
	/// An item taken from (Redo) or put back into (Undo) a list at a position.
	/// </summary>
	[ComVisible(true)]
	public class DeleteCommand : Command
	{
		private AddCommand add;

		public DeleteCommand(object item, IList list, int position)
		{
			this.add = new AddCommand(item, list, position);
		}

		public override void Undo()
		{
			add.Redo();
		}

		public override void Redo()
		{
			add.Undo();
		}
	}

	public class CommandStackEventArgs : EventArgs
	{
		private Command command;

		public CommandStackEventArgs(Command command)
		{
			this.command = command;
		}

		public Command Command
		{
			get { return command; }
		}
	}

	public delegate void CommandStackEventHandler(object sender, CommandStackEventArgs e);
}
