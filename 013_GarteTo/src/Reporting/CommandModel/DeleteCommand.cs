/*
 * Records the removal of one object from a list at a fixed index. Undo inserts the object back at
 * that index, and Redo removes whatever sits at that index again.
 */
namespace GarteTo.Reporting.CommandModel {
    using System.Collections;

    public class DeleteCommand: Command {
        private object target;
        private IList list;
        private int position;

        public DeleteCommand(object target, IList list, int position) {
            this.target = target;
            this.list = list;
            this.position = position;
        }

        public override void Undo() {
            list.Insert(position, target);
        }
        public override void Redo() {
            list.RemoveAt(position);
        }
    }
}
