/*
 * Connects the designer's tool strip to the current selection and to the expression editor. Each
 * toolbar value is read from all selected objects through GetSelectionMergablePropertyValue, which
 * merges them into one shown value. Each user edit goes through SetSelectionPropertyValue, which
 * writes every selected object inside one undo transaction. SetToolStrip builds the drop-downs and
 * handlers once when the form loads, and UpdateToolStrip refreshes the controls after the
 * selection changes. The IExpressionDataService members build the hint trees for the expression
 * editor from the element tree, property reflection, the selected element's ancestors and the
 * instrument's custom functions.
 */
using System;
using System.Drawing;
using Rectangle = System.Drawing.Rectangle;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Data;
using System.Data.Common;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.CommandsModel;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Model.Viewing;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Windows.Forms;
using GarteTo.Instrumentation.Model.Design;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Model.Windows.Forms;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Model.Design;
using GarteTo.Instrumentation.Model;
using GarteTo.Framework.Expressions.Design;
using GarteTo.Instrumentation.Model.Design;
using GarteTo.Instrumentation.Properties;


namespace GarteTo.Instrumentation.Windows.Forms.Design {
  public partial class DesignerForm : Form, IExpressionDataService, IServiceProvider {

    #region Fill

    private void InitFillView() {
      // The editor is created once with the current fill, and each time the drop-down opens its
      // Fill is set again from GetFill, so it never shows a stale value.
      FillEditorControl fillEditor = new FillEditorControl(GetFill());
      FormControl fillControl = new FormControl(fillEditor);
      ToolStripDropDown fillControlDropDown = new ToolStripDropDown();
      fillControl.MinimumSize = new Size(385, 340);
      fillControl.ShowCloseButton = false;
      fillControlDropDown.Opened += delegate {
        fillEditor.Fill = GetFill();
        fillControl.Focus();
      };
      // Cancel means the editor was dismissed without accepting. The drop-down is closed in both
      // cases, but the static mainFill changes and is applied to the selection only on accept.
      fillControl.Closed += delegate(object sender, FormControl.CloseEventArgs e) {
        if (!e.Cancel) {
          mainFill = fillEditor.Fill.Clone() as Fill;
          SetNewFill();
        }
        fillToolStripSplitButton.DropDown.Close();
      };
      fillControlDropDown.Items.Add(new ToolStripControlHost(fillControl));
      fillToolStripSplitButton.DropDown = fillControlDropDown;
      // Registering the drop-down in components means it is disposed along with the form.
      components.Add(fillControlDropDown);

      // Draws a 15 by 4 swatch of mainFill, 3 pixels in and 15 down from the clip rectangle's
      // corner. A fill whose CreateBrush returns null gets no swatch and no border.
      fillToolStripSplitButton.Paint += delegate(object sender, PaintEventArgs e) {
        Rectangle rect = new Rectangle(e.ClipRectangle.Left + 3, e.ClipRectangle.Top + 15, 15, 4);
        using (Brush b = mainFill.CreateBrush(rect)) {
          if (b != null) {
            e.Graphics.FillRectangle(b, rect);
            e.Graphics.DrawRectangle(Pens.Gray, rect);
          }
        }
      };      
    }
    
    /// <summary>
    /// Gives the selection the result of mainFill.Clone() rather than mainFill itself. The button
    /// is repainted so its swatch matches the remembered fill.
    /// </summary>
    private void SetNewFill() {
      SetSelectionPropertyValue("Fill", typeof(Fill), mainFill.Clone());
      
      fillToolStripSplitButton.Invalidate();
    }

    private void FillToolStripSplitButton_ButtonClick(object sender, EventArgs e) {
      SetNewFill();      
    }

    /// <summary>
    /// IsEmpty is true only when no selected object has a browsable, writable property of exactly
    /// type Fill that could be read. A mixed selection still enables the button.
    /// </summary>
    private void UpdateFill() {
      Fill emptyFill = Fill.Empty;
      MergablePropertyValue val = GetSelectionMergablePropertyValue(emptyFill, "Fill", typeof(Fill));
      
      if (val.IsEmpty) {
        fillToolStripSplitButton.Enabled = false;
      } else fillToolStripSplitButton.Enabled = true;
    }
    #endregion

    #region Stroke

