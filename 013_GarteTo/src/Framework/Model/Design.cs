using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model.CommandsModel;
using GarteTo.Framework.Model.Viewing;
using View = GarteTo.Framework.Model.Viewing.View;

namespace GarteTo.Framework.Model.Design
{
	/// <summary>
	/// How a selection takes an object: in place of the others, beside them, or toggled.
	/// </summary>
	public enum SelectionMode
	{
		Replace,
		Add,
		Xor
	}

	/// <summary>
	/// The selected objects of a designer; Primary is the one selected last.
	/// </summary>
	public interface ISelection
	{
		IList SelectedObjects { get; }

		object Primary { get; }

		void Select(object element, SelectionMode mode);

		void Clear();

		event EventHandler SelectionChanged;
	}

	/// <summary>
	/// The designer's undo history.
	/// </summary>
	public interface IUndoStack
	{
		void AddCommand(Command command);

		void BeginTransaction();

		void Commit();

		/// <summary>
		/// Undoes the commands added since the open BeginTransaction and closes it.
		/// </summary>
		void Rollback();

		bool CanUndo();

		bool CanRedo();

		void Undo();

		void Redo();

		bool IsModified();

		void Save();

		void Clear();

		event CommandStackEventHandler CommandStackChanged;
	}

	/// <summary>
	/// Moves a point onto the designer's grid.
	/// </summary>
	public interface ISnapService
	{
		Vector Snap(Vector point);
	}

	/// <summary>
	/// Gives the designer of an element (created from its [Designer(..., typeof(ElementDesigner))] attribute).
	/// </summary>
	public interface IElementDesignerHost
	{
		ElementDesigner GetDesigner(object element);
	}

	/// <summary>
	/// Gives one designer for the whole current selection.
	/// </summary>
	public interface ISelectionDesignerService
	{
		SelectionDesigner GetSelectionDesigner();
	}

	/// <summary>
	/// The design-time behaviour of one element: adding, moving, dragging its adornments, painting them.
	/// </summary>
	[ComVisible(true)]
	public class ElementDesigner : IServiceProvider
	{
		private object element;
		private IServiceProvider provider;

		public ElementDesigner()
		{
		}

		public virtual void Initialize(object element, IServiceProvider provider)
		{
			this.element = element;
			this.provider = provider;
		}

		public object Element
		{
			get { return element; }
		}

		public IServiceProvider Provider
		{
			get { return provider; }
		}

		public object GetService(Type serviceType)
		{
			return provider != null ? provider.GetService(serviceType) : null;
		}

		/// <summary>
		/// Called when a new element has been created by a tool.
		/// </summary>
		public virtual void InitNew()
		{
		}

		/// <summary>
		/// Sizes a new element to the rectangle dragged out for it.
		/// </summary>
		public virtual void DragNew(Vector startPoint, Vector endPoint)
		{
		}

		public void Add(IList list)
		{
			Add(list, list.Count);
		}

		public virtual void Add(IList list, int position)
		{
			list.Insert(Math.Min(position, list.Count), element);
		}

		public virtual bool CanDelete
		{
			get { return true; }
		}

		public virtual bool CanMove
		{
			get { return true; }
		}

		public virtual bool IsValidChild(IElement child)
		{
			return false;
		}

		public virtual bool IsValidParent(ICompositeElement parent)
		{
			return true;
		}

		public virtual object GetAdornment(Vector point, View view)
		{
			return null;
		}

		public virtual Cursor GetAdornmentCursor(object adornment)
		{
			return ViewCursors.Default;
		}

		public virtual Cursor GetMoveCursor()
		{
			return ViewCursors.Move;
		}

		public virtual bool GetElementHitTest(Vector position, View view)
		{
			IElement e = element as IElement;
			return e != null && e.GetElementAt(view.ToElement(e, position)) == e;
		}

		public virtual void StartDrag(object adornment)
		{
		}

		public virtual void Drag(object adornment, Vector v)
		{
		}

		public virtual void EndDrag(object adornment)
		{
		}

		public virtual void StartMove()
		{
		}

		public virtual void Move(Vector v)
		{
		}

		public virtual void EndMove()
		{
		}

