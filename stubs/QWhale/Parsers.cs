// Stand-in for QWhale.Syntax.Parsers (QWhale editor library): the C#, VB and T-SQL parsers. The .NET
// parsers build an outline tree of namespaces, types, methods and blocks from the tokens (C# by its
// braces, VB by its End/Next/Loop lines) and keep a completion repository of the assemblies and
// syntax trees registered with them. The T-SQL parser only tokenizes (it has no outline).
using System;
using System.Drawing;
using System.Reflection;
using QWhale.Syntax.CodeCompletion;

namespace QWhale.Syntax.Parsers
{
    public enum CsLexerToken
    {
        Identifier = 1,
        OpenBrace = 103,
        CloseBrace = 104,
        OpenParen = 105,
        CloseParen = 106,
        Semicolon = 107
    }

    public static class CSToken
    {
        public const int OpenBrace = (int)CsLexerToken.OpenBrace;

        public const int CloseBrace = (int)CsLexerToken.CloseBrace;

        public const int OpenParen = (int)CsLexerToken.OpenParen;

        public const int CloseParen = (int)CsLexerToken.CloseParen;

        public const int Semicolon = (int)CsLexerToken.Semicolon;
    }

    public partial class NetSyntaxParser : SyntaxParser
    {
        private readonly CodeCompletionRepository completionRepository = new CodeCompletionRepository();

        public CodeCompletionRepository CompletionRepository
        {
            get { return completionRepository; }
        }

        /// <summary>Registers every assembly loaded in the application domain for completion.</summary>
        public void RegisterAllAssemblies()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                completionRepository.RegisterAssembly(assembly);
        }