    private void InitStrokeView() {
      StrokeEditorControl strokeEditorControl = new StrokeEditorControl();
      FormControl control = new FormControl(strokeEditorControl);
      control.MinimumSize = new Size(220, 286);
      control.ShowCloseButton = false;
      ToolStripDropDown strokeDropDown = new ToolStripDropDown();

      // ButtonClick is also wired to strokeToolStripSplitButton_ButtonClick, which calls
      // SetNewStroke in the same way.
      strokeToolStripSplitButton.Click += delegate {
        SetNewStroke();
      };

      // Loads the selection's common stroke into the editor. If the selected strokes differ or
      // none exist, the editor gets the fresh EmptyStroke default.
      strokeDropDown.Opened += delegate {
        Stroke emptyStroke = new EmptyStroke();
        MergablePropertyValue val = GetSelectionMergablePropertyValue(emptyStroke, "Stroke", typeof(Stroke));
        strokeEditorControl.Stroke = (Stroke)val.Value;
        control.Focus();
      };

      control.Closed += delegate(object sender, FormControl.CloseEventArgs e) {
        if (!e.Cancel) {
          // mainStroke keeps the editor's own instance, and only the value handed to the selection
          // goes through Clone().
          mainStroke = strokeEditorControl.Stroke;
          SetNewStroke();
        }
        strokeToolStripSplitButton.DropDown.Close();
      };

      strokeDropDown.Items.Add(new ToolStripControlHost(control));
      strokeToolStripSplitButton.DropDown = strokeDropDown;
      components.Add(strokeDropDown);
    }

    private void SetNewStroke() {
      SetSelectionPropertyValue("Stroke", typeof(Stroke), mainStroke.Clone());      
    }

    private void strokeToolStripSplitButton_ButtonClick(object sender, EventArgs e) {
      SetNewStroke();
    }

    /// <summary>
    /// Enables the button when at least one selected object exposes a readable Stroke property,
    /// even when the values differ.
    /// </summary>
    private void UpdateStroke() {
      Stroke stroke = new EmptyStroke();
      MergablePropertyValue val = GetSelectionMergablePropertyValue(stroke, "Stroke", typeof(Stroke));      
      strokeToolStripSplitButton.Enabled = !val.IsEmpty;
    }

    #endregion

    #region Name

    public void InitNameView() {
      nameToolStripTextBox.Clear();      
    }

    /// <summary>
    /// With a mixed selection, for example names "a" and "b", the merged value is the null default
    /// and the enabled box is emptied. With no object that has a Name, the box is disabled.
    /// </summary>
    private void UpdateNameView() {
      String defaultValue = null;
      MergablePropertyValue val = GetSelectionMergablePropertyValue(defaultValue,
                                                                    "Name",
                                                                    typeof(System.String));
      if (!val.IsEmpty) {
        nameToolStripTextBox.Enabled = true;
        nameToolStripTextBox.Text = (string)val.Value;
      } else nameToolStripTextBox.Enabled = false;
    }

    private void SetNewName() {
      string names = nameToolStripTextBox.Text;
      // An empty box with a null merged name (mixed names, all null, or no Name at all) commits
      // nothing. This stops a multi-selection from being renamed to "" just because the box was
      // left.
      if (names.Length == 0 &&
          GetSelectionMergablePropertyValue(null, "Name", typeof(System.String)).Value == null) {
        return;
      }
      SetSelectionPropertyValue("Name", typeof(System.String),
                                delegate(object oldValue, object newValue) {
                                  if ((string)oldValue != names) {
                                    string str = (string)newValue;
                                    
                                    return str;
                                  }
                                  return oldValue;
                                }, names);
    }

    private void nameToolStripTextBox_KeyDown(object sender, KeyEventArgs e) {
      // Handled stops Return from reaching the text box after the name is committed. Leave commits
      // as well, so tabbing away applies the name too.
      if (e.KeyData == Keys.Return) {
        e.Handled = true;
        SetNewName();
      }
    }

    private void nameToolStripTextBox_Leave(object sender, EventArgs e) {
      SetNewName();
    }

    #endregion

    #region Style

    /// <summary>
    /// Fills the combo with the names of the instrument's styles in collection order. With no
    /// instrument the list stays empty.
    /// </summary>
    private void InitStyle() {
      styleNameToolStripComboBox.Items.Clear();

      if (Instrument != null) {
        foreach (Styles.Style s in Instrument.Styles) {
          styleNameToolStripComboBox.Items.Add(s.Name);
        }
      }
    }

    /// <summary>
    /// The style argument is not used. Every call rebuilds the whole list.
    /// </summary>
    private void InitStyleNameView(Styles.Style s) {
      InitStyle();
    }

