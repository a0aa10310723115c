//------------------------------------------------------------------------------
// Checked-in form of the class that ResXFileCodeGenerator makes from Resources.resx: the WPF
// build's temporary markup project does not generate it. Add a property here with each new key.
//------------------------------------------------------------------------------

namespace Connect.Properties
{
    /// <summary>
    /// A strongly-typed resource class for looking up localized strings.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Connect.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all resource lookups.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string Activate
        {
            get { return ResourceManager.GetString("Activate", resourceCulture); }
        }

        public static string Active
        {
            get { return ResourceManager.GetString("Active", resourceCulture); }
        }

        public static string AddToFavorites
        {
            get { return ResourceManager.GetString("AddToFavorites", resourceCulture); }
        }

        public static string ApplyFill
        {
            get { return ResourceManager.GetString("ApplyFill", resourceCulture); }
        }

        public static string AppName
        {
            get { return ResourceManager.GetString("AppName", resourceCulture); }
        }

        public static string AssetSubType_Addon
        {
            get { return ResourceManager.GetString("AssetSubType_Addon", resourceCulture); }
        }

        public static string AssetSubType_BitmapFill
        {
            get { return ResourceManager.GetString("AssetSubType_BitmapFill", resourceCulture); }
        }

        public static string AssetSubType_CPG
        {
            get { return ResourceManager.GetString("AssetSubType_CPG", resourceCulture); }
        }

        public static string AssetSubType_FountainFill
        {
            get { return ResourceManager.GetString("AssetSubType_FountainFill", resourceCulture); }
        }

        public static string AssetSubType_Generic
        {
            get { return ResourceManager.GetString("AssetSubType_Generic", resourceCulture); }
        }

        public static string AssetSubType_Other
        {
            get { return ResourceManager.GetString("AssetSubType_Other", resourceCulture); }
        }

        public static string AssetSubType_Plugin
        {
            get { return ResourceManager.GetString("AssetSubType_Plugin", resourceCulture); }
        }

        public static string AssetSubType_VBA
        {
            get { return ResourceManager.GetString("AssetSubType_VBA", resourceCulture); }
        }

        public static string AssetSubType_VSTA
        {
            get { return ResourceManager.GetString("AssetSubType_VSTA", resourceCulture); }
        }

        public static string AssetSubType_VectorFill
        {
            get { return ResourceManager.GetString("AssetSubType_VectorFill", resourceCulture); }
        }

        public static string AssetType_Application
        {
            get { return ResourceManager.GetString("AssetType_Application", resourceCulture); }
        }

        public static string AssetType_BitmapPattern
        {
            get { return ResourceManager.GetString("AssetType_BitmapPattern", resourceCulture); }
        }

        public static string AssetType_Extension
        {
            get { return ResourceManager.GetString("AssetType_Extension", resourceCulture); }
        }

        public static string AssetType_Fill
        {
            get { return ResourceManager.GetString("AssetType_Fill", resourceCulture); }
        }

        public static string AssetType_Font
        {
            get { return ResourceManager.GetString("AssetType_Font", resourceCulture); }
        }

        public static string AssetType_ImageList
        {
            get { return ResourceManager.GetString("AssetType_ImageList", resourceCulture); }
        }

        public static string AssetType_Photo
        {
            get { return ResourceManager.GetString("AssetType_Photo", resourceCulture); }
        }

        public static string AssetType_PhotoFrame
        {
            get { return ResourceManager.GetString("AssetType_PhotoFrame", resourceCulture); }
        }

        public static string AssetType_PhotoObject
        {
            get { return ResourceManager.GetString("AssetType_PhotoObject", resourceCulture); }
        }

        public static string AssetType_Plan
        {
            get { return ResourceManager.GetString("AssetType_Plan", resourceCulture); }
        }

        public static string AssetType_Plugin
        {
            get { return ResourceManager.GetString("AssetType_Plugin", resourceCulture); }
        }

        public static string AssetType_Template
        {
            get { return ResourceManager.GetString("AssetType_Template", resourceCulture); }
        }

