using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using GarteTo.Framework;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;

using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Represents text and a Smart value of the text.
	/// </summary>
	[ComVisible(true)]
	public class TextItem
	{
		private string text = string.Empty;
		private SmartValue value = SmartValue.Auto;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextItem"/> class.
		/// </summary>
		public TextItem()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextItem"/> class.
		/// </summary>
		/// <param name="value">Text Value.</param>
		/// <param name="text">Displayed text.</param>
		public TextItem(SmartValue value, string text)
		{
			// Both values are set through the properties, so a null text passed here is also
			// turned into an empty string.
			this.Value = value;
			this.Text = text;
		}

		/// <summary>
		/// Gets or sets the text contained in the item.
		/// </summary>
		/// <value>The text.</value>
		/// <remarks>Default value is empty string.</remarks>
		[XSerializable]
		[DefaultValue("")]
		[LocalizableDescription("Instrumentation.Model.Description", "TextItem.Text", "The text contained in the item.")]
		[Category("Data")]
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				// A null assignment is stored as an empty string, so Text never returns null and
				// matches the DefaultValue("") attribute.
				if (value == null)
				{
					this.text = string.Empty;

					return;
				}
				this.text = value;
			}
		}

		/// <summary>
		/// Gets or sets the Smart Value to which text will applies.
		/// </summary>
		/// <remarks>Default value is <b>SmartValue.Auto</b></remarks>
		[XSerializable]
		[DefaultValue(typeof(SmartValue), "Auto")]
		[Category("Data")]
		public SmartValue Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}

		/// <summary>
		/// Returns a <see cref="string"/> that represents the current <see cref="TextItem"/>.
		/// </summary>
		/// <returns>A <see cref="string"/> that represents the current <see cref="TextItem"/>.</returns>
		public override string ToString()
		{
			// With non-empty text the label reads "Value - text". With empty text it falls back to
			// the fixed name "TextItem".
			if (text != null && text.Length != 0)
				return Value + " - " + text;
			return "TextItem";
		}
	}
}
