/*
 * Fits a natural cubic spline through points with strictly increasing X, evaluates it and reports
 * the lowest and highest Y the curve reaches. The constructor copies X and Y into arrays and calls
 * Interpolate to solve for the second derivative at each knot (y2). It then calls InitExtremes,
 * which uses GetExtremePosition and the derivative helpers to find turning points inside
 * intervals. If any X is equal to or below its predecessor, neither step runs: y2 stays null,
 * CanGetValue is false everywhere, and MinValue and MaxValue keep their starting values.
 */
using System;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Utilities;

namespace GarteTo.Charts
{
	[GarteTo.Framework.ExcludeDocumentation] // Exclude from documentation.
	[System.Runtime.InteropServices.ComVisible(true)]
	public class CubicSplineInterpolation
	{
		public double MaxValue
		{
			get { return maxValue; }
		}

		public double MinValue
		{
			get { return minValue; }
		}

		private double minValue = double.MaxValue;
		private double maxValue = double.MinValue;

		public CubicSplineInterpolation(Vector [] input)
		{
			if (input == null)
			{
				throw GarteTo.Framework.ExceptionBuilder.ArgumentNull("input");
			}

			if (input.Length < 3)
			{
				throw GarteTo.Framework.ExceptionBuilder.ArrayHasInvalidLength("input", 3);
			}

			int points = input.Length;
			x = new double[points];
			y = new double[points];

			x[0] = input[0].X;
			y[0] = input[0].Y;

			bool correctInput = true;
			for(int i = 1; i < input.Length; i++)
			{
				if(input[i].X == input[i - 1].X)
				{
					correctInput = false;
				}

				if(input[i].X < input[i - 1].X)
				{
					correctInput = false;
				}

				x[i] = input[i].X;
				y[i] = input[i].Y;
			}
			
			if(correctInput)
			{
				Interpolate();
				InitExtremes();
			}
		}

		/// <summary>
		/// Second derivative of the spline at each knot; null when the input failed the ordering
		/// check.
		/// </summary>
		private double[] y2;

		private double[] x;
		private double[] y;
		
		public bool CanGetValue(double arg)
		{
			return y2 != null && arg <= x[x.Length - 1] && arg >= x[0];
		}

		public double GetValue(double arg)
		{
			if (!CanGetValue(arg))
			{
				throw GarteTo.Framework.ExceptionBuilder.ArgumentOutOfSpecificRange("arg", "x[0]", "x[x.Length - 1]");
			}

			// Binary search for the interval with x[klo] <= arg <= x[khi]; with x = {0,1,2,3} and
			// arg 1.5 the range narrows from 0–3 to 1–3 to 1–2, giving t = 0.5.
			int klo = 0;
			int khi = x.Length - 1;
			while (khi - klo > 1)
			{
				int k = (khi +klo) >> 1;
				if (x[k] > arg)
				{
					khi = k;
				}
				else
				{
					klo = k;
				}
			}
			double t = (arg - x[klo])/(x[khi] - x[klo]);
			return GetValue(klo, khi, t);
		}

		private double GetValue(int klo, int khi, double b)
		{
			// b is the fraction of the way from x[klo] to x[khi] and a is its complement; the
			// second-derivative correction vanishes when b is 0 or 1, so the curve passes through
			// both knots.
			double a = 1 - b;
			double x_i1_xi = x[khi] - x[klo];

			double result = a * y[klo] + b * y[khi] +
				((a * a * a - a) * y2[klo] + (b * b * b - b) * y2[khi]) * (x_i1_xi * x_i1_xi) / 6;
			return result;
		}

		private double GetDerivativeAtIntervalStart(int index)
		{
			return GetDerivativeAtInterval(index, 0);
		}

		private double GetDerivativeAtIntervalEnd(int index)
		{
			return GetDerivativeAtInterval(index, 1);
		}

		private double GetDerivativeAtInterval(int index, double b)
		{
			// Slope with respect to x at fraction b of interval index; index + 1 is read, so
			// callers pass interval indices 0 to n-2.
			double a = 1 - b;
			if (index > x.Length - 1 || index < 0)
			{
				throw new ArgumentOutOfRangeException("Index must be non-negative and not greater than interval count (points-1)");
			}
			double h = x[index + 1] - x[index];
			double result = (y[index + 1] - y[index])/h - (3*a*a - 1)*h*y2[index]/6 + (3*b*b - 1)*h*y2[index + 1]/6;
			return result;
		}
		
		private void Interpolate()
		{
			// Forward sweep of a tridiagonal solve, storing factors in y2 and reduced right-hand
			// sides in u, then back substitution. Because y2[0], u[0], qn and un are zero, the
			// second derivative is zero at both end knots.
			int n = x.Length;
			y2 = new double[n];
			double [] u = new double [n - 1];

			u[0] = 0.0;

			for (int i = 2; i <= n - 1; i++)
			{
       			double sigma = (x[i - 1] - x[i-2])/(x[i] - x[i - 2]);
       			double p = sigma * y2[i - 2] + 2.0 ;
        		y2[i - 1] = (sigma - 1.0) / p ;

       			u[i - 1] = (y[i ] - y[i - 1]) / (x[i] - x[i - 1]) -
					(y[i - 1] -y[i - 2])/(x[i - 1] - x[i - 2]);
       			u[i - 1] = (6.0 * u[i - 1] / (x[i] - x[i - 2]) - sigma * u[i - 2]) / p;
   			}
   			double qn, un;
   			un = qn =0.0;
   			y2[n - 1] = (un - qn * u[n - 2]) / (qn * y2[n - 2] + 1.0);
			for (int k = n - 1; k >= 1; k--)
			{
				y2[k - 1] = y2[k - 1] * y2[k] + u[k - 1] ;
			}		
		}

		private void InitExtremes()
		{
			minValue = y[0];
			maxValue = y[0];
			// Each interval contributes its interior turning value, if any, and its right-hand
			// knot; y[0] seeds both extremes to cover the first knot.
			for(int i = 0; i < x.Length - 1; i++)
			{
				double position = GetExtremePosition(i);
				if(!double.IsNaN(position))
				{
					double extreme = GetValue(i, i + 1, position);
					minValue = Math.Min(minValue, extreme);
					maxValue = Math.Max(maxValue, extreme);
				}
				
				minValue = Math.Min(minValue, y[i + 1]);
				maxValue = Math.Max(maxValue, y[i + 1]);
			}
		}

		private double GetExtremePosition(int i)
		{
			// If the slope has the same sign at both ends, no turning point is assumed inside the
			// interval and no equation is solved.
			if(GetDerivativeAtIntervalStart(i)*GetDerivativeAtIntervalEnd(i) > 0)
			{
				return double.NaN;
			}

			double intervalLength = x[i + 1] - x[i];
			// The three values are the b², b and constant coefficients of the
			// GetDerivativeAtInterval slope once a = 1 - b is expanded; a root between 0 and 1
			// marks a turning point within the interval.
			double[] position = AlgebraUtilities.SolveQuadraticEquation(
				new double[]
					{
						y2[i + 1]*intervalLength/2 - y2[i]*intervalLength/2,
						y2[i]*intervalLength,
						(y[i + 1] - y[i])/intervalLength - y2[i + 1]*intervalLength/6 - y2[i]*intervalLength/3
					});
			if(position == null)
			{
				throw new InvalidOperationException("No solution for extreme position quadratic equation");
			}
			else if(position[0] >=0 && position[0] <= 1)
			{
				return position[0];
			}
			else if(position[1] >=0 && position[1] <= 1)
			{
				return position[1];
			}
			else
			{
				return double.NaN;
			}
		}
	}
}
