using System;
using GarteTo.Framework;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.Data.Olap.Design;

namespace GarteTo.Reporting.Data.Olap
{
	/// <summary>
	/// Provides the factory functionality for different agregate functions.
	/// </summary>
    [System.ComponentModel.Editor(typeof(AggregateFunctionFactoryEditor), typeof(System.Drawing.Design.UITypeEditor))]
	public abstract class AggregateFunctionFactory
	{
		/// <summary>
		/// Creates a new function. 
		/// </summary>
		/// <returns>New instance of <see cref="IAggregateFunction"/>.</returns>
		public abstract IAggregateFunction CreateFuntion();

		/// <summary>
		/// It true, the agregate function will be caclulate in percent in query area. 
		/// </summary>
		public abstract bool CanGetPercent { get; }

		/// <summary>
		/// Gets sum function.
		/// </summary>
		public class Sum : AggregateFunctionFactory
		{
			public override bool CanGetPercent
			{
				get { return true; }
			}

			public override IAggregateFunction CreateFuntion()
			{
#if !SILVERLIGHT
                return new SumFunction();
#else
                return new SumFunction() as IAggregateFunction;
#endif
            }

			public override string GetName()
			{
				return Language.CurrentLanguage.GetString("Reporting.Data.Olap.Aggregation", "Sum", "Sum");
			}
		}

		private struct SumFunction : IAggregateFunction
		{
            bool isFill;
			double result;

			void IAggregateFunction.AddValue(double value)
			{
                isFill = true;
                result += value;
			}

			double IAggregateFunction.GetResult()
			{
                if (!isFill)
                    throw GetAggregateError();
				return result;
			}

            bool IAggregateFunction.ValidResult { get { return isFill; } }
		}

		/// <summary>
		/// Gets count function.
		/// </summary>
		public class Count : AggregateFunctionFactory
		{
			public override bool CanGetPercent
			{
				get { return true; }
			}

			public override IAggregateFunction CreateFuntion()
			{
#if !SILVERLIGHT
                return new CountFunction();
#else
                return new CountFunction() as IAggregateFunction;
#endif
            }

			public override string GetName()
			{
				return Language.CurrentLanguage.GetString("Reporting.Data.Olap.Aggregation", "Count", "Count");
			}
		}

		private struct CountFunction : IAggregateFunction
		{
			double result;

			void IAggregateFunction.AddValue(double value)
			{
				result++;
			}

			double IAggregateFunction.GetResult()
			{
				return result;
			}

			bool IAggregateFunction.ValidResult { get { return true; } }
		}

		/// <summary>
		/// Gets minimum value function.
		/// </summary>
		public class Min : AggregateFunctionFactory
		{
			public override bool CanGetPercent
			{
				get { return false; }
			}

			public override IAggregateFunction CreateFuntion()
			{
#if !SILVERLIGHT
                return new MinFunction();
#else
                return new MinFunction() as IAggregateFunction;
#endif
            }

			public override string GetName()
			{
				return Language.CurrentLanguage.GetString("Reporting.Data.Olap.Aggregation", "Min", "Min");
			}
		}

		private struct MinFunction : IAggregateFunction
		{
            bool isFill;
			double result;

			void IAggregateFunction.AddValue(double value)
			{
                if (!isFill)
                { 
                    result = value;
                    isFill = true;
                }
				else if (value < result)
					result = value;
			}

			double IAggregateFunction.GetResult()
			{
				if (!isFill)
					throw GetAggregateError();
				return result;
			}

            bool IAggregateFunction.ValidResult { get { return isFill; } }
        }

		/// <summary>
		/// Gets maximum value function.
		/// </summary>
		public class Max : AggregateFunctionFactory
		{
			public override bool CanGetPercent
			{
				get { return false; }
			}

			public override IAggregateFunction CreateFuntion()
			{
#if !SILVERLIGHT
                return new MaxFunction();
#else
                return new MaxFunction() as IAggregateFunction;
#endif
            }

