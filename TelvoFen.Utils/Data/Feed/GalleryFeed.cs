/*
 * Reads a named gallery's files and its status for the current business. Both are GET requests
 * with SourceType.Empty, and each uses a local storage name built from the gallery name.
 */
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models.Gallery;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Utils.Data.Feed
{
    public class GalleryFeed : IGalleryFeed
    {
        public ISync _dataSync;
        public IBusinessSettings _businessSettings;

        public GalleryFeed(ISync dataSync, IBusinessSettings businessSettings)
        {
            _dataSync = dataSync;
            _businessSettings = businessSettings;
        }

        public async Task<List<GalleryFileModel>> GetGalleryByName(string galleryName)
        {
            // The request path includes the business id and language, but the storage name uses
            // only the gallery name.
            var getData = await _dataSync.Get<List<GalleryFileModel>>(new DataModel<List<GalleryFileModel>>
            {
                Uri = $"api/Gallery/ByName/{galleryName}/{_businessSettings.BusinessId}/{_businessSettings.Language}",
                RequestType = RequestTypes.Get,
                SourceType = SourceType.Empty,
                LocalStorageName = "GalleryFiles_" + galleryName
            });

            return getData.Result;
        }

        public async Task<bool> GetGalleryStatus(string galleryName)
        {

            // The path is businessId/galleryName, with no language, unlike the file list request.
            var getData = await _dataSync.Get<bool>(new DataModel<bool>
            {
                Uri = $"api/Gallery/StatusGallery/{_businessSettings.BusinessId + "/" + galleryName}",
                RequestType = RequestTypes.Get,
                SourceType = SourceType.Empty,
                LocalStorageName = "GalleryStatus_" + galleryName
            });

            return getData.Result;
        }
    }
}
