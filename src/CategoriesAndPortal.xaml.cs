/*
 * Hosts a category bar and a content portal as one WPF control that can be unloaded and loaded
 * again. Construction sets up logging, app settings, the UI dispatcher and the search provider,
 * merges the shared dictionaries and builds the content, which is kept in a field. Unloading drops
 * the dictionaries and the content through Dispose, and a later Loaded with no content puts them
 * back. When no WPF Application exists, the message window is started and shut down alongside.
 * Changing IsModal chooses which category list the bar gets.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Collections.Generic;

using Cyrofen.Utilities;

namespace Connect
{
	/// <summary>
    /// Interaction logic for CategoriesAndPortal.xaml
	/// </summary>
    public partial class CategoriesAndPortal : UserControl, IDisposable
	{
        /// <summary>
        /// The content built by InitializeComponent, kept so a control loaded again after Dispose
        /// can show it again.
        /// </summary>
        private object m_Content;

        #region Constructors
        public CategoriesAndPortal(object args)
        {
            Init();
        }
        
        public CategoriesAndPortal()
        {
            Init();
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Both constructors run this. The shared dictionaries are merged before
        /// InitializeComponent so they are in place while the content is built, and the built
        /// content is then saved in m_Content for OnLoaded to restore.
        /// </summary>
        public void Init()
        {
            Logger.InitializeLogging("Connect");
            Logger.Log("CategoriesAndPortal - 1");
            AppBoxInfo.GetInstance();
            AppBoxInfo.GetInstance().SetAppName("Connect");

            // Records the dispatcher of the thread constructing the control, which is the thread
            // the control belongs to.
            Dispatchers.SetUIThreadDispatcher(System.Windows.Threading.Dispatcher.CurrentDispatcher);
            Logger.Log("CategoriesAndPortal - 2");

            Providers.SearchProviders.Instance.InitializeCyrofenContentSearchProvider(AppBoxInfo.GetInstance().CanUseInternet,
                AppBoxInfo.GetInstance().AppLangDir);

            this.Resources.MergedDictionaries.Add(SharedResourceDictionary.ColorDictionary);
            this.Resources.MergedDictionaries.Add(SharedResourceDictionary.SharedDictionary);
            Logger.Log("CategoriesAndPortal - 3");
            InitializeComponent();
            m_Content = this.Content;
            Logger.Log("CategoriesAndPortal - 4");

            // Without a WPF Application the message window is started here and shut down in
            // OnUnLoaded; OnLoaded starts it again only after Dispose has cleared Content.
            if (Application.Current == null)
                MessageWindow.Startup();
        }

        private void OnUnLoaded(object sender, RoutedEventArgs e)
        {
            if(Application.Current == null)
                MessageWindow.Shutdown();

            // Dispose runs on every Unloaded; OnLoaded takes back what it released when the
            // control is added again.
            this.Dispose();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // A null Content means Dispose has cleared it, so the first Loaded after construction
            // skips this block and nothing is added twice.
            if (this.Content == null)
            {
                if (Application.Current == null)
                    MessageWindow.Startup();
                this.Resources.MergedDictionaries.Add(SharedResourceDictionary.ColorDictionary);
                this.Resources.MergedDictionaries.Add(SharedResourceDictionary.SharedDictionary);
                this.Content = m_Content;
            }
        }

        #region IDisposable IMPLEMENTATION
        public void Dispose()
        {
            // Removes the dictionaries in reverse order of adding. Removing one that is not merged
            // just returns false, so a repeated Dispose does not throw here.
            this.Resources.MergedDictionaries.Remove(SharedResourceDictionary.SharedDictionary);
            this.Resources.MergedDictionaries.Remove(SharedResourceDictionary.ColorDictionary);

            this.Content = null;
            Logger.Log("CategoriesAndPortal Dispose");
        }
        ~CategoriesAndPortal()
        {
            Logger.Log("~CategoriesAndPortal");
        }
        #endregion

        #endregion

        #region Properties
        public static readonly DependencyProperty IsModalProperty = DependencyProperty.Register("IsModal", typeof(bool), typeof(CategoriesAndPortal),
            new FrameworkPropertyMetadata(false, new PropertyChangedCallback(IsModalChanged)));
        public bool IsModal
        {
            get { return (bool)GetValue(IsModalProperty); }
            set { SetValue(IsModalProperty, value); }
        }


        public static readonly DependencyProperty SelectedCategoryProperty = DependencyProperty.Register("SelectedCategory", typeof(string), typeof(CategoriesAndPortal),
            new FrameworkPropertyMetadata(""));
        public string SelectedCategory
        {
            get { return (string)GetValue(SelectedCategoryProperty); }
            set { SetValue(SelectedCategoryProperty, value); }
        }


        private static readonly DependencyProperty CurrentSelectionProperty = DependencyProperty.Register("CurrentSelection", typeof(CategoryLabel), typeof(CategoriesAndPortal));
        public CategoryLabel CurrentSelection
        {
            get { return (CategoryLabel)GetValue(CurrentSelectionProperty); }
            set { SetValue(CurrentSelectionProperty, value); }
        }

        /// <summary>
        /// Runs only when IsModal actually changes, so with the default false it does not fire at
        /// construction. Setting IsModal to true gives the bar CategoriesForModal and passes the
        /// current SelectedItemID (default "") to the portal. Setting it back to false gives the
        /// full Categories list and leaves the portal's item unchanged.
        /// </summary>
        private static void IsModalChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            CategoriesAndPortal caller = source as CategoriesAndPortal;

            if (caller != null)
            {
                if (caller.IsModal)
                {
                    CategoriesBar.SetCategoryList(caller, CategoriesPrefs.GetInstance().CategoriesForModal);
                    ContentPortal.SetSelectedItemID(caller, caller.SelectedItemID);
                }
                else
                {
                    CategoriesBar.SetCategoryList(caller, CategoriesPrefs.GetInstance().Categories);
                }
            }
        }

        /// <summary>
        /// Read only when IsModal turns true; the callback above does not push later changes to the
        /// portal.
        /// </summary>
        public static readonly DependencyProperty SelectedItemIDProperty = DependencyProperty.Register("SelectedItemID", typeof(string), typeof(CategoriesAndPortal),
            new FrameworkPropertyMetadata(""));
        public string SelectedItemID
        {
            get { return (string)GetValue(SelectedItemIDProperty); }
            set { SetValue(SelectedItemIDProperty, value); }
        }
        #endregion

    }
}
