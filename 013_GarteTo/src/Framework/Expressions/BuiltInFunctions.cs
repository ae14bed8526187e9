/*
 * Provides the named functions that expressions can call, keyed by name in two static tables: a
 * built-in table filled once by the static constructor and a user table changed through
 * RegisterFunction and UnregisterFunction. GetFunction resolves a name against the built-in table
 * first and falls back to the user table. Each built-in is a small private IFunction whose
 * Evaluate usually passes its arguments through CheckParameters. That check enforces the argument
 * count and casts each value to the expected type before the typed operation runs. Some library
 * exceptions (out of range, bad argument) are rethrown as CalculateException, while date results
 * such as month and weekday come back as key/value pairs that sort by number and print as a name.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using GarteTo.Framework.Utilities;

namespace GarteTo.Framework.Expressions
{
	/// <summary>
	/// Exposed to COM, and holds only static state and private nested implementations, so every
	/// caller shares the same two function tables.
	/// </summary>
	[ComVisible(true)]
	[ExcludeDocumentation]
	public class BuiltInFunctions
	{
		/// <summary>
		/// Built-in functions, keyed by case-sensitive name; only the static constructor writes to
		/// it.
		/// </summary>
		private static Hashtable funcs = new Hashtable();
		/// <summary>
		/// Functions added at run time; consulted only when a name is not found among the
		/// built-ins.
		/// </summary>
		private static Hashtable userFuncs = new Hashtable();

		/// <summary>
		/// Runs once before the class is first used, so the built-in table is complete before any
		/// lookup. Hashtable keys are case-sensitive, which is why "range" and "Range" each need
		/// their own entry.
		/// </summary>
		static BuiltInFunctions()
		{
			funcs["if"]  = new IfImplementation();
			funcs["format"] = new FormatFunction();
			funcs["sin"] = new SinFunction();
			funcs["cos"] = new CosFunction();
			funcs["tan"] = new TanFunction();
			funcs["atan"] = new AtanFunction();
			funcs["sqr"] = new SqrFunction();
			funcs["sqrt"] = new SqrtFunction();
			funcs["log"] = new LogFunction();
			funcs["exp"] = new ExpFunction();
			funcs["sign"] = new SignFunction();
			funcs["abs"] = new AbsFunction();
			funcs["round"] = new RoundFunction();
            funcs["switch"] = new SwitchImplementation();
            funcs["getMonth"] = new GetMonthFunction();
            funcs["getDayOfWeek"] = new GetDayOfWeekFunction();
            funcs["getQuarter"] = new GetQuarterFunction();
            funcs["addDays"] = new AddDaysFunction();
            funcs["addHours"] = new AddHoursFunction();
            funcs["addMinutes"] = new AddMinutesFunction();
            funcs["addMonths"] = new AddMonthsFunction();
            funcs["addSeconds"] = new AddSecondsFunction();
            funcs["addYears"] = new AddYearsFunction();
            funcs["getDate"] = new GetDateFunction();
            funcs["getDayOfMonth"] = new GetDayOfMonthFunction();
            funcs["getDayOfYear"] = new GetDayOfYearFunction();
            funcs["getHour"] = new GetHourFunction();
            funcs["getMinute"] = new GetMinuteFunction();
            funcs["getSecond"] = new GetSecondFunction();
            funcs["getYear"] = new GetYearFunction();
            funcs["toShortDateString"] = new ToShortDateStringFunction();
            funcs["toShortTimeString"] = new ToShortTimeStringFunction();
            funcs["range"] = new RangeFunction();
			funcs["Range"] = new RangeFunction();

 			funcs["concat"] = new ConcatFunction();
 			funcs["indexOf"] = new IndexOfFunction();
 			funcs["insert"] = new InsertFunction();
			funcs["length"] = new LengthFunction();
 			funcs["padLeft"] = new PadLeftFunction();
 			funcs["padRight"] = new PadRightFunction();
 			funcs["remove"] = new RemoveFunction();
 			funcs["replace"] = new ReplaceFunction();
 			funcs["subString"] = new SubstringFunction();
 			funcs["toLower"] = new ToLowerFunction();
 			funcs["toUpper"] = new ToUpperFunction();
			funcs["trim"] = new TrimFunction();
			funcs["trimEnd"] = new TrimEndFunction();
			funcs["trimStart"] = new TrimStartFunction();
			funcs["regIsMatch"] = new RegIsMatchFunction();
			funcs["regReplace"] = new RegReplaceFunction();
		}

		/// <summary>
		/// Adds or overwrites a user function under the given name. A name that matches a built-in
		/// is stored but never returned by GetFunction, because the built-in table is searched
		/// first.
		/// </summary>
		public static void RegisterFunction(string functionName, IFunction function)
		{
			userFuncs[functionName] = function;
		}

		internal static Hashtable UserFuncs
		{
			get {return userFuncs;}
		}

		/// <summary>
		/// Removing a name that was never registered does nothing.
		/// </summary>
		public static void UnregisterFunction(string functionName)
		{
			if(userFuncs.ContainsKey(functionName))
				userFuncs.Remove(functionName);
		}

		/// <summary>
		/// Resolution order is built-ins, then user functions. The result is null when neither
		/// table has the name, so callers must handle a null result.
		/// </summary>
		public static IFunction GetFunction(string name)
		{
			IFunction func = (IFunction)funcs[name];
			if(func == null)
				func = (IFunction)userFuncs[name];
			return func;
		}

		/// <summary>
		/// Returns a new array, leaving the caller's array unchanged. Counts must match exactly. A
		/// null value, or a slot typed as object, is copied through uncast. Any other value goes
		/// through TypeUtilities.CastType, and a null cast result is reported as an invalid type at
		/// the 1-based position, e.g. the second argument is reported as position 2.
		/// </summary>
		private static object[] CheckParameters(string functionName,  object[] values, Type[] distinationTypes)
		{
			if(values.Length != distinationTypes.Length)
				throw ExpressionExceptionBuilder.FunctionHasInvalidParameterCount(functionName, distinationTypes.Length);
            
			object[] result = new object[values.Length];
			for(int i = 0; i < values.Length; i++)
			{
				result[i] = values[i];
                if (values[i] != null && distinationTypes[i] != typeof(object))  
				{
					result[i] = TypeUtilities.CastType(values[i], distinationTypes[i]);
					if (result[i] == null)
						throw ExpressionExceptionBuilder.FunctionParameterHasInvalidType(functionName, i + 1, distinationTypes[i]);
				}
			}
			return result;
		}

		/// <summary>
		/// Takes condition/value pairs followed by one default value. For example, switch(false,
		/// "a", true, "b", "c") skips the first pair, matches the second and returns "b". If no
		/// condition is true, the last argument is returned.
		/// </summary>
		private class SwitchImplementation : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				// An even count means either a missing default or a dangling condition.
				if (prms.Length % 2 == 0)
					throw ExpressionExceptionBuilder.FunctionRequeredOddParameterCount(name);
				if (!CheckTypes(prms))
					throw ExpressionExceptionBuilder.FunctionHasInvalidTypeParameters(name);
				// Stops before the last index, so the default is never read as a condition.
				for (int group = 0; group < prms.Length - 1; group += 2)
					if ((bool)prms[group])
						return prms[group+1];
				return prms[prms.Length-1];
			}

			/// <summary>
			/// Checks that each even position except the last holds exactly a bool; values are not
			/// cast here, unlike in CheckParameters.
			/// </summary>
			private bool CheckTypes(object[] prms)
			{
				int i = 0;
				foreach (object prm in prms)
				{
					if (prm.GetType() != typeof(bool) && (i % 2 == 0) && (i != prms.Length - 1))
						return false;
					i++;
				}
				return true;
			}

		}

		/// <summary>
		/// Casts only the condition to bool; both branches are typed as object, so they are
		/// returned exactly as given, including null.
		/// </summary>
		private class IfImplementation : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[] {typeof(bool), typeof(object), typeof(object)});
				
				return (bool) (prms[0]) ? prms[1] : prms[2];
			}
		}

		/// <summary>
		/// Formats with the invariant culture, so format(3.14159, "0.00") gives "3.14" regardless
		/// of the user's locale.
		/// </summary>
		private class FormatFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[] {typeof(IFormattable), typeof(string)});
				
				return ((IFormattable)prms[0]).ToString((string)prms[1], CultureInfo.InvariantCulture);
			}
		}

		private class SinFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[] {typeof(double)});
				return Math.Sin((double)prms[0]);
			}
		}
		
		private class CosFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[] {typeof(double)});
				return Math.Cos((double) prms[0]);
			}
		}
		
		private class TanFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[] {typeof(double)});
				return Math.Tan((double) prms[0]);
			}
		}
		
		private class AtanFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[] {typeof(double)});
				return Math.Atan((double)prms[0]);
			}
		}
		
		/// <summary>
		/// Squares through Math.Pow, so sqr(3) returns 9.0 as a double.
		/// </summary>
		private class SqrFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[] {typeof(double)});
				return Math.Pow((double) prms[0], 2);
			}
		}
		
		private class SqrtFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[] {typeof(double)});
				return Math.Sqrt((double) prms[0]);
			}
		}
		
		/// <summary>
		/// Natural logarithm (base e), not base 10.
		/// </summary>
		private class LogFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[] {typeof(double)});
				return Math.Log((double) prms[0]);
			}
		}
		
		private class ExpFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[] {typeof(double)});
				return Math.Exp((double) prms[0]);
			}
		}
		
		/// <summary>
		/// Math.Sign returns an int (-1, 0 or 1), so the result is not a double like the other math
		/// functions.
		/// </summary>
		private class SignFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[] {typeof(double)});
				return Math.Sign((double) prms[0]);
			}
		}
		
		private class AbsFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[] {typeof(double)});
				return Math.Abs((double) prms[0]);
			}
		}
		
		/// <summary>
		/// Accepts one or two arguments; a third is rejected with its own error.
		/// </summary>
		private class RoundFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
    			if (prms.Length == 1)
				{
					// Requires the value to already be a double, so an int argument is rejected
					// rather than converted. Math.Round rounds halves to even, so round(2.5) gives
					// 2.
					if(prms[0].GetType() != typeof(double))
						throw ExpressionExceptionBuilder.FunctionHasInvalidTypeParameters(name);
					return Math.Round((double) prms[0]);
				}
				else if (prms.Length == 2)
				{
					if(prms[0].GetType() != typeof(double))
						throw ExpressionExceptionBuilder.FunctionHasInvalidTypeParameters(name);
					// The digit count is cast to int, so round(1.2345, 2) gives 1.23.
					return Math.Round((double) prms[0], (int) TypeUtilities.CastType(prms[1], typeof(int)));
				}
				else
					throw ExpressionExceptionBuilder.FunctionOneOrTwoParametersRequered(name);
			}
		}


		/// <summary>
		/// Attached to KeyValuePair by attribute, so TypeConverter-based conversion turns a pair
		/// into its numeric key when a double is requested, or into its display text when a string
		/// is requested. Other targets fall back to the base converter.
		/// </summary>
		private class KeyValuePairTypeConverter : TypeConverter
		{
			public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
			{
				if (destinationType == typeof(double) || destinationType == typeof(string))
					return true;
				return base.CanConvertTo (context, destinationType);
			}

			public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, 
				object value, Type destinationType)
			{
				object result = null;
				if (destinationType == typeof(double))
					result = (double)((KeyValuePair)value).Key;
				else if (destinationType == typeof(string))
					result = value.ToString();
				else
					result = base.ConvertTo(context, culture, value, destinationType);

				return result;
			}
		}
		
		/// <summary>
		/// Result type of getMonth and getDayOfWeek: ordering, equality and hashing use only the
		/// key, while ToString shows the name. Two pairs with the same key are therefore equal even
		/// if their names differ.
		/// </summary>
		[TypeConverter(typeof(KeyValuePairTypeConverter))]
		private class KeyValuePair : IComparable
		{
			private int key;
			/// <summary>
			/// Ключ пары<see>KeyValuePair</see>.
			/// </summary>
			public int Key {get {return key;}}

			private string value;
			/// <summary>
			/// Значение пары <see>KeyValuePair</see>.
			/// </summary>
			public string Value {get {return value;}}

			public KeyValuePair(int key, string value)
			{
				this.key = key;
				this.value = value;
			}

			#region IComparable Members

			public int CompareTo(object obj)
			{
				// Orders by the integer key through subtraction, so a negative result means this
				// pair sorts first.
				return key - ((KeyValuePair)obj).key;
			}
			
			#endregion

			public override string ToString()
			{
				return value;
			}
			/// <summary>
			/// Проверяет на совпадение ключей двух <see> KeyValuePair</see>
			/// </summary>
			public override bool Equals(object obj)
			{
				return obj is KeyValuePair && key == ((KeyValuePair)obj).key;
			}
			/// <summary>
			/// Получает хэш
			/// </summary>
			public override int GetHashCode()
			{
				return key;
			}
		}

		/// <summary>
		/// The key is the 1-based month, and the name comes from the current culture's zero-based
		/// MonthNames array, hence Month - 1 (March gives key 3 and MonthNames[2]).
		/// </summary>
		private class GetMonthFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[]{typeof(DateTime)});
				DateTime date = (DateTime)prms[0];
				return new KeyValuePair(date.Month, DateTimeFormatInfo.CurrentInfo.MonthNames[date.Month - 1]);
			}
		}

		/// <summary>
		/// Keys are shifted so that sorting follows the culture's week start. DayOfWeek runs Sunday
		/// = 0 to Saturday = 6. If FirstDayOfWeek is Monday (1), Sunday gets key 0 + 100 = 100 and
		/// sorts after Saturday's 6. The name still uses the unshifted index into DayNames.
		/// </summary>
		private class GetDayOfWeekFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[]{typeof(DateTime)});
				int first = (int)DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek;	
				DateTime date = ((DateTime)prms[0]);
				int day = (int)(date).DayOfWeek;
				int key = day < first ? day + 100 : day;
				return new KeyValuePair(key, DateTimeFormatInfo.CurrentInfo.DayNames[day]);
			}
		}

		/// <summary>
		/// Turns the month into a quarter from 1 to 4. For May, month = 4, 4 - 4 % 3 = 3, 3 / 3 =
		/// 1, plus 1 gives quarter 2.
		/// </summary>
		private class GetQuarterFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[]{typeof(DateTime)});
				DateTime date = (DateTime)prms[0];
				int month = date.Month - 1;
				return (month - month % 3) / 3 + 1;
			}
		}

        /// <summary>
        /// Adds a whole number of days, since the amount is cast to int. A result outside
        /// DateTime's range is rethrown as CalculateException, with the original exception kept as
        /// the inner exception. The other add functions below follow the same pattern for their own
        /// unit.
        /// </summary>
        private class AddDaysFunction : IFunction
        {
            public object Evaluate(string name, params object[] prms)
            {
                prms = CheckParameters(name, prms, new Type[] { typeof(DateTime), typeof(int) });
                try
                {
                    DateTime date = (DateTime)prms[0];
                    return date.AddDays((int)prms[1]);
                }
                catch(ArgumentOutOfRangeException e)
                {
                    throw new CalculateException(e.Message, e);
                }
            }
        }
        
        private class AddHoursFunction : IFunction
        {
            public object Evaluate(string name, params object[] prms)
            {
                prms = CheckParameters(name, prms, new Type[] { typeof(DateTime), typeof(int) });
                try
                {
                    DateTime date = (DateTime)prms[0];
                    return date.AddHours((int)prms[1]);
                }
                catch (ArgumentOutOfRangeException e)
                {
                    throw new CalculateException(e.Message, e);
                }

            }
        }
        private class AddMinutesFunction : IFunction
        {
            public object Evaluate(string name, params object[] prms)
            {
                prms = CheckParameters(name, prms, new Type[] { typeof(DateTime), typeof(int) });
                try
                {
                    DateTime date = (DateTime)prms[0];
                    return date.AddMinutes((int)prms[1]);
                }
                catch (ArgumentOutOfRangeException e)
                {
                    throw new CalculateException(e.Message, e);
                }
            }
        }
        /// <summary>
        /// AddMonths clamps the day to the target month's length, so 31 January plus one month
        /// gives the last day of February.
        /// </summary>
        private class AddMonthsFunction : IFunction
        {
            public object Evaluate(string name, params object[] prms)
            {
                prms = CheckParameters(name, prms, new Type[] { typeof(DateTime), typeof(int) });
                try
                {
                    DateTime date = (DateTime)prms[0];
                    return date.AddMonths((int)prms[1]);
                }
                catch (ArgumentOutOfRangeException e)
                {
                    throw new CalculateException(e.Message, e);
                }
            }
        }
        private class AddSecondsFunction : IFunction
        {
            public object Evaluate(string name, params object[] prms)
            {
                prms = CheckParameters(name, prms, new Type[] { typeof(DateTime), typeof(int) });
                try
                {
                    DateTime date = (DateTime)prms[0];
                    return date.AddSeconds((int)prms[1]);
                }
                catch (ArgumentOutOfRangeException e)
                {
                    throw new CalculateException(e.Message, e);
                }
            }
        }
        private class AddYearsFunction : IFunction
        {
            public object Evaluate(string name, params object[] prms)
            {
                prms = CheckParameters(name, prms, new Type[] { typeof(DateTime), typeof(int) });
                try
                {
                    DateTime date = (DateTime)prms[0];
                    return date.AddYears((int)prms[1]);
                }
                catch (ArgumentOutOfRangeException e)
                {
                    throw new CalculateException(e.Message, e);
                }
            }
        }

        /// <summary>
        /// Drops the time of day and keeps midnight of the same date.
        /// </summary>
        private class GetDateFunction : IFunction
        {
            public object Evaluate(string name, params object[] prms)
            {
                prms = CheckParameters(name, prms, new Type[] { typeof(DateTime) });
                DateTime date = (DateTime)prms[0];
                return date.Date;
            }
        }

        private class GetDayOfMonthFunction : IFunction
        {
            public object Evaluate(string name, params object[] prms)
            {
                prms = CheckParameters(name, prms, new Type[] { typeof(DateTime) });
                DateTime date = (DateTime)prms[0];
                return date.Day;
            }
        }
        
        private class GetDayOfYearFunction : IFunction
        {
            public object Evaluate(string name, params object[] prms)
            {
                prms = CheckParameters(name, prms, new Type[] { typeof(DateTime) });
                DateTime date = (DateTime)prms[0];
                return date.DayOfYear;
            }
        }
 
        private class GetYearFunction : IFunction
        {
            public object Evaluate(string name, params object[] prms)
            {
                prms = CheckParameters(name, prms, new Type[] { typeof(DateTime) });
                DateTime date = (DateTime)prms[0];
                return date.Year;
            }
        }

        private class GetHourFunction : IFunction
        {
            public object Evaluate(string name, params object[] prms)
            {
                prms = CheckParameters(name, prms, new Type[] { typeof(DateTime) });
                DateTime date = (DateTime)prms[0];
                return date.Hour;
            }
        }

        private class GetMinuteFunction : IFunction
        {
            public object Evaluate(string name, params object[] prms)
            {
                prms = CheckParameters(name, prms, new Type[] { typeof(DateTime) });
                DateTime date = (DateTime)prms[0];
                return date.Minute;
            }
        }

        private class GetSecondFunction : IFunction
        {
            public object Evaluate(string name, params object[] prms)
            {
                prms = CheckParameters(name, prms, new Type[] { typeof(DateTime) });
                DateTime date = (DateTime)prms[0];
                return date.Second;
            }
        }
        /// <summary>
        /// Uses the current culture's short date pattern, so the text depends on the machine's
        /// locale, unlike format, which uses the invariant culture.
        /// </summary>
        private class ToShortDateStringFunction : IFunction
        {
            public object Evaluate(string name, params object[] prms)
            {
                prms = CheckParameters(name, prms, new Type[] { typeof(DateTime) });
                return ((DateTime)prms[0]).ToShortDateString();
            }
        }
        private class ToShortTimeStringFunction : IFunction
        {
            public object Evaluate(string name, params object[] prms)
            {
                prms = CheckParameters(name, prms, new Type[] { typeof(DateTime) });
                return ((DateTime)prms[0]).ToShortTimeString();
            }
        }
        /// <summary>
        /// Takes min, max and value in that order, converts each to double, and builds the result
        /// with RangeValue.GetRange. No types are checked before the cast.
        /// </summary>
        private class RangeFunction : IFunction
        {
            public object Evaluate(string name, params object[] parameters)
            {
                if (parameters.Length != 3)
                    throw ExpressionExceptionBuilder.FunctionHasInvalidParameterCount(name, 3);
                double min = (double) TypeUtilities.CastType(parameters[0], typeof(double));
                double max = (double) TypeUtilities.CastType(parameters[1], typeof(double));
                double val = (double) TypeUtilities.CastType(parameters[2], typeof(double));
                return RangeValue.GetRange(min, max, val);
            }
        }

		/// <summary>
		/// Takes exactly two strings; numbers are converted to string first by CheckParameters.
		/// </summary>
		private class ConcatFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[]{typeof(string), typeof(string)});
				return (string)prms[0] + (string)prms[1];
			}
		}

		/// <summary>
		/// Finds the position of the second string in the first, or -1 if it is absent. An optional
		/// third argument sets the start index. A start beyond the string's length is rethrown as
		/// CalculateException. Any count other than 2 or 3 is reported as expecting 2.
		/// </summary>
		private class IndexOfFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				if (prms.Length == 3)
				{
					prms = CheckParameters(name, prms, new Type[]{typeof(string), typeof(string), typeof(int)});
					try
					{
						return ((string)prms[0]).IndexOf((string)prms[1], (int)prms[2]);
					}
					catch (ArgumentOutOfRangeException e)
					{
						throw new CalculateException(e.Message, e);
					}
				}
				else if (prms.Length == 2)
				{
					prms = CheckParameters(name, prms, new Type[]{typeof(string), typeof(string)});
					try
					{
						return ((string)prms[0]).IndexOf((string)prms[1]);
					}
					catch (ArgumentOutOfRangeException e)
					{
						throw new CalculateException(e.Message, e);
					}
				}
				else
					throw ExpressionExceptionBuilder.FunctionHasInvalidParameterCount(name, 2);
			}
		}

		/// <summary>
		/// Inserts the third argument at the given index; an index past the end raises the
		/// out-of-range error, which is wrapped.
		/// </summary>
		private class InsertFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[]{typeof(string), typeof(int), typeof(string)});
				try
				{
					return ((string)prms[0]).Insert((int)prms[1], (string)prms[2]);
				}
				catch (ArgumentOutOfRangeException e)
				{
					throw new CalculateException(e.Message, e);
				}
			}
		}

		private class LengthFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[]{typeof(string)});
				return ((string)prms[0]).Length;
			}
		}
		
		/// <summary>
		/// Only the first character of the third argument is used as padding, so padLeft("7", 3,
		/// "0") gives "007". A width no greater than the current length returns the text unchanged,
		/// and a negative width is wrapped as CalculateException.
		/// </summary>
		private class PadLeftFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[]{typeof(string), typeof(int), typeof(string)});
				try
				{
					return ((string)prms[0]).PadLeft((int)prms[1], ((string)prms[2])[0]);
				}
				catch (ArgumentException e)
				{
					throw new CalculateException(e.Message, e);
				}
			}
		}

		/// <summary>
		/// Same as padLeft but adds the padding on the right, so padRight("7", 3, "0") gives "700".
		/// </summary>
		private class PadRightFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[]{typeof(string), typeof(int), typeof(string)});
				try
				{
					return ((string)prms[0]).PadRight((int)prms[1], ((string)prms[2])[0]);
				}
				catch (ArgumentException e)
				{
					throw new CalculateException(e.Message, e);
				}
			}
		}

		/// <summary>
		/// The second and third arguments are start index and count, so remove("abcdef", 1, 2)
		/// gives "adef".
		/// </summary>
		private class RemoveFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[]{typeof(string), typeof(int), typeof(int)});
				try
				{
					return ((string)prms[0]).Remove((int)prms[1], (int)prms[2]);
				}
				catch (ArgumentOutOfRangeException e)
				{
					throw new CalculateException(e.Message, e);
				}
			}
		}

		/// <summary>
		/// Replaces every occurrence, not just the first. An empty search string makes
		/// String.Replace throw ArgumentException, which is rethrown as CalculateException.
		/// </summary>
		private class ReplaceFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[]{typeof(string), typeof(string), typeof(string)});
				try
				{
					return ((string)prms[0]).Replace((string)prms[1], (string)prms[2]);
				}
				catch (ArgumentException e)
				{
					throw new CalculateException(e.Message, e);
				}
			}
		}

		/// <summary>
		/// Takes a start index and a length, not an end index, so subString("abcdef", 1, 3) gives
		/// "bcd". A range past the end is wrapped as CalculateException.
		/// </summary>
		private class SubstringFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[]{typeof(string), typeof(int), typeof(int)});
				try
				{
					return ((string)prms[0]).Substring((int)prms[1], (int)prms[2]);
				}
				catch (ArgumentOutOfRangeException e)
				{
					throw new CalculateException(e.Message, e);
				}
			}
		}

		/// <summary>
		/// Uses the current culture's casing rules.
		/// </summary>
		private class ToLowerFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[]{typeof(string)});
				return ((string)prms[0]).ToLower();
			}
		}

		private class ToUpperFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[]{typeof(string)});
				return ((string)prms[0]).ToUpper();
			}
		}

		/// <summary>
		/// Removes leading and trailing white space; trimEnd and trimStart below remove it from one
		/// side only.
		/// </summary>
		private class TrimFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[]{typeof(string)});
				return ((string)prms[0]).Trim();
			}
		}
		private class TrimEndFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[]{typeof(string)});
				return ((string)prms[0]).TrimEnd();
			}
		}
		private class TrimStartFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[]{typeof(string)});
				return ((string)prms[0]).TrimStart();
			}
		}
		/// <summary>
		/// The first argument is the input text and the second the pattern, so regIsMatch("abc123",
		/// "[0-9]+") is true. The match can occur anywhere in the text unless the pattern anchors
		/// it.
		/// </summary>
		private class RegIsMatchFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[]{typeof(string), typeof(string)});
				return Regex.IsMatch((string) prms[0], (string) prms[1]);
			}
		}
		/// <summary>
		/// Arguments are input, pattern and replacement. The replacement may refer to groups, e.g.
		/// regReplace("a-b", "(\\w)-(\\w)", "$2-$1") gives "b-a".
		/// </summary>
		private class RegReplaceFunction : IFunction
		{
			public object Evaluate(string name, params object[] prms)
			{
				prms = CheckParameters(name, prms, new Type[]{typeof(string), typeof(string), typeof(string)});
				return Regex.Replace((string)prms[0], (string)prms[1], (string)prms[2]);
			}
		}

	}
}