        protected static NetNodeType DeclarationType(string word)
        {
            switch (word)
            {
                case "namespace":
                case "Namespace":
                    return NetNodeType.Namespace;
                case "class":
                case "Class":
                case "Module":
                    return NetNodeType.Class;
                case "interface":
                case "Interface":
                    return NetNodeType.Interface;
                case "struct":
                case "Structure":
                    return NetNodeType.Struct;
                case "enum":
                case "Enum":
                    return NetNodeType.Enum;
                default:
                    return NetNodeType.None;
            }
        }
    }

    /// <summary>C#: declarations and blocks follow the braces.</summary>
    public class CsParser : NetSyntaxParser
    {
        protected override int CharToken(char c)
        {
            switch (c)
            {
                case '{':
                    return CSToken.OpenBrace;
                case '}':
                    return CSToken.CloseBrace;
                case '(':
                    return CSToken.OpenParen;
                case ')':
                    return CSToken.CloseParen;
                case ';':
                    return CSToken.Semicolon;
                default:
                    return OperatorToken;
            }
        }

        protected bool Expected(CsLexerToken token)
        {
            return Expected((int)token);
        }

        protected override bool ParseUnit()
        {
            ISyntaxNode root = SyntaxTree.Root;
            root.NodeType = (int)NetNodeType.Unit;
            bool parsed = ParseClassBody();
            root.Range.EndPoint = prevPosition;
            if (!ClearStack())
                parsed = false;
            if (!FixupRegions(SyntaxTree.Current))
                parsed = false;
            return parsed;
        }

        /// <summary>Moves to the brace that opens a declaration's body.</summary>
        protected virtual bool SkipToDeclarationStart(int nodeType)
        {
            return SkipTo(CSToken.OpenBrace);
        }

        /// <summary>Parses the body of a namespace, type or enum and its closing brace.</summary>
        protected virtual bool ParseDeclarationBody(ISyntaxNode node, int nodeType)
        {
            bool parsed = true;
            SyntaxTree.Push(node);
            try
            {
                if (!SkipToDeclarationStart(nodeType))
                    return false;
                node.AddAttribute(new SyntaxAttribute(TokenPosition, SyntaxConsts.DefinitionScope));
                MoveNext();
                parsed = nodeType == (int)NetNodeType.Enum ? ParseEnumBody() : ParseClassBody();
            }
            finally
            {
                SyntaxTree.Pop();
            }
            if (!ParseDeclarationBodyEnd(node))
                return false;
            node.AddAttribute(new SyntaxAttribute(TokenPosition, SyntaxConsts.DefinitionScopeEnd));
            MoveNext();
            return parsed;
        }

        /// <summary>True when the current token closes the declaration; its end ends the node's range.</summary>
        protected virtual bool ParseDeclarationBodyEnd(ISyntaxNode node)
        {
            if (Token != CSToken.CloseBrace)
                return false;
            node.Range.EndPoint = new Point(TokenPosition.X + 1, TokenPosition.Y);
            return true;
        }

        /// <summary>Members up to the closing brace: nested declarations, methods, other blocks.</summary>
        protected virtual bool ParseClassBody()
        {
            bool parsed = true;
            string lastWord = null;
            Point lastWordPosition = Point.Empty;
            while (!Eof && Token != CSToken.CloseBrace)
            {
                NetNodeType declaration = Token == IdentifierToken ? DeclarationType(TokenString) : NetNodeType.None;
                if (declaration != NetNodeType.None)
                {
                    ISyntaxNode node = new SyntaxNode(TokenPosition, TokenString, (int)declaration, SyntaxNodeOptions.Expandable | SyntaxNodeOptions.Declaration);
                    MoveNext();
                    node.Name = TokenString;
                    AddNode(node);
                    // The header (name, type parameters, base list) runs up to the opening brace.
                    while (!Eof && Token != CSToken.OpenBrace && Token != CSToken.Semicolon && Token != CSToken.CloseBrace)
                        MoveNext();
                    if (!ParseDeclarationBody(node, (int)declaration))
                        parsed = false;
                }
                else if (Token == CSToken.OpenParen && lastWord != null)
                {
                    ISyntaxNode method = new SyntaxNode(lastWordPosition, lastWord, (int)NetNodeType.Method, SyntaxNodeOptions.Expandable | SyntaxNodeOptions.Declaration);
                    method.Name = lastWord;
                    AddNode(method);
                    SyntaxTree.Push(method);
                    try
                    {
                        ParseParameterListDeclaration();
                        while (!Eof && Token != CSToken.OpenBrace && Token != CSToken.Semicolon && Token != CSToken.CloseBrace)
                            MoveNext();
                        if (Token == CSToken.OpenBrace && !ParseMethodBody())
                            parsed = false;
                    }
                    finally
                    {
                        SyntaxTree.Pop();
                    }
                    method.Range.EndPoint = prevPosition;
                }
                else if (Token == CSToken.OpenBrace)
                {
                    if (!ParseBlockStatement())
                        parsed = false;
                }
                else
                    MoveNext();
                if (Token == IdentifierToken)
                {
                    lastWord = TokenString;
                    lastWordPosition = TokenPosition;
                }
                if (Token == CSToken.Semicolon)
                    lastWord = null;
            }
            return parsed;
        }

        /// <summary>Enum members are not outlined: skips to the closing brace.</summary>
        protected virtual bool ParseEnumBody()
        {
            while (!Eof && Token != CSToken.CloseBrace)
                MoveNext();
            return !Eof;
        }

        /// <summary>The parameter list in parentheses, as a Parameters node.</summary>
        protected virtual bool ParseParameterListDeclaration()
        {
            ISyntaxNode node = new SyntaxNode(TokenPosition, string.Empty, (int)NetNodeType.Parameters, SyntaxNodeOptions.OutlineIgnore);
            AddNode(node);
            if (!Expected(CSToken.OpenParen))
                return false;
            int depth = 1;
            while (!Eof && depth > 0)
            {
                if (Token == CSToken.OpenParen)
                    depth++;
                else if (Token == CSToken.CloseParen)
                    depth--;
                MoveNext();
            }
            node.Range.EndPoint = prevPosition;
            return depth == 0;
        }

        protected virtual bool ParseMethodBody()
        {
            return ParseBlockStatement();
        }

        protected bool ParseBlockStatement()
        {
            return ParseBlockStatement(null, SyntaxNodeOptions.Expandable);
        }

        /// <summary>A block as a node of its own, holding the scope attributes.</summary>
        protected virtual bool ParseBlockStatement(ISyntaxAttributes attrs, SyntaxNodeOptions options)
        {
            ISyntaxNode node = new SyntaxNode(TokenPosition, string.Empty, (int)NetNodeType.Block, options);
            AddNode(node);
            if (attrs != null)
                node.AddAttributes(attrs);
            bool parsed;
            SyntaxTree.Push(node);
            try
            {
                parsed = ParseBlock();
            }
            finally
            {
                SyntaxTree.Pop();
            }
            node.Range.EndPoint = prevPosition;
            return parsed;
        }

        /// <summary>
        /// A block: its statements up to the closing brace. When it starts with an opening brace the
        /// closing one is required; without it the statements run to the end of the text.
        /// </summary>
        protected virtual bool ParseBlock()
        {
            Point start = TokenPosition;
            bool braced = Expected(CsLexerToken.OpenBrace);
            AddAttribute(new SyntaxAttribute(start, SyntaxConsts.BlockScope));
            AddAttribute(new SyntaxAttribute(start, SyntaxConsts.DefinitionScope));
            bool parsed = ParseStatementList();
            if (!braced)
                return parsed && Eof;
            if (!Expected(CsLexerToken.CloseBrace))
                return false;
            AddAttribute(new SyntaxAttribute(prevPosition, SyntaxConsts.DefinitionScopeEnd));
            return parsed;
        }

        /// <summary>Statements up to the closing brace; nested brace blocks become block nodes.</summary>
        protected virtual bool ParseStatementList()
        {
            bool parsed = true;
            while (!Eof && Token != CSToken.CloseBrace)
            {
                if (Token == CSToken.OpenBrace)
                {
                    if (!ParseBlockStatement())
                        parsed = false;
                }
                else
                    MoveNext();
            }
            return parsed;
        }
    }

    /// <summary>VB: blocks run from their keyword to the matching End line (For to Next, Do to Loop).</summary>
    public partial class VbParser : NetSyntaxParser
    {
        public const int SubToken = 56;

        public const int FunctionToken = 57;

        public const int EndToken = 58;

        public const int PropertyToken = 59;

        public const int IfToken = 60;

        public const int ThenToken = 61;

        public const int ForToken = 62;

        public const int NextToken = 63;

        public const int DoToken = 64;

        public const int LoopToken = 65;

        public const int WhileToken = 66;

        public const int SelectToken = 67;

        public const int WithToken = 68;

        public const int TryToken = 69;

        public const int UsingToken = 70;

        public const int ClassToken = 71;

        public const int ModuleToken = 72;

        public const int NamespaceToken = 73;

        public const int StructureToken = 74;

        public const int InterfaceToken = 75;

        public const int EnumToken = 76;

        public const int ExitToken = 77;

        public const int OpenParenToken = 105;

        public const int CloseParenToken = 106;

        private static readonly string[] Keywords =
        {
            "Sub", "Function", "End", "Property", "If", "Then", "For", "Next", "Do", "Loop", "While", "Select", "With",
            "Try", "Using", "Class", "Module", "Namespace", "Structure", "Interface", "Enum", "Exit"
        };

        protected override string LineComment
        {
            get { return "'"; }
        }

        protected override bool BlockComments
        {
            get { return false; }
        }

        protected override int WordToken(string word)
        {
            for (int i = 0; i < Keywords.Length; i++)
                if (string.Equals(Keywords[i], word, StringComparison.OrdinalIgnoreCase))
                    return SubToken + i;
            return IdentifierToken;
        }

        protected override int CharToken(char c)
        {
            return c == '(' ? OpenParenToken : c == ')' ? CloseParenToken : OperatorToken;
        }

        protected override bool ParseUnit()
        {
            ISyntaxNode root = SyntaxTree.Root;
            root.NodeType = (int)NetNodeType.Unit;
            bool parsed = ParseClassBody();
            root.Range.EndPoint = prevPosition;
            if (!ClearStack())
                parsed = false;
            if (!FixupRegions(SyntaxTree.Current))
                parsed = false;
            return parsed;
        }

        private static bool IsContainer(int token)
        {
            return token == ClassToken || token == ModuleToken || token == NamespaceToken || token == StructureToken || token == InterfaceToken || token == EnumToken;
        }

        /// <summary>Whether the current token starts "End" of a type, namespace or method.</summary>
        private bool AtDeclarationEnd()
        {
            int next = LookAhead(1);
            return Token == EndToken && (IsContainer(next) || next == SubToken || next == FunctionToken);
        }

        /// <summary>Declarations up to the End line of the enclosing type or namespace (or the end of the text).</summary>
        protected virtual bool ParseClassBody()
        {
            bool parsed = true;
            while (!Eof && !AtDeclarationEnd())
            {
                int token = Token;
                if (IsContainer(token) && lastToken != EndToken)
                {
                    NetNodeType type = DeclarationType(TokenString);
                    ISyntaxNode node = new SyntaxNode(TokenPosition, TokenString, (int)(type == NetNodeType.None ? NetNodeType.Class : type), SyntaxNodeOptions.Expandable | SyntaxNodeOptions.Declaration);
                    Step();
                    node.Name = TokenString;
                    AddNode(node);
                    SyntaxTree.Push(node);
                    try
                    {
                        if (!ParseClassBody())
                            parsed = false;
                    }
                    finally
                    {
                        SyntaxTree.Pop();
                    }
                    if (Token == EndToken && LookAhead(1) == token)
                    {
                        Step();
                        Step();
                    }
                    else
                        parsed = false;
                    node.Range.EndPoint = prevPosition;
                }
                else if ((token == SubToken || token == FunctionToken) && lastToken != EndToken && lastToken != ExitToken)
                {
                    ISyntaxNode method = new SyntaxNode(TokenPosition, TokenString, (int)NetNodeType.Method, SyntaxNodeOptions.Expandable | SyntaxNodeOptions.Declaration);
                    Step();
                    method.Name = TokenString;
                    AddNode(method);
                    SyntaxTree.Push(method);
                    try
                    {
                        Step();
                        ParseParameterListDeclaration();
                        if (!ParseMethodBody(method, token))
                            parsed = false;
                    }
                    finally
                    {
                        SyntaxTree.Pop();
                    }
                    method.Range.EndPoint = prevPosition;
                }
                else
                    Step();
            }
            return parsed;
        }

        private int lastToken;

        /// <summary>The parameter list in parentheses, as a Parameters node.</summary>
        protected virtual bool ParseParameterListDeclaration()
        {
            ISyntaxNode node = new SyntaxNode(TokenPosition, string.Empty, (int)NetNodeType.Parameters, SyntaxNodeOptions.OutlineIgnore);
            AddNode(node);
            if (Token != OpenParenToken)
                return true;
            int depth = 0;
            do
            {
                if (Token == OpenParenToken)
                    depth++;
                else if (Token == CloseParenToken)
                    depth--;
                Step();
            }
            while (!Eof && depth > 0);
            node.Range.EndPoint = prevPosition;
            return depth == 0;
        }

        /// <summary>The statements of a Sub/Function/Property up to its End line.</summary>
        protected virtual bool ParseMethodBody(ISyntaxNode node, int token)
        {
            return ParseBlockStatement(new int[] { token }, EndToken);
        }

        protected virtual bool ParseBlockStatement(int[] tokens, int endToken)
        {
            ISyntaxNode node = new SyntaxNode(prevPosition, string.Empty, (int)NetNodeType.Block);
            AddNode(node);
            bool parsed;
            SyntaxTree.Push(node);
            try
            {
                parsed = ParseBlock(tokens);
            }
            finally
            {
                SyntaxTree.Pop();
            }
            node.Range.EndPoint = prevPosition;
            return parsed;
        }

        /// <summary>
        /// Statements up to "End" followed by one of tokens (consumed), or the end of the text. Nested
        /// If (multi-line), Select, With, Try, Using, While, For and Do blocks become block nodes.
        /// </summary>
        protected virtual bool ParseBlock(int[] tokens)
        {
            Point start = prevPosition;
            AddAttribute(new SyntaxAttribute(start, SyntaxConsts.BlockScope));
            AddAttribute(new SyntaxAttribute(start, SyntaxConsts.DefinitionScope));
            bool parsed = true;
            while (!Eof)
            {
                int token = Token;
                int line = TokenPosition.Y;
                bool lineStart = PrevTokenLine != line;
                if (token == EndToken)
                {
                    Point endStart = TokenPosition;
                    if (Array.IndexOf(tokens, LookAhead(1)) >= 0)
                    {
                        Step();
                        Step();
                        AddAttribute(new SyntaxAttribute(endStart, SyntaxConsts.DefinitionScopeEnd));
                        return parsed;
                    }
                    // The End of an enclosing declaration ends this block unclosed.
                    if (AtDeclarationEnd())
                        break;
                }
                if (lineStart && Array.IndexOf(tokens, ForToken) >= 0 && token == NextToken || lineStart && Array.IndexOf(tokens, DoToken) >= 0 && token == LoopToken)
                {
                    Point endStart = TokenPosition;
                    Step();
                    AddAttribute(new SyntaxAttribute(endStart, SyntaxConsts.DefinitionScopeEnd));
                    return parsed;
                }
                Step();
                if (!lineStart || lastToken == ExitToken)
                    continue;
                if (token == IfToken)
                {
                    while (!Eof && TokenPosition.Y == line && Token != ThenToken)
                        Step();
                    if (Token == ThenToken)
                        Step();
                    if (Eof || TokenPosition.Y != line)
                        parsed &= ParseBlockStatement(new int[] { IfToken }, EndToken);
                }
                else if (token == SelectToken || token == WithToken || token == TryToken || token == UsingToken || token == WhileToken)
                    parsed &= ParseBlockStatement(new int[] { token }, EndToken);
                else if (token == ForToken)
                    parsed &= ParseBlockStatement(new int[] { ForToken }, NextToken);
                else if (token == DoToken)
                    parsed &= ParseBlockStatement(new int[] { DoToken }, LoopToken);
            }
            AddAttribute(new SyntaxAttribute(prevPosition, SyntaxConsts.DefinitionScopeEndExpected));
            return parsed;
        }

        private void Step()
        {
            lastToken = Token;
            MoveNext();
        }

    }

    /// <summary>T-SQL: tokens with -- comments; no outline.</summary>
    public class MSSQLParser : SyntaxParser
    {
        protected override string LineComment
        {
            get { return "--"; }
        }
    }
}
