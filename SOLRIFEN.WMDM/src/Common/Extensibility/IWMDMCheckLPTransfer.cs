/*
 * Contract for license plate transfer checks; each check returns a bool, and
 * GetNeedToShowTransferDialog also reports through an out parameter whether to proceed.
 */
using System.Collections;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
  public interface IWMDMCheckLPTransfer
  {
    bool PerformLPTransferCheck(EnvironmentAwareForm parentForm, object lpDocument, Hashtable additionalParameters);

    bool PerformLPEntryCheck(EnvironmentAwareForm parentForm, object lpDocument, object lpEntry, Hashtable additionalParameters);

    bool GetNeedToShowTransferDialog(SOLRIFEN.WMDM.LicensePlating.LPDocument lpDocument, out bool proceed);
  }
}
