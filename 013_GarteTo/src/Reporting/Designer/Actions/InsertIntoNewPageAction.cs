/*
 * A context-menu action that asks InsertElementsService to place elements on a new page of the
 * given designer. The constructor wires Action_Execute to the Execute event.
 */
using System;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Designer.Services;

namespace GarteTo.Reporting.Designer.Actions
{
  /// <summary>
  /// Пункт меню Вставить на новую страницу
  /// </summary>
  internal class InsertIntoNewPageAction : ReportAction
  {
    private ReportDesigner designer;
    private InsertElementsService service;
    public InsertIntoNewPageAction( ReportDesigner designer, InsertElementsService service )
    {
      this.service = service;
      this.designer = designer;
      this.Execute += new EventHandler( Action_Execute );
      this.Name = "InsertIntoNewPage";
    }

    /// <summary>
    /// This returns true for any report control, whatever its type.
    /// </summary>
    public override bool IsLegalControl( ReportControl rc )
    {
      return true;
    }

    public override void Action_Execute( object sender, EventArgs e )
    {
      service.InsertElementsIntoNewPage( designer );
    }

    public override void Localize()
    {
    }
  }
}