		public virtual void MouseDown(MouseArguments args)
		{
		}

		public virtual void PaintAdornments(GraphicStream stream, View view)
		{
		}

		public virtual void PaintHighlights(GraphicStream stream, View view)
		{
		}
	}

	/// <summary>
	/// The designer of a selection of several elements: acts on each element's own designer.
	/// </summary>
	[ComVisible(true)]
	public class SelectionDesigner : ElementDesigner
	{
		private ElementDesigner[] designers;

		public SelectionDesigner(IServiceProvider provider, ElementDesigner[] designers)
		{
			this.designers = designers == null ? new ElementDesigner[0] : designers;
			Initialize(this.designers.Length > 0 ? this.designers[this.designers.Length - 1].Element : null, provider);
		}

		public ElementDesigner[] Designers
		{
			get { return designers; }
		}

		public override bool CanDelete
		{
			get
			{
				foreach (ElementDesigner designer in designers)
					if (!designer.CanDelete || !(designer.Element is IElement) || ((IElement)designer.Element).Parent == null)
						return false;
				return designers.Length > 0;
			}
		}

		/// <summary>
		/// Takes the selected elements from their parents, as one undo step.
		/// </summary>
		public virtual void Delete()
		{
			IUndoStack undoStack = (IUndoStack)GetService(typeof(IUndoStack));
			CompositeCommand command = new CompositeCommand();
			foreach (ElementDesigner designer in designers)
			{
				IElement element = designer.Element as IElement;
				if (element == null || element.Parent == null)
					continue;
				IElementList list = element.Parent.Elements;
				int position = list.IndexOf(element);
				list.Remove(element);
				command.Commands.Add(new DeleteCommand(element, list, position));
			}
			if (undoStack != null && command.Commands.Count > 0)
				undoStack.AddCommand(command);
		}

		public override object GetAdornment(Vector point, View view)
		{
			foreach (ElementDesigner designer in designers)
			{
				object adornment = designer.GetAdornment(point, view);
				if (adornment != null)
					return adornment;
			}
			return null;
		}

		public override bool GetElementHitTest(Vector position, View view)
		{
			foreach (ElementDesigner designer in designers)
				if (designer.GetElementHitTest(position, view))
					return true;
			return false;
		}

		public override void StartMove()
		{
			foreach (ElementDesigner designer in designers)
				designer.StartMove();
		}

		public override void Move(Vector v)
		{
			foreach (ElementDesigner designer in designers)
				designer.Move(v);
		}

		public override void EndMove()
		{
			IUndoStack undoStack = (IUndoStack)GetService(typeof(IUndoStack));
			if (undoStack != null)
				undoStack.BeginTransaction();
			foreach (ElementDesigner designer in designers)
				designer.EndMove();
			if (undoStack != null)
				undoStack.Commit();
		}

		public override void PaintAdornments(GraphicStream stream, View view)
		{
			foreach (ElementDesigner designer in designers)
				designer.PaintAdornments(stream, view);
		}

		public override void PaintHighlights(GraphicStream stream, View view)
		{
			foreach (ElementDesigner designer in designers)
				designer.PaintHighlights(stream, view);
		}
	}

	/// <summary>
	/// Makes the selection designer of the current selection, of the given SelectionDesigner type.
	/// </summary>
	[ComVisible(true)]
	public class SelectionDesignerService : ISelectionDesignerService
	{
		private IServiceProvider provider;
		private Type designerType;

		public SelectionDesignerService(IServiceProvider provider, Type designerType)
		{
			this.provider = provider;
			this.designerType = designerType;
		}

		public SelectionDesigner GetSelectionDesigner()
		{
			ISelection selection = (ISelection)provider.GetService(typeof(ISelection));
			IElementDesignerHost host = (IElementDesignerHost)provider.GetService(typeof(IElementDesignerHost));
			if (selection == null || host == null || selection.SelectedObjects.Count == 0)
				return null;
			ArrayList designers = new ArrayList();
			foreach (object selected in selection.SelectedObjects)
			{
				ElementDesigner designer = host.GetDesigner(selected);
				if (designer != null)
					designers.Add(designer);
			}
			return (SelectionDesigner)Activator.CreateInstance(designerType, new object[] { provider, designers.ToArray(typeof(ElementDesigner)) });
		}
	}

