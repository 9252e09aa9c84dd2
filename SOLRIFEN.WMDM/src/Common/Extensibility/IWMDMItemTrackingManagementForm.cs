/*
 * Contract for a form that manages lot and serial entries for one item. Flags set the tracking
 * type, which edits are allowed, and whether the expected total is enforced. Events report
 * reservation adds, removals and quantity changes. Initialize takes the calling form base, the
 * row, and the enforcement, display and expiry options.
 */
using SOLRIFEN.WMDM.Common.Barcode;
using System.Windows.Forms;
using System.Data;
using System.Collections;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
  public interface IWMDMItemTrackingManagementForm : IWMDMItemInformation
  {
    decimal TotalExpected { get; set; }
    bool EnforceMax { get; set; }

    bool LotTracking { get; set; }
    bool SerialTracking { get; set; }

    bool AllowAdd { get; set; }
    bool AllowDelete { get; set; }
    bool AllowEdit { get; set; }

    /// <summary>
    /// RemoveReservationEventHandler returns a bool, so each handler can report a result for the
    /// removal.
    /// </summary>
    event RemoveReservationEventHandler RemoveReservationEvent;
    event AddReservationEventHandler AddReservationEvent;
    event ChangeQuantityEventHandler ChangeQuantityEvent;

    WMDMStandardFormBase OriginalFormBase { get; set; }

    Hashtable AdditionalParameters { get; set; }

    DataRow DocumentRow { get; set; }

    void Initialize(WMDMStandardFormBase formBase, DataRow row, bool enforceMaximum, bool showExpected, ExpiryDateOption expiryDateConfig);

    DialogResult ShowEnvironmentAwareDialog(Form owner);
  }
}
