/*
 * Supplies a navigator with no data: Current and FirstRecord are null, the list is empty and
 * HasMoreItems is always false. Its only state is whether MoveNext has been called since the last
 * Reset, and that flag drives IsFirstRecord and RecordNumber.
 */
using System.Collections;

namespace GarteTo.Reporting.Data
{
    /// <summary>
    /// Фиктивный навигатор для обеспечения доступа к отчетным константам.
    /// </summary>
    internal class NullNavigator: DataNavigator
    {
        bool moved;

        /// <inheritdoc/>
        public NullNavigator()
        {
            Reset();
        }

        /// <inheritdoc/>
        public override object Current
        {
            get { return null; }
        }

        /// <inheritdoc/>
        public override object FirstRecord
        {
            get { return null; }
        }

        /// <inheritdoc/>
        public override void MoveNext()
        {
            moved = true;
        }

        /// <inheritdoc/>
        public override void Reset()
        {
            moved = false;
        }

        /// <inheritdoc/>
        public override bool HasMoreItems
        {
            get { return false; }
        }

        /// <inheritdoc/>
        public override int RecordNumber
        {
            get {
                // Adds one for a move and one for PropogateMode, so the result is 0, 1 or 2; for
                // example, after MoveNext with PropogateMode set it is 2.
                int result = 0;
                if (moved) result++;
                if (PropogateMode) result++;
                return result;
            }
        }

        /// <inheritdoc/>
        public override bool IsFirstRecord
        {
            get { return !moved; }
        }

        /// <inheritdoc/>
        public override IList GetList()
        {
            return new object[0];
        }
    }
}
