namespace GarteTo.Reporting.DOM.Design
{
  using System;
  using System.Data;
  using System.ComponentModel;
  using System.ComponentModel.Design;
  using System.Reflection;
  using System.Drawing.Design;
  using System.Drawing;

  using GarteTo.Framework.Drawing;
  using GarteTo.Framework.Windows.Forms;
  using GarteTo.Framework.Windows.Forms.Design;
  using GarteTo.Framework.Localization;
  using GarteTo.Reporting.Data;

  /// <summary>
  /// Provides the ability fot designer to edit additional properties
  /// (the data bindings editor and the script editor).
  /// </summary>
  internal class BindingsPropertyTab : LocalizablePropertyTab
  {
    /// <summary>
    /// Set by the context overload of GetProperties and passed to each descriptor. It stays null if
    /// only the other overload has been called.
    /// </summary>
    private ITypeDescriptorContext context;

    /// <summary>
    /// Initialize the BindingsPropertyTab instance.
    /// </summary>
    public BindingsPropertyTab()
      : base()
    {
    }

    /// <summary>
    /// Gets the name of the property's tab. Must be localized.
    /// </summary>
    public override string TabName
    {
      get
      {
        return Language.CurrentLanguage.GetString("Common.Properties", "Bindings", "Bindings");
      }
    }

    /// <summary>
    /// Gets the tab's image.
    /// </summary>
    public override Bitmap Bitmap
    {
      get
      {
        System.Drawing.Image image = GarteTo.Reporting.Properties.Resources.Bindings;
        // The icon is copied into a fixed 16x16 bitmap, so any larger image is cut off. A new
        // bitmap is made on every read.
        Bitmap bmp = new Bitmap(16, 16);
        using (Graphics g = Graphics.FromImage(bmp))
        {
          g.DrawImage(image, 0, 0);
        }
        return bmp;
      }
    }

    /// <summary>
    /// Returns whether this property tab can be applied to all objects in the <paramref>extendee</paramref>.
    /// </summary>
    /// <param name="extendee">The object to be edited.</param>
    public override bool CanExtend(object extendee)
    {
      // GetProperties casts to ReportControl without checking, so this test must keep matching
      // that cast.
      return extendee is ReportControl;
    }

    /// <summary>
    /// Returns the properties for this component. Overrides the base version. 
    /// This implementation only returns attributes marked with <see cref="ReportBindableAttribute">ReportBindableAttribute(true)</see>.
    /// </summary>
    public override PropertyDescriptorCollection GetProperties(object component, Attribute[] attributes)
    {
      ReportControl control = (ReportControl)component;
      // The attributes passed in are ignored; only properties marked ReportBindableAttribute.Yes
      // are listed.
      PropertyDescriptorCollection propsDesc = TypeDescriptor.GetProperties(component, new Attribute[]{ReportBindableAttribute.Yes});
      PropertyDescriptor[] resultDesc = new PropertyDescriptor[propsDesc.Count];
      int i = 0;
      foreach (PropertyDescriptor desc in propsDesc)
      {
        // Each property is wrapped so it is edited through the bindings descriptor, with the last
        // stored context.
        resultDesc[i] = new BindingsPropertyDescriptor(desc, context);
        i++;
      }
      return new PropertyDescriptorCollection(resultDesc);
    }

    /// <summary>
    /// Returns the properties for this component. Overrides the base version. 
    /// This implementation only returns attributes marked with <see cref="ReportBindableAttribute">ReportBindableAttribute(true)</see>.
    /// </summary>
    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
      object component, Attribute[] attributes)
    {
      // The context is stored before delegating, because the other overload has no context
      // parameter.
      this.context = context;
      return GetProperties(component, attributes);
    }
  }
}
