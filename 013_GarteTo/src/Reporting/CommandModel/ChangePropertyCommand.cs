namespace GarteTo.Reporting.CommandModel {
	using System.Reflection;

	/// <summary>
	/// Represents a command to change a property of the document object.
	/// </summary>
	public class ChangePropertyCommand : Command {

		private object target;
		private string propertyName;
		private object newValue;
		private object oldValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChangePropertyCommand"/> class.
		/// </summary>
		/// <param name="target">The object to modify.</param>
		/// <param name="propertyName">The name of the property to modify.</param>
		/// <param name="newValue">The new value of the property.</param>
		/// <param name="oldValue">The old value of the property.</param>
		public ChangePropertyCommand(object target, string propertyName, object newValue, object oldValue) {
			this.target = target;
			this.propertyName = propertyName;
			this.newValue = newValue;
			this.oldValue = oldValue;
		}

		private void SetProperty(object value) {
			// The property is looked up by name on the runtime type at every call, so only public
			// properties are found.
			PropertyInfo pi = target.GetType().GetProperty(propertyName);
			pi.SetValue(target, value, null);
		}

		/// <summary>
		/// Undo the command.
		/// </summary>
		public override void Undo() {
			// Undo sets the stored old value without reading the current one, so changes made
			// after this command are overwritten.
			SetProperty(oldValue);				
		}

		/// <summary>
		/// Redo the command.
		/// </summary>
		public override void Redo() {
			SetProperty(newValue);
		}
	}
}
