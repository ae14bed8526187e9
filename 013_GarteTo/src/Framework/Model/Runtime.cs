using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GarteTo.Framework.Model.Viewing;

namespace GarteTo.Framework.Model.Runtime
{
	/// <summary>
	/// The run-time tool: hands the mouse to the active elements under it (enter, leave, move, down, up).
	/// </summary>
	[ComVisible(true)]
	public class PickTool : Tool
	{
		private IElement hot;
		private IElement captured;

		public PickTool(ViewManager manager)
			: base(manager)
		{
		}

		private IElement GetElementAt(MouseArguments args)
		{
			return Manager.View.GetElementAt(args.Position);
		}

		public override void Deactivate()
		{
			hot = null;
			captured = null;
		}

		public override void MouseMove(MouseArguments args)
		{
			IElement element = captured != null ? captured : GetElementAt(args);
			if (element != hot)
			{
				if (hot is IActiveElement)
					((IActiveElement)hot).DoMouseLeave(args);
				hot = element;
				if (hot is IActiveElement)
					((IActiveElement)hot).DoMouseEnter(args);
			}
			if (hot is IActiveElement)
				((IActiveElement)hot).DoMouseMove(args);
		}

		public override void MouseDown(MouseArguments args)
		{
			IElement element = GetElementAt(args);
			captured = element;
			if (element is IActiveElement)
				((IActiveElement)element).DoMouseDown(args);
		}

		public override void MouseUp(MouseArguments args)
		{
			IElement element = captured != null ? captured : GetElementAt(args);
			captured = null;
			if (element is IActiveElement)
				((IActiveElement)element).DoMouseUp(args);
		}

		public override void MouseLeave(MouseArguments args)
		{
			if (captured == null && hot is IActiveElement)
				((IActiveElement)hot).DoMouseLeave(args);
			if (captured == null)
				hot = null;
		}
	}
}
