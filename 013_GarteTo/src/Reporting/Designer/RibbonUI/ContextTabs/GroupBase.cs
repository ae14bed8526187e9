/*
 * This is the base for ribbon groups that show and edit one property across the designer
 * selection. It acts only on selected controls whose runtime type equals the type passed to the
 * constructor. Properties are reached by name through browsable PropertyDescriptors, which are
 * cached once found. The read helpers tell whether every matching control holds the same value.
 * The write helpers set the value on each matching control and collect ChangePropertyCommands into
 * one CompositeCommand. In preview mode that command is kept in a field instead of the designer's
 * history, and ResetPreviewCommand undoes it.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using GarteTo.Reporting.Designer.RibbonUI.Localization;
using ComponentFactory.Krypton.Ribbon;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.CommandModel;

namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs
{
  abstract class GroupBase
  {
    /// <summary>
    /// This delegate is called once per matching control in SaveValue. It computes the control's
    /// new value from its current value and the caller's parameters.
    /// </summary>
    public delegate object SettingValueDelegate( object oldValue, object Parameters );

    #region Fields
    private KryptonRibbonGroup ribbonGroup;
    protected ReportDesigner _designer { get; set; }
    private PropertyDescriptorCollection propertyCollection;
    /// <summary>
    /// Only names that are found get cached, so a name that cannot be found is searched for again
    /// on every call.
    /// </summary>
    private Dictionary<string, PropertyDescriptor> propertyDescriptorCache = new Dictionary<string, PropertyDescriptor>();

    protected Type _type { get; set; }
    /// <summary>
    /// While this is true, both SaveValue bodies return without touching anything. The
    /// SetPropertyValue and SetSubPropertyValue paths do not check it.
    /// </summary>
    protected bool componentInit { get; set; }
    /// <summary>
    /// This holds the command applied in preview mode that was never added to the designer's
    /// history. ResetPreviewCommand undoes it and clears it.
    /// </summary>
    CompositeCommand _previewCommand;

    public ObjectLocalizer _localizer;
    #endregion

    #region Public Properties
    public ObjectLocalizer Localizer
    {
      get { return _localizer;}
      set { _localizer = value; }
    }
    protected SelectionPropertyAccessor PropertyAccessor
    {
        get; set;
    }
    #endregion

    #region Constructor
    private GroupBase()
    {
    }

    public GroupBase( ReportDesigner designer, Type type )
    {
      _type = type;
      _designer = designer;
      // Only browsable properties of the type are collected, so HasProperty reports false for
      // non-browsable ones.
      propertyCollection = TypeDescriptor.GetProperties( _type, new Attribute[] { new BrowsableAttribute( true ) } );
      this.PropertyAccessor = new SelectionPropertyAccessor( _designer, _type );
    }

    protected virtual KryptonRibbonGroup Create()
    {
      return null;
    }
    #endregion

    #region Public Methods
    public virtual void Localize()
    {
    }

    public abstract void Update();

    /// <summary>
    /// The group is created lazily on first access. The base Create returns null, so without an
    /// override the property returns null and calls Create again on every access.
    /// </summary>
    public KryptonRibbonGroup Group
    {
      get
      {
        if( ribbonGroup == null )
          ribbonGroup = Create();
        return ribbonGroup;
      }
    }

    /// <summary>
    /// This rebuilds originalCollection in place and returns the steps as commands. It first
    /// deletes items from the front, recording a DeleteCommand at index 0 for each one. Then it
    /// appends each new item, recording an AddCommand at its index. Example: original [a,b] and new
    /// [c] give Delete(a,0), Delete(b,0), Add(c,0).
    /// </summary>
    protected CompositeCommand GenerateUndoCommandOnLists( IList originalCollection, IList newCollection )
    {
      CompositeCommand c = new CompositeCommand();

      // The count is taken before the loop because RemoveAt shrinks the list on each pass.
      int count = originalCollection.Count;
      for( int i = 0; i < count; i++ )
      {
        c.Commands.Add( new DeleteCommand( originalCollection[ 0 ], originalCollection, 0 ) );
        originalCollection.RemoveAt( 0 );
      }

      for( int i = 0; i < newCollection.Count; i++ )
      {
        originalCollection.Add( newCollection[ i ] );
        c.Commands.Add( new AddCommand( newCollection[ i ], originalCollection, i ) );
      }

      return c;
    }

    #endregion

    #region Properties
    private PropertyDescriptor GetPropertyDescriptor( string propertyName )
    {
      PropertyDescriptor result = null;
      if( !propertyDescriptorCache.TryGetValue( propertyName, out result ) )
      {
        result = propertyCollection.Find( propertyName, false );
        if( result != null )
          propertyDescriptorCache.Add( propertyName, result );
      }
      return result;
    }

    /// <summary>
    /// This assumes the property exists. For an unknown name, GetPropertyDescriptor returns null
    /// and that null is dereferenced here.
    /// </summary>
    private void SetPropertyValue( object component, string propertyName, object value )
    {
      GetPropertyDescriptor( propertyName ).SetValue( component, value );
    }

    private object GetPropertyValue( object component, string propertyName )
    {
      return GetPropertyDescriptor( propertyName ).GetValue( component );
    }

    /// <summary>
    /// This returns the value shared by all matching selected controls. At the first differing
    /// value it returns null with metOnlyValue set to false. A null result with metOnlyValue still
    /// true means no control matched or every value was null.
    /// </summary>
    protected object GetOnlyPropertyValue( string propertyName, out bool metOnlyValue )
    {
      #region Gets "only" value of property for group
      object result = null;
      bool first = false;
      metOnlyValue = true;
      if( ( _designer != null ) && ( _designer.Document != null ) && ( _designer.Selection.Selection.Count > 0 ) )
      {
        foreach( ReportControl rc in _designer.Selection.Selection )
        {
          Type t = rc.GetType();
          if( _type == t )
          {
            object value = GetPropertyValue( rc, propertyName );
            if( first )
            {
              // Example: for values 5, 5, 7, the third value fails result.Equals(7), so the method
              // stops there and returns null.
              if( ( result != null && !result.Equals( value ) ) || ( result == null && value != null ) )
              {
                metOnlyValue = false;
                return null;
              }
            }
            result = value;
            first = true;
          }
        }
      }
      return result;
      #endregion
    }

    protected bool HasProperty( string propertyName )
    {
      return GetPropertyDescriptor( propertyName ) != null;
    }

    protected string TypeName
    {
      get
      {
        return _type.Name;
      }
    }

    /// <summary>
    /// This returns true when there is a selection and every matching control agrees, with value
    /// set to their common value. It returns true with a null value when none match, and false when
    /// there is no document or selection.
    /// </summary>
    protected bool TryGetSimplePropertyValue( PropertyDescriptor descriptor, out object value )
    {
      value = null;

      if( ( _designer != null ) && ( _designer.Document != null ) && ( _designer.Selection.Selection.Count > 0 ) )
      {
        bool first = true;
        foreach( ReportControl rc in _designer.Selection.Selection )
        {
          Type t = rc.GetType();
          if( _type == t )
          {
            if( first )
            {
              value = descriptor.GetValue( rc );
              first = false;
            }
            else
            {
              object val = descriptor.GetValue( rc );
              // Equals is tried in both directions so that a null on either side still counts as a
              // difference.
              if( ( value != null && !value.Equals( val ) ) ||
                ( val != null && !val.Equals( value ) ) )
              {
                return false;
              }
            }
          }
        }
        return true;
      }
      return false;
    }

    #endregion

    #region SetValue & SaveValue methods

    #region Preview
    protected void ResetPreviewCommand()
    {
        // The accessor's own preview is reset first. Then any pending preview command is undone
        // and dropped.
        this.PropertyAccessor.ResetPreview();
      if( _previewCommand != null )
      {
        _previewCommand.Undo();
        _previewCommand = null;
      }
    }
    #endregion

    #region Save Value
    protected void SaveValue( string propertyName, object value )
    {
      SaveValue( propertyName, value, null );
    }

    /// <summary>
    /// When a command is passed in, no ChangePropertyCommands are added to it, though the values
    /// are still set. It goes to history only if it already holds commands. When no command is
    /// passed, a fresh one gets one entry per changed control.
    /// </summary>
    protected void SaveValue( string propertyName, object value, CompositeCommand command )
    {
      #region component init
      if( componentInit )
        return;
      #endregion

      if( HasProperty( propertyName ) )
      {
        CompositeCommand mainCommand = command;
        if( command == null )
          mainCommand = new CompositeCommand();

        foreach( ReportControl rc in _designer.Selection.Selection )
        {
          Type t = rc.GetType();
          if( _type == t )
          {
            object oldValue = GetPropertyValue( rc, propertyName );
            // This comparison is by reference, so a boxed value equal to the old one is a separate
            // object and still counts as a change.
            if( oldValue != value )
            {
              if( command == null )
              {
                ChangePropertyCommand subCommand = new ChangePropertyCommand( rc, propertyName, value, oldValue );
                mainCommand.Commands.Add( subCommand );
              }
              SetPropertyValue( rc, propertyName, value );
            }
          }
        }

        // When nothing was recorded, no history entry is made and the view is not refreshed.
        if( mainCommand.Commands.Count > 0 )
        {
          _designer.AddCommand( mainCommand );
          _designer.UpdateView();
        }
      }
    }
    
    protected void SaveValue( string propertyName, CompositeCommand command, SettingValueDelegate svDelegate, object parameters )
    {
      SaveValue( propertyName, command, svDelegate, parameters, false );
    }

    protected void SaveValue( string propertyName, CompositeCommand command, SettingValueDelegate svDelegate, object parameters, bool previewMode )
    {
      #region component init
      if( componentInit )
        return;
      #endregion

      // The previous preview is undone before new values are computed, so svDelegate sees the
      // values from before any preview.
      if( previewMode )
        ResetPreviewCommand();

      if( HasProperty( propertyName ) )
      {
        CompositeCommand mainCommand = command;
        if( command == null )
          mainCommand = new CompositeCommand();


        foreach( ReportControl rc in _designer.Selection.Selection )
        {
          Type t = rc.GetType();
          if( _type == t )
          {
            object oldValue = GetPropertyValue( rc, propertyName );
            object newValue = svDelegate( oldValue, parameters );
            if( oldValue != newValue )
            {
              if( command == null )
              {
                ChangePropertyCommand subCommand = new ChangePropertyCommand( rc, propertyName, newValue, oldValue );
                mainCommand.Commands.Add( subCommand );
              }
              SetPropertyValue( rc, propertyName, newValue );
            }
          }
        }

        if( mainCommand.Commands.Count > 0 )
        {
          // A preview is kept aside and only redrawn. A normal save goes to history and marks the
          // document changed.
          if( previewMode )
          {
            _previewCommand = mainCommand;
            _designer.UpdateView( new DesignerToolArgs { UpdateView = true } );
          }
          else
          {
            _designer.AddCommand( mainCommand );
            _designer.UpdateView( new DesignerToolArgs { DocumentChanged = true } );
          }
        }
      }
    }
    #endregion

    #region Set Value
    protected void SetPropertyValue( string propertyName, object value )
    {
      SetPropertyValue( propertyName, value, false );
    }

    protected void SetPropertyValue( string propertyName, object value, bool previewMode )
    {
      // Unlike the sub-property path, this resets any preview on every call, whatever previewMode
      // is.
      ResetPreviewCommand();

      if( ( _designer != null ) && ( _designer.Document != null ) && ( _designer.Selection.Selection.Count > 0 ) )
      {
        CompositeCommand mainCommand = new CompositeCommand();

        PropertyDescriptor descriptor = GetPropertyDescriptor( propertyName );

        foreach( ReportControl rc in _designer.Selection.Selection )
        {
          if( _type == rc.GetType() )
          {
            object oldValue = descriptor.GetValue( rc );
            descriptor.SetValue( rc, value );
            // The value is read back after setting it, so the command records what the setter
            // actually stored. A command is added even when the value did not change.
            object newValue = descriptor.GetValue( rc );
            mainCommand.Commands.Add( new ChangePropertyCommand( rc, descriptor.Name, newValue, oldValue ) );
          }
        }

        if( mainCommand.Commands.Count > 0 )
        {
          if( previewMode )
          {
            _previewCommand = mainCommand;
            _designer.UpdateView( new DesignerToolArgs { UpdateView = true } );
          }
          else
          {
            _designer.AddCommand( mainCommand );
            _designer.UpdateView( new DesignerToolArgs { DocumentChanged = true } );
          }
        }
      }
    }

    protected void SetSubPropertyValue( string propertyName, string subPropertyName, object value )
    {
      SetSubPropertyValue( propertyName, subPropertyName, value, false );
    }

    protected void SetSubPropertyValue( string propertyName, string subPropertyName, object value, bool previewMode )
    {
      if( previewMode )
        ResetPreviewCommand();

      if( ( _designer != null ) && ( _designer.Document != null ) && ( _designer.Selection.Selection.Count > 0 ) )
      {
        CompositeCommand mainCommand = new CompositeCommand();

        PropertyDescriptor descriptor = GetPropertyDescriptor( propertyName );
        // The sub-property is looked up among the browsable child properties of the parent
        // descriptor.
        PropertyDescriptor subDescriptor = descriptor.GetChildProperties( new Attribute[] { BrowsableAttribute.Yes } ).Find( subPropertyName, false );

        foreach( ReportControl rc in _designer.Selection.Selection )
        {
          if( _type == rc.GetType() )
          {
            object oldValue = descriptor.GetValue( rc );
            // The sub-property is set on the object returned by CopyObject, not on oldValue. The
            // whole value is then assigned back through the parent descriptor, so the control's
            // property setter runs and oldValue stays usable as the undo value.
            object copy = CopyObjectHelper.CopyObject( oldValue );

            subDescriptor.SetValue( copy, value );
            descriptor.SetValue( rc, copy );
            // The value is read back after assignment, so the command records what the control
            // actually holds.
            copy = descriptor.GetValue( rc );
            mainCommand.Commands.Add( new ChangePropertyCommand( rc, descriptor.Name, copy, oldValue ) );
          }
        }

        if( mainCommand.Commands.Count > 0 )
        {
          if( previewMode )
          {
            _previewCommand = mainCommand;
            _designer.UpdateView( new DesignerToolArgs { UpdateView = true } );
          }
          else
          {
            _designer.AddCommand( mainCommand );
            _designer.UpdateView( new DesignerToolArgs { DocumentChanged = true } );
          }
        }
      }
    }
    #endregion
    #endregion
  }
}
