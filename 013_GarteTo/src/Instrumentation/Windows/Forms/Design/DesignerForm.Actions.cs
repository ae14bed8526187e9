/*
 * Implements the designer window's commands. Each action-list Execute handler forwards to a
 * private method that does one of these jobs: opens, merges, saves or exports an instrument; edits
 * the selection through the clipboard and undo stack; switches the view tool; or applies font
 * changes to the selected elements. The methods share the current Instrument, FileName, the view
 * frame's Manager, and services fetched through GetService: IUndoStack, ISelection and
 * IElementDesignerHost. Most commands end with UpdateAction so that enabled states follow the new
 * state, and file commands also call UpdateRecentFiles.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Expressions.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Model.Viewing;
using GarteTo.Framework.Export;
using GarteTo.Framework.Export.Windows.Forms;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Windows.Forms;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model.CommandsModel;
using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Windows.Forms.Design;
using GarteTo.Instrumentation.Model.Design;
using GarteTo.Framework.Model.Windows.Forms;

namespace GarteTo.Instrumentation.Windows.Forms.Design
{
	public partial class DesignerForm : Form, IExpressionDataService, IServiceProvider
	{
		/// <summary>
		/// Builds a wizard from WizardType by reflection. Only when it is an IWizard and the user
		/// confirms with OK is its instrument merged into the current one. An empty TemplatePath
		/// shows a localized stop message and nothing else runs.
		/// </summary>
		private void NewWithWizardAndMerge()
		{
			string path = TemplatePath;
			if (path.Length > 0)
			{
				object wizardObj = Activator.CreateInstance(WizardType);
				IWizard iWizard = wizardObj as IWizard;
				if (iWizard != null)
				{
					iWizard.Path = path;
					DialogResult result = iWizard.RunWizard();
					if (result == DialogResult.OK)
					{
						Merge(iWizard.GetInstrument());
						// Reattaches the form's DataContext to Instrument after the merge, as Open
						// does after loading a file.
						Instrument.DataContext = DataContext;
					}
				}

				// Disposal sits outside the IWizard check, so a disposable wizard object is
				// released even when it is not an IWizard or the dialog was cancelled.
				IDisposable disposableObj = wizardObj as IDisposable;
				if (disposableObj != null)
				{
					disposableObj.Dispose();
				}
					
				// The tree, the canvas and the action states are refreshed whether or not the
				// wizard was accepted.
				treeView1.UpdateTreeView();
				Refresh();
				UpdateAction();
			}
			else 
			{
				string str = Language.CurrentLanguage.GetString("Instrumentation.Windows.Forms.Design.DesignerForm",
					"TemplatePathWasNotFound.", 
					"Template path was not found.");
				MessageBox.Show(str, Caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}

		/// <summary>
		/// Loads an instrument either from a file picked in the open dialog (showOpenDialog true)
		/// or from the given path, with no dialog. Current state is replaced only after every step
		/// succeeds: the IsChagingInstrument prompt returns OK, the dialog is accepted, the read
		/// does not throw, and ConvertInstrumnet returns non-null.
		/// </summary>
		private void Open
			(bool showOpenDialog,
			 string fileName)
		{
			// Any answer other than OK from this prompt aborts before a dialog or read happens, so
			// the current instrument stays loaded.
			DialogResult dialogResult = IsChagingInstrument();
			if (dialogResult != DialogResult.OK)
			{
				return;
			}

			string fileNameCopy = null;			
			if (showOpenDialog)
			{
				dialogResult = openFileDialog1.ShowDialog(this);
				if (dialogResult == DialogResult.OK)
				{
					fileNameCopy = openFileDialog1.FileName;
				}
				else 
				{
					return;
				}
			}
			else
			{
				fileNameCopy = fileName;
			}

			object objInstrument = null;
			try 
			{
				// Read returns a plain object; a thrown exception is shown as its message and
				// leaves Instrument and FileName unchanged.
				objInstrument = XSerializationManager.Read(fileNameCopy);
			}
			catch (Exception exception)
			{
				MessageBox.Show(exception.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}

			// A null result from the conversion ends the load quietly, with no message and no
			// state change.
			Instrumentation.Model.Instrument newInstrument = ConvertInstrumnet(objInstrument);
			if (newInstrument == null)
			{
				return;
			}

            Instrument = newInstrument;
			if (Instrument != null) 
			{
				// The new instrument is given the form's DataContext before Recalculate, so the
				// recalculation runs with that data context attached.
				Instrument.DataContext = DataContext;
				Instrument.Recalculate();
			}

			// FileName changes only after a successful load, so a failed open leaves Save writing
			// to the previous file.
			FileName = fileNameCopy;
			UpdateAction();
			UpdateRecentFiles();
		}

		/// <summary>
		/// Parameterless form used by the open action; it always shows the file dialog.
		/// </summary>
		private void Open()
		{
			Open(true, null);
		}

		/// <summary>
		/// Reads a file and merges its content into the current instrument. Unlike Open, it asks no
		/// IsChagingInstrument question and leaves FileName as it is. The cast is inside the try,
		/// so a file whose root is not an Instrument is reported like any other read error.
		/// </summary>
		private void OpenAndMerge()
		{
			DialogResult dialogResult = openFileDialog1.ShowDialog(this); 
			if (dialogResult == DialogResult.OK)
			{
				Instrumentation.Model.Instrument newInstrument = null;			
				try 
				{
					newInstrument = (Instrumentation.Model.Instrument)XSerializationManager.Read(openFileDialog1.FileName);
				}
				catch (Exception exception)
				{
					MessageBox.Show(exception.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return;
				}

				// The merged result is recalculated only when an Instrument exists; the tree is
				// refreshed first either way.
				Merge(newInstrument);
				treeView1.UpdateTreeView();

				if (Instrument != null)
				{
					Instrument.Recalculate();
				}
				
				Refresh();
				UpdateAction();
			}
		}

		/// <summary>
		/// Writes straight to FileName when one is set and returns OK. With a null or empty name it
		/// defers to SaveAs and returns that dialog's result, so a caller sees Cancel if the user
		/// dismisses the save dialog.
		/// </summary>
		private DialogResult Save()
		{
			DialogResult dialogResult = DialogResult.OK;
			if (FileName != null && FileName != string.Empty) 
			{
                XSerializationManager.Write(Instrument, FileName);
				// ClearCommand follows the write, so it is reached only when Write returns without
				// throwing.
				ClearCommand();
			}
			else 
			{
				dialogResult = SaveAs();
			}

			UpdateAction();
			UpdateRecentFiles();
			return dialogResult;
		}

		/// <summary>
		/// Resets the dialog to its first filter and proposes DefaultInstrumentName passed through
		/// PrepareFileName. On OK, FileName takes the chosen path before writing, so later Save
		/// calls go to that file; UpdateRecentFiles runs even when cancelled.
		/// </summary>
		private DialogResult SaveAs()
		{
			saveFileDialog1.FilterIndex = 1;
			saveFileDialog1.FileName = FileSystemUtilities.PrepareFileName(DefaultInstrumentName);
			DialogResult dialogResult = saveFileDialog1.ShowDialog(this);
			if (dialogResult == DialogResult.OK)
			{
				FileName = saveFileDialog1.FileName;
                XSerializationManager.Write(Instrument, FileName);
				ClearCommand();
				UpdateAction();
			}
			UpdateRecentFiles();
			return dialogResult;
		}

		/// <summary>
		/// Paint callback handed to the exporter; it paints the whole instrument into the supplied
		/// GraphicStream with an empty rectangle and a null third argument.
		/// </summary>
		private void PaintInstrument(GraphicStream gs)
		{
			Instrument.Paint(new PaintArguments(gs, VectorRectangle.Empty, null));
		}

		/// <summary>
		/// Uses two dialogs: ExportDialog picks the export format, then the save dialog is filtered
		/// by that export's Filter and starts with no file name. The exporter receives the path,
		/// the paint callback and Instrument.Size, and drives the painting itself.
		/// </summary>
		private void Export()
		{
			DialogResult dialogResult = ExportDialog.ShowDialog(this);
			if (dialogResult == DialogResult.OK)
			{
				Export export = ExportDialog.GetExport();
				saveAsImageFileDialog.Filter = export.Filter;
				saveAsImageFileDialog.FileName = "";
				if (saveAsImageFileDialog.ShowDialog(this) == DialogResult.OK)
				{
                    export.Save(saveAsImageFileDialog.FileName,
                        new Export.PaintCallBack(PaintInstrument), Instrument.Size);
				}
			}
		}

		/// <summary>
		/// Copies the selection and pastes it with toParent true, so the copies go beside the
		/// primary element rather than inside it. The user's earlier clipboard content is loaded
		/// first and written back in finally, even if Copy or Paste throws. When LoadFromClipboard
		/// yields null, nothing is restored.
		/// </summary>
		private void Duplicate()
		{
			ClipboardAdapter adapter = null;
			try
			{
				adapter = ClipboardAdapter.LoadFromClipboard();
				Copy();
				Paste(true);
			}
			finally
			{
				if (adapter != null)
				{
					adapter.SaveToClipboard();
				}
			}
		}

		/// <summary>
		/// Reports false when no IUndoStack service is available.
		/// </summary>
		private bool CanUndo()
		{
			bool canUndo = false;

			IUndoStack undoStack = (IUndoStack)GetService(typeof(IUndoStack));
			if (undoStack != null) 
			{
				canUndo = undoStack.CanUndo();
			}
			return canUndo;
		}

		/// <summary>
		/// Snapshots the selected objects, clears the selection, undoes, then reselects only
		/// snapshot elements whose Parent is still non-null. Elements that the undo detached from
		/// the tree therefore do not stay selected.
		/// </summary>
		private void Undo()
		{
			IUndoStack undoStack = (IUndoStack)GetService(typeof(IUndoStack));
			if (undoStack != null && undoStack.CanUndo())
			{
				ArrayList objectArrayList = new ArrayList();
				ISelection selection = (ISelection)GetService(typeof(ISelection));
				if (selection != null)
				{
					objectArrayList.AddRange(selection.SelectedObjects);
				}
				ClearSelection();

				undoStack.Undo();

				if (selection != null)
				{
					foreach (object obj in objectArrayList)
					{
						// A null snapshot entry is skipped by the check below rather than
						// re-added.
						IElement element = (IElement)obj;
						if (element != null && element.Parent != null)
						{
							selection.SelectedObjects.Add(element);
						}
					}
				}
				UpdateAction();
			}
		}

		/// <summary>
		/// Mirrors CanUndo; with no IUndoStack service the result is false.
		/// </summary>
		private bool CanRedo()
		{
			bool canRedo = false;

			IUndoStack undoStack = (IUndoStack)GetService(typeof(IUndoStack));
			if (undoStack != null) 
			{
				canRedo = undoStack.CanRedo();
			}
			return canRedo;
		}

		/// <summary>
		/// Same selection handling as Undo: snapshot, clear, redo, then reselect only elements that
		/// still have a parent.
		/// </summary>
		private void Redo()
		{
			IUndoStack undoStack = (IUndoStack)GetService(typeof(IUndoStack));
			if (undoStack != null && undoStack.CanRedo())
			{
				ArrayList objectArrayList = new ArrayList();
				ISelection selection = (ISelection)GetService(typeof(ISelection));
				if (selection != null)
				{
					objectArrayList.AddRange(selection.SelectedObjects);
				}
				ClearSelection();

				undoStack.Redo();

				if (selection != null)
				{
					foreach (object obj in objectArrayList)
					{
						IElement element = (IElement)obj;
						if (element != null && element.Parent != null)
						{
							selection.SelectedObjects.Add(element);
						}
					}
				}
				UpdateAction();
			}
		}

		/// <summary>
		/// Cut is Copy followed by Delete, so it is enabled only when both are.
		/// </summary>
		private bool CanCut()
		{
			return CanDelete() && CanCopy();
		}

		/// <summary>
		/// Order matters: Delete calls ClearSelection, so copying afterwards would find an empty
		/// selection and put nothing on the clipboard.
		/// </summary>
		private void Cut()
		{
			Copy();
			Delete();
		}

		/// <summary>
		/// Only checks that text-format data is present, not that it holds elements; Paste reports
		/// the failure if it cannot load any. An ExternalException from Clipboard.GetDataObject
		/// (clipboard busy) is swallowed and gives false.
		/// </summary>
		private bool CanPaste()
		{
			IDataObject dataObject = null;
			try
			{
				dataObject = Clipboard.GetDataObject();
			}
			catch (ExternalException)
			{
			}
            return dataObject != null && dataObject.GetDataPresent(DataFormats.Text);
		}

		/// <summary>
		/// Wraps every addition in one undo transaction, so a single Undo removes the whole paste.
		/// Each element is added through its own designer's Add into the destination list. Without
		/// an undo stack service the elements are added with no transaction.
		/// </summary>
		private void AddElements(IElementDesignerHost host, ArrayList elements, IList destination)
		{
			IUndoStack undoStack = (IUndoStack)GetService(typeof(IUndoStack));
			if (undoStack != null)
			{
				undoStack.BeginTransaction();
			}

			foreach (IElement element in elements)
			{
				ElementDesigner designer = host.GetDesigner(element);
				designer.Add(destination);
			}

			if (undoStack != null)
			{
				undoStack.Commit();
			}
		}

		/// <summary>
		/// Picks the destination from the primary selection. A composite primary receives the paste
		/// itself, or its parent when toParent is set. A non-composite primary sends the paste to
		/// its parent, and with no primary the paste goes to Instrument. Example: with a panel as
		/// primary, Paste(false) puts the elements inside the panel, while Duplicate's Paste(true)
		/// puts them next to it.
		/// </summary>
		private void Paste(bool toParent)
		{
			ClipboardAdapter clipboardAdapter = ClipboardAdapter.LoadFromClipboard();
			IElementDesignerHost host = (IElementDesignerHost)GetService(typeof(IElementDesignerHost));
			if (clipboardAdapter != null && clipboardAdapter.Elements.Count > 0 && host != null)
			{
				ISelection selection = (ISelection)GetService(typeof(ISelection));
				ICompositeElement destination = null;
				if (selection != null && selection.Primary != null) 
				{
					if (selection.Primary is ICompositeElement) 
					{
						destination = selection.Primary as ICompositeElement;
						if (toParent) 
						{
							destination = destination.Parent;
						}
					}
					else 
					{
						destination = ((IElement)(selection.Primary)).Parent;
					}
				} 
				else 
				{
                    destination = Instrument;
				}

				ArrayList elements = new ArrayList();
				for (int i = 0; i < clipboardAdapter.Elements.Count; i++)
				{
					// Clipboard items that are not Model.Element are dropped; only the kept ones
					// are renamed and added.
					GarteTo.Instrumentation.Model.Element element = clipboardAdapter.Elements[i] as GarteTo.Instrumentation.Model.Element;
					if (element != null) 
					{
						elements.Add(element);
						// SetNewName is called only when the element's designer is an
						// InstrumentationElementDesigner; other elements keep their names.
						object elementDesigner = host.GetDesigner(element) as InstrumentationElementDesigner;
						if (elementDesigner != null)
						{
							(elementDesigner as InstrumentationElementDesigner).SetNewName();
						}
					}
				}

				AddElements(host, elements, destination.Elements);
			}
			else
			{
				// Reached when the clipboard holds no elements or no designer host service exists;
				// UpdateAction still runs below.
				string str = Language.CurrentLanguage.GetString("Instrumentation.Windows.Forms.Design.DesignerForm",
					"CaNotPasteDataFromClipboard",
					"Can't paste data from clipboard");
				MessageBox.Show(str, Caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
			UpdateAction();
		}

		/// <summary>
		/// Copy is disabled while the root Instrument itself is among the selected objects, even if
		/// other elements are selected too.
		/// </summary>
		private bool CanCopy()
		{
			ISelection selection = (ISelection)GetService(typeof(ISelection));
			if (selection != null && selection.SelectedObjects.Count > 0 && 
                !selection.SelectedObjects.Contains(Instrument))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Puts the selected elements on the clipboard sorted by their index within their parent's
		/// Elements list rather than by selection order.
		/// </summary>
		private void Copy()
		{
			ISelection selection = (ISelection)GetService(typeof(ISelection));
			if (selection != null && selection.SelectedObjects.Count > 0)
			{
				ClipboardAdapter clipboardAdapter = new ClipboardAdapter();
				ArrayList elList = new ArrayList();

				// Сохраняем последовательность элементов на формах. Элементы выше добавляются в кипборд раньше.
				for (int i = 0; i < selection.SelectedObjects.Count; i++)
				{
					Instrumentation.Model.Element el = selection.SelectedObjects[i] as Instrumentation.Model.Element;
					int j = 0;
					// Insertion step: j advances while the new element's index is greater than the
					// index of elList[j], keeping the list ascending. Example: indexes selected in
					// the order 5, 2, 7 give [5], then [2, 5], then [2, 5, 7]. Each index is taken
					// within that element's own parent, so elements from different parents
					// interleave by index alone.
					for (; j < elList.Count && el.Parent.Elements.IndexOf(el) > ((Instrumentation.Model.Element)(elList[j])).Parent.Elements.IndexOf((Instrumentation.Model.Element)elList[j]); j++);
					elList.Insert(j, el);
				}
				for (int j = 0; j < elList.Count; j++)
					clipboardAdapter.Elements.Add(elList[j]);

				// This replaces the clipboard content, which is why Duplicate saves and restores
				// it around its Copy call.
				clipboardAdapter.SaveToClipboard();
				UpdateAction();
			}
		}

		/// <summary>
		/// Delete availability comes from the selection designer; a null designer means nothing can
		/// be deleted.
		/// </summary>
		private bool CanDelete()
		{
			SelectionDesigner designer = GetSelectionDesigner();
			return designer != null && designer.CanDelete;
		}

		/// <summary>
		/// Duplicate is enabled under exactly the Delete condition, not the CanCopy one.
		/// </summary>
		private bool CanDuplicate()
		{
			return CanDelete();
		}

		/// <summary>
		/// The designer is fetched and checked before ClearSelection runs, and is then told to
		/// delete.
		/// </summary>
		private void Delete()
		{
			SelectionDesigner designer = GetSelectionDesigner();
			if (designer != null && designer.CanDelete)
			{
				ClearSelection();
				designer.Delete();
			}
		}

		/// <summary>
		/// The ruler state lives on the view frame, not on the instrument; the setter refreshes
		/// action states.
		/// </summary>
		private bool RulersVisible
		{
			get
			{
				return viewFrame1.RulersVisible;
			}
			set
			{
				viewFrame1.RulersVisible = value;
				UpdateAction();
			}
		}

		/// <summary>
		/// Reads false with no instrument loaded, and the setter does nothing then. The value lives
		/// on Instrument, and a change repaints through UpdateAll.
		/// </summary>
		private bool GridVisible
		{
			get
			{
				return Instrument != null && Instrument.ShowGrid;
			}
			set
			{
				if (Instrument != null)
				{
					Instrument.ShowGrid = value;
					UpdateAll();
				}
			}
		}

		/// <summary>
		/// Same pattern as GridVisible: false and ignored when no instrument is loaded.
		/// </summary>
		private bool SnapToGrid
		{
			get
			{
				return Instrument != null && Instrument.SnapToGrid;
			}
			set
			{
				if (Instrument != null)
				{
					Instrument.SnapToGrid = value;
					UpdateAll();
				}
			}
		}

		/// <summary>
		/// Returns a new InstrumentationSelectTool on every call, with adornments switched on.
		/// </summary>
		private Tool GetSelectTool()
		{
			InstrumentationSelectTool tool = 
				new InstrumentationSelectTool(this.viewFrame1.Manager);
			tool.CanShowAdornments = true;
			return tool;
		}

		private void SetSelectTool()
		{
			viewFrame1.Manager.Tool = GetSelectTool();
			UpdateAction();
		}

		/// <summary>
		/// Validates all scripts before entering test mode and shows any errors in the error panel.
		/// With errors, the user chooses OK to continue or Cancel, which keeps the current tool;
		/// with none, it switches to the pick tool straight away.
		/// </summary>
		private void SetTestTool()
		{
			DialogResult dialogResult = DialogResult.OK;
			ArrayList errorList = GetScriptErrors();
			FormErrorList(errorList);

			if (errorList.Count != 0)
			{
				string messageText = Language.CurrentLanguage.GetString("Instrumentation.Windows.Forms.Design.DesignerForm",
					"OneOrMoreScriptsContainErrorsWarning",
					"One or more scripts contain errors.\nDo you want to continue?");
				dialogResult = MessageBox.Show(messageText, Caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
			}

			if (dialogResult == DialogResult.OK)
			{
				viewFrame1.Manager.Tool = new InstrumentationPickTool(viewFrame1.Manager);
			}
			UpdateAction();
		}

		private void SetPanTool()
		{
			viewFrame1.Manager.Tool = new PanTool(viewFrame1.Manager);
			UpdateAction();
		}

		private void SetZoomInTool()
		{
			viewFrame1.Manager.Tool = new ZoomInTool(viewFrame1.Manager);
			UpdateAction();
		}

		private void SetZoomOutTool()
		{
			viewFrame1.Manager.Tool = new ZoomOutTool(viewFrame1.Manager);
			UpdateAction();
		}

		private void SetZoomToRectangleTool()
		{
			viewFrame1.Manager.Tool = new RegionZoomTool(viewFrame1.Manager);
			UpdateAction();
		}

		private void SetDynamicZoom()
		{
			viewFrame1.Manager.Tool = new DynamicZoomTool(viewFrame1.Manager);
			UpdateAction();
		}

		/// <summary>
		/// Sets the zoom factor to 1.0 and leaves the current tool unchanged.
		/// </summary>
		private void SetActualSize()
		{
			viewFrame1.View.Zoom = new Zoom(1.0);
			UpdateAction();
		}

		/// <summary>
		/// Raises AboutFormShow; with no subscriber nothing happens.
		/// </summary>
		private void ShowAbout()
		{
			if (AboutFormShow != null)
			{
				AboutFormShow(this, new EventArgs());
			}
		}

		/// <summary>
		/// Availability checks pass a ZOrderModifier method to CheckZOrder.
		/// </summary>
		private bool CanMoveBack()
		{
			return CheckZOrder(new ZOrderCheckerHandler(ZOrderModifier.CanMoveBack));
		}

		private bool CanMoveForward()
		{
			return CheckZOrder(new ZOrderCheckerHandler(ZOrderModifier.CanMoveForward));
		}

		/// <summary>
		/// Each z-order command passes the matching ZOrderModifier method to ModifyZOrder, then
		/// refreshes action states.
		/// </summary>
		private void MoveForwardSelection()
		{
			ModifyZOrder(new ZOrderModifierHandler(ZOrderModifier.MoveForward));
			UpdateAction();
		}

		private void MoveBackwardSelection()
		{
			ModifyZOrder(new ZOrderModifierHandler(ZOrderModifier.MoveBackward));
			UpdateAction();
		}

		private void PutToBackSelection()
		{
			ModifyZOrder(new ZOrderModifierHandler(ZOrderModifier.SendToBack));
			UpdateAction();
		}

		private void BringToFrontSelection()
		{
			ModifyZOrder(new ZOrderModifierHandler(ZOrderModifier.BringToFront));
			UpdateAction();
		}

		/// <summary>
		/// Collects errors through AddError starting at the Instrument; an empty list means no
		/// script errors.
		/// </summary>
		private ArrayList GetScriptErrors()
		{
			ArrayList errorList = new ArrayList();

            AddError(Instrument, errorList);

			return errorList;
		}

		/// <summary>
		/// Always clears old entries first. The panel and its splitter are shown only when errors
		/// exist, so a clean check hides a previously shown list.
		/// </summary>
		private void FormErrorList(ArrayList errors)
		{
			errorListBox.Items.Clear();
			if (errors.Count > 0)
			{
				splitter6.Visible = true;
				errorListPanel.Visible = true;
				foreach (object errorString in errors)
				{
					errorListBox.Items.Add(errorString);
				}
			}
			else
			{
				errorListPanel.Visible = false;
				splitter6.Visible = false;
			}
		}

		/// <summary>
		/// A message box appears only for the no-error case; errors are reported only through the
		/// error panel.
		/// </summary>
		private void CheckScript()
		{
			ArrayList scriptErrors = GetScriptErrors();
			FormErrorList(scriptErrors);
			if (scriptErrors.Count == 0)
			{
				string str = Language.CurrentLanguage.GetString("Common.Strings",
					"ScriptIsCorrectMessage",
					"Script is correct");

				MessageBox.Show(str, Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		#region EventHandlers

		/// <summary>
		/// The action list's update event recomputes every action's state.
		/// </summary>
		private void actionList1_Update(object sender, EventArgs e)
		{
			UpdateAction();
		}

		private void newBlankAction_Execute(object sender, EventArgs e)
		{
			New();
		}

		private void openAction_Execute(object sender, EventArgs e)
		{
			Open();
		}

		/// <summary>
		/// The file path comes from the Tag of the menu item that raised the event. Events that are
		/// not ExecEventArgs, or not sent from a ToolStripMenuItem, are ignored. Open(false, ...)
		/// skips the file dialog.
		/// </summary>
		private void openRecentActionAction_Execute(object sender, EventArgs e)
		{
			if (!(e is ExecEventArgs))
			{
				return;
			}
			
			ExecEventArgs execEventArgs = (ExecEventArgs)e;
			object eventSender = execEventArgs.OriginalSender;
			if (!(eventSender is ToolStripMenuItem))
			{
				return;
			}

			string fileName = (((ToolStripMenuItem)eventSender).Tag as string);
			Open(false, fileName);	
		}

		private void saveAction_Execute(object sender, EventArgs e)
		{
 			Save();
		}

		private void newWizardAction_Execute(object sender, EventArgs e)
		{
 			NewWithWizard();
		}

		private void saveAsAction_Execute(object sender, EventArgs e)
		{
 			SaveAs();
		}

		private void exportAction_Execute(object sender, EventArgs e)
		{
 			Export();
		}

		private void duplicateAction_Execute(object sender, EventArgs e)
		{
 			Duplicate();
		}

		private void undoAction_Execute(object sender, EventArgs e)
		{
			Undo();
		}
		
		private void redoAction_Execute(object sender, EventArgs e)
		{
 			Redo();
		}

		private void cutAction_Execute(object sender, EventArgs e)
		{
 			Cut();
		}

		private void copyAction_Execute(object sender, EventArgs e)
		{
 			Copy();
		}

		/// <summary>
		/// Pastes into the primary element when it is composite, not into its parent.
		/// </summary>
		private void pasteAction_Execute(object sender, EventArgs e)
		{
 			Paste(false);
		}

		private void deleteAction_Execute(object sender, EventArgs e)
		{
 			Delete();
		}

		private void showRulersAction_Execute(object sender, EventArgs e)
		{
 			RulersVisible = !RulersVisible;
		}

		private void showGridAction_Execute(object sender, EventArgs e)
		{
 			GridVisible = !GridVisible;
		}

		private void snapToGridAction_Execute(object sender, EventArgs e)
		{
 			SnapToGrid = !SnapToGrid;
		}

		private void selectAction_Execute(object sender, EventArgs e)
		{
 			SetSelectTool();
		}

		private void testAction_Execute(object sender, EventArgs e)
		{
 			SetTestTool();
		}

		private void panAction_Execute(object sender, EventArgs e)
		{
 			SetPanTool();
		}

		private void zoomInAction_Execute(object sender, EventArgs e)
		{
 			SetZoomInTool();
		}

		private void zoomOutAction_Execute(object sender, EventArgs e)
		{
 			SetZoomOutTool();
		}

		private void zoomToRectangleAction_Execute(object sender, EventArgs e)
		{
 			SetZoomToRectangleTool();
		}

		private void dynamicZoomAction_Execute(object sender, EventArgs e)
		{
 			SetDynamicZoom();
		}

		private void actualSizeAction_Execute(object sender, EventArgs e)
		{
 			SetActualSize();
		}

		private void aboutAction_Execute(object sender, EventArgs e)
		{
 			ShowAbout();
		}

		private void moveForwardAction_Execute(object sender, EventArgs e)
		{
 			MoveForwardSelection();
		}

		private void moveBackAction_Execute(object sender, EventArgs e)
		{
 			MoveBackwardSelection();
		}

		/// <summary>
		/// The send-forward action maps to BringToFrontSelection, and send-back below maps to
		/// PutToBackSelection.
		/// </summary>
		private void sendForwardAction_Execute(object sender, EventArgs e)
		{
 			BringToFrontSelection();
		}

		private void sendBackAction_Execute(object sender, EventArgs e)
		{
 			PutToBackSelection();
		}

		private void openAndMergeAction_Execute(object sender, EventArgs e)
		{
			OpenAndMerge();
		}

		private void newWithWizardAndMergeaction_Execute(object sender, EventArgs e)
		{
			NewWithWizardAndMerge();
		}

        private void checkScriptAction_Execute(object sender, EventArgs e)
		{
			CheckScript();
		}

		/// <summary>
		/// Only a bare Delete key triggers deletion, since KeyData includes modifiers; Delete
		/// itself checks CanDelete.
		/// </summary>
		private void viewFrame1_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Delete)
			{
				Delete();
			}
		}

		/// <summary>
		/// An edit in the property grid can change font values shown in the tool strip, so both the
		/// strip and the views are refreshed.
		/// </summary>
		private void propertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			UpdateToolStrip();
			UpdateAll();
		}

		/// <summary>
		/// Tree, canvas, action states and tool strip all follow the selection.
		/// </summary>
		private void Selection_SelectionChanged(object sender, EventArgs e)
		{
			treeView1.UpdateTreeView();
			viewFrame1.Invalidate();
			UpdateAction();
			UpdateToolStrip();
		}

		/// <summary>
		/// Trims the combo text; an empty result restores the combo from the selection. A name
		/// missing from the installed-font list needs OK to proceed, and Cancel restores the combo.
		/// The delegate builds a new descriptor only for elements whose FamilyName differs, for
		/// example a family other than the one already set, and returns the old descriptor object
		/// otherwise.
		/// </summary>
		private void SetNewFontName()
		{
            string newFontName = fontNameToolStripComboBox.Text.Trim();
			if (newFontName.Length == 0)
			{
				UpdateFontNameView();
				return;
			}

			if (!fontNameToolStripComboBox.Items.Contains(newFontName))
			{
				string message = Language.CurrentLanguage.GetString("Instrumentation.Windows.Forms.Design.DesignerForm",
					"FontIsNotInstaled",
					"The '{0}' font is not installed in the system. Still want to use it?",
					newFontName);
				if (MessageBox.Show(message, Caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
				{
					UpdateFontNameView();
					return;
				}
			}
			SetSelectionPropertyValue("Font", typeof(FontDescriptor), 
                delegate(object oldValue, object newValue) 
				{ 
					if (((FontDescriptor)oldValue).FamilyName != (string)newValue) 
					{
						// Builds a new descriptor from the old one instead of changing the shared
						// old instance.
						FontDescriptor fontDescriptor = new FontDescriptor((FontDescriptor)oldValue);
						fontDescriptor.FamilyName = (string)newValue;
						return fontDescriptor;
					}
					else 
					{
						return oldValue;
					}
				}, newFontName);
		}
		/// <summary>
		/// The name is applied both when a list item is picked and on Enter below.
		/// </summary>
		private void fontNameToolStripComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetNewFontName();
		}

		private void fontNameToolStripComboBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Enter)
			{
				// Marks Enter as handled so the key is not processed further after the name is
				// applied.
				e.Handled = true;
				SetNewFontName();
			}
		}

		/// <summary>
		/// Leaving the combo shows the selection's value again, discarding typed text that was
		/// never applied.
		/// </summary>
		private void fontNameToolStripComboBox_Leave(object sender, EventArgs e)
		{
			UpdateFontNameView();
		}

		/// <summary>
		/// Fills the combo with every installed family's name for the neutral language
		/// (GetName(0)), then sorts it.
		/// </summary>
		public void InitFontNameView()
		{
			this.fontNameToolStripComboBox.Items.Clear();
			foreach (System.Drawing.FontFamily family in System.Drawing.FontFamily.Families)
			{
				this.fontNameToolStripComboBox.Items.Add(family.GetName(0));
			}
			this.fontNameToolStripComboBox.Sorted = true; 
		}

		/// <summary>
		/// Shows the merged FamilyName across the selection with an empty-string default; the combo
		/// is disabled when the merged value is empty.
		/// </summary>
		private void UpdateFontNameView()
		{
			MergablePropertyValue value = GetSelectionMergablePropertyValue(string.Empty, 
				"Font", typeof(FontDescriptor), "FamilyName", typeof(string));
			fontNameToolStripComboBox.Text = value.Value.ToString();
			fontNameToolStripComboBox.Enabled = !value.IsEmpty;
		}

		/// <summary>
		/// Fills a fixed list of point sizes from 8 to 72; other sizes can still be typed.
		/// </summary>
		public void InitFontSizeView()
		{
			fontSizeToolStripComboBox.Items.Clear();
			fontSizeToolStripComboBox.Items.AddRange(new object[] {8, 9, 10, 11, 12, 14, 16,
                                                    18, 20, 22, 24, 26, 28, 36, 48, 72});
		}

		/// <summary>
		/// Same as the name view, with Size read as a double.
		/// </summary>
		private void UpdateFontSizeView()
		{
			MergablePropertyValue value = GetSelectionMergablePropertyValue("", 
				"Font", typeof(FontDescriptor), "Size", typeof(double));
			fontSizeToolStripComboBox.Text = value.Value.ToString();
			fontSizeToolStripComboBox.Enabled = !value.IsEmpty;
		}

		/// <summary>
		/// Parses the text with double.TryParse under the current culture; failure shows a warning
		/// and restores the displayed size. The delegate compares the old Size with the new double
		/// and stores the new size as float. Example: typing 14 makes new descriptors only for
		/// elements whose Size is not 14.
		/// </summary>
		private void SetNewFontSize()
		{
			double newSize = 0;
			if (!double.TryParse(fontSizeToolStripComboBox.Text, out newSize))
			{
				string message = Language.CurrentLanguage.GetString("Instrumentation.Windows.Forms.Design.DesignerForm", 
					"WrongNumberSpecifiedMassage",
					"The wrong number is specified.");
				MessageBox.Show(message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				UpdateFontSizeView();
				return;
			}

			SetSelectionPropertyValue("Font", typeof(FontDescriptor), 
				delegate(object oldValue, object newValue) 
				{ 
					if (((FontDescriptor)oldValue).Size != (double)newValue) 
					{
						FontDescriptor fontDescriptor = new FontDescriptor((FontDescriptor)oldValue);
						fontDescriptor.Size = (float)(double)newValue;
						return fontDescriptor;
					}
					else 
					{
						return oldValue;
					}
				}, newSize);
		}

		private void fontSizeToolStripComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetNewFontSize();
		}

		private void fontSizeToolStripComboBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Enter)
			{
				e.Handled = true;
				SetNewFontSize();
			}
		}

		/// <summary>
		/// Swallows the Enter character after KeyDown has already applied the size, so it goes no
		/// further.
		/// </summary>
		private void fontSizeToolStripComboBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Leaving the combo restores the selection's size, dropping any unapplied text.
		/// </summary>
		private void fontSizeToolStripComboBox_Leave(object sender, EventArgs e)
		{
			UpdateFontSizeView();
		}

		/// <summary>
		/// Returns the Fill merged across the selection, with Fill.Empty as the default; a null
		/// merged value also yields Fill.Empty.
		/// </summary>
		private Fill GetFill()
		{
			Fill fill = Fill.Empty;
			MergablePropertyValue value = GetSelectionMergablePropertyValue(fill, "Fill", typeof(Fill));
			if (value.Value != null)
			{
				return (Fill)value.Value;
			}
			else
			{
				return Fill.Empty;
			}
		}

		#endregion	
	}
}
