// Stand-in for the interop library's Tray: a tray kept as a folder on disk.
using System;
using System.IO;

namespace CrlInterop
{
    public class Tray
    {
        public Tray(string path)
        {
            Path = path;
        }

        /// <summary>
        /// The tray's folder.
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// The folder's name.
        /// </summary>
        public string Name
        {
            get { return System.IO.Path.GetFileName(Path); }
        }

        public bool Exists
        {
            get { return Directory.Exists(Path); }
        }

        /// <summary>
        /// True when no file can be written into the folder (a missing folder is read only).
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                try
                {
                    string probe = System.IO.Path.Combine(Path, System.IO.Path.GetRandomFileName() + ".tmp");
                    File.WriteAllBytes(probe, new byte[0]);
                    File.Delete(probe);
                    return false;
                }
                catch (Exception)
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Renames the folder in place; throws when the new name is taken.
        /// </summary>
        public void Rename(string newName)
        {
            string newPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path), newName);
            Directory.Move(Path, newPath);
            Path = newPath;
        }
    }
}