        public static string AssetType_Unknown
        {
            get { return ResourceManager.GetString("AssetType_Unknown", resourceCulture); }
        }

        public static string AssetType_Vector
        {
            get { return ResourceManager.GetString("AssetType_Vector", resourceCulture); }
        }

        public static string AssetType_VectorPattern
        {
            get { return ResourceManager.GetString("AssetType_VectorPattern", resourceCulture); }
        }

        public static string Buy
        {
            get { return ResourceManager.GetString("Buy", resourceCulture); }
        }

        public static string ClearMRUList
        {
            get { return ResourceManager.GetString("ClearMRUList", resourceCulture); }
        }

        public static string Collapse
        {
            get { return ResourceManager.GetString("Collapse", resourceCulture); }
        }

        public static string CopyCommandLabel
        {
            get { return ResourceManager.GetString("CopyCommandLabel", resourceCulture); }
        }

        public static string CutCommandLabel
        {
            get { return ResourceManager.GetString("CutCommandLabel", resourceCulture); }
        }

        public static string Delete
        {
            get { return ResourceManager.GetString("Delete", resourceCulture); }
        }

        public static string Download
        {
            get { return ResourceManager.GetString("Download", resourceCulture); }
        }

        public static string DownloadingInfo
        {
            get { return ResourceManager.GetString("DownloadingInfo", resourceCulture); }
        }

        public static string Expand
        {
            get { return ResourceManager.GetString("Expand", resourceCulture); }
        }

        public static string FavoritesFolder
        {
            get { return ResourceManager.GetString("FavoritesFolder", resourceCulture); }
        }

        public static string FileFolder
        {
            get { return ResourceManager.GetString("FileFolder", resourceCulture); }
        }

        public static string FlagAsset
        {
            get { return ResourceManager.GetString("FlagAsset", resourceCulture); }
        }

        public static string FolderContains
        {
            get { return ResourceManager.GetString("FolderContains", resourceCulture); }
        }

        public static string Get
        {
            get { return ResourceManager.GetString("Get", resourceCulture); }
        }

        public static string HighlightPremiumFeatures
        {
            get { return ResourceManager.GetString("HighlightPremiumFeatures", resourceCulture); }
        }

        public static string ImageListsDialog
        {
            get { return ResourceManager.GetString("ImageListsDialog", resourceCulture); }
        }

        public static string Import
        {
            get { return ResourceManager.GetString("Import", resourceCulture); }
        }

        public static string ImportAndLink
        {
            get { return ResourceManager.GetString("ImportAndLink", resourceCulture); }
        }

        public static string ImportAtOriginalPosition
        {
            get { return ResourceManager.GetString("ImportAtOriginalPosition", resourceCulture); }
        }

        public static string ImportInDesigner
        {
            get { return ResourceManager.GetString("ImportInDesigner", resourceCulture); }
        }

        public static string ImportInDraw
        {
            get { return ResourceManager.GetString("ImportInDraw", resourceCulture); }
        }

        public static string Included
        {
            get { return ResourceManager.GetString("Included", resourceCulture); }
        }

        public static string InstallFont
        {
            get { return ResourceManager.GetString("InstallFont", resourceCulture); }
        }

        public static string ItemProperties
        {
            get { return ResourceManager.GetString("ItemProperties", resourceCulture); }
        }

        public static string LibraryDialogTitle
        {
            get { return ResourceManager.GetString("LibraryDialogTitle", resourceCulture); }
        }

        public static string LikesFolder
        {
            get { return ResourceManager.GetString("LikesFolder", resourceCulture); }
        }

        public static string LoadingImageLists
        {
            get { return ResourceManager.GetString("LoadingImageLists", resourceCulture); }
        }

        public static string LoadingPhotoFrames
        {
            get { return ResourceManager.GetString("LoadingPhotoFrames", resourceCulture); }
        }

        public static string LocateFolder
        {
            get { return ResourceManager.GetString("LocateFolder", resourceCulture); }
        }

