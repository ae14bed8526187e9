// Stand-in for the parts of the QWhale parser engine (QWhale editor library) that the report engine's
// script parsers (013: DOM/Design/ScriptParser.cs, VbMethodBodyParser.cs, src/Reporting/QWhale) subclass
// and call: the lexer/parser bases, the node kinds of the statement parsers, the names the .NET parsers
// register (namespaces, assemblies, objects, types), the code snippets read from a snippet file, and the
// completion repository that lists the members visible at a place of the text. Called members only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;
using QWhale.Syntax.CodeCompletion;

namespace QWhale.Syntax
{
    public interface ILexScheme
    {
        void ClearScheme();
    }

    /// <summary>A lexer's scheme: kept as the XML text it was given.</summary>
    public class LexScheme : ILexScheme
    {
        public string Xml { get; set; }

        public void ClearScheme()
        {
            Xml = null;
        }
    }

    public enum Languages
    {
        Custom,
        Cs,
        VbNet,
        JScript,
        Sql,
        Xml,
        Html
    }

    /// <summary>The base of the parsers: the lexical scheme of the language.</summary>
    public class Lexer
    {
        private ILexScheme scheme = new LexScheme();

        public virtual ILexScheme Scheme
        {
            get { return scheme; }
            set { scheme = value ?? new LexScheme(); }
        }

        public virtual string XmlScheme
        {
            get { LexScheme s = scheme as LexScheme; return s != null ? s.Xml : null; }
            set { LexScheme s = new LexScheme(); s.Xml = value; Scheme = s; }
        }
    }

    public class Parser : Lexer
    {
    }

    /// <summary>Node kinds of the statement parsers, as the NetNodeType values of the same things.</summary>
    public static class ParserNodeType
    {
        public const int CompilationUnit = (int)NetNodeType.Unit;

        public const int ClassDeclarationStatement = (int)NetNodeType.Class;

        public const int VariableDeclarator = (int)NetNodeType.Field;

        public const int PropertyDeclaration = (int)NetNodeType.Property;

        public const int MethodDeclarationStatement = (int)NetNodeType.Method;

        public const int ParameterDeclaration = (int)NetNodeType.Parameter;

        public const int VariableDeclaratorStatement = (int)NetNodeType.Parameters;
    }

    public static class SyntaxNodeType
    {
        public const int Type = (int)NetNodeType.Class;
    }

    public enum StatementContext
    {
        None,
        Method,
        Property
    }

    /// <summary>A parameter of a method declaration: name, type and where the type stands.</summary>
    public struct ParamNode
    {
        public string Name;

        public string Type;

        public Point TypePos;
    }
}

namespace QWhale.Syntax.Parsers
{
    /// <summary>A completion list that can be filled from a stream (code snippets).</summary>
    public interface ICodeCompletionProvider : QWhale.Syntax.CodeCompletion.ICodeCompletionProvider
    {
        void LoadStream(Stream stream);
    }

    /// <summary>Names with the text to insert and a description, as the editor's popups list them.</summary>
    public class CodeCompletionList : List<ICodeCompletionProviderItem>
    {
        public class Item : ICodeCompletionProviderItem
        {
            public string Name;

            public string Text;

            public string Description;

            public override string ToString()
            {
                return Name;
            }
        }

        public int SelIndex { get; set; }

        public event ShowPopupEvent ShowPopup { add { } remove { } }

        public event ClosePopupEvent ClosePopup { add { } remove { } }

        public void Add(string name, string text, string description)
        {
            Item item = new Item();
            item.Name = name;
            item.Text = text;
            item.Description = description;
            Add(item);
        }

        public string GetName(int index)
        {
            return ((Item)this[index]).Name;
        }

        public string GetText(int index)
        {
            return ((Item)this[index]).Text;
        }

        public string GetDescription(int index)
        {
            return ((Item)this[index]).Description;
        }
    }

    /// <summary>
    /// Code snippets read from a snippet file in the Visual Studio format (CodeSnippet elements with
    /// Header/Title, Header/Description and Snippet/Code).
    /// </summary>
    public class CodeSnippetsProvider : CodeCompletionList, ICodeSnippetsProvider, ICodeCompletionProvider
    {
        public bool ShouldIndent(ICodeSnippet snippet)
        {
            return true;
        }

