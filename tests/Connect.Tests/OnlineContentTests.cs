/*
 * Runs the standalone and the hosted asset manager against a throwaway content tree that the
 * constructor builds under the temp directory, and Dispose removes everything again. One helper
 * holds the answers both managers must give: the category tree, keyword search, browse, lookup by
 * id, and single and batch download. The other tests cover the empty or false answers on failure,
 * turning a browsed element into a ContentResult, an asynchronous search through the content
 * provider, and a sign-in change deleting the provider's cache folder.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml;
using Connect;
using Providers;
using Xunit;

namespace Connect.Tests
{
    /// <summary>
    /// Both digital asset managers against a content folder made here (Fills/Wood/oak.png,
    /// Fills/pine.png, Photos/sky.jpg) and named by CONNECT_CONTENT_DIR.
    /// </summary>
    [Collection("BaseServices")]
    public class OnlineContentTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID in the folder name keeps each test apart, since xUnit builds a new instance
        /// for every test and each one gets its own tree.
        /// </summary>
        private readonly string m_root = Path.Combine(Path.GetTempPath(), "ConnectContentTest" + Guid.NewGuid().ToString("N"));
        private readonly string m_destination;

        public OnlineContentTests()
        {
            // Downloads go to "out", a sibling of the content folder, so the download asserts read
            // copies and not the source files.
            m_destination = Path.Combine(m_root, "out");
            string content = Path.Combine(m_root, "content");
            Directory.CreateDirectory(Path.Combine(content, "Fills", "Wood"));
            Directory.CreateDirectory(Path.Combine(content, "Photos"));
            File.WriteAllText(Path.Combine(content, "Fills", "Wood", "oak.png"), "oak");
            File.WriteAllText(Path.Combine(content, "Fills", "pine.png"), "pine");
            File.WriteAllText(Path.Combine(content, "Photos", "sky.jpg"), "sky");
            // The failure test clears this variable before building a second manager and expects
            // an empty category tree, so a manager reads the variable when it is constructed.
            Environment.SetEnvironmentVariable("CONNECT_CONTENT_DIR", content);
        }

        public void Dispose()
        {
            // The process-wide variable and the shared subscription are cleared before the delete,
            // so the next test in the collection starts without either.
            Environment.SetEnvironmentVariable("CONNECT_CONTENT_DIR", null);
            BaseServices.Subscription = null;
            Directory.Delete(m_root, true);
        }

        private void AssertServiceAnswers(IDigitalAssetManager dam)
        {
            // The tree holds a category element for each folder, addressed by a path attribute
            // that uses forward slashes.
            Assert.NotNull(dam.CategoryTree.SelectSingleNode("//category[@path='Fills/Wood']"));
            int total;
            // Of the three files, only Fills/Wood/oak.png matches "oak", so total is 1 and the
            // first child carries that relative url.
            XmlDocument found = dam.Search("oak", "", 0, 10, out total);
            Assert.Equal(1, total);
            XmlElement oak = (XmlElement)found.DocumentElement.FirstChild;
            Assert.Equal("Fills/Wood/oak.png", oak.GetAttribute("url"));
            // Browse takes a backslash-separated category and lists only the files directly inside
            // it, so Fills\Wood yields just oak.png.
            XmlElement browsed = dam.Browse("Fills\\Wood", "", 0, 10, out total).DocumentElement;
            Assert.Equal("oak.png", ((XmlElement)browsed.FirstChild).GetAttribute("name"));
            Assert.Equal(1, browsed.ChildNodes.Count);
            // The id from the search result is fed back into SearchByAssetID, which ties the two
            // calls together.
            Assert.Equal("oak.png", dam.SearchByAssetID(oak.GetAttribute("id")).DocumentElement.GetAttribute("name"));
            Assert.True(dam.DownloadAsset("Fills/pine.png", true, m_destination));
            Assert.Equal("pine", File.ReadAllText(Path.Combine(m_destination, "pine.png")));
            // The comma-separated urls are each copied into the destination under their bare file
            // name.
            Assert.True(dam.DownloadAssets("Fills/Wood/oak.png,Photos/sky.jpg", true, m_destination));
            Assert.True(File.Exists(Path.Combine(m_destination, "oak.png")) && File.Exists(Path.Combine(m_destination, "sky.jpg")));
        }

        [Fact]
        public void StandaloneManagerGivesTheServiceAnswersAndRegistersWithTheProvider()
        {
            // The manager is built after InitializeIPM, and the final assert expects that building
            // it made the content search provider available.
            IPMAppComponent.GetInstance().InitializeIPM();
            AssertServiceAnswers(new DigitalAssetManager(IPMAppComponent.GetInstance()));
            Assert.True(SearchProviders.Instance.CyrofenContentSearchProvider.IsAvailable);
        }

        [Fact]
        public void StandaloneManagerFailuresGiveEmptyDocumentsOrFalse()
        {
            IPMAppComponent.GetInstance().InitializeIPM();
            DigitalAssetManager dam = new DigitalAssetManager(IPMAppComponent.GetInstance());
            int total;
            // An unknown category or asset gives a document with no root element rather than null.
            Assert.Null(dam.Browse("NoSuchCategory", "", 0, 10, out total).DocumentElement);
            Assert.Null(dam.SearchByAssetID("Photos/none.jpg").DocumentElement);
            Assert.False(dam.DownloadAsset("Photos/none.jpg", true, m_destination));
            // One missing entry makes the whole batch report false, even though pine.png exists.
            Assert.False(dam.DownloadAssets("Fills/pine.png,Photos/none.jpg", true, m_destination));
            // Once the variable is cleared, a manager built afterwards finds no content, and its
            // category tree has no root.
            Environment.SetEnvironmentVariable("CONNECT_CONTENT_DIR", null);
            Assert.Null(new DigitalAssetManager(IPMAppComponent.GetInstance()).CategoryTree.DocumentElement);
        }

        [Fact]
        public void ContentResultSuitsTheAssetCommandsAndTheFillsFolder()
        {
            IPMAppComponent.GetInstance().InitializeIPM();
            int total;
            // Browsing Fills returns pine.png first, because oak.png lies one level down in Wood.
            XmlElement pine = (XmlElement)new DigitalAssetManager(IPMAppComponent.GetInstance()).Browse("Fills", "", 0, 10, out total).DocumentElement.FirstChild;
            ContentResult result = new ContentResult(pine);
            // ProviderItemID must parse as a non-negative integer.
            Assert.True(Convert.ToInt32(result.ProviderItemID) >= 0);
            // The asset type of a Fills item must map to the application's fills directory as its
            // download target.
            Assert.Equal(Cyrofen.Utilities.AppBoxInfo.GetInstance().GetFillsDir(), DownloadCmd.GetDownloadDir(result.AssetType));
            // The metadata stores the file name without its extension under ipp_internal_name.
            Assert.Equal("pine", (string)result.Metadata["ipp_internal_name"]);
        }

        [Fact]
        public void OnlineResultOfTheContentSearchCountsAsAFile()
        {
            IPMAppComponent.GetInstance().InitializeIPM();
            // Only the side effect of building the manager is needed, so that the provider below
            // can serve content.
            new DigitalAssetManager(IPMAppComponent.GetInstance());
            IProvider provider = SearchProviders.Instance.CyrofenContentSearchProvider;
            ISearch search = provider.NewSearch(provider.RootFolder, true);
            search.Keywords = "pine";
            ManualResetEvent done = new ManualResetEvent(false);
            search.SearchCompleted += (sender, e) => done.Set();
            // The test waits on SearchCompleted, with a ten second limit, before it reads Results.
            search.StartSearch(true);

            Assert.True(done.WaitOne(10000));
            Assert.True(CommandUtils.IsFile(Assert.Single(search.Results)));
        }

        [Fact]
        public void HostedManagerGivesTheServiceAnswersAndZeroTotalGivesEmptyDocument()
        {
            // The recorder, which reports signed out, is placed in the shared slot before the
            // hosted manager is built, and it is enough for the shared assertions to pass.
            BaseServices.Subscription = new RecordingSubscription();
            DigitalAssetManagerFromApp dam = new DigitalAssetManagerFromApp();
            AssertServiceAnswers(dam);
            int total;
            // When nothing matches, the document has no root and total is still set, to 0.
            Assert.Null(dam.Search("nothingmatches", "", 0, 10, out total).DocumentElement);
            Assert.Equal(0, total);
        }

        [Fact]
        public void SubscriptionChangeClearsTheContentProviderCache()
        {
            RecordingSubscription subscription = new RecordingSubscription();
            BaseServices.Subscription = subscription;
            // Raising IsSignedIn afterwards must delete the cache, so building the hosted manager
            // has to attach it to the subscription's PropertyChanged.
            new DigitalAssetManagerFromApp();
            string cache = ((CyrofenContentProvider)SearchProviders.Instance.CyrofenContentSearchProvider).CacheFolder;
            // The folder is created here so that its removal can be observed.
            Directory.CreateDirectory(cache);
            subscription.NotifyPropertyChanged("IsSignedIn");
            Assert.False(Directory.Exists(cache));
        }
    }
}
