using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using GarteTo.Framework;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Model.Design;
using GarteTo.Instrumentation.Windows.Forms;
using GarteTo.Framework.Expressions.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;

namespace GarteTo.Instrumentation.Windows.Forms.Design
{
	/// <summary>
	/// Represents a service that gives design-time access to Instrumentation.
	/// </summary>
	[ExcludeDocumentation, ComVisible(true),
	ToolboxItem(false)]
	public class InstrumentationDesignerService : GarteTo.Framework.Model.Design.DesignerService
	{
		/// <summary>
		/// Creates a new instance with specified IContainer.
		/// </summary>
		/// <param name="container">A container to create instance with.</param>
		public InstrumentationDesignerService(IContainer container) : base(container)
		{
			// Both constructors set up the selection designer, so it exists whichever one is used.
			InitServices();
		}
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		public InstrumentationDesignerService() : base()
		{
			InitServices();
		}
		#region services
		private void InitServices()
		{
			// The selection designer is bound to this service and creates
			// InstrumentationSelectionDesigner instances.
			this.selectionDesigner = new SelectionDesignerService(
				this, typeof(InstrumentationSelectionDesigner));
		}
		#endregion

		#region expressions
		/// <summary>
		/// Stays null until ExpressionData is assigned.
		/// </summary>
		private IExpressionDataService expressionDataService = null;

		/// <summary>
		/// Provides expression information about identifiers and functions.
		/// </summary>
		[Browsable(false)]
		public IExpressionDataService ExpressionData
		{
			get
			{
				return expressionDataService;
			}
			set
			{
                expressionDataService = value;
			}
		}
		#endregion

		#region IMeasureUnitService
		/// <summary>
		/// One MeasureUnitService is owned by this instance. The MeasureUnit property and
		/// IMeasureUnitService requests share it, so a change made through either is seen by both.
		/// </summary>
		private MeasureUnitService measureUnitService = new MeasureUnitService();
		/// <summary>
		/// Returns or sets preferable measure units of the <see cref="Instrumentation"/>. 
		/// </summary>
		public Unit MeasureUnit
		{
			get
			{
				return this.measureUnitService.MeasureUnit;
			}
			set
			{
				this.measureUnitService.MeasureUnit = value;
			}
		}
		#endregion
		#region GetService
		private ISelectionDesignerService selectionDesigner;

		/// <summary>
		/// Returns the requested service.
		/// </summary>
		/// <param name="service">A service type.</param>
		/// <returns>Returns the requested service.</returns>
		protected override object GetService(Type service)
		{
			// These three service types are answered here; every other type goes to the base
			// service.
			if (service == typeof(ISelectionDesignerService))
			{
				return this.selectionDesigner;
			}
			else if (service == typeof(IMeasureUnitService))
			{
				return this.measureUnitService;
			}
			else if (service == typeof(IExpressionDataService))
			{
				// The request is forwarded to the assigned object's own GetService rather than
				// returning that object itself.
				return this.expressionDataService.GetService(service);
			}
			else
				return base.GetService(service);
		}
		#endregion
	}
}