        public static string ModifyApplication
        {
            get { return ResourceManager.GetString("ModifyApplication", resourceCulture); }
        }

        public static string NoResultsFound
        {
            get { return ResourceManager.GetString("NoResultsFound", resourceCulture); }
        }

        public static string Open
        {
            get { return ResourceManager.GetString("Open", resourceCulture); }
        }

        public static string OpenFileLocation
        {
            get { return ResourceManager.GetString("OpenFileLocation", resourceCulture); }
        }

        public static string OpenInAfterShot
        {
            get { return ResourceManager.GetString("OpenInAfterShot", resourceCulture); }
        }

        public static string OpenInDesigner
        {
            get { return ResourceManager.GetString("OpenInDesigner", resourceCulture); }
        }

        public static string OpenInDraw
        {
            get { return ResourceManager.GetString("OpenInDraw", resourceCulture); }
        }

        public static string OpenInPaint
        {
            get { return ResourceManager.GetString("OpenInPaint", resourceCulture); }
        }

        public static string PathTextHint
        {
            get { return ResourceManager.GetString("PathTextHint", resourceCulture); }
        }

        public static string PatternInstalled
        {
            get { return ResourceManager.GetString("PatternInstalled", resourceCulture); }
        }

        public static string PatternInstalledTitle
        {
            get { return ResourceManager.GetString("PatternInstalledTitle", resourceCulture); }
        }

        public static string PersonalFolder
        {
            get { return ResourceManager.GetString("PersonalFolder", resourceCulture); }
        }

        public static string PhotoFramesDialog
        {
            get { return ResourceManager.GetString("PhotoFramesDialog", resourceCulture); }
        }

        public static string PrivateFolder
        {
            get { return ResourceManager.GetString("PrivateFolder", resourceCulture); }
        }

        public static string RemoveExtension
        {
            get { return ResourceManager.GetString("RemoveExtension", resourceCulture); }
        }

        public static string RemoveFromFavorites
        {
            get { return ResourceManager.GetString("RemoveFromFavorites", resourceCulture); }
        }

        public static string ReplaceExistingBitmapPattern
        {
            get { return ResourceManager.GetString("ReplaceExistingBitmapPattern", resourceCulture); }
        }

        public static string ReplaceExistingFill
        {
            get { return ResourceManager.GetString("ReplaceExistingFill", resourceCulture); }
        }

        public static string ReplaceExistingImageList
        {
            get { return ResourceManager.GetString("ReplaceExistingImageList", resourceCulture); }
        }

        public static string ReplaceExistingPhotoFrame
        {
            get { return ResourceManager.GetString("ReplaceExistingPhotoFrame", resourceCulture); }
        }

        public static string ReplaceExistingTemplate
        {
            get { return ResourceManager.GetString("ReplaceExistingTemplate", resourceCulture); }
        }

        public static string ReplaceExistingTemplateTitle
        {
            get { return ResourceManager.GetString("ReplaceExistingTemplateTitle", resourceCulture); }
        }

        public static string ReplaceExistingVectorPattern
        {
            get { return ResourceManager.GetString("ReplaceExistingVectorPattern", resourceCulture); }
        }

        public static string RestorePurchases
        {
            get { return ResourceManager.GetString("RestorePurchases", resourceCulture); }
        }

        public static string SearchComboHintText
        {
            get { return ResourceManager.GetString("SearchComboHintText", resourceCulture); }
        }

        public static string SearchHelpOnActivated
        {
            get { return ResourceManager.GetString("SearchHelpOnActivated", resourceCulture); }
        }

        public static string SearchHintText
        {
            get { return ResourceManager.GetString("SearchHintText", resourceCulture); }
        }

        public static string SearchResults
        {
            get { return ResourceManager.GetString("SearchResults", resourceCulture); }
        }

        public static string SearchTextHint
        {
            get { return ResourceManager.GetString("SearchTextHint", resourceCulture); }
        }

        public static string SelectDefaultTrayLocation
        {
            get { return ResourceManager.GetString("SelectDefaultTrayLocation", resourceCulture); }
        }

