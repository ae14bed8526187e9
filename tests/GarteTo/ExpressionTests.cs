using System;
using System.Collections.Generic;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Expressions;
using Xunit;

namespace Tests.EngineFramework
{
	public class ExpressionTests
	{
		private class Site : IExpressionSite
		{
			public Dictionary<string, object> Objects = new Dictionary<string, object>();

			public IFunction GetFunction(string name)
			{
				return null;
			}

			public object GetObject(string name)
			{
				object value;
				if(!Objects.TryGetValue(name, out value))
					throw ExpressionExceptionBuilder.ObjectNotFound(name);
				return value;
			}
		}

		private static object Evaluate(string text, Site site)
		{
			return new Parser().Parse(text).Evaluate(site);
		}

		[Fact]
		public void ExpressionTextIsParsedAndEvaluatedWithBuiltInFunctions()
		{
			Site site = new Site();
			site.Objects["price"] = 12.5;
			site.Objects["qty"] = 4;
			site.Objects["customer"] = "Muster AG";
			Assert.Equal("50.00", Evaluate("format(price * qty, 'F2')", site));
			Assert.Equal("big", Evaluate("if(price * qty > 40 and not (qty = 3), \"big\", 'small')", site));
			Assert.Equal(7.0, Evaluate("1 + 2 * 3", site));
			Assert.Equal(-1.0, Evaluate("(1 - 2) mod 3", site));
			Assert.Equal("MUSTER AG!", Evaluate("toUpper(customer) & '!'", site));
			Assert.Equal(9, Evaluate("customer.Length", site));
			Assert.Equal(2.0, Evaluate("round(sqrt(16) / 2, 0)", site));
			// Lengths with units are read in the internal unit: an inch is 300.
			Assert.Equal(300.0, (double)Evaluate("2.54cm", site), 9);
			Assert.Equal(new Vector(4, 6), Evaluate("[1, 2] + [3, 4]", site));
		}

		[Fact]
		public void SyntaxErrorsAndUnknownNamesFailAtEvaluation()
		{
			Site site = new Site();
			AtomExp broken = new Parser().Parse("1 + (2");
			Assert.IsType<ErrorExp>(broken);
			Assert.Throws<InvalidExpressionException>(() => broken.Evaluate(site));
			Assert.IsType<ErrorExp>(new Parser().Parse("'open"));
			Assert.Throws<CalculateException>(() => Evaluate("nosuch(1)", site));
			Assert.Throws<CalculateException>(() => Evaluate("missing + 1", site));
			Assert.Throws<CalculateException>(() => Evaluate("'abc' * 2", site));
		}
	}
}
