/*
 * Parses an activity barcode of the form "number type" (a document number and an integer activity
 * code separated by a space) into a DocumentBarcode. Its DocumentNumber reads and writes
 * ActivityNumber, and log writes the parts at debug level.
 */
using System;
using log4net;
using SOLRIFEN.WMDM.Common;

namespace SOLRIFEN.WMDM.Common.Barcode
{
    public class ActivityBarcode : DocumentBarcode
    {
        /// <summary>
        /// Corresponds to the old Activity Model
        /// </summary>
        public enum ActivityType
        {
            NONE = 0,
            /// <summary>
            /// Goods Receipt
            /// </summary>
            PUT_AWAY = 1,
            /// <summary>
            /// Goods Issue
            /// </summary>
            PICK = 2,
            /// <summary>
            /// Stock Transfer
            /// </summary>
            MOVE = 3,
            /// <summary>
            /// Inventory Goods Receipt
            /// </summary>
            INVENTORY_PUT_AWAY = 4,
            /// <summary>
            /// Inventory Goods Issue
            /// </summary>
            INVENTORY_PICK = 5,
            /// <summary>
            /// These names share values with the five codes above, so PICK, Place and SHIPMENT, for
            /// example, are equal and compare as the same type.
            /// </summary>
            Take = PUT_AWAY,
            Place = PICK,
            Put = MOVE,
            Pick = INVENTORY_PUT_AWAY,
            Deliver = INVENTORY_PICK,
            PutAway = PUT_AWAY,
            Move = MOVE,
            PutAwayNoRouting = INVENTORY_PUT_AWAY,
            PickNoRouting = INVENTORY_PICK,
            RECEIPT = PUT_AWAY,
            SHIPMENT = PICK,
            INVPICK = MOVE,
            INVPUTAWAY_POST = INVENTORY_PUT_AWAY,
            INVPPOST = INVENTORY_PICK,
            Transfer = MOVE,
            Consumption = 6,
            PriceLabelSLT = 7,
            ActivityCount = 8
        }

        public string ActivityNumber { get; set; }
        public ActivityType Type { get { return _type; } }
        /// <summary>
        /// The base constructor assigns DocumentNumber, and this override routes that write to
        /// ActivityNumber. ActivityNumber therefore briefly holds the whole barcode until the
        /// parsing constructor replaces it.
        /// </summary>
        public override string DocumentNumber { get { return this.ActivityNumber; } set { this.ActivityNumber = value; } }
        private ActivityType _type = ActivityType.NONE;

        public ActivityBarcode(string barcode)
            : base(barcode)
        {
            // Splits on single spaces, and a null barcode throws here. Only the first two tokens
            // are read, so "A100 2" gives ActivityNumber "A100" and Type PICK, and any third token
            // is ignored.
            string[] output_array = barcode.Split(' ');
            this.ActivityNumber = string.Empty;
            if (output_array.Length > 1)
            {
                this.ActivityNumber = output_array[0];
                // Convert.ToInt32 throws FormatException when the second token is not numeric.
                this._type = (ActivityType)Convert.ToInt32(output_array[1]);
            }
            else
            {
                throw new FormatException(string.Format("Invalid activity barcode [{0}]", barcode));
            }
        }

        /// <summary>
        /// The stored barcode text joins the number and the enum name rather than its integer code,
        /// and no parsing takes place here.
        /// </summary>
        public ActivityBarcode(string sHeaderNumber, ActivityType activityType)
            : base(sHeaderNumber + " " + activityType.ToString())
        {
            this.ActivityNumber = sHeaderNumber;
            this._type = activityType;
        }

        public override void log(ILog log)
        {
            // A null logger is skipped, and nothing is written unless debug logging is enabled.
            if (null != log)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("** Activity Barcode Information ** ");
                    log.DebugFormat("Type --> {0}", Type);
                    log.DebugFormat("Number --> {0}", ActivityNumber);
                    log.DebugFormat("Barcode Data --> {0}", OriginalBarcode);
                }
            }
        }

    }
}
