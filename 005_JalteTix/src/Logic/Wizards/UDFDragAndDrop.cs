/*
 * Lets the user drag a user-defined field from a UDF side form and drop it onto the main form,
 * saving the drop as a new-item rule in @COR_CUSTOM_NEWITEMS. Register hooks both SAP item events
 * and a global mouse hook. A click on an item in a form whose type starts with "-" selects that
 * item, and a left-button press records the start point. Moving with the button down shows the
 * CrossLine marker and then drags it. Releasing the button converts the screen position to form
 * coordinates and creates or updates the rule. The fields itemUID, form, udfForm and item carry
 * the selection from the item event to the mouse handler, and the handler's finally block clears
 * itemUID, form and the marker after each release or error.
 */
using System;
using System.Collections.Generic;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Form = SwissAddonFramework.UI.Components.Form;
using ComboBox = SwissAddonFramework.UI.Components.ComboBox;
using StatusBar = SwissAddonFramework.Messaging.StatusBar;
using Rectangle = System.Drawing.Rectangle;

namespace JalteTix.Logic.Wizards
{
    class UDFDragAndDrop
    {
        #region DllImport
        /// <summary>
        /// These Win32 calls find the window under the cursor, measure its outer and client
        /// rectangles, and take the foreground window as the owner of the marker dialog.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetCursorPos(int X, int Y);
        [DllImport("user32.dll")]
        protected static extern int GetForegroundWindow();
        [DllImport("user32.dll")]
        private static extern IntPtr WindowFromPoint(Point Point);
        [DllImport("user32.dll")]
        private static extern int GetWindowRect(int hwnd, ref Rectangle rc);
        [DllImport("user32.dll")]
        private static extern int GetClientRect(int hwnd, ref Rectangle rc);
        #endregion
        bool active = false;
        private Form form;
        private Form udfForm;
        private Item item;
        private String itemUID = "";

        private UserActivityHook uah;
        public UDFDragAndDrop()
        {
            // The hook is started in Register and stopped in DeRegister.
            this.uah = new UserActivityHook(false, false);
            this.uah.OnMouseActivity += new MouseEventHandler(uah_OnMouseActivity);
        }

        private Point startPoint;
        private Point endPoint;
        private int dx = 0;
        private int dy = 0;
        private bool leftDown = false;
        private bool moved = false;
        
