/*
 * Holds the chosen branch office, user address and service type. Its two events fire only when
 * callers invoke ServiceChanged or BranchOfficeChanged. Setting the properties raises nothing, so
 * callers must notify after changing them.
 */
using TelvoFen.Shared.Models.BranchOffice;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Shared.Settings
{
    public class BranchOfficeSettings : IBranchOfficeSettings
    {
        public BranchOfficeModel BranchOffice { get; set; }
        public UserAddressModel UserAddress { get; set; }
        public string ServiceType { get; set; }

        #region Subscription
        public event EventHandler OnServiceTypeChanged;
        public event EventHandler OnBranchOfficeChanged;
        #endregion

        /// <summary>
        /// Exact, case-sensitive match on "OrderPicking"; null or any other value means not pickup.
        /// </summary>
        public bool IsPickup => ServiceType == "OrderPicking";

        /// <summary>
        /// True only when the business has the "BranchOffice" feature and a branch office is
        /// selected.
        /// </summary>
        public bool ActiveServiceAndHasBranchOffice => _bussinessSettings.HasFeature("BranchOffice") && BranchOffice != null;
        private IBusinessSettings _bussinessSettings;
        public BranchOfficeSettings(IBusinessSettings businessSettings)
        {
            _bussinessSettings = businessSettings;
        }

        public void ServiceChanged()
        {
            OnServiceTypeChanged?.Invoke(this, EventArgs.Empty);
        }

        public void BranchOfficeChanged()
        {
            OnBranchOfficeChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
