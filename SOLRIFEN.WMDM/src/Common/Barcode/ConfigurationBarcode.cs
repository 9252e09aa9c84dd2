/*
 * Sorts a scanned configuration barcode into raw XML, escaped XML, a reload command, a key=value
 * pair, or a key=value pair with a reload prefix, and applies it to the shared ConfigManager
 * instance. The constructor settles the type once, trying each form in that order.
 * UpdateConfiguration() wraps the work in a progress dialog. The overload that takes a type
 * dispatches on it and calls itself for the combined cases. Every branch that changes settings
 * ends with ConfigManager.SaveXML.
 */
using System;
using System.Xml;

namespace SOLRIFEN.WMDM.Common.Barcode
{
  public class ConfigurationBarcode : Barcode
  {
    private String fConfigXml;
    private String key;
    private String val;
    private ConfigurationBarcodeType fConfigurationType;

    public String ConfigXml { get { return fConfigXml; } set { fConfigXml = value; } }
    public String KeySetting { get { return key; } set { key = value; } }
    public String ValueSetting { get { return val; } set { val = value; } }
    public ConfigurationBarcodeType ConfigurationType { get { return fConfigurationType; } set { fConfigurationType = value; } }
    
    private const String ReloadCommand = "RELOAD";
    private const string ReloadWithKeyCommand = "RLDKEY";

    public ConfigurationBarcode(String barcode)
      :base(barcode)
    {
      // Unknown stays in place only if one of the checks below throws before a type is assigned.
      ConfigurationType = ConfigurationBarcodeType.Unknown;
      ConfigXml = barcode;
      // If no new tags added then try a switch off XML
      if (!isValidXML())
      {
        Loggy.Log.DebugFormat("Not valid XML, try escaped XML", barcode);
        // If this unescaped text still fails to parse, ConfigXml keeps it anyway, even though the
        // type then becomes a command or a key pair.
        ConfigXml = ConfigXml.Replace("&lt;", "<").Replace("&gt;", ">");
        // if theres still invalid XML, maybe its a command
        if (!isValidXML())
        {
          Loggy.Log.DebugFormat("Not valid escaped XML, will try command", barcode);
          // The trimmed upper-case copy is used only for the comparisons, so " reload " matches
          // RELOAD. The key/value text is still cut from the original barcode.
          String upper = barcode.ToUpper().Trim();
          if (upper.Equals(ReloadCommand, StringComparison.InvariantCultureIgnoreCase))
          {
            Loggy.Log.DebugFormat("Is a command", barcode);
            ConfigurationType = ConfigurationBarcodeType.Command;
          }
          else if (upper.StartsWith(ReloadWithKeyCommand, StringComparison.InvariantCultureIgnoreCase))
          {
            Loggy.Log.DebugFormat("Is a key and a command", barcode);
            // For example, "RLDKEYtimeout=30" leaves "timeout=30" for configureKeyPair.
            barcode = barcode.Substring(ReloadWithKeyCommand.Length);
            configureKeyPair(barcode);
            ConfigurationType = ConfigurationBarcodeType.KeyPairAndCommand;
          }
          else // value will be added at a higher level
          {
            Loggy.Log.DebugFormat("Is an individual key/value setting.", barcode);
            // Text without an '=' leaves KeySetting null, and the KeyPair branch later logs that
            // there is nothing to act upon.
            configureKeyPair(barcode);
            ConfigurationType = ConfigurationBarcodeType.KeyPair;
          }
        }
        else
        {
          Loggy.Log.DebugFormat("Is escaped XML", barcode);
          ConfigurationType = ConfigurationBarcodeType.Xml;
        }
      }
      else
      {
        Loggy.Log.DebugFormat("Is directly valid XML", barcode);
        ConfigurationType = ConfigurationBarcodeType.Xml;
      }
      Loggy.Log.DebugFormat("done configuration barcode determination", barcode);
    }

