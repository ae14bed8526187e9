/*
 * Edits a SphericalFill through two color pickers, an angle dial with a matching number box, and a
 * delta number box. Each control change builds a new fill from all controls and assigns it to
 * Fill. Fill stores a normalized clone, writes its values back into every control and raises
 * ValueChanged. OnLoad repeats the write-back after localizing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Utilities;

namespace GarteTo.Framework.Drawing.Design
{
	internal partial class SphericalFillEditorControl : UserControl, IFillEditorControl
	{
        /// <summary>
        /// Starts as a default SphericalFill, so the setter's Equals call and OnLoad's write-back
        /// have an instance before any fill is assigned.
        /// </summary>
        private SphericalFill fill = new SphericalFill();

        /// <summary>
        /// Gets or sets the current fill.
        /// </summary>
        public SphericalFill Fill
        {
            get
            {
                return fill;
            }
            set
            {
                // An equal fill is ignored, with no write-back or event. The null check runs only
                // after Equals reports a difference.
                if (!fill.Equals(value))
                {
                    if (value == null)
                        throw ExceptionBuilder.ArgumentNull("Fill");
                    
                    // The control keeps its own clone, so later changes to the caller's object do
                    // not reach it, and the angle is normalized on that clone.
                    fill = value.Clone() as SphericalFill;

                    fill.Angle = CheckAngle(value.Angle);

                    SetControlValue();

                    OnValueChanged(new FillChangedEventArgs(fill));
                }
            }
        }

        /// <summary>
        /// Wraps the angle by steps of 360: 725 becomes 365, then 5, and -30 becomes 330. Exactly
        /// 360 stays 360. The result fits angleNumericUpDown's 0..360 range, whose Value setter
        /// rejects anything outside it.
        /// </summary>
        private double CheckAngle(double angel)
        {
            if (angel > 360)
                return CheckAngle(angel - 360);
            else if (angel < 0)
                return CheckAngle(angel + 360);

            return angel;
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SphericalFillEditorControl"/> class.
        /// </summary>
        public SphericalFillEditorControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// 	<para>Initializes a new instance of the <see cref="SphericalFillEditorControl"/> class with the specified container.</para>
        /// </summary>
        public SphericalFillEditorControl(IContainer container) : this()
        {
        
            /// Required for Windows.Forms Class Composition Designer support
            container.Add(this);
        
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            lp.Localize();

            SetControlValue();
        }

        #region Events

        public event FillChangedEventHandler ValueChanged;

        /// <summary>
        /// Fires the ValueChanged event.
        /// </summary>
        protected virtual void OnValueChanged(FillChangedEventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }
        #endregion

        #region Event Handlers
        private void AttachEventHandlers()
        {
            startColorEditorControl.ValueChanged += new EventHandler(EditorControl_ValueChanged);
            endColorEditorControl.ValueChanged += new EventHandler(EditorControl_ValueChanged);
            angleEditorControl.ValueChanged += new EventHandler(EditorControl_ValueChanged);
            deltaNumericUpDown.ValueChanged += new EventHandler(EditorControl_ValueChanged);
            angleNumericUpDown.ValueChanged += new EventHandler(AngleNumericUpDownValueChanged);
        }

        private void DetachEventHandlers()
        {
            startColorEditorControl.ValueChanged -= new EventHandler(EditorControl_ValueChanged);
            endColorEditorControl.ValueChanged -= new EventHandler(EditorControl_ValueChanged); 
            angleEditorControl.ValueChanged -= new EventHandler(EditorControl_ValueChanged);
            deltaNumericUpDown.ValueChanged -= new EventHandler(EditorControl_ValueChanged);
            angleNumericUpDown.ValueChanged -= new EventHandler(AngleNumericUpDownValueChanged);
        }
        #endregion

        #region FillEditorControl Members

        public Fill GetFill()
        {
            return this.Fill;
        }

        public void SetFill(Fill fill)
        {
            // A fill of another type fails this cast with InvalidCastException.
            this.Fill = (SphericalFill) fill;
        }

        #endregion
		private void SetControlValue()
		{
			// Without detaching, each write below would fire a handler, rebuild a fill from
			// half-updated controls and re-enter the Fill setter. Detach and attach remove and
			// re-add the designer's one subscription per control.
			DetachEventHandlers();
			endColorEditorControl.Color = fill.EndColor;
			startColorEditorControl.Color = fill.StartColor;
			
			angleEditorControl.Angle = fill.Angle;
			angleNumericUpDown.Value = (decimal) fill.Angle;
			// deltaNumericUpDown accepts only 0 to 1, so a fill whose Delta is outside that range
			// makes this assignment throw.
			deltaNumericUpDown.Value = (decimal) fill.Delta;

            AttachEventHandlers();
		}

        void AngleNumericUpDownValueChanged(object sender, EventArgs e)
		{
			// Reaching 360 resets the box to its minimum of 0. That assignment fires this handler
			// again, which builds the fill from 0.
			if(angleNumericUpDown.Value== angleNumericUpDown.Maximum)
				angleNumericUpDown.Value = angleNumericUpDown.Minimum;
			else
				Fill = new SphericalFill(startColorEditorControl.Color,endColorEditorControl.Color,(double)angleNumericUpDown.Value,(double)deltaNumericUpDown.Value);
		}

		void EditorControl_ValueChanged(object sender, EventArgs e)
		{
			// Reads the dial's angle, not the number box, because this handler also serves the
			// color and delta controls. The Fill setter then copies the angle into the number box.
			Fill = new SphericalFill(startColorEditorControl.Color,endColorEditorControl.Color,angleEditorControl.Angle,(double)deltaNumericUpDown.Value);
		}						
	}
}
