/*
 * Implements IWMDMLPEntryConverter with all five methods left empty. Each call leaves the entry
 * object, the document and the parameter table unchanged, and no argument is read or checked,
 * including null ones.
 */
using System.Collections;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
    public class StandardWMDMLPConverter : IWMDMLPEntryConverter
    {
        public void SetLPEntryFromParameters(object lpEntryBase, Hashtable additionalParameters)
        {
        }
        public void SetParametersFromLPEntry(object lpEntryBase, Hashtable additionalParameters)
        {
        }
        public void SetLPEntryQuantityForTransfer(object lpEntryBase, Hashtable additionalParameters)
        {
        }
        public void SetLPEntriesForTransfer(object lpDocumnet)
        {
        }
        public void SetLPEntriesForTransferTo(object lpDocumnet)
        {
        }
    }
}
