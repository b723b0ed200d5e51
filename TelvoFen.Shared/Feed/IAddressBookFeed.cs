/*
 * Declares address book operations: lookup by id, listing, choosing a default or first address,
 * checking for an empty book, deletion, insert-or-update from a DTO, and route validation of an
 * address.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Models;

namespace TelvoFen.Shared.Feed;

public interface IAddressBookFeed
{
    Task<bool> DeleteAddress(string addressId);
    Task<UserAddressModel> Find(string addressId);
    Task<List<UserAddressModel>> GetAddressBook();
    Task<UserAddressModel> GetDefaultAddress();
    Task<bool> IsAddressBookEmpty();
    Task<HttpResult> Upsert(UserAddressDTO userAddressDTO);
    Task<bool> ValidateRoute(UserAddressModel address);
    Task<UserAddressModel> FirstOrDefaultAddress();
}
