/*
 * Lets code read the usual fields of a server line row as calls on the row, such as row.GetItem(),
 * instead of NavTable.GetItem(row). Every method passes its arguments straight to the NavTable
 * helper of the same name and returns what that helper returns. None of them adds a check, so a
 * missing column, DBNull or null row behaves exactly as it does in NavTable.
 */
using System.Data;
using SOLRIFEN.WMDM.Common;

namespace SOLRIFEN.WMDM.Data
{
    /// <summary>
    /// Reads fields of a server data row through the NavTable helpers, called on the row itself.
    /// </summary>
    public static class NavRowExtensions
    {
        public static string GetConsumedItem(this DataRow row) { return NavTable.GetConsumedItem(row); }

        public static string GetConsumedSerial(this DataRow row) { return NavTable.GetConsumedSerial(row); }

        public static string GetConsumedLot(this DataRow row) { return NavTable.GetConsumedLot(row); }

        public static string GetItem(this DataRow row) { return NavTable.GetItem(row); }

        public static string GetVariant(this DataRow row) { return NavTable.GetVariant(row); }

        public static string GetBin(this DataRow row) { return NavTable.GetBin(row); }

        public static string GetUOM(this DataRow row) { return NavTable.GetUOM(row); }

        public static string GetDescription(this DataRow row) { return NavTable.GetDescription(row); }

        /// <summary>
        /// The flag is handed on unchanged; NavTable decides what it adds to the description.
        /// </summary>
        public static string GetDescription(this DataRow row, bool getExtraDescription) { return NavTable.GetDescription(row, getExtraDescription); }

        public static string GetDescription2(this DataRow row) { return NavTable.GetDescription2(row); }

        public static int GetLineNo(this DataRow row) { return NavTable.GetLineNo(row); }

        /// <summary>
        /// The column name goes to NavTable unchanged, while the typed getters above leave the
        /// choice of column to NavTable.
        /// </summary>
        public static int GetIntValue(this DataRow row, string column) { return NavTable.GetIntValue(row, column); }

        public static decimal GetQuantity(this DataRow row) { return NavTable.GetQuantity(row); }

        public static decimal GetRemainingQuantity(this DataRow row) { return NavTable.GetRemainingQuantity(row); }

        public static decimal GetUsedQuantity(this DataRow row) { return NavTable.GetUsedQuantity(row); }

        public static decimal GetDecimalValue(this DataRow row, string column) { return NavTable.GetDecimalValue(row, column); }
    }
}
