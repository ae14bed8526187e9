/*
 * Selection tool for the instrument being edited in an element view. Painting first draws the
 * instrument designer's own graphics and then the base selection visuals. A left click with Ctrl
 * held toggles the link of the adornment point under the cursor and records the change as an
 * undoable command. A plain left click goes to the base selection behaviour, and other mouse
 * buttons are ignored.
 */
namespace GarteTo.Instrumentation.Model.Design
  {
    using System.Windows.Forms;
    using GarteTo.Framework;
    using System.Runtime.InteropServices;
    using GarteTo.Framework.Drawing;
    using GarteTo.Framework.Model;
    using GarteTo.Framework.Model.Design;
    using GarteTo.Framework.Model.Viewing;
    using GarteTo.Framework.Model.CommandsModel;

  /// <summary>
  /// <b>For internal use only.</b>
  /// Инструментарий для перемещения, изменения размера, поворота элементов-приборов.
  /// </summary>
  [ComVisible(true)]
  [ExcludeDocumentation]
  public class InstrumentationSelectTool : SelectTool
    {
      public InstrumentationSelectTool(ViewManager manager) : base(manager)
        {
            }

      protected GarteTo.Instrumentation.Model.Instrument 
        Instrument
        {
          get
            {
              // Only an ElementView can supply an instrument. Any other view, or an element that
              // is not an Instrument, yields null.
              if (Manager.View is ElementView)
                {
                  return (Manager.View as ElementView).Element as GarteTo.Instrumentation.Model.Instrument;
                }
              return null;
            }
        }

            /// <summary>
            /// Вывести графику дизайнера для элемента
            /// </summary>
            /// <param name="args">Данные необходимые для вывода</param>
      public override void Paint(PaintArguments args)
            {
        IElementDesignerHost host = 
           (IElementDesignerHost)Manager.GetService(typeof(IElementDesignerHost));
        // The instrument pass is skipped when there is no designer host service or no instrument.
        // The base painting still runs afterwards, so the selection visuals are drawn on top.
        if (host != null && Instrument != null)
            {
          (host.GetDesigner(Instrument) as InstrumentationElementDesigner).
            Paint(args, Manager.View, false);
            }
        base.Paint(args);
            }

            /// <summary>
            /// Реакция на нажатие мыши
            /// </summary>
            /// <param name="args">Данные так или иначе связанные с событием</param>
            public override void MouseDown (MouseArguments args)
            {
                if (args.Button == MouseButtons.Left)
                {
                    if (args.Ctrl)
                    {
                        SelectionDesigner designer = GetDesigner();
                        if (designer != null && CanShowAdornments)
                        {
                            Vector point = new Vector(args.X, args.Y);
                            
                            PointDescriptor descriptor = null;

                            // The first designer in the selection whose adornment at the click
                            // point is a point descriptor wins. Later designers are not checked.
                            foreach (ElementDesigner elemDesigner in designer.Designers)
                            {
                                descriptor = elemDesigner.GetAdornment(point, 
                                       Manager.View) as PointDescriptor;
                                if (descriptor != null)
                                {
                                    break;
                                }
                            }

                            if (descriptor != null)
                            {
                IUndoStack undoStack = Manager.GetService(typeof(IUndoStack)) 
                    as IUndoStack;

                                // The position is remembered before the link is toggled, and the
                                // command is fetched only after the toggle.
                                descriptor.RememberPosition();
                                // A point that is already linked is unlinked. Any other point is
                                // linked at the click location.
                                if (descriptor.GetPointType() == PointType.Linked)
                                {
                                    descriptor.ResetLink();
                                }
                                else
                                {
                                    descriptor.SetLink(point);
                                }

                                // Without an undo stack service the link change still takes
                                // effect, but it cannot be undone.
                                if (undoStack != null)
                                {
                                    undoStack.AddCommand(descriptor.GetCommand());
                                }
                            }
                        }
                    }
                    else
                    {
                        base.MouseDown(args);
                    }
                }
            }
        }
  }
