using System;
using System.ComponentModel;
using System.Drawing.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.DOM.Design;

namespace GarteTo.Reporting.DOM
{

	/// <summary>
	/// Данные для выведения группы в агрегате.
	/// </summary>
	public class AggregateGroup : ICloneable
	{
		/// <summary>
		/// Задает и возвращает выражение, по которому производится группировка.
		/// </summary>
		[DefaultValue("")]
        [XSerializable]
        [Editor(typeof(ScriptEditor), typeof(UITypeEditor))]
        [LocalizableDescription("Reporting.Descriptions", "AggregateGroup.Expression", "Determines the group expression.")]
		public string Expression
		{
			get { return expression; }
			set { expression = value; }
		}
		/// <summary>
		/// Возвращает текущее значение группы.
		/// </summary>
		[Browsable(false)]
		public object Value
		{
			get
            { return value; }
			set
            { this.value = value; }
		}

		#region ICloneable Members

		/// <summary>
		/// ICloneable interface implementation.
		/// </summary>
		public object Clone()
		{
			// Only Expression is copied. The clone's Value starts as null, so a copy never carries
			// another group's current value.
			AggregateGroup ag = new AggregateGroup();
			ag.expression = expression;
			return ag;
		}

		#endregion
        
		/// <summary>
		/// Возвращает строковое представление объекта.
		/// </summary>
		/// <returns>Строковое представление объекта.</returns>
		public override string ToString()
		{
			// This returns the type name, not the expression, so every group shows the same text.
			return (this.GetType().Name);
		}

		/// <summary>
		/// Создает экземпляр класса AggregateGroup.
		/// </summary>
		public AggregateGroup()
		{
		}

		#region Private part
		private object value;
		/// <summary>
		/// This starts empty to match the DefaultValue("") attribute, so an unchanged expression is
		/// not serialized.
		/// </summary>
		private string expression = string.Empty;
		#endregion
	}
}
