// Stand-in for the Flash player ActiveX control (AxShockwaveFlashObjects.AxShockwaveFlash) used by
// 016 FlashViewer. No Flash player exists here: this is a plain control that takes the movie it is
// told to load and shows its path as text; it plays nothing, so the movie never sends an FSCommand.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AxShockwaveFlashObjects
{
    public class _IShockwaveFlashEvents_FSCommandEvent
    {
        public string command;

        public string args;

        public _IShockwaveFlashEvents_FSCommandEvent(string command, string args)
        {
            this.command = command;
            this.args = args;
        }
    }

    public delegate void _IShockwaveFlashEvents_FSCommandEventHandler(object sender, _IShockwaveFlashEvents_FSCommandEvent e);

    public class AxShockwaveFlash : Control, ISupportInitialize
    {
        private string movie = "";

        public event _IShockwaveFlashEvents_FSCommandEventHandler FSCommand;

        public AxHost.State OcxState { get; set; }

        public void LoadMovie(int layer, string url)
        {
            movie = url ?? "";
            Invalidate();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, "Flash movie: " + movie, Font, ClientRectangle, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }
    }
}
