/*
 * Pairs a series value property name with a source expression text and caches the parsed
 * Expression for it. Both names are stored trimmed, with null turned into an empty string. The
 * constructor goes through the setters, so this also holds for constructed instances.
 */
using System;
using System.ComponentModel;

using GarteTo.Framework;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Localization;

namespace GarteTo.Charts
{
    [System.Runtime.InteropServices.ComVisible(true)]public class SeriesBinding
    {
        private string propertyName = String.Empty;
        /// <summary>
        /// 	<para>Determines an expression that is used for calculation of values by the source data.</para>
        /// </summary>
        [LocalizableDescription("Charts.Description", "SeriesBindings.PropertyName", "'Determines an expression that is used for calculation of values by the source data.")]
        [Category("Data")]
        [XSerializable]
        [DefaultValue("")]
        public string PropertyName
        {
            get { return propertyName; }
            set
            {
                // The comparison happens before trimming, so assigning " a " over "a" still resets
                // the cache even though the stored text stays "a".
                if (propertyName != value)
                {
                    // Clearing the cached expression makes the next Expression read rebuild it
                    // from the new text.
                    propertyName = value != null ? value.Trim() : string.Empty;
                    expression = null;
                }
            }
        }

        private string seriesValueName = String.Empty;
        /// <summary>
        /// <para>Determines a property name of the series value.</para>
        /// </summary>
        [XSerializable]
        [Category("Data")]
        [DefaultValue("")]
        [LocalizableDescription("Charts.Description", "SeriesBindings.SeriesValueName", "Determines a property name of the series value.")]
        public string SeriesValueName
        {
            get { return seriesValueName; }
            set { seriesValueName = value != null ? value.Trim() : string.Empty; }
        }

        private Expression expression = null;
        ///<exclude/>
        [ExcludeDocumentation]
        public Expression Expression
        {
            get
            {
                // Built lazily on first read and reused until PropertyName changes.
                if (expression == null)
                    expression = new Expression(PropertyName);

                return expression;
            }
        }

        public SeriesBinding(string seriesValueName, string propertyName)
        {
            SeriesValueName = seriesValueName;
            PropertyName = propertyName;
        }

        public SeriesBinding() : this(String.Empty, String.Empty)
        {
        }

        public SeriesBinding Clone()
        {
            // The copy starts without a cached expression and builds its own on first use.
            return new SeriesBinding (SeriesValueName, PropertyName);
        }
    }
}
