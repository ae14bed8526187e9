namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs
{
    /// <summary>
    /// Represents definition how assign property to object selection.
    /// </summary>
    internal class PropertyDefinition
    {
        /// <summary>
        /// PropertyName is empty only through the private constructor. The public constructors take
        /// any string, null included.
        /// </summary>
        private string _propertyName;
        /// <summary>
        /// The value may be null and is stored as given.
        /// </summary>
        private object _value;
        /// <summary>
        /// Parameters are opaque to this class and are only stored and returned.
        /// </summary>
        private object _parameters;
        private bool _compareValues;
        /// <summary>
        /// The delegate may be null. The constructors without a getNewValue argument leave it null.
        /// </summary>
        private GetNewValueDelegate _getNewValue;

        /// <summary>
        /// Gets or sets property name.
        /// </summary>
        public string PropertyName
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }

        /// <summary>
        /// Gtes or sets current value of property.
        /// </summary>
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Gets or sets parameters.
        /// </summary>
        public object Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }

        /// <summary>
        /// Gets or sets indicating that way to compare two values
        /// If it true object values compare using methon Equals of the value, otherwise ReferenceEquals.
        /// </summary>
        public bool CompareValues
        {
            get { return _compareValues; }
            set { _compareValues = value; }
        }

        /// <summary>
        /// Gets or sets delegate to do new value for object.
        /// </summary>
        public GetNewValueDelegate GetNewValue
        {
            get { return _getNewValue; }
            set { _getNewValue = value; }
        }

        /// <summary>
        /// Initializes a new instance of PropertyDefinition class.
        /// </summary>
        private PropertyDefinition()
            : this(string.Empty, null, null, null, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of PropertyDefinition class.
        /// Compare values by ReferenceEquals.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        /// <param name="value">Current value.</param>
        public PropertyDefinition(string propertyName, object value)
            : this(propertyName, value, null, null, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of PropertyDefinition class.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        /// <param name="value">Current value.</param>
        /// <param name="compareValues">Indicating what to do compare values by value or reference.</param>
        public PropertyDefinition(string propertyName, object value, bool compareValues)
            : this(propertyName, value, null, null, compareValues)
        {
        }

        /// <summary>
        /// Initializes a new instance of PropertyDefinition class.
        /// Compare values by ReferenceEquals.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Current value.</param>
        /// <param name="getNewValue">Delegate to calculate new value.</param>
        public PropertyDefinition(string propertyName, object value, GetNewValueDelegate getNewValue)
            : this(propertyName, value, getNewValue, null, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of PropertyDefinition class.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Current value.</param>
        /// <param name="getNewValue">Delegate to calculate new value.</param>
        /// <param name="compareValues">Indicating what to do compare values by value or reference.</param>
        public PropertyDefinition(string propertyName, object value, GetNewValueDelegate getNewValue, bool compareValues)
            : this(propertyName, value, getNewValue, null, compareValues)
        {
        }

        /// <summary>
        /// Initializes a new instance of PropertyDefinition class.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        /// <param name="value">Current value.</param>
        /// <param name="getNewValue">Delegate to calculate new value.</param>
        /// <param name="parameters">Parameters.</param>
        /// <param name="compareValues">Indicating what to do compare values by value or reference.</param>
        public PropertyDefinition(string propertyName, object value, GetNewValueDelegate getNewValue, object parameters, bool compareValues)
        {
            // Every public constructor chains here. The shorter ones pass null for getNewValue and
            // parameters, and false for compareValues.
            _propertyName = propertyName;
            _value = value;
            _getNewValue = getNewValue;
            _parameters = parameters;
            // compareValues is false in every constructor that omits it, and it can be changed
            // later through CompareValues.
            _compareValues = compareValues;
        }
    }
}
