/*
 * Carries the context of one decision (the menu form, the scanned item barcode and a details row,
 * plus an optional decisions list) and passes it to a DecisionSupportForm shown as a dialog. The
 * constructor sets the three contexts only, so LastWMDMDecisionsList has to be assigned before
 * ShowDecision or the form gets null.
 */
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Common.Barcode;
using System.Data;
using SOLRIFEN.WMDM.Common.Decisions;

namespace SOLRIFEN.WMDM.Common.Decisions
{
	public class DecisionSupportHelper
	{
		private MenuForm lastDecisionFormContext;
		public MenuForm LastDecisionFormContext
		{
			get { return lastDecisionFormContext; }
			set { lastDecisionFormContext = value; }
		}

		private ItemBarcode lastDecisionItemContext;
		public ItemBarcode LastDecisionItemContext
		{
			get { return lastDecisionItemContext; }
			set { lastDecisionItemContext = value; }
		}

		private DataRow lastDecisionDetailsContext;
		public DataRow LastDecisionDetailsContext
		{
			get { return lastDecisionDetailsContext; }
			set { lastDecisionDetailsContext = value; }
		}

		private NavDataSet lastWMDMDecisionsList;
		public NavDataSet LastWMDMDecisionsList
		{
			get { return lastWMDMDecisionsList; }
			set { lastWMDMDecisionsList = value; }
		}

		public DecisionSupportHelper(MenuForm menuForm, ItemBarcode itemBarcode, 
			DataRow row)
		{
			this.LastDecisionFormContext = menuForm;
			this.LastDecisionItemContext = itemBarcode;
			this.LastDecisionDetailsContext = row;

		}

		/// <summary>
		/// Copies all four context values onto a new form and shows it over
		/// EnvironmentAwareForm.LastKnownActiveForm; the dialog result is discarded and the form is
		/// disposed as soon as the call returns.
		/// </summary>
		public void ShowDecision()
		{
			// Now we show and wait.
			DecisionSupportForm wf = new DecisionSupportForm();
			wf.DecisionFormContext = LastDecisionFormContext;
			wf.DecisionItemContext = LastDecisionItemContext;
			wf.DecisionDetailsContext = LastDecisionDetailsContext;
			wf.DecisionsList = LastWMDMDecisionsList;
			wf.ShowEnvironmentAwareDialog( EnvironmentAwareForm.LastKnownActiveForm );
			wf.Dispose();
			wf = null;

		}
	}
}
