/*
 * Builds and runs an editing form for rule records, where subclasses supply the concrete grid
 * query, columns, handlers and persistence through abstract hooks. ShowForm(xmlPath) loads the XML
 * layout, translates it, fills in the image path, creates the form, then calls SetGrid, SetColumns
 * and RegisterHandler in that order. Because of this, the form field must exist before the grid
 * helpers or the update handler run. Edited and removed records are queued in updateList and
 * deleteList. The update button saves both queues, refreshes the rules and clears the queues.
 */
namespace JalteTix.View
{
	using SwissAddonFramework.UI.EventHandling.ItemEvents;
	using SwissAddonFramework.UI.EventHandling.MenuEvents;
	using System.Collections.Generic;
	using SwissAddonFramework.UI.Components;
	using SwissAddonFramework.DI;
	using SwissAddonFramework.Language;
	using SwissAddonFramework.Utils;
	using SwissAddonFramework.Messaging;
	using System;
	using System.Xml;

    internal abstract class ACustomizeForm : ICustomizeForm
    {
        #region variaveis

        /// <summary>
        /// Assigned by ShowForm(xmlPath); the grid helpers, RefereshGrid and RegisterRowMenus all
        /// dereference it.
        /// </summary>
        public Form form;
        /// <summary>
        /// Bound lazily by SetGrid(query) to the item named "Grid" on first use, then reused for
        /// every later query.
        /// </summary>
        public Grid grid;

        /// <summary>
        /// Queue of records saved by ButtonUpdateClicked; this class only reads and clears it, and
        /// deletions also persist through Save.
        /// </summary>
        public List<ILogicDTO> updateList;
        public List<ILogicDTO> deleteList;

        public int maxRowIndex;

        #endregion variaveis

        #region metodos_abstratos

        protected abstract void OpenPermissionForm(int row);

        protected abstract void RefreshRules();

        public abstract void PermissionUpdate(string dtoCode, string value);

        protected abstract void SetGrid();

        protected abstract void SetColumns();

        protected abstract bool FillList();

        protected abstract void RegisterHandler();

        protected abstract bool ShowForm();

        /// <summary>
        /// Prefix for the form UID, so forms from different subclasses get distinct ids.
        /// </summary>
        protected abstract string NameSpace();

        #endregion

        #region metodos

        /// <summary>
        /// Returns false and reports the error if any step throws; the form may then exist only
        /// partially built.
        /// </summary>
        protected bool ShowForm(string xmlPath)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(xmlPath);

                SwissAddonFramework.Language.LanguageManager.TranslateXml(
                    "EVVILIX", doc);

                // Runs after translation and replaces every occurrence of the placeholder in the
                // whole document text.
                doc.InnerXml = doc.InnerXml.Replace("$IMGPATH", JalteTix.Logic.Constants.IMGPATH);

                this.form = Form.GetFormFromXML(doc.OuterXml, NameSpace() + UniqueStringGenerator.Next());
                // Freezing suppresses redraws while the grid and columns are built; the finally
                // block unfreezes on success and on failure.
                this.form.Freeze(true);
                this.form.Mode = ModeComponent.FormModes.OK;

                this.form.EnableMenu("1292", true);
                this.form.EnableMenu("1293", true);
                this.form.EnableMenu("1294", true);

                // Columns are set after the grid query because they address columns the query
                // created; handlers come last so they attach to a complete form.
                this.SetGrid();
                this.SetColumns();

                this.RegisterHandler();

