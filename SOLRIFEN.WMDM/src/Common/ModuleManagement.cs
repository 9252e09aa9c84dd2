/*
 * Turns a module choice, a menu number or a scanned barcode into a form type, loading that type by
 * reflection from a module assembly or taking it straight from the executing assembly, then shows
 * it as a modal dialog. Every entry point ends in the main StartModule overload, which picks the
 * type and hands it to StartStandardFormModule. That method builds the form, gives it a starting
 * barcode, the navigation context and a subtype, shows it, and on success may call
 * StartModuleFromBarcode again with the barcode the form leaves for the next screen. After each
 * dialog it clears the shared EnvironmentAwareForm.LastKnownActiveForm and disposes the form.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Common.Exceptions;

namespace SOLRIFEN.WMDM.Common
{
	/// <summary>
	/// Used to manage the assembly aspects of our modules (Receiving, Shipping, etc.)
	/// </summary>
	public static class ModuleManagement
	{
		/// <summary>
		/// These values only drive IsModuleIncluded's file check; the forms themselves are chosen
		/// by MenuForm.
		/// </summary>
		public enum Modules
		{
			INVENTORY_INQUIRY,
			WAREHOUSE_ACTIVITIES,
			PHYSICAL_INVENTORY,
			PRODUCTION,
			RECEIVING,
			SHIPPING,
			LICENSE_PLATING,
			SCRATCHPAD
		}

		/// <summary>
		/// Inventory inquiry and license plating map to an empty file name, so they always report
		/// as included. This matches StartModule, which takes their forms from the executing
		/// assembly rather than loading a separate dll.
		/// </summary>
		public static bool IsModuleIncluded(Modules eModule)
		{
			// build string manually so we don't go digging in config keys for all modules
			//
			string sListenFolder = CommonFunctions.FindAssemblyDirectory();
			string sFilename = "";
			switch (eModule)
			{
				case Modules.INVENTORY_INQUIRY:
					sFilename = String.Empty;
					break;
				case Modules.WAREHOUSE_ACTIVITIES:
					sFilename = "warehouseactivities.dll";
					break;
				case Modules.PHYSICAL_INVENTORY:
					sFilename = "physicalinventory.dll";
					break;
				case Modules.PRODUCTION:
					sFilename = "production.dll";
					break;
				case Modules.RECEIVING:
					sFilename = "receiving.dll";
					break;
				case Modules.SHIPPING:
					sFilename = "shipping.dll";
					break;
				case Modules.LICENSE_PLATING:
					sFilename = String.Empty;
					break;
				case Modules.SCRATCHPAD:
					sFilename = "scratchpad.dll";
					break;
			}

			// If the name is blank, then the module MUST be included!
			//
			if (String.IsNullOrEmpty(sFilename))
				return true;

            // For example, RECEIVING checks for "receiving.dll" at the path
            // GetFileInAssemblyLocation builds; the result is true only if that file exists.
            return File.Exists(CommonFunctions.GetFileInAssemblyLocation(sFilename));
		}

		/// <summary>
		/// Open a module (form UI flow when item barcode is set) given a barcode and pass it data as application context.
		/// </summary>
		/// <param name="barcode"></param>
		/// <param name="owner"></param>
		/// <param name="context"></param>
		/// <returns>true if it can be started and ok, false if it is started and cancelled</returns>
		public static bool StartModuleFromBarcode(Barcode.Barcode barcode, Form owner, Hashtable context)
		{
			// Starts as true, so a barcode that matches none of the type tests opens nothing and
			// still reports success.
			bool rv = true;
			object nullSubtype = null;

			// The tests run in order and the first match wins, so a barcode class that satisfies
			// more than one test goes to the earlier branch.
			if (barcode is LPBarcode || barcode is LPTemplateBarcode)
			{
				// No subtype is passed here, but for the warehouse activity forms StartModule
				// replaces it with the activity type.
				rv = ModuleManagement.StartModule(SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.LicensePlate, owner, context, barcode, nullSubtype);
			}
			else if (barcode is BinBarcode)
			{
				rv = ModuleManagement.StartModule(SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.InventoryInquiry, owner, context, barcode, nullSubtype);
			}
			else if (barcode is ItemBarcode)
			{
                //We are making it consistant for user to determine how the module should be run.
				rv = ModuleManagement.StartModule(SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.InventoryInquiry, owner, context, barcode, nullSubtype);
			}
			else if (barcode is ProductionBarcode)
			{
				rv = ModuleManagement.StartModule(SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.Output, owner, context, barcode, nullSubtype);
			}
			else if (barcode is ActivityBarcode)
			{
				// Every activity barcode opens the Pick entry, which StartModule turns into the
				// warehouse activity form with subtype PICK.
				rv = ModuleManagement.StartModule(SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.Pick, owner, context, barcode, nullSubtype);
			}
			else if (barcode is SalesBarcode)
			{
				rv = ModuleManagement.StartModule(SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.SalesOrder, owner, context, barcode, nullSubtype);
			}
			else if (barcode is PurchaseBarcode)
			{
				rv = ModuleManagement.StartModule(SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.PurchaseOrder, owner, context, barcode, nullSubtype);
			}
			else if (barcode is ReceiptBarcode)
			{
				rv = ModuleManagement.StartModule(SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.WarehouseReceipt, owner, context, barcode, nullSubtype);
			}
			else if (barcode is ShipmentBarcode)
			{
				rv = ModuleManagement.StartModule(SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.WarehouseShipment, owner, context, barcode, nullSubtype);
			}
			else if (barcode is TagBarcode)
			{
				rv = ModuleManagement.StartModule(SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.InventoryCount, owner, context, barcode, nullSubtype);
			}
			else if (barcode is TransferBarcode)
			{
				
				// Transfer barcodes always open the inbound transfer flow, never TransferOutbound.
				rv = ModuleManagement.StartModule(SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.TransferInbound, owner, context, barcode, nullSubtype);
			}
			return rv;
		}

        /// <summary>
        /// custom2 must be the integer value of a MenuForm member, and custom1 becomes the subtype.
        /// </summary>
        public static bool StartModule(string custom1, string custom2, Form owner, Hashtable context, Barcode.Barcode optionalStartingBarcode)
        {
			SOLRIFEN.WMDM.Common.MenuManagement.MenuForm module = SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.Undefined;
		    try
            {
	            // Null, non-numeric or overflowing text makes Parse throw, and the error is
	            // rethrown as a WMDMException that names the bad value. The cast itself accepts
	            // any integer, so a number with no matching form gets through here and fails later
	            // at the null-type check.
	            int eModuleValue = Int32.Parse(custom2);
	            module = (SOLRIFEN.WMDM.Common.MenuManagement.MenuForm) eModuleValue;
            }
            catch(Exception e)
            {
                throw new WMDMException(String.Format("Invalid module [{0}]", custom2), e);
            }
	
			object subType = custom1;
		
			return StartModule(module, owner, context, optionalStartingBarcode, subType);
        }

		/// <summary>
		/// Start a workflow as a module
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="workflowName"></param>
		/// <param name="context"></param>
		/// <param name="optionalStartingBarcode"></param>
		/// <returns></returns>
		public static bool StartWorkflow(Form owner, string workflowName, Hashtable context, Barcode.Barcode optionalStartingBarcode)
		{
			// The workflow name travels as the subtype, and DocumentWorkflowForm receives it
			// through IStartWithSubType.
			return StartModule(MenuForm.CustomWorkflowScreen, owner, context, optionalStartingBarcode, workflowName);
		}

		public static bool StartModule(SOLRIFEN.WMDM.Common.MenuManagement.MenuForm module, Form owner, Hashtable context, Barcode.Barcode optionalStartingBarcode, object optionalInitialSubType)
		{
			// use Reflection to get the assemblies
			Assembly moduleAssembly = null;
			Type type = null;
			bool didShow = true;

			// Worked out before the switch and used by StartStandardFormModule only when no
			// starting barcode is given.
			string guessedDocument = guessDocumentFromContext(context);

			// poke through the menu system to see what we should be starting
			//
			switch (module)
			{
				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.InventoryCount:
					// Assembly.Load throws if the named assembly cannot be found. GetType returns
					// null for an unknown type name, which the null-type check below turns into a
					// WMDMException.
					moduleAssembly = Assembly.Load("PhysicalInventory");
					type = moduleAssembly.GetType("SOLRIFEN.WMDM.PhysicalInventory.InventoryCountMainForm");
					break;

				// All three receiving documents share one form, and the module value passed along
				// is the only thing that tells them apart.
				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.PurchaseOrder:
				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.TransferInbound:
				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.WarehouseReceipt:
					moduleAssembly = Assembly.Load("Receiving");
					type = moduleAssembly.GetType("SOLRIFEN.WMDM.Receiving.frmReceivingMain");
					break;

				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.SalesOrder:
				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.TransferOutbound:
				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.WarehouseShipment:
					moduleAssembly = Assembly.Load("Shipping");
					type = moduleAssembly.GetType("SOLRIFEN.WMDM.Shipping.ShippingMainForm");
					break;

				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.Consumption:
				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.Output:
					moduleAssembly = Assembly.Load("Production");
					type = moduleAssembly.GetType("SOLRIFEN.WMDM.Production.frmProductionMain");
					break;

				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.Pick:
					// The warehouse activity cases discard the caller's subtype and set it to the
					// activity type as an integer.
					getWarehouseActivityEntryPoint(out moduleAssembly, out type, out optionalInitialSubType, Barcode.ActivityBarcode.ActivityType.PICK);
					break;

				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.PutAway:
					getWarehouseActivityEntryPoint(out moduleAssembly, out type, out optionalInitialSubType, Barcode.ActivityBarcode.ActivityType.PUT_AWAY);
					break;

				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.InventoryPick:
					getWarehouseActivityEntryPoint(out moduleAssembly, out type, out optionalInitialSubType, Barcode.ActivityBarcode.ActivityType.INVENTORY_PICK);
					break;

				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.InventoryPutAway:
					getWarehouseActivityEntryPoint(out moduleAssembly, out type, out optionalInitialSubType, Barcode.ActivityBarcode.ActivityType.INVENTORY_PUT_AWAY);
					break;

				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.InventoryInquiry:
					// These types are bound at compile time, so they need no separate module dll.
					moduleAssembly = Assembly.GetExecutingAssembly();
					type = typeof(SOLRIFEN.WMDM.InventoryInquiry.InventoryInquiryMainForm);
					break;

				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.LicensePlate:
					moduleAssembly = Assembly.GetExecutingAssembly();
					type = typeof(SOLRIFEN.WMDM.LicensePlating.frmLicensePlateMain);
					break;

				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.Scratchpad:
					moduleAssembly = Assembly.Load("Scratchpad");
					type = moduleAssembly.GetType("SOLRIFEN.WMDM.Scratchpad.frmScratchpad");
					break;

				//Not in menu, but in Activities list
				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.Movement:
					getWarehouseActivityEntryPoint(out moduleAssembly, out type, out optionalInitialSubType, Barcode.ActivityBarcode.ActivityType.MOVE);
					break;

				//Not in menu, but in Manual movement list
				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.ADHocMovement:
				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.WarehouseReclass:
					moduleAssembly = Assembly.Load("WarehouseActivities");
					// The configuration flag picks which of the two reclass forms opens for both
					// ad hoc movement and warehouse reclass.
					if (SOLRIFEN.WMDM.Common.ConfigManager.Instance.GetDirectedPicksAndPutAways())
					{
						type = moduleAssembly.GetType("SOLRIFEN.WMDM.WarehouseActivities.frmWhseReclass");
					}
					else
					{
						type = moduleAssembly.GetType("SOLRIFEN.WMDM.WarehouseActivities.frmReclassAlt");
					}
					break;

				case SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.CustomWorkflowScreen:
					// workflows are a form that lives within the Common directory
					moduleAssembly = Assembly.GetExecutingAssembly();
					type = typeof(SOLRIFEN.WMDM.Common.Extensibility.DocumentWorkflowForm);
					break;
			}

			// Reached for MenuForm values with no case here, such as Undefined, and when GetType
			// found no type.
			if (null == type)
				throw new WMDMException(String.Format("This module cannot run from a menu or it is not licensed [{0}]", module));

			didShow = StartStandardFormModule(type, optionalInitialSubType, module, owner, context, guessedDocument, optionalStartingBarcode);
			return didShow;
		}

		/// <summary>
		/// All of pick, put-away, inventory pick, inventory put-away and movement open the same
		/// WarehouseMain form, and only the integer subtype set here tells them apart.
		/// </summary>
		private static void getWarehouseActivityEntryPoint(out Assembly coreModule, out Type formType, out object subType, Barcode.ActivityBarcode.ActivityType warehouseActivity)
		{
			coreModule = Assembly.Load("WarehouseActivities");
			formType = coreModule.GetType("SOLRIFEN.WMDM.WarehouseActivities.WarehouseMain");
			subType = Convert.ToInt32(warehouseActivity);
		}

		/// <summary>
		/// Returns the first non-empty value found under NavTable.DocumentColumns. Only if none is
		/// found does it look under SourceColumns, and it returns an empty string if both fail. A
		/// key that is present but holds an empty value does not stop the search. A null context
		/// throws at the Contains call.
		/// </summary>
		private static string guessDocumentFromContext(Hashtable context)
		{
			string rv = string.Empty;

			foreach (string column in NavTable.DocumentColumns)
			{
				if (string.IsNullOrEmpty(rv) && context.Contains(column))
				{
					rv = Convert.ToString(context[column]);
					if (!string.IsNullOrEmpty(rv))
					{
						break;
					}
				}
			}

			if (string.IsNullOrEmpty(rv))
			{
				foreach (string column in NavTable.SourceColumns)
				{
					if (string.IsNullOrEmpty(rv) && context.Contains(column))
					{
						rv = Convert.ToString(context[column]);
						if (!string.IsNullOrEmpty(rv))
						{
							break;
						}
					}
				}
			}

			return rv;
		}

		/// <summary>
		/// Returns true when the dialog closes with None, OK or Yes. It also returns false without
		/// showing anything if the form is already disposed after setup.
		/// </summary>
		public static bool StartStandardFormModule(Type moduleType, object subtype, MenuForm module, Form owner, Hashtable context, string optionalStartingDocument, Barcode.Barcode optionalStartingBarcode)
		{
			bool rv = false;

			if (null == moduleType)
			{
				throw new WMDMException(String.Format("The module type is not defined.  This module cannot run from a menu or it is not licensed [{0}]", module));
			}

			EnvironmentAwareForm standardForm = null;
			try
			{
				// CreateInstance needs a public parameterless constructor. The "as" cast gives
				// null for a type that is not an EnvironmentAwareForm, which the check below
				// reports.
				standardForm = Activator.CreateInstance(moduleType) as EnvironmentAwareForm;
			}
			catch (System.Reflection.TargetInvocationException tie)
			{
				// Exceptions thrown inside the form's constructor arrive wrapped, and this passes
				// on the inner exception so callers see the constructor's own error.
				if (null != tie.InnerException)
				{
					throw tie.InnerException;
				}
				throw;
			}
			
			if (null == standardForm)
			{
				throw new WMDMException(String.Format("The module type {1} is non-standard.  This will not run from a menu or it is not licensed [{0}]", module, moduleType.FullName));
			}
			
			//Supply starting barcode if available
			if (standardForm is IStartWithBarcode)
			{
				//We can use the field data stored in starting scan. (when procssing Barcode's children.
				if (optionalStartingBarcode != null)
				{
					(standardForm as IStartWithBarcode).StartWithBarcode = optionalStartingBarcode;
				}
                //We can use the specified document passed in from menu event from navigation list.
				else if (!string.IsNullOrEmpty(optionalStartingDocument))
				{
					(standardForm as IStartWithBarcode).StartWithBarcode = Barcode.BarcodeFactory.SimulateDocumentBarcode(module, optionalStartingDocument);
				}

			}

            //Assign navigation context to form.
            if (standardForm is WMDMStandardFormBase)
            {
                // A starting barcode from the caller takes precedence over one simulated from the
                // guessed document.
                WMDMStandardFormBase pModuleForm = standardForm as WMDMStandardFormBase;
                if (null == pModuleForm.FormContext)
                {
                    pModuleForm.FormContext = new Hashtable();
                }

                // Context entries overwrite any form context entries with the same key and leave
                // the others in place.
                foreach (object key in context.Keys)
                {
                    pModuleForm.FormContext[key] = context[key];
                }
            }
			
			// The subtype must be set before its initializer runs, and both happen before the
			// dialog is shown.
			if (standardForm is IStartWithSubType)
			{
				(standardForm as IStartWithSubType).SubType = subtype;
				(standardForm as IStartWithSubType).SubTypeInitializerBeforeShowModalDialog();
			}
			
			// The dialog is shown only if the form is still undisposed after setup; otherwise rv
			// stays false.
			if (!standardForm.IsDisposed)
			{
				DialogResult dlgResult = standardForm.ShowEnvironmentAwareDialog(owner);

				if (null != owner)
				{
					owner.Activate();
				}

				// Cancel, No, Abort and every other result count as a cancel.
				switch (dlgResult)
				{
					case DialogResult.None:
					case DialogResult.OK:
					case DialogResult.Yes:
						rv = true;
						break;
					default:
						rv = false;
						break;
				}

				// The next screen is chained only after success. Its own result is ignored, so the
				// returned value describes this form alone, and that next form can chain again in
				// turn.
				if (rv)
				{
					if (standardForm is IStartNextScreenWithBarcode)
					{
						Barcode.Barcode nextBc = (standardForm as IStartNextScreenWithBarcode).NextScreenBarcode;
						if (null != nextBc)
						{
							StartModuleFromBarcode(nextBc, owner, context);
						}
					}
				}
			}

			// Cleared after every module run so the static field does not keep pointing at the
			// form that just closed.
			if (null != EnvironmentAwareForm.LastKnownActiveForm)
			{
				EnvironmentAwareForm.LastKnownActiveForm = null;
			}



			// The icon is disposed separately before the form itself.
			if (null != standardForm && !standardForm.IsDisposed)
			{
				// without this, we go from a minimized window to a white non-updating application
				//   if there's only one form left (ie - the menu form)
				//
				standardForm.Icon.Dispose();

				standardForm.Dispose();
				standardForm = null;
			}

			return rv;
		}
	}
}
