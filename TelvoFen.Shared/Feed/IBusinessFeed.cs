/*
 * Declares business-level data access: currency conversion, settings, basic data, dialing codes,
 * genders, server time and terms, plus a synchronous setter for the settings.
 */
using TelvoFen.Shared.DTO.Business;
using TelvoFen.Shared.Models.Business;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Shared.Feed
{
    public interface IBusinessFeed
    {
        Task<decimal> ConvertAmount(decimal amount, string toCurrency);

        /// <summary>
        /// businessId defaults to null when omitted.
        /// </summary>
        Task<IBusinessSettings> GetBusiness(string businessId = null);

        /// <summary>
        /// Both nullable flags default to false when omitted, so leaving them out is the same as
        /// passing false.
        /// </summary>
        Task<DTO.BusinessDTO> GetBasicData(string businessId, bool? rebuildLogo = false, bool? invalidateCache = false);
        Task<List<CountryCallingCodeModel>> GetDialingCodes();
        Task<List<BusinessGenderModel>> GetGenders();
        Task<DateTime> GetServerTime();
        Task<string> GetTermnsAndCondition();
        /// <summary>
        /// SetBusiness is synchronous and takes the concrete BusinessSettings, while GetBusiness
        /// returns the IBusinessSettings interface.
        /// </summary>
        void SetBusiness(BusinessSettings business);
    }
}