			public override string GetName()
			{
				return Language.CurrentLanguage.GetString("Reporting.Data.Olap.Aggregation", "Max", "Max");
			}
		}

		private struct MaxFunction : IAggregateFunction
		{
            bool isFill;
			double result;

			void IAggregateFunction.AddValue(double value)
			{
                if (!isFill)
                {
                    result = value;
                    isFill = true;
                }
				else if (value > result)
					result = value;
			}

			double IAggregateFunction.GetResult()
			{
                if (!isFill)
					throw GetAggregateError();
				return result;
			}

            bool IAggregateFunction.ValidResult { get { return isFill; } }
		}

		/// <summary>
		/// Gets averate value function.
		/// </summary>
		public class Avg : AggregateFunctionFactory
		{
			public override bool CanGetPercent
			{
				get { return false; }
			}

			public override IAggregateFunction CreateFuntion()
			{
#if !SILVERLIGHT
                return new AvgFunction();
#else
                return new AvgFunction() as IAggregateFunction;
#endif
            }

			public override string GetName()
			{
				return Language.CurrentLanguage.GetString("Reporting.Data.Olap.Aggregation", "Avg", "Avg");
			}
		}

		private struct AvgFunction : IAggregateFunction
		{
			double sum;
			int count;

			void IAggregateFunction.AddValue(double value)
			{
				sum += value;
				count++;
			}

			double IAggregateFunction.GetResult()
			{
				if (count == 0)
					throw GetAggregateError();
				return sum/count;
			}

			bool IAggregateFunction.ValidResult { get { return count != 0; } }
        }

		/// <summary>
		/// Gets the standard deviation function.
		/// </summary>
		public class StandardDeviation : AggregateFunctionFactory
		{
			public override bool CanGetPercent
			{
				get { return true; }
			}

			public override IAggregateFunction CreateFuntion()
			{
#if !SILVERLIGHT
                return new StandardDeviationFunction();
#else
                return new StandardDeviationFunction() as IAggregateFunction;
#endif
            }

			public override string GetName()
			{
				return Language.CurrentLanguage.GetString("Reporting.Data.Olap.Aggregation", "StandardDeviation", "Standard Deviation");
			}
		}

		private struct StandardDeviationFunction : IAggregateFunction
		{
			int n;
			double sum;
			double sumSqr;

			void IAggregateFunction.AddValue(double value)
			{
				n++;
				sum += value;
				sumSqr += value*value;
			}

			double IAggregateFunction.GetResult()
			{
				if (n == 0)
					throw GetAggregateError();
				double mean = sum/n;
				return Math.Sqrt((sumSqr - 2*mean*sum + mean*mean*n)/n);
			}

			bool IAggregateFunction.ValidResult { get { return n != 0; } }
        }

		/// <summary>
		/// Gets standard deviation estimation function.
		/// </summary>
		public class EstimateOfStandardDeviation : AggregateFunctionFactory
		{
			public override bool CanGetPercent
			{
				get { return true; }
			}

			public override IAggregateFunction CreateFuntion()
			{
#if !SILVERLIGHT
                return new EstimateOfStandardDeviationFunction();
#else
                return new EstimateOfStandardDeviationFunction() as IAggregateFunction;
#endif
            }

			public override string GetName()
			{
				return Language.CurrentLanguage.GetString("Reporting.Data.Olap.Aggregation", "EstimateOfStandardDeviation", "Estimate of Standard Deviation");
			}
		}

		private struct EstimateOfStandardDeviationFunction : IAggregateFunction
		{
			int n;
			double sum;
			double sumSqr;

			void IAggregateFunction.AddValue(double value)
			{
				n++;
				sum += value;
				sumSqr += value*value;
			}

			double IAggregateFunction.GetResult()
			{
				if (n < 2)
					throw GetAggregateError();
				double mean = sum/n;
				return Math.Sqrt((sumSqr - 2*mean*sum + mean*mean*n)/(n - 1));
			}

			bool IAggregateFunction.ValidResult { get { return n > 1; } }
        }