    private void UpdateStyleNameView() {
      // When selected styles differ, the default "style" is looked up. If no entry matches,
      // IndexOf gives -1 and the combo shows no selection.
      MergablePropertyValue val = GetSelectionMergablePropertyValue("style", "Style", typeof(String));

      // Setting SelectedIndex here raises SelectedIndexChanged. That writes the same name back,
      // and no command is recorded because the values are equal.
      if (!val.IsEmpty) {
        this.styleNameToolStripComboBox.SelectedIndex =
          this.styleNameToolStripComboBox.Items.IndexOf((string)val.Value);
        styleNameToolStripComboBox.Enabled = true;
      }
      else {
        styleNameToolStripComboBox.Enabled = false;
      }
    }

    private void styleNameToolStripComboBox_SelectedIndexChanged(object sender, EventArgs e) {
      int index = styleNameToolStripComboBox.SelectedIndex;

      // SelectedIndex is -1 when nothing is chosen, so that case is skipped.
      if (index >= 0) {
        string styleName = (string)styleNameToolStripComboBox.Items[index];

        if (styleName != null) {
          SetSelectionPropertyValue("Style", typeof(String), styleName);
        }
      }
    }
    #endregion

    #region Active&Visible&Smooth

    /// <summary>
    /// Pushes the button's current checked state to every selected object and matches the icon to
    /// it.
    /// </summary>
    private void InitActive() {
      bool newValue = activeToolStripButton.Checked;
      SetSelectionPropertyValue("Active", typeof(bool), newValue);
      SetActiveImage(newValue);      
    }

    private void SetActiveImage(bool active) {
      if (active) {
        activeToolStripButton.Image = Resources.active;
      } else activeToolStripButton.Image = Resources.inactive;
    }

    private void UpdateActive() {
      bool defaultValue = true;
      // A mixed selection merges to the default true, so the button shows checked and active. For
      // example, one active and one inactive element give Value true.
      MergablePropertyValue val = GetSelectionMergablePropertyValue(defaultValue, "Active", typeof(bool));

      if (!val.IsEmpty) {
        activeToolStripButton.Enabled = true;
        activeToolStripButton.Checked = (bool)val.Value;
        SetActiveImage((bool)val.Value);
      } else {
        // Unchecked before it is disabled, so a selection with no Active property never shows a
        // stale checked state.
        activeToolStripButton.Checked = false;
        activeToolStripButton.Enabled = false;
      }
    }

    private void activeToolStripButton_Click(object sender, EventArgs e) {
      // Checked is toggled by hand before InitActive reads it, so the new state is the one
      // written.
      activeToolStripButton.Checked = !activeToolStripButton.Checked;
      InitActive();      
    }

    private void InitVisible() {
      bool newValue = visibleToolStripButton.Checked;
      SetSelectionPropertyValue("Visible", typeof(bool), newValue);
    }

    private void UpdateVisible() {
      bool defaultValue = true;
      // The same merge rule as Active: mixed values show as checked, and no Visible property
      // disables the button.
      MergablePropertyValue val = GetSelectionMergablePropertyValue(defaultValue, "Visible", typeof(bool));

      if (!val.IsEmpty) {
        visibleToolStripButton.Enabled = true;
        visibleToolStripButton.Checked = (bool)val.Value;
      } else {
        visibleToolStripButton.Checked = false;
        visibleToolStripButton.Enabled = false;
      }
    }

    private void VisibleToolStripButton_Click(object sender, EventArgs e) {
      visibleToolStripButton.Checked = !visibleToolStripButton.Checked;
      InitVisible();
    }

    private void InitSmooth() {
      bool newValue = smoothToolStripButton.Checked;
      SetSelectionPropertyValue("Smooth", typeof(bool), newValue);
    }

    private void UpdateSmooth() {
      bool defaultValue = true;
      // The same merge rule as Active and Visible, applied to Smooth.
      MergablePropertyValue val = GetSelectionMergablePropertyValue(defaultValue, "Smooth", typeof(bool));

      if (!val.IsEmpty) {
        smoothToolStripButton.Enabled = true;
        smoothToolStripButton.Checked = (bool)val.Value;
      } else {
        smoothToolStripButton.Checked = false;
        smoothToolStripButton.Enabled = false;
      }
    }

    private void smoothToolStripButton_Click(object sender, EventArgs e) {
      smoothToolStripButton.Checked = !smoothToolStripButton.Checked;
      InitSmooth();
    }

    #endregion

    #region Zoom

    private void InitZoomFactorView() {
      // Adds entries such as "25%" and "150%". SetNewZoomFactor parses them back by stripping the
      // trailing percent sign.
      int[] zooms = new int[] { 25, 50, 75, 100, 125, 150, 200, 300, 500 };

      foreach (int zoom in zooms) {
        zoomFactorToolStripComboBox.Items.Add(zoom.ToString() + "%");
      }

      // Keeps the combo text in step with zoom changes made anywhere, not only through this combo.
      viewFrame1.View.ZoomChanged += delegate {
        UpdateZoomFactorView();
      };
    }