	/// <summary>
	/// The services of a designer: element designers, selection, undo history, grid.
	/// </summary>
	[ComVisible(true)]
	[ToolboxItem(false)]
	public class DesignerService : Component, IServiceProvider, IElementDesignerHost, ISelection, IUndoStack, ISnapService
	{
		private Hashtable designers = new Hashtable();
		private ArrayList selected = new ArrayList();
		private ArrayList commands = new ArrayList();
		private int position;
		private int savedPosition;
		private CompositeCommand transaction;
		private int transactionLevel;
		private double gridStep = 50;
		private bool snapToGrid = true;
		private bool showGrid = true;

		public DesignerService()
		{
		}

		public DesignerService(IContainer container)
		{
			if (container != null)
				container.Add(this);
		}

		object IServiceProvider.GetService(Type serviceType)
		{
			return GetService(serviceType);
		}

		protected override object GetService(Type service)
		{
			if (service == typeof(IElementDesignerHost) || service == typeof(ISelection) || service == typeof(IUndoStack)
				|| service == typeof(DesignerService) || service.IsInstanceOfType(this))
				return this;
			if (service == typeof(ISnapService))
				return snapToGrid ? this : null;
			return base.GetService(service);
		}

		public double GridStep
		{
			get { return gridStep; }
			set { gridStep = value; }
		}

		public bool SnapToGrid
		{
			get { return snapToGrid; }
			set { snapToGrid = value; }
		}

		public bool ShowGrid
		{
			get { return showGrid; }
			set { showGrid = value; }
		}

		Vector ISnapService.Snap(Vector point)
		{
			if (gridStep <= 0)
				return point;
			return new Vector(Math.Round(point.X / gridStep) * gridStep, Math.Round(point.Y / gridStep) * gridStep);
		}

		#region IElementDesignerHost
		public ElementDesigner GetDesigner(object element)
		{
			if (element == null)
				return null;
			ElementDesigner designer = (ElementDesigner)designers[element];
			if (designer == null)
			{
				foreach (Attribute a in TypeDescriptor.GetAttributes(element))
				{
					DesignerAttribute attribute = a as DesignerAttribute;
					if (attribute == null || !attribute.DesignerBaseTypeName.StartsWith(typeof(ElementDesigner).FullName + ","))
						continue;
					Type designerType = element.GetType().Assembly.GetType(attribute.DesignerTypeName.Split(',')[0]) ?? Type.GetType(attribute.DesignerTypeName);
					if (designerType == null)
						continue;
					designer = (ElementDesigner)Activator.CreateInstance(designerType);
					break;
				}
				if (designer == null)
					designer = new ElementDesigner();
				designer.Initialize(element, this);
				designers[element] = designer;
			}
			return designer;
		}
		#endregion

		#region ISelection
		public IList SelectedObjects
		{
			get { return selected; }
		}

		public object Primary
		{
			get { return selected.Count > 0 ? selected[selected.Count - 1] : null; }
		}

		public void Select(object element, SelectionMode mode)
		{
			bool wasSelected = selected.Contains(element);
			if (mode == SelectionMode.Replace)
				selected.Clear();
			selected.Remove(element);
			if (mode != SelectionMode.Xor || !wasSelected)
				selected.Add(element);
			OnSelectionChanged(EventArgs.Empty);
		}

		public void Clear()
		{
			selected.Clear();
			OnSelectionChanged(EventArgs.Empty);
		}

		public event EventHandler SelectionChanged;

		protected virtual void OnSelectionChanged(EventArgs e)
		{
			if (SelectionChanged != null)
				SelectionChanged(this, e);
		}
		#endregion

		#region IUndoStack
		public void AddCommand(Command command)
		{
			if (transactionLevel > 0)
			{
				transaction.Commands.Add(command);
				return;
			}
			commands.RemoveRange(position, commands.Count - position);
			if (savedPosition > position)
				savedPosition = -1;
			commands.Add(command);
			position = commands.Count;
			OnCommandStackChanged(command);
		}

