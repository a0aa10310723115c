/*
 * A TextBox for in-place renaming that stays hidden until IsRenaming turns true. It then shows
 * itself, takes focus and selects the name without its extension. Return or loss of keyboard focus
 * ends renaming unless validation reports an error, and that hides the box again.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Connect
{
	public class RenameTextBox : System.Windows.Controls.TextBox
	{
        /// <summary>
        /// Set after the first Text change has selected all text; later text changes leave the
        /// selection alone.
        /// </summary>
        private bool SelectedAll = false;

        public RenameTextBox()
		{
            SelectedAll = false;
            Visibility = Visibility.Hidden;
		}

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property.Name == "Text")
            {
                if (!SelectedAll)
                {
                    SelectAll();
                    SelectedAll = true;
                }
            }
        }

        public bool IsRenaming
        {
            get { return (bool)GetValue(IsRenamingProperty); }
            set { SetValue(IsRenamingProperty, value); }
        }

        public static readonly DependencyProperty IsRenamingProperty =
            DependencyProperty.Register(
            "IsRenaming",
            typeof(bool), typeof(RenameTextBox),
            new FrameworkPropertyMetadata(false, OnIsRenamingChanged)
            );

        private static void OnIsRenamingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            RenameTextBox textBox = (RenameTextBox)obj;
            if (textBox.IsRenaming == true)
            {
                textBox.Visibility = Visibility.Visible;
                textBox.Focus();
                // For "report.final.txt" the extension ".txt" has 4 characters, so the first 12
                // characters, "report.final", are selected; a name with no extension is selected
                // in full.
                string ext = System.IO.Path.GetExtension(textBox.Text);
                if (ext.Length > 0)
                {
                    textBox.SelectionStart = 0;
                    textBox.SelectionLength = textBox.Text.Length - ext.Length;
                }
                else
                {
                    textBox.SelectAll();
                }
            }
            else
            {
                textBox.Visibility = Visibility.Hidden;
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // While the text has a validation error the box stays open, so the user can correct
            // the name.
            RenameTextBox textBox = (RenameTextBox)e.Source;
            if (!Validation.GetHasError(textBox))
                IsRenaming = false;
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                RenameTextBox textBox = (RenameTextBox)e.Source;
                // Only Return ends renaming here; other keys pass without effect on IsRenaming.
                if (!Validation.GetHasError(textBox))
                    IsRenaming = false;
            }
        }
   }
}