    private void UpdateZoomFactorView() {
      // The cast truncates the scale. A scale of 1.25 shows "125%", and 0.333 shows "33%".
      zoomFactorToolStripComboBox.Text = ((int)(viewFrame1.View.Zoom.Scale * 100.0)).ToString() + "%";
    }

    private void zoomFactorToolStripComboBox_SelectedIndexChanged(object sender, EventArgs e) {
      SetNewZoomFactor();
    }

    private void zoomFactorToolStripComboBox_Leave(object sender, EventArgs e) {
      // Leaving the combo puts back the real zoom, discarding text that was typed but never
      // applied.
      UpdateZoomFactorView();
    }

    private void zoomFactorToolStripComboBox_KeyDown(object sender, KeyEventArgs e) {
      if (e.KeyData == Keys.Return) {
        e.Handled = true;
        SetNewZoomFactor();
      }
    }

    /// <summary>
    /// For " 75% ", Trim gives "75%", the suffix is removed, and 75 becomes Zoom(0.75). Text that
    /// does not parse, or parses to zero or less, only shows a message and leaves the zoom as it
    /// was.
    /// </summary>
    private void SetNewZoomFactor() {
      string zoomFactorString = zoomFactorToolStripComboBox.Text.Trim();
      if (zoomFactorString.EndsWith("%")) {
        zoomFactorString = zoomFactorString.Remove(zoomFactorString.Length - 1);
      }

      int scalePercent = 0;

      if (!int.TryParse(zoomFactorString, out scalePercent) || scalePercent <= 0) {
        string message = Language.CurrentLanguage.GetString(
            "Instrumentation.Windows.Forms.Design.DesignerForm",
            "NotValidMeasurementMessage",
            "This is not a valid measurement.");
        MessageBox.Show(message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
      } else {
        viewFrame1.View.Zoom = new Zoom(scalePercent / 100.0);
      }
    }

    #endregion

    /// <summary>
    /// Refreshes every selection-dependent control from the current selection. The font views are
    /// refreshed alongside the rest.
    /// </summary>
    private void UpdateToolStrip() {
      UpdateFontNameView();
      UpdateFontSizeView();
      UpdateNameView();
      UpdateActive();
      UpdateFill();
      UpdateStroke();
      UpdateVisible();
      UpdateSmooth();
      UpdateStyleNameView();
    }

    /// <summary>
    /// Called from OnLoad. The Init calls add drop-downs, list items and event handlers, so a
    /// second call would add them again.
    /// </summary>
    private void SetToolStrip() {
      InitFontNameView();
      InitFontSizeView();
      InitFillView();
      InitStrokeView();
      InitNameView();
      InitZoomFactorView();
      UpdateActive();
      UpdateVisible();
      UpdateSmooth();
      UpdateZoomFactorView();
    }

    /// <summary>
    /// Any change to the undo stack, such as a new command, undo or redo, refreshes the whole form
    /// through UpdateAll.
    /// </summary>
    void undoStack_CommandStackChanged(object sender, CommandStackEventArgs e) {
      UpdateAll();
    }

    void item_Click(object sender, EventArgs e) {     
      // Inserting into an empty designer first creates a default instrument and shows it in the
      // tree, so SetNewTool always has an instrument to work with.
      if (Instrument == null) {
        Instrument = CreateNewInstrument();
        Instrument.Name = DefaultInstrumentName;
        treeView1.Instrument = Instrument;
      }
      
      // The sender must be an InsertToolStripMenuItem, because its ElementType is read without a
      // null check.
      InsertToolStripMenuItem ist = sender as InsertToolStripMenuItem;
      Type elemType = ist.ElementType;      

      SetNewTool(elemType);
    }

    private void DesignerForm_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
      // Closing is cancelled unless the form already has DialogResult OK or IsChagingInstrument
      // returns OK. Because of short-circuiting, IsChagingInstrument runs only when the result is
      // not OK.
      if ((this.DialogResult != DialogResult.OK) && (IsChagingInstrument() != DialogResult.OK)) {
        e.Cancel = true;
      }
    }

    #region Элементы и кнопки для них

    void elmentToolStripButtonClick(object sender, ToolStripItemClickedEventArgs e) {
      // The instrument is created before the tag is checked, so even a click on an item whose Tag
      // is not a Type leaves a new instrument behind.
      if (Instrument == null) {
        Instrument = CreateNewInstrument();
        Instrument.Name = DefaultInstrumentName;
        treeView1.Instrument = Instrument;
      }

      Type elemType = e.ClickedItem.Tag as Type;
      if (elemType != null) {
        SetNewTool(elemType);
      }      
    }    

