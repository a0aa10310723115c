/*
 * Tests CategoriesPrefs reading category XML: which caption is chosen for the current UI culture,
 * nested categories, visibility, the modal list, and survival of all of these through
 * XmlSerializer. The same tests also cover the shipped instance and the empty cases.
 * CategoriesPrefs.Load takes a path, so the Load and RoundTrip helpers go through temp files that
 * are deleted in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Connect;
using Providers;
using Xunit;

namespace Connect.Tests
{
    public class CategoryLabelTests
    {
        /// <summary>
        /// Fills has English and French labels and SupportsModal. Its child has only a German
        /// label, plus both PortalType and AssetTypes. Fonts has only an English label and is
        /// marked not visible.
        /// </summary>
        private const string Xml =
            "<Categories>" +
            "<Category label_EN=\"Fills\" label_FR=\"Remplissages\" AssetTypes=\"Fill\" SupportsModal=\"true\">" +
            "<Categories><Category label_DE=\"Tafel\" PortalType=\"Advanced\" AssetTypes=\"Fill\" /></Categories>" +
            "</Category>" +
            "<Category label_EN=\"Fonts\" AssetTypes=\"Font\" IsVisible=\"false\" />" +
            "</Categories>";

        private static CategoriesPrefs Load(string xml)
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, xml);
                return CategoriesPrefs.Load(file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The prefs are serialized back to XML and reloaded, so the assertions prove the
        /// attributes survive writing as well as reading.
        /// </summary>
        private static CategoriesPrefs RoundTrip(CategoriesPrefs prefs)
        {
            string file = Path.GetTempFileName();
            try
            {
                using (FileStream stream = File.Create(file))
                {
                    new XmlSerializer(typeof(CategoriesPrefs)).Serialize(stream, prefs);
                }
                return CategoriesPrefs.Load(file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CategoriesAreReadAndWrittenWithLocalizedCaptions()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // Under French, Fills shows label_FR. Fonts has no French label and shows "Fonts".
                // The child, which has only a German label, gets "" rather than any other
                // language's label.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
                CategoriesPrefs prefs = RoundTrip(Load(Xml));

                Assert.Equal(2, prefs.Categories.Count);
                CategoryLabel fills = prefs.Categories[0];
                Assert.Equal("Remplissages", fills.CategoryCaption);
                Assert.Equal("Fonts", prefs.Categories[1].ToString());
                Assert.Equal("", fills.Categories[0].CategoryCaption);
                // Fonts, marked IsVisible false, is not focusable. The child, which has no
                // IsVisible attribute, is focusable.
                Assert.False(prefs.Categories[1].IsFocusable);
                Assert.True(fills.Categories[0].IsFocusable);
                // The child's AssetTypes reads "Advanced", its PortalType value, even though its
                // attribute says "Fill".
                Assert.Equal("Advanced", fills.Categories[0].AssetTypes);
                // CategoriesForModal holds exactly one entry, the same Fills instance marked
                // SupportsModal.
                Assert.Same(fills, Assert.Single(prefs.CategoriesForModal));
            }
            finally
            {
                // The UI culture is restored so that later tests on this thread are not affected.
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void ShippedCategoriesOfferTheHostedKinds()
        {
            List<CategoryLabel> categories = CategoriesPrefs.GetInstance().Categories;

            // The shipped file must list exactly Fill, ImageList and PhotoFrame, in that order.
            // Each must name an AssetType member, be focusable, and have a non-empty caption.
            Assert.Equal(new[] { "Fill", "ImageList", "PhotoFrame" }, categories.Select(category => category.AssetTypes));
            Assert.All(categories, category => Assert.True(Enum.IsDefined(typeof(AssetType), category.AssetTypes)
                && category.IsFocusable && category.CategoryCaption.Length > 0));
        }

        [Fact]
        public void CategoryWithoutExtraAttributesHasAnEmptyCaption()
        {
            // A new CategoryLabel and a loaded one without label attributes both give an empty
            // caption.
            Assert.Equal("", new CategoryLabel().ToString());
            Assert.Equal("", Load("<Categories><Category AssetTypes=\"Fill\" /></Categories>").Categories[0].CategoryCaption);
        }

        [Fact]
        public void MissingCategoriesFileGivesNoCategories()
        {
            // A missing file yields an empty list instead of an exception.
            Assert.Empty(CategoriesPrefs.Load(Path.Combine(Path.GetTempPath(), "no-such-categories.xml")).Categories);
        }
    }
}
