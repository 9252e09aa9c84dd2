/*
 * Parses a badge scan into a name and an optional password by splitting the raw text on single
 * spaces, and logs only the name at debug level.
 */
using System;

namespace SOLRIFEN.WMDM.Common.Barcode
{
    public class BadgeBarcode : Barcode
    {
        private string _name;
        private string _password;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public BadgeBarcode(string barcode)
            : base(barcode)
        {
            Name = string.Empty;
            Password = string.Empty;
            // Only exact one- or two-token splits are used: "abc 1234" gives name "abc" and
            // password "1234", while "a b c" or "a  b" (double space) yields three tokens and
            // leaves both empty.
            string[] tokens = barcode.Split(' ');
            if (tokens.Length == 2)
            {
                Name = tokens[0].Trim();
                Password = tokens[1].Trim();
            }
            else if (tokens.Length == 1)
            {
                Name = tokens[0].Trim();
            }
        }
        
        public override void log(log4net.ILog log)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("** Badge Barcode Information ** ");
                log.DebugFormat("Name --> {0}", Name);
            }
        }
    }
}