		/// <summary>
		/// Gets variance value function.
		/// </summary>
		public class Variance : AggregateFunctionFactory
		{
			public override bool CanGetPercent
			{
				get { return true; }
			}

			public override IAggregateFunction CreateFuntion()
			{
#if !SILVERLIGHT
                return new VarianceFunction();
#else
                return new VarianceFunction() as IAggregateFunction;
#endif
            }

			public override string GetName()
			{
                return Language.CurrentLanguage.GetString("Reporting.Data.Olap.Aggregation", "Variance", "Variance");
			}
		}

		private struct VarianceFunction : IAggregateFunction
		{
			int n;
			double sum;
			double sumSqr;

			void IAggregateFunction.AddValue(double value)
			{
				n++;
				sum += value;
				sumSqr += value*value;
			}

			double IAggregateFunction.GetResult()
			{
				if (n == 0)
					throw GetAggregateError();
				double mean = sum/n;
				double result = (sumSqr - 2*mean*sum + mean*mean*n)/n;
				return result;
			}

			bool IAggregateFunction.ValidResult { get { return n != 0; } }
        }

		/// <summary>
		/// Gets variance estimation function.
		/// </summary>
		public class EstimateOfVariance : AggregateFunctionFactory
		{
			public override bool CanGetPercent
			{
				get { return true; }
			}

			public override IAggregateFunction CreateFuntion()
			{
#if !SILVERLIGHT
                return new EstimateOfVarianceFunction();
#else
                return new EstimateOfVarianceFunction() as IAggregateFunction;
#endif
            }

			public override string GetName()
			{
				return Language.CurrentLanguage.GetString("Reporting.Data.Olap.Aggregation", "EstimateOfVariance", "Estimate of variance");
			}
		}

		private struct EstimateOfVarianceFunction : IAggregateFunction
		{
			int n;
			double sum;
			double sumSqr;

			void IAggregateFunction.AddValue(double value)
			{
				n++;
				sum += value;
				sumSqr += value*value;
			}

			double IAggregateFunction.GetResult()
			{
				if (n < 2)
					throw GetAggregateError();
				double mean = sum/n;
				double result = (sumSqr - 2*mean*sum + mean*mean*n)/(n - 1);
				return result;
			}

			bool IAggregateFunction.ValidResult { get { return n > 1; } }
        }

		/// <summary>
		/// Gets median value function.
		/// </summary>
		public class Median : AggregateFunctionFactory
		{
			public override bool CanGetPercent
			{
				get { return false; }
			}

			public override IAggregateFunction CreateFuntion()
			{
#if !SILVERLIGHT
                return new MedianFunction();
#else
                return new MedianFunction() as IAggregateFunction;
#endif
            }

			public override string GetName()
			{
				return Language.CurrentLanguage.GetString("Reporting.Data.Olap.Aggregation", "Median", "Median");
			}
		}

		private struct MedianFunction : IAggregateFunction
		{
			double[] list;
			bool isSorted;
			int index;

			void IAggregateFunction.AddValue(double value)
			{
				if (list == null)
					list = new double[4];
				if (index == list.Length)
				{
					var oldList = list;
					list = new double[list.Length*2];
					for (int i = 0; i < oldList.Length; i++)
						list[i] = oldList[i];
				}
				list[index++] = value;
				isSorted = false;
			}

            bool IAggregateFunction.ValidResult { get { return list != null; } }

            double IAggregateFunction.GetResult()
			{
				if (list == null)
					throw GetAggregateError();
				if (!isSorted)
					Array.Sort(list, 0, index);
				if (index%2 == 0)
					return (list[index/2 - 1] + list[index/2])/2;
				else
					return list[index/2];
			}
		}

		/// <summary>
		/// Gets skewness value function.
		/// </summary>
		public class Skewness : AggregateFunctionFactory
		{
			public override bool CanGetPercent
			{
				get { return true; }
			}