		public void BeginTransaction()
		{
			if (transactionLevel++ == 0)
				transaction = new CompositeCommand();
		}

		public void Commit()
		{
			if (transactionLevel == 0)
				throw ExceptionBuilder.OperationShouldCorrespondOperation("BeginTransaction");
			if (--transactionLevel == 0)
			{
				CompositeCommand command = transaction;
				transaction = null;
				if (command.Commands.Count > 0)
					AddCommand(command);
			}
		}

		public void Rollback()
		{
			if (transactionLevel == 0)
				throw ExceptionBuilder.OperationShouldCorrespondOperation("BeginTransaction");
			CompositeCommand command = transaction;
			transactionLevel = 0;
			transaction = null;
			command.Undo();
		}

		public bool CanUndo()
		{
			return position > 0;
		}

		public bool CanRedo()
		{
			return position < commands.Count;
		}

		public void Undo()
		{
			if (!CanUndo())
				return;
			Command command = (Command)commands[--position];
			command.Undo();
			OnCommandStackChanged(command);
		}

		public void Redo()
		{
			if (!CanRedo())
				return;
			Command command = (Command)commands[position++];
			command.Redo();
			OnCommandStackChanged(command);
		}

		public bool IsModified()
		{
			return position != savedPosition;
		}

		public void Save()
		{
			savedPosition = position;
		}

		void IUndoStack.Clear()
		{
			commands.Clear();
			position = 0;
			savedPosition = 0;
			OnCommandStackChanged(null);
		}

		public event CommandStackEventHandler CommandStackChanged;

		protected virtual void OnCommandStackChanged(Command command)
		{
			if (CommandStackChanged != null)
				CommandStackChanged(this, new CommandStackEventArgs(command));
		}
		#endregion
	}

	/// <summary>
	/// Changes the z-order (the order in the parent's list) of some children of one composite, as one undo step.
	/// </summary>
	[ComVisible(true)]
	public static class ZOrderModifier
	{
		private static int[] GetIndexes(ICompositeElement composite, IElementCollection elements)
		{
			ArrayList indexes = new ArrayList();
			foreach (IElement element in elements)
			{
				int index = composite.Elements.IndexOf(element);
				if (index >= 0)
					indexes.Add(index);
			}
			indexes.Sort();
			return (int[])indexes.ToArray(typeof(int));
		}

		public static bool CanMoveBack(ICompositeElement composite, IElementCollection elements)
		{
			int[] indexes = GetIndexes(composite, elements);
			for (int i = 0; i < indexes.Length; i++)
				if (indexes[i] != i)
					return true;
			return false;
		}

		public static bool CanMoveForward(ICompositeElement composite, IElementCollection elements)
		{
			int[] indexes = GetIndexes(composite, elements);
			int count = composite.Elements.Count;
			for (int i = 0; i < indexes.Length; i++)
				if (indexes[indexes.Length - 1 - i] != count - 1 - i)
					return true;
			return false;
		}

		/// <summary>
		/// Puts the elements at the new positions (in the order given) and records the move.
		/// </summary>
		private static void Reorder(ICompositeElement composite, ArrayList order, IUndoStack undoStack)
		{
			IElementList list = composite.Elements;
			ArrayList old = new ArrayList(list);
			CompositeCommand command = new CompositeCommand();
			for (int i = old.Count - 1; i >= 0; i--)
				command.Commands.Add(new DeleteCommand(old[i], list, i));
			for (int i = 0; i < order.Count; i++)
				command.Commands.Add(new AddCommand(order[i], list, i));
			command.Redo();
			if (undoStack != null)
				undoStack.AddCommand(command);
		}

		private static void Move(ICompositeElement composite, IElementCollection elements, IUndoStack undoStack, int step)
		{
			ArrayList order = new ArrayList(composite.Elements);
			int[] indexes = GetIndexes(composite, elements);
			if (step < 0)
			{
				for (int i = 0; i < indexes.Length; i++)
				{
					int index = indexes[i];
					if (index > 0 && !elements.Contains((IElement)order[index - 1]))
					{
						object item = order[index];
						order[index] = order[index - 1];
						order[index - 1] = item;
					}
				}
			}
			else
			{
				for (int i = indexes.Length - 1; i >= 0; i--)
				{
					int index = indexes[i];
					if (index < order.Count - 1 && !elements.Contains((IElement)order[index + 1]))
					{
						object item = order[index];
						order[index] = order[index + 1];
						order[index + 1] = item;
					}
				}
			}
			Reorder(composite, order, undoStack);
		}

