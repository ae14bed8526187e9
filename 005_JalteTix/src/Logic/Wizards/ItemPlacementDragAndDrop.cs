/*
 * Lets the user drag a control on an SAP Business One form and saves the drag distance as a
 * placement rule. Register hooks SAP item clicks and global mouse events and starts a timer
 * thread. A click on a form outside the add-in's own screens is cancelled, and its form and item
 * UID are remembered. While the left button is held, the mouse hook creates and moves a cross-line
 * window, aligned to the item through dx and dy. On release, HandleButtonUp turns the drag
 * distance into a new or updated PlacementDTO, saves it and refreshes the placement views. When
 * the timer expires it calls DeRegister and removes the cross-line.
 */
using System;
using System.Data.Common;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using JalteTix.Data;
using JalteTix.View;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using Rectangle = System.Drawing.Rectangle;
using StatusBar = SwissAddonFramework.Messaging.StatusBar;

namespace JalteTix.Logic.Wizards
{
    public class ItemPlacementDragAndDrop
    {
        private bool active;
        private SwissAddonFramework.UI.Components.Form form;

        [DllImport("user32.dll")]
        static extern bool SetCursorPos(int X, int Y);

        [DllImport("user32.dll")]
        protected static extern int GetForegroundWindow();

        /// <summary>
        /// Global mouse hook that raises OnMouseActivity for mouse events; it is started in
        /// Register and stopped in DeRegister.
        /// </summary>
        private UserActivityHook uah;
        private Point startPoint;
        private Point endPoint;
        /// <summary>
        /// Offset between the mouse and the item's computed screen position, subtracted in
        /// CalcCrossLinePosition; HandleButtonUp resets it to 0.
        /// </summary>
        private int dx;
        private int dy;
        /// <summary>
        /// True between a left button down and the following up; other mouse activity only moves
        /// the cross-line while this is set.
        /// </summary>
        private bool leftDown;
        /// <summary>
        /// Drag target chosen by Global_ItemEvent; it is cleared together with form once a drag
        /// ends.
        /// </summary>
        private string itemUID = "";
        /// <summary>
        /// Reset at the start of every mouse event. When it ends up true, after an error or a
        /// completed move, the finally block clears all drag state.
        /// </summary>
        private bool moved;
      
        public ItemPlacementDragAndDrop()
        {
            this.uah = new UserActivityHook(false, false);
            this.uah.OnMouseActivity += new MouseEventHandler(this.uah_OnMouseActivity);
        }
       
        /// <summary>
        /// Runs on the thread started by Register and polls every 2 seconds. Checks happen at about
        /// 0, 2, 4, 6, 8 and 10 seconds, and since 10 is not greater than 10 the session ends at
        /// the check near 12 seconds.
        /// </summary>
        private void CheckTimer()
        {
            DateTime startT = DateTime.Now;
            while (true)
            {
                TimeSpan timeDiff = DateTime.Now - startT;
                if (timeDiff.TotalSeconds > 10)
                {
                    this.DeRegister();
                    this.RemoveCrossLineNow();
                    break;
                }
                else
                {
                    StatusBar.WriteWarning("total: " + timeDiff.TotalSeconds);
                    Thread.Sleep(2000);
                }
            }
        }

        private void RemoveCrossLineNow()
        {
            CrossLine.GetCrossLineObject().RemoveCrossLine();
        }
       
