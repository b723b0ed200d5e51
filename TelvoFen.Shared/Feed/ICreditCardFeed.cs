/*
 * Declares saved credit card operations: listing, lookup, deletion, a payment success check, and
 * insert-or-update from a view model that returns a save DTO.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Shared.Feed;

public interface ICreditCardFeed
{
    Task<bool> CheckSuccessPayments(string creditCardId);
    Task<List<CreditCardModel>> CreditCardList();
    Task<bool> DeleteCreditCard(string creditCardId);
    Task<CreditCardModel> GetCreditCard(string creditCardId);
    Task<CreditCardSaveDTO> Upsert(CreditCardViewModel creditCardView);

}
