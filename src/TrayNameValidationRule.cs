/*
 * Validates a proposed tray name for WPF binding. A null value fails. With no active tray, or when
 * the name equals the active tray's current name, any string passes. Otherwise the name fails if
 * it has an invalid file-name character, if a tray already exists beside the active one under that
 * name, or if that check throws.
 */
using System;
using System.IO;
using System.Windows.Controls;

namespace Connect
{
    public class TrayNameValidationRule : ValidationRule
    {
        public override ValidationResult Validate(Object value, System.Globalization.CultureInfo cultureInfo)
        {
            // A value that is not a string makes this cast throw.
            string sTrayName = (string)value;
            if (sTrayName == null)
            {
                return new ValidationResult(false, "Tray name invalid or already in use.");
            }

            if (AppPrefsVM.GetInstance().ActiveTray != null)
            {
                // compare the name with the current name
                if (sTrayName != AppPrefsVM.GetInstance().ActiveTray.Name)
                {
                    // check for invalid characters
                    char[] invalidFileChars = Path.GetInvalidFileNameChars();
                    foreach (char invalidFileChar in invalidFileChars)
                    {
                        foreach(char sTrayNameChar in sTrayName)
                        {
                            if (invalidFileChar == sTrayNameChar)
                            {
                                return new ValidationResult(false, "Tray name invalid");
                            }
                        }
                    }

                    // check other trays name with the new name
                    try
                    {
                        // The candidate is a sibling of the active tray's folder: with active path
                        // C:\T\A and name B, the check is on C:\T\B.
                        string parentDir = Path.GetDirectoryName(AppPrefsVM.GetInstance().ActiveTray.Model.Path);
                        CrlInterop.Tray tray = new CrlInterop.Tray(Path.Combine(parentDir, sTrayName));
                        if (tray.Exists)
                        {
                            return new ValidationResult(false, "Tray name invalid or already in use.");
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from building or probing the path is reported as an
                        // invalid name instead of being passed on.
                        return new ValidationResult(false, "Tray name invalid");
                    }
                }
            }

            return new ValidationResult(true, null);
         }
    }
}
