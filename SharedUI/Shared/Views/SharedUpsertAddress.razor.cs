/*
 * Code-behind for a two-step Blazor form that creates or edits a user address: first a map where
 * the user places a marker, then a detail form. On initialization it seeds a default view model
 * and map settings, subscribes to the view model's country, department and city events, and loads
 * routes. The country, department and city option lists are derived from those routes.
 * SetUpdateAddress loads an existing address into the form and rebuilds the EditContext and the
 * dependent lists. SaveAddress validates through the EditContext and upserts through the address
 * feed; on success it may update the stored selected address before raising Added.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.BranchOffice;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using SharedUI.Extensions;
using TelvoFen.Components.Models.Map;
using SharedUI.Shared.Controls;
using SharedUI.Shared.Controls.Dialog;

namespace SharedUI.Shared.Views;

public partial class SharedUpsertAddress
{
    [CascadingParameter]
    public DialogService DialogService { get; set; } = null!;

    [Parameter]
    public EventCallback Added { get; set; }

    public EditContext EditContext { get; set; } = null!;
    public List<RouteModel> Routes { get; set; } = null!;
    public List<string> Countries { get; set; } = null!;
    public List<string> Departments { get; set; } = null!;
    public List<string> Cities { get; set; } = null!;
    public BranchOfficeModel DeliveryBranchOffice { get; set; } = null!;

    protected override async Task OnInitializedAsync()

    {
        await base.OnInitializedAsync();

        Routes = [];
        Countries = [];
        Departments = [];
        Cities = [];

        // A new address starts at fixed default coordinates and country; SetUpdateAddress uses the
        // same coordinates as its map fallback.
        AddressViewModel = new UserAddressViewModel
        {
            Latitude = 12.1132505m,
            Longitude = -86.2316229m,
            Country = "NI"
        };

        // The EditContext wraps this exact model instance, so it must be rebuilt whenever
        // AddressViewModel is replaced, or validation would check the old object.
        EditContext = new EditContext(AddressViewModel);

        MapSettings = new MapSettings
        {
            InteractiveMarker = true,
            ShowSearchAddress = true,
        };

        SetEvents();
        await GetRoutes();
    }

    private void SetEvents()
    {
        // Handlers attach to the current model instance only; a replacement model needs SetEvents
        // called again.
        AddressViewModel.OnSelectedCountry += SelectedCountry!;
        AddressViewModel.OnSelectedDepartment += SelectedDepartment!;
        AddressViewModel.OnSelectedCity += SelectedCity!;
    }

    /// <summary>
    /// Shows the loading dialog while it fetches the address and reloads routes. If no address is
    /// found, the current model is kept, but the EditContext is still rebuilt and the map is still
    /// recentred.
    /// </summary>
    public async void SetUpdateAddress(string addressId)
    {
        DialogService.ShowLoading();

        UserAddressModel address = await Addressfeed.Find(addressId);

        await GetRoutes();

        DialogService.Close();

        if (address is not null)
        {
            AddressViewModel = address.ToUserAddressViewModel();

            // The lists are built here directly instead of through the selection handlers, because
            // those handlers blank the dependent fields.
            Departments = Routes
                        .Where(r => r.Country == AddressViewModel.Country)
                        .Select(r => r.Department)
                        .Distinct()
                        .OrderBy(c => c)
                        .ToList();

            Cities = Routes
                        .Where(r => r.Country == AddressViewModel.Country && r.Department == AddressViewModel.StateDepartment)
                        .Select(r => r.City)
                        .Distinct()
                        .OrderBy(c => c)
                        .ToList();

            // The events are not subscribed on the new model until SetEvents runs below, so these
            // assignments cannot run SelectedCountry or SelectedDepartment and clear the
            // department and city.
            AddressViewModel.Country = address.Country;
            AddressViewModel.StateDepartment = address.StateDepartment;
            AddressViewModel.TownCity = address.TownCity;

            SetEvents();
        }

        EditContext = new EditContext(AddressViewModel);

        StateHasChanged();

        // Zoom 18 centres on the address, or on the default coordinates when it has none.
        Map.SetInteractiveMarkerLatLng(
            AddressViewModel.Latitude ?? 12.1132505m,
            AddressViewModel.Longitude ?? -86.2316229m,
            18m);
    }

    /// <summary>
    /// The marker's coordinates are always taken. The address line is overwritten only when the map
    /// returned non-empty text, so a typed address survives a bare click.
    /// </summary>
    private void ClickOnAddress((decimal latitude, decimal longitude, string address) location)
    {
        AddressViewModel.Latitude = location.latitude;
        AddressViewModel.Longitude = location.longitude;

        if (string.IsNullOrEmpty(location.address) is false)
            AddressViewModel.AddressLine1 = location.address;
    }

    async void ContinueWithDetail()
    {
        // A zero in either coordinate counts as no location chosen, so the map step stays shown.
        if (AddressViewModel.Latitude == 0 || AddressViewModel.Longitude == 0)
        {
            McToast.Show("Seleccione su ubicación", "error");
            return;
        }

        // Flipping ShowMap swaps the ClassShowMap and ClassShowDetail CSS classes, which switches
        // between the two steps.
        ShowMap = false;

        await InvokeAsync(() =>
        {
            StateHasChanged();
        });
    }

    void ContinueWithMap()
    {
        ShowMap = true;

        InvokeAsync(() =>
        {
            StateHasChanged();
        });

        // Re-places the marker at the current coordinates, using 0 for any that are null.
        Map.SetInteractiveMarkerLatLng(
            AddressViewModel.Latitude ?? 0.0m,
            AddressViewModel.Longitude ?? 0.0m,
            18m);
    }

    public void SaveAddress()
    {
        if (ValidateInputs() is false) return;

        DialogService.ShowLoading();

        Addressfeed.Upsert(AddressViewModel.ToUserAddressDTO())
            .RunAsync(result =>
            {
                // The upsert result arrives in a callback, so the UI work is marshalled back
                // through InvokeAsync.
                InvokeAsync(() =>
                {
                    DialogService.Close();

                    if (result.Success is false)
                    {
                        DialogService.ShowConfirmation(
                            _localizationService.GetString("Error"),
                            _localizationService.GetString("AddressErrorSavedMessage"),
                            acceptButtonContent: _localizationService.GetString("Accept"));

                        return;
                    }

                    // Runs before Added fires, so the stored selection is current when the parent
                    // reacts.
                    ChecktCurrentAddress();

                    McToast.Show(_localizationService.GetString("AddressSavedSuccessfully"), "success").RunAsync();

                    Added.InvokeAsync();
                });
            });
    }

    public void SelectedCountry(object sender, string country)
    {
        // A new country invalidates the department and city, so both are cleared along with the
        // city list.
        AddressViewModel.StateDepartment = string.Empty;
        AddressViewModel.TownCity = string.Empty;

        Cities = [];

        Departments = Routes
                    .Where(r => r.Country == AddressViewModel.Country)
                    .Select(r => r.Department)
                    .Distinct()
                    .OrderBy(c => c)
                    .ToList();

        StateHasChanged();
    }

    public void SelectedDepartment(object sender, string department)
    {
        AddressViewModel.TownCity = string.Empty;

        Cities = Routes
        .Where(r => r.Country == AddressViewModel.Country && r.Department == AddressViewModel.StateDepartment)
        .Select(r => r.City)
        .Distinct()
        .OrderBy(c => c)
        .ToList();

        StateHasChanged();
    }

    public void SelectedCity(object sender, string city)
    {
    }

    void ChecktCurrentAddress()
    {
        // Applies only when the edited address is the one currently selected in settings and its
        // coordinates changed. If no address is selected, AddressId is compared with null.
        if (AddressViewModel.AddressId == _branchOfficeSettings.UserAddress?.AddressId &&
            (AddressViewModel.Latitude != _branchOfficeSettings.UserAddress?.Latitude ||
            AddressViewModel.Longitude != _branchOfficeSettings.UserAddress?.Longitude))
        {
            _branchOfficeFeed.SaveSelectedAddress(AddressViewModel);

            _branchOfficeSettings.UserAddress = AddressViewModel;
        }
    }

    async Task GetRoutes()
    {
        Routes = await Route.GetRoutes();

        // Example: routes (NI, Managua, X), (NI, Managua, Y) and (NI, León, Z) give Countries
        // [NI]. Selecting NI gives departments [León, Managua], and selecting Managua gives cities
        // [X, Y].
        Countries = Routes
            .Select(r => r.Country)
            .Distinct()
            .OrderBy(c => c)
            .ToList();

        StateHasChanged();
    }

    bool ValidateInputs()
    {
        return EditContext.Validate();
    }

    #region Protected parameters

    [Inject]
    private ILocalizationService _localizationService { get; set; } = null!;

    [Inject]
    private IBranchOfficeFeed _branchOfficeFeed { get; set; } = null!;

    [Inject]
    private IBranchOfficeSettings _branchOfficeSettings { get; set; } = null!;

    [Inject]
    private IAddressBookFeed Addressfeed { get; set; } = null!;

    [Inject]
    private IMcToast McToast { get; set; } = null!;

    [Inject]
    private IRouteFeed Route { get; set; } = null!;

    [Inject]
    private IInfoUser IInfoUser { get; set; } = null!;

    private Map Map { get; set; } = null!;
    private MapSettings MapSettings { get; set; } = null!;

    public bool ShowMap { get; set; } = true;

    public string ClassShowMap => !ShowMap ? string.Empty : "upsertaddress-show-map";
    public string ClassShowDetail => ShowMap ? string.Empty : "upsertaddress-show-detail";

    public UserAddressViewModel AddressViewModel = new();

    #endregion
}
