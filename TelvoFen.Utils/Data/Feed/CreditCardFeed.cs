/*
 * Wraps the server's credit card endpoints for the current user and business. Each method first
 * awaits _infoUser.GetClaimsPrincipal(), so any read of _infoUser.Id comes after that call has
 * finished. It then sends a POST through ISync with security token validation and
 * SourceType.OnlineApi, so nothing is read from or written to local storage. Each method returns
 * the Result of that call to the caller.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Utils.Data.Feed;

public class CreditCardFeed : ICreditCardFeed
{
    private ISync _dataSync { get; }
    private IBusinessSettings _businessSettings { get; }
    private IInfoUser _infoUser { get; }


    public CreditCardFeed(ISync dataSync,
        IMonitorStatusNetwork monitorStatusNetwork,
        IBusinessSettings businessSettings,
        IInfoUser infoUser)
    {
        _dataSync = dataSync;
        _businessSettings = businessSettings;
        _infoUser = infoUser;
    }

    public async Task<List<CreditCardModel>> CreditCardList()
    {
        await _infoUser.GetClaimsPrincipal();
        var getData = await _dataSync.Get<List<CreditCardModel>>(new DataModel<List<CreditCardModel>>
        {
            Uri = $"api/CreditCard/CreditCardList",
            ValidateSecurityToken = true,
            RequestType = RequestTypes.Post,
            SourceType = SourceType.OnlineApi
        });

        return getData.Result;
    }

    /// <summary>
    /// Changes the caller's view model in place before sending it, so the caller sees the new
    /// BusinessId and UserId afterwards.
    /// </summary>
    public async Task<CreditCardSaveDTO> Upsert(CreditCardViewModel creditCardView)
    {
        await _infoUser.GetClaimsPrincipal();

        // The business and user ids always come from settings and the claims lookup, replacing
        // whatever values the caller set.
        creditCardView.BusinessId = _businessSettings.BusinessId;
        creditCardView.UserId = _infoUser.Id;

        // The body is the view model mapped to CreditCardDTO, not the view model itself.
        var getData = await _dataSync.Get<CreditCardSaveDTO>(new DataModel<CreditCardSaveDTO>()
        {
            Uri = $"api/CreditCard/UpsertCreditCard",
            ValidateSecurityToken = true,
            RequestType = RequestTypes.Post,
            PostContentParameters = creditCardView.To<CreditCardDTO>(),
            SourceType = SourceType.OnlineApi
        });

        return getData.Result;
    }

    public async Task<bool> DeleteCreditCard(string creditCardId)
    {
        await _infoUser.GetClaimsPrincipal();

        // Although this is a POST, it sends no body. The card id goes only in the path.
        var getData = await _dataSync.Get<bool>(new DataModel<bool>
        {
            Uri = $"api/CreditCard/DeleteCreditCard/{creditCardId}",
            ValidateSecurityToken = true,
            RequestType = RequestTypes.Post,
            SourceType = SourceType.OnlineApi
        });

        return getData.Result;
    }

    public async Task<CreditCardModel> GetCreditCard(string creditCardId)
    {
        await _infoUser.GetClaimsPrincipal();

        var getData = await _dataSync.Get<CreditCardModel>(new DataModel<CreditCardModel>
        {
            Uri = $"api/CreditCard/Data/{creditCardId}",
            ValidateSecurityToken = true,
            RequestType = RequestTypes.Post,
            SourceType = SourceType.OnlineApi
        });

        return getData.Result;
    }

    public async Task<bool> CheckSuccessPayments(string creditCardId)
    {
        await _infoUser.GetClaimsPrincipal();

        // The creditCardId argument is sent as MaskedCreditCard, together with the current
        // business and user ids.
        var getData = await _dataSync.Get<HttpResult>(new DataModel<HttpResult>()
        {
            Uri = $"api/CreditCard/CheckSuccessPayments",
            PostContentParameters = new CheckSuccessPaymentsDTO
            {
                MaskedCreditCard = creditCardId,
                BusinessId = _businessSettings.BusinessId,
                UserId = _infoUser.Id
            },
            ValidateSecurityToken = true,
            RequestType = RequestTypes.Post,
            SourceType = SourceType.OnlineApi
        });

        // Returns true only when a result is present and its Data is exactly "SUCCESS"
        // (case-sensitive). A null result, "success" or any other text gives false.
        return getData.Result?.Data == "SUCCESS";
    }
}
