/*
 * Runs workflows stored as XML block trees against a scanner form. A workflow is loaded from a
 * file, a string or the local cache, then started either from every block of one type or from the
 * customevent blocks whose evaluated title matches a name. Execution dispatches each block on its
 * type attribute to a handler; only when that handler returns true does it go on into the block's
 * next and directly nested blocks, and a false anywhere ends the rest of the run, except inside if
 * clauses. Handlers share a Hashtable context, copied when a run starts, holding variables, dialog
 * results and flags such as found, plus the LastValue field that value blocks set and their
 * consumers read straight away.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.IO;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Resources;
using System.Collections.Generic;
using SOLRIFEN.WMDM.Common.MathSolver;
using SOLRIFEN.WMDM.Common.ItemControl;
using System.Drawing.Imaging;
using SOLRIFEN.WMDM.Common.Controls;
using SOLRIFEN.WMDM.Common.Barcode;
using System.Reflection;
using SOLRIFEN.WMDM.Common.Exceptions;
using System.Xml;
using System.Collections;
using System.ComponentModel;
using SOLRIFEN.WMDM.Common.MenuManagement;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
    /// <summary>
    /// This class will wrap around a simple script that may have been written in a simple
    /// xml based format. EG this is how WMDMScanner can be controlled by a server config script.
    /// </summary>
    public class WorkflowInterpreter
    {
        #region constants
        /// <summary>
        /// Key under which executeLoadDataset with UpdateOption 0 and executeDataGrid store the row
        /// count of the newly loaded line table, so later blocks can read it as a variable.
        /// </summary>
        public const string ContextRowCount = "lastrowcount"; // the number of rows that were processed.
        /// <summary>
        /// Key written only by executeLoadDataset with UpdateOption 1, holding the number returned
        /// by updateRows; the same number is also put into Form.LastSelectedLineNo.
        /// </summary>
        public const string ContextLineUpdated = "lastlineupdated"; // the line no of the row that was last processed or updated
        /// <summary>
        /// Attribute read by GetVersion from the root element named xml; its value must be an
        /// integer string, or Int32.Parse throws there.
        /// </summary>
        public const string WorkflowVersionAttribute = "wfversion";
        #endregion

        /// <summary>
        /// Set at load time; StartWorkflowOnBlocks copies it into each run's context under
        /// "workflow". It plays no part in choosing which blocks run.
        /// </summary>
        private string m_currentWorkflowName;

        #region Properties

        /// <summary>
        /// workflowname that is currently executing 
        /// </summary>
        public string CurrentWorkflowName
        {
            get { return m_currentWorkflowName; }
            set { m_currentWorkflowName = value; }
        }

        /// <summary>
        /// The single document every block search queries (GetBlocksByName, GetHasBlock,
        /// GetVersion); loading replaces its content in place rather than creating a new document.
        /// </summary>
        private XmlDocument m_workflow_xml;
        public System.Xml.XmlDocument XmlDocument
        {
            get { return m_workflow_xml; }
            set { m_workflow_xml = value; }
        }

        // this is the form we are working on
        private WMDMStandardFormBase m_form;
        /// <summary>
        /// Set from Controller.View in the constructor. Most handlers act on this form, while
        /// signature capture, the header label and the tracking checks go through Controller.View;
        /// both refer to the same object unless this setter is used later.
        /// </summary>
        public WMDMStandardFormBase Form
        {
            get { return m_form; }
            set { m_form = value; }
        }

        // this is the controller which is driving this
        private WMDMStandardController m_controller;
        /// <summary>
        /// Must not be null when the constructor runs, because the constructor reads its View.
        /// </summary>
        public WMDMStandardController Controller
        {
            get { return m_controller; }
            set { m_controller = value; }
        }

        // this is the last result that was returned
        private object m_lastValue;
        /// <summary>
        /// Single result register shared by all blocks. Text, number, variable, logic, evaluation,
        /// choice and tracking blocks overwrite it, and extractValue and the compare and operation
        /// blocks read it straight after evaluating one value, before evaluating the next.
        /// </summary>
        public object LastValue
        {
            get { return m_lastValue; }
            set { m_lastValue = value; }
        }
        #endregion

        #region constructor
        /// <summary>
        /// The document field is null for every new instance, so the check always creates an empty
        /// XmlDocument; nothing runs until LoadFromFile, LoadFromString or
        /// CheckAndLoadCachedVersion fills it.
        /// </summary>
        public WorkflowInterpreter(WMDMStandardController controller)
        {
            if (null == XmlDocument)
            {
                XmlDocument = new XmlDocument();
            }
            Controller = controller;
            // Form is read from the controller, so it has to follow the Controller assignment; a
            // null controller throws NullReferenceException here.
            Form = Controller.View;
        }
        #endregion

        /// <summary>
        /// Replaces the document with the file's content. XmlDocument.Load throws on a missing file
        /// or malformed XML, and CurrentWorkflowName is assigned only after a successful load, so
        /// in that case it keeps its earlier value.
        /// </summary>
        public void LoadFromFile(string filename, string workflowName)
        {
            XmlDocument.Load(filename);
            CurrentWorkflowName = workflowName;
        }

        /// <summary>
        /// Same as LoadFromFile but parses XML text; a parse error throws before the workflow name
        /// changes.
        /// </summary>
        public void LoadFromString(string xmlString, string workflowName)
        {
            XmlDocument.LoadXml(xmlString);
            CurrentWorkflowName = workflowName;
        }

        #region main function

        /// <summary>
        /// Looks at every customevent block anywhere in the document, evaluates its title value
        /// against the caller's context, and runs in document order those whose title equals
        /// customEventName ignoring case, e.g. title "OnSave" matches "onsave". Matching goes
        /// through extractValue, so each candidate also writes context["title"] into the caller's
        /// table before the run copies it, and a customevent without any value child throws. The
        /// method returns true whether or not any title matched.
        /// </summary>
        public bool StartCustomEvent(string customEventName, Hashtable context)
        {
            bool programWasMatched = true;
            XmlNodeList customEvents = GetBlocksByName("customevent");
            List<XmlNode> blocksToRun = new List<XmlNode>();
            foreach (XmlElement block in customEvents)
            {
                string customEventTitle = string.Empty;
                extractValue(context, block, "title", out customEventTitle);
                if (string.Compare(customEventTitle, customEventName, true) == 0)
                {
                    // this event should be run.
                    blocksToRun.Add(block);
                }
            }

            // With an empty list StartWorkflowOnBlocks only copies the context and runs nothing.
            StartWorkflowOnBlocks(blocksToRun, context);

            return programWasMatched;
        }

        /// <summary>
        /// Runs every block whose type attribute equals initialBlock exactly, wherever it sits in
        /// the document. Returns true when at least one such block exists, even if its run stopped
        /// early.
        /// </summary>
        public bool StartWorkflowFrom(string initialBlock, Hashtable copyFrom)
        {
            bool programWasMatched = false;
            XmlNodeList blocks = GetBlocksByName(initialBlock);
            programWasMatched = StartWorkflowOnBlocks(blocks, copyFrom);
            return programWasMatched;
        }

        /// <summary>
        /// Runs the blocks on one shared copy of the caller's context, so changes made by the
        /// workflow never reach copyFrom. For three matching blocks where the second closes the
        /// form, the third never runs, yet true is returned, because wasMatched only records that a
        /// block was entered.
        /// </summary>
        private bool StartWorkflowOnBlocks(IEnumerable blocks, Hashtable copyFrom)
        {
            bool wasMatched = false;
            Hashtable context = CopyContext(copyFrom);
            // Overwrites any caller entry named "workflow" in the copy.
            context["workflow"] = CurrentWorkflowName;
            
            // A null sequence runs nothing and yields false.
            if (null != blocks)
            {
                foreach (XmlElement initialBlock in blocks)
                {
                    wasMatched = true;
                    // A false from one block's chain ends the loop, so later matching blocks do
                    // not run; this is how wmdmclose or a cancelled dialog ends a whole event.
                    if (!executeWorkflowOnElement(initialBlock, context))
                    {
                        break;
                    }
                }
            }
            return wasMatched;
        }

        /// <summary>
        /// Shallow copy: each key and value reference goes into a new CaseICHashTable, so replacing
        /// an entry in the copy leaves the source alone, while changes made inside a shared value
        /// object are seen through both tables. A null copyFrom throws NullReferenceException.
        /// </summary>
        public static Hashtable CopyContext(Hashtable copyFrom)
        {
            Hashtable copyTo = new CaseICHashTable();
            foreach(object key in copyFrom.Keys)
            {
                copyTo[key] = copyFrom[key];
            }
            return copyTo;
        }

        /// <summary>
        /// Find any top level blocks with this name that we want to start execution from.
        /// </summary>
        /// <param name="blockName"></param>
        /// <returns></returns>
        private XmlNodeList GetBlocksByName(string blockName)
        {
            // Matches elements by local name at any depth, ignoring namespace prefixes, and
            // compares the type attribute exactly, so "customevent" does not find
            // type="CustomEvent" even though evaluateBlockWorkflow lowercases types when
            // dispatching.
            return XmlDocument.SelectNodes(string.Format("//*[local-name()='block' and @type='{0}']", blockName));
        }

        /// <summary>
        /// Runs one element and then, only if it returned true, its direct next and block children.
        /// The result is false as soon as the element or anything reached through those children
        /// returns false, and each enclosing call passes that false upward and stops its own loop.
        /// </summary>
        private bool executeWorkflowOnElement(XmlElement element, Hashtable context)
        {
            bool was_matched = false;
            // The element's own handler decides whether anything below it runs: a false here skips
            // its next and nested blocks.
            if (executeWorkflowFromThisElement(element, context))
            {
                was_matched = executeNextNodes(element, context, true, true);
            }
            // at the end of the workflow, it may encounter a nested block, so we keep moving recursively
            return was_matched;
        }

        private bool executeNextNodes(XmlElement element, Hashtable context, bool allowNext, bool allowBlocks)
        {
            bool was_matched = true;
            List<string> downchildren = new List<string>();
            if (allowNext)
            {
                downchildren.Add("./*[local-name()='next']");
            }
            if (allowBlocks)
            {
                downchildren.Add("./*[local-name()='block']");
            }

            // we could have a next field pointing to another block
            XmlNodeList nextAndBlocks = element.SelectNodes(string.Join("|", downchildren.ToArray()));
            foreach (XmlElement nextElement in nextAndBlocks)
            {
                was_matched = executeWorkflowOnElement(nextElement, context);
                if (!was_matched)
                {
                    break;
                }
            }
            return was_matched;
        }

        /// <summary>
        /// Dispatches on the element name lowercased: next passes through so its child blocks run
        /// via executeNextNodes, block goes to the type switch, value evaluates its single inner
        /// block. Next links are not followed here, so a value or condition evaluated through this
        /// method runs exactly one block. Any other element, such as statement or field, throws.
        /// </summary>
        private bool executeWorkflowFromThisElement(XmlElement element, Hashtable context)
        {
            bool was_matched = false;
            switch (element.Name.ToLower())
            {
                case "next":
                    was_matched = true;
                    break;
                case "block":
                    was_matched = evaluateBlockWorkflow(element, context);
                    break;
                case "value":
                    was_matched = evaluateValueWorkflow(element, context);
                    break;
                default:
                    throw new WMDMWorkflowException(string.Format("evaluateWorkflow doesn't know what to do with a '{0}' element", element.Name));
            }
            return was_matched;
        }

        /// <summary>
        /// ChildNodes counts every node kind, so a value holding a block plus an XML comment fails
        /// the count check and throws. The result is the inner block's own return flag, which
        /// extractValue and the compare and operation blocks ignore in favour of LastValue.
        /// </summary>
        private bool evaluateValueWorkflow(XmlElement element, Hashtable context)
        {
            bool was_matched = false;
            XmlNode next = element.SelectSingleNode("*[local-name()='block']");
            if (element.ChildNodes.Count != 1)
            {
                throw new WMDMWorkflowException(string.Format("expected 1 block to evaluate but got {0}. {1}", element.ChildNodes.Count, element.OuterXml));
            }
            was_matched = executeWorkflowFromThisElement(next as XmlElement, context);
            return was_matched;
        }

        /// <summary>
        /// Dispatches on the type attribute lowercased, so "WMDMConfirm" and "wmdmconfirm" reach
        /// the same handler. The returned flag decides whether the block's next and nested blocks
        /// run: a false from a cancelled dialog, a No on a confirm, wmdmclose or an empty lookup
        /// ends the rest of the run, except inside an if clause, whose outcome is only recorded.
        /// Unknown types throw with the block's XML in the message.
        /// </summary>
        private bool evaluateBlockWorkflow(XmlElement blockElement, Hashtable context)
        {
            bool was_matched = false;
            // GetAttribute returns an empty string when type is absent, which falls through to the
            // unknown-type exception.
            string blockName = blockElement.GetAttribute("type").ToLower();
            switch (blockName)
            {
                // shared commands
                case "wmdmcontrollerinitform":
                // These types do nothing themselves and return true; they mark entry points that
                // StartWorkflowFrom or StartCustomEvent find by type, and their next and nested
                // blocks then run.
                case "wmdmcontrollerreloaddocumentdata":
                case "wmdmcontrollerhandlelicenseplatescan":
                case "wmdmcontrollerhandleitembarcode":
                case "wmdmcontrollerhandlebinbarcode":
                case "wmdmcontrollerchangequantityonrow":
                case "wmdmdocumentnotes":
                case "wmdmonafterrowselect":
                case "reserveadd":
                case "reservechange":
                case "reservedelete":
                case "customevent":
                case "wmdmcontrollerhandledocumentbarcode":
                case "wmdmcontrollerhandletagbarcode":
                case "wmdmcontrollerhandlelptemplatescan":
                    was_matched = true;
                    break;
                // newer commands
                case "wmdmdialogsinputquantityform":
                // Both type names share one handler; the date, dataset and run-event aliases below
                // work the same way.
                case "wmdmenterquantitydialog":
                    was_matched = executeBlockinputquantityform(context, blockElement);
                    break;
                case "wmdmdialogsenterlotserial":
                    was_matched = executeBlockinputlotserialform(context, blockElement);
                    break;
                case "wmdmdialogssignature":
                    was_matched = executeSignatureCapture(context, blockElement);
                    break;
                case "wmdmdialogsinputtextform":
                    was_matched = executeBlockinputtextform(context, blockElement);
                    break;
                case "wmdmdialogsinputnumberform":
                    was_matched = executeBlockinputnumberform(context, blockElement);
                    break;
                case "executeblockinputdateform":
                case "wmdmdialogsinputdateform":
                    was_matched = executeBlockinputdateform(context, blockElement);
                    break;
                case "wmdmdialogslookup":
                    was_matched = executeBlocklookup(context, blockElement);
                    break;
                case "wmdmstartmodule":
                    was_matched = executeBlockStartModule(context, blockElement);
                    break;
                case "wmdmclose":
                    was_matched = executeBlockClose(context, blockElement);
                    break;
                case "wmdmdialogschooseoption":
                    was_matched = executeBlockChooseOption(context, blockElement);
                    break;
                case "wmdmdialogschooseoptionbtn":
                    was_matched = executeBlockChooseOptionButtons(context, blockElement);
                    break;
                case "wmdmdialogsmessage":
                    was_matched = executeBlockMessage(context, blockElement);
                    break;
                case "wmdmconfirm":
                    was_matched = executeBlockConfirm(context, blockElement);
                    break;
                case "wmdminspectcontext":
                    was_matched = executeInspectContext(context);
                    break;
                case "wmdmloaddataset":
                case "wmdmloadknowndataset":
                    was_matched = executeLoadDataset(context, blockElement);
                    break;
                case "wmdmdatagrid":
                    was_matched = executeDataGrid(context, blockElement);
                    break;
                case "wmdmeditablepanel":
                    was_matched = executeEditablePanel(context, blockElement);
                    break;
                case "wmdmshowpicture":
                    was_matched = executeShowPicture(context, blockElement);
                    break;
                //---------------Events---*Begin******
                case "wmdmrunevent":
                case "wmdmrunknownevent":
                    was_matched = executeRunEvent(context, blockElement);
                    break;
                case "wmdmruneventtovalue":
                    was_matched = executeRunEventToValue(context, blockElement);
                    break;
                case "wmdmruneventtosettablefieldvalue":
                    was_matched = executeRunEventToSetTableFieldValue(context, blockElement);
                    break;
                //---------------Events---*End*********
                case "wmdmadddocumentlinetocontext":
                    // These four copy form, barcode or configuration state into the context and
                    // read no fields or values from the block.
                    was_matched = executeBlockStartWithDocumentLine(context);
                    break;
                case "wmdmadddocumentheadertocontext":
                    was_matched = executeBlockStartWithDocumentHeader(context);
                    break;
                case "wmdmbarcodetocontext":
                    was_matched = executeBlockStartWithBarcode(context);
                    break;
                case "wmdmaddconfigtocontext":
                    was_matched = executeBlockStartWithPDAConfig(context);
                    break;
                case "wmdmcopytoform":
                    was_matched = executeBlockCopyToFormContext(context, blockElement);
                    break;
                case "wmdmcopyavariabletoform":
                    was_matched = executeBlockCopyAVariableToFormContext(context, blockElement);
                    break;
                case "wmdmconvertdecimaltoserverformat":
                    was_matched = executeBlockConvertVariableToServerFormat(context, blockElement);
                    break;
                case "wmdmconfigurelinefields":
                    was_matched = executeBlockConfigureLineFields(context, blockElement);
                    break;
                case "wmdmsettitle":
                    was_matched = executeBlockSetTitle(context, blockElement);
                    break;
                case "wmdmfindmatchingline":
                    was_matched = executeBlockFindMatchingLine(context, blockElement);
                    break;
                case "wmdmfindmatchinglinevialotserial":
                    was_matched = executeBlockFindMatchingLineVIALotSerial(context, blockElement);
                    break;
                case "wmdmfindanyline":
                    was_matched = executeBlockFindAnyLine(context, blockElement);
                    break;
                case "wmdmshowmanualsearchcontrol":
                    was_matched = executeBlockShowSearchControl(context, blockElement);
                    break;
                case "wmdmstartanevent":
                    was_matched = executeBlockStartAnEvent(context, blockElement);
                    break;
                case "wmdmsetstatus":
                    was_matched = executeBlockSetStatus(context, blockElement);
                    break;
                case "wmdmsetheaderlabel":
                    was_matched = executeBlockSetHeaderLabel(context, blockElement);
                    break;
                case "wmdmstartworkflowfrombarcode":
                    was_matched = executeBlockStartModuleFromBarcode(context, blockElement);
                    break;
                case "wmdmchecknewdocumentscanned":
                    was_matched = executeBlockCheckNewDocumentScanned(context, blockElement);
                    break;
                case "wmdmisanylottracked":
                    was_matched = executeBlockCheckIsAnyLotTracked(context);
                    break;
                case "wmdmisanyserialtracked":
                    was_matched = executeBlockCheckIsAnySerialTracked(context);
                    break;
                case "wmdmevaldec":
                    was_matched = evaluateNumber(context, blockElement);
                    break;
                case "wmdmevaltext":
                    was_matched = evaluateText(context, blockElement);
                    break;
                case "wmdmstandarditemhandling":
                    was_matched = executeBlockStandardItemHandling(context, blockElement);
                    break;
                case "wmdmcontrollertextonlybarcode":
                    was_matched = executeBlockTextOnlyBarcode(context, blockElement);
                    break;
                // blockly commands
                case "controls_if":
                    // Value-producing blocks report through LastValue; their return flag matters
                    // only when they are run as statements, where false ends the chain.
                    was_matched = executeBlockControlsIf(context, blockElement);
                    break;
                case "logic_boolean":
                    was_matched = executeBlockLogicBoolean(context, blockElement);
                    break;
                case "logic_compare":
                    was_matched = executeBlockLogicCompare(context, blockElement);
                    break;
                case "logic_operation":
                    was_matched = executeBlockLogicOperation(context, blockElement);
                    break;
                case "variables_get":
                    was_matched = executeBlockVariablesGet(context, blockElement);
                    break;
                case "variables_set":
                    was_matched = executeBlockVariablesSet(context, blockElement);
                    break;
                case "math_number":
                    was_matched = executeBlockMathNumber(context, blockElement);
                    break;
                case "text":
                    was_matched = executeBlockText(context, blockElement);
                    break;
                default:
                    throw new WMDMWorkflowException("block of type " + blockName + " is not yet known." + blockElement.OuterXml);
            }
            return was_matched;
        }

        #endregion

        #region execute commands

        /// <summary>
        /// Looks up VAR as written, then lowercased, e.g. VAR "Qty" with only "qty" in the context
        /// converts context["qty"]. The value is turned into a decimal and replaced under the same
        /// key by the server's decimal string form. Any failure, including a missing VAR field or a
        /// non-numeric value, is swallowed and the key keeps its old value; the block always
        /// returns true.
        /// </summary>
        private bool executeBlockConvertVariableToServerFormat(Hashtable context, XmlElement blockElement)
        {
            try
            {
                string varName = getFieldValue(blockElement, "VAR");
                bool isFound = true;
                if (!context.ContainsKey(varName))
                {
                    varName = varName.ToLower();
                    isFound = false;
                }
                if (!isFound)
                {
                    isFound = context.ContainsKey(varName);
                }
                if (isFound)
                {
                    decimal vDec = Convert.ToDecimal(context[varName]);
                    context[varName] = CommonFunctions.ConvertDecimalToStringForNAVServer(vDec);
                }
            }
            catch
            {
            }
            return true;
        }

        /// <summary>
        /// Uses VAR as written if that key exists, otherwise the lowercased name whether or not it
        /// exists. A Hashtable returns null for a missing key, so a variable absent in both
        /// spellings puts null into the form context under the lowercased name.
        /// </summary>
        private bool executeBlockCopyAVariableToFormContext(Hashtable context, XmlElement blockElement)
        {
            string varName = getFieldValue(blockElement, "VAR");
            if (!context.ContainsKey(varName))
            { 
                varName = varName.ToLower();
            }
            Form.FormContext[varName] = context[varName];
            return true;
        }

        /// <summary>
        /// Only a DocumentWorkflowForm has the manual search control; on other forms nothing
        /// happens. Always returns true.
        /// </summary>
        private bool executeBlockShowSearchControl(Hashtable context, XmlElement blockElement)
        {
            if (Form is DocumentWorkflowForm)
            {
                ((Form as DocumentWorkflowForm).ManualSearchControl).Visible = true;
            }
            
            return true;
        }

        /// <summary>
        /// Evaluates the value named expression, which extractValue also leaves in
        /// context["expression"], and solves it as text with the context supplying variables; the
        /// result becomes the form title. An empty expression leaves the title unchanged.
        /// </summary>
        private bool executeBlockSetTitle(Hashtable context, XmlElement blockElement)
        {
            extractValue(context, blockElement, "expression");
            string quickExpression = Convert.ToString(context["expression"]);
            if (!string.IsNullOrEmpty(quickExpression))
            {
                string new_title = Convert.ToString(EquationSolver.SolveText(quickExpression, context));
                Form.Text = new_title;
            }
            return true;
        }

        /// <summary>
        /// Starts the custom events whose title equals the evaluated eventtostart. StartCustomEvent
        /// copies the context, so variables set inside the event do not come back to this run; only
        /// the title entries written while matching land here. An empty name returns false and ends
        /// this run; otherwise the result is true.
        /// </summary>
        private bool executeBlockStartAnEvent(Hashtable context, XmlElement blockElement)
        {
            bool was_matched = false;
            string eventToStart = string.Empty;
            extractValue(context, blockElement, "eventtostart", out eventToStart);
            if (!string.IsNullOrEmpty(eventToStart))
            {
                was_matched = StartCustomEvent(eventToStart, context);
            }
            return was_matched;
        }

        /// <summary>
        /// Reads the grid's selected row; with no selection the answer is false. The result is
        /// stored in LastValue for use as a condition and also returned, so run as a plain
        /// statement a false answer ends the chain.
        /// </summary>
        private bool executeBlockCheckIsAnySerialTracked(Hashtable context)
        {
            DataRow line = DataGridManager.GetSelectedRow(Form.DocumentDataGrid);
            bool result = false;
            if (null != line)
            {
                result = Controller.View.requiresSerialNumbers(line);
            }
            LastValue = result;
            return result;
        }

        /// <summary>
        /// Same contract as the serial check, asking the view whether the selected row needs lot
        /// numbers.
        /// </summary>
        private bool executeBlockCheckIsAnyLotTracked(Hashtable context)
        {
            DataRow line = DataGridManager.GetSelectedRow(Form.DocumentDataGrid);
            bool result = false;
            if (null != line)
            {
                if (null != line)
                {
                    result = Controller.View.requirelotNumbers(line);
                }
            }
            LastValue = result;
            return result;
        }

        /// <summary>
        /// get a signature from the person who is using the handheld
        /// the image that is returned is saved to the context[blob] as base64
        /// </summary>
        /// <param name="context"></param>
        /// <param name="signatureBlock"></param>
        /// <returns></returns>
        private bool executeSignatureCapture(Hashtable context, XmlElement signatureBlock)
        {
            // first we need a file name. lets cook one with the current date and time
            string fileName = string.Format("SIG{0:yyyyMMddHHmmSS}.jpg", DateTime.Now);

            // The dialog is disposed when the using block ends. Cancelling leaves the context
            // untouched, and the block returns true in every case that does not throw, so
            // cancelling does not end the run.
            using (PromptSignatureForm sigform = new PromptSignatureForm())
            {
                sigform.FileNameToSave = fileName;
                DialogResult dear = sigform.ShowEnvironmentAwareDialog(Controller.View);
                if (dear == DialogResult.OK || dear == DialogResult.Yes)
                {
                    string blobContent = string.Empty;

                    // Two ways to produce the blob: without a direct connection the saved file is
                    // uploaded through BlobTools and its result becomes the blob; with one, the
                    // image bytes held by the dialog are Base64-encoded and the generated file
                    // name is recorded under image_file_name.
                    if (!ConfigManager.Instance.IsconnectCloudDirectly()) // if the conncet cloud directly setting in Configuration, go the old path
                    {
                        if (File.Exists(fileName))
                        {
                            // invalidate the form prior to going for the conversion
                            // it needs the current image to convert into a file name
                            Controller.View.Invalidate();

                            blobContent = BlobTools.UploadFile(fileName);
                        }
                        else
                        {
                            // On the upload path a missing file throws, so neither context["blob"]
                            // nor the file deletion is reached.
                            throw new Exception("Could not read the signature that was taken.");
                        }
                    }
                    else
                    {
                        // With no image bytes the blob stays empty, so context["blob"] becomes an
                        // empty string instead of keeping an earlier signature.
                        if (sigform.ImageBytes != null && sigform.ImageBytes.Length > 0)
                        {
                            blobContent = System.Convert.ToBase64String(sigform.ImageBytes);
                            context["image_file_name"] = fileName;
                        }
                    }

                    context["blob"] = blobContent;
                    // File.Delete does not throw for a file that does not exist, so this step does
                    // not fail when the dialog wrote no file.
                    File.Delete(fileName);
                }
            }
            return true;
        }



        /// <summary>
        /// Both operands are always evaluated, A then B, each copied from LastValue before the next
        /// runs, so there is no short-circuit: B is evaluated even when A is false under and. Each
        /// operand becomes a bool through its string form, and null or a conversion exception
        /// counts as false. OP is matched ignoring case, e.g. A true, B false, OP "AND" gives
        /// false. The result goes to LastValue and is also returned.
        /// </summary>
        private bool executeBlockLogicOperation(Hashtable context, XmlElement operationBlock)
        {
            bool was_matched = false;
            XmlNode valueA = operationBlock.SelectSingleNode("*[local-name()='value' and @name='A']");
            XmlNode valueB = operationBlock.SelectSingleNode("*[local-name()='value' and @name='B']");
            string operation = getFieldValue(operationBlock, "OP");

            if (null == valueA) throw new WMDMWorkflowException("missing valueA in " + operationBlock.OuterXml);
            if (null == valueB) throw new WMDMWorkflowException("missing valueB in " + operationBlock.OuterXml);
            // these only execute and set the last value. they don't do anything explicit
            executeWorkflowFromThisElement(valueA as XmlElement, context);
            object actualValueOfA = LastValue;
            executeWorkflowFromThisElement(valueB as XmlElement, context);
            object actualValueOfB = LastValue;

            bool actBoolValueOfA = false;
            bool actBoolValueOfB = false;

            try { if (null == actualValueOfA) actBoolValueOfA = false; else actBoolValueOfA = CommonFunctions.ConvertToBool(Convert.ToString(actualValueOfA)); }
            catch { actBoolValueOfA = false; }

            try { if (null == actualValueOfB) actBoolValueOfB = false; else actBoolValueOfB = CommonFunctions.ConvertToBool(Convert.ToString(actualValueOfB)); }
            catch { actBoolValueOfB = false; }


            if (operation.ToLower() == "and")
            {
                was_matched = (!actBoolValueOfA) ? false : actBoolValueOfB;
            }
            else if (operation.ToLower() == "or")
            {
                was_matched = (actBoolValueOfA) ? true : actBoolValueOfB;
            }
            else
            {
                // Any OP other than and or or throws, after both operands have already been
                // evaluated.
                throw new WMDMWorkflowException("unknown compare type [" + operation + "]" + operationBlock.OuterXml);
            }
            LastValue = CommonFunctions.ConvertToBoolFromObject(was_matched);

            return was_matched;
        }

        /// <summary>
        /// Shows a text dialog titled and prompted from two evaluated values, input capped at 100
        /// characters. The dialog result is stored as its enum name and its number, e.g. OK gives
        /// "OK" and "1", Cancel gives "Cancel" and "2". Only OK or Yes write action_result and
        /// return true; any other result returns false and ends the run.
        /// </summary>
        private bool executeBlockinputtextform(Hashtable context, XmlElement blockElement)
        {
            bool was_matched = false;
            using (InputTextForm mform = new InputTextForm())
            {

                extractValue(context, blockElement, "formtitle");
                extractValue(context, blockElement, "formprompt");

                mform.Title = Convert.ToString(context["formtitle"]);
                mform.Prompt = Convert.ToString(context["formprompt"]);
                mform.MaxLength = 100;

                DialogResult dear = mform.ShowEnvironmentAwareDialog(Form);
                context["dialog_result"] = Convert.ToString(dear);
                context["dialog_result_int"] = Convert.ToInt32(dear).ToString();

                if (dear == DialogResult.OK || dear == DialogResult.Yes)
                {
                    context["action_result"] = mform.Value;
                    was_matched = true;
                }
            }
            return was_matched;
        }

        /// <summary>
        /// Evaluates five values into context keys of the same names. GenericListForm receives the
        /// whole context with a fixed lookup event id and the fieldresult name, so table_id,
        /// table_filter, table_fields and lookupformat reach it only through the context. An empty
        /// selection returns false and ends the run; otherwise the pick goes to action_result.
        /// </summary>
        private bool executeBlocklookup(Hashtable context, XmlElement blockElement)
        {
            bool was_matched = false;
            extractValue(context, blockElement, "table_id");
            extractValue(context, blockElement, "table_filter");
            extractValue(context, blockElement, "table_fields");
            extractValue(context, blockElement, "lookupformat");
            extractValue(context, blockElement, "fieldresult");

            string selectedValue = GenericListForm.GetSelection(NavGenEventID.WMDMMiscMgmt_genericTableLookup, context, Convert.ToString(context["fieldresult"]));
            if (!string.IsNullOrEmpty(selectedValue))
            {
                context["action_result"] = selectedValue;
                was_matched = true;
            }
            return was_matched;
        }

        /// <summary>
        /// Default, minimum and maximum come from the context through GetContextDecimal, falling
        /// back to 0, -1000000 and 1000000 when missing, empty or failing to parse with a
        /// FormatException. Because extractValue falls back to the first value child, a block
        /// without formminvalue evaluates its first value under that key, and the -1000000 default
        /// applies if that text fails to parse. OK or Yes stores the quantity as a string in
        /// action_result; anything else returns false.
        /// </summary>
        private bool executeBlockinputnumberform(Hashtable context, XmlElement blockElement)
        {
            bool was_matched = false;
            extractValue(context, blockElement, "formtitle");
            extractValue(context, blockElement, "formprompt");
            extractValue(context, blockElement, "formdefaultvalue");
            extractValue(context, blockElement, "formminvalue");
            extractValue(context, blockElement, "formmaxvalue");

            using (BasicInputNumberForm mform = new BasicInputNumberForm(ConfigManager.Instance.GetAllowDecimals(), Convert.ToString(context["formtitle"]), Convert.ToString(context["formprompt"]), context ))
            {
                mform.Title = Convert.ToString(context["formtitle"]);
                mform.Quantity = GetContextDecimal(context, "formdefaultvalue", 0);
                mform.MinValue = GetContextDecimal(context, "formminvalue", -1000000);
                mform.MaxValue = GetContextDecimal(context, "formmaxvalue", 1000000);

                DialogResult dear = mform.ShowEnvironmentAwareDialog(Form);
                context["dialog_result"] = Convert.ToString(dear);
                context["dialog_result_int"] = Convert.ToInt32(dear).ToString();
                if (dear == DialogResult.OK || dear == DialogResult.Yes)
                {
                    context["action_result"] = Convert.ToString(mform.Quantity);
                    was_matched = true;
                }
            }
            return was_matched;
        }

        /// <summary>
        /// Only a title is read. On OK or Yes the chosen date is stored three ways: action_result
        /// with the current culture's default string, date_universal with the "u" pattern
        /// (sortable, ending in Z, without time-zone conversion) and date_rfc1123 with the "r"
        /// pattern. A formatting failure is logged and still counts as success; any other dialog
        /// result returns false.
        /// </summary>
        private bool executeBlockinputdateform(Hashtable context, XmlElement blockElement)
        {
            bool was_matched = false;
            using (ChooseDateForm mform = new ChooseDateForm())
            {
                extractValue(context, blockElement, "formtitle");
                mform.Title = Convert.ToString(context["formtitle"]);

                DialogResult dear = mform.ShowEnvironmentAwareDialog(Form);
                context["dialog_result"] = Convert.ToString(dear);
                context["dialog_result_int"] = Convert.ToInt32(dear).ToString();
                if (dear == DialogResult.OK || dear == DialogResult.Yes)
                {
                    context["action_result"] = Convert.ToString(mform.SelectedDate);
                    try
                    {
                        // these exist to provide more than one format
                        context["date_universal"] = mform.SelectedDate.ToString("u");
                        context["date_rfc1123"] = mform.SelectedDate.ToString("r");
                    }
                    catch (Exception ex)
                    {
                        Loggy.LogError(ex);
                    }
                    was_matched = true;
                }
            }
            return was_matched;
        }

        /// <summary>
        /// Writes context["action_result"] into one field of a server table record, so it normally
        /// follows a block that set action_result. The filter value lists context keys separated by
        /// commas; each present key becomes key=CONST(value), e.g. "Document No.,Line No." with
        /// values SO1 and 10000 gives "WHERE (Document No.=CONST(SO1),Line No.=CONST(10000))".
        /// Names are not trimmed, so a space after a comma becomes part of the key. An empty filter
        /// sends no WHERE clause.
        /// </summary>
        private bool executeRunEventToSetTableFieldValue(Hashtable context, XmlElement blockElement)
        {
            bool was_matched = false;
            extractValue(context, blockElement, "tableno");
            extractValue(context, blockElement, "fieldname");
            extractValue(context, blockElement, "filter");

            // Convert.ToInt32 rounds a decimal coming from a number block, and throws for
            // non-numeric text.
            int tableNo = Convert.ToInt32(context["tableno"]);
            string fieldName = Convert.ToString(context["fieldname"]);
            string tableFilter = Convert.ToString(context["filter"]);

            string filter_parameters = string.Empty;
            if (!string.IsNullOrEmpty(tableFilter))
            {
                string[] filter = tableFilter.Split(new char[] { ',' });
                foreach (string var in filter)
                {
                    if (context.ContainsKey(var))
                    {
                        if (string.IsNullOrEmpty(filter_parameters))
                        {
                            filter_parameters = "WHERE (";
                        }
                        else
                        {
                            filter_parameters += ",";
                        }
                        string row = string.Format("{0}=CONST({1})", var, Convert.ToString(context[var]));
                        filter_parameters += row;
                    }
                }
                if (!string.IsNullOrEmpty(filter_parameters))
                {
                    filter_parameters += ")";
                }
                else
                {
                    // A filter was given but none of its keys are in the context: the user is
                    // shown a message and false ends the run, so no update is sent without a
                    // filter in this case.
                    HelperFunctions.ShowInfo(resn.set_table_filter);
                    return false;
                }
            }

            // prepare buffer variable 
            MiscDataManager.FieldsToUpdate fields = new MiscDataManager.FieldsToUpdate();
            // The field named by the fieldname value receives action_result in its string form.
            fields[fieldName] = Convert.ToString(context["action_result"]);


            MiscDataManager.MiscResult setRecordValueResult =
                MiscDataManager.getInstance().SetRecordValue(tableNo, filter_parameters, fields, 1);

            // Success above zero counts as a match; zero or less returns false and ends the run.
            was_matched = (setRecordValueResult.Success > 0) ? true : false;

            return was_matched;
        }


        /// <summary>
        /// Runs the event from the eventid field, then stores the first value found in the returned
        /// document under the context key named by the valuename field. valuename is required,
        /// since getFieldValue throws without it, but is read only after the event ran.
        /// </summary>
        private bool executeRunEventToValue(Hashtable context, XmlElement blockElement)
        {
            // first execute the event
            string result = string.Empty;
            bool was_matched = runEventInternal(context, blockElement, out result);
            if (was_matched)
            {
                // then extract it into a value
                string valueName = getFieldValue(blockElement, "valuename");
                context[valueName] = CommonFunctions.GetFirstValueInDocument(result);
            }
            return was_matched;
        }

        /// <summary>
        /// context["barcode.OriginalBarcode"] appears once a barcode has been copied into the
        /// context with the "barcode." prefix; its text is wrapped in a TextOnlyBarcode for the new
        /// module, otherwise the module starts without a barcode. The custom workflow screen starts
        /// with the evaluated workflowtostart and this run's context, and its result becomes this
        /// block's result.
        /// </summary>
        private bool executeBlockStartModuleFromBarcode(Hashtable context, XmlElement blockElement)
        {
            bool was_matched = false;

            string workflow = string.Empty;
            Barcode.Barcode barcode = null;
            if (context.ContainsKey("barcode.OriginalBarcode"))
            {
                barcode = new SOLRIFEN.WMDM.Common.Barcode.TextOnlyBarcode(Convert.ToString(
                context["barcode.OriginalBarcode"]));
            }

            extractValue(context, blockElement, "workflowtostart", out workflow);
            was_matched = ModuleManagement.StartModule(MenuForm.CustomWorkflowScreen, Form, context, barcode, workflow);
            return was_matched;
        }



        /// <summary>
        /// Starts the module identified by the evaluated custom1 and custom2 with this context and
        /// no barcode; a false from StartModule ends this run.
        /// </summary>
        private bool executeBlockStartModule(Hashtable context, XmlElement startModuleBlock)
        {
            bool was_matched = false;

            string custom1;
            extractValue(context, startModuleBlock, "custom1", out custom1);

            string custom2;
            extractValue(context, startModuleBlock, "custom2", out custom2);

            was_matched = ModuleManagement.StartModule(custom1, custom2, Form, context, null);

            return was_matched;
        }

        /// <summary>
        /// Pending window messages are processed first. The form then closes with DialogResult OK,
        /// and false is always returned, so no later block of this run acts on the closed form.
        /// </summary>
        private bool executeBlockClose(Hashtable context, XmlElement blockElement)
        {
            // the finish keeps messing up accessing the rows, because it closes the window but we still end up doing this
            Application.DoEvents();
            if (null != Form)
            {
                Form.DialogResult = DialogResult.OK;
                Form.Close();
            }
            return false;
        }

        /// <summary>
        /// Same as runEventInternal but discards the server's reply.
        /// </summary>
        private bool executeRunEvent(Hashtable context, XmlElement blockElement)
        {
            string ignored;
            return runEventInternal(context, blockElement, out ignored);

        }

        /// <summary>
        /// eventid is a plain field, not an evaluated value, and must exist or getFieldValue
        /// throws; an empty field skips the call and returns false, and non-numeric text makes
        /// Convert.ToInt32 throw. After the call errorlevel holds the manager's LastHadError, so
        /// later blocks can branch on it; the block returns true whenever the call returns, error
        /// or not.
        /// </summary>
        private bool runEventInternal(Hashtable context, XmlElement blockElement, out string result)
        {
            bool was_matched = false;
            result = string.Empty;
            string eventid = getFieldValue(blockElement, "eventid");
            if (!string.IsNullOrEmpty(eventid))
            {
                result = MiscDataManager.getInstance().GenericEvent(Convert.ToInt32(eventid), context);
                was_matched = true;
                context["errorlevel"] = MiscDataManager.getInstance().LastHadError;
            }
            return was_matched;
        }

        /// <summary>
        /// Evaluates the title and message values and hands them to ShowInfo with the message value
        /// first and the title value second. Always returns true.
        /// </summary>
        private bool executeBlockMessage(Hashtable context, XmlElement blockElement)
        {
            string message;
            extractValue(context, blockElement, "title", out message);
            string title;
            extractValue(context, blockElement, "message", out title);

            HelperFunctions.ShowInfo(title, message);
            return true;
        }

        /// <summary>
        /// Sets one header label's text on a DocumentWorkflowForm; on any other view both values
        /// are still evaluated but nothing is shown. Always true.
        /// </summary>
        private bool executeBlockSetHeaderLabel(Hashtable context, XmlElement blockElement)
        {
            string label;
            extractValue(context, blockElement, "label", out label);
            string text;
            extractValue(context, blockElement, "text", out text);
            if (Controller.View is DocumentWorkflowForm)
            {
                (Controller.View as DocumentWorkflowForm).SetHeaderLabel(label, text);
            }
            return true;
        }

        /// <summary>
        /// Like wmdmsettitle, but the solved text becomes the status text and the status bar is
        /// refreshed afterwards.
        /// </summary>
        private bool executeBlockSetStatus(Hashtable context, XmlElement blockElement)
        {
            extractValue(context, blockElement, "expression");
            string quickExpresison = Convert.ToString(context["expression"]);
            if (!string.IsNullOrEmpty(quickExpresison))
            {
                string statusMessage = Convert.ToString(EquationSolver.SolveText(quickExpresison, context));
                Form.ChangeStatusText(statusMessage);
                Form.UpdateStatusBar();
            }
            return true;
        }

        /// <summary>
        /// Copies every context entry into the form's context, overwriting same-named entries there
        /// and leaving the others. A run works on a copied context, so this is how its variables
        /// reach the form.
        /// </summary>
        private bool executeBlockCopyToFormContext(Hashtable context, XmlElement blockElement)
        {
            foreach (string key in context.Keys)
            {
                Form.FormContext[key] = context[key];
            }
            return true;
        }

        /// <summary>
        /// Evaluate a text expression
        /// </summary>
        /// <param name="context"></param>
        /// <param name="blockElement"></param>
        /// <returns></returns>
        private bool evaluateText(Hashtable context, XmlElement blockElement)
        {
            // Solves the expression value as text against the context and puts the result in
            // LastValue for a following variables_set or compare. If the expression is empty,
            // LastValue keeps whatever the expression value itself produced. Always true.
            extractValue(context, blockElement, "expression");
            string quickExpression = Convert.ToString(context["expression"]);
            if (!string.IsNullOrEmpty(quickExpression))
            {
                LastValue = Convert.ToString(EquationSolver.SolveText(quickExpression, context));
            }
            return true;
        }

        /// <summary>
        /// Evaluate a numerical expression
        /// </summary>
        /// <param name="context"></param>
        /// <param name="blockElement"></param>
        /// <returns></returns>
        private bool evaluateNumber(Hashtable context, XmlElement blockElement)
        {
            // Same as wmdmevaltext but solved numerically; Convert.ToDecimal throws if the
            // solver's result cannot be converted to a decimal.
            extractValue(context, blockElement, "expression");
            string quickExpression = Convert.ToString(context["expression"]);
            if (!string.IsNullOrEmpty(quickExpression))
            {
                LastValue = Convert.ToDecimal(EquationSolver.Solve(quickExpression, context));
            }
            return true;
        }



        /// <summary>
        /// Let the user pick one of the options using big buttons.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="blockElement"></param>
        /// <returns></returns>
        private bool executeBlockChooseOptionButtons(Hashtable context, XmlElement blockElement)
        {
            // Options are split on commas without trimming, e.g. "Yes,No,Skip" gives three
            // buttons. Only OK counts, not Yes: then selection holds the chosen index as a string,
            // selectiontext the chosen text, and LastValue the index as an int. Both forms of the
            // dialog result are recorded first; a non-OK result returns false and ends the run.
            bool was_matched = false;
            string title, message, options;
            int selectedIndex = -1;

            extractValue(context, blockElement, "title", out title);
            extractValue(context, blockElement, "message", out message);
            extractValue(context, blockElement, "options", out options);

            using(BigButtonChoiceForm choice = new BigButtonChoiceForm())
            {
                choice.Message = message;
                choice.Title = title;

                choice.Choices = new List<string>(options.Split(new Char[] { ',' }));

                DialogResult dr = choice.ShowEnvironmentAwareDialog(Form);
                context["dialog_result_int"] = Convert.ToInt32(dr).ToString();
                context["dialog_result"] = Convert.ToString(dr);
                if (dr == System.Windows.Forms.DialogResult.OK)
                {
                    was_matched = true;
                    selectedIndex = choice.OptionIndex;
                    context["selection"] = Convert.ToString(selectedIndex);
                    context["selectiontext"] = choice.SelectedChoice;
                    LastValue = selectedIndex;
                }
            }

            return was_matched;
        }

        private bool executeBlockChooseOption(Hashtable context, XmlElement blockElement)
        {
            // Same contract as the button version with a list form; the selected text is read back
            // from the split options by index, so the index the form reports must lie inside the
            // option list.
            bool was_matched = false;
            string title, message, options;
            int selectedIndex = -1;

            extractValue(context, blockElement, "title", out title);
            extractValue(context, blockElement, "message", out message);
            extractValue(context, blockElement, "options", out options);
            // An empty options value splits into a single empty choice.
            List<string> choices = new List<string>(options.Split(new Char[] { ',' }));

            using (ChooseOptionForm choice = new ChooseOptionForm(title, message, choices))
            {
                DialogResult dr = choice.ShowEnvironmentAwareDialog(Form);
                context["dialog_result"] = Convert.ToString(dr);
                context["dialog_result_int"] = Convert.ToInt32(dr).ToString();
                if (dr == DialogResult.OK)
                {
                    was_matched = true;
                    selectedIndex = choice.OptionIndex;
                    context["selection"] = Convert.ToString(selectedIndex);
                    context["selectiontext"] = Convert.ToString(choices[selectedIndex]);
                    LastValue = selectedIndex;
                }
            }
            return was_matched;
        }

        /// <summary>
        /// Search the document for a matching line.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="blockElement"></param>
        /// <returns></returns>
        private bool executeBlockFindAnyLine(Hashtable context, XmlElement blockElement)
        {
            // Builds a DataTable.Select filter from the evaluated column name and search value,
            // doubling single quotes in the value, e.g. column No. and value 12'X give
            // "[No.]='12''X'". The first matching row is selected in the grid and found becomes 1;
            // no match sets found to 0 and leaves the selection as it was. It always returns true,
            // so later blocks have to test found.
            extractValue(context, blockElement, "columntofind");
            extractValue(context, blockElement, "searchvalue");

            DataRow[] rows = Form.DataSetFromNav.LineTable.Select(string.Format("[{0}]='{1}'", context["columntofind"], Convert.ToString(context["searchvalue"]).Replace("'", "''")));
            if (rows.Length > 0)
            {
                DataGridManager.SelectRow(Form.DocumentDataGrid, rows[0]);
                context["found"] = 1;
            }
            else
            {
                context["found"] = 0;
            }
            return true;
        }

        /// <summary>
        /// check whether the value that was scanned starts with the given document prefix
        /// </summary>
        /// <param name="context"></param>
        /// <param name="blockElement"></param>
        /// <returns></returns>
        private bool executeBlockCheckNewDocumentScanned(Hashtable context, XmlElement blockElement)
        {
            // Sets newdocumentscanned to 1 when checkvalue starts with the prefix ignoring case,
            // e.g. prefix "PO" and value "po-1001" give 1; an empty prefix or a non-matching value
            // gives 0. A missing checkvalue becomes an empty string through Convert.ToString and
            // never matches a non-empty prefix. Always true.
            extractValue(context, blockElement, "prefixtocheck");
            extractValue(context, blockElement, "checkvalue");
            string checkvalue = Convert.ToString(context["checkvalue"]);
            string prefix = Convert.ToString(context["prefixtocheck"]);
            if (!string.IsNullOrEmpty(prefix))
            {
                if (checkvalue.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase))
                {
                    context["newdocumentscanned"] = 1;
                }
                else
                {
                    context["newdocumentscanned"] = 0;
                }
            }
            else
            {
                context["newdocumentscanned"] = 0;
            }
            return true;
        }

        private bool executeBlockTextOnlyBarcode(Hashtable context, XmlElement blockElement)
        {
            // Accepts the block and returns true, so its next and nested blocks run.
            return true;
        }

        /// <summary>
        /// Records the dialog result; only Yes continues, while No or any other answer returns
        /// false and ends the rest of the run. ShowConfirm gets the text first and the title
        /// second.
        /// </summary>
        private bool executeBlockConfirm(Hashtable context, XmlElement blockElement)
        {
            bool was_matched = true;
            // takes a string and a data column and verifys them through confirmation

            extractValue(context, blockElement, "confirmtitle");
            extractValue(context, blockElement, "confirmtext");
            DialogResult result = (HelperFunctions.ShowConfirm(Convert.ToString(context["confirmtext"]), Convert.ToString(context["confirmtitle"])));
            context["dialog_result"] = Convert.ToString(result);
            context["dialog_result_int"] = Convert.ToInt32(result).ToString();

            if (result != DialogResult.Yes)
            {
                was_matched = false;
            }
            return was_matched;
        }

        /// <summary>
        /// Hands the remembered item barcode to the form's standard item barcode handler and copies
        /// its quantity outputs into the context as strings. line_number is written only when a row
        /// came back, so an older value may remain on a miss, while found is always rewritten as 1
        /// or 0. Whatever the handler reports, the block returns true; later blocks test found.
        /// </summary>
        private bool executeBlockStandardItemHandling(Hashtable context, XmlElement blockElement)
        {
            bool wasSuccessful = false;
            DataRow rowToSearch = null;
            decimal poQty;
            decimal poHandledQty;
            ItemBarcode itemBarcode = Form.LastRememberedItemBarcode;

            // The context is passed by reference, so if the handler replaces it, the writes below
            // go into the replacement table.
            wasSuccessful = Form.StandardOnItemBarcodeHandler(Form.DocumentDataGrid, ref itemBarcode, ref context, out rowToSearch, out poQty, out poHandledQty, false);

            context["quantityToAddWithScan"] = Convert.ToString(poQty);
            context["quantityToHandlePreviousOnRow"] = Convert.ToString(poHandledQty);

            if (null != rowToSearch)
            {
                context["line_number"] = NavTable.GetLineNo(rowToSearch);
            }
            context["found"] = ((null == rowToSearch) ? 0 : 1);

            return true;
        }


        /// <summary>
        /// Rebuilds the form's remembered item barcode from the context (item, variant, serial and
        /// lot through the tryGet helpers) and searches the lines with it. If the quick search
        /// reports not found, found becomes 0. If it reports found but returns no row,
        /// FindItemBinCombo searches by item, variant, bin, serial and lot, requiring serial or lot
        /// only when they are non-empty. The changed barcode stays on the form for later blocks;
        /// the method always returns true.
        /// </summary>
        private bool executeBlockFindMatchingLineVIALotSerial(Hashtable context, XmlElement blockElement)
        {
            string itm_no = tryGetItemNumberFromContext(context);
            string itm_var = tryGetVariantFromContext(context);
            string itm_bin = tryGetBinCodeFromContext(context);
            string itm_serial = tryGetSerialFromContext(context);
            string itm_lot = tryGetLotFromContext(context);

            bool wasFound = false;
            DataRow rowToSearch = null;

            if (null == Form.LastRememberedItemBarcode)
            {
                // Created only when the form has none yet; an existing barcode object is changed
                // in place below, so every holder of that object sees the new values.
                Form.LastRememberedItemBarcode = new ItemBarcode(itm_no);
            }
            Form.LastRememberedItemBarcode.ItemNumber = itm_no;
            Form.LastRememberedItemBarcode.VariantCode = itm_var;
            Form.LastRememberedItemBarcode.SerialNumber = itm_serial;
            Form.LastRememberedItemBarcode.LotNumber = itm_lot;

            rowToSearch = Form.TryFindLineUsingSelect(Form.LastRememberedItemBarcode, out wasFound, false);
            // if for some reason, you can't find the line... maybe take the long way around
            if (!wasFound)
            {
                context["found"] = 0;
                return true;
            }

            if (null == rowToSearch)
            {
                rowToSearch = Form.FindItemBinCombo(Form.DocumentDataGrid, itm_no, itm_var, itm_bin, itm_serial, itm_lot, (string.IsNullOrEmpty(itm_serial) ? false : true), (string.IsNullOrEmpty(itm_lot) ? false : true), true,false, true);
            }
            context["found"] = ((null == rowToSearch) ? 0 : 1);
            return true;
        }

        /// <summary>
        /// handles restoring the item properties from context then passing it into the 
        /// FindItemBinCombo so as to not limit the search.
        /// 
        /// returns line#, found:(0,1)
        /// </summary>
        /// <param name="context"></param>
        /// <param name="blockElement"></param>
        private bool executeBlockFindMatchingLine(Hashtable context, XmlElement blockElement)
        {
            // Same search as the lot and serial variant but uses the remembered barcode exactly as
            // it stands, without reading the context; found is 1 only when a row is obtained.
            bool wasFound;
            DataRow rowToSearch = Form.TryFindLineUsingSelect(Form.LastRememberedItemBarcode, out wasFound);
            // if for some reason, you can't find the line... maybe take the long way around
            if (!wasFound)
            {
                context["found"] = 0;
                return true;
            }

            if (null == rowToSearch)
            {
                rowToSearch = Form.FindItemBinCombo(Form.DocumentDataGrid, Form.LastRememberedItemBarcode, true, false, false, true);
            }
            context["found"] = ((null == rowToSearch) ? 0 : 1);
            return true;
        }

        /// <summary>
        /// this method should not have extract values calls in it. It needs to be streamlined as much as possible to that we can get a pf.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private bool executeBlockStartWithBarcode(Hashtable context)
        {
            // Copies the form's remembered original barcode into the context under the "barcode."
            // prefix, the prefix that the tryGet helpers and wmdmstartworkflowfrombarcode look up.
            // With no remembered barcode it returns false and the rest of the run is skipped.
            bool was_matched = false;

            if (null != Form.LastRememberedOriginalBarcode)
            {
                PutPropertiesInContext("barcode.", Form.LastRememberedOriginalBarcode, context);
                was_matched = true;
            }
            return was_matched;
        }

        /// <summary>
        /// Used to tell the form which fields are important for quantities. This is because
        /// we do not want to have only one way to check for quantities.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="blockElement"></param>
        private bool executeBlockConfigureLineFields(Hashtable context, XmlElement blockElement)
        {
            // The three quantity column names are required fields and throw when absent;
            // linenumbercolumn is optional and becomes an empty string. All four are fixed field
            // texts, not evaluated values, and together replace the form's CommonFields.
            string quantityToProcess = getFieldValue(blockElement, "quantitytoprocess");
            string quantityProcessed = getFieldValue(blockElement, "quantityprocessed");
            string quantityTotal = getFieldValue(blockElement, "quantitytotal");
            string lineNoColumn = getFieldValue(blockElement, "linenumbercolumn", false);

            Form.CommonFields = new CommonLineFields(quantityTotal, quantityToProcess, quantityProcessed, lineNoColumn);
            return true;
        }


        /// <summary>
        /// Allow the PDA to load a dataset from the server. The dataset can either be bound as the line grid
        /// or be used to update the existing lines.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="blockElement"></param>
        /// <returns></returns>
        private bool executeLoadDataset(Hashtable context, XmlElement blockElement)
        {
            // eventid must be present and non-empty: a missing field throws in getFieldValue, an
            // empty one here. UpdateOption is optional, defaults to 0 and is matched with that
            // exact case. 0 rebinds the line grid to a freshly loaded dataset and stores its row
            // count under lastrowcount; 1 merges the event's XML into the existing lines and
            // stores updateRows' result under lastlineupdated and as the form's last selected
            // line; any other number loads nothing. The display is refreshed and true returned in
            // every case.
            string eventID = getFieldValue(blockElement, "eventid");
            int updateOption = getFieldValueAsInt(blockElement, "UpdateOption", 0);

            if (string.IsNullOrEmpty(eventID)) throw new WMDMWorkflowException("There is a missing definition for 'eventid'" + blockElement.OuterXml);

            int eventIDasInteger = Convert.ToInt32(eventID);
            if (updateOption == 0)
            {
                NavDataSet ds = MiscDataManager.getInstance().getDataSet(eventIDasInteger, context, false);
                DataGridManager.CreateAndBindStandardLineGridView(ds, Form);
                context[WorkflowInterpreter.ContextRowCount] = ds.LineTable.Rows.Count;
            }
            else if (updateOption == 1)
            {
                string xml = MiscDataManager.getInstance().GenericEvent(eventIDasInteger, context, true);
                int rowcount = Form.DataSetFromNav.LineTable.updateRows(xml);
                context[WorkflowInterpreter.ContextLineUpdated] = rowcount;
                Form.LastSelectedLineNo = rowcount;
            }
            Form.UpdateDisplay(-1);
            return true;
        }

        private bool executeDataGrid(Hashtable context, XmlElement blockElement)
        {
            // All three fields must exist, since getFieldValue throws otherwise; only geteventid
            // is also checked for being empty, so saveeventid may be blank. The fetched dataset's
            // line table becomes an editable grid with the given update direction and save event,
            // and its row count goes under lastrowcount.
            string getEventId = getFieldValue(blockElement, "geteventid");
            string saveEventId = getFieldValue(blockElement, "saveeventid");

            if (string.IsNullOrEmpty(getEventId)) throw new WMDMWorkflowException("There is a missing definition for 'eventid'" + blockElement.OuterXml);

            int eventIDasInteger = Convert.ToInt32(getEventId);

            string updateDirectionOption = getFieldValue(blockElement, "UpdateDirectionOption");
            NavDataSet ds = MiscDataManager.getInstance().getDataSet(eventIDasInteger, context, false);
           
            DataGridManager.CreateEditableGridView(ds, "line", Form, updateDirectionOption, saveEventId);
            context[WorkflowInterpreter.ContextRowCount] = ds.LineTable.Rows.Count;
            Form.UpdateDisplay(-1);
            return true;
        }

        /// <summary>
        /// Show an editable panel built from the line table of a loaded dataset
        /// </summary>
        /// <param name="context"></param>
        /// <param name="blockElement"></param>
        /// <returns></returns>
        private bool executeEditablePanel(Hashtable context, XmlElement blockElement)
        {
            // Needs geteventid, saveeventid, labelpositionoptions and noofcolumns fields;
            // noofcolumns must be integer text, since an empty string makes Convert.ToInt32 throw.
            // The dataset is fetched even when the view is not a DocumentWorkflowForm, where no
            // panel is built. Always true.
            string getEventId = getFieldValue(blockElement, "geteventid");
            string saveEventId = getFieldValue(blockElement, "saveeventid");

            if (string.IsNullOrEmpty(getEventId)) throw new WMDMWorkflowException("There is a missing definition for 'eventid'" + blockElement.OuterXml);

            int eventIDasInteger = Convert.ToInt32(getEventId);

            string labelposition = getFieldValue(blockElement, "labelpositionoptions");
            string noOfColumns = getFieldValue(blockElement, "noofcolumns");
            int ic_noOfColumns = Convert.ToInt32(noOfColumns);

            NavDataSet ds = MiscDataManager.getInstance().getDataSet(eventIDasInteger, context, false);
            NavTable nTable = ds.getTableByName("line");

            if (Form is DocumentWorkflowForm)
            {
                DynamicEditablePanel dp = new DynamicEditablePanel((Form as DocumentWorkflowForm), nTable, ic_noOfColumns, labelposition, saveEventId, context);
            }
            return true;
        }

        /// <summary>
        /// Create a picture box and then display the picture on it
        /// </summary>
        /// <param name="context"></param>
        /// <param name="blockElement"></param>
        /// <returns></returns>
        private bool executeShowPicture(Hashtable context, XmlElement blockElement)
        {
            // Evaluates four values; with neither an image name nor a blob it returns true at once
            // and leaves the context as is. Display needs enabled to read true or yes in any case
            // and a DocumentWorkflowForm view, and ShowPictureBlock receives the context.
            // Afterwards imageblob and myBlob are emptied, so the image data is not carried on to
            // later blocks or into the form context by wmdmcopytoform.
            bool returnValue = false;

            extractValue(context, blockElement, "getfilename");
            string quickImageName = Convert.ToString(context["getfilename"]);

            extractValue(context, blockElement, "imageblob");
            string quickImageBlob = Convert.ToString(context["imageblob"]);

            extractValue(context, blockElement, "displaytime");
            string quickDisplayTime = Convert.ToString(context["displaytime"]);

            extractValue(context, blockElement, "enabled");
            string quickEnabled = Convert.ToString(context["enabled"]);

            // check if image name or blob to display image is provided in a json object through workflow
            if (string.Empty == quickImageBlob && string.Empty == quickImageName)
            {
                return true;
            }

            // check if option to enable display of image is provided in a json object throuhg workflow
            if ((quickEnabled.ToLower() == "true" || quickEnabled.ToLower() == "yes") && Form is DocumentWorkflowForm)
            {
                // Create an object to display the image
                ShowPictureBlock show_picture_on_form = new ShowPictureBlock(Form as DocumentWorkflowForm, context);
            }
            returnValue = true;

            context["imageblob"] = string.Empty;
            context["myBlob"] = string.Empty;
            return returnValue;
        }

        /// <summary>
        /// attempt to retrieve a field from a specific block. If no field is specified, it gets the first "field" node
        /// </summary>
        /// <param name="blockElement"></param>
        /// <returns></returns>
        private string getFieldValue(XmlElement blockElement)
        {
            // With no name the first field child is taken whatever its name, and a block without
            // any field throws.
            return getFieldValue(blockElement, string.Empty);
        }

        /// <summary>
        /// Throws when the named field is missing.
        /// </summary>
        private string getFieldValue(XmlElement blockElement, string fieldName)
        {
            return getFieldValue(blockElement, fieldName, true);
        }

        /// <summary>
        /// attempt to retrieve a field from a specific block. If no field is specified, it gets the first "field" node
        /// </summary>
        /// <param name="blockElement"></param>
        /// <returns></returns>
        private string getFieldValue(XmlElement blockElement, string fieldName, bool throwError)
        {
            // The field name goes straight into an XPath @name comparison, so it matches exactly,
            // including case: "VAR" does not find name="var". A missing field throws when
            // throwError is set and otherwise yields an empty string. InnerText joins all text
            // inside the field, including text of nested elements.
            string returnValue = string.Empty;
            string xpath = (String.IsNullOrEmpty(fieldName))
                ? "*[local-name()='field']"
                : "*[local-name()='field' and @name='" + fieldName + "']";
            XmlNode fieldXml = blockElement.SelectSingleNode(xpath);
            if (null == fieldXml)
            {
                if (throwError)
                {
                    throw new WMDMWorkflowException(string.Format("Could not find the field [{0}] in: {1}", fieldName, blockElement.OuterXml));
                }
            }
            else
            {
                returnValue = Convert.ToString(fieldXml.InnerText);
            }

            return returnValue;
        }

        private int getFieldValueAsInt(XmlElement blockElement, string fieldName, int defaultValue)
        {
            // A missing or empty field gives defaultValue, e.g. no UpdateOption field gives 0;
            // non-numeric text such as "two" makes Convert.ToInt32 throw a FormatException.
            int returnValue = defaultValue;
            string xmlVersion = getFieldValue(blockElement, fieldName, false);
            if (!string.IsNullOrEmpty(xmlVersion))
            {
                returnValue = Convert.ToInt32(xmlVersion);
            }
            return returnValue;
        }

        // take the content of a node and make it the last value
        private bool executeBlockText(Hashtable context, XmlElement textBlock)
        {
            // Uses the block's first field whatever its name, so an empty field leaves an empty
            // string in LastValue.
            LastValue = Convert.ToString(getFieldValue(textBlock));
            return true;
        }

        // show the current context so it can be inspected
        private bool executeInspectContext(Hashtable context)
        {
            // Shows every context entry in an inspection dialog; whichever button closes it is
            // stored as dialog_result, and the block returns true.
            bool was_ok = false;
            using(ZoomInspectForm dialog = new ZoomInspectForm())
            {
                dialog.SetDataFromHashTable(context);
                DialogResult resultDir = dialog.ShowEnvironmentAwareDialog(Form);
                context["dialog_result"] = Convert.ToString(resultDir);
                was_ok = true;
            }
            return was_ok;
        }

        // take the content of a node and place it in the context
        private bool executeBlockVariablesSet(Hashtable context, XmlElement variablesSetBlock)
        {
            // If VAR is not already a key, the name is lowercased, so a new variable "Qty" is
            // stored as "qty" while an existing "Qty" keeps its spelling. The value goes through
            // extractValue, which also leaves a copy under context["VALUE"], and the variable then
            // takes LastValue.
            bool was_matched = false;
            string variableName = getFieldValue(variablesSetBlock, "VAR");
            if (!context.ContainsKey(variableName))
                variableName = variableName.ToLower();
            extractValue(context, variablesSetBlock, "VALUE");
            context[variableName] = LastValue;
            was_matched = true;
            return was_matched;
        }

        /// <summary>
        /// This instructs the interpreter to extract the value from the xml and also put it in a string
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sourceBlock"></param>
        /// <param name="valueBlock"></param>
        private void extractValue(Hashtable context, XmlElement sourceBlock, string valueBlock)
        {
            // Same evaluation, discarding the string form of the result.
            string notUsed = string.Empty;
            extractValue(context, sourceBlock, valueBlock, out notUsed);
        }

        /// <summary>
        /// Looks for the value child named valueBlock and otherwise takes the first value child of
        /// any name, so a block without that named input silently evaluates another one; with no
        /// value child at all it throws. Only LastValue is read afterwards: the evaluated block's
        /// return flag is ignored, so a false comparison here never ends the run. The result is
        /// stored under valueBlock itself, e.g. "formtitle", and those keys stay visible to later
        /// blocks.
        /// </summary>
        private void extractValue(Hashtable context, XmlElement sourceBlock, string valueBlock, out string quickVariable)
        {
            quickVariable = string.Empty;
            XmlNode valueElement = sourceBlock.SelectSingleNode("*[local-name()='value' and @name='" + valueBlock + "']");
            //try to find any value attribute at this point, if no name is specified
            if (null == valueElement)
            {
                valueElement = sourceBlock.SelectSingleNode("*[local-name()='value']");
            }
            if (null == valueElement) throw new WMDMWorkflowException("missing a value, so there is nothing to set in " + sourceBlock.OuterXml);

            executeWorkflowFromThisElement(valueElement as XmlElement, context);

            // put it into the context for future retrieval if a valueblock name was specified.
            if (!string.IsNullOrEmpty(valueBlock))
            {
                // Convert.ToString turns a null LastValue into an empty string, so callers testing
                // quickVariable with IsNullOrEmpty treat null and empty alike.
                quickVariable = Convert.ToString(LastValue);
                context[valueBlock] = LastValue;
            }
        }


        // take a variable from the context and make it the last value
        private bool executeBlockVariablesGet(Hashtable context, XmlElement variablesGetBlock)
        {
            // Same lowercase fallback as variables_set; a name absent in both spellings makes
            // LastValue null, which Convert.ToString later turns into an empty string.
            string getFromVariable = getFieldValue(variablesGetBlock, "VAR");
            if (!context.ContainsKey(getFromVariable))
                getFromVariable = getFromVariable.ToLower();
            LastValue = context[getFromVariable];
            return true;
        }

        private bool executeBlockStartWithDocumentHeader(Hashtable context)
        {
            // Copies the first header row into the context; without a header table or with no rows
            // it returns false, which ends the run.
            bool was_matched = false;
            if (Form.DataSetFromNav.HeaderTable != null
                && Form.DataSetFromNav.HeaderTable.Rows.Count > 0)
            {
                MenuManager.CopyRowToParams(Form.DataSetFromNav.HeaderTable.Rows[0], context);
                was_matched = true;
            }
            return was_matched;
        }

        private bool executeBlockStartWithPDAConfig(Hashtable context)
        {
            // Copies every configuration entry into the context except logo and password, both
            // matched ignoring case. A value longer than 250 characters is replaced by an empty
            // string, e.g. a 300-character setting becomes "". Existing context keys of the same
            // names are overwritten. Always true.
            foreach (string key in ConfigManager.Instance.ConfigDictionary.Keys)
            {
                // the logo is never used on the xml, so we don't need it here. removing it makes it faster
                switch (key.ToLower())
                {
                    case "logo":
                    case "password":
                        // continue applies to the foreach and skips the entry; the break in
                        // default only leaves the switch.
                        continue;
                    default:
                        break;
                }
                string configSetting = Convert.ToString(ConfigManager.Instance.ConfigDictionary[key]);
                if (null != configSetting)
                {
                    context[key] = (configSetting.Length > 250) ? string.Empty : configSetting;
                }
                else
                {
                    context[key] = string.Empty;
                }
            }
            return true;
        }

        private bool executeBlockStartWithDocumentLine(Hashtable context)
        {
            // search for the document line to copy from. It doesn't really matter if it's empty though
            DataRow matchingRow = DataGridManager.GetSelectedRow(Form.DocumentDataGrid);
            // The selected row's columns are merged into the context, overwriting same-named keys;
            // found records whether a row was selected, and the block returns true either way.
            if (null != matchingRow)
            {
                MenuManager.CopyRowToParams(matchingRow, context);
            }
            context["found"] = ((null == matchingRow) ? 0 : 1);
            return true;
        }

        private bool executeBlockMathNumber(Hashtable context, XmlElement mathNumberBlock)
        {
            // The NUM text is parsed with the multi-language decimal parser, so LastValue holds a
            // decimal rather than a string, which lets logic_compare treat it as a number
            // directly.
            bool was_matched = false;
            string rawNumber = getFieldValue(mathNumberBlock, "NUM");
            LastValue = CommonFunctions.GetMultiLanguageDecimalFromObject(rawNumber);
            was_matched = true;
            return was_matched;
        }

        /// <summary>
        /// Evaluates A then B, copying LastValue after each because the second evaluation
        /// overwrites it. If both look numeric they compare as decimals; otherwise, if both look
        /// boolean, as bools; otherwise the original values stay and the type of A picks the
        /// comparison. For example a number block 5 against a text "10" that the parser accepts
        /// compares 5 &lt; 10 numerically, while two non-numeric texts compare alphabetically
        /// ignoring case. The result goes to LastValue and is returned.
        /// </summary>
        private bool executeBlockLogicCompare(Hashtable context, XmlElement compareBlockElement)
        {
            bool was_matched = false;
            XmlNode valueA = compareBlockElement.SelectSingleNode("*[local-name()='value' and @name='A']");
            XmlNode valueB = compareBlockElement.SelectSingleNode("*[local-name()='value' and @name='B']");
            string operation = getFieldValue(compareBlockElement, "OP");

            if (null == valueA) throw new WMDMWorkflowException("missing valueA in " + compareBlockElement.OuterXml);
            if (null == valueB) throw new WMDMWorkflowException("missing valueB in " + compareBlockElement.OuterXml);
            // these only execute and set the last value. they don't do anything explicit
            executeWorkflowFromThisElement(valueA as XmlElement, context);
            object actualValueOfA = LastValue;
            executeWorkflowFromThisElement(valueB as XmlElement, context);
            object actualValueOfB = LastValue;

            bool result = false;

            decimal valueAdecMaybe;
            decimal valueBdecMaybe;
            // The numeric test comes first, so "1" and "0" compare as numbers whenever the parser
            // accepts them, and the boolean test is only reached otherwise.
            if (isNumerical(actualValueOfA, out valueAdecMaybe)
                && isNumerical(actualValueOfB, out valueBdecMaybe))
            {
                actualValueOfA = valueAdecMaybe;
                actualValueOfB = valueBdecMaybe;
            }
            else
            {
                bool valueAboolMaybe;
                bool valueBboolMaybe;
                if (isBoolean(actualValueOfA, out valueAboolMaybe)
                    && isBoolean(actualValueOfB, out valueBboolMaybe))
                {
                    actualValueOfA = valueAboolMaybe;
                    actualValueOfB = valueBboolMaybe;
                }
            }

            // After coercion a bool or number in A decides the comparison; any other type,
            // including a null A, falls back to comparing the string forms.
            if (actualValueOfA is bool)
            {
                result = compareBool(Convert.ToBoolean(actualValueOfA), Convert.ToBoolean(actualValueOfB), operation);
            }
            else if (actualValueOfA is int || actualValueOfA is double || actualValueOfA is decimal || actualValueOfA is float)
            {
                result = compareNumbers(Convert.ToDecimal(actualValueOfA), Convert.ToDecimal(actualValueOfB), operation);
            }
            else if (actualValueOfA is string)
            {
                result = compareStrings(Convert.ToString(actualValueOfA), Convert.ToString(actualValueOfB), operation);
            }
            else
            {
                result = compareStrings(Convert.ToString(actualValueOfA), Convert.ToString(actualValueOfB), operation);
            }

            was_matched = result;
            LastValue = CommonFunctions.ConvertToBoolFromObject(result);
            return was_matched;
        }

        /// <summary>
        /// Boxed numbers pass directly; anything else goes to the multi-language parser, and only a
        /// FormatException is taken as not a number, so any other exception type would reach the
        /// caller.
        /// </summary>
        private bool isNumerical(object valueToTest, out decimal possibleNumericOutput)
        {
            bool returnValue = false;
            possibleNumericOutput = 0;
            if (valueToTest is int || valueToTest is double || valueToTest is decimal || valueToTest is float)
            {
                returnValue = true;
                possibleNumericOutput = Convert.ToDecimal(valueToTest);
            }
            else
            {
                try
                {
                    possibleNumericOutput = CommonFunctions.GetMultiLanguageDecimalFromObject(valueToTest);
                    returnValue = true;
                }
                catch (FormatException)
                {
                    returnValue = false;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// A bool passes as is. A number counts as boolean only when Convert.ToInt32 gives 0 or 1,
        /// and that conversion rounds: 0.4 becomes 0 (false), 1.2 becomes 1 (true), while 2 is not
        /// boolean. Other values pass when their string form is a recognised boolean string.
        /// </summary>
        private bool isBoolean(object valueToTest, out bool possibleBooleanOutput)
        {
            bool returnValue = false;
            possibleBooleanOutput = false;
            if (valueToTest is bool)
            {
                returnValue = true;
                possibleBooleanOutput = Convert.ToBoolean(valueToTest);
            }
            else if (valueToTest is int || valueToTest is double || valueToTest is decimal || valueToTest is float)
            {
                returnValue = (Convert.ToInt32(valueToTest) == 0 || Convert.ToInt32(valueToTest) == 1) ? true : false;
                possibleBooleanOutput = (Convert.ToInt32(valueToTest) == 1) ? true : false;
            }
            else
            {
                string quickConvert = Convert.ToString(valueToTest);
                if (CommonFunctions.IsABooleanString(quickConvert))
                {
                    possibleBooleanOutput = CommonFunctions.ConvertToBool(quickConvert, true);
                    returnValue = true;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Operator codes eq, neq, lt, lte, gt and gte are matched ignoring case; any other code
        /// throws.
        /// </summary>
        private static bool compareNumbers(decimal actualValueOfA, decimal actualValueOfB, string compareType)
        {
            bool result = false;
            switch (compareType.ToLower())
            {
                case "eq":
                    result = (actualValueOfA == actualValueOfB);
                    break;
                case "neq":
                    result = (actualValueOfA != actualValueOfB);
                    break;
                case "lt":
                    result = (actualValueOfA < actualValueOfB);
                    break;
                case "lte":
                    result = (actualValueOfA <= actualValueOfB);
                    break;
                case "gt":
                    result = (actualValueOfA > actualValueOfB);
                    break;
                case "gte":
                    result = (actualValueOfA >= actualValueOfB);
                    break;
                default:
                    throw new WMDMWorkflowException("do not know how to compare number " + compareType);
            }
            return result;
        }

        /// <summary>
        /// Ordering comparisons treat false as 0 and true as 1, so false lt true holds and true gte
        /// false holds.
        /// </summary>
        private static bool compareBool(bool actualValueOfA, bool actualValueOfB, string compareType)
        {
            bool result = false;
            switch (compareType.ToLower())
            {
                case "eq":
                    result = (actualValueOfA == actualValueOfB);
                    break;
                case "neq":
                    result = !(actualValueOfA == actualValueOfB);
                    break;
                case "lt":
                    result = (Convert.ToInt32(actualValueOfA) < Convert.ToInt32(actualValueOfB));
                    break;
                case "lte":
                    result = (Convert.ToInt32(actualValueOfA) <= Convert.ToInt32(actualValueOfB));
                    break;
                case "gt":
                    result = (Convert.ToInt32(actualValueOfA) > Convert.ToInt32(actualValueOfB));
                    break;
                case "gte":
                    result = (Convert.ToInt32(actualValueOfA) >= Convert.ToInt32(actualValueOfB));
                    break;
                default:
                    throw new WMDMWorkflowException("do not know how to compare boolean for " + compareType);
            }
            return result;
        }

        /// <summary>
        /// string.Compare with ignoreCase uses the current culture, so ordering follows the
        /// device's language settings; an unknown operator code throws after the comparison is
        /// computed.
        /// </summary>
        private static bool compareStrings(string actualValueOfA, string actualValueOfB, string compareType)
        {
            bool result = false;
            // All six ignore case; lt, lte, gt and gte order the texts alphabetically. So "aaa" lt
            // "zz" is true and "abc" gte "ABD" is false.
            int compared = string.Compare(actualValueOfA, actualValueOfB, true);
            switch (compareType.ToLower())
            {
                case "eq":
                    result = (compared == 0);
                    break;
                case "neq":
                    result = !(compared == 0);
                    break;
                case "lt":
                    result = (compared < 0);
                    break;
                case "lte":
                    result = (compared <= 0);
                    break;
                case "gt":
                    result = (compared > 0);
                    break;
                case "gte":
                    result = (compared >= 0);
                    break;
                default:
                    throw new WMDMWorkflowException("do not know how to compare string " + compareType);
            }
            return result;
        }

        /// <summary>
        /// The BOOL field text is converted to a bool and kept in LastValue; the same bool is
        /// returned, so run as a statement a false ends the chain.
        /// </summary>
        private bool executeBlockLogicBoolean(Hashtable context, XmlElement logicBoolBlock)
        {
            string result = getFieldValue(logicBoolBlock, "BOOL");
            LastValue = CommonFunctions.ConvertToBoolFromObject(result);
            return Convert.ToBoolean(LastValue);
        }

        /// <summary>
        /// Requires IF0 and DO0, throwing otherwise; the first condition is judged by LastValue,
        /// not by the condition block's return. If it is false, the IF1/DO1 pair is tried when both
        /// exist, and that branch needs both the condition's return and LastValue to be true;
        /// failing that, ELSE runs if present. No further condition pairs are read. The block
        /// always returns true, so a clause that closes or cancels does not stop the code after the
        /// if; its outcome is left in last_statement_result.
        /// </summary>
        private bool executeBlockControlsIf(Hashtable context, XmlElement ifBlockElement)
        {
            bool was_matched = false;
            XmlNode IfCondition = ifBlockElement.SelectSingleNode("*[local-name()='value' and @name='IF0']");
            XmlNode DoClauseElement = ifBlockElement.SelectSingleNode("*[local-name()='statement' and @name='DO0']");

            if (null == IfCondition) throw new WMDMWorkflowException("The if statement is missing a value condition." + ifBlockElement.OuterXml);
            if (null == DoClauseElement) throw new WMDMWorkflowException("The if statement is missing a statement." + ifBlockElement.OuterXml);
            was_matched = executeWorkflowFromThisElement(IfCondition as XmlElement, context);
            // not that the block may have evaluated to false. That's OK
            if (CommonFunctions.ConvertToBoolFromObject(LastValue))
            {
                // run this block.
                executeIfDoBlock(context, DoClauseElement);
            }
            else
            {
                // ok, it's not true, so extract the if1 and do1 if there is one
                IfCondition = ifBlockElement.SelectSingleNode("*[local-name()='value' and @name='IF1']");
                DoClauseElement = ifBlockElement.SelectSingleNode("*[local-name()='statement' and @name='DO1']");

                was_matched = false;
                if (null != IfCondition && null != DoClauseElement)
                {
                    was_matched = executeWorkflowFromThisElement(IfCondition as XmlElement, context);
                }
                // not that the block may have evaluated to false. That's OK
                if (was_matched && CommonFunctions.ConvertToBoolFromObject(LastValue))
                {
                    // run this block.
                    executeIfDoBlock(context, DoClauseElement);
                }
                else
                {
                    // now we have to check for an else block
                    XmlNode ElseClauseElement = ifBlockElement.SelectSingleNode("*[local-name()='statement' and @name='ELSE']");
                    if (null != ElseClauseElement)
                    {
                        executeIfDoBlock(context, ElseClauseElement);
                    }
                }
            }
            return true;
        }

        private void executeIfDoBlock(Hashtable context, XmlNode statement)
        {
            // run this block.
            // if this if/then/do block was entered, then we want to run the
            // stuff inside the do clause,
            // but we don't want to run any "nexts" because the if block wasn't
            // actually evaluated the right way. it has no inherent meaning
            // about what should be the next event to run
            // also, we do not want to exit immediately and stop the rest of the code running outside of the if
            // this means we need to run any code blocks but now any next commands
            bool was_matched = executeNextNodes(statement as XmlElement, context, false, true);
            // Lets later blocks tell whether the clause ran to its end (true) or was stopped by a
            // block returning false.
            context["last_statement_result"] = was_matched;
        }

        /// <summary>
        /// Asks for a lot or serial number with a quantity, using the item-tracking dialog supplied
        /// by the extensibility manager, and leaves lot_number, serial_number, quantity and
        /// totalquantity in the context. StartFrom picks where the item comes from: 0 the selected
        /// line, 1 the remembered item barcode, 2 the document header. The form's current event
        /// behaviour decides the default quantity and whether the dialog may be skipped. A
        /// cancelled dialog returns false and ends the run.
        /// </summary>
        private bool executeBlockinputlotserialform(Hashtable context, XmlElement blockElement)
        {
            bool was_matched = false;
            string itemNumber = string.Empty;
            int entryOption = getFieldValueAsInt(blockElement, "StartFrom", 0);

            bool wasFound = false;
            // found, as set by the find blocks, gates use of the selected row; without it no line
            // is used unless the event behaviour is ManualChangeQuantity.
            if (context.Contains("found"))
            {
                wasFound = (CommonFunctions.ConvertToBoolFromObject(context["found"]));
            }

            DataRow selectedLine = null;
            DataRow selectedHeader = null;
            if (wasFound)
            {
                selectedLine = DataGridManager.GetSelectedRow(Form.DocumentDataGrid);
            }

            bool requiresLotTracking = false;
            bool requiresSerialTracking = false;
            bool allowDecimals = ConfigManager.Instance.GetAllowDecimals();
            UnitOfMeasureBehavior uomb = UnitOfMeasureBehavior.Automatic;
            ScanQuantityBehavior scanQuantityBehavior = ScanQuantityBehavior.DefaultToOne;
            ManualQuantityBehavior manualQuantityBehavior = ManualQuantityBehavior.DefaultToOne;
            bool canBypassForm = false;
            EventBehavior eventBehavior = EventBehavior.None;
            decimal computedQuantity = 0;

            if (Form is DocumentWorkflowForm)
            {
                eventBehavior = (Form as DocumentWorkflowForm).CurrentEventBehavior;
            }

            // For a manual quantity change the selected row is read even when found was not set;
            // an ItemBarcode built from its item, variant, lot, serial, bin and unit is refreshed
            // from the server and becomes both remembered barcodes.
            if (eventBehavior == EventBehavior.ManualChangeQuantity)
            {
                if (null == selectedLine)
                {
                    selectedLine = DataGridManager.GetSelectedRow(Form.DocumentDataGrid);
                }

                ItemBarcode lineProperties = new ItemBarcode(NavTable.GetItem(selectedLine));
                lineProperties.VariantCode = NavTable.GetVariant(selectedLine);
                lineProperties.LotNumber = NavTable.GetLot(selectedLine);
                lineProperties.SerialNumber = NavTable.GetSerial(selectedLine);
                lineProperties.BinCode = NavTable.GetBin(selectedLine);
                lineProperties.UnitOfMeasure = NavTable.GetUOM(selectedLine);
                MiscDataManager.getInstance().UpdateItemDetails(lineProperties);
                Form.LastRememberedOriginalBarcode = lineProperties;
                Form.LastRememberedItemBarcode = lineProperties;
            }

            // StartFrom 2 likewise replaces both remembered barcodes with one built from the
            // header row, when the dataset has a header table.
            if (entryOption == 2)
            {
                if (null != Form.DataSetFromNav && null != Form.DataSetFromNav.HeaderTable)
                {
                    selectedHeader = Form.DataSetFromNav.GetHeaderRow();
                    ItemBarcode headerProperties = new ItemBarcode(NavTable.GetItem(selectedHeader));
                    headerProperties.VariantCode = NavTable.GetVariant(selectedHeader);
                    headerProperties.LotNumber = NavTable.GetLot(selectedHeader);
                    headerProperties.SerialNumber = NavTable.GetSerial(selectedHeader);
                    headerProperties.BinCode = NavTable.GetBin(selectedHeader);
                    headerProperties.UnitOfMeasure = NavTable.GetUOM(selectedHeader);
                    MiscDataManager.getInstance().UpdateItemDetails(headerProperties);
                    Form.LastRememberedOriginalBarcode = headerProperties;
                    Form.LastRememberedItemBarcode = headerProperties;
                }
            }

            //get defaults behavior first
            QuantityFormDefaultValues defaultValues = Form.GetDefaultFormBehavior(Form.LastRememberedItemBarcode);
            scanQuantityBehavior = defaultValues.ScanQuantityBehavior;
            manualQuantityBehavior = defaultValues.ManualQuantityBehavior;
            string userdefaultUOM = Form.GetDefaultUOM(defaultValues, Form.LastRememberedItemBarcode, selectedLine);

            // Only a scan or a manual change computes a default quantity; with any other event
            // behaviour it stays 0 and the dialog is never skipped.
            if (eventBehavior == EventBehavior.ScanItem)
            {
                computedQuantity = Form.GetDefaultQuantityForScan(defaultValues, Form.LastRememberedItemBarcode, selectedLine, userdefaultUOM);
                if (scanQuantityBehavior == ScanQuantityBehavior.NoDialogDefaultToOne)
                {
                    canBypassForm = true;
                }
            }
            else if (eventBehavior == EventBehavior.ManualChangeQuantity)
            {
                computedQuantity = Form.GetDefaultQuantityForManual(defaultValues, selectedLine, userdefaultUOM);
                if (manualQuantityBehavior == ManualQuantityBehavior.NoDialogDefaultToOne)
                {
                    canBypassForm = true;
                }
            }

            //we get this after barcode update
            if (entryOption == 0)
            {
                // With StartFrom 0 and no selected line, both tracking flags default to true, so
                // the dialog asks for lot and serial.
                selectedHeader = selectedLine;
                requiresLotTracking = null == selectedHeader ? true : Controller.View.requirelotNumbers(selectedHeader);
                requiresSerialTracking = null == selectedHeader ? true : Controller.View.requiresSerialNumbers(selectedHeader);
                itemNumber = getReasonableItem(selectedHeader, context);
            }
            else if (entryOption == 1)
            {
                // StartFrom 1 takes the tracking flags and item number from the remembered
                // barcode; with none, both flags stay false.
                if (null != Form.LastRememberedItemBarcode)
                {
                    requiresLotTracking = Form.LastRememberedItemBarcode.IsAnyLotTracked;
                    requiresSerialTracking = Form.LastRememberedItemBarcode.IsAnySerialTracked;
                    itemNumber = Form.LastRememberedItemBarcode.ItemNumber;
                }
            }
            else if (entryOption == 2)
            {
                //from header
                selectedHeader = Form.DataSetFromNav.GetHeaderRow();
                itemNumber = NavTable.GetItem(selectedHeader);
                if (string.IsNullOrEmpty(itemNumber))
                {
                    itemNumber = Form.DataSetFromNav.GetHeaderDocumentNumber();
                }

                computedQuantity = 0; //set to 0, so defaults to no value
                userdefaultUOM = NavTable.GetUOM(selectedHeader);
            }

            decimal quantityScanned = 0;
            // Skipping is allowed only when the remembered barcode already carries a lot or a
            // serial, e.g. NoDialogDefaultToOne with a barcode carrying a lot skips the dialog,
            // while a barcode carrying neither still opens it.
            if (canBypassForm && string.IsNullOrEmpty(Form.LastRememberedItemBarcode.LotNumber) && string.IsNullOrEmpty(Form.LastRememberedItemBarcode.SerialNumber))
            {
                // the tracking details are still missing, so show the form with a quantity of 1
                computedQuantity = 1;
                canBypassForm = false;
            }

            DialogResult dialogResult;
            if (!canBypassForm)
            {
                // UOMBehavior is an optional integer field cast to the enum, 0 when absent.
                uomb = (UnitOfMeasureBehavior)getFieldValueAsInt(blockElement, "UOMBehavior", 0);

                // This dialog is not created in a using block, so it is disposed explicitly below
                // when it is an EnvironmentAwareForm.
                IWMDMItemTrackingQuantityForm mform = ExtensibilityManager.Instance.GetItemTrackingQuantityForm(true, requiresLotTracking, requiresSerialTracking, selectedHeader, context, Form.LastRememberedItemBarcode);
                mform.AllowQtyChange = true;
                mform.AllowDecimals = ConfigManager.Instance.GetAllowDecimals();
                mform.Quantity = computedQuantity;

                // Optional interfaces: validation rules are set up only if the dialog supports
                // them, and the unit behaviour and user unit only if it supports units.
                if (mform is IWMDMQuantityValidation)
                {
                    WMDMStandardFormBase.SetupQuantityValidationBehavior(Form, mform as IWMDMQuantityValidation);
                }

                if (mform is IWMDMUnitOfMeasureSupport)
                {
                    (mform as IWMDMUnitOfMeasureSupport).UnitOfMeasureBehavior = uomb;
                    (mform as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = userdefaultUOM;
                }

                dialogResult = mform.ShowEnvironmentAwareDialog(Form);

                context["dialog_result"] = Convert.ToString(dialogResult);
                context["dialog_result_int"] = Convert.ToInt32(dialogResult).ToString();

                if (dialogResult == DialogResult.OK || dialogResult == DialogResult.Yes)
                {
                    quantityScanned = mform.Quantity;
                    context["lot_number"] = mform.LotNumber;
                    context["serial_number"] = mform.SerialNumber;

                    if (mform is IWMDMUnitOfMeasureSupport)
                    {
                        // Copies the dialog's readable simple properties under the "form." prefix,
                        // such as form.UserUnitOfMeasure when that property is readable, a key the
                        // skip path below also fills by hand.
                        PutPropertiesInContext("form.", mform as IWMDMUnitOfMeasureSupport, context);
                    }

                    was_matched = true;
                }

                if (mform is EnvironmentAwareForm)
                {
                    (mform as EnvironmentAwareForm).Dispose();
                }
            }
            else
            {
                //simulate a positive dialog response
                quantityScanned = 1;
                // The skip behaves like an OK with quantity 1, taking lot, serial, variant and
                // expiration date from the remembered barcode and filling the form-prefixed keys
                // the dialog would otherwise have supplied.
                dialogResult = DialogResult.OK;
                context["dialog_result"] = Convert.ToString(dialogResult);
                context["dialog_result_int"] = Convert.ToInt32(dialogResult).ToString();
                context["lot_number"] = Form.LastRememberedItemBarcode.LotNumber;
                context["serial_number"] = Form.LastRememberedItemBarcode.SerialNumber;
                context["variant_code"] = Form.LastRememberedItemBarcode.VariantCode;
                context["exp_date"] = Form.LastRememberedItemBarcode.ExpirationDate;

                context["form.UserUnitOfMeasure"] = userdefaultUOM;
                context["form.UserInputQuantity"] = quantityScanned;

                was_matched = true;
            }

            // With a behaviour other than scan or manual change, quantity is not written here, so
            // totalquantity copies whatever quantity the context already held, possibly null.
            if (was_matched)
            {
                // After a scan the matching line is searched again with the lot and serial just
                // written to the context, and when found is set the newly selected row is the one
                // whose quantities are read.
                if (eventBehavior == EventBehavior.ScanItem)
                {
                    executeBlockFindMatchingLineVIALotSerial(context, blockElement);
                    DataRow line = DataGridManager.GetSelectedRow(Form.DocumentDataGrid);
                    decimal actualQuanityFromRow = 0;
                    decimal poQty = 0;
                    decimal posQty = 0;
                    if (Convert.ToBoolean(context["found"]) && line != null)
                    {
                        selectedHeader = line;
                    }
                    if (selectedHeader != null)
                    {
                        Form.getQuantitiesFromRow(selectedHeader, out actualQuanityFromRow, out poQty, out posQty);
                    }

                    // Unless the behaviour is DefaultToLineQuantity, the entered amount is added
                    // to poQty from the row, e.g. 2 entered on a row returning 5 gives quantity 7;
                    // with DefaultToLineQuantity it is stored as entered. A manual change always
                    // stores the amount as entered.
                    if (scanQuantityBehavior != ScanQuantityBehavior.DefaultToLineQuantity)
                    {
                        context["quantity"] = quantityScanned + poQty;
                    }
                    else
                    {
                        context["quantity"] = quantityScanned;
                    }
                }
                else if (eventBehavior == EventBehavior.ManualChangeQuantity)
                {
                    context["quantity"] = quantityScanned;
                }

                // both could set quantity value
                context["totalquantity"] = context["quantity"];
            }

            return was_matched;
        }


        /// <summary>
        /// Quantity-only counterpart of the lot and serial block: the same StartFrom sources,
        /// remembered-barcode replacement and default behaviours, but the dialog shows an item
        /// number and description and asks for no tracking data. Remaining and line-quantity
        /// defaults are converted between units before display. Skipping goes straight to quantity
        /// 1 without checking lot or serial. A cancelled dialog returns false and ends the run.
        /// </summary>
        private bool executeBlockinputquantityform(Hashtable context, XmlElement blockElement)
        {
            bool was_matched = false;
            int entryOption = getFieldValueAsInt(blockElement, "StartFrom", 0);

            bool wasFound = false;
            if (context.Contains("found"))
            {
                wasFound = (CommonFunctions.ConvertToBoolFromObject(context["found"]));
            }

            DataRow selectedLine = null;
            DataRow selectedHeader = null;
            if (wasFound)
            {
                selectedLine = DataGridManager.GetSelectedRow(Form.DocumentDataGrid);
            }

            bool allowDecimals = ConfigManager.Instance.GetAllowDecimals();
            UnitOfMeasureBehavior uomb = UnitOfMeasureBehavior.Automatic;
            string displayItemNo = string.Empty;
            string displayItemDesc = string.Empty;
            ScanQuantityBehavior scanQuantityBehavior = ScanQuantityBehavior.DefaultToOne;
            ManualQuantityBehavior manualQuantityBehavior = ManualQuantityBehavior.DefaultToOne;
            bool canBypassForm = false;
            EventBehavior eventBehavior = EventBehavior.None;
            decimal computedQuantity = 0;
            bool convertQuanity = false;

            if (Form is DocumentWorkflowForm)
            {
                eventBehavior = (Form as DocumentWorkflowForm).CurrentEventBehavior;
            }

            if (eventBehavior == EventBehavior.ManualChangeQuantity)
            {
                if (null == selectedLine)
                {
                    selectedLine = DataGridManager.GetSelectedRow(Form.DocumentDataGrid);
                }

                ItemBarcode lineProperties = new ItemBarcode(NavTable.GetItem(selectedLine));
                lineProperties.VariantCode = NavTable.GetVariant(selectedLine);
                lineProperties.LotNumber = NavTable.GetLot(selectedLine);
                lineProperties.SerialNumber = NavTable.GetSerial(selectedLine);
                lineProperties.BinCode = NavTable.GetBin(selectedLine);
                lineProperties.UnitOfMeasure = NavTable.GetUOM(selectedLine);
                MiscDataManager.getInstance().UpdateItemDetails(lineProperties);
                Form.LastRememberedOriginalBarcode = lineProperties;
                Form.LastRememberedItemBarcode = lineProperties;
            }

            if (entryOption == 2)
            {
                if (null != Form.DataSetFromNav && null != Form.DataSetFromNav.HeaderTable)
                {
                    selectedHeader = Form.DataSetFromNav.GetHeaderRow();
                    ItemBarcode headerProperties = new ItemBarcode(NavTable.GetItem(selectedHeader));
                    headerProperties.VariantCode = NavTable.GetVariant(selectedHeader);
                    headerProperties.LotNumber = NavTable.GetLot(selectedHeader);
                    headerProperties.SerialNumber = NavTable.GetSerial(selectedHeader);
                    headerProperties.BinCode = NavTable.GetBin(selectedHeader);
                    headerProperties.UnitOfMeasure = NavTable.GetUOM(selectedHeader);
                    MiscDataManager.getInstance().UpdateItemDetails(headerProperties);
                    Form.LastRememberedOriginalBarcode = headerProperties;
                    Form.LastRememberedItemBarcode = headerProperties;
                }
            }

            //get defaults behavior first
            QuantityFormDefaultValues defaultValues = Form.GetDefaultFormBehavior(Form.LastRememberedItemBarcode);
            scanQuantityBehavior = defaultValues.ScanQuantityBehavior;
            manualQuantityBehavior = defaultValues.ManualQuantityBehavior;            
            string userdefaultUOM = Form.GetDefaultUOM(defaultValues, Form.LastRememberedItemBarcode, selectedLine);

            if (eventBehavior == EventBehavior.ScanItem)
            {                
                computedQuantity = Form.GetDefaultQuantityForScan(defaultValues, Form.LastRememberedItemBarcode, selectedLine,userdefaultUOM);
                if (scanQuantityBehavior == ScanQuantityBehavior.NoDialogDefaultToOne)
                {
                    canBypassForm = true;
                }

                // These two scan defaults, like the matching manual ones below, mark the computed
                // quantity for unit conversion before it is shown.
                if (scanQuantityBehavior == ScanQuantityBehavior.DefaultToRemaining || scanQuantityBehavior == ScanQuantityBehavior.DefaultToLineQuantity)
                {
                    convertQuanity = true;
                }

            }
            else if (eventBehavior == EventBehavior.ManualChangeQuantity)
            {
                computedQuantity = Form.GetDefaultQuantityForManual(defaultValues, selectedLine, userdefaultUOM);
                if (manualQuantityBehavior == ManualQuantityBehavior.NoDialogDefaultToOne)
                {
                    canBypassForm = true;
                }
                else if (manualQuantityBehavior == ManualQuantityBehavior.DefaultToLineQuantity || manualQuantityBehavior == ManualQuantityBehavior.DefaultToRemaining)
                {
                    convertQuanity = true;
                }
            }
            //we get this after barcode update
            if (entryOption == 0)
            {
                // StartFrom 0: item and description come from the context first, then the
                // remembered barcode, then the line, through the getReasonable helpers.
                selectedHeader = selectedLine;
                displayItemNo = getReasonableItem(selectedHeader, context);
                displayItemDesc = getReasonableDescription(selectedHeader, context);
            }
            else if (entryOption == 1)
            {
                if (null != Form.LastRememberedItemBarcode)
                {
                    displayItemNo = Form.LastRememberedItemBarcode.ItemNumber;
                    // Description and Description2 are joined with no separator.
                    displayItemDesc = Form.LastRememberedItemBarcode.Description + Form.LastRememberedItemBarcode.Description2;
                }
            }
            else if (entryOption == 2)
            {
                //from header
                selectedHeader = Form.DataSetFromNav.GetHeaderRow();
                displayItemNo = NavTable.GetItem(selectedHeader);
                if (string.IsNullOrEmpty(displayItemNo))
                {
                    displayItemNo = Form.DataSetFromNav.GetHeaderDocumentNumber();
                }

                computedQuantity = 0; //set to 0, so defaults to no value

                userdefaultUOM = NavTable.GetUOM(selectedHeader);
                displayItemDesc = NavTable.GetDescription(selectedHeader);
            }

            if (convertQuanity)
            {
                // The line's unit is the source unit only when the selected line holds the shown
                // item, compared ignoring case; otherwise an empty source unit is passed. The item
                // number handed to GetConvertedQuantity is the remembered barcode's, which has to
                // be set at this point.
                string ctmpuom = string.Empty;
                if (null != selectedLine)
                {
                    string ctmpItem = NavTable.GetItem(selectedLine);
                    if (ctmpItem.Equals(displayItemNo, StringComparison.InvariantCultureIgnoreCase))
                    {
                        ctmpuom = NavTable.GetUOM(selectedLine);
                    }
                }

                computedQuantity = Form.GetConvertedQuantity(Form.LastRememberedItemBarcode.ItemNumber, computedQuantity, ctmpuom, userdefaultUOM);
            }

            decimal quantityScanned = 0;
            DialogResult dialogResult;
            if (!canBypassForm)
            {
                uomb = (UnitOfMeasureBehavior)getFieldValueAsInt(blockElement, "UOMBehavior", 0);

                // Unlike the lot and serial dialog, this one is given the display item, its
                // description and the decimal setting read at the start.
                IWMDMEnterQuantityForm mform = ExtensibilityManager.Instance.GetEnterQuantityDialog(displayItemNo, displayItemDesc, allowDecimals, selectedHeader, context, Form.LastRememberedItemBarcode);
                mform.Quantity = computedQuantity;

                if (mform is IWMDMQuantityValidation)
                {
                    WMDMStandardFormBase.SetupQuantityValidationBehavior(Form, mform as IWMDMQuantityValidation);
                }

                if (mform is IWMDMUnitOfMeasureSupport)
                {
                    (mform as IWMDMUnitOfMeasureSupport).UnitOfMeasureBehavior = uomb;
                    (mform as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = userdefaultUOM;
                }

                dialogResult = mform.ShowEnvironmentAwareDialog(Form);

                context["dialog_result"] = Convert.ToString(dialogResult);
                context["dialog_result_int"] = Convert.ToInt32(dialogResult).ToString();

                if (dialogResult == DialogResult.OK || dialogResult == DialogResult.Yes)
                {
                    quantityScanned = mform.Quantity;
                    if (mform is IWMDMUnitOfMeasureSupport)
                    {
                        PutPropertiesInContext("form.", mform as IWMDMUnitOfMeasureSupport, context);
                    }                        
                    was_matched = true;
                }

                if (mform is EnvironmentAwareForm)
                {
                    (mform as EnvironmentAwareForm).Dispose();
                }
            }
            else
            {
                //simulate a positive dialog response
                quantityScanned = 1;
                // Simulated OK: only the variant, unit and quantity keys are filled, with no lot
                // or serial.
                dialogResult = DialogResult.OK;
                context["dialog_result"] = Convert.ToString(dialogResult);
                context["dialog_result_int"] = Convert.ToInt32(dialogResult).ToString();
                context["variant_code"] = Form.LastRememberedItemBarcode.VariantCode;
                context["form.UserUnitOfMeasure"] = userdefaultUOM;
                context["form.UserInputQuantity"] = quantityScanned;

                was_matched = true;
            }

            if (was_matched)
            {
                // No second line search here; quantities come from selectedHeader, which is null
                // for StartFrom 1, so poQty stays 0 and quantity equals the entered amount in that
                // case.
                if (eventBehavior == EventBehavior.ScanItem)
                {                        
                    decimal actualQuanityFromRow = 0;
                    decimal poQty = 0;
                    decimal posQty = 0;
                    if (selectedHeader != null)
                    {
                        Form.getQuantitiesFromRow(selectedHeader, out actualQuanityFromRow, out poQty, out posQty);
                    }

                    if (scanQuantityBehavior != ScanQuantityBehavior.DefaultToLineQuantity)
                    {
                        context["quantity"] = quantityScanned + poQty;
                    }
                    else
                    {
                        context["quantity"] = quantityScanned;
                    }
                }
                else if (eventBehavior == EventBehavior.ManualChangeQuantity)
                {
                    context["quantity"] = quantityScanned;
                }

                // both could set quantity value
                context["totalquantity"] = context["quantity"];
            }
            return was_matched;
        }

        /// <summary>
        /// Returns the first non-empty item number from, in order, the context keys in
        /// NavTable.ItemColumns, the remembered item barcode and the given row; with none of them
        /// it is an empty string.
        /// </summary>
        private string getReasonableItem(DataRow line, Hashtable context)
        {
            //Returns the item the user scanned if the item number can't be determined
            string itemNumber = string.Empty;

            //only if we don't know it
            if (string.IsNullOrEmpty(itemNumber))
            {
                // AttemptGetValueFromKey stops at the first key present even when its value is
                // empty, and then the barcode and row are still tried.
                itemNumber = AttemptGetValueFromKey(NavTable.ItemColumns, context);
            }

            // as a last resort, it may be in the barcode
            if (string.IsNullOrEmpty(itemNumber))
            {
                //first try to see if barcode is there.
                if (Form.LastRememberedItemBarcode != null)
                {
                    itemNumber = Form.LastRememberedItemBarcode.ItemNumber;
                }
            }

            // but if it's not the barcode do it the hard way
            if (string.IsNullOrEmpty(itemNumber) && null != line)
            {
                itemNumber = NavTable.GetItem(line);
            }
            return itemNumber;
        }

        /// <summary>
        /// Returns the string form of the first key from possibleKeys that exists in the context,
        /// in enumeration order, e.g. keys "Item No." and "No." both present return the value of
        /// "Item No.". An existing key with a null or empty value yields an empty string and ends
        /// the search; with no key present the result is empty.
        /// </summary>
        public static string AttemptGetValueFromKey(IEnumerable<string> possibleKeys, Hashtable context)
        {
            string itemNumber = string.Empty;
            foreach (string var in possibleKeys)
            {
                if (context.ContainsKey(var))
                {
                    itemNumber = Convert.ToString(context[var]);
                    break;
                }
            }
            return itemNumber;
        }

        /// <summary>
        /// Same fallback order as getReasonableItem, starting from the context's description key;
        /// the barcode's two description parts are joined with no separator.
        /// </summary>
        private string getReasonableDescription(DataRow line, Hashtable context)
        {
            string description = string.Empty;

            //only if we don't know it
            if (string.IsNullOrEmpty(description))
            {
                description = AttemptGetValueFromKey(new string[] { "description" }, context);
            }

            // as a last resort, it may be in the barcode
            if (string.IsNullOrEmpty(description))
            {
                //first try to see if barcode is there.
                if (Form.LastRememberedItemBarcode != null)
                {
                    description = Form.LastRememberedItemBarcode.Description +Form.LastRememberedItemBarcode.Description2;
                }
            }

            // but if it's not the barcode do it the hard way
            if (string.IsNullOrEmpty(description) && null != line)
            {
                description = NavTable.GetDescription(line);
            }
            return description;
        }
        #endregion

        /// <summary>
        /// Check and see if this exact workflow was downloaded to the file system for us to use
        /// </summary>
        /// <param name="workflowName"></param>
        /// <returns></returns>
        public bool CheckAndLoadCachedVersion(string workflowName)
        {
            // The cache file is workflow_<name>.xml relative to the current directory, the name
            // CacheLocally writes. A missing file returns false without touching the loaded
            // document; a load error is logged and also returns false.
            bool foundWorkflowInCache = false;
            string filenameToUse = getCachedWorkflowName(workflowName);
            try
            {
                if (File.Exists(filenameToUse))
                {
                    LoadFromFile(filenameToUse, workflowName);
                    foundWorkflowInCache = true;
                }
            }
            catch (Exception ex)
            {
                Loggy.LogError("Could not load any cached workflow:" + workflowName);
                Loggy.LogError(ex);
                foundWorkflowInCache = false;
            }
            return foundWorkflowInCache;
        }

        private string getCachedWorkflowName(string workflowName)
        {
            // Only surrounding whitespace is trimmed, e.g. " receiving " gives
            // "workflow_receiving.xml"; every other character goes into the file name unchanged.
            return string.Format("workflow_{0}.xml", workflowName.Trim());
        }

        /// <summary>
        /// returns the version number of the xml that has been downloaded
        /// </summary>
        /// <returns></returns>
        public int GetVersion()
        {
            // Reads wfversion from the root element when that element's local name is xml; a
            // different root, a missing attribute or an empty value give 0, while a non-integer
            // value makes Int32.Parse throw.
            int version = 0;
            if (null != XmlDocument)
            {
                XmlNode workflow = XmlDocument.SelectSingleNode("*[local-name()='xml']");
                if (null != workflow)
                {
                    string cacheVersion = (workflow as XmlElement).GetAttribute(WorkflowVersionAttribute);
                    if (!string.IsNullOrEmpty(cacheVersion))
                    {
                        version = Int32.Parse(cacheVersion);
                    }
                }
            }
            return version;
        }


        public bool CacheLocally(string workflowName)
        {
            // Saves the current document under the cache name that CheckAndLoadCachedVersion looks
            // for; save errors are logged rather than thrown.
            bool returnValue = false;

            try
            {
                if (null != XmlDocument)
                {
                    // first cache it locally
                    XmlDocument.Save(getCachedWorkflowName(workflowName));
                }
            }
            catch (Exception e)
            {
                Loggy.LogError(e);
            }
            return returnValue;
        }

        // take all the properties of o and put them in the hashtable
        public static void PutPropertiesInContext(string prefix, object o, Hashtable context)
        {
            // Copies every readable public instance property of type string, decimal, int, bool or
            // an enum, keyed as prefix plus property name, e.g. prefix "barcode." and property
            // LotNumber give "barcode.LotNumber". Values are stored as objects, not strings; other
            // types such as DateTime or double are skipped. A getter that throws is logged and
            // stored as an empty string, and a null object adds nothing.
            if (null == o)
                return;

            PropertyInfo[] infos = o.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (PropertyInfo prop in infos)
            {
                if (prop.CanRead)
                {
                    if ((prop.PropertyType == typeof(string))
                        || (prop.PropertyType == typeof(decimal))
                        || (prop.PropertyType == typeof(int))
                        || (prop.PropertyType == typeof(bool))
                        || prop.PropertyType.IsEnum)
                    {
                        string key = string.Format("{0}{1}", prefix, prop.Name);
                        try
                        {
                            context[key] = prop.GetValue(o, null);
                        }
                        catch(Exception ex)
                        {
                            Loggy.LogError(ex);
                            context[key] = string.Empty;                            
                        }
                    }
                }
            }
        }

        public bool GetHasBlock(string blockName)
        {
            // Uses the same exact, case-sensitive type match as GetBlocksByName, anywhere in the
            // document; true when at least one such block exists.
            bool returnValue = false;
            XmlNodeList nodes = XmlDocument.SelectNodes(string.Format("//*[local-name()='block' and @type='{0}']", blockName));
            if (null != nodes && nodes.Count > 0)
            {
                returnValue = true;
            }
            return returnValue;
        }

        public decimal GetContextDecimal(Hashtable context, string key, decimal defaultValue)
        {
            // Returns defaultValue when the key is missing, its value converts to an empty string,
            // or the multi-language parser raises a FormatException; other exceptions are not
            // caught. For example, no formmaxvalue key gives 1000000 in the number dialog.
            decimal returnValue = defaultValue;
            string quickValue = string.Empty;
            if (context.ContainsKey(key))
            {
                quickValue = Convert.ToString(context[key]);
            }
            if (!string.IsNullOrEmpty(quickValue))
            {
                try
                {
                    returnValue = CommonFunctions.GetMultiLanguageDecimal(quickValue);
                }
                catch (FormatException)
                {
                }
            }
            return returnValue;
        }


        #region casemixing
        public string tryGetItemNumberFromContext(Hashtable context)
        {
            // Tries item_number, then "Item No.", then barcode.ItemNumber, then "No.", keeping the
            // first non-empty one. Only the first is checked with ContainsKey; the others rely on
            // a Hashtable returning null for a missing key, which Convert.ToString turns into an
            // empty string.
            string itm_no = string.Empty;
            if (context.ContainsKey("item_number"))
            {
                itm_no = Convert.ToString(context["item_number"]);
            }
            if (string.IsNullOrEmpty(itm_no))
            {
                itm_no = Convert.ToString(context["Item No."]);
            }

            if (string.IsNullOrEmpty(itm_no))
            {
                itm_no = Convert.ToString(context["barcode.ItemNumber"]);
            }

            if (string.IsNullOrEmpty(itm_no))
            {
                itm_no = Convert.ToString(context["No."]);
            }
            return itm_no;
        }

        public string tryGetVariantFromContext(Hashtable context)
        {
            // Same pattern for the variant: variant_code, then "Variant Code", then
            // barcode.VariantCode.
            string itm_var = string.Empty;
            if (context.ContainsKey("variant_code"))
            {
                itm_var = Convert.ToString(context["variant_code"]);
            }
            if (string.IsNullOrEmpty(itm_var))
            {
                itm_var = Convert.ToString(context["Variant Code"]);
            }
            if (string.IsNullOrEmpty(itm_var))
            {
                itm_var = Convert.ToString(context["barcode.VariantCode"]);
            }
            return itm_var;
        }

        public string tryGetBinCodeFromContext(Hashtable context)
        {
            // Bin code from bin_code, then "Bin Code", then barcode.BinNumber; the last key is
            // filled only by a barcode object with a BinNumber property.
            string itm_bin = string.Empty;
            if (context.ContainsKey("bin_code"))
            {
                itm_bin = Convert.ToString(context["bin_code"]);
            }
            if (string.IsNullOrEmpty(itm_bin))
            {
                itm_bin = Convert.ToString(context["Bin Code"]);
            }
            if (string.IsNullOrEmpty(itm_bin))
            {
                itm_bin = Convert.ToString(context["barcode.BinNumber"]);
            }
            return itm_bin;
        }

        public string tryGetSerialFromContext(Hashtable context)
        {
            // serial_number, then "Serial No.", then barcode.SerialNumber; the lot and serial
            // dialog writes serial_number, so a value entered there wins over the others.
            string itm_serial = string.Empty;
            if (context.ContainsKey("serial_number"))
            {
                itm_serial = Convert.ToString(context["serial_number"]);
            }
            if (string.IsNullOrEmpty(itm_serial))
            {
                itm_serial = Convert.ToString(context["Serial No."]);
            }
            if (string.IsNullOrEmpty(itm_serial))
            {
                itm_serial = Convert.ToString(context["barcode.SerialNumber"]);
            }
            return itm_serial;

        }

        public string tryGetLotFromContext(Hashtable context)
        {
            // lot_number, then "Lot No.", then barcode.LotNumber; as with serials, a lot entered
            // in the lot and serial dialog wins.
            string itm_lot = string.Empty;

            if (context.ContainsKey("lot_number"))
            {
                itm_lot = Convert.ToString(context["lot_number"]);
            }
            if (string.IsNullOrEmpty(itm_lot))
            {
                itm_lot = Convert.ToString(context["Lot No."]);
            }
            if (string.IsNullOrEmpty(itm_lot))
            {
                itm_lot = Convert.ToString(context["barcode.LotNumber"]);
            }
            return itm_lot;

        }

        #endregion
    }
}