			public override IAggregateFunction CreateFuntion()
			{
#if !SILVERLIGHT
                return new SkewnessFunction();
#else
                return new SkewnessFunction() as IAggregateFunction;
#endif
            }

			public override string GetName()
			{
				return Language.CurrentLanguage.GetString("Reporting.Data.Olap.Aggregation", "Skewness", "Skewness");
			}
		}

		private struct SkewnessFunction : IAggregateFunction
		{
			int n;
			double sum;
			double sumSqr;
			double sumThird;

			void IAggregateFunction.AddValue(double value)
			{
				n++;
				sum += value;
				sumSqr += value*value;
				sumThird += value*value*value;
			}

			double IAggregateFunction.GetResult()
			{
				if (!((IAggregateFunction) this).ValidResult)
					throw GetAggregateError();
				double mean = sum/n;
                double denominator = GetDenominator();
				double numerator = sumThird + 3*sum*mean*mean - 3*sumSqr*mean - mean*mean*mean*n;
				double result = numerator*Math.Sqrt(n)/(denominator*Math.Sqrt(denominator));
				return result;
			}

            private double GetDenominator()
            {
                double mean = sum / n;
                return (sumSqr - 2 * mean * sum + n * mean * mean);
            }

            bool IAggregateFunction.ValidResult { get { return n > 1 && Math.Abs(GetDenominator()) > 0.0000001; } }
        }

		/// <summary>
		/// Gets kurtosis value function.
		/// </summary>
		public class Kurtosis : AggregateFunctionFactory
		{
			public override bool CanGetPercent
			{
				get { return true; }
			}

			public override IAggregateFunction CreateFuntion()
			{
#if !SILVERLIGHT
                return new KurtosisFunction();
#else
                return new KurtosisFunction() as IAggregateFunction;
#endif
            }

			public override string GetName()
			{
				return Language.CurrentLanguage.GetString("Reporting.Data.Olap.Aggregation", "Kurtosis", "Kurtosis");
			}
		}

		private struct KurtosisFunction : IAggregateFunction
		{
			int n;
			double sum;
			double sumSqr;
			double sumThird;
			double sumFourth;

			void IAggregateFunction.AddValue(double value)
			{
				n++;
				sum += value;
				sumSqr += value*value;
				sumThird += value*value*value;
				sumFourth += value*value*value*value;
			}

			double IAggregateFunction.GetResult()
			{
				if (!((IAggregateFunction) this).ValidResult)
					throw GetAggregateError();
				double mean = sum/n;
				double denominator = GetDenominator();
				double numerator = sumFourth - 4*sumThird*mean + 6*sumSqr*mean*mean - 4*sum*mean*mean*mean + mean*mean*mean*mean*n;
				double result = numerator/(denominator*denominator)*n - 3;
				return result;
			}

			private double GetDenominator()
			{
				double mean = sum/n;
				return (sumSqr - 2*mean*sum + n*mean*mean);
			}

            bool IAggregateFunction.ValidResult { get { return n > 1 && Math.Abs(GetDenominator()) > 0.0000001; } }
        }

		/// <summary>
		/// Gets the name of the aggregate function.
		/// </summary>
		/// <returns>The name of the aggregate function.</returns>
		public abstract string GetName();

        [ExcludeDocumentation]
        protected AggregateFunctionFactory()
        {
        }

		/// <summary>
		/// Returns a name of the aggregate function.
		/// </summary>
		/// <returns>The name of the aggregate function.</returns>
        public override string ToString()
		{
			return GetName();
		}

		/// <summary>
		/// Returns true if some abjects is compare whith this object.
		/// </summary>
		/// <param name="obj">Any object.</param>
		/// <returns>True if the objects is compare whith this object.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			return GetType() == obj.GetType();
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns> A 32-bit signed integer hash code.</returns>
		public override int GetHashCode()
		{
			return GetType().GetHashCode();
		}

		static Exception GetAggregateError()
		{
			return ReportingExceptionBuilder.IncorrectDataForAggregate();
		}
	}
}
