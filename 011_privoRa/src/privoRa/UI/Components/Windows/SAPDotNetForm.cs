/*
 * A borderless window that draws its own frame from bitmap resources and is tied to a client form.
 * LoadToSap creates and loads that client form, hooks its close to close this window, then has the
 * forms manager show the window on another thread and waits until it is shown or that thread ends.
 * On closing, the window's position relative to the client area is saved per user and form type in
 * a FormSettings record, and SetDimensions reads it back. Every move or resize makes the client's
 * main window redraw. InsideSAP is read in CreateParams, so it must be set before the handle is
 * created, which LoadToSap does.
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using privoRa.UI.Components.Windows.Library;
using privoRa.UI.Components.Windows.Library.Graphic;
using privoRa.UI.Components.Windows.Library.Extend;
using privoRa.UI.Components.Windows.Library.WIN32;
using SwissAddonFramework.UI.Components.Windows.Data;
using SwissAddonFramework;
using SwissAddonFramework.DI;
using Properties = DotNetForms.Properties;

namespace SwissAddonFramework.UI.Components.Windows {
    using Rectangle = System.Drawing.Rectangle;
/// <summary>
/// Extends the .NET Form with a SAP Style border, uses directly the SAP style API.
/// </summary>
	public class SAPDotNetForm:FCustomBorderForm {
		#region Variables declaration
		/// <summary>
		/// Key for the stored dimensions; when null or empty, nothing is saved or loaded. The
		/// three-argument constructor passes null here when savePos is false.
		/// </summary>
		protected string formType;
		/// <summary>
		/// Read only when the border appearance is built; XP gives the large bitmap set, and any
		/// other value gives the small set.
		/// </summary>
		protected DotNetFormStyles windowStyle = DotNetFormStyles.Windows2003;
		protected bool insideSAP = true;
		protected bool affectedByFormCascade = true;
		protected bool affectedByCloseForms = true;

		/// <summary>
		/// Win32 message sent when a mouse click activates a window; WndProc turns it into
		/// GotFocusEvent.
		/// </summary>
		private const int WM_MOUSEACTIVATE = 0x0021;
		/// <summary>
		/// RedrawWindow flags: include all child windows and repaint at once instead of waiting for
		/// a later paint message.
		/// </summary>
		private const uint RDW_ALLCHILDREN = 0x0080;
		private const uint RDW_UPDATENOW = 0x0100;
		#endregion
		#region Events declaration
		public delegate void GotFocusDelegate();

		/// <summary>
		/// Raised only while EnableNonClientAreaPaint is true and a mouse click activates the
		/// window.
		/// </summary>
		public event GotFocusDelegate GotFocusEvent;
		#endregion
		#region Methods
		protected override void WndProc(ref Message m) {
			if (EnableNonClientAreaPaint && m.Msg == WM_MOUSEACTIVATE && GotFocusEvent != null) GotFocusEvent();
			base.WndProc(ref m);
		}

		/// <summary>
		/// Invalidates the whole window through the base class, then Refresh repaints it
		/// synchronously.
		/// </summary>
		public virtual void ForceFormRefresh() {
			InvalidateWindow();
			Refresh();
		}

		/// <summary>
		/// Only CreateParams reads this, so a change after the handle exists has no effect until
		/// the handle is recreated.
		/// </summary>
		public virtual bool InsideSAP {
			get{ return insideSAP;}
			set{insideSAP = value;}
		}
		public virtual bool AffectedByFormCascade {
			get{ return affectedByFormCascade;}
			set{affectedByFormCascade = value;}
		}
		public virtual bool AffectedByCloseForms {
			get{ return affectedByCloseForms;}
			set{affectedByCloseForms = value;}
		}
		#endregion
		#region Constructors - Destructor
		/// <summary>
		/// Leaves formType null, so dimension saving and loading are off, and keeps the default
		/// font and colour.
		/// </summary>
		internal SAPDotNetForm() {
		}

		/// <summary>
		/// Font and back colour come from LayoutFactory; a null or empty formType turns dimension
		/// persistence off.
		/// </summary>
		public SAPDotNetForm(string formType) {
			this.formType = formType;
			Font = new System.Drawing.Font(LayoutFactory.getDefaultFontName(), LayoutFactory.getDefaultFontSize());
			BackColor = LayoutFactory.getDefaultBgColor();
		}

		/// <summary>
		/// A window that stands in the client as a client form of formType with the unique id uid
		/// (SAPForm); with savePos its position and size are kept per user.
		/// </summary>
		public SAPDotNetForm(bool savePos, string formType, string uid) : this(savePos ? formType : null) {
			// The client form type is kept here even when savePos is false; e.g. savePos false
			// with "X" gives formType null but sapFormType "X".
			this.sapFormType = formType;
			this.uniqueID = uid;
		}
		#endregion
		#region Client form
		protected string sapFormType;
		protected string uniqueID;
		/// <summary>
		/// Null until LoadToSap runs.
		/// </summary>
		protected Form sapForm;

		public virtual Form SAPForm {
			get { return sapForm; }
		}

		/// <summary>
		/// Builds the window's controls; runs on the window's own thread, after the client form exists.
		/// </summary>
		protected virtual void InitComponents() {
		}

		/// <summary>
		/// Default: window placed inside the client, shown on an STA thread.
		/// </summary>
		public virtual void LoadToSap() {
			LoadToSap(true, true);
		}

		/// <summary>
		/// Opens the client form, then shows the window on its own thread through the forms manager.
		/// Closing either one closes the other.
		/// </summary>
		public virtual void LoadToSap(bool insideSAP, bool staThread) {
			// Order matters: the client form is created, titled from Text and loaded before the
			// close handler is registered with the current Mode, so Mode must be set before this
			// call.
			sapForm = CreateSAPForm();
			sapForm.Value = Text;
			sapForm.Load();
			sapForm.AddHandler_Close(Mode, FormClosed);
			// Set before ShowForm so CreateParams sees it when the handle is created on the
			// window's thread.
			InsideSAP = insideSAP;
			// returns once the window is shown, its controls built and their handles made on the window's
			// thread, so the caller can use them; or once that thread has ended on an error
			System.Threading.Thread windowThread = null;
			using (System.Threading.ManualResetEvent shown = new System.Threading.ManualResetEvent(false)) {
				// The event is set from the window's thread when Shown fires and waited on here.
				EventHandler onShown = delegate { shown.Set(); };
				Shown += onShown;
				// The delegate runs on the window's thread; it records that thread so the wait
				// below can tell whether it has ended.
				SAPDotNetFormsManager.GetManager().ShowForm(delegate() {
					windowThread = System.Threading.Thread.CurrentThread;
					InitComponents();
					return this;
				}, staThread);
				// Waits in 100 ms slices. Until the delegate has run, windowThread is null and
				// only Shown can end the wait; afterwards a dead thread ends it too.
				while (!shown.WaitOne(100) && (windowThread == null || windowThread.IsAlive)) {
				}
				// Unhooked before the using block disposes the event, so a later Shown cannot set
				// a disposed handle.
				Shown -= onShown;
			}
		}

		/// <summary>
		/// The modes of the client form in which its close closes the window.
		/// </summary>
		public ModeComponent.FormModes Mode { get; set; } = ModeComponent.FormModes.All;

		/// <summary>
		/// Makes the client form before it is loaded; a subclass may change it (e.g. its border).
		/// </summary>
		protected virtual Form CreateSAPForm() {
			// This Form is the client form type with CreateNewForm, Load and AddHandler_Close, not
			// the WinForms Form.
			return Form.CreateNewForm(sapFormType, uniqueID);
		}

		/// <summary>
		/// The client form closes: the window closes with it.
		/// </summary>
		protected virtual void FormClosed(SwissAddonFramework.UI.EventHandling.ItemEvents.FormClose e) {
			// The close notice may come from another thread; BeginInvoke posts Close to the
			// window's thread without blocking, and it needs a live handle, hence the checks.
			if (IsHandleCreated && !IsDisposed)
				BeginInvoke(new MethodInvoker(Close));
		}

		/// <summary>
		/// Closes the window (and with it the client form); subclasses set their result first.
		/// </summary>
		public new virtual void Close() {
			base.Close();
		}

		protected override void OnFormClosing(FormClosingEventArgs e) {
			try {
				// Saved before the base call; a failure is only logged so it never stops the
				// window from closing.
				SaveFormDimensions();
			}
			catch (Exception ex) {
				SwissAddonFramework.Messaging.Debug.WriteMessage("SaveFormDimensions: " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
			}
			base.OnFormClosing(e);
		}

		protected override void OnFormClosed(FormClosedEventArgs e) {
			base.OnFormClosed(e);
			// Only a client form that is still visible is closed from here.
			if (sapForm != null && sapForm.Visible)
				sapForm.Close();
		}
		#endregion
		#region Manage forms dimensions
		//Position offset
		protected static int positionOffset = 0;

		/// <summary>
		/// Cascades new windows: each call adds 25, resetting first once past 250. Example: 250
		/// gives 275; the next call resets to 0 and returns 25. The offset is static, so all
		/// instances share it.
		/// </summary>
		protected virtual Rectangle GetInitialDimensions() {
			if(positionOffset>250)
				positionOffset = 0;
			positionOffset+=25;

			return new Rectangle(positionOffset,positionOffset, Width, Height);
		}

		/// <summary>
		/// GetWindowRect fills left, top, right, bottom into the Rectangle's four fields, so only X
		/// and Y are screen left and top; callers use just those.
		/// </summary>
		protected virtual Rectangle GetFormWindowsAPIRectangle() {
			Rectangle rc = Rectangle.Empty;
			GetWindowRect(Handle.ToInt32(), ref rc);

			return rc;
		}

		protected virtual Rectangle GetFormRectangle() {
			return new Rectangle(Left, Top, Width, Height);
		}

		/// <summary>
		/// Empty form type yields Rectangle.Empty, which SetDimensions treats as do nothing; no
		/// stored record yields the next cascade position with the current size; otherwise the
		/// first record's Dimension.
		/// </summary>
		public virtual Rectangle GetFormDimensions() {
			if(string.IsNullOrEmpty(FormType)) {
				return Rectangle.Empty;
			}

			FormSettings formSettings = new FormSettings();
			// Filters by form type, with single quotes doubled to fit the quoted literal, by the
			// current user, and excludes rows flagged deleted.
			List<IDTO> settings = formSettings.DAO.GetByWhereClause("WHERE U_FormType='"+
			                                                       FormType.Replace("'", "''")+
			                                                       "' AND U_UserId="+
			                                                       B1Connector.GetB1Connector().UserId+
			                                                       " AND U_DeletedF<>'Y'");
			if(settings.Count==0) {
				return GetInitialDimensions();
			}

			return (settings[0] as FormSettings).Dimension;
		}

		/// <summary>
		/// Same lookup as GetFormDimensions; when no record exists, a new one is filled with form
		/// type and user id.
		/// </summary>
		public virtual void SaveFormDimensions() {
			if(string.IsNullOrEmpty(FormType)) {
				return;
			}

			FormSettings formSettings = new FormSettings();
			List<IDTO> settings = formSettings.DAO.GetByWhereClause("WHERE U_FormType='"+
			                                                       FormType.Replace("'", "''")+
			                                                       "' AND U_UserId="+
			                                                       B1Connector.GetB1Connector().UserId+
			                                                       " AND U_DeletedF<>'Y'");
			if(settings.Count==0) {
				formSettings = new FormSettings();
				formSettings.FormType = FormType;
				formSettings.UserId = B1Connector.GetB1Connector().UserId;
			}
			else {
				formSettings = (settings[0] as FormSettings);
			}

			Rectangle rc = GetFormWindowsAPIRectangle();
			Rectangle sapRc = SAPDotNetFormsManager.GetManager().GetSAPDimensions();
			// Stored relative to the client area's top-left. Example: window at (300,200), client
			// area at (100,50) gives (200,150), with the form's current width and height.
			formSettings.Dimension = new Rectangle(rc.X-sapRc.X, rc.Y-sapRc.Y, this.Width, this.Height);

			formSettings.Save();
		}

		public virtual void SetDimensions() {
			Rectangle rc = GetFormDimensions();
			if(rc==Rectangle.Empty)
				return;
			SetDimensionsInSAP(rc);
		}

		/// <summary>
		/// Turns a stored relative rectangle into screen coordinates by adding the client area's
		/// origin.
		/// </summary>
		public virtual void SetDimensionsInSAP(Rectangle rect) {
			// Placed on the form's own thread (Window > Cascade comes from the client's), where the form's
			// position reads back as set.
			if(InvokeRequired) {
				// Re-enters on the form's thread and returns, so the placement below runs only
				// there.
				Invoke(new Action<Rectangle>(SetDimensionsInSAP), rect);
				return;
			}
			Rectangle sapRc = SAPDotNetFormsManager.GetManager().GetSAPDimensions();
			Rectangle r = new Rectangle(sapRc.X+rect.X, sapRc.Y+rect.Y, rect.Width, rect.Height);

			// An offset outside the client area snaps to its left edge; e.g. X 2000 with a client
			// width of 1600 gives r.X equal to sapRc.X.
			if(rect.X>=sapRc.Width || rect.X <0) {
				r.X = sapRc.X;
			}

			if(rect.Y>=sapRc.Height || rect.Y <0) {
				r.Y = sapRc.Y;
			}

			Location = new Point(r.X, r.Y);
			this.Size = new Size(r.Width, r.Height);
			// Subtracts any difference between the requested and the read-back location once.
			// Example: r.X 300 read back as 310 sets 290.
			Location = new Point(r.X-(Location.X-r.X), r.Y-(Location.Y-r.Y));
		}

		/// <summary>
		/// Null when built with savePos false or with the parameterless constructor.
		/// </summary>
		public virtual string FormType {
			get {
				return formType;
			}
		}
		#endregion
		#region Style management
		/// <summary>
		/// Takes effect only when the border appearance is next built.
		/// </summary>
		public virtual DotNetFormStyles WindowStyle {
			get { return windowStyle; }
			set { windowStyle = value; }
		}
		#endregion
		#region Events
		protected override void OnPaintBackground(PaintEventArgs e) {
			base.OnPaintBackground(e);
		}

		/// <summary>
		/// Resizes and moves both go to OnChangeUI so the client's window repaints around this one.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);
			OnChangeUI(e);
		}

		protected override void OnMove(EventArgs e) {
			base.OnMove(e);
			OnChangeUI(e);
		}

		protected virtual void OnChangeUI(EventArgs e) {
			// Redraws the client's main window and all its children immediately.
			CWin32.RedrawWindow(SAPDotNetFormsManager.GetManager().GetSAPHwnd(), IntPtr.Zero, IntPtr.Zero, RDW_ALLCHILDREN|RDW_UPDATENOW);
		}
		#endregion
		#region API Win32 functions
		/// <summary>
		/// Takes the window handle as an int; GetFormWindowsAPIRectangle passes Handle.ToInt32().
		/// </summary>
		[DllImport("user32.dll")]
		static extern int GetWindowRect(int hwnd, ref Rectangle rc);

		static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
		static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
		static readonly IntPtr HWND_TOP = new IntPtr(0);
		static readonly IntPtr HWND_BOTTOM = new IntPtr(1);

		[DllImport("user32.dll")]
		static extern bool SetWindowPos(
			IntPtr hWnd,			// window handle
			IntPtr hWndInsertAfter,	// placement-order handle
			int X,					// horizontal position
			int Y,					// vertical position
			int cx,					// width
			int cy,					// height
			uint uFlags);			// window positioning flags
		#endregion
		#region Styles
		/// <summary>
		/// Read when the handle is created; InsideSAP chooses between the two added style bits.
		/// </summary>
		protected override CreateParams CreateParams {
			get {
				CreateParams retVal = base.CreateParams;
				retVal.Style = retVal.Style|0x16848020;

				if(!InsideSAP) {
					retVal.Style |= 0x00400000;
				}
				else {
					retVal.Style |= 0x40000000; // Turn on WS_CHILD style bit
				}
				retVal.ExStyle |= 0x00000100;
				return retVal;
			}
		}
		#endregion
		#region Border appearances
		public enum DotNetFormStyles {XP=0, Windows2003=1};

			/// <summary>
			/// Builds a fresh appearance each time it is read, so WindowStyle changes apply on the
			/// next read.
			/// </summary>
			protected override CCustomBorderAppearance CreateBorderAppearance {
				get {
					// create appearance instance
					CCustomBorderAppearance retVal = new CCustomBorderAppearance();

					// register borders
					switch(windowStyle) {
						case DotNetFormStyles.XP:
							retVal.BorderTop        = Properties.Resources.border_top;
							retVal.BorderTopLeft    = Properties.Resources.border_top_left;
							retVal.BorderTopRight   = Properties.Resources.border_top_right;
							retVal.BorderRight      = Properties.Resources.border_right;
							retVal.BorderLeft       = Properties.Resources.border_left;
							retVal.BorderBottom     = Properties.Resources.border_bottom;
							retVal.BorderBottomLeft = Properties.Resources.border_bottom_left;
							retVal.BorderBottomRight= Properties.Resources.border_bottom_right;
							// calculate border size
							retVal.BorderSize       = new Padding(
								retVal.BorderLeft.Width,
								retVal.BorderTop.Height,
								retVal.BorderRight.Width,
								retVal.BorderBottom.Height);
							// set resizing method for borders
							retVal.BorderTopSizing    = SizingType.Tile;
							retVal.BorderBottomSizing = SizingType.Tile;
							retVal.BorderLeftSizing   = SizingType.Tile;
							retVal.BorderRightSizing  = SizingType.Tile;

							// register buttons
							retVal.CloseButton.ImageNormal      = Properties.Resources.close;
							retVal.CloseButton.ImageDisabled    = Properties.Resources.close_disabled;
							retVal.CloseButton.ImageActive      = Properties.Resources.close_press;
							retVal.CloseButton.ImageOver        = Properties.Resources.close_hot;
							retVal.MaximizeButton.ImageNormal   = Properties.Resources.maximize;
							retVal.MaximizeButton.ImageDisabled = Properties.Resources.maximize_disabled;
							retVal.MaximizeButton.ImageActive   = Properties.Resources.maximize_press;
							retVal.MaximizeButton.ImageOver     = Properties.Resources.maximize_hot;
							retVal.MinimizeButton.ImageNormal   = Properties.Resources.minimize;
							retVal.MinimizeButton.ImageDisabled = Properties.Resources.minimize_disabled;
							retVal.MinimizeButton.ImageActive   = Properties.Resources.minimize_press;
							retVal.MinimizeButton.ImageOver     = Properties.Resources.minimize_hot;
							retVal.RestoreButton.ImageNormal    = Properties.Resources.restore;
							retVal.RestoreButton.ImageDisabled  = Properties.Resources.restore_disabled;
							retVal.RestoreButton.ImageActive    = Properties.Resources.restore_press;
							retVal.RestoreButton.ImageOver      = Properties.Resources.restore_hot;
							retVal.IconButton.ImageNormal       = Properties.Resources.icon;
							retVal.IconButton.ImageDisabled     = Properties.Resources.icon_disabled;
							retVal.IconButton.ImageActive       = Properties.Resources.icon_press;
							retVal.IconButton.ImageOver         = Properties.Resources.icon_hot;
							// Button size follows the close bitmap, and padding equals the width
							// of the top-right corner bitmap.
							retVal.ButtonSize       = Properties.Resources.close.Size;
							retVal.ButtonPadding    = Properties.Resources.border_top_right.Size.Width;
							retVal.ButtonSpacing    = 4;

							// set title appereance
							retVal.TitleColor       = Color.FromArgb(192, 192, 192);
							retVal.TitleFont        = new Font("Tahoma", 10, FontStyle.Bold);
							// Replaces the bitmap-derived BorderSize above with a fixed padding
							// that has no top border.
							retVal.BorderSize       = new Padding(4, 0, 4, 4);
							retVal.TitleBarSize     = 30;
							break;
						default:
							// register borders
							retVal.BorderTop        = Properties.Resources.small_border_top;
							retVal.BorderTopLeft    = Properties.Resources.small_border_top_left;
							retVal.BorderTopRight   = Properties.Resources.small_border_top_right;
							retVal.BorderRight      = Properties.Resources.small_border_right;
							retVal.BorderLeft       = Properties.Resources.small_border_left;
							retVal.BorderBottom     = Properties.Resources.small_border_bottom;
							retVal.BorderBottomLeft = Properties.Resources.small_border_bottom_left;
							retVal.BorderBottomRight= Properties.Resources.small_border_bottom_right;
							// calculate border size
							retVal.BorderSize       = new Padding(
								retVal.BorderLeft.Width,
								retVal.BorderTop.Height,
								retVal.BorderRight.Width,
								retVal.BorderBottom.Height);
							// set resizing method for borders
							retVal.BorderTopSizing    = SizingType.Tile;
							retVal.BorderBottomSizing = SizingType.Tile;
							retVal.BorderLeftSizing   = SizingType.Tile;
							retVal.BorderRightSizing  = SizingType.Tile;

							// register buttons
							retVal.CloseButton.ImageNormal      = Properties.Resources.small_close;
							retVal.CloseButton.ImageDisabled    = Properties.Resources.small_close_disabled;
							retVal.CloseButton.ImageActive      = Properties.Resources.small_close_press;
							retVal.CloseButton.ImageOver        = Properties.Resources.small_close_hot;
							retVal.MaximizeButton.ImageNormal   = Properties.Resources.small_maximize;
							retVal.MaximizeButton.ImageDisabled = Properties.Resources.small_maximize_disabled;
							retVal.MaximizeButton.ImageActive   = Properties.Resources.small_maximize_press;
							retVal.MaximizeButton.ImageOver     = Properties.Resources.small_maximize_hot;
							retVal.MinimizeButton.ImageNormal   = Properties.Resources.small_minimize;
							retVal.MinimizeButton.ImageDisabled = Properties.Resources.small_minimize_disabled;
							retVal.MinimizeButton.ImageActive   = Properties.Resources.small_minimize_press;
							retVal.MinimizeButton.ImageOver     = Properties.Resources.small_minimize_hot;
							retVal.RestoreButton.ImageNormal    = Properties.Resources.small_restore;
							retVal.RestoreButton.ImageDisabled  = Properties.Resources.small_restore_disabled;
							retVal.RestoreButton.ImageActive    = Properties.Resources.small_restore_press;
							retVal.RestoreButton.ImageOver      = Properties.Resources.small_restore_hot;
							retVal.IconButton.ImageNormal       = Properties.Resources.small_icon;
							retVal.IconButton.ImageDisabled     = Properties.Resources.small_icon_disabled;
							retVal.IconButton.ImageActive       = Properties.Resources.small_icon_press;
							retVal.IconButton.ImageOver         = Properties.Resources.small_icon_hot;
							retVal.ButtonSize       = Properties.Resources.small_close.Size;
							retVal.ButtonPadding    = Properties.Resources.small_border_top_right.Size.Width;
							retVal.ButtonSpacing    = 4;

							// set title appereance
							retVal.TitleColor		= Color.FromArgb(192, 192, 192);
							// Same layout as XP but with the small bitmaps, an 8.25 point title
							// font and a 23 pixel title bar.
							retVal.TitleFont		= new Font("Tahoma", 8.25F, FontStyle.Bold);
							retVal.BorderSize		= new Padding(4, 0, 4, 4);
							retVal.TitleBarSize     = 23;
							break;
					}

					// return appearance
					return retVal;
				}
			}
		#endregion
	}
}
