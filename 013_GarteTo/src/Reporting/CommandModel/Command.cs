/*
 * Abstract base for reversible edits; subclasses implement Undo and Redo.
 */
namespace GarteTo.Reporting.CommandModel {
    public abstract class Command {
        protected Command() { }
        public abstract void Undo();
        public abstract void Redo();
    }
}
