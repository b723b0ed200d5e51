/*
 * Fetches variable reviews by posting the caller's filter DTO through the sync service, with the
 * security token validated and the source chosen by network status. The class declares no
 * interface.
 */
using TelvoFen.Shared.DTO.VariableReviews;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Shared.Models.VariableReviews;
using TelvoFen.Shared.Services;

namespace TelvoFen.Utils.Data.Feed
{
    public class VariableReviewsFeed
    {
        private readonly ISync _sync;
        private readonly IBusinessSettings _businessSettings;
        private readonly IMonitorStatusNetwork _monitorStatusNetwork;

        public VariableReviewsFeed(ISync sync, IBusinessSettings businessSettings, IMonitorStatusNetwork monitorStatusNetwork)
        {
            _sync = sync;
            _businessSettings = businessSettings;
            _monitorStatusNetwork = monitorStatusNetwork;
        }

        public async Task<List<VariableReviewsModel>> GetVariableReviews(VariableReviewsDTO dto)
        {
            // Online reads use SourceType.NET and offline reads use SourceType.LOCAL. The local
            // entry name "VariableReviews" does not vary with the DTO, so different filters share
            // one entry name.
            return (await _sync.Get(new DataModel<List<VariableReviewsModel>>()
            {
                Uri = "api/VariableReviews",
                RequestType = RequestTypes.POST,
                PostContentParameters = dto,
                SourceType = _monitorStatusNetwork.Online
                    ? SourceType.NET
                    : SourceType.LOCAL,
                LocalStorageName = nameof(DataStorageModel.VariableReviews),
                ValidateSecurityToken = true
            })).Result;
        }
    }
}