        void uah_OnMouseActivity(object sender, MouseEventArgs e)
        {
            // moved is reset on every mouse event, so the finally block cleans up only when a
            // release, an unsupported item or an exception sets it during this call.
            moved = false;
            
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (((UserActivityHook)sender).ClickType == 513) //LeftDown
                    {
                        leftDown = true;
                        startPoint = e.Location;
                        SwissAddonFramework.Messaging.StatusBar.WriteWarning("LeftDown: " + startPoint);
                        SwissAddonFramework.Messaging.Debug.WriteMessage("LeftDown: " + startPoint , SwissAddonFramework.Messaging.Debug.DebugLevel.WARNING);
                        
                    }
                    else if (((UserActivityHook)sender).ClickType == 514) //Left Up
                    {
                        leftDown = false;
                        moved = true;
                        HandleButtonUp(e);
                    }
                }
                else if (leftDown) //Move
                {
                    if (CrossLine.tw != null)
                    {             
                        Point newPoint = CalcCrossLinePosition(e.Location);
                        SwissAddonFramework.Messaging.StatusBar.WriteWarning("Move: " + (e.X - startPoint.X) + " / " + (e.Y - startPoint.Y));
                        SwissAddonFramework.Messaging.Debug.WriteMessage("Move: " + (e.X - startPoint.X) + " / " + (e.Y - startPoint.Y), SwissAddonFramework.Messaging.Debug.DebugLevel.WARNING);

                        CrossLine.GetCrossLineObject().MoveCrossLine(newPoint.X, newPoint.Y);

                    }
                    else
                    {
                        // The marker is created only after the cursor has moved more than 2 pixels
                        // horizontally from the start point; vertical movement alone does not
                        // start a drag.
                        if (Math.Abs(e.Location.X - startPoint.X) > 2)
                        {
                            CrossLine.GetCrossLineObject().SetNewCrossLine(new Point(e.X - startPoint.X, e.Y - startPoint.Y));
                            
                            // dx and dy are computed before the dialog is shown, so later moves
                            // can place the marker relative to the item.
                            SetDifferenceToSAPPosition(e.Location);
                            View.WindowWrapper iwn = new View.WindowWrapper(new IntPtr(UDFDragAndDrop.GetForegroundWindow()));
                            if (CrossLine.tw != null)
                            {
                                // The marker window is shown with ShowDialog, owned by whichever
                                // window is in the foreground.
                                CrossLine.tw.ShowDialog(iwn);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                moved = true;
            }
            finally 
            {
                // Clearing itemUID and form means a new item click is needed before the next drag
                // can create a rule.
                if (moved)
                {
                    itemUID = "";
                    form = null;
                    leftDown = false;
                    CrossLine.GetCrossLineObject().RemoveCrossLine();
                }
            }
        }

        private Point CalcCrossLinePosition(Point currentPosition)
        {
            // Subtracting the offset keeps the marker at the same distance from the cursor that it
            // had when the drag began.
            int x = currentPosition.X - dx;
            int y = currentPosition.Y - dy;
            return new Point(x, y);
        }

        /// <summary>
        /// Computes dx and dy, the offset from the cursor to a point 20 pixels up and left of the
        /// selected item's top-left corner on screen. With no item selected, it returns and dx and
        /// dy keep their values.
        /// </summary>
        private void SetDifferenceToSAPPosition(Point currentPosition)
        {
             
            Item item = null;
            if (String.IsNullOrEmpty(this.itemUID))
            {
                return;
            }
            else
            {
                item = Item.GetFromUID(this.udfForm, this.itemUID);

                //first get the SAP window point
                Point mpoint = System.Windows.Forms.Control.MousePosition;
                Rectangle rect = new Rectangle();
                int hWnd = WindowFromPoint(mpoint).ToInt32();
                // GetWindowRect fills the rectangle with left, top, right and bottom, so Width and
                // Height first hold the right and bottom edges and are turned into sizes below.
                GetWindowRect(hWnd, ref rect);

                Rectangle lpRect = new Rectangle();
                GetClientRect(hWnd, ref lpRect);

                rect.Width = rect.Width - rect.X;
                rect.Height = rect.Height - rect.Y;

                // Half the horizontal difference between window and client width is taken as the
                // left border, and the full vertical difference, minus 4, as the top. For example,
                // a window at 100,50 with right 900, bottom 650 and a 790 by 570 client area gives
                // 105,76. An item at Left 30, Top 40 then gives 115,96, and a cursor at 200,150
                // gives dx 85 and dy 54.
                Point TopLeftCorner = new Point(rect.Left + ((rect.Width - lpRect.Width) / 2)+ item.Left - 20,
                    (rect.Top + (rect.Height - lpRect.Height))
                    - 4 + item.Top - 20);



                this.dx = (currentPosition.X - TopLeftCorner.X);
                this.dy = (currentPosition.Y - TopLeftCorner.Y);

            }
          
        }

       

        /// <summary>
        /// Returns the same client-area corner as SetDifferenceToSAPPosition, without the item
        /// offset, for the window currently under the cursor.
        /// </summary>
        private Point GetSAPWindowPosition()
        {
            Point mpoint = System.Windows.Forms.Control.MousePosition;
            Rectangle rect = new Rectangle();
            int hWnd = WindowFromPoint(mpoint).ToInt32();
            GetWindowRect(hWnd, ref rect);

            Rectangle lpRect = new Rectangle();
            GetClientRect(hWnd, ref lpRect);

            rect.Width = rect.Width - rect.X;
            rect.Height = rect.Height - rect.Y;

            Point TopLeftCorner = new Point(rect.Left + ((rect.Width - lpRect.Width) / 2),
                    (rect.Top + (rect.Height - lpRect.Height))
                    - 4);

            return TopLeftCorner;
        }


        private void HandleButtonUp(MouseEventArgs e)
        {
            SwissAddonFramework.Messaging.StatusBar.WriteWarning("LeftUp: " + e.Location);
            this.endPoint = e.Location;
            // Offsets and start point are reset before the early return, so the next drag starts
            // fresh even when no item was selected.
            this.dx = 0;
            this.dy = 0;
            this.startPoint = new Point();

            if (String.IsNullOrEmpty(this.itemUID) || this.form == null)
            {
                return;
            }

            Point sapWindow = this.GetSAPWindowPosition();

            // The position is made relative to the client window, then the main form. top also subtracts a fixed 98.
            int left = endPoint.X - sapWindow.X - form.Left ;
            // For a drop at 400,300 with the client corner at 105,76 and the form at Left 10, Top
            // 20, left is 285 and top is 300 - 76 - 20 - 98 = 106.
            int top = endPoint.Y - sapWindow.Y - form.Top - 98;

            NewItem.ItemType itemType = NewItem.ItemType.TEXTEDIT;
            DataBind db = null;
            // Only edit text, combo box and extended edit text items are handled, since their
            // DataBind supplies the table and alias the rule is keyed on.
            if (item.Type == Item.ItemType.EditText)
            {
                db = ((TextEdit)item).DataBind;
                itemType = NewItem.ItemType.TEXTEDIT;
            }
            else if (item.Type == Item.ItemType.ComboBox)
            {
                db = ((ComboBox)item).DataBind;
                itemType = NewItem.ItemType.COMBOBOX;
            }
            else if (item.Type == Item.ItemType.ExtendedEditText)
            {
                db = ((ExtendedTextEdit)item).DataBind;
                itemType = NewItem.ItemType.EXTENDEDTEXT;
            }
            else
            {
                moved = true;
                Debug.WriteMessage("ItemType '" + item.Type + "' not supported.", Debug.DebugLevel.WARNING);
                return;
            }

            // A rule already saved for the same table and alias is reused, so dropping the same
            // field again moves it instead of adding a second item.
            String query = QueryUtils.FormatQuery(String.Format
                (@"
                SELECT [Code]
                FROM [@COR_CUSTOM_NEWITEMS]
                WHERE ISNULL([U_Alias],'') = '{0}'
                AND ISNULL([U_Source],'') = '{1}'
                AND ISNULL([U_DeletedF],'') != 'Y'", (db.Alias ?? String.Empty).Replace("'", "''"), (db.TableName ?? String.Empty).Replace("'", "''")));

            object ruleObj = QueryUtils.ExecuteScalar(query);
            String ruleCode = ruleObj != null ? (String)ruleObj : String.Empty;

            this.CreateNewItem(ruleCode, this.item, db, itemType, left + "", top + "");
            this.moved = true;

        }

        private void CreateNewItem(String ruleCode, Item item, DataBind db, NewItem.ItemType itemType, String left, String top)
        {
            NewItemDTO dto = new NewItemDTO();

            // The choice between a new and an existing rule rests only on ruleCode. An existing
            // rule keeps everything except its position.
            if (String.IsNullOrEmpty(ruleCode))
            {
                SetDTO(dto, db, item, this.form.Type, itemType, left, top);
            }
            else
            {
                dto.Code = ruleCode;
                dto.Load();
                SetDTODiff(dto, left, top);
            }


            dto.Save();

            // The grid refresh runs only if the new-item form is open. The in-memory rule list is
            // always reloaded.
            if (View.NewItemForm2.niForm != null)
            {
               View.NewItemForm2.GetForm().RefereshGrid();
            }

            View.NewItemForm2.RefreshUserRules(JalteTix.Logic.NewItemDTO.GetAllDTOs()); //refresh memory
            StatusBar.WriteSucess(SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Element moved!") + " itemUID: " + item.UniqueID + " formType: " + this.form.Type);
            
        }

        private void SetDTO(NewItemDTO dto, DataBind db, Item item, String formType, NewItem.ItemType itemType, String left, String top)
        {
            dto.IsActive = true;
            dto.RuleName = " " + formType + " - " + item.UniqueID + " - created by wizard";
            dto.FormType = formType;

            String ItemID = "";

            // Drops the first two characters of UniqueID and keeps at most four. For example,
            // "U_ABCDEF" gives "RENROLORABCD" and "U_ABC" gives "RENROLORABC". UniqueID must have at
            // least two characters.
            if (item.UniqueID.Length > 6)
            {
                ItemID = "RENROLOR" + item.UniqueID.Remove(0, 2).Substring(0, 4);
            }
            else
            {
                ItemID = "RENROLOR" + item.UniqueID.Remove(0, 2);
            }

            dto.ItemType = itemType;
            dto.Source = db.TableName;
            dto.Alias = db.Alias;
            // Description drops the alias's first two characters, so the alias needs at least two.
            dto.Description = db.Alias.Remove(0, 2);
            dto.ItemUID = ItemID;
            dto.DescriptionLength = item.Width.ToString();
            // The stored Left is the drop point minus the item's width; for a drop at left 285 and
            // an item 80 wide it becomes 205.
            dto.Left = (int.Parse(left) - item.Width).ToString();
            dto.Top = top;
            dto.Width = item.Width.ToString();
            dto.Height = item.Height.ToString();
            // New items are placed on pane 0 and start active, visible and enabled.
            dto.From_pane = "0";
            dto.To_pane = "0";
            dto.TabOrder = "";

            dto.AffectsFormMode = false;
            dto.Invisible = false;
            dto.Disabled = false;

            dto.LinkedObjType = "";
            dto.Creator = "wizard";

        }

        private void SetDTODiff(NewItemDTO dto,String left, String top)
        {
           // Uses the width of the item selected by the last click, the same rule SetDTO applies.
           dto.Left = (int.Parse(left) - this.item.Width).ToString();
           dto.Top = top;
           
        }

        #region public
        void Global_ItemEvent(string formUID, ref SAPbouiCOM.ItemEvent pVal, ref bool bubbleEvent)
        {
            // Only before-action clicks on forms whose type begins with "-" change the selection.
            // An empty ItemUID clears itemUID but leaves form and item as they were.
            if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_CLICK && pVal.BeforeAction)
            {
                if (Form.GetFormFromUID(pVal.FormUID).Type.StartsWith("-"))
                {
                    this.itemUID = pVal.ItemUID;

                    if (!String.IsNullOrEmpty(this.itemUID))
                    {
                        this.udfForm = Form.GetFormFromUID(pVal.FormUID);
                        this.form = this.udfForm.UDFForm; //type of form not the udf form
                        this.item = Item.GetFromUID(this.udfForm, this.itemUID);
                        StatusBar.WriteWarning("Item: " + this.itemUID + " clicked()");

                    }

                }
            }
        }

        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        public void DeRegister()
        {
            SwissAddonFramework.Global.ItemEvent -= Global_ItemEvent;
            this.uah.Stop(true, false, true);
        }

        public void Register()
        {
            SwissAddonFramework.Global.ItemEvent += Global_ItemEvent;
            this.uah.Start(true, false);
        }
        #endregion
    }
}