        public void LoadStream(Stream stream)
        {
            XmlDocument document = new XmlDocument();
            document.Load(stream);
            foreach (XmlNode snippet in document.GetElementsByTagName("CodeSnippet"))
            {
                XmlElement element = (XmlElement)snippet;
                Add(Inner(element, "Title"), Inner(element, "Code"), Inner(element, "Description"));
            }
        }

        private static string Inner(XmlElement element, string name)
        {
            XmlNodeList list = element.GetElementsByTagName(name);
            return list.Count > 0 ? list[0].InnerText : string.Empty;
        }
    }

    public enum StaticScope
    {
        Both,
        Static,
        Instance
    }

    /// <summary>The members a completion list shows.</summary>
    public interface IListMembers : QWhale.Syntax.CodeCompletion.ICodeCompletionProvider
    {
        bool Contains(string name);

        void Add(string name, string text, string description);
    }

    public class ListMembers : CodeCompletionList, IListMembers
    {
        public bool Contains(string name)
        {
            return Exists(i => ((Item)i).Name == name);
        }
    }

    /// <summary>
    /// What a .NET parser lists for completion at a place of its text: the declarations of the
    /// enclosing scopes (nodes marked as declarations or for code completion), the members of the
    /// other parts of partial types in the registered syntax trees, and at the unit level the names
    /// registered with the parser (objects, types, the types of the registered namespaces).
    /// </summary>
    public class ReflectionRepository
    {
        private readonly bool caseSensitive;

        private readonly ISyntaxTree syntaxTree;

        public ReflectionRepository(bool caseSensitive, ISyntaxTree syntaxTree)
        {
            this.caseSensitive = caseSensitive;
            this.syntaxTree = syntaxTree;
        }

        public ISyntaxTree SyntaxTree
        {
            get { return syntaxTree; }
        }

        internal NetSyntaxParser Parser;

        /// <summary>The members visible at the node whose names start with the filter.</summary>
        public void ListMembers(IListMembers members, ISyntaxNode node, string filter)
        {
            for (ISyntaxNode scope = node; scope != null; scope = scope.Parent)
            {
                foreach (ISyntaxNode child in scope.ChildList)
                    AddUnitMember(members, child, filter, StaticScope.Both);
                if (IsNodePartial(scope))
                    foreach (ISyntaxTree tree in Parser.CompletionRepository.SyntaxTrees)
                    {
                        ISyntaxNode part = tree == syntaxTree ? null : GetDeclaration(tree, scope);
                        if (part != null)
                            foreach (ISyntaxNode child in part.ChildList)
                                AddUnitMember(members, child, filter, StaticScope.Both);
                    }
                if (SkipGlobalMembers(scope))
                    continue;
                foreach (KeyValuePair<string, Type> global in Parser.Globals)
                    if (Matches(global.Key, filter) && !members.Contains(global.Key))
                        members.Add(global.Key, global.Key, global.Value.FullName);
                if (HasSnippetMembers(Parser.Language) && Parser.CodeSnippets != null)
                    for (int i = 0; i < Parser.CodeSnippets.Count; i++)
                        if (Matches(Parser.CodeSnippets.GetName(i), filter))
                            members.Add(Parser.CodeSnippets.GetName(i), Parser.CodeSnippets.GetText(i), Parser.CodeSnippets.GetDescription(i));
            }
        }

        /// <summary>The public members of the type whose names start with the filter.</summary>
        public void ListMembers(IListMembers members, Type type, string filter)
        {
            foreach (MemberInfo member in type.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy))
            {
                MethodBase method = member as MethodBase;
                if (method != null && (method.IsSpecialName || method.IsConstructor) || !Matches(member.Name, filter) || members.Contains(member.Name))
                    continue;
                members.Add(member.Name, member.Name, member.MemberType + " " + type.Name + "." + member.Name);
            }
        }

