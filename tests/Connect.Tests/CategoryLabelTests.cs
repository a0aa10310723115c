using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using Connect;
using Xunit;

namespace Connect.Tests
{
    public class CategoryLabelTests
    {
        private const string Xml =
            "<Category label_EN=\"Fills\" label_FR=\"Remplissages\" AssetTypes=\"Fill\">" +
            "<Categories><Category label_EN=\"Panel\" PortalType=\"Advanced\" AssetTypes=\"Fill\" /></Categories>" +
            "</Category>";

        private static CategoryLabel Read(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CategoryLabel), new XmlRootAttribute("Category"));
            using (StringReader reader = new StringReader(xml))
            {
                return (CategoryLabel)serializer.Deserialize(reader);
            }
        }

        [Fact]
        public void CaptionFollowsTheLanguageAndFallsBackToEnglish()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
                CategoryLabel label = Read(Xml);
                Assert.Equal("Remplissages", label.CategoryCaption);
                Assert.Equal("Panel", label.Categories[0].CategoryCaption);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void AdvancedPortalReportsAdvancedAssetTypes()
        {
            CategoryLabel label = Read(Xml);
            Assert.Equal("Fill", label.AssetTypes);
            Assert.Equal("Advanced", label.Categories[0].AssetTypes);
            Assert.True(label.IsEnabled);
        }
    }
}
