// Stand-in for the control library's flag-asset dialog: a plain window that asks for a reason and a
// note.
using System;
using System.Windows;
using System.Windows.Controls;

namespace CrlCtlWPF.Dialogs.DAM
{
    public class FlagAssetDialog : Window
    {
        private readonly ListBox m_reasons = new ListBox();
        private readonly TextBox m_notes = new TextBox { AcceptsReturn = true, Height = 60 };

        public FlagAssetDialog()
        {
            Title = "Flag";
            m_reasons.ItemsSource = Enum.GetNames(typeof(CrlInterop.FlagReason));
            DialogContent.Show(this, m_reasons, m_notes);
        }

        /// <summary>
        /// The chosen CrlInterop.FlagReason, or -1 when none was chosen.
        /// </summary>
        public int FlagTypeNum
        {
            get { return m_reasons.SelectedIndex; }
        }

        public string FlagNotesText
        {
            get { return m_notes.Text; }
        }
    }
}
