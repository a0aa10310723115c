/*
 * A category selector that reads an inherited list of category labels and works in one of two
 * modes. In two-level mode, top-level labels are groups whose children are selectable; in flat
 * mode, the top-level labels are themselves selectable. SetGroups chooses the mode and the first
 * group. SelectCategory fills ChildCategoryList and picks the label matching SelectedCategory, or
 * else the first focusable label. SelectedCategory and CurrentSelection are kept in step through
 * change callbacks in both directions. The constructor merges a shared resource dictionary, and
 * Dispose removes it when the control unloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cyrofen.Utilities;

namespace Connect
{
    /// <summary>
    /// Interaction logic for CategoriesBar.xaml
    /// </summary>
    public partial class CategoriesBar : System.Windows.Controls.UserControl, IDisposable
    {
        /// <summary>
        /// The shared dictionary is merged before InitializeComponent so resource lookups in the
        /// markup can resolve. SetGroups must run before SelectCategory because SelectCategory
        /// reads the CurrentGroup that SetGroups sets.
        /// </summary>
        public CategoriesBar()
        {
            Resources.MergedDictionaries.Add(SharedResourceDictionary.SharedDictionary);
            InitializeComponent();
            SetGroups();
            SelectCategory();
        }

        /// <summary>
        /// The finalizer only writes a log line and releases nothing.
        /// </summary>
        ~CategoriesBar()
        {
            Logger.Log("~CategoriesBar");
        }

        /// <summary>
        /// Unloaded calls Dispose, which takes the shared dictionary out of this control's
        /// resources.
        /// </summary>
        private void OnUnLoaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }

        #region IDisposable Members

        public void Dispose()
        {
            Resources.MergedDictionaries.Remove(SharedResourceDictionary.SharedDictionary);
            Logger.Log("CategoriesBar Dispose");
        }
        #endregion

        #region SetUI
        /// <summary>
        /// Two-level mode is chosen when at least one top-level label has a focusable child. For
        /// example, with [A(child B not focusable), C(child D focusable)] the bar uses group mode
        /// and CurrentGroup becomes A, the first group, not C. A null list leaves every property
        /// unchanged.
        /// </summary>
        public void SetGroups()
        {
            List<CategoryLabel> list = GetCategoryList(this);
            if (list != null)
            {
                Boolean hasChildren = false;
                foreach (CategoryLabel label in list)
                {
                    if (label.Categories != null)
                    {
                        foreach (CategoryLabel child in label.Categories)
                        {
                            if (child.IsFocusable)
                            {
                                hasChildren = true;
                                break;
                            }
                        }
                    }
                }
                GroupList = hasChildren ? list : null;
                // Assigning a non-null group already runs SelectCategory through
                // OnCurrentGroupChanged.
                CurrentGroup = (hasChildren) ? GroupList[0] : null;

                // Flat mode swaps in the large item style only when that resource is found;
                // otherwise the existing container style stays.
                if (!hasChildren)
                {
                    Style style = TryFindResource("LargeCategoriesListBoxItemStyle") as Style;
                    if (style != null)
                    {
                        this.categoryList.ItemContainerStyle = style;
                    }
                }
            }
        }

        /// <summary>
        /// Lists the current group's children, or the whole top-level list in flat mode, then
        /// chooses the label to select. The label matched by SelectedCategory wins and ends the
        /// scan. Otherwise the first focusable label is kept.
        /// </summary>
        public void SelectCategory()
        {
            ChildCategoryList = (CurrentGroup != null && CurrentGroup.Categories != null) ?
                CurrentGroup.Categories : GetCategoryList(this);

            CategoryLabel selectMe = null;
            if (ChildCategoryList != null)
            {
                foreach(CategoryLabel label in ChildCategoryList)
                {
                    //pick the first selectable label as default
                    if (selectMe == null && label.IsFocusable)
                    {
                        selectMe = label;
                    } 
                    
                    //find the one that matches the given category
                    if (label.IsFocusable && String.IsNullOrEmpty(SelectedCategory) == false &&
                        label.AssetTypes.Contains(SelectedCategory))
                    {
                        selectMe = label;
                        break;
                    }
                }

                // Assigning a label writes its AssetTypes back into SelectedCategory through
                // OnCurrentSelectionChanged. When no label is focusable, the selection becomes
                // null and SelectedCategory is left as it was.
                CurrentSelection = selectMe;

                //hide the panel if there is no other option
                if (CurrentGroup == null)
                {
                    // Only flat mode can hide the bar. For example, with one visible label the
                    // count is 1, so the bar collapses; with two or more it stays visible.
                    Int32 count = ChildCategoryList.Where(it => it.IsVisible).Count();
                    Visibility = (count < 2) ? Visibility.Collapsed : Visibility.Visible;
                }
            }
        }

        #endregion

        #region Attached Properties

        /// <summary>
        /// The value inherits down the element tree. Its default is the Categories list from the
        /// CategoriesPrefs instance, read once when this class initializes. Each change re-runs
        /// SetGroups and SelectCategory for the bar that receives it.
        /// </summary>
        public static readonly DependencyProperty CategoryListProperty =
            DependencyProperty.RegisterAttached("CategoryList", typeof(List<CategoryLabel>), typeof(CategoriesBar),
            new FrameworkPropertyMetadata(CategoriesPrefs.GetInstance().Categories,
                FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnCategoriesChanged)));
        public static void SetCategoryList(DependencyObject obj, List<CategoryLabel> value) { obj.SetValue(CategoryListProperty, value); }
        public static List<CategoryLabel> GetCategoryList(DependencyObject obj) { return (List<CategoryLabel>)obj.GetValue(CategoryListProperty); }

        #endregion

        #region DependencyProperties

        /// <summary>
        /// Alignment only stores a value here and has no change callback.
        /// </summary>
        public static readonly DependencyProperty AlignmentProperty =
            DependencyProperty.Register("Alignment", typeof(HorizontalAlignment), typeof(CategoriesBar),
            new FrameworkPropertyMetadata(HorizontalAlignment.Left));
        public HorizontalAlignment Alignment
        {
            get { return (HorizontalAlignment)GetValue(AlignmentProperty); }
            set { SetValue(AlignmentProperty, value); }
        }

        /// <summary>
        /// The default is an empty string, which OnSelectedCategoryChanged ignores, so nothing is
        /// looked up until real text arrives.
        /// </summary>
        public static readonly DependencyProperty SelectedCategoryProperty =
           DependencyProperty.Register("SelectedCategory", typeof(String), typeof(CategoriesBar),
           new FrameworkPropertyMetadata(String.Empty, new PropertyChangedCallback(OnSelectedCategoryChanged)));
        public String SelectedCategory
        {
            get { return (String)GetValue(SelectedCategoryProperty); }
            set { SetValue(SelectedCategoryProperty, value); }
        }

        /// <summary>
        /// Setting a non-null label copies its AssetTypes into SelectedCategory.
        /// </summary>
        public static readonly DependencyProperty CurrentSelectionProperty =
           DependencyProperty.Register("CurrentSelection", typeof(CategoryLabel), typeof(CategoriesBar),
           new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnCurrentSelectionChanged)));
        public CategoryLabel CurrentSelection
        {
            get { return (CategoryLabel)GetValue(CurrentSelectionProperty); }
            set { SetValue(CurrentSelectionProperty, value); }
        }

        //read only properties
        private static readonly DependencyProperty GroupListProperty =
          DependencyProperty.Register("GroupList", typeof(List<CategoryLabel>), typeof(CategoriesBar),
          new FrameworkPropertyMetadata(null));
        /// <summary>
        /// In group mode this holds the full top-level list; in flat mode it is null.
        /// OnSelectedCategoryChanged relies on this null check to choose how it searches.
        /// </summary>
        public List<CategoryLabel> GroupList
        {
            get { return (List<CategoryLabel>)GetValue(GroupListProperty); }
            set { SetValue(GroupListProperty, value); }
        }

        private static readonly DependencyProperty CurrentGroupProperty =
          DependencyProperty.Register("CurrentGroup", typeof(CategoryLabel), typeof(CategoriesBar),
          new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnCurrentGroupChanged)));
        /// <summary>
        /// This is either the first group from SetGroups or the group found by
        /// OnSelectedCategoryChanged.
        /// </summary>
        public CategoryLabel CurrentGroup
        {
            get { return (CategoryLabel)GetValue(CurrentGroupProperty); }
            set { SetValue(CurrentGroupProperty, value); }
        }

        private static readonly DependencyProperty ChildCategoryListProperty =
          DependencyProperty.Register("ChildCategoryList", typeof(List<CategoryLabel>), typeof(CategoriesBar),
          new FrameworkPropertyMetadata(null));
        /// <summary>
        /// Holds the labels currently offered for selection, as filled by SelectCategory.
        /// </summary>
        public List<CategoryLabel> ChildCategoryList
        {
            get { return (List<CategoryLabel>)GetValue(ChildCategoryListProperty); }
            set { SetValue(ChildCategoryListProperty, value); }
        }

        #endregion

        #region Events Handling

        /// <summary>
        /// A null group is ignored, so clearing the group in flat mode does not re-run selection.
        /// </summary>
        private static void OnCurrentGroupChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            CategoriesBar categoriesBar = source as CategoriesBar;
            if (categoriesBar != null && categoriesBar.CurrentGroup != null)
            {
                categoriesBar.SelectCategory();
            }
        }

        /// <summary>
        /// A null selection leaves SelectedCategory unchanged.
        /// </summary>
        private static void OnCurrentSelectionChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            CategoriesBar categoryPanel = source as CategoriesBar;
            if (categoryPanel != null && categoryPanel.CurrentSelection != null)
            {
                categoryPanel.SelectedCategory = categoryPanel.CurrentSelection.AssetTypes;
            }
        }

        /// <summary>
        /// Returns the first label whose AssetTypes contains the given text as a substring,
        /// ignoring case, or null for a null list or no match. For example, "JPG" is found in
        /// AssetTypes "jpg;png" here, while SelectCategory's test is case-sensitive.
        /// </summary>
        private static CategoryLabel FindCategoryByType(List<CategoryLabel> list, String categoryTypeList)
        {
            if (list != null)
            {
                foreach (CategoryLabel child in list)
                {
                    //this category can contain the given type
                    if (child.AssetTypes.IndexOf(categoryTypeList, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        return child;
                    }
                }
            }

            return null;
        }

        private static void OnSelectedCategoryChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            CategoriesBar categoriesBar = obj as CategoriesBar;
            String categoryTypeStr = (String)e.NewValue;

            if (categoriesBar == null || String.IsNullOrEmpty(categoryTypeStr)) return;
            if (categoriesBar.CurrentSelection != null && 
                categoriesBar.CurrentSelection.AssetTypes == categoryTypeStr) return;

            // In flat mode, a text that matches nothing sets the selection to null.
            if (categoriesBar.GroupList == null)
            {
                categoriesBar.CurrentSelection = FindCategoryByType(GetCategoryList(categoriesBar), categoryTypeStr);
            }
            else
            {
                // In group mode, the first group with a matching child wins. The selection is set
                // first; setting the group then runs SelectCategory, which finds the same label
                // through the SelectedCategory value that is already stored. If no group matches,
                // nothing changes.
                foreach (CategoryLabel it in GetCategoryList(categoriesBar))
                {
                    CategoryLabel child = FindCategoryByType(it.Categories, categoryTypeStr);
                    if (child != null)
                    {
                        categoriesBar.CurrentSelection = child;
                        categoriesBar.CurrentGroup = it;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Only a CategoriesBar reacts to the inherited list. Other elements that receive the value
        /// are skipped.
        /// </summary>
        private static void OnCategoriesChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            CategoriesBar bar = obj as CategoriesBar;
            if (bar != null)
            {
                bar.SetGroups();
                bar.SelectCategory();
            }
        }
        #endregion

    }
}
