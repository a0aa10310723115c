// Stands in for the search-provider library (Providers): the asset kinds and the sync state.
namespace Providers
{
    public enum AssetType
    {
        NotSpecified, Unknown, Fill, Bitmap, Vector, Pattern, BitmapPattern, VectorPattern, Photo, PhotoObject,
        PhotoFrame, PictureFrameCPT, ImageList, Font, Fonts, Template, CPT, Workspace, GIF, Drawing, Presentation,
        Texture, WebTexture, Application, Extension, Plugin, Plan, eCollection, eWildBrush,
        eAllAssets = NotSpecified, eFont = Font, eImage = Bitmap, eVector = Vector, ePhoto = Photo, eTexture = Texture,
        AT_FILL = Fill
    }

    public enum AssetSubType
    {
        None, Generic, BitmapFill, VectorFill, FountainFill, VSTA, VBA, CPG, Addon, Plugin, Other,
        ST_BITMAP_PATTERN = BitmapFill, ST_VECTOR_PATTERN = VectorFill, ST_PRESETS_FOUNTAIN_FILL = FountainFill
    }
}

namespace Providers
{
    /// <summary>The cloud-sync state of a tray folder.</summary>
    public enum SyncStatus
    {
        NotSynced, Synced, Syncing, SyncError
    }
}
