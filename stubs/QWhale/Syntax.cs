// Stand-in for QWhale.Syntax (QWhale editor library): syntax nodes, attributes and the syntax tree a
// parser builds, the string list it reads, and the parser options and completion arguments.
using System;
using System.Collections.Generic;
using System.Drawing;
using QWhale.Common;
using QWhale.Syntax.CodeCompletion;

namespace QWhale.Syntax
{
    [Flags]
    public enum SyntaxNodeOptions
    {
        None = 0,
        Expandable = 1,
        Declaration = 2,
        Selectable = 4,
        ParsedVisibleRange = 8,
        OutlineIgnore = 16,
        BackIndentation = 32,
        CodeCompletion = 64,
        Outlining = 128,
        Indentation = 256
    }

    [Flags]
    public enum SyntaxOptions
    {
        None = 0,
        Outline = 1,
        SmartIndent = 2,
        CodeCompletion = 4,
        QuickInfoTips = 8,
        FormatCase = 16,
        FormatSpaces = 32,
        SyntaxErrors = 64,
        AutoComplete = 128
    }

    public static class SyntaxConsts
    {
        public const string BlockScope = "BlockScope";

        public const string DefinitionScope = "DefinitionScope";

        public const string DefinitionScopeEnd = "DefinitionScopeEnd";

        public const string DefinitionScopeEndExpected = "DefinitionScopeEndExpected";

        public const string DeclarationScope = "DeclarationScope";
    }

    public interface ISyntaxAttribute
    {
        Point Position { get; }

        string Name { get; }

        string Value { get; }
    }

    public class SyntaxAttribute : ISyntaxAttribute
    {
        public SyntaxAttribute(Point position, string name)
            : this(position, name, null)
        {
        }

        public SyntaxAttribute(Point position, string name, string value)
        {
            Position = position;
            Name = name;
            Value = value;
        }

        public Point Position { get; private set; }

        public string Name { get; private set; }

        public string Value { get; private set; }
    }

    public interface ISyntaxAttributes : IList<ISyntaxAttribute>
    {
    }

    public class SyntaxAttributes : List<ISyntaxAttribute>, ISyntaxAttributes
    {
    }

    public interface ISyntaxNode
    {
        string Name { get; set; }

        string Text { get; set; }

        int NodeType { get; set; }

        Point Position { get; set; }

        SyntaxNodeOptions Options { get; set; }

        Range Range { get; }

        ISyntaxNode Parent { get; set; }

        IList<ISyntaxNode> Nodes { get; }

        IList<ISyntaxNode> ChildList { get; }

        int ChildCount { get; }

        bool HasChildren { get; }

        ISyntaxAttributes Attributes { get; }

        void AddAttribute(ISyntaxAttribute attribute);

        void AddAttributes(ISyntaxAttributes attributes);

        ISyntaxAttribute FindAttribute(string name);
    }

    public class SyntaxNode : ISyntaxNode
    {
        private readonly List<ISyntaxNode> nodes = new List<ISyntaxNode>();

        private readonly SyntaxAttributes attributes = new SyntaxAttributes();

        private readonly Range range;

        private Point position;

        public SyntaxNode(Point position, string text, int nodeType)
            : this(position, text, nodeType, SyntaxNodeOptions.None)
        {
        }

        public SyntaxNode(Point position, string text, int nodeType, SyntaxNodeOptions options)
        {
            this.position = position;
            Text = text;
            Name = text;
            NodeType = nodeType;
            Options = options;
            range = new Range(position, position);
        }

        public string Name { get; set; }

        public string Text { get; set; }

        public int NodeType { get; set; }

        public SyntaxNodeOptions Options { get; set; }

        public ISyntaxNode Parent { get; set; }

        public Point Position
        {
            get { return position; }
            set
            {
                position = value;
                range.StartPoint = value;
            }
        }

        public Range Range
        {
            get { return range; }
        }

        public IList<ISyntaxNode> Nodes
        {
            get { return nodes; }
        }

        public IList<ISyntaxNode> ChildList
        {
            get { return nodes; }
        }

        public int ChildCount
        {
            get { return nodes.Count; }
        }

        public bool HasChildren
        {
            get { return nodes.Count > 0; }
        }

        public ISyntaxAttributes Attributes
        {
            get { return attributes; }
        }

        public void AddAttribute(ISyntaxAttribute attribute)
        {
            attributes.Add(attribute);
        }

        public void AddAttributes(ISyntaxAttributes attributes)
        {
            foreach (ISyntaxAttribute attribute in attributes)
                AddAttribute(attribute);
        }

        public ISyntaxAttribute FindAttribute(string name)
        {
            return attributes.Find(a => a.Name == name);
        }

        public override string ToString()
        {
            return ((NetNodeType)NodeType) + " " + Name;
        }
    }

    public interface ISyntaxTree
    {
        ISyntaxNode Root { get; }

        ISyntaxNode Current { get; }

        void Push(ISyntaxNode node);

        ISyntaxNode Pop();

        void Clear();
    }

    /// <summary>The tree of a parse; Current is the node on top of the stack that new nodes go under.</summary>
    public class SyntaxTree : ISyntaxTree
    {
        private readonly Stack<ISyntaxNode> stack = new Stack<ISyntaxNode>();

        private ISyntaxNode root;

        public SyntaxTree()
        {
            Clear();
        }

        public ISyntaxNode Root
        {
            get { return root; }
        }

        public ISyntaxNode Current
        {
            get { return stack.Count > 0 ? stack.Peek() : root; }
        }

        public void Push(ISyntaxNode node)
        {
            stack.Push(node);
        }

        public ISyntaxNode Pop()
        {
            return stack.Count > 0 ? stack.Pop() : root;
        }

        public void Clear()
        {
            stack.Clear();
            root = new SyntaxNode(Point.Empty, string.Empty, 0);
        }
    }

    /// <summary>The text a parser reads, as lines.</summary>
    public class StringList : List<string>
    {
        public string Text
        {
            get { return string.Join(Environment.NewLine, ToArray()); }
            set
            {
                Clear();
                AddRange((value ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'));
            }
        }
    }

    public enum CodeCompletionType
    {
        None,
        CompleteWord,
        ListMembers,
        ParameterInfo,
        QuickInfo,
        CodeSnippets
    }

    public class CodeCompletionArgs : EventArgs
    {
        public CodeCompletionType CompletionType { get; set; }

        public ICodeCompletionProvider Provider { get; set; }

        public int SelIndex { get; set; }

        public bool Handled { get; set; }
    }

    public delegate void CodeCompletionEvent(object sender, CodeCompletionArgs e);
}
