/*
 * A search box that classifies the text entered on Enter or through the drop-down and reports it
 * by raising a routed event. A path or well-known folder name becomes a folder browse. Text
 * starting with "http" or "www" becomes a web browse, and text starting with the content
 * provider's root title a content browse. Anything else becomes a keyword search. ResetUI rebuilds
 * the text, italic hint and icon from the initial navigation arguments whenever they change and
 * after each committed search. A browsed folder is followed through PropertyChanged so its name
 * and icon stay current. Entered text goes into a shared most-recently-used list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using Cyrofen.Utilities;
using Providers;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using NativeTypes = Cyrofen.Utilities.NativeTypes;

namespace Connect
{
    /// <summary>
    /// Interaction logic for SearchComboBox.xaml
    /// </summary>
    public partial class SearchComboBox : System.Windows.Controls.UserControl, IDisposable
    {
        /// <summary>
        /// This shares NavigationPage's property, and OnInitialize runs each time the value
        /// reaching this control changes.
        /// </summary>
        public static readonly DependencyProperty InitialSearchArgsProperty =
          NavigationPage.InitialNavigationArgsProperty.AddOwner(
            typeof(SearchComboBox), new FrameworkPropertyMetadata(OnInitialize));
        /// <summary>
        /// ResetUI and StartSearch read these arguments without a null check, so they expect the
        /// arguments to be set.
        /// </summary>
        public InitialNavigationArguments InitialNavArgs
        {
            get { return (InitialNavigationArguments)this.GetValue(NavigationPage.InitialNavigationArgsProperty); }
        }

        /// <summary>
        /// The default value is the shared AppPrefs MRU collection. Every instance without its own
        /// value therefore edits that one collection.
        /// </summary>
        public static readonly DependencyProperty SearchMRUListProperty =
          DependencyProperty.Register(
          "SearchMRUList", typeof(ObservableCollection<String>), typeof(SearchComboBox),
          new FrameworkPropertyMetadata(AppPrefs.GetInstance().SearchMRU));
        public ObservableCollection<String> SearchMRUList
        {
            get { return (ObservableCollection<String>)GetValue(SearchMRUListProperty); }
            set { SetValue(SearchMRUListProperty, value); }
        }

        #region Static Field

        /// <summary>
        /// Raised by OnGotFocus each time the control gains focus, and it bubbles to ancestors.
        /// </summary>
        public static readonly RoutedEvent FocusedEvent = EventManager.RegisterRoutedEvent(
            "Focused", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchComboBox));

        /// <summary>
        /// Holds either a pack URI string or the browsed folder's Icon, which is why it is typed
        /// Object.
        /// </summary>
        public static readonly DependencyProperty comboIconProperty =
          DependencyProperty.Register(
          "ComboIcon", typeof(Object), typeof(SearchComboBox),
          new FrameworkPropertyMetadata("pack://application:,,,/Connect;component/Resources/Folder.ico"));
        public Object ComboIcon
        {
            get { return GetValue(comboIconProperty); }
            set { SetValue(comboIconProperty, value); }
        }

        /// <summary>
        /// Set to true for the default icon states, and copied from the browsed folder otherwise.
        /// </summary>
        public static readonly DependencyProperty CanInvertProperty =
            DependencyProperty.Register(
            "CanInvert", typeof(Boolean), typeof(SearchComboBox),
            new FrameworkPropertyMetadata(true));
        public Boolean CanInvert
        {
            get { return (Boolean)GetValue(CanInvertProperty); }
            set { SetValue(CanInvertProperty, value); }
        }
        #endregion

        #region Event Handling
        
        // Provide CLR accessors for the event
        public event RoutedEventHandler Focused
        {
            add { AddHandler(FocusedEvent, value); }
            remove { RemoveHandler(FocusedEvent, value); }
        }

        #endregion

        #region Static Property
        private static String m_ConnectIcon = "pack://application:,,,/Connect;component/Resources/connect.ico";
        private static String m_ErrorIcon = "pack://application:,,,/Connect;component/Resources/not_found.ico";
        /// <summary>
        /// Built once by the static constructor and only read afterwards, by StartSearch when it
        /// matches typed names.
        /// </summary>
        static List<FileSystemFolder> m_SpecialFolders;
        #endregion

        #region Constructor and Destructor
        /// <summary>
        /// The six user folders are added only if their directory exists. My Computer and Network
        /// are always added. The version branch then adds ALLUSERSPROFILE before major version 6,
        /// or else PUBLIC and the known folders each lookup returns, without an existence check.
        /// </summary>
        static SearchComboBox()
        {
            // look up special folder icons are expsnive and slow, load them staticly
            m_SpecialFolders = new List<FileSystemFolder>();

            String theFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            if (Directory.Exists(theFolder))
                m_SpecialFolders.Add(new FileSystemFolder(theFolder, false));

            theFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (Directory.Exists(theFolder))
                m_SpecialFolders.Add(new FileSystemFolder(theFolder, false));

            theFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
            if (Directory.Exists(theFolder))
                m_SpecialFolders.Add(new FileSystemFolder(theFolder, false));

            theFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            if (Directory.Exists(theFolder))
                m_SpecialFolders.Add(new FileSystemFolder(theFolder, false));

            theFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
            if (Directory.Exists(theFolder))
                m_SpecialFolders.Add(new FileSystemFolder(theFolder, false));

            theFolder = Environment.GetEnvironmentVariable("USERPROFILE");
            if (Directory.Exists(theFolder))
                m_SpecialFolders.Add(new FileSystemFolder(theFolder, false));

            m_SpecialFolders.Add(new MyComputerFolder());
            m_SpecialFolders.Add(new NetworkFolder());

            // Public, Fonts and Sample Pictures were introduced in Vista
            if (Environment.OSVersion.Version.Major < 6)
            {
                m_SpecialFolders.Add(new FileSystemFolder(Environment.GetEnvironmentVariable("ALLUSERSPROFILE"), false));
            }
            else
            {
                m_SpecialFolders.Add(new FileSystemFolder(Environment.GetEnvironmentVariable("PUBLIC"), false));

                IntPtr output;
                // A return of 0 (S_OK) means a path was returned. That string is allocated with
                // CoTaskMemAlloc, so it is copied first and then freed with FreeCoTaskMem.
                if (NativeMethods.SHGetKnownFolderPath(NativeTypes.KnownFolder.Downloads, 0, IntPtr.Zero, out output) == 0)
                {
                    m_SpecialFolders.Add(new FileSystemFolder(Marshal.PtrToStringUni(output), false));
                    Marshal.FreeCoTaskMem(output);
                }

                if (NativeMethods.SHGetKnownFolderPath(NativeTypes.KnownFolder.Fonts, 0, IntPtr.Zero, out output) == 0)
                {
                    m_SpecialFolders.Add(new FileSystemFolder(Marshal.PtrToStringUni(output), false));
                    Marshal.FreeCoTaskMem(output);
                }

                if (NativeMethods.SHGetKnownFolderPath(NativeTypes.KnownFolder.PublicPictures, 0, IntPtr.Zero, out output) == 0)
                {
                    m_SpecialFolders.Add(new FileSystemFolder(Marshal.PtrToStringUni(output), false));
                    Marshal.FreeCoTaskMem(output);
                }
                if (NativeMethods.SHGetKnownFolderPath(NativeTypes.KnownFolder.SamplePictures, 0, IntPtr.Zero, out output) == 0)
                {
                    m_SpecialFolders.Add(new FileSystemFolder(Marshal.PtrToStringUni(output), false));
                    Marshal.FreeCoTaskMem(output);
                }
            }
        }

        /// <summary>
        /// A new box starts in the hint state.
        /// </summary>
        public SearchComboBox()
        {
            InitializeComponent();
            ShowHintText();
        }

        #region IDisposable Members

        /// <summary>
        /// Unsubscribing lets the folder stop calling back into this control, and the null check in
        /// the queued update then skips any work already pending.
        /// </summary>
        public void Dispose()
        {
            if (m_browsedFolder != null)
            {
                m_browsedFolder.PropertyChanged -= BrowsedFolderPropertyChanged;
                m_browsedFolder = null;
            }
            Content = null;
        }

        #endregion

        #endregion

        #region ResetUI
        /// <summary>
        /// Non-null only while ResetUI is following a Folder, until the next ResetUI or Dispose.
        /// </summary>
        Folder m_browsedFolder = null;
        /// <summary>
        /// True while the box shows the hint text. StartSearch then treats the text as empty, and
        /// OnGotFocus clears it.
        /// </summary>
        Boolean m_bShowingPathTextHint = false;

        private static void OnInitialize(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            SearchComboBox comboBox = (SearchComboBox)obj;
            if (comboBox == null) return;
            comboBox.ResetUI();
        }

        /// <summary>
        /// Chooses what to show in priority order: keyword, then browsed address, then a selected
        /// Folder, else the hint. Any previous folder subscription is dropped first so at most one
        /// folder is followed.
        /// </summary>
        public void ResetUI()
        {
            if( m_browsedFolder != null )
            {
                m_browsedFolder.PropertyChanged -= BrowsedFolderPropertyChanged;
                m_browsedFolder = null;
            }

            // An empty keyword counts as no keyword and falls through to the next case.
            Boolean hasKeyword = (InitialNavArgs.SearchKeyword != null && InitialNavArgs.SearchKeyword != "");
            if (hasKeyword)
            {
                ClearHintText(InitialNavArgs.SearchKeyword);

                ComboIcon = m_ConnectIcon;
                CanInvert = true;
            }
            else if (InitialNavArgs.BrowsedUrl != null)
            {
                ClearHintText(InitialNavArgs.BrowsedUrl.ToString());              

                ComboIcon = m_ConnectIcon;
                CanInvert = true;
            }
            else if (InitialNavArgs.SelectedItem is Folder)
            {
                m_browsedFolder = (Folder)InitialNavArgs.SelectedItem;
                UpdateHintTextFromTheBrowsedFolder();
                m_browsedFolder.PropertyChanged += BrowsedFolderPropertyChanged;
            }
            else
            {
                ShowHintText();
            }
        }

        private void BrowsedFolderPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Title" || e.PropertyName == "Path")
            {
                // Queued on this control's dispatcher so text and icon update on the UI thread
                // whichever thread raised the change. A ResetUI or Dispose that runs first may have
                // dropped the folder, and then there is nothing to update.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, 
                    (SendOrPostCallback)delegate(Object d) { if (m_browsedFolder != null) UpdateHintTextFromTheBrowsedFolder(); }, null);
            }
        }

        /// <summary>
        /// A folder whose Path is "NODISC" shows the hint and default icon. Otherwise the box shows
        /// the folder's full display name, with the error icon when the landing page is the error
        /// page and the folder's own icon otherwise.
        /// </summary>
        private void UpdateHintTextFromTheBrowsedFolder()
        {
            if( m_browsedFolder.Path == "NODISC" )
            {
                ShowHintText();

                ComboIcon = m_ConnectIcon;
                CanInvert = true;
            }
            else
            {
                ClearHintText(m_browsedFolder.FullDisplayName);
                ComboIcon = InitialNavArgs.LandingPage == eLandingPage.eError ? m_ErrorIcon : m_browsedFolder.Icon;
                CanInvert = m_browsedFolder.CanInvert;
            }
        }

        /// <summary>
        /// Leaves the icon and CanInvert as they are; callers set those themselves.
        /// </summary>
        private void ClearHintText(String newText)
        {
            m_bShowingPathTextHint = false;
            combo.Text = newText;
            combo.FontStyle = FontStyles.Normal;
        }

        private void ShowHintText()
        {
            m_bShowingPathTextHint = true;
            combo.Text = Properties.Resources.SearchComboHintText;
            combo.FontStyle = FontStyles.Italic;

            ComboIcon = m_ConnectIcon;
            CanInvert = true;
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Focus already on the combo or its inner TextBox is left alone so typing is not
        /// interrupted. Any other focus is moved to the combo.
        /// </summary>
        private void SetFocusToComboCtrl(object sender, RoutedEventArgs e)
        {
            // bubbling focus event to the child control
            UIElement current = Keyboard.FocusedElement as UIElement;
            TextBox textBox = (TextBox)CommonOperation.FindDecendent(typeof(TextBox), combo);

            if (current != combo && current != textBox)
            {
                Keyboard.Focus(combo);
            }
        }

        /// <summary>
        /// Hint text is replaced by an empty box so typing starts clean, and real text is kept.
        /// </summary>
        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            if (m_bShowingPathTextHint)
            {
                ClearHintText("");
            }

            RaiseEvent(new RoutedEventArgs(FocusedEvent));
        }

        /// <summary>
        /// Only an empty box gets the hint back; typed text stays.
        /// </summary>
        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (combo.Text == "")
            {
                ShowHintText();
            }
        }

        /// <summary>
        /// Acts on key-up of Return, so the key-down has already reached the combo.
        /// </summary>
        private void OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                StartSearch();
            }
        }

        /// <summary>
        /// Normalises the text, then classifies it. For example, "C:\Users\" becomes "C:\Users",
        /// and "C:\" is trimmed to "C:" and rebuilt as "C:\" by the drive check. Hint text counts
        /// as empty. Every branch ends in ResetUI.
        /// </summary>
        public void StartSearch()
        {
            String str = combo.Text.Trim().TrimEnd('\\');
            if (m_bShowingPathTextHint) str = "";
            if( str.Length == 2 && str[1] == ':' )
            {
                str += '\\';
            }

            // No keyword, nothing to search
            if (str == null || str == "") return;

            // Any backslash marks a local path. The "http" and "www" prefix tests are
            // case-sensitive.
            Boolean needLocalSearch = str.Contains("\\");
            Boolean needWebSearch = str.StartsWith("http") || str.StartsWith("www");

            IProvider contentSearchProvider = SearchProviders.Instance.CyrofenContentSearchProvider;
            // Content search needs a provider with a root folder whose Title begins the text,
            // ignoring case.
            Boolean needContentSearch = (contentSearchProvider != null && contentSearchProvider.RootFolder != null &&
                str.StartsWith(contentSearchProvider.RootFolder.Title, StringComparison.InvariantCultureIgnoreCase));

            // Well-known names are tried only for text that is neither web nor content. A match on
            // the folder's Title or on the last part of its path, ignoring case, replaces the text
            // with the full path.
            if (!needContentSearch && !needWebSearch)
            {
                // Check if the input is a well know folder
                foreach (FileSystemFolder subFolder in m_SpecialFolders)
                {
                    if ( string.Compare(subFolder.Title, str, true) == 0 || 
                        string.Compare(System.IO.Path.GetFileName(subFolder.Path), str, true) == 0 )
                    {
                        str = subFolder.Path;
                        needLocalSearch = true;
                        break;
                    }
                }
            }

            // A content search looks through the library view models under the provider's Guid. A
            // local search tries the libraries with an empty Guid first, then the folder tree
            // under the local provider.
            if (needLocalSearch || needContentSearch)
            {
                Folder visited = null;
                if (needContentSearch)
                {
                    visited = AppPrefsVM.GetInstance().FindFolderViewModel(
                        AppPrefsVM.GetInstance().LibraryListViewModel, contentSearchProvider.Guid, str);
                }
                else
                {
                    visited = AppPrefsVM.GetInstance().FindFolderViewModel(
                        AppPrefsVM.GetInstance().LibraryListViewModel, Guid.Empty, str);
                    if (visited == null)
                    {
                        visited = AppPrefsVM.GetInstance().FindFolderViewModel(AppPrefsVM.GetInstance().Folders,
                            SearchProviders.Instance.LocalSearchProvider.Guid, str);
                    }
                }

                // A found folder is recorded in the MRU list and raised as a browse of that
                // library.
                if (visited != null)
                {
                    UpdateMRU(str);
                    RaiseEvent(new BrowseEventArgs(this, (Library)visited, InitialNavArgs.SelectedTree));
                }
                else
                {
                    // An unknown path becomes a local-provider folder shown on the error page. If
                    // the error page is already showing, only its selected item is replaced and no
                    // new navigation is raised.
                    Folder folder = new Folder(SearchProviders.Instance.LocalSearchProvider,
                        SearchProviders.Instance.LocalSearchProvider.GetFolder(str));

                    if (InitialNavArgs.LandingPage == eLandingPage.eError)
                    {
                        InitialNavArgs.SelectedItem = folder;
                    }
                    else
                    {
                        RaiseEvent(new NavigateEventArgs(this, eLandingPage.eError, folder));
                    }
                }
            }
            else if (needWebSearch)
            {
                UpdateMRU(str);

                String uriString = str;
                if (!FileUtils.IsWebAddress(uriString))
                {
                    uriString = "http://" + str;
                }

                Uri uriNav = null;
                try { uriNav = new Uri(uriString); }
                catch (Exception) { }

                RaiseEvent(new BrowseWebEventArgs(this, uriNav));
            }
            else
            {
                // Everything else is a keyword search and is recorded in the MRU list.
                UpdateMRU(str);

                RaiseEvent(new SearchEventArgs(this, str));
            }

            // Reset the combobo right after the search has been committed
            ResetUI();
        }
        #endregion

        #region Help Methods
        /// <summary>
        /// Appends the clear-list entry as the last item each time the list opens. DropDownClosed
        /// removes that last item, so the two must always run in pairs.
        /// </summary>
        void DropDownOpened(object sender, EventArgs e)
        {
            SearchMRUList.Add(Properties.Resources.ClearMRUList);
        }

        /// <summary>
        /// The selected item is read before the appended entry is removed, because removing it can
        /// clear the selection. Choosing that entry empties the MRU list; any other close, with or
        /// without a choice, runs StartSearch on the current text.
        /// </summary>
        void DropDownClosed(object sender, EventArgs e)
        {
            ComboBox theCombo = (ComboBox)sender;
            String theItem = (String)theCombo.SelectedItem;

            SearchMRUList.RemoveAt(SearchMRUList.Count - 1);

            if (theItem == Properties.Resources.ClearMRUList)
            {
                SearchMRUList.Clear();
                ResetUI();
            }
            else
            {
                StartSearch();
            }
        }

        /// <summary>
        /// Stored entries are lower-cased, moved to the front, and kept without duplicates. For
        /// example, ["b","a"] with "A" becomes ["a","b"]; the search itself still uses the original
        /// case.
        /// </summary>
        void UpdateMRU(String item)
        {
            SearchMRUList.Remove(item.ToLower());
            SearchMRUList.Insert(0, item.ToLower());
        }

        #endregion
    }
}