		public static void MoveBackward(ICompositeElement composite, IElementCollection elements, IUndoStack undoStack)
		{
			Move(composite, elements, undoStack, -1);
		}

		public static void MoveForward(ICompositeElement composite, IElementCollection elements, IUndoStack undoStack)
		{
			Move(composite, elements, undoStack, 1);
		}

		public static void SendToBack(ICompositeElement composite, IElementCollection elements, IUndoStack undoStack)
		{
			ArrayList order = new ArrayList();
			ArrayList rest = new ArrayList();
			foreach (object element in composite.Elements)
				(elements.Contains((IElement)element) ? order : rest).Add(element);
			order.AddRange(rest);
			Reorder(composite, order, undoStack);
		}

		public static void BringToFront(ICompositeElement composite, IElementCollection elements, IUndoStack undoStack)
		{
			ArrayList order = new ArrayList();
			ArrayList front = new ArrayList();
			foreach (object element in composite.Elements)
				(elements.Contains((IElement)element) ? front : order).Add(element);
			order.AddRange(front);
			Reorder(composite, order, undoStack);
		}
	}

	/// <summary>
	/// The properties tab of the designer's property grid: changes made in it go onto the undo history.
	/// </summary>
	[ComVisible(true)]
	public class UndoPropertyTab : PropertyTab
	{
		public override string TabName
		{
			get { return "Properties"; }
		}

		public override PropertyDescriptorCollection GetProperties(object component, Attribute[] attributes)
		{
			return GetPropertiesCore(component, attributes, null);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object component, Attribute[] attributes)
		{
			return GetPropertiesCore(component, attributes, context);
		}

		public virtual PropertyDescriptorCollection GetPropertiesCore(object component, Attribute[] attributes, ITypeDescriptorContext context)
		{
			return TypeDescriptor.GetProperties(component, attributes);
		}
	}

	/// <summary>
	/// A property grid that shows the designer's selection.
	/// </summary>
	[ComVisible(true)]
	[ToolboxItem(false)]
	public class DesignerPropertyGrid : UserControl
	{
		private PropertyGrid propertyGrid;
		private DesignerService designerService;

		public DesignerPropertyGrid()
		{
			propertyGrid = new PropertyGrid();
			propertyGrid.Dock = DockStyle.Fill;
			propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(GridPropertyValueChanged);
			Controls.Add(propertyGrid);
		}

		public PropertyGrid PropertyGrid
		{
			get { return propertyGrid; }
		}

		public DesignerService DesignerService
		{
			get { return designerService; }
			set
			{
				if (designerService != null)
					designerService.SelectionChanged -= new EventHandler(SelectionChanged);
				designerService = value;
				propertyGrid.Site = null;
				if (designerService != null)
					designerService.SelectionChanged += new EventHandler(SelectionChanged);
				UpdateSelectedObject();
			}
		}

		public event PropertyValueChangedEventHandler PropertyValueChanged;

		private void GridPropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			if (designerService != null && e.ChangedItem != null && e.ChangedItem.PropertyDescriptor != null && propertyGrid.SelectedObject != null)
				designerService.AddCommand(new ChangePropertyCommand(propertyGrid.SelectedObject, e.ChangedItem.PropertyDescriptor, e.ChangedItem.Value, e.OldValue));
			if (PropertyValueChanged != null)
				PropertyValueChanged(this, e);
		}

		private void SelectionChanged(object sender, EventArgs e)
		{
			UpdateSelectedObject();
		}

		public void UpdateSelectedObject()
		{
			if (designerService == null)
				propertyGrid.SelectedObject = null;
			else
				propertyGrid.SelectedObjects = designerService.SelectedObjects.Count > 0 ? ((ArrayList)designerService.SelectedObjects).ToArray() : new object[0];
		}
	}
}
