using System.Collections;

namespace GarteTo.Reporting.CommandModel
{
	/// <summary>
	/// The commands of a command stack or of a composite command, in the order they were done.
	/// </summary>
	public class CommandCollection : CollectionBase
	{
		public Command this[int index]
		{
			get { return (Command)List[index]; }
		}

		public int Add(Command command)
		{
			return List.Add(command);
		}

		public void Insert(int index, Command command)
		{
			List.Insert(index, command);
		}

		public void Remove(Command command)
		{
			List.Remove(command);
		}

		public void RemoveRange(int index, int count)
		{
			InnerList.RemoveRange(index, count);
		}

		public int IndexOf(Command command)
		{
			return List.IndexOf(command);
		}
	}
}
