/*
 * Shared base for EasyFunction commands. A subclass passes the raw argument string, the triggering
 * event and its expected argument count to the constructor, and the form is attached through
 * SetSAPForm. The subclass's Execute override then uses the protected checks, placeholder
 * resolution and item and row helpers, reporting problems as EasyFunctionException, and
 * HandleException adds the command's type name to those messages.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Language;

namespace JalteTix.Logic.EasyFunction.Commands {
    internal abstract class CommandBase : ICommand {
		#region Fields
        /// <summary>
        /// Zero means the command takes no arguments; a positive value is the exact count
        /// ValidateArgCount demands.
        /// </summary>
        private int expectedArgCount;
        private Form sapForm;
		#endregion

		#region Properties
		protected string ArgString { get; set; }
        protected CustomizeEvent pVal { get; set; }
        protected string[] Args { get; set; }
        protected int CurrentRow { get; set; }
        #endregion

        #region Constructor
        public CommandBase(string args, CustomizeEvent pVal, int expectedArgCount) {
            this.pVal = pVal;
            // Split always yields at least one element: an empty string gives one empty argument
            // and "a||b" gives three. A null args string throws here.
            this.Args = args.Split('|');
            this.expectedArgCount = expectedArgCount;
            // Without an event the row is -1 until SetCurrentRow sets one.
            this.CurrentRow = pVal != null ? pVal.Row : -1;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Execute the command
        /// </summary>
        public virtual void Execute() {
            // this function should be overridden
            string message = string.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Command not implemented"), GetType().Name);
			// Reached only when a subclass does not override Execute; the message includes the
			// concrete type name.
			throw new EasyFunctionException(message);
		}

        /// <summary>
        /// Set the current sap form
        /// </summary>
        /// <param name="form"></param>
        public void SetSAPForm(Form form) {
            this.sapForm = form;
        }

        /// <summary>
        /// Set the current row
        /// </summary>
        /// <param name="row"></param>
        public void SetCurrentRow(int row) {
            this.CurrentRow = row;
        }

        protected Form SAPForm {
			get { return this.sapForm; }
        }

        /// <summary>
        /// Validate the command arg length against the expected length
        /// </summary>
        protected void ValidateArgCount() {
            // With expectedArgCount 2, "A|B|C" splits into three Args and throws. With
            // expectedArgCount 0, only ArgString is checked and Args is ignored.
            if (this.expectedArgCount == 0 && !string.IsNullOrEmpty(this.ArgString) ||
				this.expectedArgCount > 0 && this.Args.Length != this.expectedArgCount) {
                throw new EasyFunctionException(LanguageManager.TranslateKey("EVVILIX", "Invalid number of arguments"));
            }
        }

        protected void CheckFormIsValid() {
            if (this.sapForm == null) {
				throw new EasyFunctionException(LanguageManager.TranslateKey("EVVILIX", "Invalid form"));
            }
        }

        protected void CheckItemExists(string itemId) {
            if (GetItem(itemId) == null) {
                string message = string.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Invalid item"), itemId);
				throw new EasyFunctionException(message);
			}
        }

        protected void CheckColumnExists(Matrix matrix, string colId) {
            bool found = false;
            for (int i = 0; i < matrix.Columns.Count; i++) {
                // Column IDs are compared after lowering both sides, so "Col1" matches "col1"; the
                // grid overload below matches column keys the same way.
                if (matrix.Columns[i].UniqueID.ToLower() == colId.ToLower()) {
                    found = true;
                    break;
                }
            }

            if (!found) {
                string message = string.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Invalid column"), colId);
				throw new EasyFunctionException(message);
			}
        }

        protected void CheckColumnExists(Grid grid, string colId) {
            bool found = false;
            foreach (var col in grid.Columns) {
                if (col.Key.ToLower() == colId.ToLower()) {
                    found = true;
                    break;
                }
            }

            if (!found) {
                string message = string.Format("{0}: {1}", LanguageManager.TranslateKey("EVVILIX", "Invalid column"), colId);
				throw new EasyFunctionException(message);
			}
        }

        protected List<string> GetPlaceHolders(string input) {
			return PlaceHolderParser.GetPlaceHolders(input);
        }

        /// <summary>
        /// Order matters: special placeholders are resolved first, then row functions, and only
        /// what remains is looked up as form data from SAPForm at CurrentRow. StringBuilder.Replace
        /// replaces every occurrence, so a placeholder used twice is filled by one lookup.
        /// </summary>
        protected void ResolvePlaceHolders(ref string input) {
			// resolve symple place holders
			var sb = new StringBuilder(input);
			SpecialPlaceHolderParser.ResolveAll(sb);
			Logic.RowFunction.RowFunctionTokenParser.ResolveFunctions(sb);
			var placeHolders = GetPlaceHolders(sb.ToString());
			foreach (var placeHolder in placeHolders) {
				var val = FormDataHelper.GetFormData(this.sapForm, CurrentRow, placeHolder);
				sb.Replace(placeHolder, val);
			}
			input = sb.ToString();
        }

        /// <summary>
        /// Same steps as the overload above, but form values come from the given form instead of
        /// SAPForm, still at CurrentRow.
        /// </summary>
        protected void ResolvePlaceHolders(ref string input, Form form) {
            // resolve symple place holders
            var sb = new StringBuilder(input);
            SpecialPlaceHolderParser.ResolveAll(sb);
            Logic.RowFunction.RowFunctionTokenParser.ResolveFunctions(sb);
            var placeHolders = GetPlaceHolders(sb.ToString());
            foreach (var placeHolder in placeHolders) {
                var val = FormDataHelper.GetFormData(form, CurrentRow, placeHolder);
                sb.Replace(placeHolder, val);
            }
            input = sb.ToString();
        }

        /// <summary>
        /// Always throws. An EasyFunctionException is replaced by a new one whose message names the
        /// command, without the original as inner exception; any other exception is rethrown.
        /// </summary>
        protected void HandleException(Exception ex) {
	        if (ex is EasyFunctionException) {
				string message = string.Format("{0} \"{1}\": {2}", LanguageManager.TranslateKey("EVVILIX", "Error in command"), this.GetType().Name, ex.Message);
				throw new EasyFunctionException(message);
			} else {
				throw ex;
			}
		}

        protected string GetItemId(string placeHolder) {
            var info = PlaceHolderParser.GetFormInfo(placeHolder);
            return info.FieldIndex;
        }

        protected string GetColumnId(string placeHolder) {
            var info = PlaceHolderParser.GetFormInfo(placeHolder);
            return info.Column;
        }

        protected int GetSelectedRow(Matrix matrix) {
            // With no selection this falls back to the first row, or to -1 for an empty matrix; a
            // selection reported as 3 becomes 2.
            int row = matrix.SelectedRows.GetNextSelected(0);
            if (row < 0) {
                row = matrix.Rows.Count > 0 ? 0 : -1;
            } else {
                row--; // because they are 1 based in the support lib
            }
            return row;
        }

        protected int GetSelectedRow(Grid grid) {
            // Returns 0 when nothing is selected, whether or not the grid has any rows.
            int row = 0;
            if(grid.SelectedRows.Count > 0) {
                row = grid.SelectedRows.RowIndex(0);
            }
            return row;
        }

        /// <summary>
        /// Searches the form's own items first and the UDF side form second, returning null when
        /// neither has the ID; it needs a form set through SetSAPForm.
        /// </summary>
        protected Item GetItem(string itemId) {
            Item res = null;
            if (this.sapForm.ContainsItem(itemId)) {
                res = Item.GetFromUID(this.sapForm, itemId);
            } else if (UDFFormExists(this.sapForm) && this.sapForm.UDFForm.ContainsItem(itemId)) {
                res = Item.GetFromUID(this.sapForm.UDFForm, itemId);
            }
            return res;
        }

		/// <summary>
		/// Any exception while reading UDFForm is treated as the form having no UDF side form.
		/// </summary>
		private static bool UDFFormExists(Form form) {
			try {
                return form.UDFForm != null;
			} catch {
                return false;
			}
        }
        #endregion
    }
}
