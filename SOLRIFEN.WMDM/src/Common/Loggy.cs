/*
 * Routes the application's diagnostic output through one log4net logger created for the Loggy
 * type. Every static helper checks that the logger exists before writing. The helpers format
 * function entry and exit markers, scanned barcodes, the columns of a data row, a summary of a
 * dataset's tables, and errors. Tracing goes out at debug level, barcodes at info level and errors
 * at error level, so the configured log level decides which lines appear.
 */
using System;
using System.Web.Services;
using System.Data;
using SOLRIFEN.WMDM.Common;
using log4net;
using SOLRIFEN.WMDM.Common.Barcode;


// This is the C# file for Loggy
// as well as extended methods used everywhere to assist
// with logging.

namespace SOLRIFEN.WMDM.Common
{
    public class Loggy
    {
        /// <summary>
        /// This logger is created once when the type initializes and is shared by all helpers, so
        /// their output is attributed to Loggy rather than to the calling class.
        /// </summary>
        static readonly ILog log = LogManager.GetLogger(typeof(Loggy));
        public static ILog Log { get { return log; } }

        public static void LogFunctionEnter(string funcName)
        {
            if (null != Log)
            {
                Log.DebugFormat("Enter Function::{0}", funcName);
            }
        }

        public static void LogFunctionLeave(string funcName)
        {
            if (null != Log)
            {
                Log.DebugFormat("Exit Function::{0}", funcName);
            }
        }

        /// <summary>
        /// A null barcode logs nothing. An ItemBarcode is logged with its item, variant, unit of
        /// measure, serial and lot fields, and any other barcode is logged with its original
        /// scanned text and runtime type.
        /// </summary>
        public static void LogBarcode(Barcode.Barcode barcode)
        {
            if (null != Log)
            {
                if (null != barcode)
                {
                    if (barcode is ItemBarcode)
                    {
                        ItemBarcode iBarcode = barcode as ItemBarcode;
                        Log.InfoFormat("Item barcode: I[{0}] V[{1}] UOM[{2}] S[{3}] L[{4}]",
                                iBarcode.ItemNumber, iBarcode.VariantCode, iBarcode.UnitOfMeasure,
                                iBarcode.SerialNumber, iBarcode.LotNumber);
                    }
                    else
                    {
                        Log.InfoFormat("Barcode scanned: {0}, type {1}",
                                barcode.OriginalBarcode, barcode.GetType());
                    }
                }
            }

        }
        public static void LogDebug(string value)
        {
            if (null != Log)
            {
                Log.Debug(value);
            }
        }
        public static void LogDebugFormat(string value, params object[] values)
        {
            if (null != Log)
            {
                Log.DebugFormat(value, values);
            }
        }

        /// <summary>
        /// Writes one debug line per column of the row's table, pairing each column name with this
        /// row's value; a null row writes nothing.
        /// </summary>
        public static void LogRow(DataRow row)
        {
            if (null != Log)
            {
                if (null != row)
                {
                    foreach (DataColumn column in row.Table.Columns)
                    {
                        Log.DebugFormat("c[{0}] = [{1}]", column.ColumnName, row[column]);
                    }
                }
            }
        }


        public static void LogHighLevelDataSet(NavDataSet navDataSet)
        {
            if (null != Log)
            {
                if (null == navDataSet)
                {
                    Log.DebugFormat("There is no dataset to log.");
                }
                else
                {
                    Log.DebugFormat("Dataset has {0} tables", navDataSet.Tables.Count);
                    int i = 0;
                    // The foreach casts each table to NavTable, so every table in the collection
                    // must be one. With two tables this logs a count of 2, then lines for Table 0
                    // and Table 1.
                    foreach (NavTable table in navDataSet.Tables)
                    {
                        Log.DebugFormat("   Table {0} named [{1}] has {2} rows", i, table.TableName, table.Rows.Count);
                        ++i;
                    }
                }
            }
        }

        public static void LogError(Exception err)
        {
            if (null != Log)
            {
                // The exception is passed as the message object, so the logged text comes from its
                // string form.
                Log.Error(err);
            }
        }
        public static void LogError(string message)
        {
            if (null != Log)
            {
                Log.Error(message);
            }
        }
        public static void LogErrorFormat(string value, params object[] values)
        {
            if (null != Log)
            {
                Log.ErrorFormat(value, values);
            }

        }
    }
}
