/*
 * Keeps the designer window in step with the instrument being edited and provides the helpers
 * behind its commands. Assigning Instrument moves the style-collection handlers to the new object,
 * makes sure it has a default style, clears selection and undo history, and rebuilds the view,
 * tree and property grids through ShowInstrument and UpdateAll. UpdateAction sets the tool and
 * edit action states and the window title, and most setters call it or a similar refresh. The
 * template path and the recent-file list are stored as named values under RegistryPath. Both New
 * and NewWithWizard first ask IsChagingInstrument whether unsaved changes may be discarded.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.CommandsModel;
using GarteTo.Framework.Windows.Forms;
using GarteTo.Framework.Model.Viewing;
using GarteTo.Framework.Model.Runtime;
using GarteTo.Framework.Drawing;
using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Model.Design;
using GarteTo.Instrumentation.Styles;
using GarteTo.Framework.Expressions.Design;
using GarteTo.Framework;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Export.Windows.Forms;


namespace GarteTo.Instrumentation.Windows.Forms.Design
{
	public partial class DesignerForm : System.Windows.Forms.Form,IExpressionDataService, IServiceProvider
	{
		#region properties

		/// <summary>
		/// Assigning the current instance again does nothing; otherwise the full reset below runs,
		/// so the undo history always starts empty for the newly assigned instrument.
		/// </summary>
		public GarteTo.Instrumentation.Model.Instrument Instrument
		{
			get {return instrument;}
            set
            {
                if (instrument != value)
                {
                    // Detach from the old style collection first, so adding or removing its styles
                    // no longer rebuilds this form's style-name view.
                    if (instrument != null)
                    {
                        instrument.Styles.StyleAdded -= new GarteTo.Instrumentation.Styles.StyleCollection.CollectionChanged(InitStyleNameView);
                        instrument.Styles.StyleRemoved -= new GarteTo.Instrumentation.Styles.StyleCollection.CollectionChanged(InitStyleNameView);
                    }
                    instrument = value;
                    // Guarantees that the named default style exists, for example when a loaded
                    // instrument has none; New adds it beforehand, so this check finds it and adds
                    // no second copy.
                    if (instrument != null && instrument.Styles[GarteTo.Instrumentation.Model.Instrument.DefaultStyleName] == null)
                    {
                        instrument.Styles.Add(CreateDefaultStyle());
                    }
                    if (instrument != null)
                        instrument.Recalculate();
                    ClearSelection();
                    ClearCommand();
                    ShowInstrument();
                    treeView1.Instrument = value;
                    InitStyle();
                    UpdateAll();
                    // Subscribing last means the setup steps above cannot trigger
                    // InitStyleNameView through these events.
                    if (instrument != null)
                    {
                        instrument.Styles.StyleAdded += new GarteTo.Instrumentation.Styles.StyleCollection.CollectionChanged(InitStyleNameView);
                        instrument.Styles.StyleRemoved += new GarteTo.Instrumentation.Styles.StyleCollection.CollectionChanged(InitStyleNameView);
                    }
                }
            }
		}

		/// <summary>
		/// ShowInstrument passes this value to the new InstrumentView as its ControlSize;
		/// NewWithWizard also uses it, converted from pixels, as the instrument size.
		/// </summary>
		public GarteTo.Framework.Drawing.Vector WidgetSize
		{
			get {return widgetSize;}
			set
			{
				if (widgetSize != value)
				{					
					widgetSize = value;
					ShowInstrument();
					this.Refresh();
				}
			}
		}

		/// <summary>
		/// The setter calls UpdateAction so that the window title shows the new file name.
		/// </summary>
		private string FileName
		{
			get { return fileName;}
			set
			{
				fileName = value;
				UpdateAction();
			}
		}

		/// <summary>
		/// Created on first access and reused on every later access.
		/// </summary>
		private GarteTo.Framework.Export.Windows.Forms.ExportDialog ExportDialog
		{
			get
			{
				if (exportDialog == null)
					exportDialog = new GarteTo.Framework.Export.Windows.Forms.ExportDialog();
				return exportDialog;
			}
		}

		/// <summary>
		/// The Instrument setter does not copy this value, so New and NewWithWizard assign it to
		/// each instrument they create.
		/// </summary>
		public  GarteTo.Instrumentation.Model.IDataContext DataContext
		{
			get { return dataContext;}
			set 
			{ 
				dataContext = value;
				if (Instrument != null)
					Instrument.DataContext = DataContext;
			}
		}

		/// <summary>
		/// Button images come from ToolboxImageAttribute.GetImage for the current mode, so a change
		/// rebuilds the element tool strips.
		/// </summary>
		[DefaultValue(ToolButtonsDisplayMode.Small)]
		public GarteTo.Framework.Drawing.ToolButtonsDisplayMode ToolButtonsDisplayMode
		{
			get {return toolButtonsDisplayMode;}
			set 
			{
				if (toolButtonsDisplayMode != value)
				{
					toolButtonsDisplayMode = value;
					AddElementButtons();
				}
			}
		}


		public GarteTo.Instrumentation.Model.CategoryTypeCollection ToolBarElements
		{
			get {return toolBarElements;}
		}

		/// <summary>
		/// Accepts null, or Instrument or one of its subclasses; any other type throws. The New
		/// Blank and New Wizard actions are enabled only while a type is set, and ConvertInstrumnet
		/// checks wizard results against it.
		/// </summary>
		public Type NewElementType
		{
			get { return newElementType;}
			set 
			{
				if (newElementType != value)
				{						
					if (value != null)
					{								
						Type instrument = typeof(GarteTo.Instrumentation.Model.Instrument);
						if (value != instrument && !value.IsSubclassOf(instrument))
							throw InstrumentationExceptionBuilder.WrongInheritorType(value.Name,instrument.Name);
					}
				
					newElementType = value;
					newBlankAction.Enabled = NewElementType != null;
					newWizardAction.Enabled = NewElementType != null;
				}
			}
		}

		/// <summary>
		/// Base key for the TemplatesPath and Recent{n} values; setting it reloads the recent-files
		/// menu from the new location.
		/// </summary>
		public string RegistryPath
		{
			get { return registryPath;}
			set { registryPath = value; InitRecentFiles();}
		}

		/// <summary>
		/// Returns an empty string when the folder dialog is cancelled.
		/// </summary>
		private string NewTemplatePath()
		{
			string result = string.Empty;

			using (FolderBrowserDialog dlg = new FolderBrowserDialog())
			{
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					result = dlg.SelectedPath;
				}
			}

			return result;
		}

		/// <summary>
		/// Reads TemplatesPath under RegistryPath and treats a folder that does not exist as no
		/// path. The user may then pick a folder, which is written back to the registry; if that
		/// write fails, the error is shown but the chosen folder is still returned. An empty result
		/// means no path was found.
		/// </summary>
		private string GetTemplatePath()
		{
			string templatePath = string.Empty;
			templatePath = (string)RegistryAccessor.GetValue(string.Format("{0}\\{1}", RegistryPath, "TemplatesPath"));
			if(!Directory.Exists(templatePath))
				templatePath = string.Empty;
			
			if (templatePath.Length == 0)
			{
				string message =
					Language.CurrentLanguage.GetString(
						"Instrumentation.Windows.Forms.Design.DesignerForm", "TemplatePathWasNotFoundMessage",
						"Template path was not found. Set a new path?");

				if (MessageBox.Show(message, Caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
				{
					using (FolderBrowserDialog dlg = new FolderBrowserDialog())
					{
						if (dlg.ShowDialog(this) == DialogResult.OK)
						{
							templatePath = dlg.SelectedPath;
							try 
							{
								RegistryAccessor.SetValue(string.Format("{0}\\{1}", RegistryPath, "TemplatesPath"), templatePath);
							}
							catch (Exception ex)
							{
								MessageBox.Show(ex.Message, ex.GetType().ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
					}
				}
			}

			return templatePath;
		}

		/// <summary>
		/// Every read goes back to the registry and may show the prompt and folder dialog again.
		/// </summary>
		private string TemplatePath
		{
			get { return GetTemplatePath();}
		}

		/// <summary>
		/// Null becomes an empty string; the value is copied to both file dialogs and the
		/// recent-files menu is rebuilt.
		/// </summary>
		public string DefaultExtention
		{
			get { return defaultExtention;}
			set 
			{ 
				if (value == null)
					defaultExtention = string.Empty;
				else
					defaultExtention = value;

				openFileDialog1.DefaultExt = DefaultExtention;
				saveFileDialog1.DefaultExt = DefaultExtention;

				InitRecentFiles();
			}
		}

		public string DefaultInstrumentName
		{
            get { return defaultInstrumentName; }
            set { defaultInstrumentName = value; }
		}

		/// <summary>
		/// The tool button's visibility is the stored state; the setter keeps the menu item
		/// matching it.
		/// </summary>
		public bool ShowTestToolButton
		{
			get { return testToolStripButton.Visible;}
			set 
			{
				testToolStripButton.Visible = value;
				testToolStripMenuItem.Visible = value;
			}
		}

		/// <summary>
		/// Hiding panel7 also disables both splitters beside it.
		/// </summary>
		public bool ShowExpressionsPropertyGrid
		{
			get { return panel7.Visible; }
			set 
			{
				panel7.Visible = value;
				splitter1.Enabled = value;
				splitter6.Enabled = value;
			}
		}

		/// <summary>
		/// The open and save dialogs always share this filter.
		/// </summary>
		public string DialogFilter
		{
			get { return dialogFilter;}
			set 
			{
				dialogFilter = value;
				saveFileDialog1.Filter = DialogFilter;
				openFileDialog1.Filter = DialogFilter;
			}
		}


		public string Caption
		{
			get { return caption;}
			set { caption = value;}
		}

		public Type WizardType
		{
			get { return wizardType;}
			set { wizardType = value;}
		}
		
		#endregion properties

		#region private methods

		/// <summary>
		/// Depth-first check of every expression binding, parent before children. A parse failure
		/// is reported as its message and position joined by a colon. Otherwise the expression is
		/// evaluated against the type of the bound property: a CalculateException message is added
		/// unchanged, and any other exception gets a localized prefix. A property that cannot be
		/// found leaves pi null, and the resulting exception also ends up in that general catch.
		/// </summary>
		private void AddError(GarteTo.Instrumentation.Model.Element element, ArrayList errors)
		{
			foreach(ExpressionBinding binding in element.Expressions)
			{
				ErrorExp error = parser.Parse(binding.Expression) as ErrorExp;
				if (error != null)
					errors.Add(new ScriptError(element,binding.PropertyName,error.ErrorMessage + ":" + error.ErrorPosition));
				else
				{
					Type type = element.GetType();
					PropertyInfo pi = type.GetProperty(binding.PropertyName);
					try
					{
						binding.Evaluate(pi.PropertyType, element);
					}
					catch(CalculateException ex)
					{
						errors.Add(new ScriptError(element,binding.PropertyName,ex.Message));
					}
					catch(Exception ex)
					{
					string message = 
                        Language.CurrentLanguage.GetString(
                            "Instrumentation.Windows.Forms.Design.DesignerForm", "UnknowErrorWithMessage", "Unknow error with message : ");
						errors.Add(new ScriptError(element,binding.PropertyName,message + ex.Message));
					}
				}
			}
			if (element is Composite)
			{
				foreach(Element child in ((Composite)element).Elements)
				{
					AddError(child,errors);
				}
			}
		}

		/// <summary>
		/// Pushes the instrument's grid step, unit, snap and grid visibility into designerService,
		/// then redraws the view, tree and both property grids.
		/// </summary>
		private void UpdateAll()
		{
			UpdateAction();
			if (Instrument != null)
			{
				Instrument.Recalculate();
				designerService.GridStep = Instrument.GridStep;
				designerService.MeasureUnit = Instrument.MeasureUnit;
				designerService.SnapToGrid = Instrument.SnapToGrid;
				designerService.ShowGrid = Instrument.ShowGrid;
			}
			viewFrame1.Manager.Invalidate();
			treeView1.UpdateTreeView();
			propertyGrid1.UpdateSelectedObject();
			expressionsPropertyGrid.UpdateSelectedObject();
		}

		/// <summary>
		/// Each tool action is checked by a type test on the current tool. Actual Size is checked
		/// only at a scale of exactly 1, and send forward/back share the move forward/back
		/// predicates.
		/// </summary>
		private void UpdateAction()
		{
			
			testAction.Checked = viewFrame1.Tool is PickTool;
			selectAction.Checked =viewFrame1.Tool is SelectTool;
			panAction.Checked =viewFrame1.Tool is PanTool;
			zoomInAction.Checked = viewFrame1.Tool is ZoomInTool;
			zoomOutAction.Checked = viewFrame1.Tool is ZoomOutTool;
			regionZoomAction.Checked = viewFrame1.Tool is RegionZoomTool;
			dynamicZoomAction.Checked = viewFrame1.Tool is DynamicZoomTool;
			actualSizeAction.Checked = viewFrame1.View.Zoom.Scale == 1;

			undoAction.Enabled = CanUndo();
			redoAction.Enabled = CanRedo();
			cutAction.Enabled = CanCut();
			copyAction.Enabled = CanCopy();
			pasteAction.Enabled = CanPaste();
			deleteAction.Enabled = CanDelete();
			duplicateAction.Enabled = CanDuplicate();
			
			showRulersAction.Checked = RulersVisible;
			showGridAction.Checked = GridVisible;
			snapToGridAction.Checked = SnapToGrid;

			moveForwardAction.Enabled = CanMoveForward();
			moveBackAction.Enabled = CanMoveBack();
			sendForwardAction.Enabled = CanMoveForward();
			sendBackAction.Enabled = CanMoveBack();

			propertyGrid1.Update();

			// Title example: a file named a.gti, caption Designer and scale 1.5 give "a.gti -
			// Designer : 150%"; the int cast truncates, so 0.999 shows as 99%.
			string fileName = "";
			try
			{
				fileName = System.IO.Path.GetFileName(FileName);
			}
			catch {}
			
			if (fileName.Length > 0)
				fileName += " - ";

			fileName += Caption;			

			this.Text = fileName + " : " + ((int)(viewFrame1.View.Zoom.Scale * 100 ) ) + "%";
		}

		/// <summary>
		/// Returns OK when there is no undo stack or nothing has been modified; otherwise it
		/// returns the user's OK/Cancel answer. Callers go ahead only on OK.
		/// </summary>
		private DialogResult IsChagingInstrument()
		{
			IUndoStack undoStack = (IUndoStack)GetService(typeof(IUndoStack));

            if (undoStack != null && undoStack.IsModified())
            {
                string message = Language.CurrentLanguage.GetString(
                    "Common.Dialogs", "DocumentHasBeenChangedWarning", "Document has been changed. Changes will be lost.\nDo you want to continue?");
                
                return MessageBox.Show(message, Caption + " " + "Designer", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }

            return DialogResult.OK;
		}


		/// <summary>
		/// Installs a new-element tool for the given type, with the select tool set as its
		/// SwitchedTool.
		/// </summary>
		private void SetNewTool(Type type)
		{
			NewElementTool newTool = new InstrumentationNewTool(viewFrame1.Manager,type);

			newTool.SwitchedTool = GetSelectTool();
			viewFrame1.Manager.Tool = newTool;
		}

		/// <summary>
		/// Does nothing when no selection service is available.
		/// </summary>
		private void ClearSelection()
		{
			ISelection selection = (ISelection)GetService(typeof(ISelection));
			if (selection != null)
				selection.Clear();
		}

		/// <summary>
		/// Does nothing when no undo stack is available.
		/// </summary>
		private void ClearCommand()
		{
			IUndoStack undoStack = (IUndoStack)GetService(typeof(IUndoStack));
			if (undoStack != null)
				undoStack.Clear();
		}

		private SelectionDesigner GetSelectionDesigner()
		{
			ISelectionDesignerService selDesignerService = (ISelectionDesignerService)GetService(typeof(ISelectionDesignerService));
			if (selDesignerService != null)
				return selDesignerService.GetSelectionDesigner();

			return null;
		}

		/// <summary>
		/// True only when the selection service exists and holds at least one object.
		/// </summary>
		private bool IsNonEmptySelection()
		{
			bool nonEmptySelection = false;
			ISelection selection = (ISelection)GetService(typeof(ISelection));
			if (selection != null)
			{
				if (selection.SelectedObjects.Count > 0)
					nonEmptySelection = true;
			}
			return nonEmptySelection;
		
		}


		/// <summary>
		/// With no instrument, shows an EmptyView with a disabled tool. Otherwise the disabled tool
		/// stays active while the view is replaced, and the select tool is installed only once the
		/// new view is in place.
		/// </summary>
		private void ShowInstrument()
		{
			if (Instrument == null)
			{
				viewFrame1.Manager.View = new EmptyView(viewFrame1.Manager);
				viewFrame1.Manager.Tool = new DisabledTool();
			}
			else
			{
				viewFrame1.Manager.Tool = new DisabledTool();

				// Detach the zoom handler from the outgoing view, so that only the current view
				// reports zoom changes to View_ZoomChanged.
				if (viewFrame1.View != null)
					viewFrame1.View.ZoomChanged -= View_ZoomChanged;				
				
				InstrumentView instrumentView = new InstrumentView(Instrument, viewFrame1.Manager);
				instrumentView.ControlSize = WidgetSize;
				viewFrame1.Manager.View = instrumentView;
				viewFrame1.View.ZoomChanged += View_ZoomChanged;


				viewFrame1.Manager.Tool = GetSelectTool();
			}
		}

		/// <summary>
		/// A translated name is shown with the type name in brackets, for example "Jauge(Gauge)";
		/// if there is no translation, the lookup returns the name itself and only the plain name
		/// is shown.
		/// </summary>
		private string GetLocalizeElementName(string name)
		{
			string result=Language.CurrentLanguage.GetString("Instrumentation.ElemntsNameAndCategories", name, name);
			if (result!=name)
				return string.Format("{0}({1})",result,name);
			else return name;
		}

		/// <summary>
		/// Both strips are cleared first, so rebuilding never duplicates buttons. Each button's Tag
		/// holds the element type it creates.
		/// </summary>
		private void AddElementButtons()
		{
			elementToolStrip.Items.Clear();
			elementToolStrip2.Items.Clear();
			for(int i = 0; i < ToolBarElements.Count; i++)
			{
				Type type = ToolBarElements[i].Type;
				
				Image image = GetImageByToolBoxElementType(type);
				ToolStripButton button = new ToolStripButton(string.Empty, image);
				button.DisplayStyle = ToolStripItemDisplayStyle.Image;
				button.Tag = type;
				button.ImageScaling = ToolStripItemImageScaling.None;
				button.ToolTipText = GetLocalizeElementName(type.Name);
				button.Padding = new Padding(0,0,1,0);
				// Priority 1 goes to the first strip and 0 to the second; any other value throws,
				// leaving only the buttons added before it.
				switch(ToolBarElements[i].Priority)
				{
					case 1:
						elementToolStrip.Items.Add(button);
						break;
					case 0:
						elementToolStrip2.Items.Add(button);
						break;
					default:
						throw new ArgumentException("Priority");
				}
				
			}
		}

		/// <summary>
		/// Rebuilds the Insert menu. The Hashtable maps each category name to its menu item, and
		/// the empty name maps to the Insert menu itself, so uncategorized types appear at top
		/// level. Each category gets one submenu, created at its first occurrence in
		/// ToolBarElements order.
		/// </summary>
		private void AddInsertMenuItems()
		{
			insertToolStripMenuItem.DropDownItems.Clear();
			Hashtable categories = new Hashtable();
			categories.Add(string.Empty,insertToolStripMenuItem);


			foreach(Element.CategoryType ct in ToolBarElements)
			{
				if(ct.CategoryName!=null && ct.CategoryName!=string.Empty && !categories.Contains(ct.CategoryName))
				{
					ToolStripMenuItem catTI=new ToolStripMenuItem();
					catTI.Text=Language.CurrentLanguage.GetString("Instrumentation.ElemntsNameAndCategories",ct.CategoryName,ct.CategoryName);
					categories.Add(ct.CategoryName,catTI);
					insertToolStripMenuItem.DropDownItems.Add(catTI);
				}

				InsertToolStripMenuItem item=new InsertToolStripMenuItem(ct.Type);
				item.Click+=new EventHandler(item_Click);
				item.Image = GetImageByToolBoxElementType(ct.Type);
				item.Text=GetLocalizeElementName(ct.Type.Name);
				(categories[ct.CategoryName] as ToolStripMenuItem).DropDownItems.Add(item);

			}			
		}

		/// <summary>
		/// A null type gives a null image.
		/// </summary>
		private Image GetImageByToolBoxElementType(Type elementType)
		{
			
			Image image = null;
			if (elementType != null)
			{
				image = ToolboxImageAttribute.GetImage(elementType, ToolButtonsDisplayMode);
			}

			return image;
		}

		/// <summary>
		/// Connects the frame and tree to designerService and the frame's manager, then subscribes
		/// to selection and undo-stack changes when those services exist.
		/// </summary>
		private void Init()
		{
			Text = Caption;

			viewFrame1.AddServiceProvider(designerService);

			treeView1.ServiceProvider = designerService;
			treeView1.Manager = viewFrame1.Manager;

			ISelection selection = (ISelection)GetService(typeof(ISelection));
			if (selection != null)
				selection.SelectionChanged += Selection_SelectionChanged;

			IUndoStack undoStack = (IUndoStack)GetService(typeof(IUndoStack));
			if (undoStack != null)
				undoStack.CommandStackChanged += undoStack_CommandStackChanged;



		}

		/// <summary>
		/// For example, index 2 gives "Recent2".
		/// </summary>
		private string GetRecentRegistryValueName(int index)
		{
			return "Recent" + index;
		}

		/// <summary>
		/// Reads Recent0 up to Recent{recentFilesCount-1}. Missing values are skipped, so the
		/// result is compacted, and an exception stops reading and returns what was collected so
		/// far.
		/// </summary>
		private string[] GetRecentFileNames()
		{
			List<string> recentFilesList = new List<string>();
			try
			{
				for(int i = 0; i < recentFilesCount; i++)
				{
					string value = (string)RegistryAccessor.GetValue(string.Format("{0}\\{1}", RegistryPath, GetRecentRegistryValueName(i)));
					if (value != null)
						recentFilesList.Add(value);
				}
			}
			catch{}

			return recentFilesList.ToArray();
		}

		/// <summary>
		/// Deletes the existing entries, then writes items to Recent0, Recent1 and so on.
		/// Exceptions are swallowed, so a failure can leave the list partly written.
		/// </summary>
		private void SetRecentFileNames(string[] items)
		{
			try
			{
				ClearRecentFileNamesKey();
				for(int i = 0; i < items.Length; i++)
				{
					RegistryAccessor.SetValue(string.Format("{0}\\{1}", RegistryPath, GetRecentRegistryValueName(i)), items[i]);
				}
			}
			catch{}
		}

		/// <summary>
		/// Only the count returned by GetKeys is used: three entries delete Recent0, Recent1 and
		/// Recent2, whatever the actual names are.
		/// </summary>
		private void ClearRecentFileNamesKey()
		{
			string[] keys = RegistryAccessor.GetKeys(RegistryPath);
			for(int i = 0; i < keys.Length; i ++)
				RegistryAccessor.DeleteValue(string.Format("{0}\\{1}", RegistryPath, GetRecentRegistryValueName(i)));
		}

		/// <summary>
		/// Menu items added by the previous call are kept in recentToolStripMenuItems so they can
		/// be removed before the rebuild. Each new item carries its path in Tag and runs
		/// openRecentAction.
		/// </summary>
		private void InitRecentFiles()
		{			
			string[] fileNames = GetRecentFileNames();

			if (fileNames.Length > 0)
				recentFilesToolStripSeparator.Visible = true;
			else
				recentFilesToolStripSeparator.Visible = false;

			if (recentToolStripMenuItems != null)
			{
				foreach(ToolStripMenuItem item in recentToolStripMenuItems)
					fileToolStripMenuItem.DropDownItems.Remove(item);
			}

			recentToolStripMenuItems = new ToolStripMenuItem[fileNames.Length];
			for(int i = 0; i < fileNames.Length; i++)
			{
				if (fileNames[i] != null && fileNames[i] != string.Empty)
				{
					ToolStripMenuItem item = new ToolStripMenuItem(fileNames[i]);
					recentToolStripMenuItems[i] = item;
					item.Tag = fileNames[i];
					fileToolStripMenuItem.DropDownItems.Add(item);
					actionList1.SetAction(item, openRecentAction);
					item.Text = fileNames[i];
				}
			}
		}

		/// <summary>
		/// Keeps the list most-recent-first. Names are matched case-insensitively after trimming. A
		/// match already at index 0 changes nothing; a later match moves to the front, so opening c
		/// in [a,b,c] gives [c,a,b]. A new name is put in front and the list is cut to
		/// recentFilesCount, so with a limit of 4, adding e to [a,b,c,d] gives [e,a,b,c].
		/// </summary>
		private void UpdateRecentFiles()
		{
			if (FileName == string.Empty || FileName == null)
				return;

			string[] fileNames = GetRecentFileNames();
			
			for(int i = 0; i < fileNames.Length; i++)
			{
				if (fileNames[i].Trim().ToLower() == FileName.Trim().ToLower())
				{
					if (i != 0)
					{
						for(int j = i; j > 0; j --)
							fileNames[j] = fileNames[j - 1];
			
						fileNames[0] = FileName;
						SetRecentFileNames(fileNames);
						InitRecentFiles();
					}
					return;
				}
			}
			string[] newItems = new string[Math.Min(fileNames.Length + 1, recentFilesCount)];
			newItems[0] = FileName;
	
			for(int i = 0;i < fileNames.Length && i < newItems.Length - 1; i ++)
				newItems[i + 1] = fileNames[i];

			SetRecentFileNames(newItems);
			InitRecentFiles();
		}

		/// <summary>
		/// Works only on selected elements that share the primary selection's parent, and ignores
		/// the others. The undo stack is passed to the modifier along with the parent and elements.
		/// Nothing happens without a selection, an undo stack, an element as primary, or a parent.
		/// </summary>
		private void ModifyZOrder(ZOrderModifierHandler modifier)
		{
			ISelection sel = (ISelection)GetService(typeof(ISelection));
			IUndoStack undoStack = (IUndoStack)GetService(typeof(IUndoStack));
			if (sel != null && undoStack != null && sel.Primary is IElement)
			{
				ICompositeElement parent = (sel.Primary as IElement).Parent;
				if (parent != null)
				{
					IElementCollection list = new IElementCollection();
					foreach(GarteTo.Instrumentation.Model.Element el in sel.SelectedObjects)
					{
						if (parent == el.Parent)
							list.Add(el);
					}
					modifier(parent,list,undoStack);
				}
			}
		}

		/// <summary>
		/// Same sibling collection as ModifyZOrder; returns false in each case where ModifyZOrder
		/// would do nothing.
		/// </summary>
		private bool CheckZOrder(ZOrderCheckerHandler checker)
		{
			ISelection sel = (ISelection)GetService(typeof(ISelection));
			IUndoStack undoStack = (IUndoStack)GetService(typeof(IUndoStack));
			if (sel != null && undoStack != null && sel.Primary is IElement)
			{
				ICompositeElement parent = (sel.Primary as IElement).Parent;
				if (parent != null)
				{
					IElementCollection list = new IElementCollection();
					foreach(GarteTo.Instrumentation.Model.Element el in sel.SelectedObjects)
					{
						if (parent == el.Parent)
							list.Add(el);
					}
					return checker(parent,list);
				}
			}
			return false;
		}

		/// <summary>
		/// With no current instrument, instr is simply assigned. Otherwise its elements are added
		/// to the current instrument, and each gets a new name from its designer; that step runs
		/// only when a designer host exists. Styles are always copied, and instr's element list is
		/// cleared afterwards.
		/// </summary>
		private void Merge(Instrument instr)
		{
			if (Instrument == null)
			{
				Instrument = instr;
				return;
			}
			IElementDesignerHost host = (IElementDesignerHost)GetService(typeof(IElementDesignerHost));
			if (host != null)
			{
				foreach(Element el in instr.Elements)
				{
					Instrument.Elements.Add(el);
					InstrumentationElementDesigner designer = host.GetDesigner(el) as InstrumentationElementDesigner;
					designer.SetNewName();
				}
			}

			foreach(Style style in instr.Styles)
			{
				Instrument.Styles.Add(style);
			}

			instr.Elements.Clear();
		}

		/// <summary>
		/// A type that is neither NewElementType nor a subclass of it needs the user's consent
		/// before TypeUtilities.CastType is tried. Cancelling returns null without a warning. A
		/// null input, or a cast that gives no Instrument, returns null and shows "Can not
		/// convert".
		/// </summary>
		private Instrument ConvertInstrumnet(object instr)
		{
			Instrument newInstrument = null;
			bool isOperationSuccessfull = true;

			if (instr != null && instr.GetType() != NewElementType && !instr.GetType().IsSubclassOf(NewElementType))
			{
				string question = Language.CurrentLanguage.GetString(
					"Instrumentation.Windows.Forms.Design.DesignerForm", "ConvertToRequiredTypeQuestion",
					"Convert to '{0}' ?", NewElementType.Name);

				if (MessageBox.Show(question, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
				{
					newInstrument = TypeUtilities.CastType(instr, NewElementType) as Instrument;
				}
				else
				{
					isOperationSuccessfull = false;
				}
			}
			else 
				newInstrument = instr as Instrument;

			if (newInstrument == null)
			{
				if (isOperationSuccessfull)
				{
					string message = Language.CurrentLanguage.GetString(
						"Instrumentation.Windows.Forms.Design.DesignerForm", "CanNotConvert", 
						"Can not convert to '{0}'.", NewElementType.Name);

					MessageBox.Show(
						message,
						Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}

			return newInstrument;
		}

        /// <summary>
        /// A solid black stroke of width 1 and a default FontDescriptor, under the name the
        /// Instrument setter checks for.
        /// </summary>
        private GarteTo.Instrumentation.Styles.Style CreateDefaultStyle()
        {
            GarteTo.Instrumentation.Styles.Style style = new GarteTo.Instrumentation.Styles.Style();
            style.Name = GarteTo.Instrumentation.Model.Instrument.DefaultStyleName;
            style.Stroke = new SimpleStroke(LineStyle.Solid, Color.Black, 1);
            style.Font = new FontDescriptor();
            return style;
        }

		/// <summary>
		/// The default style is added before the Instrument assignment, so the setter's check finds
		/// it. The designer's InitNew runs once the instrument has been assigned.
		/// </summary>
		private void New()
		{
			if (IsChagingInstrument() != DialogResult.OK)
				return;

			FileName = string.Empty;
			Instrument instrument = CreateNewInstrument();
			instrument.Name = DefaultInstrumentName;
			instrument.DataContext = DataContext;
			instrument.Styles.Add(CreateDefaultStyle());
			Instrument = instrument;

			IElementDesignerHost host = (IElementDesignerHost)((IServiceProvider)designerService).GetService(typeof(IElementDesignerHost));
			if (host != null)
				host.GetDesigner(instrument).InitNew();

			UpdateAction();
		}

		/// <summary>
		/// Requires both a template path and WizardType, and reading TemplatePath may prompt the
		/// user. The wizard is created through its parameterless constructor. An object that is not
		/// an IWizard does nothing but is still disposed. When the wizard succeeds, its instrument
		/// is converted and assigned, and is sized from widgetSize converted from pixels unless
		/// that is Vector.Empty.
		/// </summary>
		private void NewWithWizard()
		{
			if (IsChagingInstrument() != DialogResult.OK)
				return;

			string path = TemplatePath;
			if( path.Length > 0 && WizardType != null)
			{
				object wizard = System.Activator.CreateInstance(WizardType);
				IWizard iwizard = wizard as IWizard;
				if (iwizard != null)
				{
					iwizard.Path = path;
					if (iwizard.RunWizard() == DialogResult.OK)
					{
						Instrument newInstrument = ConvertInstrumnet(iwizard.GetInstrument());
						if (newInstrument!=null)
						{
							Instrument = newInstrument;
							Instrument.DataContext = DataContext;
							if (widgetSize != Vector.Empty)
								Instrument.Size = widgetSize.ConvertUnits(Unit.Pixel,Unit.InternalUnit);
							UpdateAction();
						}
					}
				}
			
				IDisposable tempForm = wizard as IDisposable;
				if (tempForm != null)
					tempForm.Dispose();

			}
			else
			{
				string message = Language.CurrentLanguage.GetString("Instrumentation.Windows.Forms.Design.DesignerForm", "TemplatePathWasNotFound.", "Template path was not found.");
				MessageBox.Show(message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

        #endregion
    }
}
