/*
 * Zoom control for the report designer, with a percent button that opens a dialog, step-out and
 * step-in buttons, and a track bar whose range -200..200 maps onto zoom percent, with position 0
 * meaning 100%. Assigning Designer registers the control in that designer's Tools list and
 * refreshes it, and the designer later calls UpdateTool so the control re-reads its zoom. User
 * actions go through SetZoom, which stores the percent, relabels the button, can move the slider
 * with its handler detached, and pushes a new Zoom to the designer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GarteTo.Reporting.View;
using GarteTo.Reporting.Designer.RibbonUI.Forms;

using GarteTo.Reporting.DOM.Design;
namespace GarteTo.Reporting.Designer.RibbonUI.Controls
{
	public partial class ZoomSlider : UserControl, IDesignerTool
	{
		/// <summary>
		/// Current zoom in percent, e.g. 100 for a designer scale of 1.0.
		/// </summary>
		private int _zoom;
		/// <summary>
		/// Lower and upper zoom bounds used by the slider mapping; the constructor sets them to 10
		/// and 500.
		/// </summary>
		private int _minZoom;
		private int _maxZoom;

		public ReportDesigner _designer = null;


		/// <summary>
		/// Get or set Minimum Zoom value
		/// </summary>
		[System.ComponentModel.DefaultValue( 10 )]
		public int MinimumZoomValue
		{
			get { return _minZoom; }
			set { _minZoom = value; }
		}

		/// <summary>
		/// Get or set Maximum Zoom value
		/// </summary>
		[System.ComponentModel.DefaultValue( 500 )]
		private int MaximumZoomValue
		{
			get { return _maxZoom; }
			set { _maxZoom = value; }
		}

		/// <summary>
		/// Gets or sets the designer.
		/// </summary>
		/// <value>The designer.</value>
		[System.ComponentModel.DefaultValue( null )]
		[System.ComponentModel.Browsable( true )]
		public ReportDesigner Designer
		{
			get
			{
				return this._designer;
			}
			set
			{
				// Moves this control from the old designer's Tools list to the new one and then
				// refreshes it; assigning the same designer again does nothing.
				if ( value != this._designer )
				{
					if ( this._designer != null )
						this._designer.Tools.Remove( this );

					this._designer = value;

					if ( this._designer != null )
						this._designer.Tools.Add( this );

					this.UpdateView();
				}
			}
		}

		#region Constructor & Destructor
		public ZoomSlider( ReportDesigner designer )
		{
			InitializeComponent();
			_minZoom = 0x0a;
			_maxZoom = 0x1f4;
			// The track bar range is widened from the designer file's -180..180 before Designer is
			// assigned, so that the mapping in UpdateView uses these bounds.
			_zoomTrackBar.Minimum = -200;
			_zoomTrackBar.Maximum = 200;
			Designer = designer;
			if ( (designer != null) )
				SetZoom( (int)( designer.Zoom.Scale * 100 ), true );
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Determine view zoom value and set the control state accordingly
		/// </summary>
		private void UpdateView()
		{
			// Without a designer the whole control is disabled.
			if ( _designer == null )
			{
				this.Enabled = false;
				return;
			}
			this.Enabled = true;
			//Set current zoom value (only should be called when Designer assigned
			if ( this._designer.Document != null && this._designer.CurrentPage != null )
			{
				GarteTo.Reporting.View.Zoom currentZoom = this._designer.Zoom;
				int convertedZoom = (int)( currentZoom.Scale * 100 );
				// Only a changed zoom is applied; values outside 10..500 are clamped and written
				// back to the designer, keeping its current mode.
				if ( _zoom != convertedZoom )
				{
					_zoom = convertedZoom;
					if ( _zoom > 500 )
					{
						_zoom = 500;
						this._designer.Zoom = new Reporting.View.Zoom( this._designer.Zoom.Mode, _zoom / 100.0f );
					}
					if ( _zoom < 10 )
					{
						_zoom = 10;
						this._designer.Zoom = new Reporting.View.Zoom( this._designer.Zoom.Mode, _zoom / 100.0f );
					}
					_zoomButton.Text = string.Format( "{0}%", _zoom );
					// Detaching the handler while moving the slider stops the programmatic change
					// from going back through SetZoom to the designer.
					_zoomTrackBar.ValueChanged -= this.OnZoomTrackBarValueChanged;
					_zoomTrackBar.Value = ZoomToSlider( _zoom );
					_zoomTrackBar.ValueChanged += this.OnZoomTrackBarValueChanged;
				}
			}
		}
		/// <summary>
		/// Positions within 2 of the centre snap to 100%; negatives scale linearly toward _minZoom
		/// at Minimum, positives toward _maxZoom at Maximum. E.g. -100 gives 100 -
		/// round(90*-100/-200) = 55, and 100 gives 100 + round(400*100/200) = 300.
		/// </summary>
		private int SliderToZoom( int sliderValue )
		{
			if ( sliderValue < -2 )
				return 100 - (int)Math.Round( ( 100 - _minZoom ) * sliderValue / (double)_zoomTrackBar.Minimum );
			else if ( sliderValue > 2 )
				return 100 + (int)Math.Round( ( _maxZoom - 100 ) * sliderValue / (double)_zoomTrackBar.Maximum );
			return 100;
		}
		/// <summary>
		/// Inverse of SliderToZoom: 55% gives round(-200*45/90) = -100, 300% gives
		/// round(200*200/400) = 100, and exactly 100% gives 0.
		/// </summary>
		private int ZoomToSlider( int zoomValue )
		{
			if ( zoomValue < 100 )
				return (int)Math.Round( _zoomTrackBar.Minimum * ( 100 - zoomValue ) / (double)( 100 - _minZoom ) );
			else if ( zoomValue > 100 )
				return (int)Math.Round( _zoomTrackBar.Maximum * ( zoomValue - 100 ) / (double)( _maxZoom - 100 ) );
			return 0;
		}

		private void OnZoomTrackBarValueChanged( object sender, EventArgs e )
		{
			SetZoom( SliderToZoom( _zoomTrackBar.Value ), false );
		}
		#endregion


		/// <summary>
		/// Method IDesignerTool realization
		/// </summary>
		/// <param name="arg">DesignerToolArgs</param>
		public void UpdateTool( DesignerToolArgs arg )
		{
			// The control refreshes only when the arguments ask for a view update.
			if ( arg.UpdateView )
				this.UpdateView();
		}

		public void SetStatusText( string text ) { }

		#region Implementation of Event Handlers
		private void OnZoomOutClick( object sender, EventArgs e )
		{
			// Steps down to the next lower multiple of 10: 73 becomes 70 and 70 becomes 60; at 10
			// or below nothing happens.
			int closestBigger = _zoom - ( _zoom % 10 );
			if ( _zoom > 10 )
				this.SetZoom( closestBigger - ( _zoom % 10 > 0 ? 0 : 10 ), true );
		}

		private void OnZoomInClick( object sender, EventArgs e )
		{
			// Steps up to the next multiple of 10: both 73 and 70 become 80; at 500 or above
			// nothing happens.
			int closestSmaller = _zoom - ( _zoom % 10 );
			if ( _zoom < 500 )
				this.SetZoom( closestSmaller + 10, true );
		}

		/// <summary>
		/// updateTrackBar is false when the slider itself raised the change, so its position is
		/// left alone. A designer must be assigned, because Designer.Zoom is written
		/// unconditionally.
		/// </summary>
		private void SetZoom( int zoom, bool updateTrackBar )
		{
			_zoom = zoom;
			_zoomButton.Text = string.Format( "{0}%", _zoom );
			if ( updateTrackBar )
			{
				_zoomTrackBar.ValueChanged -= this.OnZoomTrackBarValueChanged;
				_zoomTrackBar.Value = ZoomToSlider( _zoom );
				_zoomTrackBar.ValueChanged += this.OnZoomTrackBarValueChanged;
			}
			this.Designer.Zoom = new Reporting.View.Zoom( _zoom / 100.0f );
		}

		private void OnZoomButtonClick( object sender, EventArgs e )
		{
			ZoomForm zoomForm = new ZoomForm();
			zoomForm.Zoom = this.Designer.Zoom;
			// The designer's zoom is replaced only when the dialog closes with OK; this handler
			// does not update the button label or the slider.
			if ( zoomForm.ShowDialog( this ) == DialogResult.OK )
			{
				this.Designer.Zoom = zoomForm.Zoom;
			}
		}
		#endregion
	}
}
