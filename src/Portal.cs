/*
 * Lists the online content for a category. Setting Category stops any running search and starts a
 * recursive, files-only search of the content provider's root, filtered by the category's types
 * and subtypes, with the list bound to its results. When the search completes, the result whose
 * provider ID matches the inherited SelectedItemID is selected. Unloading stops the search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Providers;

namespace Connect
{
    /// <summary>
    /// Attached settings of the content portals below the element they are set on.
    /// </summary>
    public static class ContentPortal
    {
        /// <summary>
        /// The id of the asset the portal selects once its category is listed (inherited).
        /// </summary>
        public static readonly DependencyProperty SelectedItemIDProperty =
            DependencyProperty.RegisterAttached("SelectedItemID", typeof(string), typeof(ContentPortal),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.Inherits));
        public static void SetSelectedItemID(DependencyObject obj, string value) { obj.SetValue(SelectedItemIDProperty, value); }
        public static string GetSelectedItemID(DependencyObject obj) { return (string)obj.GetValue(SelectedItemIDProperty); }
    }

    /// <summary>
    /// Lists the online content of the selected category: the assets of its AssetTypes
    /// (comma separated) and AssetSubTypes.
    /// </summary>
    public class Portal : ContentControl
    {
        private readonly ListBox m_list = new ListBox();
        private ISearch m_search;

        /// <summary>
        /// Every change of Category reruns ShowCategory; a change to null just clears the list.
        /// </summary>
        public static readonly DependencyProperty CategoryProperty =
            DependencyProperty.Register("Category", typeof(CategoryLabel), typeof(Portal),
            new FrameworkPropertyMetadata(null, (d, e) => ((Portal)d).ShowCategory()));
        public CategoryLabel Category
        {
            get { return (CategoryLabel)GetValue(CategoryProperty); }
            set { SetValue(CategoryProperty, value); }
        }

        public Portal()
        {
            m_list.DisplayMemberPath = "Title";
            Content = m_list;
            Unloaded += (sender, e) => StopSearch();
        }

        private void ShowCategory()
        {
            StopSearch();
            // The list is cleared before the checks, so a null category or an unavailable provider
            // leaves it empty.
            m_list.ItemsSource = null;
            IProvider provider = SearchProviders.Instance.CyrofenContentSearchProvider;
            if (Category == null || provider == null || !provider.IsAvailable)
                return;

            m_search = provider.NewSearch(provider.RootFolder, true);
            m_search.Recursive = true;
            m_search.IncludeFolders = false;
            m_search.AssetFilterList = Parse<AssetType>(Category.AssetTypes);
            m_search.SubTypeFilterList = Parse<AssetSubType>(Category.AssetSubTypes);
            m_search.SearchCompleted += OnSearchCompleted;
            m_list.ItemsSource = m_search.Results;
            m_search.StartSearch(true);
        }

        private void OnSearchCompleted(object sender, EventArgs e)
        {
            // The selection is made through the dispatcher, so the handler may be raised from any
            // thread. StopSearch may have cleared m_search before the posted action runs, hence
            // the null check.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                string id = ContentPortal.GetSelectedItemID(this);
                if (m_search != null && !string.IsNullOrEmpty(id))
                    m_list.SelectedItem = m_search.Results.FirstOrDefault(item => item.Model != null && item.Model.ProviderItemID == id);
            }));
        }

        private void StopSearch()
        {
            if (m_search != null)
            {
                // The handler is detached first, so this search no longer reaches
                // OnSearchCompleted.
                m_search.SearchCompleted -= OnSearchCompleted;
                m_search.StopSearch();
                m_search = null;
            }
        }

        private static List<T> Parse<T>(string names) where T : struct
        {
            List<T> values = new List<T>();
            // Null becomes one empty name. Names are trimmed and matched case-insensitively, and
            // names that fail to parse are dropped: " fonts ,, " gives just Fonts. Enum.TryParse
            // also accepts numeric strings.
            foreach (string name in (names ?? "").Split(','))
            {
                T value;
                if (Enum.TryParse(name.Trim(), true, out value))
                    values.Add(value);
            }
            return values;
        }
    }
}
