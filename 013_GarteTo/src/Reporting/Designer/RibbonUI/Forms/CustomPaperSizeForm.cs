/*
 * Dialog for entering a custom paper width and height in a chosen unit. CustomSize converts a
 * Vector from the internal unit into the two text boxes and back. The closing handler keeps the
 * dialog open, unless it was cancelled, until both boxes hold non-negative numbers. Unit should be
 * set before the form is shown, because Shown writes its short name into both unit labels.
 */
using System;
using System.Windows.Forms;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;

namespace GarteTo.Reporting.Designer.RibbonUI.Forms
{
	public partial class CustomPaperSizeForm : Form
	{
		Unit _unit = Unit.InternalUnit;
		public CustomPaperSizeForm()
		{
			InitializeComponent();
			lp.Localize();
		}

		/// <summary>
		/// Gets or sets the unit.
		/// </summary>
		/// <value>The unit.</value>
		public Unit Unit
		{
			set { this._unit = value; }
			get { return this._unit; }
		}

		public Vector CustomSize
		{
			set
			{
				// Conversion uses the unit current at this moment, so Unit should be assigned
				// before CustomSize.
				this._widthTextBox.Text = this.ToUnit( value.Width ).ToString();
				this._heightTextBox.Text = this.ToUnit( value.Height ).ToString();
			}
			get
			{
				double width;
				// Text that cannot be parsed yields 0, because TryParse sets the out value to 0 on
				// failure.
				double.TryParse( _widthTextBox.Text, out width );
				double height;
				double.TryParse( _heightTextBox.Text, out height );
				return new Vector( this.FromUnit( width ), this.FromUnit( height ) );
			}
		}

		private void CustomPaperSizeForm_Shown( object sender, EventArgs e )
		{
			this._unitLabel1.Text = this._unitLabel2.Text = this._unit.ShortName;
			this.lp.Localize();
		}

		private double ToUnit( double value )
		{
			return Unit.Convert( value, Unit.InternalUnit, _unit );
		}

		private double FromUnit( double value )
		{
			return Unit.Convert( value, _unit, Unit.InternalUnit );
		}

		private void CustomPaperSizeForm_FormClosing( object sender, FormClosingEventArgs e )
		{
			// Any result other than Cancel is validated; setting e.Cancel keeps the dialog open,
			// and the text in the failing box is selected for re-entry.
			if ( DialogResult != DialogResult.Cancel )
			{
				double width;
				if ( !double.TryParse( _widthTextBox.Text, out width ) || width < 0 )
				{
					MessageBox.Show( string.Format( Language.CurrentLanguage.GetString( "Common.Exceptions", "ArgumentInvalid", "Invalid argument {0}" ), this._widthLabel.Text ), Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
					_widthTextBox.SelectAll();
					e.Cancel = true;
					return;
				}

				double height;
				if ( !double.TryParse( _heightTextBox.Text, out height ) || height < 0 )
				{
					MessageBox.Show( string.Format( Language.CurrentLanguage.GetString( "Common.Exceptions", "ArgumentInvalid", "Invalid argument {0}" ), this._heightLabel.Text ), Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
					_heightTextBox.SelectAll();
					e.Cancel = true;
				}
			}
		}
	}
}
