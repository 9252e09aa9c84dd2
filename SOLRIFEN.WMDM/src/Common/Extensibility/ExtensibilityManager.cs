/*
 * Holds one process-wide set of replacement types read from a configured extension assembly, and
 * hands out instances of them or of built-in defaults. LoadConfigurableTypes clears every slot,
 * loads the assembly named by ConfigManager, and files each exported type under the first
 * extension interface it implements; custom forms are kept by simple type name. Every getter first
 * calls EnsureCurrentConfiguredExtensions, so a changed configured path causes a reload before any
 * type is used. Each getter then creates the custom type and initializes it. On failure it reports
 * through ExceptionHandler and falls back to a standard implementation, except
 * GetCustomAssignChecking, which returns null, and StartCustomForm, which throws.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Data;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Common.Exceptions;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
    /// <summary>
    /// Only one instance is meant to exist: the constructor is private and callers reach it through
    /// Instance. All loaded state lives in the fields below and is replaced as a whole by
    /// LoadConfigurableTypes.
    /// </summary>
    public class ExtensibilityManager
    {
        /// <summary>
        /// Created lazily by Instance and set back to null by Reset; a fresh instance starts with
        /// every type slot null and CustomForms null.
        /// </summary>
        static ExtensibilityManager _instance;
        /// <summary>
        /// Path of the extension dll used by the last load that finished scanning.
        /// EnsureCurrentConfiguredExtensions compares the configured path against it to decide
        /// whether to reload. It stays null until such a load and is not changed when no dll is
        /// configured or the load throws, so a failed load is retried on the next getter call.
        /// </summary>
        string lastLoadedWithExtensibleName;
        Assembly extensibleAssembly;
        Type customEnterQuantityFormType;
        Type customItemTrackingQuantityFormType;
        Type customItemTrackingMgmtFormType;
        Type customCheckLPType;
        Type customLPConverterType;
        Type customCheckLPTransfer;
        /// <summary>
        /// Custom form types keyed by their simple type name, which StartCustomForm matches against
        /// a menu item's Custom2 value; null until the first LoadConfigurableTypes.
        /// </summary>
        Dictionary<string, Type> customForms;

        private ExtensibilityManager()
        {
        }

        public static ExtensibilityManager Instance
        {
            get
            {
                
                    // Created on first access; after Reset the next access builds a new empty
                    // manager.
                    if (null == _instance)
                    {
                        _instance = new ExtensibilityManager();
                    }
                    return _instance;
                
            }
        }
        /// <summary>
        /// Resets the extensibility manager singleton
        /// </summary>
        public static void Reset()
        {
            // Dropping the instance discards all loaded types. Because the new instance's
            // LastLoadedWithExtensibleName is null, the first getter call afterwards reloads
            // whenever a dll path is configured.
            _instance = null;
        }

        public string LastLoadedWithExtensibleName
        {
            get { return lastLoadedWithExtensibleName; }
            set { lastLoadedWithExtensibleName = value; }
        }
        public Assembly ExtensibleAssembly
        {
            get { return extensibleAssembly; }
            set { extensibleAssembly = value; }
        }
        /// <summary>
        /// The public setters let other code place or clear a type directly; the next
        /// LoadConfigurableTypes overwrites any such value.
        /// </summary>
        public Type CustomEnterQuantityFormType
        {
            get { return customEnterQuantityFormType; }
            set { customEnterQuantityFormType = value; }
        }
        public Type CustomItemTrackingQuantityFormType
        {
            get { return customItemTrackingQuantityFormType; }
            set { customItemTrackingQuantityFormType = value; }
        }
        public Type CustomItemTrackingManagementFormType
        {
            get { return customItemTrackingMgmtFormType; }
            set { customItemTrackingMgmtFormType = value; }
        }
        public Type CustomCheckLPType
        {
            get { return customCheckLPType; }
            set { customCheckLPType = value; }
        }
        public Type CustomLPConverterType
        {
            get { return customLPConverterType; }
            set { customLPConverterType = value; }
        }
        public Type CustomCheckLPTransfer
        {
            get { return customCheckLPTransfer; }
            set { customCheckLPTransfer = value; }
        }
        public Dictionary<string, Type> CustomForms
        {
            get { return customForms; }
            set { customForms = value; }
        }

        /// <summary>
        /// Load all configurable types into the extensibility manager.
        /// </summary>
        public void LoadConfigurableTypes()
        {
            // Clearing the assembly first means that if loading fails below, the getters see a
            // null ExtensibleAssembly and use their defaults instead of types from an older
            // assembly.
            ExtensibleAssembly = null;

            // Every custom type is reset here, so none keeps a value from an earlier load.
            CustomEnterQuantityFormType = null;            
            CustomItemTrackingQuantityFormType = null;
            CustomItemTrackingManagementFormType = null;
            CustomCheckLPType = null;
            CustomLPConverterType = null;
            CustomCheckLPTransfer = null;
            // The dictionary is created once and then cleared rather than replaced, so a reference
            // obtained earlier through CustomForms sees the new contents.
            if (null == CustomForms)
            {
                CustomForms = new Dictionary<string, Type>();
            }
            CustomForms.Clear();
            string extensibilityDll = ConfigManager.Instance.GetExtensibilityDll();
            string configName = ConfigManager.Instance.GetConfiguration();
            // A null or empty path leaves all slots empty, so every getter uses its built-in form
            // or checker.
            if (!string.IsNullOrEmpty(extensibilityDll))
            {
                Loggy.LogDebugFormat("Extensible assembly [{0}] for config [{1}]", extensibilityDll, configName);

                // Assembly.LoadFrom throws if the file is missing or is not a valid assembly. That
                // exception, like one from getTypes, leaves this method with
                // LastLoadedWithExtensibleName unchanged and is caught by the calling getter.
                ExtensibleAssembly = Assembly.LoadFrom(extensibilityDll);
                List<Type> types = getTypes();
                foreach (Type type in types)
                {                    
                    // The else-if chain files each type under only the first interface in this
                    // order that it implements. For example, a type implementing both
                    // IWMDMEnterQuantityForm and IWMDMCustomForm is used only as the quantity
                    // form. When several types implement the same single-slot interface, the last
                    // one returned by GetTypes wins.
                    if (typeof(IWMDMEnterQuantityForm).IsAssignableFrom(type))
                    {
                        CustomEnterQuantityFormType = type;
                        Loggy.LogDebugFormat("  Custom enter quantity form [{0}] in assembly [{1}] for config [{2}]", type.Name, extensibilityDll, configName);
                    }
                    else if (typeof(IWMDMItemTrackingQuantityForm).IsAssignableFrom(type))
                    {
                        CustomItemTrackingQuantityFormType = type;
                        Loggy.LogDebugFormat("  Custom enter item tracking quantity [{0}] in assembly [{1}] for config [{2}]", type.Name, extensibilityDll, configName);
                    }
                    else if (typeof(IWMDMItemTrackingManagementForm).IsAssignableFrom(type))
                    {
                        CustomItemTrackingManagementFormType = type;
                        Loggy.LogDebugFormat("  Custom enter item tracking MGMT  [{0}] in assembly [{1}] for config [{2}]", type.Name, extensibilityDll, configName);
                    }
                    else if (typeof(IWMDMCheckLPAssignment).IsAssignableFrom(type))
                    {
                        CustomCheckLPType = type;
                        Loggy.LogDebugFormat("  Custom check LP tolerance [{0}] in assembly [{1}] for config [{2}]", type.Name, extensibilityDll, configName);
                    }
                    else if (typeof(IWMDMCustomForm).IsAssignableFrom(type))
                    {
                        // Dictionary.Add throws ArgumentException if two custom form types share a
                        // simple Name, even in different namespaces, which ends the load before
                        // LastLoadedWithExtensibleName is set.
                        CustomForms.Add(type.Name, type);
                        Loggy.LogDebugFormat("  Custom form found [{0}] in assembly [{1}] for config [{2}]", type.Name, extensibilityDll, configName);
                    }
                    else if (typeof(IWMDMLPEntryConverter).IsAssignableFrom(type))
                    {
                        CustomLPConverterType = type;
                        Loggy.LogDebugFormat("  Custom LP Converter [{0}] in assembly [{1}] for config [{2}]", type.Name, extensibilityDll, configName);
                    }
                    else if (typeof(IWMDMCheckLPTransfer).IsAssignableFrom(type))
                    {
                        CustomCheckLPTransfer = type;
                        Loggy.LogDebugFormat("  Custom LP transfer checker [{0}] in assembly [{1}] for config [{2}]", type.Name, extensibilityDll, configName);
                    }
                }



                // Recorded only after every type was filed, so the next
                // EnsureCurrentConfiguredExtensions with the same path does no work.
                LastLoadedWithExtensibleName = extensibilityDll;
            }
            else
            {
                Loggy.LogDebugFormat("No extensible assembly for configuration [{0}]", configName);
            }
        }

        /// <summary>
        /// Get a list of the types in an extensible assembly
        /// </summary>
        /// <returns></returns>
        public List<Type> getTypes()
        {
            List<Type> toReturn = new List<Type>();
            // Precondition: LoadConfigurableTypes must already have set ExtensibleAssembly,
            // otherwise this throws at once.
            if (null == ExtensibleAssembly) throw new WMDMException("No extensibility assembly has been loaded.");
            try
            {
                // GetTypes throws, for example with ReflectionTypeLoadException, when any type in
                // the assembly cannot be loaded. The whole list is then rejected, and the failure
                // is rewrapped as a WMDMException that carries the original as its inner
                // exception.
                toReturn.AddRange(ExtensibleAssembly.GetTypes());
            }
            catch (Exception ex)
            {
                throw new WMDMException("Problem with customized extension." + ex.Message, ex);
            }

            return toReturn;
        }
        /// <summary>
        /// Check that we have loaded the latest extensions per our config file
        /// </summary>
        public void EnsureCurrentConfiguredExtensions()
        {   
            string newExtensibleName = ConfigManager.Instance.GetExtensibilityDll();
            // Plain string comparison: any difference in the path text, including case, causes a
            // full reload, while an unchanged path skips loading entirely.
            if (newExtensibleName != LastLoadedWithExtensibleName)
            {
                LoadConfigurableTypes();
            }
            
        }

        /// <summary>
        /// Puts up the correct form for entering qty, as specified in the extensibility dll, and/or the default inputquantityform.
        /// Enters all specified values in relation to the field, the form etc, and then puts up the form.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="allowDecimals"></param>
        /// <param name="row"></param>
        /// <param name="additionalParameters"></param>
        /// <param name="optionalItemBarcode"></param>
        /// <returns></returns>
        public IWMDMEnterQuantityForm GetEnterQuantityDialog(string item, string description, bool allowDecimals, DataRow row, Hashtable additionalParameters, ItemBarcode optionalItemBarcode)
        {
            // Stays null if there is no custom type, if creation fails, or if the created object
            // does not implement the interface; each of these leads to the default form below.
            IWMDMEnterQuantityForm qtyForm = null;
            try
            {
                EnsureCurrentConfiguredExtensions();
                // The IsAssignableFrom test repeats the filing check, so a type placed into the
                // slot through the public setter is still verified before it is instantiated.
                if (null != ExtensibleAssembly && null != CustomEnterQuantityFormType && typeof(IWMDMEnterQuantityForm).IsAssignableFrom(CustomEnterQuantityFormType))
                {
                    // Activator.CreateInstance needs a public parameterless constructor. An
                    // abstract or interface type that matched during loading makes it throw, and
                    // the catch reports that before the default is used.
                    qtyForm = Activator.CreateInstance(CustomEnterQuantityFormType) as IWMDMEnterQuantityForm;
                    if (null != qtyForm)
                    {
                        qtyForm.Initialize(item, description, allowDecimals, row, additionalParameters, optionalItemBarcode);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is reported and not rethrown, so the caller still gets a form. If
                // Initialize itself threw, qtyForm is already non-null, so the custom instance is
                // returned rather than the default.
                ExceptionHandler.GetExceptionHandler().HandleException(ex, string.Format("could not load customization from [{0}]", ConfigManager.Instance.GetExtensibilityDll()));
            }
            
            if (null == qtyForm)
            {
                // Fallback path: InputQuantityForm receives exactly the same arguments a custom
                // form would.
                qtyForm = new InputQuantityForm();
                qtyForm.Initialize(item, description, allowDecimals, row, additionalParameters, optionalItemBarcode);
            }

            return qtyForm;
        }
        /// <summary>
        /// Puts up the correct form for entering item tracking info(lot, serial, expiry etc), as specified in the extensibility dll, and/or the default item tracking form.
        /// Enters all specified values in relation to the field, the form etc, and then puts up the form.
        /// </summary>
        /// <param name="allowExpirationChange"></param>
        /// <param name="lotTracked"></param>
        /// <param name="serialTracked"></param>
        /// <param name="row"></param>
        /// <param name="additionalParameters"></param>
        /// <param name="itemBarcode"></param>
        /// <returns></returns>
        public IWMDMItemTrackingQuantityForm GetItemTrackingQuantityForm(bool allowExpirationChange, bool lotTracked, bool serialTracked, DataRow row, Hashtable additionalParameters, ItemBarcode itemBarcode)
        {
            // Follows the same order as GetEnterQuantityDialog: refresh the extensions, try the
            // custom type, report any failure, then fall back to EnterLotSerialForm.
            IWMDMItemTrackingQuantityForm itForm = null;
            try
            {
                EnsureCurrentConfiguredExtensions();
                if (null != ExtensibleAssembly && null != CustomItemTrackingQuantityFormType && typeof(IWMDMItemTrackingQuantityForm).IsAssignableFrom(CustomItemTrackingQuantityFormType))
                {
                    itForm = Activator.CreateInstance(CustomItemTrackingQuantityFormType) as IWMDMItemTrackingQuantityForm;
                    if (null != itForm)
                    {
                        itForm.Initialize(allowExpirationChange,lotTracked, serialTracked, row, additionalParameters, itemBarcode);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, string.Format("could not load customization from [{0}]", ConfigManager.Instance.GetExtensibilityDll()));
            }

            if (null == itForm)
            {
                itForm = new EnterLotSerialForm();
                itForm.Initialize(allowExpirationChange, lotTracked, serialTracked, row, additionalParameters, itemBarcode);
            }

            return itForm;

        }
        /// <summary>
        /// Puts up the correct form for checking/confirming item tracking,(this is the screen with the list of lot/serial items) as specified in the extensibility dll, and/or the default form.
        /// Enters all specified values in relation to the field, the form etc, and then puts up the form.
        /// </summary>
        /// <param name="formBase"></param>
        /// <param name="row"></param>
        /// <param name="enforceMaximum"></param>
        /// <param name="showExpected"></param>
        /// <param name="expiryDateConfig"></param>
        /// <returns></returns>
        public IWMDMItemTrackingManagementForm GetItemTrackingManagementScreen(WMDMStandardFormBase formBase, DataRow row, bool enforceMaximum, bool showExpected, ExpiryDateOption expiryDateConfig)
        {
            // Same pattern again, with ItemTrackingForm as the fallback; the owning formBase is
            // passed through to whichever form is built.
            IWMDMItemTrackingManagementForm itForm = null;
            try
            {
                EnsureCurrentConfiguredExtensions();
                if (null != ExtensibleAssembly && null != CustomItemTrackingManagementFormType && typeof(IWMDMItemTrackingManagementForm).IsAssignableFrom(CustomItemTrackingManagementFormType))
                {
                    itForm = Activator.CreateInstance(CustomItemTrackingManagementFormType) as IWMDMItemTrackingManagementForm;
                    if (null != itForm)
                    {
                        itForm.Initialize(formBase, row, enforceMaximum, showExpected, expiryDateConfig);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, string.Format("could not load customization from [{0}]", ConfigManager.Instance.GetExtensibilityDll()));
            }

            if (null == itForm)
            {
                itForm = new ItemTrackingForm();
                itForm.Initialize(formBase, row, enforceMaximum, showExpected, expiryDateConfig);
            }

            return itForm;
        }

        /// <summary>
        /// Gets the class that does LP checking. Returns null if the class was not specified, or an error occurred loading it.
        /// </summary>
        /// <param name="lpDocument"></param>
        /// <param name="documentData"></param>
        /// <returns></returns>
        public IWMDMCheckLPAssignment GetCustomAssignChecking(object lpDocument, NavDataSet documentData)
        {
            // Unlike the other getters there is no default implementation. Null means no custom LP
            // assignment check is configured or it could not be created, and callers must handle
            // that.
            IWMDMCheckLPAssignment check = null;
            try
            {
                EnsureCurrentConfiguredExtensions();
                if (null != ExtensibleAssembly && null != CustomCheckLPType && typeof(IWMDMCheckLPAssignment).IsAssignableFrom(CustomCheckLPType))
                {
                    check = Activator.CreateInstance(CustomCheckLPType) as IWMDMCheckLPAssignment;
                    if (null != check)
                    {
                        check.Initialize(lpDocument, documentData);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, string.Format("could not load check lp assignment from [{0}]", ConfigManager.Instance.GetExtensibilityDll()));
            }

            // If Initialize threw, check was assigned before it ran, so the instance is still
            // returned instead of null.
            return check;
        }

        /// <summary>
        /// Gets the class that does LP checking for LP to LP transfer. If none is defined, returns a default LP checker.
        /// </summary>
        /// <returns></returns>
        public IWMDMCheckLPTransfer GetCustomLPTransferChecking()
        {
            // The transfer checker takes no Initialize call, so it is created and returned
            // directly.
            IWMDMCheckLPTransfer check = null;
            try
            {
                EnsureCurrentConfiguredExtensions();
                if (null != ExtensibleAssembly && null != CustomCheckLPTransfer && typeof(IWMDMCheckLPTransfer).IsAssignableFrom(CustomCheckLPTransfer))
                {
                    check = Activator.CreateInstance(CustomCheckLPTransfer) as IWMDMCheckLPTransfer;
                }
                // This default covers the normal path where no custom type exists. The second
                // check after the catch covers an exception that left check null, so the method
                // never returns null.
                if (null == check)
                {
                    check = new StandardWMDMCheckLPTransfer();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, string.Format("could not load check lp transfer from [{0}]", ConfigManager.Instance.GetExtensibilityDll()));
            }
            if (null == check)
            {
                check = new StandardWMDMCheckLPTransfer();
            }

            return check;
        }
        /// <summary>
        /// Gets the class that does LP conversions. If none is defined, returns a default LP converter.
        /// </summary>
        /// <returns></returns>
        public IWMDMLPEntryConverter GetCustomLPEntryConverter()
        {
            // Mirrors GetCustomLPTransferChecking: it returns the custom converter if one is
            // configured and can be created, otherwise StandardWMDMLPConverter, and never null.
            IWMDMLPEntryConverter converterClass = null;
            try
            {
                EnsureCurrentConfiguredExtensions();
                if (null != ExtensibleAssembly && null != CustomLPConverterType && typeof(IWMDMLPEntryConverter).IsAssignableFrom(CustomLPConverterType))
                {
                    converterClass = Activator.CreateInstance(CustomLPConverterType) as IWMDMLPEntryConverter;
                }
                if (null == converterClass)
                    converterClass = new StandardWMDMLPConverter();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, string.Format("could not load  lp converter from [{0}]", ConfigManager.Instance.GetExtensibilityDll()));
            }
            if (null == converterClass)
                converterClass = new StandardWMDMLPConverter();

            return converterClass;
        }
        /// <summary>
        /// Invokes another form, found in the customized extension. the owner is what calls the process. it should be the currently
        /// executing WMDMStandardFormBase type.
        /// </summary>
        public void StartCustomForm(WMDMStandardFormBase owner, WMDMMenuItem menuItem, Hashtable parameters, DataRow line, DataRow header)
        {
            IWMDMCustomForm createdEnvironmentAwareForm = null;

            // The menu item's Custom2 value selects the form and must equal the simple class name
            // of a type filed in CustomForms.
            string formName = menuItem.Custom2;
            
            try
            {
                EnsureCurrentConfiguredExtensions();
                Type extensionType = null;
                // If no load has ever run, CustomForms is still null and this line throws. The
                // catch reports it, and the method ends with the exception further down.
                if (CustomForms.Keys.Contains(formName))
                {
                    extensionType = CustomForms[formName];
                }
                // A name that is not in the dictionary leaves extensionType null, so nothing is
                // created and the method throws below.
                if(null != ExtensibleAssembly && null != extensionType && typeof(IWMDMCustomForm).IsAssignableFrom(extensionType))
                {
                    createdEnvironmentAwareForm = Activator.CreateInstance(extensionType) as IWMDMCustomForm;
                    if (null != createdEnvironmentAwareForm)
                    {
                        createdEnvironmentAwareForm.Initialize(menuItem, parameters, line, header);
                        
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, string.Format("could not load custom form assignment from [{0}]", ConfigManager.Instance.GetExtensibilityDll()));
            }

            // The dialog is shown only after the try/catch, so an exception raised while it is
            // open propagates to the caller instead of being reported here.
            if (null != createdEnvironmentAwareForm)
            {
                createdEnvironmentAwareForm.ShowEnvironmentAwareDialog(owner);
                // Only forms deriving from EnvironmentAwareForm are disposed here; other
                // IWMDMCustomForm implementations are not disposed by this method.
                if (createdEnvironmentAwareForm is EnvironmentAwareForm)
                {
                    (createdEnvironmentAwareForm as EnvironmentAwareForm).Dispose();
                }
            }
            else
            {
                // There is no built-in fallback for custom forms, so a missing or failed form
                // reaches the caller as a general Exception, after any report made in the catch.
                throw new Exception(string.Format("Could not start form [{0}] It does not exist in the extension, or you have no extensions loaded", formName));
            }
        }
    }
}