    private void configureKeyPair(String barcode)
    {
      // pos > 0 requires a non-empty key, so "=x" sets nothing. "Printer=LPT1" gives key "printer"
      // and value "LPT1", and only the key is lower-cased.
      int pos = barcode.IndexOf('=');
      if (pos > 0 && pos < barcode.Length)
      {
        KeySetting = Convert.ToString(barcode.Substring(0, pos)).ToLower();
        ValueSetting = barcode.Substring(pos + 1);
        Loggy.Log.DebugFormat("Setting is [{0}]", KeySetting);
        // A value such as "!B64..." is base64-decoded after the four-character prefix and read as
        // UTF-16 little-endian text. Invalid base64 throws FormatException out of the constructor.
        if (ValueSetting.StartsWith("!B64"))
        {
          ValueSetting = ValueSetting.Substring(4);
          byte[] bytes = Convert.FromBase64String(ValueSetting);
          ValueSetting = System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length);
          Loggy.Log.DebugFormat("Base64 setting is [{0}]", KeySetting);
        }
      }
    }

    private bool isValidXML()
    {
      bool result = false;
      XmlDocument doc = new XmlDocument();
      // With no resolver, LoadXml does not fetch external DTDs or entities while testing the text.
      doc.XmlResolver = null;
      try
      {
        doc.LoadXml(ConfigXml);
        result = true;
      }
      catch (XmlException)
      {
        result = false;
      }
      return result;
    }

    public bool UpdateConfiguration()
    {
      bool result = false;
      try
      {
        // HideProgress in the finally block runs even when the update throws, so the dialog never
        // stays on screen.
        ProgressDialog.ShowProgress();
        ProgressDialog.SetLevelOneDetails("Configure...");
        result = UpdateConfiguration(ConfigurationType);
      }
      finally
      {
        ProgressDialog.HideProgress();
      }
      return result;
    }

    /// <summary>
    /// An integration hook to allow exteranl processes to handle business rules for configuraiton updates.
    /// </summary>
    /// <param name="barcodeType">The barcode type to act on</param>
    /// <returns>True if exit without exit</returns>
    public bool UpdateConfiguration(ConfigurationBarcodeType barcodeType)
    {
      bool result = false;
      switch (barcodeType)
      {
        case ConfigurationBarcodeType.KeyPairAndCommand:
          // The pair is written first so that the following Command branch saves it.
          UpdateConfiguration(ConfigurationBarcodeType.KeyPair);
          UpdateConfiguration(ConfigurationBarcodeType.Command);
          result = true;
          break;
        case ConfigurationBarcodeType.Command:
          // Saves the current in-memory configuration. No reload happens here.
          Loggy.Log.DebugFormat("Saved, and needs reset");
          ProgressDialog.SetLevelOneDetails("Saving change...");
          ConfigManager.Instance.SaveXML();
          result = true;
          break;
        case ConfigurationBarcodeType.Xml:
          Loggy.Log.DebugFormat("Updating from XML ");
          updateConfigurationFromXMLBarcode();
          result = true;
          break;
        case ConfigurationBarcodeType.KeyPair:
          if (KeySetting == null)
          {
            Loggy.Log.Error("Nothing to act upon.");
            break;
          }
          Loggy.Log.DebugFormat("Updating from key value.");
          Loggy.Log.DebugFormat("Set [{0}]", KeySetting);
          ProgressDialog.SetLevelOneDetails(String.Format("Configure {0}",KeySetting));
          ConfigManager.Instance.SetValueInConfigFile(KeySetting.ToLower(), ValueSetting);
          // The Command branch already saves, so the configuration is written twice. This branch
          // returns false even on success, while the same work reached through KeyPairAndCommand
          // returns true.
          UpdateConfiguration(ConfigurationBarcodeType.Command);
          ConfigManager.Instance.SaveXML();
          result = false;
          break;
        default:
          Loggy.Log.Error("Nothing to act upon.");
          break;
      }
      return result;
    }

    private void updateConfigurationFromXMLBarcode()
    {
      try
      {
        // Failures are logged and shown to the user, not thrown, so the Xml branch still returns
        // true.
        ConfigManager.Instance.updateFromXMLString(ConfigXml);
        ConfigManager.Instance.SaveXML();
      }
      catch (Exception ex)
      {
        Loggy.Log.Error(ex);
        HelperFunctions.ShowError("The configuration barcode could not be read, please try re-generating the barcode.");
      }
    }

    public override void log(log4net.ILog log)
    {
      // A null logger is ignored. Otherwise the barcode text, unescaped if that step ran, is
      // written at debug level.
      if (null != log)
      {
        log.DebugFormat(this.ConfigXml);
      }
    }
  }
}