    private void View_ZoomChanged(object sender, PropertyEventArgs args) {
      UpdateAction();
    }
    #endregion

    #region Script errors editor

    /// <summary>
    /// Opens the expression editor on the binding named by the selected error. Saving blank or
    /// whitespace-only text removes the binding, and any other text replaces the expression.
    /// UpdateAll then runs only after OK.
    /// </summary>
    private void DoEditScript() {
      if (this.errorListBox.SelectedIndex >= 0) {
        ScriptError error = (ScriptError)this.errorListBox.Items[this.errorListBox.SelectedIndex];
        ExpressionBinding binding = error.Element.Expressions[error.ProperyName];
        if (binding != null) {
          IExpressionDataService expressionDataService = GetService(typeof(IExpressionDataService)) as IExpressionDataService;
          // The editor form is disposed when the using block ends, whether or not the dialog was
          // accepted.
          using (ExpressionEditorForm editor = new ExpressionEditorForm(expressionDataService)) {
            editor.Expression = binding.Expression;

            if (editor.ShowDialog(this) == DialogResult.OK) {
              if (editor.Expression.Trim() == string.Empty) {
                error.Element.Expressions.Remove(binding);
              } else {
                binding.Expression = editor.Expression;
              }
              UpdateAll();
            }
          }
        }
      }
    }

    private void errorListBox_DoubleClick(object sender, EventArgs e) {
      DoEditScript();
    }

    private void errorListBox_KeyDown(object sender, KeyEventArgs e) {
      if (e.KeyCode == Keys.Enter) {
        DoEditScript();
      }
    }
    #endregion

    /// <summary>
    /// The tool strip is built before the saved user settings are loaded and the form is localized.
    /// The element buttons and Insert menu are added after that.
    /// </summary>
    protected override void OnLoad(EventArgs e) {
      base.OnLoad(e);

      SetToolStrip();

      UserSettingsManager.LoadSettings(this);

      lp.Localize();

      AddElementButtons();
      AddInsertMenuItems();

      UpdateAction();

      // An empty designer, with no instrument or one with no elements, starts the wizard. The
      // following null check covers the case where the wizard leaves no instrument.
      if (Instrument == null || Instrument.Elements.Count == 0) {
        NewWithWizard();
      }

      if (Instrument != null) {
        Instrument.Recalculate();
      }
    }

    protected override void OnFormClosed(FormClosedEventArgs e) {
      base.OnFormClosed(e);
      // Settings are saved after the base handling has run, once the form has closed.
      UserSettingsManager.SaveSettings(this);
    }

    /// <summary>
    /// Rebuilds the element buttons and Insert menu so their captions follow the newly chosen
    /// language.
    /// </summary>
    void Language_CurrentLangugeChanged(object sender, EventArgs e) {
      AddElementButtons();
      AddInsertMenuItems();
    }

    #region Подсказки для редактора выражений

    /// <summary>
    /// Flattens a node and its descendants depth-first into one flat list, using each node's text.
    /// A root "I" with children "A" (which has child "B") and "C" gives I, A, B, C, so nesting is
    /// not kept.
    /// </summary>
    void GetElements(ExpressionDataTreeNodeCollection collection, TreeNode node) {
      collection.Add(new ExpressionDataTreeNode(node.Text, String.Empty, node.Text, 0, false));
      if (node.Nodes.Count != 0) {
        for (int i = 0; i < node.Nodes.Count; i++) {
          GetElements(collection, node.Nodes[i]);
        }
      }

    }

    void GetElements(ExpressionDataTreeNodeCollection collection) {
      // Starts at the first root node, so the element tree must have at least one root when the
      // editor asks.
      GetElements(collection, treeView1.TreeView.Nodes[0]);
    }
    #endregion

    /// <summary>
    /// Returns a single localized group, "Instrument elements", that holds every node of the
    /// element tree as a flat list.
    /// </summary>
    public ExpressionDataTreeNodeCollection GetEnvironmentVariables() {
      ExpressionDataTreeNodeCollection tree = new ExpressionDataTreeNodeCollection();
      tree.Add(new ExpressionDataTreeNode(
                             Language.CurrentLanguage.GetString("Framework.Expressions.Design.ExpressionEditorForm",
                             "InstrumentElements", "Instrument elements"), false)
      );
      GetElements(tree[0].Nodes);
      return tree;
    }


