/*
 * Lets a designer user edit a ReportManager's data sources and report slots in a modal dialog,
 * then writes the outcome back inside one designer transaction. The default action and the single
 * designer verb both end in ExecuteEditor. Only an OK result changes the component. Any other
 * result, or a failure while applying the changes, cancels the transaction, so the edit is rolled
 * back as one unit. AssociatedComponents exposes the manager's report slots to the host.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Windows.Forms;
using GarteTo.Framework.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

using GarteTo.Reporting.Components;
using System.Drawing.Design;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.Data;


namespace GarteTo.Reporting.Components.Design
{
	/// <summary>
	/// Provides a custom designer for the <see cref="ReportManager"/>.
	/// </summary>
	[GarteTo.Framework.ExcludeDocumentation]
	public class ReportManagerDesigner : ComponentDesigner
	{
		/// <summary>
		/// Double-clicking the component in the designer opens the same editor as the verb.
		/// </summary>
		public override void DoDefaultAction()
		{
			ExecuteEditor();
		}

		/// <summary>
		/// Gets a collection of <see cref="T:System.ComponentModel.Design.DesignerVerb" /> objects.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// A <see cref="T:System.ComponentModel.Design.DesignerVerbCollection" /> object.
		/// </returns>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				// The verb text is looked up in the current language, with "Run Editor" as the
				// fallback, and a new collection is built on every get.
				DesignerVerb[] verbs = new DesignerVerb[]{
					new DesignerVerb(Language.CurrentLanguage.GetString("Reporting.ReportDesigner", "RunEditor", "Run Editor"), new EventHandler(RunEditor))
				};
				return new DesignerVerbCollection(verbs);
			}
		}


		private void RunEditor(object sender, EventArgs e)
		{
			ExecuteEditor();
		}

		private void ExecuteEditor()
		{
			ReportManager manager = Component as ReportManager;
			IDesignerHost host = GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as IDesignerHost;
			// The transaction groups every change below, so Commit or Cancel applies or rolls back
			// together the data source change, the rewrite of the slot list and the component
			// deletions.
			DesignerTransaction transaction = host.CreateTransaction();

			try
			{
				using (ReportManagerEditorForm dlg = new ReportManagerEditorForm())
				{
					dlg.Manager = manager;
					dlg.Host = host;
					// A component without a site has no reference service, and the dialog then
					// runs without one.
					if (Component.Site != null)
					{
						IReferenceService rs = Component.Site.GetService(typeof(IReferenceService)) as IReferenceService;
						if (rs != null)
						{
							dlg.ReferenceService = rs;
						}
					}
					
					DialogResult res = dlg.ShowDialog();
					if (res == DialogResult.OK)
					{
						try
						{
							if (dlg.IsObjectPointerCollectionChange)
							{
								// Setting the value through the PropertyDescriptor raises the
								// designer's component-change notifications for DataSources.
								PropertyDescriptor prop = TypeDescriptor.GetProperties(manager)["DataSources"];
								prop.SetValue(manager, dlg.Objects);
							}

							// A deletion by itself also forces the slot list to be rewritten, so
							// Reports is refreshed even when no other slot changed.
							bool isReportDeleted = dlg.DeleteReports != null && dlg.DeleteReports.Count > 0;
							if (dlg.IsReportSlotCollectionChange || isReportDeleted)
							{
								PropertyDescriptor prop = TypeDescriptor.GetProperties(manager)["Reports"];
								RaiseComponentChanging(prop);
								ReportSlotCollection oldValue = manager.Reports;
								// The list is rebuilt in the dialog's order, and
								// RaiseComponentChanging and RaiseComponentChanged around it let
								// the host record the change.
								manager.Reports.Clear();
									foreach (ReportSlot slot in dlg.ReportCollection)
								{
									manager.Reports.Add(slot);
								}
								RaiseComponentChanged(prop, oldValue, manager.Reports);
							}

							// Slots are destroyed only after they have left Reports, so the host
							// removes components the manager no longer lists.
							if (isReportDeleted)
							{
								foreach (ReportSlot toDelete in dlg.DeleteReports)
								{
									host.DestroyComponent(toDelete);
								}
							}

							transaction.Commit();
						}
						catch (Exception ex)
						{
							// A failure while applying is shown to the user, and the transaction
							// is cancelled, rolling back whatever was already applied.
							MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							transaction.Cancel();
						}
					}
					else
					{
						transaction.Cancel();
					}
				}
			}
			catch (Exception exc)
			{
				// Errors from creating or running the dialog itself are only reported to the user.
				MessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#region ComponentDesigner Members
		/// <summary>
		/// When overridden in a derived class, gets the design-time components that are associated with the component.
		/// </summary>
		/// <value></value>
		/// <returns>A collection containing all of the components that the <see cref="T:System.ComponentModel.Design.ComponentDesigner"/> manages.</returns>
		public override System.Collections.ICollection AssociatedComponents
		{
			get
			{
				// When the component is not a ReportManager, the base set is returned.
				ReportManager manager = Component as ReportManager;
				if (manager != null)
				{
					return manager.Reports;
				}
				return base.AssociatedComponents;
			}
		}
		#endregion
	}
}
