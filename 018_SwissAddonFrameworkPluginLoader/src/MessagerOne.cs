using SwissAddonFramework.Messaging;

namespace SwissAddonFramework.LoadMessager
{
	/// <summary>The progress line shown while plugins load (on the client's status bar).</summary>
	public class MessagerOne
	{
		private static string message;
		private static bool inBackground;

		public static string Message
		{
			get { return message; }
			set
			{
				message = value;
				Debug.WriteMessage(value, Debug.DebugLevel.INFO);
				if (!inBackground)
				{
					B1Connector.GetB1Connector().Application.StatusBar.SetText(value, SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
				}
			}
		}

		/// <summary>Hides the progress line while a dialog is shown.</summary>
		public static void ToBackground()
		{
			inBackground = true;
		}

		public static void ToForeground()
		{
			inBackground = false;
		}
	}
}