    /// <summary>
    /// For "x.P.Q", x is looked up through Instrument.GetObject, and each later segment moves to
    /// that property's declared type. The public properties of the last type are returned, each as
    /// "x.P.Q.&lt;name&gt;". An unknown object or property gives null.
    /// </summary>
    public ExpressionDataTreeNodeCollection GetDetailEnvironment(string name) {
      string mainName = name;

      string[] names = name.Split(new char[] { '.' });

      object obj = Instrument.GetObject(names[0]);

      if (obj == null) {
        return null;
      }

      Type t = obj.GetType();
      int i;
      for (i = 1; i < names.Length; i++) {
        try {
          PropertyInfo property = t.GetProperty(names[i]);
          if (property == null) {
            return null;
          }
          t = property.PropertyType;
        }
        catch (AmbiguousMatchException) { }
      }

      if (t == null) {
        return null;
      }

      ExpressionDataTreeNodeCollection node = new ExpressionDataTreeNodeCollection();
      var properties = t.GetProperties();

      foreach (var info in properties) {

        string txt = mainName + "." + info.Name;
        node.Add(new ExpressionDataTreeNode(info.Name, txt, txt, txt.Length, true));
      }

      return node;
    }

    /// <summary>
    /// Walks from the selected element up through its parents. Each SliderBase ancestor adds a
    /// group with radius and angle helpers plus Value, Hot and Pressed. Each Joint ancestor adds
    /// Center. Groups appear nearest ancestor first. The selected object must be an Element, and
    /// null gives an empty collection.
    /// </summary>
    public ExpressionDataTreeNodeCollection GetDetailContext() {
      // получаем выделеый объект
      object selectedObject = expressionsPropertyGrid.PropertyGrid.SelectedObject;

      ExpressionDataTreeNodeCollection nodeCollection = new ExpressionDataTreeNodeCollection();
      Element el = (Element)selectedObject;
      while (el != null) {
        // содраем коллекцию с переменными элемента (слайдера или юинта)
        if (el.Parent is SliderBase) {
          ExpressionDataTreeNode nodeParent = new ExpressionDataTreeNode(el.Parent.Name, false);
          SliderBase slider = el.Parent as SliderBase;

          // добавляем еще пару штук самами
          nodeParent.Nodes.Add(new ExpressionDataTreeNode("Radius ( r (radius) )", "r ()", 3));
          nodeParent.Nodes.Add(new ExpressionDataTreeNode("Radius ( r (value, radius) )", "r (, )", 3));
          nodeParent.Nodes.Add(new ExpressionDataTreeNode("Angle ( a() )", "a ()", 3));


          string name = slider.Name + ".Value";
          nodeParent.Nodes.Add(new ExpressionDataTreeNode("Value", name, name.Length));

          name = slider.Name + ".Hot";
          nodeParent.Nodes.Add(new ExpressionDataTreeNode("Hot", name, name.Length));

          name = slider.Name + ".Pressed";
          nodeParent.Nodes.Add(new ExpressionDataTreeNode("Pressed", name, name.Length));

          nodeCollection.Add(nodeParent);
        }
        else if (el.Parent is Joint) {
          ExpressionDataTreeNode nodeParent = new ExpressionDataTreeNode(el.Parent.Name, false);
          string name = el.Parent.Name + ".Center";
          nodeParent.Nodes.Add(new ExpressionDataTreeNode("Center", name, name.Length));
          nodeCollection.Add(nodeParent);
        }

        el = el.Parent;
      }


      return nodeCollection;
    }

    public ExpressionDataTreeNodeCollection GetDataSourceFields() {
      // No data-source fields are offered, and callers receive null rather than an empty
      // collection.
      return null;
    }

    /// <summary>
    /// Builds one group named after the instrument, holding its custom functions. With no custom
    /// functions the collection comes back empty.
    /// </summary>
    public ExpressionDataTreeNodeCollection GetCustomFuntions() {
      ExpressionDataTreeNodeCollection coll = new ExpressionDataTreeNodeCollection();

      if (Instrument.CustomFunctions.Count > 0) {
        ExpressionDataTreeNode collName = new ExpressionDataTreeNode(Instrument.Name, false);
        foreach (string method in Instrument.CustomFunctions.Keys) {
          object temp = Instrument.CustomFunctions[method];

          if (temp is ICustomFunction) {
              ICustomFunction func = (ICustomFunction) temp;
            StringBuilder s = new StringBuilder(" " + method + '(');

            // A function with 3 parameters gets two commas, giving " f(,,)". With 0 or 1
            // parameters the result is " f()".
            for (int j = 1; j < func.QuantityParameters; j++) {
              s.Append(',');              
            }

            s.Append(')');

            // The third argument is method.Length + 2. For " f(,,)" that is 3, the index just past
            // the opening parenthesis.
            collName.Nodes.Add(new ExpressionDataTreeNode(func.CustomDescription, s.ToString(), method.Length + 2));
          } else {
            string obj = ' ' + method + "()";

            // Entries that are not ICustomFunction are shown by their key. The third argument is
            // obj.Length - 2, which for " g()" is 2, the index of the opening parenthesis.
            collName.Nodes.Add(new ExpressionDataTreeNode(method, obj, obj.Length - 2));

          }
        }
        coll.Add(collName);
      }

      return coll;
    }

