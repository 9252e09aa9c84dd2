/*
 * Wraps a scanned barcode whose entire text becomes the template name, and can write that name
 * with the OriginalBarcode value from the base class to a log4net logger.
 */
using log4net;
using SOLRIFEN.WMDM.Common.Barcode;

namespace SOLRIFEN.WMDM.Common.Barcode
{
    public class LPTemplateBarcode : Barcode
    {
        private string _templateName;

        public string TemplateName
        {
            get { return _templateName; }
            set { _templateName = value; }
        }       

        public LPTemplateBarcode(string barcode)
            : base(barcode)
        {
            // The template name is the full barcode text, not parsed or trimmed.
            TemplateName = barcode;
        }    

        // Useful to dump the barcode in the console
        // Only available if the log is in debug

        public override void log(ILog log)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("** License Template Barcode Information ** ");
                log.DebugFormat("Template Name --> {0}", TemplateName);
                log.DebugFormat("Barcode Data --> {0}", OriginalBarcode);
            }
        }
    }
}
