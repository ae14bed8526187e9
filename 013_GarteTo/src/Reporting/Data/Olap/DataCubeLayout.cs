/*
 * Holds four field lists for a data cube (X dimensions, Y dimensions, facts and inactive fields)
 * as serializable properties. Update makes the layout point at the cube's own X, Y and fact lists,
 * and UpdateDataCube copies the layout's lists into the cube. After Update the lists are shared,
 * so a following UpdateDataCube finds the same references and skips the copy.
 */
using GarteTo.Framework.Serialization;
using System.ComponentModel;

namespace GarteTo.Reporting.Data.Olap
{
    [GarteTo.Framework.ExcludeDocumentation]
    /// <summary>
    /// Для внутреннего использования.
    /// </summary>
    public class DataCubeLayout
    {
        /// <summary>
        /// Each list starts empty, and its setter or Update replaces it with another list object
        /// instead of copying items.
        /// </summary>
        FieldsCollection xDimensions = new FieldsCollection();
        FieldsCollection yDimensions = new FieldsCollection();
        FieldsCollection facts = new FieldsCollection();
        FieldsCollection inactiveFields = new FieldsCollection();

        /// <inheritdoc/>
		[DefaultValue(null)]
        [XSerializable]
        public FieldsCollection XDimensions
        {
            get
            {
                return this.xDimensions;
            }
            set
            {
                this.xDimensions = value;
            }
        }

        /// <inheritdoc/>
		[DefaultValue(null)]
        [XSerializable]
        public FieldsCollection YDimensions
        {
            get
            {
                return this.yDimensions;
            }
            set
            {
                this.yDimensions = value;
            }
        }

        /// <inheritdoc/>
		[DefaultValue(null)]
        [XSerializable]
        public FieldsCollection Facts
        {
            get
            {
                return this.facts;
            }
            set
            {
                this.facts = value;
            }
        }

        /// <inheritdoc/>
		[DefaultValue(null)]
        [XSerializable]
        public FieldsCollection InactiveFields
        {
            get
            {
                return this.inactiveFields;
            }
            set
            {
                this.inactiveFields = value;
            }
        }

        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public void UpdateDataCube(DataCube dataCube)
        {
            // Each cube list that is not already the layout's own list is cleared before the add,
            // so afterwards it holds exactly the layout's fields in layout order. InactiveFields is
            // not passed to the cube.
            if (!object.ReferenceEquals(dataCube.Facts, this.Facts))
            {
                // AddRange appends, so without this Clear the cube would hold the old fields
                // followed by the new ones.
                dataCube.Facts.Clear();
                dataCube.Facts.AddRange(this.Facts);
            }
            if (!object.ReferenceEquals(dataCube.XDimensions, this.XDimensions))
            {
                dataCube.XDimensions.Clear();
                dataCube.XDimensions.AddRange(this.XDimensions);
            }
            if (!object.ReferenceEquals(dataCube.YDimensions, this.YDimensions))
            {
                dataCube.YDimensions.Clear();
                dataCube.YDimensions.AddRange(this.YDimensions);
            }
        }

        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public void Update(DataCube dataCube)
        {
            // Assigns the cube's collection objects themselves, so later changes made through
            // either side show in both; InactiveFields keeps its current list.
            this.XDimensions = dataCube.XDimensions;
            this.YDimensions = dataCube.YDimensions;
            this.Facts = dataCube.Facts;
        }

        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
