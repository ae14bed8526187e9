/*
 * Represents a closed numeric range [Min, Max] that may also be empty, and widens it to cover
 * added values or other ranges. The Union methods change the instance in place, while the GetUnion
 * methods leave it unchanged and return a new range. Because Bounds is a struct, an in-place
 * change affects only the variable it is called on. An empty range reports Length 0 and takes on
 * the first value or non-empty range it is united with.
 */
using System;

namespace GarteTo.Charts
{
    [System.Runtime.InteropServices.ComVisible(true)]public struct Bounds
    {
        private double min;
        private double max;

        /// <summary>
        /// This flag matters because default(Bounds) has isEmpty false, so a default value is the
        /// range [0, 0], not Empty; only the Empty property sets the flag.
        /// </summary>
        private bool isEmpty;

        public double Min
        {
            get { return min; }
        }

        public double Max
        {
            get { return max; }
        }

        public bool IsEmpty
        {
            get { return isEmpty; }
        }

        public static Bounds Empty
        {
            get { return new Bounds { isEmpty = true }; }
        }

        public double Length
        {
            get { return IsEmpty ? 0 : Max - Min; }
        }

        public Bounds(double value)
        {
            max = min = value;
            isEmpty = false;
        }

        /// <summary>
        /// The arguments may come in either order: Bounds(5, 2) gives Min 2, Max 5 and Length 3.
        /// </summary>
        public Bounds(double min, double max)
        {
            this.min = Math.Min(min, max);
            this.max = Math.Max(min, max);

            isEmpty = false;
        }

        public void Union(double value)
        {
            if (isEmpty)
            {
                max = min = value;
                isEmpty = false;
            }
            else
            {
                min = Math.Min(value, min);
                max = Math.Max(value, max);
            }
        }

        public Bounds GetUnion(double val)
        {
            if (isEmpty)
                return new Bounds(val, val);

            return new Bounds(Math.Min(min, val), Math.Max(Max, val));
        }

        /// <summary>
        /// Returns a copy of the updated value so the result can be assigned or chained; uniting
        /// with an empty range leaves this one as it was.
        /// </summary>
        public Bounds Union(Bounds bounds)
        {
            if (isEmpty)
            {
                if (!bounds.isEmpty)
                    this = bounds;
            }
            else
                if (!bounds.isEmpty)
                {
                    min = Math.Min(Min, bounds.Min);
                    max = Math.Max(Max, bounds.Max);
                }

            return this;
        }

        public Bounds GetUnion(Bounds bounds)
        {
            if (isEmpty)
                return bounds.IsEmpty ? Empty : bounds;

            if (bounds.isEmpty)
                return this;

            return new Bounds(Math.Min(min, bounds.min), Math.Max(max, bounds.max));
        }

        public override string ToString()
        {
            return IsEmpty ? "Empty" : Min + ";" + Max;
        }
    }
}
