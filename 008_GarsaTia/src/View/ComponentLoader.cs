using System;
using System.IO;
using System.Windows;
using System.Xaml;

namespace XamlGeneratedNamespace
{
    /// <summary>
    /// Loads a view's markup, shipped as a resource of this assembly, onto the control itself (as
    /// Application.LoadComponent does with compiled markup): the elements become the control's
    /// content, its named elements are found by FindName, and the event attributes are bound to
    /// the control's handlers. One copy serves every assembly with views, in the namespace the XAML
    /// build step gives its own helper.
    /// </summary>
    internal static class ComponentLoader
    {
        internal static void Load(FrameworkElement component, string resource)
        {
            NameScope names = new NameScope();
            NameScope.SetNameScope(component, names);
            XamlSchemaContext schema = System.Windows.Markup.XamlReader.GetWpfSchemaContext();
            XamlXmlReaderSettings readerSettings = new XamlXmlReaderSettings();
            readerSettings.LocalAssembly = component.GetType().Assembly;
            readerSettings.BaseUri = new Uri("pack://application:,,," + resource);
            XamlObjectWriterSettings writerSettings = new XamlObjectWriterSettings();
            writerSettings.RootObjectInstance = component;
            writerSettings.ExternalNameScope = names;
            writerSettings.RegisterNamesOnExternalNamescope = true;
            using (Stream stream = Application.GetResourceStream(new Uri(resource, UriKind.Relative)).Stream)
            using (XamlXmlReader reader = new XamlXmlReader(stream, schema, readerSettings))
            using (XamlObjectWriter writer = new XamlObjectWriter(schema, writerSettings))
            {
                XamlServices.Transform(reader, writer);
            }
        }
    }
}
