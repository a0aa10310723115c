/*
 * Shows a prompt when a transfer meets an item that already exists at its destination, and writes
 * the user's choice back into the NameConflictData it was given. The constructor keeps that
 * object. On Loaded, FillDialog copies its summary into the dependency properties and picks the
 * warning and button captions from its folder and file flags. Every button click goes through
 * Resolve, which sets the resolution, the repeat-for-all flag and the dialog result together.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Connect.Properties;
using Transfers;

namespace Connect
{
  /// <summary>
  /// Interaction logic for TransferNameConflictDialog.xaml
  /// </summary>
  public partial class TransferNameConflictDialog : BaseWindow
  {
    public TransferNameConflictDialog(NameConflictData conflictData)
    {
      m_conflictData = conflictData;
      InitializeComponent();
    }

    public string ButtonRenameText
    {
      get { return (string)GetValue(ButtonRenameTextProperty); }
      set { SetValue(ButtonRenameTextProperty, value); }
    }

    public string ButtonReplaceText
    {
      get { return (string)GetValue(ButtonReplaceTextProperty); }
      set { SetValue(ButtonReplaceTextProperty, value); }
    }

    public string Warning
    {
      get { return (string)GetValue(WarningProperty); }
      set { SetValue(WarningProperty, value); }
    }

    public string Summary
    {
      get { return (string)GetValue(SummaryProperty); }
      set { SetValue(SummaryProperty, value); }
    }

    /// <summary>
    /// Each of these registers with an empty-string default, so the captions stay blank until
    /// FillDialog runs on Loaded.
    /// </summary>
    public static readonly DependencyProperty ButtonReplaceTextProperty = DependencyProperty.Register("ButtonReplaceText", typeof(string), typeof(TransferNameConflictDialog), new FrameworkPropertyMetadata(""));
    public static readonly DependencyProperty ButtonRenameTextProperty = DependencyProperty.Register("ButtonRenameText", typeof(string), typeof(TransferNameConflictDialog), new FrameworkPropertyMetadata(""));
    public static readonly DependencyProperty SummaryProperty = DependencyProperty.Register("Summary", typeof(string), typeof(TransferNameConflictDialog), new FrameworkPropertyMetadata(""));
    public static readonly DependencyProperty WarningProperty = DependencyProperty.Register("Warning", typeof(string), typeof(TransferNameConflictDialog), new FrameworkPropertyMetadata(""));

    NameConflictData m_conflictData = null;

    void Window_Loaded(object sender, RoutedEventArgs e)
    {
      FillDialog();
    }

    void Replace_Click(object sender, RoutedEventArgs e)
    {
      Resolve(NameConflictResolution.Replace);
    }

    void Rename_Click(object sender, RoutedEventArgs e)
    {
      Resolve(NameConflictResolution.Rename);
    }
    
    void Skip_Click(object sender, RoutedEventArgs e)
    {
      Resolve(NameConflictResolution.Skip);
    }

    void Cancel_Click(object sender, RoutedEventArgs e)
    {
      Resolve(null);
    }

    /// <summary>
    /// A null resolution means cancel: Resolution is cleared and DialogResult becomes false, while
    /// any real choice makes it true. The repeat-for-all flag is stored even on cancel, and an
    /// unchecked or indeterminate (null) checkbox reads as false.
    /// </summary>
    void Resolve(NameConflictResolution? resolution)
    {
      m_conflictData.Resolution = resolution;
      m_conflictData.RepeatForAll = chkRepeatForAll.IsChecked.GetValueOrDefault(false);
      DialogResult = resolution != null;
    }

    void FillDialog()
    {
      Summary = m_conflictData.Summary;
      
      if (m_conflictData.DestinationIsFolder)
        Warning = String.Format(Properties.Resources.TransferConflictContainsFolder, m_conflictData.DestinationTitle);
      else
        Warning = String.Format(Properties.Resources.TransferConflictContainsFile, m_conflictData.DestinationTitle);
        
      // The caption depends on both kinds: a destination file gives "replace file", a folder onto
      // a folder gives "merge folders", and a file onto a folder gives "replace folder".
      if (!m_conflictData.DestinationIsFolder)
        ButtonReplaceText = Properties.Resources.TransferConflictReplaceFile;
      else if (m_conflictData.SourceIsFolder)
        ButtonReplaceText = Properties.Resources.TransferConflictMergeFolders;
      else
        ButtonReplaceText = Properties.Resources.TransferConflictReplaceFolder;
        
      // Both the source title and UniqueTitle are passed as format arguments, so the rename
      // caption can show the old name and the new one.
      if (m_conflictData.SourceIsFolder)
        ButtonRenameText = String.Format(Properties.Resources.TransferConflictRenameFolder, m_conflictData.SourceTitle, m_conflictData.UniqueTitle);
      else
        ButtonRenameText = String.Format(Properties.Resources.TransferConflictRenameFile, m_conflictData.SourceTitle, m_conflictData.UniqueTitle);
    }
  }
}
