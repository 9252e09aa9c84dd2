/*
 * Supplies default license-plate transfer checks. The transfer check and the entry check both pass
 * unconditionally. The transfer-dialog query reports that the dialog is needed and that processing
 * may go on.
 */
using System.Collections;
using SOLRIFEN.WMDM.LicensePlating;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
    public class StandardWMDMCheckLPTransfer : SOLRIFEN.WMDM.Common.Extensibility.IWMDMCheckLPTransfer
    {
        #region IWMDMCheckLPTransfer Members


        public bool PerformLPTransferCheck(EnvironmentAwareForm parentForm, object lpDocument, Hashtable additionalParameters)
        {
            return true;
        }

        public bool PerformLPEntryCheck(EnvironmentAwareForm parentForm, object lpDocument, object lpEntry, Hashtable additionalParameters)
        {
            return true;
        }


        public bool GetNeedToShowTransferDialog(LPDocument lpDocument, out bool proceed)
        {
            // An out parameter must be assigned on every path, so proceed is set here. The caller
            // gets true for both the flag and the return value.
            proceed = true;
            return true;
        }

        #endregion
    }
}
