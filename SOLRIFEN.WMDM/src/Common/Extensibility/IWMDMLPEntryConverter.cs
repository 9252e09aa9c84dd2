/*
 * Copies between license plate entries and parameter Hashtables in both directions, and prepares
 * entries or whole documents for transfer; every entry and document argument is typed object, so
 * implementers must cast.
 */
using System.Collections;
using SOLRIFEN.WMDM.LicensePlating;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
  public interface IWMDMLPEntryConverter
  {
    void SetLPEntryFromParameters(object lpEntryBase, Hashtable additionalParameters);

    void SetParametersFromLPEntry(object lpEntryBase, Hashtable additionalParameters);

    void SetLPEntryQuantityForTransfer(object lpEntryBase, Hashtable additionalParameters);
    void SetLPEntriesForTransfer(object lpDocumnet);
    void SetLPEntriesForTransferTo(object lpDocumnet);
  }
}
