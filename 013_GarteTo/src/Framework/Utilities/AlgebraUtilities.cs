/*
 * Provides numeric helpers: a Gaussian-elimination solver for square linear systems, a real-root
 * quadratic solver and a clamp of negative values to zero. The linear solver works on copies and
 * swaps columns when a diagonal pivot is zero. It records those swaps in xIndex so the roots can
 * be returned in the caller's order.
 */
using System;

namespace GarteTo.Framework.Utilities
{
	/// <summary>
	/// Represents some algebra utilities.
	/// </summary>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public sealed class AlgebraUtilities
	{
		private static void ExchangeColumns(double[][] A, double[] B, int index1, int index2)
		{
			double temp = 0;
			// Swapping columns renames unknowns rather than equations, so B is untouched; its
			// length serves only as the row count.
			for (int i = 0; i < B.Length; i++)
			{
				temp = A[i][index2];
				A[i][index2] = A[i][index1];
				A[i][index1] = temp;
			}
		}

		/// <summary>
		/// <para>
		/// Solves a linear system of equations.
		/// The method uses a Gauss eliminating.
		/// </para>
		/// </summary>
		/// <param name="A">Matrix of the equation's coefficients.</param>
		/// <param name="B">The equation's coefficients.</param>
		/// <returns>The system's roots or <see langword="null"/> if the system can not be solved.</returns>
		public static double[] SolveLinearSystemEquations(double[][] A, double[] B)
		{
			if (A == null)
				throw ExceptionBuilder.ArgumentNull("A");
			if (B == null)
				throw ExceptionBuilder.ArgumentNull("B");

			int length = B.Length;
			if (A.Length != B.Length)
				throw ExceptionBuilder.ArrayHasInvalidLength("A", "B.Length");

			for (int i = 0; i < length; i++)
			{
				if (A[i] == null)
					throw ExceptionBuilder.ArgumentNull(String.Format("A[{0}]", i));
				if (A[i].Length != length)
					throw ExceptionBuilder.ArrayHasInvalidLength(String.Format("A[{0}]", i), "B.Length");
			}
			// Working on copies keeps the caller's A and B unchanged.
			double[][] A2 = new double[length][];
			double[] B2 = new double[length], x = new double[length],
				xSorted = new double[length];
			int[] xIndex = new int[length];

			for (int i = 0; i < length; i++)
			{
				B2[i] = B[i];
				A2[i] = new double[length];
				for (int j = 0; j < length; j++)
					A2[i][j] = A[i][j];
			}
			
			for (int i = 0; i < length; i++)
				xIndex[i] = i;

			for (int k=0; k<length; k++)
			{
				// Only an exactly zero pivot triggers a search along row k for the largest entry
				// to its right, and if none is nonzero the system is reported unsolvable. For A =
				// [[0,1],[1,0]] and B = [2,3], columns 0 and 1 swap and xIndex becomes [1,0]. Back
				// substitution then gives x = [2,3], and the reorder returns [3,2].
				if (A2[k][k] == 0)
				{
					int index = k;
					for (int i = k+1; i < length; i++)
						if (Math.Abs(A2[k][i]) > Math.Abs(A2[k][index]))
							index = i;

					if (index == k)
						return null;

					ExchangeColumns(A2,B2,k,index);
					
					int oldValue = xIndex[k];
					xIndex[k] = xIndex[index];
					xIndex[index] = oldValue;
				}

				for (int i = k+1; i < length; i++)
				{
					if (A2[k][k] == 0)
						return null;
					double t = A2[i][k] / A2[k][k];
					for (int j = 0; j < length; j++)
						A2[i][j] -= A2[k][j] * t;
					B2[i] -= B2[k] * t;
				}
			}

			// Back substitution runs from the last row up, subtracting each root just found from
			// the rows above it.
			for (int i = length-1; i >= 0; i--)
			{
				x[i] = B2[i] / A2[i][i];
				for (int j = i-1; j >= 0; j--)
					B2[j] -= A2[j][i] * x[i];
			}
				      
			// x[i] belongs to the original unknown xIndex[i], which undoes the column swaps.
			for (int i = 0; i < length; i++)
				xSorted[xIndex[i]] = x[i];

			return xSorted;

		}

		/// <summary>
		/// <para>
		/// Solves a quadratic equation.
		/// </para>
		/// </summary>
		/// <param name="coefficients">The array of coefficients of the equation.</param>
		/// <returns>The roots of the equation or <see langword="null"/> if there are no the real roots.</returns>
		public static double[] SolveQuadraticEquation(double[] coefficients)
		{
			if (coefficients == null)
				throw ExceptionBuilder.ArgumentNull("coefficients");
			if (coefficients.Length != 3)
				throw ExceptionBuilder.ArrayHasInvalidLength("coefficients", 3);

			double
				a = coefficients[0],
				b = coefficients[1],
				c = coefficients[2],
				disc = b*b - 4*a*c;
			if (disc < 0)
				return null;

			// The coefficients are a, b, c of a·x² + b·x + c. Roots come smaller first when a > 0,
			// and a zero discriminant returns the same root twice. For [1, -3, 2], disc = 1 gives
			// [1, 2].
			return new double[] {(-b - Math.Sqrt(disc))/(2*a),
								(-b + Math.Sqrt(disc))/(2*a)};
		}

		public static double StepMod(double x)
		{
			// Zero and negative inputs give 0: -2.5 gives 0, while 3 gives 3.
			return x > 0 ? x : 0;
		}
	}
}