        public static string ServiceUnavailable
        {
            get { return ResourceManager.GetString("ServiceUnavailable", resourceCulture); }
        }

        public static string SharedFolder
        {
            get { return ResourceManager.GetString("SharedFolder", resourceCulture); }
        }

        public static string ShowPremiumFeatures
        {
            get { return ResourceManager.GetString("ShowPremiumFeatures", resourceCulture); }
        }

        public static string SignOutWarningCancel
        {
            get { return ResourceManager.GetString("SignOutWarningCancel", resourceCulture); }
        }

        public static string SignOutWarningExpiredSubscriber
        {
            get { return ResourceManager.GetString("SignOutWarningExpiredSubscriber", resourceCulture); }
        }

        public static string SignOutWarningNo
        {
            get { return ResourceManager.GetString("SignOutWarningNo", resourceCulture); }
        }

        public static string SignOutWarningNonPureSubscriber
        {
            get { return ResourceManager.GetString("SignOutWarningNonPureSubscriber", resourceCulture); }
        }

        public static string SignOutWarningOK
        {
            get { return ResourceManager.GetString("SignOutWarningOK", resourceCulture); }
        }

        public static string SignOutWarningPureSubscriber
        {
            get { return ResourceManager.GetString("SignOutWarningPureSubscriber", resourceCulture); }
        }

        public static string SignOutWarningPureSubscriberInConnect
        {
            get { return ResourceManager.GetString("SignOutWarningPureSubscriberInConnect", resourceCulture); }
        }

        public static string SignOutWarningYes
        {
            get { return ResourceManager.GetString("SignOutWarningYes", resourceCulture); }
        }

        public static string StopSharing
        {
            get { return ResourceManager.GetString("StopSharing", resourceCulture); }
        }

        public static string StopSharingCaption
        {
            get { return ResourceManager.GetString("StopSharingCaption", resourceCulture); }
        }

        public static string StopSharingText
        {
            get { return ResourceManager.GetString("StopSharingText", resourceCulture); }
        }

        public static string SubscriptionStatusSignedInTooltip
        {
            get { return ResourceManager.GetString("SubscriptionStatusSignedInTooltip", resourceCulture); }
        }

        public static string SubscriptionStatusSignedOutTooltip
        {
            get { return ResourceManager.GetString("SubscriptionStatusSignedOutTooltip", resourceCulture); }
        }

        public static string TitleProperties
        {
            get { return ResourceManager.GetString("TitleProperties", resourceCulture); }
        }

        public static string TransferConflictContainsFile
        {
            get { return ResourceManager.GetString("TransferConflictContainsFile", resourceCulture); }
        }

        public static string TransferConflictContainsFolder
        {
            get { return ResourceManager.GetString("TransferConflictContainsFolder", resourceCulture); }
        }

        public static string TransferConflictMergeFolders
        {
            get { return ResourceManager.GetString("TransferConflictMergeFolders", resourceCulture); }
        }

        public static string TransferConflictRenameFile
        {
            get { return ResourceManager.GetString("TransferConflictRenameFile", resourceCulture); }
        }

        public static string TransferConflictRenameFolder
        {
            get { return ResourceManager.GetString("TransferConflictRenameFolder", resourceCulture); }
        }

        public static string TransferConflictReplaceFile
        {
            get { return ResourceManager.GetString("TransferConflictReplaceFile", resourceCulture); }
        }

        public static string TransferConflictReplaceFolder
        {
            get { return ResourceManager.GetString("TransferConflictReplaceFolder", resourceCulture); }
        }

        public static string TraySyncCopyFilesWarning
        {
            get { return ResourceManager.GetString("TraySyncCopyFilesWarning", resourceCulture); }
        }

        public static string TraySyncDescription
        {
            get { return ResourceManager.GetString("TraySyncDescription", resourceCulture); }
        }

        public static string UpdateExtension
        {
            get { return ResourceManager.GetString("UpdateExtension", resourceCulture); }
        }
    }
}
