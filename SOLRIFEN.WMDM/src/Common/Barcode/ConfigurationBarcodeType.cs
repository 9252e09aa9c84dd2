/*
 * Lists the kinds of configuration barcode, with Unknown as the zero default.
 */
namespace SOLRIFEN.WMDM.Common.Barcode
{
  public enum ConfigurationBarcodeType
  {
    Unknown = 0,
    Xml = 1,
    KeyPair = 2,
    Command = 3,
    KeyPairAndCommand = 4
  }
}
