/*
 * Shows a picture dialog for a workflow step entirely inside the constructor: it reads picture
 * settings from the context table, stores the context on the workflow form, then shows the dialog
 * modally, passing any error to the shared exception handler.
 */
using System;
using System.Collections;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
	public class ShowPictureBlock
	{
		#region properties

		private DocumentWorkflowForm _form;
		private int _panelWidth;
		private int _itemWidth;

		// transfer context from previous to this form
		Hashtable sourceContext { get; set; }
		MiscDataManager.FieldsToUpdate fields = new MiscDataManager.FieldsToUpdate();

		#endregion

		#region init


		public ShowPictureBlock(DocumentWorkflowForm documentWorkflowForm, Hashtable context)
		{
			// A Hashtable gives null for a missing key and Convert.ToString turns that null into
			// an empty string, so absent settings reach the dialog as empty text.
			string getFilename = Convert.ToString(context["getfilename"]);
			string imageBlob = Convert.ToString(context["imageblob"]);
			string displayTime = Convert.ToString(context["displaytime"]);
			string enabled = Convert.ToString(context["enabled"]);

			_form = documentWorkflowForm;
			_panelWidth = _form.Width;

			this.sourceContext = context;
			_form.FormContext = this.sourceContext;

			try
			{
				ShowPictureForm form = new ShowPictureForm(_form, displayTime, getFilename, imageBlob);
				form.ShowDialog();
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}
		#endregion init

	}
}