        protected virtual bool IsNodePartial(ISyntaxNode node)
        {
            foreach (ISyntaxAttribute attribute in node.Attributes)
                if (attribute.Value == "partial")
                    return true;
            return false;
        }

        /// <summary>The node of the tree declared as the node is (same kind and name on the same path).</summary>
        protected virtual ISyntaxNode GetDeclaration(ISyntaxTree tree, ISyntaxNode node)
        {
            if (node.Parent == null)
                return tree.Root;
            ISyntaxNode parent = GetDeclaration(tree, node.Parent);
            if (parent != null)
                foreach (ISyntaxNode child in parent.ChildList)
                    if (child.NodeType == node.NodeType && string.Equals(child.Name, node.Name, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
                        return child;
            return null;
        }

        protected virtual void AddUnitMember(IListMembers members, ISyntaxNode node, string filter, StaticScope scope)
        {
            if ((node.Options & SyntaxNodeOptions.Declaration) != 0)
                FillMember(members, node, filter, scope);
        }

        protected void FillMember(IListMembers members, ISyntaxNode node, string filter, StaticScope scope)
        {
            if (string.IsNullOrEmpty(node.Name) || !Matches(node.Name, filter) || members.Contains(node.Name))
                return;
            ISyntaxAttribute type = node.FindAttribute(NetNodeType.Type.ToString());
            members.Add(node.Name, node.Name, type != null ? type.Value : ((NetNodeType)node.NodeType).ToString());
        }

        /// <summary>The registered names belong to the unit: they are listed at the root only.</summary>
        protected virtual bool SkipGlobalMembers(ISyntaxNode node)
        {
            return node.Parent != null;
        }

        protected virtual bool HasSnippetMembers(string language)
        {
            return false;
        }

        private bool Matches(string name, string filter)
        {
            return string.IsNullOrEmpty(filter) || name.StartsWith(filter, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
        }
    }

    public partial class NetSyntaxParser
    {
        private readonly List<string> namespaces = new List<string>();

        private readonly Dictionary<string, Type> globals = new Dictionary<string, Type>();

        private CodeSnippetsProvider codeSnippets;

        private ReflectionRepository repository;

        /// <summary>The objects and types registered by name, and the public types of the registered namespaces.</summary>
        internal IEnumerable<KeyValuePair<string, Type>> Globals
        {
            get
            {
                foreach (KeyValuePair<string, Type> global in globals)
                    yield return global;
                foreach (Assembly assembly in CompletionRepository.Assemblies)
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetExportedTypes();
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    foreach (Type type in types)
                        if (namespaces.Contains(type.Namespace) && !type.IsNested && !type.IsGenericTypeDefinition)
                            yield return new KeyValuePair<string, Type>(type.Name, type);
                }
            }
        }

        /// <summary>The name of the language, as snippet files name it.</summary>
        public virtual string Language
        {
            get { return this is VbParser ? "vb" : "csharp"; }
        }

        public override ICodeSnippetsProvider CodeSnippets
        {
            get
            {
                if (codeSnippets == null)
                    codeSnippets = new CodeSnippetsProvider();
                return codeSnippets;
            }
        }

        public ReflectionRepository Repository
        {
            get
            {
                if (repository == null)
                {
                    repository = CreateRepository();
                    repository.Parser = this;
                    CompletionRepository.RegisterSyntaxTree(SyntaxTree);
                }
                return repository;
            }
        }

        protected virtual ReflectionRepository CreateRepository()
        {
            return new ReflectionRepository(!(this is VbParser), SyntaxTree);
        }

        public void RegisterNamespace(string name)
        {
            if (name.Length > 0 && !namespaces.Contains(name))
                namespaces.Add(name);
        }

        public void RegisterAssembly(Assembly assembly)
        {
            CompletionRepository.RegisterAssembly(assembly);
        }

        public void RegisterObject(string name, object value)
        {
            globals[name] = value != null ? value.GetType() : typeof(object);
        }

        public void RegisterType(string name, Type type)
        {
            globals[name] = type;
        }

        /// <summary>Parses the text again; the position is where it changed.</summary>
        public virtual bool ReparseBlock(Point position)
        {
            ReparseText();
            return true;
        }

        /// <summary>The members visible at the position (column, line) whose names start with the filter.</summary>
        public IListMembers ListMembers(Point position, string filter)
        {
            ListMembers members = new ListMembers();
            Repository.ListMembers(members, GetNodeAt(position), filter);
            return members;
        }

        /// <summary>
        /// The members (static and instance) of the type of what the qualifier names at the position
        /// ("title" in "title.Te"): a registered object or type, or a declaration in scope with a type.
        /// </summary>
        public IListMembers ListMembers(Point position, string qualifier, string filter)
        {
            ListMembers members = new ListMembers();
            Type type = FindType(GetNodeAt(position), qualifier);
            if (type != null)
                Repository.ListMembers(members, type, filter);
            return members;
        }

        private Type FindType(ISyntaxNode node, string name)
        {
            foreach (KeyValuePair<string, Type> global in Globals)
                if (global.Key == name)
                    return global.Value;
            for (ISyntaxNode scope = node; scope != null; scope = scope.Parent)
                foreach (ISyntaxNode child in scope.ChildList)
                {
                    ISyntaxAttribute type = child.Name == name ? child.FindAttribute(NetNodeType.Type.ToString()) : null;
                    if (type != null && type.Value != null)
                        foreach (Assembly assembly in CompletionRepository.Assemblies)
                            if (assembly.GetType(type.Value) != null)
                                return assembly.GetType(type.Value);
                }
            return null;
        }
    }

    public partial class VbParser
    {
        /// <summary>
        /// The statements of a method up to its End line; a body the text ends without closing asks
        /// ParseBlockStatementEnd whether that may be.
        /// </summary>
        protected virtual bool ParseMethodBody(ISyntaxNode node, StatementContext context)
        {
            ISyntaxNode block = new SyntaxNode(prevPosition, string.Empty, (int)NetNodeType.Block);
            AddNode(block);
            bool parsed;
            SyntaxTree.Push(block);
            try
            {
                parsed = ParseBlock(new int[] { context == StatementContext.Property ? PropertyToken : SubToken, FunctionToken });
                if (block.FindAttribute(SyntaxConsts.DefinitionScopeEnd) == null && !ParseBlockStatementEnd(EndToken))
                    parsed = false;
            }
            finally
            {
                SyntaxTree.Pop();
            }
            block.Range.EndPoint = prevPosition;
            return parsed;
        }

        /// <summary>Whether a block that has no End line is complete: it is not.</summary>
        protected virtual bool ParseBlockStatementEnd(int endToken)
        {
            return false;
        }
    }
}

namespace QWhale.Common
{
    /// <summary>A list kept in order, searched by halves.</summary>
    public class SortList : System.Collections.ArrayList
    {
        /// <summary>The index of the first item not below the value; true when it equals the value.</summary>
        public bool FindFirst(object value, out int index, System.Collections.IComparer comparer)
        {
            int low = 0, high = Count;
            while (low < high)
            {
                int mid = (low + high) / 2;
                if (comparer.Compare(this[mid], value) < 0)
                    low = mid + 1;
                else
                    high = mid;
            }
            index = low;
            return low < Count && comparer.Compare(this[low], value) == 0;
        }
    }
}

namespace QWhale.Editor
{
    // The editor's undo records and custom drawing, as the event arguments of 013's QWhale folder name them.
    public enum UndoOperation
    {
        None,
        Insert,
        Delete,
        Break,
        UnBreak,
        Update
    }

    public enum UpdateReason
    {
        Other,
        Insert,
        Delete,
        Break,
        UnBreak
    }

    [Flags]
    public enum UndoFlags
    {
        None = 0,
        Grouped = 1
    }

    public interface IPainter
    {
    }

    [Flags]
    public enum DrawStage
    {
        Before = 1,
        After = 2
    }

    [Flags]
    public enum DrawState
    {
        None = 0,
        Text = 1,
        Gutter = 2,
        Margin = 4,
        LineNumber = 8
    }

    public struct DrawInfo
    {
        public int Line;

        public string Text;
    }
}