    /// <summary>
    /// This explicit implementation answers only IExpressionDataService, with the form itself, and
    /// returns null for every other service type.
    /// </summary>
    object IServiceProvider.GetService(Type serviceType) {
      if (serviceType == typeof(IExpressionDataService)) {
        return this;
      }
      return null;
    }


    #region Обработчики событий для верхней кнопки режима иконок

    private void saveFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e) {

    }

    /// <summary>
    /// Every item in contextMenuStrip1 must be a ToolStripMenuItem, because the foreach cast throws
    /// on any other item type.
    /// </summary>
    private void DeselectAll() {
      foreach (ToolStripMenuItem m in contextMenuStrip1.Items) {
        m.Checked = false;
      }
    }

    /// <summary>
    /// The three size handlers act like radio buttons: they clear all checks, check their own item,
    /// and then set the display mode.
    /// </summary>
    private void smallIconToolStripMenuItem_Click(object sender, EventArgs e) {
      DeselectAll();
      smallIconsToolStripMenuItem.Checked = true;
      ToolButtonsDisplayMode = ToolButtonsDisplayMode.Small;
    }

    private void mediumIconToolStripMenuItem_Click(object sender, EventArgs e) {
      DeselectAll();
      mediumIconsToolStripMenuItem.Checked = true;
      ToolButtonsDisplayMode = ToolButtonsDisplayMode.Medium;
    }

    private void largeIconToolStripMenuItem_Click(object sender, EventArgs e) {
      DeselectAll();
      largeIconsToolStripMenuItem.Checked = true;
      ToolButtonsDisplayMode = ToolButtonsDisplayMode.Large;
    }

    #endregion
        
                
    #region Вспомогательные методы

    private Instrument CreateNewInstrument() {
      // NewElementType must be an Instrument type with a public parameterless constructor, or
      // CreateInstance or the cast throws.
      return (Instrument)Activator.CreateInstance(NewElementType);
    }

    /// <summary>
    /// Only browsable, writable properties whose declared type is exactly propertyType are
    /// accepted. A property declared with a subtype returns null, just as a missing one does.
    /// </summary>
    private PropertyDescriptor GetPropertyDescriptor(object component, string propName, Type propertyType) {
      PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(component,
                                                                new Attribute[] { BrowsableAttribute.Yes });
      PropertyDescriptor descriptor = properties[propName];
      if ((descriptor == null) ||
          descriptor.PropertyType != propertyType ||
          !descriptor.IsBrowsable ||
          descriptor.IsReadOnly)
        return null;

      return descriptor;
    }

    /// <summary>
    /// Null-safe equality: two nulls are equal, and otherwise the first value's Equals decides. A
    /// null first value against a non-null second gives false.
    /// </summary>
    private bool EqualsObjects(object v1, object v2) {
      return ((v1 == null && v2 == null) || (v1 != null && v1.Equals(v2)));
    }

    /// <summary>
    /// The result of merging one property across the selection. IsEmpty means no value could be
    /// read, IsSingle means exactly one value was read, and Value holds the common value or the
    /// caller's default.
    /// </summary>
    public struct MergablePropertyValue {
      bool isEmpty, isSingle;

      public bool IsEmpty {
        get { return isEmpty; }
      }

      public bool IsSingle {
        get { return isSingle; }
      }

      object value;

      public object Value {
        get { return value; }
      }

      internal MergablePropertyValue(bool isEmpty, bool isSingle, object value) {
        this.isEmpty = isEmpty;
        this.isSingle = isSingle;
        this.value = value;
      }
    }