        /// <summary>
        /// Left down records the start point, and left up completes the drag. Any other event while
        /// the button is down is treated as a move.
        /// </summary>
        private void uah_OnMouseActivity(object sender, MouseEventArgs e)
        {
            this.moved = false;

            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (((UserActivityHook)sender).ClickType == (int)UserActivityHook.EClickType.MouseDown)
                    {
                        this.leftDown = true;
                        this.startPoint = e.Location;
                        StatusBar.WriteWarning("LeftDown: " + this.startPoint);
                    }
                    else if (((UserActivityHook)sender).ClickType == (int)UserActivityHook.EClickType.MouseUp)
                    {
                        this.leftDown = false;
                        this.HandleButtonUp(e);
                    }
                }
                else if (this.leftDown)
                {
                    // Once a cross-line window exists, each move only repositions it.
                    if (CrossLine.tw != null)
                    {
                        Point pos = this.CalcCrossLinePosition(e.Location);
                        StatusBar.WriteWarning("Move: " + (e.X - startPoint.X) + " / " + (e.Y - startPoint.Y));
                        CrossLine.GetCrossLineObject().MoveCrossLine(pos.X, pos.Y);
                    }
                    else
                    {
                        // Creation needs more than 2 pixels of horizontal movement. From a start X
                        // of 100, X 102 does nothing and X 103 creates the cross-line, while a
                        // purely vertical drag never creates it.
                        if (Math.Abs(e.Location.X - this.startPoint.X) > 2)
                        {
                            CrossLine.GetCrossLineObject().SetNewCrossLine(new Point(e.X - this.startPoint.X, e.Y - this.startPoint.Y));
                            SetDifferenceToSAPPosition(e.Location);

                            // The current foreground window becomes the owner of the cross-line
                            // dialog.
                            WindowWrapper mainWindow = new WindowWrapper((IntPtr)GetForegroundWindow());
                            if (CrossLine.tw != null)
                            {
                                CrossLine.tw.ShowDialog(mainWindow);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ModuleUtils.Log(exc);
                this.moved = true;
            }
            finally
            {
                if (this.moved)
                {
                    itemUID = "";
                    form = null;
                    this.leftDown = false;
                    CrossLine.GetCrossLineObject().RemoveCrossLine();
                }
            }
        }

        private Point CalcCrossLinePosition(Point currentPosition)
        {
            int x = currentPosition.X - this.dx;
            int y = currentPosition.Y - this.dy;
            return new Point(x, y);
        }

        /// <summary>
        /// Leaves dx and dy unchanged when no item has been clicked.
        /// </summary>
        private void SetDifferenceToSAPPosition(Point currentPosition)
        {
            Item item = null;

            if (!string.IsNullOrEmpty(itemUID))
            {
                item = SwissAddonFramework.UI.Components.Item.GetFromUID(form, itemUID);
            }
            else return;

            Point p = Control.MousePosition;
            Rectangle windowRect = new Rectangle();
            // The handle is converted to int because the GetWindowRect and GetClientRect
            // declarations below take an int.
            var handle = ((IntPtr)WindowFromPoint(p)).ToInt32();

            // The Win32 RECT is left, top, right, bottom, so the Width and Height fields receive
            // right and bottom here. The two subtractions below turn them into the real width and
            // height.
            GetWindowRect(handle, ref windowRect);
            Rectangle clientRect = new Rectangle();
            GetClientRect(handle, ref clientRect);
            windowRect.Width = windowRect.Width - windowRect.X;
            windowRect.Height = windowRect.Height - windowRect.Y;

            // Half of the outer-minus-client width is taken as the side border. For example, a
            // window at X 100 with outer width 810 and client width 800 gives a 5 pixel border,
            // and with item.Left 30 the X value is 100 + 5 + 30 - 20 = 115. The full height
            // difference, covering title bar and frame, is used for Y.
            Point initialMousePos = new Point(windowRect.Left + (windowRect.Width - clientRect.Width) / 2 + item.Left - 20, windowRect.Top + (windowRect.Height - clientRect.Height) - 4 + item.Top - 20); ;

            dx = currentPosition.X - initialMousePos.X;
            dy = currentPosition.Y - initialMousePos.Y;
        }
        
        private void HandleButtonUp(MouseEventArgs e)
        {
            StatusBar.WriteWarning("LeftUp: " + e.Location);
            this.endPoint = e.Location;

            int diffX = this.endPoint.X - this.startPoint.X;
            int diffY = this.endPoint.Y - this.startPoint.Y;
            dx = 0;
            dy = 0;
            this.startPoint = new Point();

            // click just one time
            if (string.IsNullOrEmpty(itemUID) || form == null || (Math.Abs(diffY) < 4 && Math.Abs(diffX) < 4)) {
                return;
            }

            // Quotes in the form type and item UID are doubled so they stay inside the string
            // literals. Only non-deleted rules match.
            string query = QueryUtils.FormatQuery(string.Format("SELECT [Code] FROM [@COR_CUSTOM_PLACE] WHERE ISNULL([U_FormType],'') = '{0}' AND ISNULL([U_ItemUID],'') = '{1}' AND ISNULL([U_DeletedF],'') != 'Y'", EscapeSql(form.Type), EscapeSql(itemUID)));

            string ruleCode = "";
            using (DbDataReader reader = QueryUtils.ExecuteReader(query))
            {
                // Only the first matching rule is used; an empty code makes MoveItem create a new
                // rule.
                ruleCode = (reader.Read()) ? (string)reader["Code"] : string.Empty;
                MoveItem(ruleCode, diffX, diffY, itemUID);
            }
            
            // The grid is refreshed only while the placement form is open, but the user rules are
            // always reloaded.
            if (PlacementForm2.pForm != null)
            {
                PlacementForm2.GetObject().RefereshGrid();
            }
            PlacementForm2.RefreshUserRules(PlacementDTO.GetPlacements());
            StatusBar.WriteSucess(LanguageManager.T("EVVILIX", "Element moved!") + " itemUID: " + itemUID + " diffX: " + diffX + " diffY: " + diffY);
            // Setting this makes the finally block in uah_OnMouseActivity clear the item, the form
            // and the cross-line.
            this.moved = true;
        }

        /// <summary>
        /// Doubles single quotes, so "a'b" becomes "a''b"; null passes through as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// With no existing rule, a new one is built from the item's current geometry plus the
        /// drag. Otherwise the stored rule is loaded and shifted. Either way the result is saved.
        /// </summary>
        private void MoveItem(string ruleCode, int dX, int dY, string itemUid) 
        {
            PlacementDTO dto = new PlacementDTO();
            if (String.IsNullOrEmpty(ruleCode))
            {
                SetDTO(dto, SwissAddonFramework.UI.Components.Item.GetFromUID(form, itemUid), form.Type, dX, dY);
            }
            else 
            {
                dto.Code = ruleCode;
                dto.Load();
                SetDTODiff(dto, dX, dY);
            }
            dto.Save();
        }

        /// <summary>
        /// Adds the drag to the stored offsets. An empty Left becomes just diffX, and a stored "35"
        /// with diffX 10 becomes "45".
        /// </summary>
        private void SetDTODiff(PlacementDTO dto, int diffX, int diffY) 
        {
            if (string.IsNullOrEmpty(dto.Left))
            {
                dto.Left = diffX + "";
            }
            else 
            {
                dto.Left = double.Parse(dto.Left) + diffX + "";
            }

            if (string.IsNullOrEmpty(dto.Top))
            {
                dto.Top = diffY + "";
            }
            else
            {
                dto.Top = double.Parse(dto.Top) + diffY + "";
            }
        }

        /// <summary>
        /// Copies the item's full current geometry, so the new rule reproduces the item with only
        /// Left and Top shifted by the drag.
        /// </summary>
        private void SetDTO(PlacementDTO dto, Item item, string formType, int diffX, int diffY)
        {
            dto.IsActive = true;
            dto.Creator = "wizard";
            dto.RuleName = " " + formType + " - " + item.UniqueID + " - created by wizard";
            dto.FormType = formType;
            dto.ItemUID = item.UniqueID;
            dto.Left = (item.Left + diffX) + "";
            dto.Top = (item.Top + diffY) + "";
            dto.Width = item.Width + "";
            dto.Height = item.Height + "";
            dto.From_pane = item.FromPane + "";
            dto.To_pane = item.ToPane + "";
            // The rule keeps flags the opposite way from the item, storing invisible and disabled
            // instead of visible and enabled.
            dto.Invisible = !item.Visible;
            dto.Disabled = !item.Enabled;
        }

        private void Global_ItemEvent(string formUID, ref SAPbouiCOM.ItemEvent pVal, ref bool bubbleEvent)
        {
            // Clicks on forms whose UID starts with "LANVAVEL" pass through, so the add-in's own
            // screens stay usable. Clicks elsewhere are cancelled and remembered as the drag
            // target.
            if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_CLICK && pVal.BeforeAction == true)
            {
                if (!pVal.FormUID.StartsWith("LANVAVEL"))
                {
                    // Cancelling the click stops SAP from handling it, so clicking only selects
                    // the item to drag.
                    bubbleEvent = false;
                    itemUID = pVal.ItemUID;
                    form = SwissAddonFramework.UI.Components.Form.GetFormFromUID(pVal.FormUID);

                    StatusBar.WriteWarning("Item: " + itemUID + " clicked()");
                    Console.WriteLine("Item: " + itemUID + " clicked()");
                }
            }
        }

        public bool Active
        {
            get { return this.active; }
            set { this.active = value; }
        }

        public void DeRegister()
        {
            // Removal works with a new delegate instance because delegates for the same method and
            // target compare equal.
            SwissAddonFramework.Global.ItemEvent -= new SwissAddonFramework.Global.ItemEventHandler(Global_ItemEvent);
            this.uah.Stop(true, false, true);
        }

        public void Register()
        {
            SwissAddonFramework.Global.ItemEvent += new SwissAddonFramework.Global.ItemEventHandler(Global_ItemEvent);

            this.uah.Start(true, false);

            // Starts the timeout thread; without it the hooks would stay registered until
            // DeRegister is called elsewhere.
            Thread newThread = new Thread(new ThreadStart(CheckTimer));
            newThread.Start();
        }

        [DllImport("user32.dll")]
        private static extern IntPtr WindowFromPoint(Point Point);

        [DllImport("user32.dll")]
        private static extern int GetWindowRect(int hwnd, ref System.Drawing.Rectangle rc);

        [DllImport("user32.dll")]
        private static extern int GetClientRect(int hwnd, ref System.Drawing.Rectangle rc);
    }
}
