/*
 * An action that opens a rich-text editor dialog for RichText controls. It fills in the
 * ShowDialogAction base with the names, types and value methods used to move a value between the
 * dialog's RtfText and the control's RTFText, both strings. Both value methods return their input
 * unchanged.
 */
using System;
using GarteTo.Reporting.Designer.Services;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Designer.Actions
{
	internal class RichTextEditAction : ShowDialogAction
	{
    public RichTextEditAction( ReportDesigner designer, DialogService dialogService, 
      PropertyAssignerService assignService )
		{
      this.dialogService = dialogService;
      this.assignerService = assignService;
      this.designer = designer;
      this.Name = "EditRichText";
      allowedTypes = new Type[1] { typeof( RichText ) };
      newValueMethod = new ReportDesigner.GetNewValueMethod( NewValueMethod );
      oldValueMethod = new ReportDesigner.GetOldValueMethod( OldValueMethod );
      dialogPropertyName = "RtfText";
      controlPropertyName = "RTFText";
      dialogPropertyType = typeof( string );
      controlPropertyType = typeof( string );
      // The text is looked up in the ContextMenuModel resources by key, with the English string as
      // the fallback. Localize repeats the same lookups.
      this.Text = Framework.Localization.Language.CurrentLanguage.GetString( "Reporting.Designer.ContextMenuModel", "EditRichTextText", "Edit" );
      this.ToolTip = Framework.Localization.Language.CurrentLanguage.GetString( "Reporting.Designer.ContextMenuModel", "EditRichTextToolTip", "Edit RTFText" );
      CreateFormDelegate = new CreateFromDelegate( CreateForm );
    }

    private Framework.Windows.Forms.IFormBase CreateForm()
    {
      return new RichTextEditorForm();
    }

    private object OldValueMethod( object oldValue )
    {
      return oldValue;
    }

    private object NewValueMethod( object oldValue, object newValue )
    {
      return newValue;
    }

    public override bool IsLegalControl( ReportControl rc )
    {
      foreach( Type t in allowedTypes )
      {
        // The type must match exactly, so a subclass of RichText is not accepted.
        if( rc.GetType() == t )
          return true;
      }
      return false;
    }

    public override void Action_Execute( object sender, EventArgs e )
    {
      // A new form is created on every run before the base logic executes, so no dialog is carried
      // over from an earlier run.
      this.dialog = CreateForm();
      base.Action_Execute( sender, e );
    }

    public override void Localize()
    {
      this.Text = Framework.Localization.Language.CurrentLanguage.GetString( "Reporting.Designer.ContextMenuModel", "EditRichTextText", "Edit" );
      this.ToolTip = Framework.Localization.Language.CurrentLanguage.GetString( "Reporting.Designer.ContextMenuModel", "EditRichTextToolTip", "Edit RTFText" );
    }
  }
}
