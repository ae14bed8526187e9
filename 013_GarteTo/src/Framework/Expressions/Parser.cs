/*
 * Parses formula text into an AtomExp tree by recursive descent over lexemes from Scaner.
 * Precedence runs from Or, the lowest, through And, equality, relational, additive with
 * concatenation and multiplicative operators to prefix signs and not. Below those come literals,
 * brackets, function calls, vectors and dotted member access. Each level has a T method for its
 * operand and a V method that recurses on its operators, building left-associative nodes.
 * Lookahead is one lexeme: a method scans it and calls Back when it is not its own.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;

namespace GarteTo.Framework.Expressions
{
	/// <summary>
	/// Base parser for simple formulas representation.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class Parser
	{
		/// <summary>
		/// The parser's only state, set by Parse for one run and cleared in its finally block; the
		/// private methods rely on it being set.
		/// </summary>
		private Scaner scaner;

		private AtomExp T7(){
			Lexeme lexeme = scaner.Scan();

			switch(lexeme.Token){
				case Token.OpeningRoundBracket: {
					AtomExp exp = V();
					lexeme = scaner.Scan();
					if(lexeme.Token != Token.ClosingRoundBracket){
						throw ExpressionExceptionBuilder.Expected(scaner.Position,")");
					}else{
						// A bracketed expression may be followed by member access such as (a).b,
						// while the literals below get no such tail.
						return MememerTail(exp);
					}
				}
				case Token.True: {
					return new ConstExp(true);
				}
				case Token.Null: {
					return new ConstExp(null);
				}
				case Token.False: {
					return new ConstExp(false);
				}
				case Token.String: {
					// Drops the first and last characters of the lexeme text.
					return new ConstExp(lexeme.Text.Substring(1, lexeme.Text.Length-2));
				}
				case Token.Number: {
					return new ConstExp(this.ToDouble(lexeme.Text));
				}
				default: {
					// Anything else is pushed back for Member. A second sign, as in --x, also ends
					// up here and fails with ObjectOrFunctionExpected.
					scaner.Back();
					return Member();
				}
			}
		}

		private double ToDouble(string source){
			Unit dimension = Unit.InternalUnit;
			// Example: "10mm" has the suffix mm, so "10" is parsed and converted from millimeters
			// to the internal unit. "12" has only two characters, is never checked for a suffix
			// and parses as is. The invariant culture makes the dot the decimal separator.
			if(source.Length > 2){
				string suffix = source.Substring(source.Length-2, 2);
				if(suffix == "in"){
					dimension = Unit.Inch;
				}else if(suffix == "mm"){
					dimension = Unit.Millimeter;
				}else if(suffix == "cm"){
					dimension = Unit.Centimeter;
				}else if(suffix == "pt"){
					dimension = Unit.Point;
				}else if(suffix == "px"){
					dimension = Unit.Pixel;
				}
			}

			if(!dimension.Equals(Unit.InternalUnit)){
				double value = Double.Parse(source.Substring(0, source.Length-2), CultureInfo.InvariantCulture);
				return Unit.Convert(value, dimension, Unit.InternalUnit);
			}else
				return Double.Parse(source, CultureInfo.InvariantCulture);
		}

		private AtomExp Member(){
			AtomExp result = null;
			Lexeme lexeme = scaner.Scan();
			if(lexeme.Token == Token.Identifier){
				string identifier = lexeme.Text;
				lexeme = scaner.Scan();
				// An identifier followed by ( is a function call; otherwise the lookahead is
				// pushed back and the identifier becomes an object reference.
				if(lexeme.Token == Token.OpeningRoundBracket){
					result = new FunctionCallExp(identifier, Args());
					lexeme = scaner.Scan();
					if(lexeme.Token != Token.ClosingRoundBracket){
						throw ExpressionExceptionBuilder.Expected(scaner.Position,")");
					}
				}else{
					scaner.Back();
					result = new ObjectRefExp(identifier);
				}
			}else
				if(lexeme.Token == Token.OpeningSquareBracket){
					AtomExp x = V();
					lexeme = scaner.Scan();
					if(lexeme.Token != Token.Comma){
						throw ExpressionExceptionBuilder.Expected(scaner.Position,",");
					}
					AtomExp y = V();
					lexeme = scaner.Scan();
					if(lexeme.Token != Token.ClosingSquareBracket){
					throw ExpressionExceptionBuilder.Expected(scaner.Position,"]");
					}
					result = new VectorExp(x, y);
				}else{
					throw ExpressionExceptionBuilder.ObjectOrFunctionExpected(scaner.Position);
				}
			return MememerTail(result);
		}
		
		private AtomExp MememerTail(AtomExp obj){
			Lexeme lexeme = scaner.Scan();
			AtomExp result = obj;
			// Each .name or .name(args) wraps the result so far, so a.b.c() becomes a method call
			// c on property b of object a.
			while(lexeme.Token == Token.Dot){
				lexeme = scaner.Scan();
				if(lexeme.Token != Token.Identifier){
					throw ExpressionExceptionBuilder.IdentifierExpected(scaner.Position);
				}
				string identifier = lexeme.Text;
				lexeme = scaner.Scan();
				if(lexeme.Token == Token.OpeningRoundBracket){
					result = new MethodCallExp(result, identifier, Args());
					lexeme = scaner.Scan();
					if(lexeme.Token != Token.ClosingRoundBracket){
						throw ExpressionExceptionBuilder.Expected(scaner.Position,")");
					}
				}else{
					scaner.Back();
					result = new PropertyRefExp(result, identifier);
				}
				lexeme = scaner.Scan();
			}
			// The lexeme that ended the loop is not a dot and belongs to the caller.
			scaner.Back();
			return result;
		}
		private AtomExp[] Args(){
			AtomExp[] res = new AtomExp[0];
			
			// Peek: an immediate ) means no arguments, and the bracket is left for the caller to
			// check.
			Lexeme curLexeme = scaner.Scan();
			scaner.Back();
			if(curLexeme.Token != Token.ClosingRoundBracket){
				ArrayList exps = new ArrayList();
				bool notExit;
				do{
					notExit = false;
					exps.Add(V());
					curLexeme = scaner.Scan();
					if(curLexeme.Token == Token.Comma){
						notExit = true;
					}else{
						scaner.Back();
					}
				}while(notExit == true); 
				
				res = new AtomExp[exps.Count];

				for(int i = 0; i < exps.Count; ++i){
					res[i] = (exps[i]) as AtomExp;
				}
			}

			return res;
		}

		private AtomExp V(){
			AtomExp t = T1();
			return V1(t);
		}

		private AtomExp T1()
		{
			AtomExp t = T2();
			return V2(t);
		}

		private AtomExp V1(AtomExp t1)
		{
			if(scaner.Scan().Token == Token.Or){
				return V1(new OrOperatorExp(t1, T1()));
			}else{
				scaner.Back();
				return t1;
			}
		}

		private AtomExp T2(){
			AtomExp t = T3();
			return V3(t);
		}

		private AtomExp V2(AtomExp t2)
		{
			if(scaner.Scan().Token == Token.And){
				return V2(new AndOperatorExp(t2, T2()));
			}else{
				scaner.Back();
				return t2;
			}
		}

		private AtomExp T3(){
			AtomExp t = T4();
			return V4(t);
		}

		private AtomExp V3(AtomExp t3)
		{
			Lexeme curLexeme = scaner.Scan();
			if(curLexeme.Token == Token.Equals){
				return V3(new EqualsOperatorExp(t3, T3()));
			}else if(curLexeme.Token == Token.NotEquals){
				return V3(new NotEqualsOperatorExp(t3, T3()));
			}else{
				scaner.Back();
				return t3;
			}
		}

		private AtomExp T4(){
			AtomExp t = T5();
			return V5(t);
		}

		private AtomExp V4(AtomExp t4)
		{
			Lexeme curLexeme = scaner.Scan();
			if(curLexeme.Token == Token.Less){
				return V4(new LessOperatorExp(t4, T4()));
			}else if(curLexeme.Token == Token.LessEquals){
				return V4(new LessEqualsOperatorExp(t4, T4()));
			}else if(curLexeme.Token == Token.Greater){
				return V4(new GreaterOperatorExp(t4, T4()));
			}else if(curLexeme.Token == Token.GreaterEquals){
				return V4(new GreaterEqualsOperatorExp(t4, T4()));
			}else{
				scaner.Back();
				return t4;
			}
		}

		private AtomExp T5(){
			AtomExp t = T6();
			return V6(t);
		}

		private AtomExp V5(AtomExp t5)
		{
			Lexeme curLexeme = scaner.Scan();
			if(curLexeme.Token == Token.Plus){
				// Example 1 + 2 * 3: T5 reads 1 and V6 finds no multiplier, so V5 sees + and T5
				// parses 2 * 3 whole, giving Plus(1, Multiply(2, 3)). For a - b - c, recursing on
				// the new node yields Minus(Minus(a, b), c).
				return V5(new PlusOperatorExp(t5, T5()));
			}else if(curLexeme.Token == Token.Minus){
				return V5(new MinusOperatorExp(t5, T5()));
			}else if(curLexeme.Token == Token.Concat){
				return V5(new ConcatOperatorExp(t5, T5()));
			}else{
				scaner.Back();
				return t5;
			}
		}

		private AtomExp T6(){
			Lexeme curLexeme = scaner.Scan();
			if(curLexeme.Token == Token.Minus){
				// Prefix operators bind to one primary, so -a * b becomes Multiply(UnaryMinus(a),
				// b).
				return new UnaryMinusOperatorExp(T7());
			}else if(curLexeme.Token == Token.Plus){
				return T7();
			}else if(curLexeme.Token == Token.Not){
				return new NotOperatorExp(T7());
			}else{
				scaner.Back();
				return T7();
			}
		}

		private AtomExp V6(AtomExp t6){
			Lexeme curLexeme = scaner.Scan();
			if(curLexeme.Token == Token.Multiply){
				return V6(new MultiplyOperatorExp(t6, T6()));
			}else if(curLexeme.Token == Token.Divide){
				return V6(new DivideOperatorExp(t6, T6()));
			}else if(curLexeme.Token == Token.Mod){
				return V6(new ModOperatorExp(t6, T6()));
			}else{
				scaner.Back();
				return t6;	
			}
		}


		/// <summary>
		/// Analyzes the specified source string.
		/// </summary>
		/// <param name="text">String source for analysis.</param>
		/// <returns>Created AtomExp representing the parsed string.</returns>
		public AtomExp Parse(string text){
			AtomExp res = null;
			// An empty script yields an ErrorExp at position 0 without scanning.
			if(text==string.Empty){
				return new ErrorExp("Script empty", 0);
			}
			scaner = new Scaner(text);
			try{
				res = V();
				if(!scaner.IsScaned()){
					throw ExpressionExceptionBuilder.SyntaxError(scaner.Position);
				}
			}catch(InvalidSyntaxException e){
				res = new ErrorExp(e.Message, e.Position);
				return res;
			}
			finally{
				scaner = null;
			}
			return res;
		}
	}
}