                return true;
            }
            catch (Exception e)
            {
                HandleExceptions(e,"ShowForm","");
                return false;
            }
            finally
            {
                if (form != null)
                    form.Freeze(false);
            }
        }

        /// <summary>
        /// Hooks the client's add, delete and duplicate row entries (1292, 1293, 1287). They are shared by every
        /// form, so this form's handlers go with it; closed runs then, and the next menu click builds a new form.
        /// </summary>
        protected void RegisterRowMenus(MenuEventHandler add, MenuEventHandler delete, MenuEventHandler duplicate, Action closed)
        {
            MenuItem.GetFromUID("1292").AddHandler_Click(add);
            MenuItem.GetFromUID("1293").AddHandler_Click(delete);
            MenuItem.GetFromUID("1287").AddHandler_Click(duplicate);
            // Removal must use the same delegate instances that were added, so each handler is
            // detached from the shared menu items only when this form closes.
            this.form.AddHandler_Close(ModeComponent.FormModes.All, null, e =>
            {
                MenuItem.GetFromUID("1292").RemoveHandler(add);
                MenuItem.GetFromUID("1293").RemoveHandler(delete);
                MenuItem.GetFromUID("1287").RemoveHandler(duplicate);
                closed();
            });
        }

		/// <summary>
		/// Later calls only re-run the query; errors are logged with the failing query text and are
		/// not rethrown.
		/// </summary>
		protected void SetGrid(string query)
        {
            try
            {
                form.Freeze(true);

                if (this.grid == null)
                {
                    grid = (Grid)form.Items["Grid"];
                    grid.SelectionMode = Grid.SelectionModes.RowOnly;
                }

                grid.ExecuteQuery(query);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
                DebugUtils.WriteLine(query);
            }
            finally
            {
                form.Freeze(false);
            }
        }

		protected void SetColumnTitle(string name)
        {
            // The column name doubles as the translation key, so columns need matching keys to get
            // a translated header.
            grid.Columns[name].Value = LanguageManager.TranslateKey("EVVILIX", name);
        }

        #endregion

        #region eventos

		protected void ButtonUpdateClicked(Click eventVal)
        {
            try
            {
                // Moves focus off the current cell and back before anything is saved.
                SwissAddonFramework.Messaging.SendKeys.Send("{TAB}");
                SwissAddonFramework.Messaging.SendKeys.Send("+{TAB}");

                StatusBar.WriteWarning("Updating (" + updateList.Count + ") and/or deleting (" + deleteList.Count + ")..."
                                                   , SwissAddonFramework.Messaging.StatusBar.MessageTime.Always);

                // Updates are saved before deletions; if one Save throws, the rest are skipped and
                // the queues stay full, so a later click saves every queued record again.
                foreach (var dto in updateList)
                {
                    dto.Save();
                }
                foreach (var dto in deleteList)
                {
                    dto.Save();
                }

                // A failing text-table refresh is swallowed so it cannot stop the rules refresh.
                try
                {
                    if (Logic.ZenterelDesigner.IsInstalled)
                    {
                        LayoutHelper.Settings.RefreshTextTable();
                    }
                }
                catch { }

                StatusBar.WriteWarning("Refresh rules..."
                                                   , SwissAddonFramework.Messaging.StatusBar.MessageTime.Always);

                RefreshRules();

                // Reached only when every save and the rules refresh succeeded.
                updateList.Clear();
                deleteList.Clear();
            }
            catch (Exception e)
            {
                ACustomizeForm.HandleExceptions(e, "ACustomizeForm -> ButtonUpdateClicked", "");
                // On failure the client's own action for the button is cancelled.
                eventVal.ExecuteSAPAction = false;
            }
        }

		protected void GridPermissionColumnClicked(DoubleClick eventVal)
        {
            // Cancels the default double-click action so that only the permission form opens.
            eventVal.ExecuteSAPAction = false;

            OpenPermissionForm(eventVal.Row);
        }

        protected void PermissionLinkPressedBefore(LinkPressed eventVal)
        {
            eventVal.ExecuteSAPAction = false;

            OpenPermissionForm(eventVal.Row);
        }

        #endregion

        #region propriedades

        /// <summary>
        /// Re-runs the grid and column hooks and reloads the lists; the result of FillList is
        /// ignored.
        /// </summary>
        public void RefereshGrid()
        {
            try
            {
                form.Freeze(true);

                this.SetGrid();
                this.SetColumns();

                this.FillList();
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
            finally
            {
                form.Freeze(false);
            }
        }

		/// <summary>
		/// These position values fall back to 0 until ShowForm has created the form.
		/// </summary>
		public int Left { get { return form != null ? form.Left : 0; } }

		public int Width { get { return form != null ? form.Width : 0; } }

		public int Height { get { return form != null ? form.Height : 0; } }

		public int Top { get { return form != null ? form.Top : 0; } }

        #endregion

        #region handle exceptions

        public static void HandleValidateError(string text, Exception exe)
        {
            // The translated instruction is appended to the caller's text on the status bar, while
            // the debug log gets the exception message instead.
            StatusBar.WriteError(text + "        ->" + LanguageManager.T("EVVILIX", " Please press 'Update', close the form and open it again."));

            Debug.WriteMessage(text + ": " + exe.Message, Debug.DebugLevel.ERROR);
        }

        public static void HandleError(string text, Exception exe)
        {
            StatusBar.WriteError(text + exe.Message);

            Debug.WriteMessage(text + exe.Message, Debug.DebugLevel.ERROR);
        }

		/// <summary>
		/// For example, (e, "ShowForm", "") gives "Error in ShowForm(  ): " followed by the
		/// exception message, written both to the debug log and to the status bar.
		/// </summary>
		public static void HandleExceptions(Exception ex, string exceptionPlace, string extraText)
        {
            Debug.WriteMessage("Error in " + exceptionPlace + "( " + extraText + " ): " + ex.Message,
                                            Debug.DebugLevel.ERROR);
            StatusBar.WriteError("Error in " + exceptionPlace + "( " + extraText + " ): " + ex.Message);
        }

        #endregion
    }
}
