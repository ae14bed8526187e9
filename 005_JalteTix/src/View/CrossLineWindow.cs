/*
 * Borderless 40-pixel form with a cross cursor; its paint handler draws a green L-shaped corner
 * marker over a background made transparent by TransparencyKey.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JalteTix.View
{
    public partial class CrossLineWindow : Form
    {
        public CrossLineWindow()
        {
            InitializeComponent();
        }

        private void DrawShapesForm_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            SolidBrush b = new SolidBrush(Color.Red);
            Pen p = new Pen(b);
            // The pen first takes the brush's red, then is switched to green before drawing.
            p.Color = Color.Green;
            p.Width = 2;
            g.DrawLine(p, 20, 20, 20, 40);
            g.DrawLine(p, 20, 20, 40, 20);
            this.BringToFront();
        }
    }
}
