/*
 * Turns a finished collection edit into one undoable composite command. The original list is
 * emptied one item at a time from index 0, with a delete command recorded for each. Each new item
 * is then appended in order with an add command for its index. The composite is handed to the
 * report designer service only when the provider supplies one.
 */
using System;
using System.Collections;
using System.ComponentModel;
using GarteTo.Framework.Windows.Forms.Design;
using GarteTo.Reporting.CommandModel;
using GarteTo.Reporting.Designer;

namespace GarteTo.Reporting.DOM.Design
{
	/// <summary>
	/// Класс редактора коллекций.
	/// Перегружен для формирования комманд.
	/// </summary>
	public class DesignerCollectionEditor: CollectionEditor
	{
		public DesignerCollectionEditor(Type type) : base(type)
		{
		}

		public override void OnCollectionChanged(ITypeDescriptorContext context, IServiceProvider provider, IList originalCollection, IList newCollection)
		{
			CompositeCommand cmd = new CompositeCommand();
			for (int i=originalCollection.Count, j = 0; j < i ; j++)
			{
				// The delete command is built before RemoveAt so that it captures the item that is
				// still at index 0 of the list.
				cmd.Commands.Add(new DeleteCommand(originalCollection[0], originalCollection, 0));
				originalCollection.RemoveAt(0);
			}

			for (int i=0; i<newCollection.Count; i++)
			{
				originalCollection.Add(newCollection[i]);
				cmd.Commands.Add(new AddCommand(newCollection[i], originalCollection, i));
			}

			IReportDesignerService service = (IReportDesignerService)provider.GetService(typeof(IReportDesignerService));
			if (service != null)
				service.AddCommand(cmd);
		}
	}
}