    /// <summary>
    /// Reads the property from every selected object, silently skipping objects whose getter
    /// throws. It can then replace each value with one of its sub-properties. For Visible values
    /// true, true and false the result is (false, false, default); for a single true it is (false,
    /// true, true); for none it is (true, false, default).
    /// </summary>
    private MergablePropertyValue GetSelectionMergablePropertyValue(object defaultValue, string propertyName, Type propertyType,
                                                                    string subPropertyName, Type subPropertyType) {
      List<object> list = new List<object>();
      ISelection s = (ISelection)GetService(typeof(ISelection));
      foreach (var o in s.SelectedObjects) {
        PropertyDescriptor descriptor = GetPropertyDescriptor(o, propertyName, propertyType);
        if (descriptor != null) {
          try {
            list.Add(descriptor.GetValue(o));
          } catch {
          }
        }
      }
      // The sub-property step runs only when both its name and type are given. Values that lack
      // the sub-property drop out, so the list can shrink to empty.
      if (!string.IsNullOrEmpty(subPropertyName) && subPropertyType != null && list.Count > 0) {
        List<object> subList = new List<object>();
        foreach (var o in list) {
          PropertyDescriptor descriptor = GetPropertyDescriptor(o, subPropertyName, subPropertyType);
          if (descriptor != null) {
            try {
              subList.Add(descriptor.GetValue(o));
            } catch {
            }
          }
        }
        list = subList;
      }

      if (list.Count > 0) {
        for (int i = 1; i < list.Count; i++) {
          if (!EqualsObjects(list[0], list[i])) {
            return new MergablePropertyValue(false, false, defaultValue);
          }
        }
        return new MergablePropertyValue(false, list.Count == 1, list[0]);
      } else {
        return new MergablePropertyValue(true, false, defaultValue);
      }
    }

    private MergablePropertyValue GetSelectionMergablePropertyValue(object defaultValue, string propertyName, Type propertyType) {
      return GetSelectionMergablePropertyValue(defaultValue, propertyName, propertyType, null, null);
    }

    private delegate object GetNewValueMethod(object oldValue, object newValue);

    /// <summary>
    /// All changes happen in one undo transaction, so a multi-object edit undoes as a single step.
    /// An exception rolls everything back and skips Commit.
    /// </summary>
    private void SetSelectionPropertyValue(string propertyName, Type propertyType, GetNewValueMethod getNewValueMethod, object newValue) {
      ISelection s = (ISelection)GetService(typeof(ISelection));
      IUndoStack undos = (IUndoStack)GetService(typeof(IUndoStack));

      undos.BeginTransaction();
      try {
        if (s != null && undos != null) {
          foreach (var o in s.SelectedObjects) {
            PropertyDescriptor descriptor = GetPropertyDescriptor(o, propertyName, propertyType);
            if (descriptor != null) {
              object oldValue = descriptor.GetValue(o);
              // The callback gets the current value and decides the value to store. Objects where
              // that value equals the old one are neither set nor recorded.
              object nevValue = getNewValueMethod(descriptor.GetValue(o), newValue);
              if (!EqualsObjects(nevValue, oldValue)) {
                descriptor.SetValue(o, nevValue);
                // The value is read back after setting, so the undo command records what the
                // setter actually stored.
                nevValue = descriptor.GetValue(o);
                undos.AddCommand(new ChangePropertyCommand(o, propertyName, nevValue, oldValue));
              }
            }
          }
        }
      } catch {
        undos.Rollback();
        return;
      }
      undos.Commit();
    }

    private void SetSelectionPropertyValue(string propertyName, Type propertyType, object newValue) {
      // The plain overload always stores newValue, replacing whatever each selected object had.
      SetSelectionPropertyValue(propertyName, propertyType,
        delegate(object oldValue, object newV) {
          return newV;
        }, newValue);
    }

    #endregion

    #region Работа с Z-координатой

    private delegate bool ZOrderCheckerHandler(ICompositeElement composite, IElementCollection elements);
    private delegate void ZOrderModifierHandler(ICompositeElement composite, IElementCollection elements, IUndoStack undoStack);
    #endregion

    private static readonly int recentFilesCount = 4;

    /// <summary>
    /// An entry in the error list box. The list displays ToString, for example "Slider1.Value :
    /// message", and DoEditScript uses Element and ProperyName to find the binding.
    /// </summary>
    private struct ScriptError {
      public readonly Element Element;
      public readonly string ProperyName;
      public readonly string Message;

      public ScriptError(Element element, string propertyName, string message) {
        this.Element = element;
        this.ProperyName = propertyName;
        this.Message = message;
      }

      public override string ToString() {
        return this.Element.Name + "." + this.ProperyName + " : " + this.Message;
      }
    }

    /// <summary>
    /// Static, so the last accepted fill is shared by every DesignerForm instance and stays for the
    /// rest of the process. It starts as Fill.Empty.
    /// </summary>
    private static Fill mainFill = Fill.Empty;

    /// <summary>
    /// Shared in the same way as mainFill. It starts as an EmptyStroke and is replaced whenever the
    /// stroke editor is accepted.
    /// </summary>
    private static Stroke mainStroke = new EmptyStroke();
  }
}
