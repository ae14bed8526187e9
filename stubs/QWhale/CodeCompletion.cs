// Stand-in for QWhale.Syntax.CodeCompletion (QWhale editor library): node kinds of .NET code, the
// completion and snippet provider interfaces, and the repository parsers register what they know in.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace QWhale.Syntax.CodeCompletion
{
    public enum NetNodeType
    {
        None = 0,
        Unit = 1,
        Using = 2,
        Namespace = 7,
        Class = 8,
        Interface = 9,
        Struct = 10,
        Enum = 11,
        Delegate = 12,
        Field = 14,
        Property = 15,
        Event = 16,
        Method = 17,
        Constructor = 18,
        Parameter = 26,
        Parameters = 27,
        TypeName = 35,
        Modifier = 37,
        Type = 36,
        Partial = 38,
        Block = 106
    }

    public class ShowingEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
        public bool Accepted { get; set; }
    }

    public delegate void ShowPopupEvent(object sender, ShowingEventArgs e);

    public delegate void ClosePopupEvent(object sender, ClosingEventArgs e);

    public interface ICodeCompletionProviderItem
    {
    }

    public interface ICodeSnippet
    {
    }

    /// <summary>A list the editor's completion popup shows: names, texts to insert, descriptions.</summary>
    public interface ICodeCompletionProvider : IList<ICodeCompletionProviderItem>
    {
        int SelIndex { get; set; }

        string GetName(int index);

        string GetText(int index);

        string GetDescription(int index);

        event ShowPopupEvent ShowPopup;

        event ClosePopupEvent ClosePopup;
    }

    public interface ICodeSnippetsProvider : ICodeCompletionProvider
    {
        bool ShouldIndent(ICodeSnippet snippet);
    }

    /// <summary>What a parser knows for completion: the assemblies and syntax trees registered with it.</summary>
    public class CodeCompletionRepository
    {
        private readonly List<Assembly> assemblies = new List<Assembly>();

        private readonly List<QWhale.Syntax.ISyntaxTree> syntaxTrees = new List<QWhale.Syntax.ISyntaxTree>();

        public IList<Assembly> Assemblies
        {
            get { return assemblies; }
        }

        public IList<QWhale.Syntax.ISyntaxTree> SyntaxTrees
        {
            get { return syntaxTrees; }
        }

        public void RegisterAssembly(Assembly assembly)
        {
            if (!assemblies.Contains(assembly))
                assemblies.Add(assembly);
        }

        public void RegisterSyntaxTree(QWhale.Syntax.ISyntaxTree tree)
        {
            if (!syntaxTrees.Contains(tree))
                syntaxTrees.Add(tree);
        }
    }
}
