/*
 * Holds the look of one level layer: gradient colours, division count and stroke, 3D effect, caps
 * and start/end colours. LevelSeriesView keeps one instance for the active layer and one for the
 * inactive layer and passes both to every LevelElement it builds. None of the setters validate
 * input or raise change notifications. Only replacing a whole instance through the owning view's
 * AciveLayer or InaciveLayer setter notifies. Cloning through ICloneable builds a new instance
 * with the same property values and the same colour sections.
 */
namespace GarteTo.Charts
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using GarteTo.Framework.Localization;
    using GarteTo.Framework.Serialization;
    using GarteTo.Framework.Utilities;
    using GarteTo.Instrumentation.Model;
    using GarteTo.Instrumentation.Model.Design;
    using GarteTo.Framework.Drawing;
    using GarteTo.Instrumentation.Model.Drawing;

    public partial class LevelSeriesView : BarSeriesViewBase
    {
        /// <summary>
        /// Provides members for storage of properties of the active and inactive levels.
        /// </summary>
        /// <remarks>
        /// By default divisions are not used.
        /// </remarks>
        [TypeConverter(typeof(GenericTypeConverter))]
        public class LevelProperties : ICloneable
        {
            #region Fields
            /// <summary>
            /// The collection is created once and has no setter, so callers change its contents in
            /// place.
            /// </summary>
            private ColorSectionCollection colors = new ColorSectionCollection();
            /// <summary>
            /// The division stroke starts as Stroke.Empty, and the division count starts at zero,
            /// matching the remark that divisions are unused by default.
            /// </summary>
            private Stroke divisionsStroke = Stroke.Empty;
            /// <summary>
            /// Flat is the initial 3D effect for the layer.
            /// </summary>
            private Effect3D effect3D = Effect3D.Flat;
            private int divisions;
            private CapStyle endCap;
            /// <summary>
            /// Color.Empty marks an unset start or end colour.
            /// </summary>
            private Color endColor = Color.Empty;
            private CapStyle startCap;
            private Color startColor = Color.Empty;
            #endregion // Fields

            #region Properties
            /// <summary>
            /// The collection of colors used in the level gradient fill.
            /// </summary>
            [GarteTo.Framework.Serialization.XSerializable]
            [System.ComponentModel.Category("Appearance")]
            [GarteTo.Framework.Localization.LocalizableDescription("Instrumentation.Model.Description", "LevelBase.Colors", "The collection of colors used in the level gradient fill.")]
            public ColorSectionCollection Colors
            {
                get
                {
                    return this.colors;
                }
            }

            /// <summary>
            /// The divisions count for this element.
            /// </summary>
            [GarteTo.Framework.Localization.LocalizableDescription("Instrumentation.Model.Description", "LevelBase.Divisions", "The divisions count for this element.")]
            [GarteTo.Framework.Serialization.XSerializable]
            [System.ComponentModel.Category("Appearance")]
            public int Divisions
            {
                get
                {
                    return this.divisions;
                }

                // Any integer is accepted, including negative values, and no change event is
                // raised.
                set
                {
                    this.divisions = value;
                }
            }

            /// <summary>
            /// The Stroke for divisions separator painting.
            /// </summary>
            [GarteTo.Framework.Serialization.XSerializable]
            [System.ComponentModel.Category("Appearance")]
            [GarteTo.Framework.Localization.LocalizableDescription("Instrumentation.Model.Description", "LevelBase.DivisionsStroke", "The Stroke for divisions separator painting.")]
            public Stroke DivisionsStroke
            {
                get
                {
                    return this.divisionsStroke;
                }

                // The assigned stroke object is stored as given.
                set
                {
                    this.divisionsStroke = value;
                }
            }

            /// <summary>
            /// Indicates whether 3d effects are used.
            /// </summary>
            [GarteTo.Framework.Localization.LocalizableDescription("Instrumentation.Model.Description", "LinearLevel.Effect3D", "Indicates whether 3d effects are used.")]
            [GarteTo.Framework.Serialization.XSerializable]
            [System.ComponentModel.Category("Appearance")]
            public Effect3D Effect3D
            {
                get
                {
                    return this.effect3D;
                }

                // Changing this later does not notify the owning view, so a redraw must be
                // triggered elsewhere.
                set
                {
                    this.effect3D = value;
                }
            }

            /// <summary>
            /// Determines style of a cap in the end point.
            /// </summary>
            [System.ComponentModel.Category("Appearance")]
            [GarteTo.Framework.Localization.LocalizableDescription("Instrumentation.Model.Description", "LinearLevel.EndCap", "Determines style of a cap in the end point.")]
            [GarteTo.Framework.Serialization.XSerializable]
            public CapStyle EndCap
            {
                get
                {
                    return this.endCap;
                }

                // Cap styles default to the enum's zero value.
                set
                {
                    this.endCap = value;
                }
            }

            /// <summary>
            /// The end color for this element.
            /// </summary>
            [GarteTo.Framework.Serialization.XSerializable]
            [GarteTo.Framework.Localization.LocalizableDescription("Instrumentation.Model.Description", "LevelBase.EndColor", "The end color for this element.")]
            [System.ComponentModel.Category("Appearance")]
            public Color EndColor
            {
                get
                {
                    return this.endColor;
                }

                set
                {
                    this.endColor = value;
                }
            }

            /// <summary>
            /// Determines style of a cap in the start point.
            /// </summary>
            [GarteTo.Framework.Localization.LocalizableDescription("Instrumentation.Model.Description", "LinearLevel.StartCap", "Determines style of a cap in the start point.")]
            [GarteTo.Framework.Serialization.XSerializable]
            [System.ComponentModel.Category("Appearance")]
            public CapStyle StartCap
            {
                get
                {
                    return this.startCap;
                }

                set
                {
                    this.startCap = value;
                }
            }

            /// <summary>
            /// The start color for this element.
            /// </summary>
            [System.ComponentModel.Category("Appearance")]
            [GarteTo.Framework.Localization.LocalizableDescription("Instrumentation.Model.Description", "LevelBase.StartColor", "The start color for this element.")]
            [GarteTo.Framework.Serialization.XSerializable]
            public Color StartColor
            {
                get
                {
                    return this.startColor;
                }

                set
                {
                    this.startColor = value;
                }
            }
            #endregion // Properties

            #region ICloneable implementation

            /// <summary>
            /// The clone is implemented explicitly, so callers must cast to ICloneable, as
            /// LevelSeriesView.Clone does.
            /// </summary>
            object ICloneable.Clone()
            {
                LevelProperties properties = new LevelProperties();

                // Scalar settings are copied through the public properties.
                properties.Divisions = Divisions;
                properties.DivisionsStroke = DivisionsStroke;
                properties.Effect3D = Effect3D;
                properties.EndCap = EndCap;
                properties.EndColor = EndColor;
                properties.StartCap = StartCap;
                properties.StartColor = StartColor;

                // Colors has no setter, so the sections are added one by one to the new instance's
                // own collection.
                foreach (ColorSection colorSection in this.Colors)
                {
                    properties.Colors.Add(colorSection);
                }

                return properties;
            }

            #endregion
        }
    }
}
