/*
 * Base of the report object model, holding a component name and a hook for collecting scripts. The
 * parameterless GetScripts creates an empty collection and fills it through the virtual overload,
 * so a subclass decides what is collected; the base adds nothing.
 */
using System;
using GarteTo.Framework.Serialization;
using System.ComponentModel;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.Rendering;

namespace GarteTo.Reporting.DOM
{
    /// <summary>
    /// Represents a named report component.
    /// </summary>
	public class ReportComponent
	{
		#region Name
		private string name = String.Empty;

		/// <summary>
		/// Indicates the name of the component.
		/// </summary>
		[XSerializable]
		[DefaultValue("")]
		[Category("Design")]
		[LocalizableDescription("Reporting.Descriptions", "ReportComponent.Name",
			 "Indicates the name of the component.")]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		#endregion
		#region GetScripts method
		public virtual void GetScripts(ScriptInfoCollection scripts)
		{
			//do nothing
		}
		/// <summary>
		/// Convenience entry point: it supplies a fresh collection, so the result holds only what
		/// this component and its overrides add.
		/// </summary>
		public ScriptInfoCollection GetScripts()
		{
			ScriptInfoCollection result = new ScriptInfoCollection();
			GetScripts(result);
			return result;
		}
		#endregion
	}
}
