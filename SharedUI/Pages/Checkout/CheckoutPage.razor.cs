/*
 * Loads the user's cart order, default address, shipping cost, points, wallet balance and saved
 * cards, lets the user choose delivery and payment, and submits the order. OnInitialized wires JS
 * checkout, cart, network and navigation events, then GetUserData starts loads whose callbacks
 * fill Order, OrderDetail and UserCreditCards and re-render through InvokeAsync. ProceedToPay
 * routes on CheckoutData.SelectedPaymentMethod: cash on delivery and bank transfer post straight
 * to the API, while any other value is taken as a saved card id and handed to the JS interop,
 * whose events finish the flow. EnablePayButton gates both pay buttons, and each failure path sets
 * it back to true.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Services;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Components.Shared.Icons;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.DTO.Checkout;
using TelvoFen.Shared.DTO.Wallet;
using TelvoFen.Shared.Enums;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.JSInterop;
using TelvoFen.Shared.JSInterop.Checkout;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.BankAccount;
using TelvoFen.Shared.Models.Checkout;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Checkout;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;
using SharedUI.Analytics.Services;
using SharedUI.Shared.Controls;
using SharedUI.Shared.Controls.Dialog;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace SharedUI.Pages.Checkout
{
    /// <summary>
    /// Only signed-in users reach this page at /Checkout; OnLoginRequest sends the user to the
    /// login page with ReturnUrl=/Checkout, so a finished login lands back here.
    /// </summary>
    [Authorize]
    [Route("/Checkout")]
    public class CheckoutPage : ComponentBase, IDisposable
    {
        [CascadingParameter] public DialogService DialogService { get; set; }

        [Inject] public ILocalizationService _localizationService { get; set; }
        /// <summary>
        /// These services are set by the framework before OnInitialized runs, so the null!
        /// initializers only quiet nullable warnings and are never what the page reads.
        /// </summary>
        [Inject] private IAddressBookFeed AddressBook { get; set; } = null!;
        [Inject] private NavigationManager NavigationManager { get; set; } = null!;
        [Inject] private IMonitorStatusNetwork MonitorStatusNetwork { get; set; } = null!;
        [Inject] private ICartFeed Cart { get; set; } = null!;
        [Inject] private IBusinessSettings BusinessSettings { get; set; } = null!;
        [Inject] private ICheckoutService _checkoutService { get; set; } = null!;
        [Inject] private IJsInteropCheckout _jsCheckout { get; set; } = null!;
        /// <summary>
        /// Shared holder for the user's checkout choices (payment and delivery method, address,
        /// date and time, points, wallet, transfer data); the page reads and writes it instead of
        /// keeping copies, and GetDefaultUserAddress keeps any address already stored there.
        /// </summary>
        [Inject] private ICheckoutData CheckoutData { get; set; } = null!;
        [Inject] private IDeviceInfo _deviceInfo { get; set; } = null!;
        [Inject] private ICreditCardFeed CreditCardFeed { get; set; } = null!;
        [Inject] private IMcToast McToast { get; set; } = null!;
        [Inject] private IRouteFeed RouteFeed { get; set; } = null!;
        [Inject] private IInfoUser _infoUser { get; set; } = null!;
        [Inject] private IOrderFeed _orderFeed { get; set; } = null!;
        [Inject] private IPointsFeed _points { get; set; } = null!;
        [Inject] private ICalendarsFeed _calendarFeed { get; set; } = null!;
        [Inject] private ISync _dataSync { get; set; } = null!;
        [Inject] private IAnalyticsService _analyticsService { get; set; } = null!;
        [Inject] private IWalletFeed _walletFeed { get; set; } = null!;


        /// <summary>
        /// Text shown in the error modal; OnShowMessage sets it right before showing ModalError,
        /// and OnError reaches it through OnShowMessage.
        /// </summary>
        public string ErrorMessage { get; set; }
        public string UserNotes { get; set; }
        /// <summary>
        /// Snapshot of the network state for rendering; ProceedToPay reads
        /// MonitorStatusNetwork.Online directly rather than this copy.
        /// </summary>
        public bool Online { get; set; }
        /// <summary>
        /// Single gate for both pay buttons: false renders a disabled spinner button, true renders
        /// the clickable one. GetUserData sets it false, the order header callback sets it true,
        /// ProceedToPay sets it false, and every failure path or shown message sets it back to
        /// true.
        /// </summary>
        public bool EnablePayButton { get; set; }
        /// <summary>
        /// Null until GetPoints runs; Convertion is the currency value of one point, used both to
        /// price the balance and to turn a redeemed amount back into a point count.
        /// </summary>
        public UserPointsModel UserPoints { get; private set; }


        public TransferTypeSettings TransferTypeSetting { get; private set; }
        /// <summary>
        /// True only after GetShippingInformation gets a successful quote; Validate refuses
        /// delivery orders while it is false, and GetUserData resets it before each reload.
        /// </summary>
        public bool ReadyShippingInformation { get; set; }
        public bool AcceptTermsAndConditions { get; set; }
        /// <summary>
        /// Sent with every order: lowercased as text in MapDataOrder and as a bool in the card
        /// CheckoutModel; the bank transfer request sends true in its place.
        /// </summary>
        public bool ReceiveByTheUser { get; set; }
        /// <summary>
        /// Null until the order header callback in GetOrderHeader assigns it; SetRedeemPoints,
        /// SetRedeemWallet, GetPoints, GetWallet and GetShippingInformation write totals into this
        /// same object, and rendering shows no checkout content while it is null.
        /// </summary>
        public OrderModel Order { get; set; }
        /// <summary>
        /// Filled only by Cart_OrderDetailReady; while any line has PendingUpdate set, both that
        /// handler and GetOrderHeader skip reloading so pending edits aren't overwritten.
        /// </summary>
        public List<OrdersDetailModel> OrderDetail { get; set; }
        /// <summary>
        /// Set by Validate when the pickup time is too early or outside branch hours;
        /// RenderPickupDateTime shows an inline error while it is true.
        /// </summary>
        private bool PickupErrorDateTime { get; set; }
        /// <summary>
        /// Set by ValidateTransferType when a transfer field is missing; RenderBankTransferPayment
        /// shows a required-field note while it is true.
        /// </summary>
        private bool TransferVerificationIsRequired { get; set; }
        /// <summary>
        /// Balance loaded by GetWallet; its WalletId is sent only when CheckoutData.UseWallet is
        /// set, and RenderSummary shows the wallet line only when Balance is above zero.
        /// </summary>
        public WalletModel WalletBalance { get; set; }
        public List<CreditCardModel> UserCreditCards { get; set; }
        public List<RouteModel> Routes { get; set; }
        public ShippingInformationModel ShippingInformation { get; set; }
        /// <summary>
        /// Captured only when CheckoutDetailMode is "InModal"; in any other mode it stays null,
        /// which is why ShowModalDetail and the navigation handler use ?. on it.
        /// </summary>
        public Modal ModalDetails { get; set; }
        /// <summary>
        /// Captured by BuildRenderTree on every render, so it exists once the page has rendered and
        /// OnShowMessage can call Show on it.
        /// </summary>
        public Modal ModalError { get; set; }

        /// <summary>
        /// Being async void, this runs synchronously only up to its first await; the framework then
        /// carries on and renders without waiting, so the first render happens with Order null and
        /// RenderCheckoutContent must guard against that.
        /// </summary>
        protected override async void OnInitialized()
        {
            // With this feature on, checkout is unavailable and no events are subscribed; Dispose
            // still runs its removals, which for ordinary C# events do nothing when the handler
            // was never added.
            if (BusinessSettings.HasFeature("PWADisableCheckout"))
            {
                // replace: true swaps the history entry, so the browser's Back button doesn't
                // return to the checkout page that just redirected.
                NavigationManager.NavigateTo("/", false, true);
                return;
            }

            // Awaited first so the JS checkout script is loaded and its result events are wired
            // before any data load can enable the pay button and let Pay run.
            await InitializeCheckout();

            // Order lines reach this page only through this event; Cart_OrderDetailReady stores
            // them and triggers a render.
            Cart.OrderDetailReady += Cart_OrderDetailReady;

            // Loads the address, order header and cards; the header and cards arrive later through
            // callbacks, so this await does not mean Order is ready.
            await GetUserData();
            Online = MonitorStatusNetwork.Online;

            // Later network changes update Online and reload data when the connection returns;
            // Dispose removes this and the location handler.
            MonitorStatusNetwork.OnNetworkStatusChanged += OnNetworkStatusChanged;
            NavigationManager.LocationChanged += NavigationManager_LocationChanged;
        }

        /// <summary>
        /// Closes the product details modal whenever the route changes, so it doesn't stay open
        /// over the next page.
        /// </summary>
        private void NavigationManager_LocationChanged(object sender, LocationChangedEventArgs e)
        {
            this.ModalDetails?.Close();
        }

        /// <summary>
        /// Completes an order without a card when points or wallet cover the whole amount; the
        /// order data travels as the JSON string from MapDataOrder, and the request asks the sync
        /// layer to validate the security token.
        /// </summary>
        private async Task ConvertToOrderUsingPoints()
        {
            var data = await _dataSync.Get<HttpResult>(new DataModel<HttpResult>
            {
                Uri = "api/Checkout/ConvertToOrderWithoutCreditCards",
                RequestType = RequestTypes.Post,
                PostContentParameters = new ConvertToOrderWithoutCreditCardsDto
                {
                    OrderDataForm = await MapDataOrder(),
                    OrderId = Order.OrderId,
                    Total = Order.Total,
                    Ip = _deviceInfo.Ip,
                    Currency = BusinessSettings.CurrencySymbol,
                    ShippingAmount = Order.ShippingAmount,
                    Language = BusinessSettings.Language
                },
                SourceType = TelvoFen.Shared.Services.Sync.Model.SourceType.Mc,
                ValidateSecurityToken = true
            });

            // A missing Result is treated the same as an explicit failure.
            bool isSuccess = data.Result?.Success ?? false;


            if (!isSuccess)
            {
                this.EnablePayButton = true;
                // Renders the re-enabled pay button now; OnError then queues the error modal on
                // the renderer.
                await this.InvokeAsync(this.StateHasChanged);
                OnError(this, new MessageResponse { ResponseMessage = _localizationService.GetString("GenericErrorMessage") });
                return;
            }

            // Success reuses the card path's completion, so the cart is cleared, a new order id is
            // generated, the purchase event is tracked and the user is sent to the completed page.
            OnSuccessPay(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns a completed task without waiting on the RunAsync call, so the caller does not
        /// wait for the card lookup, token request or payment; the outcome comes back through the
        /// JS interop events wired in InitializeCheckout, and the button stays in its spinner state
        /// until one of them or OnShowMessage re-enables it.
        /// </summary>
        public Task Pay()
        {
            CreditCardFeed.GetCreditCard(CheckoutData.SelectedPaymentMethod).RunAsync(async (CreditCardModel creditCard) =>
            {
                // SelectedPaymentMethod holds a card id on this path (set by SelectCreditCard); if
                // no saved card matches it, the error modal opens and OnShowMessage re-enables the
                // pay button.
                if (creditCard == null)
                {
                    this.OnShowMessage(null!, new MessageAlert
                    {
                        Message = _localizationService.GetString("PaymentMethodNotFound"),
                        Title = string.Empty,
                        Type = "error",
                    });
                    return;
                }
                // Token comes from GetToken and may be null when that request fails; it is passed
                // to the JS side as is, with Success always true here.
                var prepare = new PrepareCheckoutResult
                {
                    Success = true,
                    Token = await GetToken()
                };

                // Builds the full payment request. The cardholder name is split on single spaces:
                // "Ana Maria Lopez" gives first name "Ana" and last name "Lopez", a single word
                // "Ana" fills both, and an empty name gives empty strings. Missing address parts
                // become empty strings and missing coordinates 0. WalletId is sent only when
                // UseWallet is set, and the delivery date is written with the invariant
                // "yyyy-MM-dd HH:mm" pattern, so a 5:30 pm pickup ends in "17:30" whatever the
                // user's culture.
                var paymentData = new CheckoutModel
                {
                    Ip = _deviceInfo.Ip,
                    UserNotes = UserNotes ?? string.Empty,
                    InternalSessionId = _deviceInfo.DeviceId,
                    UserId = _infoUser.Id,
                    TaxAmount = Order.TaxAmount,
                    AcceptTermsAndConditions = AcceptTermsAndConditions,
                    SaveTransactionLogs = true,
                    CheckoutBilling = new CheckoutBillingDTO
                    {
                        TypeCard = creditCard.CreditCardType ?? string.Empty,
                        ExpMont = creditCard.CreditCard.CCExpMonth ?? string.Empty,
                        ExpYear = creditCard.CreditCard.CCExpYear ?? string.Empty,
                        NumberCard = creditCard.CreditCard.CCNumber ?? string.Empty,
                        SecurityCode = creditCard.CreditCard.CCCVV ?? string.Empty,
                        BankCardName = creditCard.IssuingBank ?? string.Empty,
                        NameOwnerCard = creditCard.NameOnCard ?? string.Empty,
                        IdentificationBankUser = creditCard.IdentificationUser ?? string.Empty,
                        MemberSince = creditCard.ValidFrom_MemberSince ?? string.Empty,
                        AddressBankUser = creditCard.AddressLine1 ?? string.Empty,
                        PhoneBankUser = creditCard.Phone ?? string.Empty,
                        UserLastNameOwnerCard = (creditCard.NameOnCard ?? string.Empty).Split(' ', StringSplitOptions.None).LastOrDefault(),
                        UserNameOwnerCard = (creditCard.NameOnCard ?? string.Empty).Split(' ', StringSplitOptions.None).FirstOrDefault()
                    },
                    CheckoutShipping = new CheckoutShippingDTO
                    {
                        AdressName = CheckoutData.Address?.AddressName ?? string.Empty,
                        City = CheckoutData.Address?.TownCity ?? string.Empty,
                        Country = CheckoutData.Address?.Country ?? string.Empty,
                        Department = CheckoutData.Address?.StateDepartment ?? string.Empty,
                        DestinationId = string.Empty,
                        LastName = CheckoutData.Address?.LastName ?? string.Empty,
                        Line1 = CheckoutData.Address?.AddressLine1 ?? string.Empty,
                        Line2 = CheckoutData.Address?.AddressLine2 ?? string.Empty,
                        PeYaShippingAddress = null,
                        ReceiveByTheUser = ReceiveByTheUser,
                        RouteQSId = string.Empty,
                        SaveAddress = false,
                        UserName = CheckoutData.Address?.FirstName ?? string.Empty,
                        UserPhone = CheckoutData.Address?.Phone ?? string.Empty,
                    },
                    AdditionalProperties = new CheckoutAdditionalPropertiesDTO
                    {
                        WalletId = CheckoutData.UseWallet ? WalletBalance?.WalletId : string.Empty,
                        PointsIsCheked = false,
                        IsShowShipping = true,
                        ShippingAmount = Order.ShippingAmount,
                        UserEmail = _infoUser.Email,
                        Latitude = CheckoutData?.Address?.Latitude ?? 0,
                        Longitude = CheckoutData?.Address?.Longitude ?? 0,
                        UserName = string.Empty,
                        Identification = CheckoutData.Address?.IdentificationUser ?? string.Empty,
                        UserLastName = string.Empty,
                        IsAnonymousSale = false,
                        PointsAcummulate = 0,
                        AmountPoint = 0,
                        UserNotes = UserNotes ?? string.Empty,
                        Language = BusinessSettings.Language,
                        ReceiveByTheUser = ReceiveByTheUser,
                        DeliveryData = new DeliveryData
                        {
                            PaymentMethod = CheckoutData.SelectedPaymentMethod,
                            DeliveryMethod = CheckoutData.SelectedDeliveryMethod,
                            DeliveryDateTimeString = CheckoutData.DeliveryDateTime.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                        },
                        AttachmentFiles = null
                    }
                };


                // The request carries both the token and the payment data, so the JS side receives
                // everything in one object.
                prepare.PaymentData = paymentData;


                // The JS interop performs the payment; its OnSuccess, OnError, OnLoginRequest,
                // OnReloadRequest and OnShowMessage events drive what happens next.
                await _jsCheckout.Pay(prepare);
            });


            return Task.CompletedTask;
        }

        /// <summary>
        /// Requests a payment token for this order that expires in 30 minutes, allows one request
        /// and carries the grand total and order id in ExtraProperties; the empty header
        /// dictionaries are serialized to the JSON text "{}".
        /// </summary>
        private async Task<string?> GetToken()
        {
            var heat = await this._dataSync.Get<HttpResult>(new DataModel<HttpResult>
            {
                Uri = "api/Token/PaymentToken",
                RequestType = RequestTypes.Post,
                SourceType = TelvoFen.Shared.Services.Sync.Model.SourceType.Mc,
                PostContentParameters = new
                {
                    businessId = this.BusinessSettings.BusinessId,
                    processPurpose = "CHECKOUT",
                    ExpiredTimeInMinutes = 30,
                    UserId = this._infoUser.Id,
                    ExtraProperties = new Dictionary<string, string>
                    {
                        {"CheckoutType", "OnlyPayment"},
                        {"RequestLimit", "1"},
                        {"TotalToPay", GetTotal()},
                        {"EndPointSuccessPayment", "https://api.shop.example/api/Checkout/SuccessTransaction"},
                        {"EndPointFailPayment", "https://api.shop.example/api/Checkout/FailTransaction"},
                        {"EndPointHeaderFailPayment", JsonSerializer.Serialize(new Dictionary<string, string>())},
                        {"EndPointHeaderSuccessPayment", JsonSerializer.Serialize(new Dictionary<string, string>())},
                        {"OrderId", this.Order.OrderId},
                    }
                }
            });

            // Null when the request returns no Result, which Pay passes on unchanged.
            return heat.Result?.Value;
        }

        /// <summary>
        /// Formats with the invariant culture so the decimal separator is always a dot: 1234.5
        /// becomes "1234.5" even where the user's culture would write "1234,5".
        /// </summary>
        private string GetTotal()
        {
            return this.Order.GrandTotal.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Loads the JS checkout script, then wires its result events to this page. Each call adds
        /// the handlers again and Dispose removes one copy of each, so it is called once from
        /// OnInitialized; the ! only silences nullable warnings about the handler signatures.
        /// </summary>
        public async Task InitializeCheckout()
        {
            await _jsCheckout.InitializeScript();

            _jsCheckout.OnSuccess += OnSuccessPay!;
            _jsCheckout.OnError += OnError!;
            _jsCheckout.OnLoginRequest += OnLoginRequest!;
            _jsCheckout.OnReloadRequest += OnReloadRequest!;
            _jsCheckout.OnShowMessage += OnShowMessage!;
        }

        /// <summary>
        /// Async void because it is an event handler; the JS side and ConvertToOrderUsingPoints
        /// both end here.
        /// </summary>
        private async void OnSuccessPay(object sender, EventArgs e)
        {
            // Clears the stored cart and asks for a fresh order id, so the next cart is not tied
            // to the order just placed.
            this.Cart.ClearCartLocalStorage();
            _infoUser.OrderId = await _orderFeed.GenerateOrderId();

            // Tracks the purchase with net shipping: ShippingAmount 10 and ShippingDiscount 4
            // report shipping 6. Total and unit prices are formatted with "0.00" in the current
            // culture.
            await _analyticsService.TrackGoogleAnalyticsEvent("purchase", new
            {
                transaction_id = Order.OrderId,
                affiliation = BusinessSettings.BusinessName,
                value = Order.Total.ToString("0.00"),
                currency = BusinessSettings.CurrencyCode,
                tax = Order.TaxAmount,
                shipping = Order.ShippingAmount - Order.ShippingDiscount,
                items = OrderDetail.Select(detail => new
                {
                    item_id = detail.IdReference,
                    item_name = detail.Description,
                    quantity = detail.Quantity,
                    price = detail.UnitPriceAmount.ToString("0.00")
                })
            });

            // Replaces the history entry, so Back from the completed page does not return to this
            // checkout.
            NavigationManager.NavigateTo("/Checkout/Completed", false, true);
        }

        /// <summary>
        /// Marshals onto the renderer through InvokeAsync because the event may be raised outside
        /// the component's own context; it re-enables the pay button and shows the message in the
        /// error modal.
        /// </summary>
        private void OnError(object sender, MessageResponse e)
        {
            InvokeAsync(() =>
            {
                EnablePayButton = true;
                OnShowMessage(null!, new MessageAlert
                {
                    Message = e.ResponseMessage,
                    Title = string.Empty,
                    Type = "error",
                });

                StateHasChanged();
                return;
            });
        }

        /// <summary>
        /// forceLoad makes a full page load of the login page, which then returns to /Checkout
        /// through ReturnUrl.
        /// </summary>
        private void OnLoginRequest(object sender, EventArgs e)
        {
            NavigationManager.NavigateTo($"/Account/Login?ReturnUrl=/Checkout", true);
        }

        /// <summary>
        /// Full reload of the home page when the JS side asks for it.
        /// </summary>
        private void OnReloadRequest(object sender, EventArgs e)
        {
            NavigationManager.NavigateTo("/", true);
        }

        /// <summary>
        /// Single path for showing errors: re-enables the pay button, stores the text and opens
        /// ModalError, whose RenderErrorMessage fragment reads ErrorMessage.
        /// </summary>
        private void OnShowMessage(object sender, MessageAlert e)
        {
            this.EnablePayButton = true;
            this.ErrorMessage = e.Message;
            this.ModalError.Show();
        }

        /// <summary>
        /// Entry point of both pay buttons. Because it returns a Task, the framework re-renders
        /// when it first yields, so the spinner from EnablePayButton = false appears while
        /// validation and requests run.
        /// </summary>
        public async Task ProceedToPay()
        {
            // Offline clicks do nothing and leave the button as it is.
            if (MonitorStatusNetwork.Online)
            {
                EnablePayButton = false;

                // The two fixed strings are set by SelectCashOnDelivery and
                // SelectBankTransferPayment; SelectCreditCard stores a card id instead.
                switch (CheckoutData.SelectedPaymentMethod)
                {
                    case "CashOnDelivery":
                        await SendToCashOnDelivery();
                        break;
                    case "BankTransferPayment":
                        await SendToBankTransferPayment();
                        break;
                    // Any other value, including a card id or null, goes to the card path, where
                    // Validate rejects a null method.
                    default:
                        await PaymentWithCreditCard();
                        break;
                }
            }
        }

        /// <summary>
        /// Validates, then either completes the order without a card when redemptions cover it or
        /// hands off to Pay.
        /// </summary>
        public async Task PaymentWithCreditCard()
        {
            bool isValid = await Validate();
            if (!isValid)
            {
                this.EnablePayButton = true;
                // Explicit re-render so the button comes back right away; Validate has already
                // shown a toast.
                await this.InvokeAsync(this.StateHasChanged);
                return;
            }

            // The card-free path is considered only when points or wallet are in use; otherwise a
            // zero total still goes through Pay.
            if (CheckoutData.UsePoints || CheckoutData.UseWallet)
            {
                // A GrandTotal of zero or below means nothing is left to charge to the card, so
                // the order is converted directly.
                if (this.Order.GrandTotal <= 0)
                {
                    await ConvertToOrderUsingPoints();
                    return;
                }
            }


            // Pay returns at once; the rest of the card flow is reported through the JS interop
            // events.
            await Pay();
        }

        /// <summary>
        /// Posts a cash-on-delivery order straight to the API; unlike the card completion path, no
        /// analytics event is sent here.
        /// </summary>
        private async Task SendToCashOnDelivery()
        {
            if (!await Validate())
            {
                this.EnablePayButton = true;
                return;
            }

            // Order totals come from Order as adjusted by GetShippingInformation, and the delivery
            // date uses the same invariant "yyyy-MM-dd HH:mm" format as the other paths.
            var result = new CheckoutCashOnDeliveryDTO()
            {
                DataOrder = await MapDataOrder(),
                EmailAddress = _infoUser.Email,
                Ip = _deviceInfo.Ip,
                OrderId = Order.OrderId,
                ShippingDiscount = Order.ShippingDiscount,
                ShippingAmount = Order.ShippingAmount,
                Total = Order.Total,
                DeliveryDateTimeString = CheckoutData.DeliveryDateTime.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                DeliveryMethod = CheckoutData.SelectedDeliveryMethod,
                Language = BusinessSettings.Language,
                PaymentMethod = CheckoutData.SelectedPaymentMethod,
            };

            var data = await _dataSync.Get<HttpResult>(new DataModel<HttpResult>
            {
                Uri = "api/Checkout/CashOnDelivery",
                RequestType = RequestTypes.Post,
                PostContentParameters = result,
                SourceType = TelvoFen.Shared.Services.Sync.Model.SourceType.Mc
            });

            // A missing Result counts as failure, same as in the other submission methods.
            var isSuccess = data.Result?.Success ?? false;

            if (!isSuccess)
            {
                this.EnablePayButton = true;
                OnError(this, new MessageResponse { ResponseMessage = _localizationService.GetString("GenericErrorMessage") });
                return;
            }
            // Same completion steps as OnSuccessPay minus analytics: clear the stored cart, get a
            // new order id, replace the history entry with the completed page.
            this.Cart.ClearCartLocalStorage();
            _infoUser.OrderId = await _orderFeed.GenerateOrderId();
            NavigationManager.NavigateTo("/Checkout/Completed", false, true);
        }

        /// <summary>
        /// Posts a bank transfer order; both checks must pass, and ValidateTransferType is skipped
        /// when Validate already failed.
        /// </summary>
        private async Task SendToBankTransferPayment()
        {
            if (!await Validate() || !await ValidateTransferType())
            {
                this.EnablePayButton = true;
                return;
            }

            // ReceiveByTheUser is always true here and the anonymous user block is empty; the
            // phone joins PrefixPhoneCode and PhoneNumber with no separator, and the chosen
            // account and its verification value come from CheckoutData.TransferData, which
            // SelectorTransferTypes fills.
            var modelRequest = new TransferPaymentOrderModel
            {
                Ip = _deviceInfo.Ip,
                BusinessId = BusinessSettings.BusinessId,
                ReceiveByTheUser = true,
                AnonimousUser = new AnonimousUserDTO(),
                DeliveryData = new DeliveryData
                {
                    DeliveryDateTimeString = CheckoutData.DeliveryDateTime.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                    DeliveryMethod = CheckoutData.SelectedDeliveryMethod,
                    PaymentMethod = CheckoutData.SelectedPaymentMethod,
                    TransferTypeDescription = CheckoutData.TransferData.Description,
                    TransferTypeId = CheckoutData.TransferData.Id,
                    TransferVeritifcation = CheckoutData.TransferData.TransferVerification,
                    TransferVeritifcationValue = CheckoutData.TransferData.TransferVerificationValue
                },
                HfTransactionOrigin = await Utils.GeoLocation.GetOriginTransaction(_deviceInfo.Ip),
                OrderData = new OrderDataDTO
                {
                    OrderId = Order.OrderId,
                    ShippingDiscount = Order.ShippingDiscount,
                    ShippingAmount = Order.ShippingAmount,
                    Total = Order.Total,
                    UserNotes = UserNotes ?? string.Empty
                },
                ShippingData = new ShippingDataDTO
                {

                    City = CheckoutData.Address?.TownCity ?? string.Empty,
                    Country = CheckoutData.Address?.Country ?? string.Empty,
                    Department = CheckoutData.Address?.StateDepartment ?? string.Empty,
                    Identification = CheckoutData.Address?.IdentificationUser ?? string.Empty,
                    LastName = CheckoutData.Address?.LastName ?? string.Empty,
                    Line1 = CheckoutData.Address?.AddressLine1 ?? string.Empty,
                    Line2 = CheckoutData.Address?.AddressLine2 ?? string.Empty,
                    UserName = CheckoutData.Address?.FirstName ?? string.Empty,
                    Email = _infoUser.Email,
                    PhoneUser = _infoUser.PrefixPhoneCode + _infoUser.PhoneNumber
                },
                Language = BusinessSettings.Language
            };


            // Posted through the same sync layer as the other order types.
            var data = await _dataSync.Get<HttpResult>(new DataModel<HttpResult>
            {
                Uri = "api/Checkout/TransferPaymentOrder",
                RequestType = RequestTypes.Post,
                PostContentParameters = modelRequest,
                SourceType = TelvoFen.Shared.Services.Sync.Model.SourceType.Mc
            });

            // A missing Result counts as failure.
            var isSuccess = data.Result?.Success ?? false;
            if (!isSuccess)
            {
                this.EnablePayButton = true;
                OnError(this, new MessageResponse { ResponseMessage = _localizationService.GetString("GenericErrorMessage") });
                return;
            }
            // Same completion steps as the cash-on-delivery path.
            this.Cart.ClearCartLocalStorage();
            _infoUser.OrderId = await _orderFeed.GenerateOrderId();
            NavigationManager.NavigateTo("/Checkout/Completed", false, true);
        }

        /// <summary>
        /// Builds the order form as a JSON object of string values. bool.ToString gives "True", so
        /// flags are lowercased to "true" or "false"; AmountPoint uses the invariant culture and
        /// falls back to "0" when no points are redeemed, and WalletId becomes JSON null when
        /// UseWallet is on but no wallet was loaded.
        /// </summary>
        private async Task<string> MapDataOrder()
        {
            Dictionary<string, string> arrayMap = new Dictionary<string, string>
            {
                { "Idt", CheckoutData.Address?.IdentificationUser ?? string.Empty },
                { "NameUser", CheckoutData.Address?.FirstName ?? string.Empty },
                { "LastName", CheckoutData.Address?.LastName ?? string.Empty },
                { "Line1", CheckoutData.Address?.AddressLine1 ?? string.Empty },
                { "Line2", CheckoutData.Address?.AddressLine2 ?? string.Empty },
                { "PhoneUser", CheckoutData.Address?.Phone ?? string.Empty },
                { "Country", CheckoutData.Address?.Country ?? string.Empty },
                { "Department", CheckoutData.Address?.StateDepartment ?? string.Empty },
                { "City", CheckoutData.Address?.TownCity ?? string.Empty },
                { "ReceiveByTheUser", ReceiveByTheUser.ToString().ToLower() },
                { "hfTransactionOrigin", await Utils.GeoLocation.GetOriginTransaction(_deviceInfo.Ip) },
                { "UserNotes", UserNotes ?? string.Empty },
                { "AmountPoint", Order.PointsAmountRedeem?.ToString(CultureInfo.InvariantCulture) ?? "0" },
                { "PointsAcummulate", Order.TotalUsedPoints.ToString() },
                { "isshowinshipping", "true" },
                { "Pointsischeked", CheckoutData.UsePoints.ToString().ToLower() },
                { "WalletId", CheckoutData.UseWallet ? WalletBalance?.WalletId : string.Empty }
            };

            // Returned as one string, which the points and cash-on-delivery requests send in a
            // single field.
            return JsonSerializer.Serialize(arrayMap);
        }

        /// <summary>
        /// Runs the checks in order and stops at the first failure with a toast; the pickup checks
        /// also set PickupErrorDateTime so the form shows an inline error.
        /// </summary>
        private async Task<bool> Validate()
        {
            // Only null is rejected here; any non-null string is accepted as a method.
            if (CheckoutData.SelectedPaymentMethod == null)
            {
                await McToast.Show("Seleccione un metodo de pago", "error");
                return false;
            }

            // Delivery orders need a successful shipping quote; pickup orders skip this check.
            if (!ReadyShippingInformation && CheckoutData.SelectedDeliveryMethod == "OrderDelivery")
            {
                await McToast.Show(_localizationService.GetString("AddressNotAvailabe"), "error");
                return false;
            }

            // Allows five minutes of slack: at 12:00 a pickup at 11:56 passes, one at 11:54 fails.
            // The flag is recomputed on every call, so a corrected time clears the inline error.
            PickupErrorDateTime = CheckoutData.DeliveryDateTime < DateTime.Now.AddMinutes(-5) && CheckoutData.SelectedDeliveryMethod == "OrderPicking";

            if (PickupErrorDateTime)
            {
                await McToast.Show(_localizationService.GetString("SelectValidDateTime"), "error");
                return false;
            }

            // Branch opening hours are checked against the calendar only when the
            // ModalsSchedulesDeliveryOrders feature is on.
            if (CheckoutData.SelectedDeliveryMethod == "OrderPicking")
            {
                if (BusinessSettings.HasFeature("ModalsSchedulesDeliveryOrders") &&
                    !(await this._calendarFeed.GetAvailabilityDateTime(CheckoutData.DeliveryDateTime)).Success)
                {
                    await McToast.Show(_localizationService.GetString("WarningBranchOfficeHours"), "error");
                    PickupErrorDateTime = true;
                    return false;
                }
            }

            // Points are only allowed with card payments; OnUsePoints enforces the same rule when
            // the box is ticked.
            if (CheckoutData.UsePoints && CheckoutData.IsCashOnDelivery)
            {
                await McToast.Show("Disponible solo al pagar con tarjeta", "error");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the transfer fields in order: the verification value required by the chosen
        /// verification type, then the selected account. Whitespace-only values count as empty
        /// because they are trimmed first.
        /// </summary>
        private async Task<bool> ValidateTransferType()
        {
            // Cleared first so an earlier failure's inline note goes away once the fields are
            // complete.
            TransferVerificationIsRequired = false;

            // A reference code must be entered when the account's verification type is
            // "verificationCode".
            if (CheckoutData.TransferData.TransferVerification == "verificationCode")
            {
                if (string.IsNullOrEmpty(CheckoutData.TransferData.TransferVerificationValue?.Trim()))
                {
                    await this.McToast.Show("Código de referencia requerido", "error");
                    TransferVerificationIsRequired = true;
                    return false;
                }
            }

            // A screenshot must have been attached, which SelectorTransferTypes reports through
            // TransferVerificationValue.
            if (CheckoutData.TransferData.TransferVerification == "screenshot")
            {
                if (string.IsNullOrEmpty(CheckoutData.TransferData.TransferVerificationValue?.Trim()))
                {
                    await this.McToast.Show("Adjunta una captura de la transferencia", "error");
                    TransferVerificationIsRequired = true;
                    return false;
                }
            }

            // An account must be chosen whatever the verification type.
            if (string.IsNullOrEmpty(CheckoutData.TransferData.Id?.Trim()))
            {
                await this.McToast.Show("Selecciona una cuenta", "error");
                TransferVerificationIsRequired = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Async void event handler: refreshes Online, reloads user data when the connection comes
        /// back, then re-renders on the renderer's context.
        /// </summary>
        public async void OnNetworkStatusChanged(object sender, MonitorNetworkEnums.StatusTypes statusTypes)
        {
            Online = MonitorStatusNetwork.Online;
            // GetUserData puts the button into its spinner state until the order header loads
            // again.
            if (statusTypes == MonitorNetworkEnums.StatusTypes.Online) { await GetUserData(); }
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Stores the card id as the payment method; this is why ProceedToPay treats any unknown
        /// method string as a card.
        /// </summary>
        public void SelectCreditCard(CreditCardModel creditCard)
        {
            CheckoutData.SelectedPaymentMethod = creditCard.CreditCardId;
        }

        /// <summary>
        /// Points and wallet only apply to card payments, so both flags are cleared before
        /// SetRedeemPoints recomputes the redeemed amount as 0.
        /// </summary>
        public void SelectCashOnDelivery()
        {
            CheckoutData.UsePoints = false;
            CheckoutData.UseWallet = false;
            CheckoutData.SelectedPaymentMethod = "CashOnDelivery";
            SetRedeemPoints();
        }

        /// <summary>
        /// Same reset as cash on delivery: points and wallet are cleared and the points redemption
        /// recalculated.
        /// </summary>
        public void SelectBankTransferPayment()
        {
            CheckoutData.UsePoints = false;
            CheckoutData.UseWallet = false;
            CheckoutData.SelectedPaymentMethod = "BankTransferPayment";
            SetRedeemPoints();
        }

        /// <summary>
        /// The parameter holds the delivery method ("OrderDelivery" or "OrderPicking") from the
        /// radio buttons; shipping is fetched again because pickup zeroes the cost while delivery
        /// needs a route quote.
        /// </summary>
        public async void SelectDeliveryMethod(string paymentMethod)
        {
            CheckoutData.SelectedDeliveryMethod = paymentMethod;
            await GetShippingInformation();
            this.SetRedeemPoints();
        }

        /// <summary>
        /// Reads CheckoutData.UsePoints as written by the checkbox's CheckedChanged callback; when
        /// the payment method is not a card it shows a toast and clears the flag, then recomputes
        /// the redeemed amount.
        /// </summary>
        public async void OnUsePoints()
        {
            if (CheckoutData.UsePoints && !IsCreditCardPayment())
            {
                await McToast.Show("Disponible solo al pagar con tarjeta", "error");
                CheckoutData.UsePoints = false;
            }

            SetRedeemPoints();
        }

        /// <summary>
        /// Same rule as OnUsePoints for the wallet: only card payments may use it, otherwise the
        /// flag is cleared after a toast.
        /// </summary>
        public async void OnUseWallet()
        {
            if (CheckoutData.UseWallet && !IsCreditCardPayment())
            {
                await McToast.Show("Disponible solo al pagar con tarjeta", "error");
                CheckoutData.UseWallet = false;
            }

            SetRedeemWallet();
        }

        /// <summary>
        /// Redeems the smaller of the amount still due after points and the wallet balance, never
        /// below zero: with TotaWithPoints 50 and a wallet of 80 it redeems 50, with a wallet of 30
        /// it redeems 30, and a negative remainder gives 0.
        /// </summary>
        private void SetRedeemWallet()
        {
            this.Order.WalletAmountRedeem = this.CheckoutData.UseWallet && IsCreditCardPayment()
                ? Math.Max(0, Math.Min(this.Order.TotaWithPoints, this.Order.TotalWallet))
                : 0;

            // Not awaited; it only queues a re-render on the renderer.
            this.InvokeAsync(this.StateHasChanged);
        }

        /// <summary>
        /// Redeems the smaller of the amount still due after the wallet and the value of the user's
        /// points, never below zero, and only for card payments; any other case sets it to 0.
        /// </summary>
        private void SetRedeemPoints()
        {
            this.Order.PointsAmountRedeem = this.CheckoutData.UsePoints && IsCreditCardPayment()
                ? Math.Max(0, Math.Min(this.Order.TotaWithWallet, this.Order.TotalPointAmount))
                : 0;

            // Turns the redeemed money back into points and truncates: with Convertion 0.05,
            // redeeming 12.34 gives 246.8, stored as 246 points. It is 0 when points are off, not
            // paying by card, or not loaded.
            this.Order.TotalUsedPoints = this.UserPoints == null || !this.CheckoutData.UsePoints || !IsCreditCardPayment()
                ? 0
                : (int) (this.Order.PointsAmountRedeem / this.UserPoints.Convertion)!;

            this.InvokeAsync(this.StateHasChanged);
        }

        /// <summary>
        /// True when neither cash on delivery nor bank transfer is chosen, which includes a saved
        /// card and no method at all.
        /// </summary>
        private bool IsCreditCardPayment()
        {
            return !this.CheckoutData.IsCashOnDelivery && !this.CheckoutData.IsBankTransferPayment;
        }

        /// <summary>
        /// ModalDetails exists only in "InModal" detail mode, hence the null check.
        /// </summary>
        public void ShowModalDetail()
        {
            ModalDetails?.Show();
        }

        /// <summary>
        /// Reload sequence: clears shipping readiness and shows the spinner, awaits the default
        /// address so the later shipping quote can use it, then starts the header and card loads,
        /// which finish through their callbacks.
        /// </summary>
        public async Task GetUserData()
        {
            ReadyShippingInformation = false;
            EnablePayButton = false;
            await GetDefaultUserAddress();
            // Not awaited; the header, points, wallet and shipping quote arrive later inside this
            // call's callback.
            GetOrderHeader();
            // Also not awaited; the card list arrives through its own callback.
            GetCreditCardUser();
        }

        /// <summary>
        /// Reloads the order header unless order lines have pending updates; with OrderDetail still
        /// null, `!= true` lets the load go ahead.
        /// </summary>
        public void GetOrderHeader()
        {
            if (OrderDetail?.Any(d => d.PendingUpdate) != true)
            {
                Cart.GetOrderHeaderAsync().RunAsync(order =>
                {
                    InvokeAsync(async () =>
                    {
                        // Points and wallet are loaded before the shipping quote, and all three
                        // write into this Order object.
                        this.Order = order;
                        if (this.Order != null)
                        {
                            await GetPoints();
                            await GetWallet();
                        }
                        // Stored in the shared checkout data even when null, so other consumers
                        // see the same order.
                        CheckoutData.Order = Order;
                        if (this.Order != null)
                        {
                            await GetShippingInformation();
                        }
                        // The pay button is enabled once loading ends, whether or not the shipping
                        // quote succeeded; Validate catches a missing quote on delivery.
                        EnablePayButton = true;
                        StateHasChanged();
                    });

                    return;
                });
            }
        }

        /// <summary>
        /// Copies the wallet balance into the order as TotalWallet, 0 when no wallet is returned,
        /// for SetRedeemWallet and the wallet section.
        /// </summary>
        private async Task GetWallet()
        {
            this.WalletBalance = await this._walletFeed.GetBalance();
            this.Order.TotalWallet = this.WalletBalance?.Balance ?? 0;
        }

        /// <summary>
        /// Copies the remaining points and their money value into the order; with no points data
        /// both are 0.
        /// </summary>
        private async Task GetPoints()
        {
            UserPoints = await _points.GetUserPoints();

            Order.TotalPoints = UserPoints?.Remaining ?? 0;
            // Money value of the points rounded to two decimals: 7 points at 0.333 each is 2.331,
            // shown as 2.33.
            Order.TotalPointAmount = UserPoints == null ? 0 : Math.Round(UserPoints.Remaining * UserPoints.Convertion, 2);
        }

        /// <summary>
        /// Sets the order's shipping cost for the chosen delivery method. Pickup zeroes it;
        /// delivery needs a stored address, a route matching its country, department and city
        /// exactly, and a successful quote for that route. With no address nothing changes.
        /// </summary>
        public async Task GetShippingInformation()
        {
            // Pickup has no shipping cost, and ReadyShippingInformation is left as it is because
            // Validate only needs it for delivery.
            if (CheckoutData.SelectedDeliveryMethod == "OrderPicking")
            {
                ClearDeliveryAmount();
                return;
            }

            if (CheckoutData.Address != null)
            {
                Routes = await RouteFeed.GetRoutes();

                // All three fields must match exactly; a city spelled differently from the route
                // table finds no route.
                var filter = Routes.Find(r => r.Country == CheckoutData.Address.Country && r.Department == CheckoutData.Address.StateDepartment && r.City == CheckoutData.Address.TownCity);
                var routeQsId = filter?.RouteId;

                // No route means the address is not served: it is cleared so the page shows the
                // add-address link, and a toast explains why.
                if (string.IsNullOrEmpty(routeQsId?.Trim()))
                {
                    CheckoutData.Address = null!;
                    await McToast.Show(_localizationService.GetString("AddressNotAvailabe"), "error");
                    return;
                }

                // Quotes shipping for this order on the matched route.
                ShippingInformation = await Cart.GetShippingInformationModel(Order.OrderId, routeQsId);

                // Only a successful quote marks shipping ready and copies amount and discount into
                // the order totals shown in the summary.
                if (ShippingInformation?.Success ?? false)
                {
                    ReadyShippingInformation = true;
                    Order.ShippingAmount = ShippingInformation.ShippingAmount;
                    Order.ShippingDiscount = ShippingInformation.ShippingDiscount;
                }
                else
                {
                    // A failed quote is treated like an unserved address: the address is cleared
                    // and the user told.
                    CheckoutData.Address = null!;
                    await McToast.Show(_localizationService.GetString("AddressNotAvailabe"), "error");
                }
            }
        }

        /// <summary>
        /// Replaces the shipping model with a zeroed one and zeroes the order's shipping amount and
        /// discount, so the summary and the posted totals show no shipping.
        /// </summary>
        private void ClearDeliveryAmount()
        {
            ShippingInformation = new ShippingInformationModel();
            ShippingInformation.ShippingAmount = 0;
            ShippingInformation.ShippingDiscount = 0;

            Order.ShippingAmount = 0;
            Order.ShippingDiscount = 0;
        }

        /// <summary>
        /// Starts loading saved cards; the callback assigns the list and re-renders on the
        /// renderer's context.
        /// </summary>
        private void GetCreditCardUser()
        {
            CreditCardFeed.CreditCardList().RunAsync((List<CreditCardModel> result) =>
            {
                InvokeAsync(() =>
                {
                    this.UserCreditCards = result;
                    StateHasChanged();

                });
                return;
            });
        }

        /// <summary>
        /// Keeps an address already stored in CheckoutData, such as one chosen on
        /// /Checkout/Address, and only fills in the default when none is set.
        /// </summary>
        private async Task GetDefaultUserAddress()
        {
            if (CheckoutData.Address != null)
            {
                return;
            }

            UserAddressModel address = await AddressBook.GetDefaultAddress();

            // Checked again after the await because another path may have stored an address
            // meanwhile; the user's choice then wins over the default.
            if (CheckoutData.Address == null)
            {
                CheckoutData.Address = address;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Accepts a new detail list only when no current line has a pending update; the assignment
        /// and render run on the renderer's context.
        /// </summary>
        public void Cart_OrderDetailReady(object sender, List<OrdersDetailModel> orderDetail)
        {
            if (OrderDetail?.Any(d => d.PendingUpdate) != true)
            {
                InvokeAsync(() =>
                {
                    this.OrderDetail = orderDetail;
                    StateHasChanged();
                });
            }
        }

        /// <summary>
        /// Removes every handler added in OnInitialized and InitializeCheckout, so the shared
        /// services stop calling into this disposed page.
        /// </summary>
        public void Dispose()
        {
            MonitorStatusNetwork.OnNetworkStatusChanged -= OnNetworkStatusChanged;
            NavigationManager.LocationChanged -= NavigationManager_LocationChanged;
            Cart.OrderDetailReady -= Cart_OrderDetailReady;
            _jsCheckout.OnSuccess -= OnSuccessPay!;
            _jsCheckout.OnError -= OnError!;
            _jsCheckout.OnLoginRequest -= OnLoginRequest!;
            _jsCheckout.OnReloadRequest -= OnReloadRequest!;
            _jsCheckout.OnShowMessage -= OnShowMessage!;
        }

        /// <summary>
        /// Builds the page by hand. Each number passed to the builder identifies one source
        /// position and is how the renderer diffs one render against the next, so a number must
        /// stay fixed to its position.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TitleHeader>(0);
            builder.AddComponentParameter(1, "Title", "Checkout");
            builder.AddComponentParameter(2, "HideSearch", true);
            builder.AddComponentParameter(3, "HideShare", true);
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\r\n\r\n\r\n");

            builder.OpenComponent<MainContent>(5);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderCheckoutContent);
            builder.CloseComponent();
            // Numbers jump to 451 because RenderCheckoutContent and its helpers use the range up
            // to 450.
            builder.AddMarkupContent(451, "\r\n\r\n\r\n");

            builder.OpenComponent<Modal>(452);
            builder.AddComponentParameter(453, "ModalSize", Modal.ModalSizes.Small);
            builder.AddComponentParameter(454, "BackgroundColor", "White");
            builder.AddAttribute(455, "ChildContent", (RenderFragment)RenderErrorMessage);
            // Keeps ModalError pointing at the rendered modal after every render, so OnShowMessage
            // can open it.
            builder.AddComponentReferenceCapture(478, value => ModalError = (Modal)value);
            builder.CloseComponent();

            // The product details modal exists only in "InModal" mode, and RenderProducts then
            // shows a clickable summary that opens it.
            if (BusinessSettings.CustomFields.CheckoutDetailMode == "InModal")
            {
                builder.OpenComponent<Modal>(479);
                builder.AddComponentParameter(480, "ModalSize", Modal.ModalSizes.Normal);
                builder.AddComponentParameter(481, "BackgroundColor", "White");
                builder.AddAttribute(482, "ChildContent", (RenderFragment)(detailsBuilder =>
                {
                    detailsBuilder.OpenComponent<CheckoutProductDetails>(483);
                    detailsBuilder.AddComponentParameter(484, "OrderDetail", OrderDetail);
                    detailsBuilder.AddComponentParameter(485, "PreventRedirect", true);
                    detailsBuilder.CloseComponent();
                }));
                builder.AddComponentReferenceCapture(486, value => ModalDetails = (Modal)value);
                builder.CloseComponent();
            }

            // An empty element with id checkout-content is always emitted after the page content.
            builder.AddMarkupContent(487, "<div id=\"checkout-content\"></div>");
        }

        /// <summary>
        /// Body of the error modal: a failure title, the current ErrorMessage, a fixed explanation
        /// and a button that closes the modal.
        /// </summary>
        private void RenderErrorMessage(RenderTreeBuilder builder)
        {
            builder.OpenElement(456, "div");
            builder.AddAttribute(457, "class", "checkout-message-wrap");

            builder.OpenComponent<LazyLoadImage>(458);
            builder.AddComponentParameter(459, "Src", "_content/SharedUI/images/sad-face.svg");
            builder.AddComponentParameter(460, "OnError", false);
            builder.CloseComponent();
            builder.AddMarkupContent(461, "\r\n        ");

            builder.OpenElement(462, "label");
            builder.AddAttribute(463, "class", "checkout-message-title checkout-message-title-error");
            builder.AddContent(464, _localizationService.GetString("PurchaseFailed"));
            builder.CloseElement();
            builder.AddMarkupContent(465, "\r\n        ");

            builder.OpenElement(466, "label");
            builder.AddAttribute(467, "class", "checkout-message-subtitle checkout-message-error-message");
            builder.AddContent(468, ErrorMessage);
            builder.CloseElement();
            builder.AddMarkupContent(469, "\r\n        ");

            builder.OpenElement(470, "label");
            builder.AddAttribute(471, "class", "checkout-message-subtitle");
            builder.AddContent(472, _localizationService.GetString("PurchaseFailedMessage"));
            builder.CloseElement();
            builder.AddMarkupContent(473, "\r\n        ");

            builder.OpenElement(474, "button");
            builder.AddAttribute(475, "class", "mc-btn mc-btn-primary checkout-message-btn-goback");
            // Only closes the modal; the pay button was already re-enabled by OnShowMessage.
            builder.AddAttribute(476, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { ModalError.Close(); }));
            builder.AddContent(477, _localizationService.GetString("GoBack"));
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Main column. Nothing but the empty layout is rendered until the order header has loaded
        /// and at least one order line has arrived.
        /// </summary>
        private void RenderCheckoutContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "container-lg padding-0 checkout-wrap");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "mc-row");

            if (Order != null && OrderDetail?.Count > 0)
            {
                builder.OpenElement(11, "section");
                builder.AddAttribute(12, "class", "mc-col-12 mc-col-md-8 cart-order-detail-wrap  mc-col-gap");
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "mc-card");

                // The delivery/pickup choice appears only with the Pickup feature on.
                if (BusinessSettings.HasFeature("Pickup"))
                {
                    RenderDeliveryMethods(builder);
                }

                // Any method other than "OrderDelivery", including none, shows the pickup date and
                // time section.
                if (CheckoutData.SelectedDeliveryMethod == "OrderDelivery")
                {
                    RenderShippingAddress(builder);
                }
                else
                {
                    RenderPickupDateTime(builder);
                }

                // The points and wallet sections appear only when the user has something to
                // redeem.
                if (Order.TotalPoints > 0)
                {
                    RenderRedeemPoints(builder);
                }

                if (Order.TotalWallet > 0)
                {
                    RenderRedeemWallet(builder);
                }

                // Cash on delivery is offered with no feature check, unlike bank transfer and
                // cards.
                RenderCashOnDelivery(builder);

                if (BusinessSettings.HasFeature("TransferPayment"))
                {
                    RenderBankTransferPayment(builder);
                }

                if (BusinessSettings.HasFeature("OnlinePaymentCard"))
                {
                    RenderCreditCards(builder);
                }

                RenderNotes(builder);
                RenderProducts(builder);

                // When the device's DisplaySize value is below 768, a second pay button is
                // rendered in the main card, driven by the same EnablePayButton flag as the
                // summary button.
                if ((int)_deviceInfo.DisplaySize < 768)
                {
                    if (EnablePayButton)
                    {
                        builder.OpenElement(337, "button");
                        builder.AddAttribute(338, "class", "mc-btn mc-btn-primary mt-3");
                        builder.AddAttribute(339, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ProceedToPay));
                        builder.AddContent(340, _localizationService.GetString("ProceedToCheckout"));
                        builder.AddContent(341, " (");
                        builder.AddContent(342, BusinessSettings.CurrencySymbol + " " + Order.GrandTotal.ToString("#,##0.00"));
                        builder.AddMarkupContent(343, ")\r\n            ");
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(344, "button");
                        builder.AddAttribute(345, "class", "mc-btn mc-btn-primary mt-3");
                        builder.AddAttribute(346, "disabled");
                        builder.AddMarkupContent(347, "<i class=\"fas fa-spinner fa-spin\"></i>\r\n                ");
                        builder.AddContent(348, _localizationService.GetString("PleaseWait"));
                        builder.AddMarkupContent(349, " ...\r\n            ");
                        builder.CloseElement();
                    }
                }

                builder.CloseElement();
                builder.CloseElement();

                RenderSummary(builder);
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Two radio buttons sharing the name DeliveryMethod, each passing its own value to
        /// SelectDeliveryMethod.
        /// </summary>
        private void RenderDeliveryMethods(RenderTreeBuilder builder)
        {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "section-checkout mt-0");

            builder.OpenElement(17, "label");
            builder.AddAttribute(18, "class", "checkout-section-title");
            builder.AddContent(19, _localizationService.GetString("SelectDeliveryMethod"));
            builder.CloseElement();
            builder.AddMarkupContent(20, "\r\n\r\n            ");

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "checkout-delivery-method-item mb-3 mt-2");
            builder.OpenComponent<PhosphorIcon>(23);
            builder.AddComponentParameter(24, "IconName", PhosphorIconNames.Truck);
            builder.AddComponentParameter(25, "Weight", IconWeight.Regular);
            builder.AddComponentParameter(26, "CssClass", "ph-lg");
            builder.CloseComponent();
            builder.AddMarkupContent(27, "\r\n\r\n                ");
            builder.OpenElement(28, "label");
            builder.AddAttribute(29, "for", "OrderDelivery");
            builder.AddAttribute(30, "class", "checkout-global-text global-font-size");
            builder.AddContent(31, _localizationService.GetString("Delivery"));
            builder.CloseElement();
            builder.AddMarkupContent(32, "\r\n\r\n                ");
            builder.OpenComponent<RadioButton>(33);
            builder.AddComponentParameter(34, "Id", "OrderDelivery");
            builder.AddComponentParameter(35, "SelectedValue", CheckoutData.SelectedDeliveryMethod);
            builder.AddComponentParameter(36, "ValueRadio", "OrderDelivery");
            // The value passed on is the radio's ValueRadio, so this button sends "OrderDelivery".
            builder.AddComponentParameter(37, "CheckedValueChanged", EventCallback.Factory.Create<string>(this, SelectDeliveryMethod));
            builder.AddComponentParameter(38, "CheckboxStyle", true);
            builder.AddComponentParameter(39, "Name", "DeliveryMethod");
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(40, "\r\n\r\n            ");

            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "checkout-delivery-method-item");
            builder.OpenComponent<PhosphorIcon>(43);
            builder.AddComponentParameter(44, "IconName", PhosphorIconNames.Storefront);
            builder.AddComponentParameter(45, "Weight", IconWeight.Regular);
            builder.AddComponentParameter(46, "CssClass", "ph-lg");
            builder.CloseComponent();
            builder.AddMarkupContent(47, "\r\n\r\n                ");
            builder.OpenElement(48, "label");
            builder.AddAttribute(49, "for", "OrderPicking");
            builder.AddAttribute(50, "class", "checkout-global-text global-font-size");
            builder.AddContent(51, _localizationService.GetString("Pickup"));
            builder.CloseElement();
            builder.AddMarkupContent(52, "\r\n\r\n                ");
            builder.OpenComponent<RadioButton>(53);
            builder.AddComponentParameter(54, "Id", "OrderPicking");
            builder.AddComponentParameter(55, "SelectedValue", CheckoutData.SelectedDeliveryMethod);
            builder.AddComponentParameter(56, "ValueRadio", "OrderPicking");
            builder.AddComponentParameter(57, "CheckedValueChanged", EventCallback.Factory.Create<string>(this, SelectDeliveryMethod));
            builder.AddComponentParameter(58, "CheckboxStyle", true);
            builder.AddComponentParameter(59, "Name", "DeliveryMethod");
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(60, "\r\n\r\n            ");
            builder.AddMarkupContent(61, "<div class=\"checkout-detail-line checkout-detail-divider\"><label class=\"mc-divider\"></label></div>");

            builder.CloseElement();
        }

        /// <summary>
        /// Either way the link leads to /Checkout/Address; a stored address is shown as a summary,
        /// otherwise an add-address prompt.
        /// </summary>
        private void RenderShippingAddress(RenderTreeBuilder builder)
        {
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "section-checkout checkout-wrap-add-address mt-0");

            if (CheckoutData.Address != null)
            {
                builder.OpenComponent<NavLink>(64);
                builder.AddComponentParameter(65, "class", "checkout-selected-address secondary-font");
                builder.AddComponentParameter(66, "href", "/Checkout/Address");
                builder.AddComponentParameter(67, "Match", NavLinkMatch.All);
                builder.AddAttribute(68, "ChildContent", (RenderFragment)RenderSelectedAddress);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<NavLink>(87);
                builder.AddComponentParameter(88, "class", "checkout-add-address-title");
                builder.AddComponentParameter(89, "href", "/Checkout/Address");
                builder.AddComponentParameter(90, "Match", NavLinkMatch.All);
                builder.AddAttribute(91, "ChildContent", (RenderFragment)RenderAddShippingAddress);
                builder.CloseComponent();
            }

            builder.AddMarkupContent(99, "<label class=\"mc-divider\"></label>");
            builder.CloseElement();
        }

        private void RenderSelectedAddress(RenderTreeBuilder builder)
        {
            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "checkout-adddress-detail");
            builder.OpenElement(71, "label");
            builder.AddAttribute(72, "class", "checkout-section-title");
            builder.AddContent(73, _localizationService.GetString("ShippingInformation"));
            builder.CloseElement();
            builder.AddMarkupContent(74, "\r\n                        ");
            builder.OpenElement(75, "label");
            builder.AddAttribute(76, "class", "checkout-detail-subtitle");
            builder.AddContent(77, _localizationService.GetString("Address"));
            builder.AddContent(78, ": ");
            builder.OpenElement(79, "span");
            // Shows the address as "Country, Department-City. Line1"; this fragment is used only
            // when Address is not null.
            builder.AddContent(80, $"{CheckoutData.Address.Country}, {CheckoutData.Address.StateDepartment}-{CheckoutData.Address.TownCity}. {CheckoutData.Address.AddressLine1}");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(81, "\r\n\r\n                    ");

            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "checkout-select-other");
            builder.OpenComponent<PhosphorIcon>(84);
            builder.AddComponentParameter(85, "IconName", PhosphorIconNames.CaretRight);
            builder.AddComponentParameter(86, "CssClass", "ph-lg");
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderAddShippingAddress(RenderTreeBuilder builder)
        {
            builder.OpenElement(92, "label");
            builder.AddContent(93, _localizationService.GetString("AddShippingAddress"));
            builder.CloseElement();
            builder.AddMarkupContent(94, "\r\n                    ");
            builder.OpenComponent<PhosphorIcon>(95);
            builder.AddComponentParameter(96, "IconName", PhosphorIconNames.PlusCircle);
            builder.AddComponentParameter(97, "Weight", IconWeight.Fill);
            builder.AddComponentParameter(98, "CssClass", "ph-lg");
            builder.CloseComponent();
        }

        /// <summary>
        /// Date and time inputs for pickup. Safari gets visible native inputs; other browsers get
        /// hidden inputs plus a label that opens the picker and shows the value.
        /// </summary>
        private void RenderPickupDateTime(RenderTreeBuilder builder)
        {
            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "section-checkout mt-0");

            builder.OpenElement(102, "label");
            builder.AddAttribute(103, "class", "checkout-section-title");
            builder.AddContent(104, _localizationService.GetString("SelectPickupDateTime"));
            builder.CloseElement();

            // Set by Validate for a time in the past or outside branch hours.
            if (PickupErrorDateTime)
            {
                builder.OpenElement(105, "label");
                builder.AddAttribute(106, "class", "error mb-2");
                builder.AddContent(107, "* ");
                builder.AddContent(108, _localizationService.GetString("SelectValidDateTime"));
                builder.CloseElement();
            }

            builder.OpenElement(109, "div");
            builder.AddAttribute(110, "class", "mc-input-inline");

            builder.OpenElement(111, "div");
            builder.AddAttribute(112, "class", "mc-input-item");
            // The browser name check picks between the two input layouts; both bind to the same
            // CheckoutData fields.
            if (_deviceInfo.Browser == "safari")
            {
                builder.OpenElement(113, "input");
                builder.AddAttribute(114, "id", "delivery-date");
                builder.AddAttribute(115, "class", "simply-control input-date-ios");
                builder.AddAttribute(116, "type", "date");
                // The min attribute comes from the current date at render time, so the browser's
                // picker does not offer past days.
                builder.AddAttribute(117, "min", DateTime.Now.ToString("yyyy-MM-dd"));
                builder.AddAttribute(118, "value", BindConverter.FormatValue(CheckoutData.DeliveryDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                // Binds on change with the "yyyy-MM-dd" invariant format, writing only the date
                // part of the pickup.
                builder.AddAttribute(119, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime value) => CheckoutData.DeliveryDate = value, CheckoutData.DeliveryDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(120, "input");
                builder.AddAttribute(121, "id", "delivery-date");
                builder.AddAttribute(122, "class", "hide-input");
                builder.AddAttribute(123, "type", "date");
                builder.AddAttribute(124, "min", DateTime.Now.ToString("yyyy-MM-dd"));
                builder.AddAttribute(125, "value", BindConverter.FormatValue(CheckoutData.DeliveryDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                builder.AddAttribute(126, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime value) => CheckoutData.DeliveryDate = value, CheckoutData.DeliveryDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.AddMarkupContent(127, "\r\n                        ");
                builder.OpenElement(128, "label");
                builder.AddAttribute(129, "for", "delivery-date");
                // Plain HTML onclick string, run by the browser rather than Blazor, opening the
                // hidden input's picker.
                builder.AddAttribute(130, "onclick", "document.getElementById('delivery-date').showPicker()");
                builder.OpenComponent<PhosphorIcon>(131);
                builder.AddComponentParameter(132, "IconName", PhosphorIconNames.Calendar);
                builder.AddComponentParameter(133, "Weight", IconWeight.Regular);
                builder.AddComponentParameter(134, "CssClass", "ph-lg");
                builder.CloseComponent();
                builder.AddMarkupContent(135, "\r\n                            ");
                builder.AddContent(136, CheckoutData.DeliveryDate.ToString("yyyy-MM-dd"));
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(137, "\r\n\r\n                ");

            builder.OpenElement(138, "div");
            builder.AddAttribute(139, "class", "mc-input-item");
            if (_deviceInfo.Browser == "safari")
            {
                builder.OpenElement(140, "input");
                builder.AddAttribute(141, "id", "delivery-time");
                builder.AddAttribute(142, "class", "simply-control input-date-ios");
                builder.AddAttribute(143, "type", "time");
                builder.AddAttribute(144, "min", DateTime.Now.ToString("HH:mm"));
                // Time is formatted with "HH:mm:ss" so the input value is always 24-hour, whatever
                // the user's culture.
                builder.AddAttribute(145, "value", BindConverter.FormatValue(CheckoutData.DeliveryTime, "HH:mm:ss", CultureInfo.InvariantCulture));
                builder.AddAttribute(146, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime value) => CheckoutData.DeliveryTime = value, CheckoutData.DeliveryTime, "HH:mm:ss", CultureInfo.InvariantCulture));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(147, "input");
                builder.AddAttribute(148, "id", "delivery-time");
                builder.AddAttribute(149, "class", "hide-input");
                builder.AddAttribute(150, "type", "time");
                builder.AddAttribute(151, "min", DateTime.Now.ToString("HH:mm"));
                builder.AddAttribute(152, "value", BindConverter.FormatValue(CheckoutData.DeliveryTime, "HH:mm:ss", CultureInfo.InvariantCulture));
                builder.AddAttribute(153, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime value) => CheckoutData.DeliveryTime = value, CheckoutData.DeliveryTime, "HH:mm:ss", CultureInfo.InvariantCulture));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.AddMarkupContent(154, "\r\n                        ");
                builder.OpenElement(155, "label");
                builder.AddAttribute(156, "for", "delivery-time");
                builder.AddAttribute(157, "onclick", "document.getElementById('delivery-time').showPicker()");
                builder.OpenComponent<PhosphorIcon>(158);
                builder.AddComponentParameter(159, "IconName", PhosphorIconNames.Timer);
                builder.AddComponentParameter(160, "Weight", IconWeight.Regular);
                builder.AddComponentParameter(161, "CssClass", "ph-lg");
                builder.CloseComponent();
                builder.AddMarkupContent(162, "\r\n\r\n                            ");
                // Shown in 12-hour form: 17:30 appears as "05:30" followed by the current
                // culture's afternoon designator.
                builder.AddContent(163, CheckoutData.DeliveryTime.ToString("hh:mm tt"));
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.AddMarkupContent(164, "\r\n            ");
            builder.AddMarkupContent(165, "<div class=\"checkout-detail-line checkout-detail-divider\"><label class=\"mc-divider\"></label></div>");

            builder.CloseElement();
        }

        /// <summary>
        /// Offers to redeem points; the checkbox writes UsePoints through CheckedChanged and calls
        /// OnUsePoints through CheckedValueChanged, which enforces the card-only rule and
        /// recomputes the amount.
        /// </summary>
        private void RenderRedeemPoints(RenderTreeBuilder builder)
        {
            builder.OpenElement(166, "div");
            builder.AddAttribute(167, "class", "section-checkout");
            builder.AddMarkupContent(168, "<label class=\"checkout-section-title\">Redimir puntos</label>\r\n\r\n            ");

            builder.OpenElement(169, "div");
            builder.AddAttribute(170, "class", "checkout-payment-method-item");
            builder.OpenElement(171, "div");
            builder.AddAttribute(172, "class", "checkout-global-text");
            builder.OpenComponent<PhosphorIcon>(173);
            builder.AddComponentParameter(174, "IconName", PhosphorIconNames.CurrencyCircleDollar);
            builder.AddComponentParameter(175, "Weight", IconWeight.Regular);
            builder.AddComponentParameter(176, "CssClass", "ph-lg");
            builder.CloseComponent();
            builder.AddMarkupContent(177, "\r\n                    ");
            builder.OpenElement(178, "div");
            builder.AddAttribute(179, "class", "d-flex flex-column global-font-size");
            builder.OpenElement(180, "label");
            builder.AddContent(181, "Tienes ");
            // Point count is shown with thousand separators and the money value with two decimals.
            builder.AddContent(182, Order.TotalPoints.ToString("#,##0"));
            builder.AddContent(183, " punto(s), que equivalen a ");
            builder.AddContent(184, BusinessSettings.CurrencySymbol + Order.TotalPointAmount.ToString("#,##0.00"));
            builder.AddContent(185, ", quieres usarlos?");
            builder.CloseElement();
            builder.AddMarkupContent(186, "\r\n                        ");
            builder.AddMarkupContent(187, "<label class=\"mc-label-subtitle\">Disponible solo al pagar con tarjeta</label>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(188, "\r\n\r\n                ");
            builder.OpenComponent<Checkbox>(189);
            builder.AddComponentParameter(190, "CheckedValueChanged", EventCallback.Factory.Create<bool>(this, OnUsePoints));
            builder.AddComponentParameter(191, "Checked", CheckoutData.UsePoints);
            builder.AddComponentParameter(192, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => CheckoutData.UsePoints = value));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(193, "\r\n\r\n            ");
            builder.AddMarkupContent(194, "<div class=\"checkout-detail-line checkout-detail-divider\"><label class=\"mc-divider\"></label></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// Offers to use the wallet balance; the checkbox is wired like the points one, with
        /// OnUseWallet enforcing the card-only rule.
        /// </summary>
        private void RenderRedeemWallet(RenderTreeBuilder builder)
        {
            builder.OpenElement(195, "div");
            builder.AddAttribute(196, "class", "section-checkout");
            builder.AddMarkupContent(197, "<label class=\"checkout-section-title\">Billetera virtual</label>\r\n\r\n            ");

            builder.OpenElement(198, "div");
            builder.AddAttribute(199, "class", "checkout-payment-method-item");
            builder.OpenElement(200, "div");
            builder.AddAttribute(201, "class", "checkout-global-text");
            builder.OpenComponent<PhosphorIcon>(202);
            builder.AddComponentParameter(203, "IconName", PhosphorIconNames.CurrencyCircleDollar);
            builder.AddComponentParameter(204, "Weight", IconWeight.Regular);
            builder.AddComponentParameter(205, "CssClass", "ph-lg");
            builder.CloseComponent();
            builder.AddMarkupContent(206, "\r\n                    ");
            builder.OpenElement(207, "div");
            builder.AddAttribute(208, "class", "d-flex flex-column global-font-size");
            builder.OpenElement(209, "label");
            builder.AddContent(210, "Tienes ");
            builder.AddContent(211, BusinessSettings.CurrencySymbol + Order.TotalWallet.ToString("#,##0.00"));
            builder.AddContent(212, " en tu billetera virtual, quieres usarlos?");
            builder.CloseElement();
            builder.AddMarkupContent(213, "\r\n                        ");
            builder.AddMarkupContent(214, "<label class=\"mc-label-subtitle\">Disponible solo al pagar con tarjeta</label>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(215, "\r\n\r\n                ");
            builder.OpenComponent<Checkbox>(216);
            builder.AddComponentParameter(217, "CheckedValueChanged", EventCallback.Factory.Create<bool>(this, OnUseWallet));
            builder.AddComponentParameter(218, "Checked", CheckoutData.UseWallet);
            builder.AddComponentParameter(219, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => CheckoutData.UseWallet = value));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(220, "\r\n\r\n            ");
            builder.AddMarkupContent(221, "<div class=\"checkout-detail-line checkout-detail-divider\"><label class=\"mc-divider\"></label></div>");
            builder.CloseElement();
        }

        // SelectCashOnDelivery and the page's CashOnDelivery branch had no option on the page: this is it, shaped like the bank transfer one.
        private void RenderCashOnDelivery(RenderTreeBuilder builder)
        {
            // Numbers from 500 upward are not used by any other position in this class.
            builder.OpenElement(500, "div");
            builder.AddAttribute(501, "class", "section-checkout mt-0");

            builder.OpenElement(502, "div");
            builder.AddAttribute(503, "class", "checkout-payment-method-item");
            builder.OpenElement(504, "div");
            builder.AddAttribute(505, "class", "checkout-global-text");
            builder.OpenComponent<PhosphorIcon>(506);
            builder.AddComponentParameter(507, "IconName", PhosphorIconNames.Money);
            builder.AddComponentParameter(508, "Weight", IconWeight.Regular);
            builder.AddComponentParameter(509, "CssClass", "ph-lg");
            builder.CloseComponent();
            builder.OpenElement(510, "label");
            builder.AddAttribute(511, "class", "global-font-size");
            builder.AddAttribute(512, "for", "CashOnDelivery");
            builder.AddContent(513, _localizationService.GetString("CashOnDelivery"));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<RadioButton>(514);
            builder.AddComponentParameter(515, "Id", "CashOnDelivery");
            builder.AddComponentParameter(516, "SelectedValue", CheckoutData.SelectedPaymentMethod);
            builder.AddComponentParameter(517, "ValueRadio", "CashOnDelivery");
            // This factory overload takes a parameterless method and ignores the radio's string
            // value.
            builder.AddComponentParameter(518, "CheckedValueChanged", EventCallback.Factory.Create<string>(this, SelectCashOnDelivery));
            builder.AddComponentParameter(519, "CheckboxStyle", true);
            builder.AddComponentParameter(520, "Name", "PaymentMethod");
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Bank transfer option; once selected, it also shows the account selector and, after a
        /// failed check, a required-field note.
        /// </summary>
        private void RenderBankTransferPayment(RenderTreeBuilder builder)
        {
            builder.OpenElement(222, "div");
            builder.AddAttribute(223, "class", "section-checkout mt-0");

            builder.OpenElement(224, "div");
            builder.AddAttribute(225, "class", "checkout-payment-method-item");
            builder.OpenElement(226, "div");
            builder.AddAttribute(227, "class", "checkout-global-text");
            builder.OpenComponent<PhosphorIcon>(228);
            builder.AddComponentParameter(229, "IconName", PhosphorIconNames.Bank);
            builder.AddComponentParameter(230, "Weight", IconWeight.Regular);
            builder.AddComponentParameter(231, "CssClass", "ph-lg");
            builder.CloseComponent();
            builder.AddMarkupContent(232, "\r\n                    ");
            builder.OpenElement(233, "div");
            builder.AddAttribute(234, "class", "d-flex flex-column");
            builder.OpenElement(235, "label");
            builder.AddAttribute(236, "class", "global-font-size");
            builder.AddAttribute(237, "for", "BankTransferPayment");
            builder.AddContent(238, _localizationService.GetString("BankTransferPayment"));
            builder.CloseElement();
            // CheckoutData.IsBankTransferPayment decides whether the account selector and its
            // prompt are shown.
            if (CheckoutData.IsBankTransferPayment)
            {
                builder.OpenElement(239, "label");
                builder.AddAttribute(240, "class", "global-font-size fw-bold primary-color");
                builder.AddContent(241, _localizationService.GetString("SelectBankAccount"));
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(242, "\r\n\r\n                ");
            builder.OpenComponent<RadioButton>(243);
            builder.AddComponentParameter(244, "Id", "BankTransferPayment");
            builder.AddComponentParameter(245, "SelectedValue", CheckoutData.SelectedPaymentMethod);
            builder.AddComponentParameter(246, "ValueRadio", "BankTransferPayment");
            builder.AddComponentParameter(247, "CheckedValueChanged", EventCallback.Factory.Create<string>(this, SelectBankTransferPayment));
            builder.AddComponentParameter(248, "CheckboxStyle", true);
            builder.AddComponentParameter(249, "Name", "PaymentMethod");
            builder.CloseComponent();
            builder.CloseElement();

            if (CheckoutData.IsBankTransferPayment)
            {
                if (TransferVerificationIsRequired)
                {
                    builder.OpenElement(250, "label");
                    builder.AddAttribute(251, "class", "error mb-2");
                    builder.AddContent(252, "* ");
                    builder.AddContent(253, _localizationService.GetString("RequiredField"));
                    builder.CloseElement();
                }

                builder.OpenComponent<SelectorTransferTypes>(254);
                // While the selector uploads a screenshot the pay button shows its spinner, so the
                // order cannot be sent before TransferVerificationValue is filled.
                builder.AddComponentParameter(255, "Uploading", EventCallback.Factory.Create(this, () => { EnablePayButton = false; }));
                builder.AddComponentParameter(256, "Uploaded", EventCallback.Factory.Create(this, () => { EnablePayButton = true; }));
                // Each selector value is bound two ways to CheckoutData.TransferData, the object
                // ValidateTransferType and SendToBankTransferPayment read.
                builder.AddComponentParameter(257, "Selected", CheckoutData.TransferData.Id);
                builder.AddComponentParameter(258, "SelectedChanged", EventCallback.Factory.Create<string>(this, (string value) => CheckoutData.TransferData.Id = value));
                builder.AddComponentParameter(259, "SelectedDescription", CheckoutData.TransferData.Description);
                builder.AddComponentParameter(260, "SelectedDescriptionChanged", EventCallback.Factory.Create<string>(this, (string value) => CheckoutData.TransferData.Description = value));
                builder.AddComponentParameter(261, "TransferVerificationValue", CheckoutData.TransferData.TransferVerificationValue);
                builder.AddComponentParameter(262, "TransferVerificationValueChanged", EventCallback.Factory.Create<string>(this, (string value) => CheckoutData.TransferData.TransferVerificationValue = value));
                builder.AddComponentParameter(263, "TransferVerification", CheckoutData.TransferData.TransferVerification);
                builder.AddComponentParameter(264, "TransferVerificationChanged", EventCallback.Factory.Create<string>(this, (string value) => CheckoutData.TransferData.TransferVerification = value));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Saved cards plus an add-card link; the list is hidden when there are no cards or nothing
        /// is left to charge.
        /// </summary>
        private void RenderCreditCards(RenderTreeBuilder builder)
        {
            builder.OpenElement(265, "div");
            builder.AddAttribute(266, "class", "section-checkout mt-0");

            // With GrandTotal at zero or below no card is offered, matching
            // PaymentWithCreditCard's card-free path.
            if (UserCreditCards?.Count > 0 && Order.GrandTotal > 0)
            {
                foreach (var creditCard in UserCreditCards)
                {
                    builder.OpenElement(267, "div");
                    builder.AddAttribute(268, "class", "checkout-payment-method-item");
                    builder.OpenElement(269, "div");
                    builder.AddAttribute(270, "class", "checkout-global-text");
                    builder.OpenElement(271, "i");
                    builder.AddAttribute(272, "class", creditCard.CreditCardTypeImage);
                    builder.CloseElement();
                    builder.AddMarkupContent(273, "\r\n                            ");
                    builder.OpenElement(274, "div");
                    builder.AddAttribute(275, "class", "checkout-payment-method-detail global-font-size");
                    builder.OpenElement(276, "label");
                    builder.AddAttribute(277, "for", creditCard.CreditCardId);
                    builder.AddContent(278, creditCard.CreditCardType.ToUpper());
                    builder.AddContent(279, " - ");
                    builder.AddContent(280, creditCard.CreditCardId);
                    builder.CloseElement();
                    // The Edit link appears only on the selected card and carries the current page
                    // address, escaped, as returnUrl.
                    if (creditCard.CreditCardId == CheckoutData.SelectedPaymentMethod)
                    {
                        builder.OpenElement(281, "a");
                        builder.AddAttribute(282, "href", "CreditCards/Upsert/" + creditCard.CreditCardId + "?returnUrl=" + Uri.EscapeDataString(NavigationManager.Uri));
                        builder.AddAttribute(283, "class", "checkout-payment-detail-edit");
                        builder.AddContent(284, _localizationService.GetString("Edit"));
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(285, "\r\n\r\n                        ");
                    builder.OpenComponent<RadioButton>(286);
                    builder.AddComponentParameter(287, "Id", creditCard.CreditCardId);
                    builder.AddComponentParameter(288, "SelectedValue", CheckoutData.SelectedPaymentMethod);
                    builder.AddComponentParameter(289, "ValueRadio", creditCard.CreditCardId);
                    // foreach gives each iteration its own creditCard variable, so every radio
                    // selects its own card.
                    builder.AddComponentParameter(290, "CheckedValueChanged", EventCallback.Factory.Create<string>(this, (string value) => SelectCreditCard(creditCard)));
                    builder.AddComponentParameter(291, "CheckboxStyle", true);
                    builder.AddComponentParameter(292, "Name", "PaymentMethod");
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }

            builder.OpenComponent<NavLink>(293);
            builder.AddComponentParameter(294, "class", "checkout-payment-method-item checkout-payment-method-add");
            // The return address is /Checkout in escaped form, so a newly added card brings the
            // user back here.
            builder.AddComponentParameter(295, "href", "/CreditCards/Upsert/?returnUrl=%2FCheckout");
            builder.AddComponentParameter(296, "Match", NavLinkMatch.All);
            builder.AddAttribute(297, "ChildContent", (RenderFragment)RenderAddCreditCard);
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void RenderAddCreditCard(RenderTreeBuilder builder)
        {
            builder.OpenElement(298, "div");
            builder.AddAttribute(299, "class", "checkout-global-text");
            builder.OpenComponent<PhosphorIcon>(300);
            builder.AddComponentParameter(301, "IconName", PhosphorIconNames.CreditCard);
            builder.AddComponentParameter(302, "Weight", IconWeight.Regular);
            builder.AddComponentParameter(303, "CssClass", "ph-lg");
            builder.CloseComponent();
            builder.AddMarkupContent(304, "\r\n                    ");
            builder.OpenElement(305, "span");
            builder.AddAttribute(306, "class", "global-font-size");
            builder.AddContent(307, _localizationService.GetString("AddCreditCard"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(308, "\r\n                ");
            builder.OpenComponent<PhosphorIcon>(309);
            builder.AddComponentParameter(310, "IconName", PhosphorIconNames.CaretRight);
            builder.AddComponentParameter(311, "CssClass", "text-x22 no-margin");
            builder.CloseComponent();
        }

        /// <summary>
        /// Notes box with a 5000-character limit; it binds on change, so UserNotes updates when the
        /// field loses focus.
        /// </summary>
        private void RenderNotes(RenderTreeBuilder builder)
        {
            builder.OpenElement(312, "div");
            builder.AddAttribute(313, "class", "section-checkout mt-0");
            builder.AddMarkupContent(314, "<div class=\"checkout-detail-line checkout-detail-divider\"><label class=\"mc-divider\"></label></div>\r\n\r\n        ");
            builder.AddMarkupContent(315, "<label class=\"checkout-section-title\">Notas</label>\r\n\r\n        ");
            builder.OpenElement(316, "textarea");
            builder.AddAttribute(317, "type", "text");
            builder.AddAttribute(318, "class", "form-control mc-input");
            builder.AddAttribute(319, "maxlength", "5000");
            builder.AddAttribute(320, "value", BindConverter.FormatValue(UserNotes));
            builder.AddAttribute(321, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => UserNotes = value, UserNotes));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(322, "\r\n\r\n    ");
        }

        /// <summary>
        /// An empty CheckoutDetailMode or "ListDetail" shows the full product list; any other mode
        /// shows a compact summary whose click calls ShowModalDetail.
        /// </summary>
        private void RenderProducts(RenderTreeBuilder builder)
        {
            builder.OpenElement(323, "div");
            builder.AddAttribute(324, "class", "section-checkout");
            builder.AddMarkupContent(325, "<label class=\"mc-divider mt-1 mb-3\"></label>\r\n\r\n        ");
            builder.OpenElement(326, "label");
            builder.AddAttribute(327, "class", "checkout-section-title");
            builder.AddContent(328, _localizationService.GetString("Products"));
            builder.CloseElement();

            if (string.IsNullOrEmpty(BusinessSettings.CustomFields.CheckoutDetailMode) || BusinessSettings.CustomFields.CheckoutDetailMode == "ListDetail")
            {
                builder.OpenComponent<CheckoutProductDetails>(329);
                builder.AddComponentParameter(330, "OrderDetail", OrderDetail);
                builder.AddComponentParameter(331, "PreventRedirect", true);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(332, "div");
                builder.AddAttribute(333, "class", "checkout-detail");
                // ModalDetails exists only in "InModal" mode, and ShowModalDetail's null check
                // covers the other modes.
                builder.AddAttribute(334, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowModalDetail));
                builder.OpenComponent<CheckoutProductSummaryDetails>(335);
                builder.AddComponentParameter(336, "OrderDetail", OrderDetail);
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Side column: branch-hours warning for the current time, the totals and the main pay
        /// button.
        /// </summary>
        private void RenderSummary(RenderTreeBuilder builder)
        {
            builder.OpenElement(350, "section");
            builder.AddAttribute(351, "class", "mc-col-12 mc-col-md-4  mc-col-gap place-self-start sticky-desktop ");
            builder.OpenComponent<WarningBranchOfficeHour>(352);
            builder.AddComponentParameter(353, "DateTime", DateTime.Now);
            builder.CloseComponent();
            builder.AddMarkupContent(354, "\r\n\r\n        ");

            builder.OpenElement(355, "div");
            builder.AddAttribute(356, "class", "mc-card checkout-detail");
            builder.OpenElement(357, "label");
            builder.AddAttribute(358, "class", "checkout-section-title text-center");
            builder.AddContent(359, _localizationService.GetString("Summary"));
            builder.CloseElement();
            builder.AddMarkupContent(360, "\r\n            ");

            builder.OpenElement(361, "div");
            builder.AddAttribute(362, "class", "checkout-detail-line");
            builder.OpenElement(363, "label");
            builder.AddAttribute(364, "class", "checkout-detail-line-title");
            builder.AddContent(365, _localizationService.GetString("Subtotal"));
            builder.CloseElement();
            builder.AddMarkupContent(366, "\r\n                ");
            builder.OpenElement(367, "label");
            builder.AddAttribute(368, "class", "checkout-detail-line-value");
            builder.AddContent(369, BusinessSettings.CurrencySymbol + " " + Order.SubTotal.ToString("#,##0.00"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(370, "\r\n\r\n            ");

            builder.OpenElement(371, "div");
            builder.AddAttribute(372, "class", "checkout-detail-line");
            builder.OpenElement(373, "label");
            builder.AddAttribute(374, "class", "checkout-detail-line-title");
            builder.AddContent(375, _localizationService.GetString("Tax"));
            builder.CloseElement();
            builder.AddMarkupContent(376, "\r\n                ");
            builder.OpenElement(377, "label");
            builder.AddAttribute(378, "class", "checkout-detail-line-value");
            builder.AddContent(379, BusinessSettings.CurrencySymbol + " " + Order.TaxAmount.ToString("#,##0.00"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(380, "\r\n\r\n            ");

            builder.OpenElement(381, "div");
            builder.AddAttribute(382, "class", "checkout-detail-line");
            builder.OpenElement(383, "label");
            builder.AddAttribute(384, "class", "checkout-detail-line-title");
            builder.AddContent(385, _localizationService.GetString("Shipping"));
            builder.CloseElement();
            builder.AddMarkupContent(386, "\r\n                ");
            builder.OpenElement(387, "label");
            builder.AddAttribute(388, "class", "checkout-detail-line-value");
            builder.AddContent(389, BusinessSettings.CurrencySymbol + " " + Order.ShippingAmount.ToString("#,##0.00"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(390, "\r\n\r\n            ");

            builder.OpenElement(391, "div");
            builder.AddAttribute(392, "class", "checkout-detail-line");
            builder.OpenElement(393, "label");
            builder.AddAttribute(394, "class", "checkout-detail-line-title");
            builder.AddContent(395, _localizationService.GetString("ShippingDiscount"));
            builder.CloseElement();
            builder.AddMarkupContent(396, "\r\n                ");
            builder.OpenElement(397, "label");
            builder.AddAttribute(398, "class", "checkout-detail-line-value");
            // Discounts are shown with a minus sign in front of the formatted amount.
            builder.AddContent(399, BusinessSettings.CurrencySymbol + " -" + Order.ShippingDiscount.ToString("#,##0.00"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(400, "\r\n\r\n            ");

            builder.OpenElement(401, "div");
            builder.AddAttribute(402, "class", "checkout-detail-line");
            builder.OpenElement(403, "label");
            builder.AddAttribute(404, "class", "checkout-detail-line-title");
            builder.AddContent(405, _localizationService.GetString("Discount"));
            builder.CloseElement();
            builder.AddMarkupContent(406, "\r\n                ");
            builder.OpenElement(407, "label");
            builder.AddAttribute(408, "class", "checkout-detail-line-value");
            builder.AddContent(409, BusinessSettings.CurrencySymbol + " -" + Order.DiscountAmount.ToString("#,##0.00"));
            builder.CloseElement();
            builder.CloseElement();

            // The points line appears whenever the user has points left, with the used count added
            // once some are redeemed.
            if (UserPoints?.Remaining > 0)
            {
                builder.OpenElement(410, "div");
                builder.AddAttribute(411, "class", "checkout-detail-line");
                builder.OpenElement(412, "label");
                builder.AddAttribute(413, "class", "checkout-detail-line-title");
                builder.AddMarkupContent(414, "\r\n                        Puntos\r\n");
                if (Order.TotalUsedPoints > 0)
                {
                    builder.OpenElement(415, "span");
                    builder.AddContent(416, "(");
                    builder.AddContent(417, Order.TotalUsedPoints);
                    builder.AddContent(418, " puntos)");
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(419, "\r\n                    ");
                builder.OpenElement(420, "label");
                builder.AddAttribute(421, "class", "checkout-detail-line-value");
                // Shows 0.00 when no points amount has been set.
                builder.AddContent(422, BusinessSettings.CurrencySymbol + " -" + (Order.PointsAmountRedeem ?? 0.00m).ToString("#,##0.00"));
                builder.CloseElement();
                builder.CloseElement();
            }

            // The wallet line appears whenever the loaded balance is above zero, with 0.00 until
            // some of it is redeemed.
            if (WalletBalance?.Balance > 0)
            {
                builder.OpenElement(423, "div");
                builder.AddAttribute(424, "class", "checkout-detail-line");
                builder.AddMarkupContent(425, "<label class=\"checkout-detail-line-title\">\r\n                        Wallet\r\n                    </label>\r\n                    ");
                builder.OpenElement(426, "label");
                builder.AddAttribute(427, "class", "checkout-detail-line-value");
                builder.AddContent(428, BusinessSettings.CurrencySymbol + " -" + (Order.WalletAmountRedeem ?? 0.00m).ToString("#,##0.00"));
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(429, "div");
            builder.AddAttribute(430, "class", "checkout-detail-line checkout-detail-total-amount");
            builder.OpenElement(431, "label");
            builder.AddAttribute(432, "class", "checkout-detail-line-title text-x16 fw-bold");
            builder.AddContent(433, _localizationService.GetString("TotalAmount"));
            builder.CloseElement();
            builder.AddMarkupContent(434, "\r\n                ");
            builder.OpenElement(435, "label");
            builder.AddAttribute(436, "class", "checkout-detail-line-value text-x16 fw-bold");
            builder.AddContent(437, BusinessSettings.CurrencySymbol + " " + Order.GrandTotal.ToString("#,##0.00"));
            builder.CloseElement();
            builder.CloseElement();

            // Same gate and label as the small-screen button in RenderCheckoutContent, both
            // calling ProceedToPay.
            if (EnablePayButton)
            {
                builder.OpenElement(438, "button");
                builder.AddAttribute(439, "class", "mc-btn mc-btn-primary mt-3");
                builder.AddAttribute(440, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ProceedToPay));
                builder.AddContent(441, _localizationService.GetString("ProceedToCheckout"));
                builder.AddContent(442, " (");
                builder.AddContent(443, BusinessSettings.CurrencySymbol + " " + Order.GrandTotal.ToString("#,##0.00"));
                builder.AddMarkupContent(444, ")\r\n                ");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(445, "button");
                builder.AddAttribute(446, "class", "mc-btn mc-btn-primary mt-3");
                builder.AddAttribute(447, "disabled");
                builder.AddMarkupContent(448, "<i class=\"fas fa-spinner fa-spin\"></i>\r\n                    ");
                builder.AddContent(449, _localizationService.GetString("PleaseWait"));
                builder.AddMarkupContent(450, " ...\r\n                ");
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
