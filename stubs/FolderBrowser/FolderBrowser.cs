// A stand-in replacing the outside FolderBrowser sample control (Microsoft.Samples.WinForms.Extras),
// for this project's build on Linux/Mono. It hands the work on to the Windows Forms
// FolderBrowserDialog, or to an OpenFileDialog when files may be chosen too.
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.Samples.WinForms.Extras
{
    /// <summary>
    /// Folder picker. With <see cref="BrowseForEverything"/> set, a file may be picked as well;
    /// callers then take the file's folder.
    /// </summary>
    public class FolderBrowser : Component
    {
        private bool p_BrowseForEverything;
        private string p_DirectoryPath = string.Empty;
        private string p_Description = string.Empty;

        /// <summary>
        /// When true the user may pick a file or a folder; when false only a folder.
        /// </summary>
        public bool BrowseForEverything
        {
            get
            {
                return p_BrowseForEverything;
            }
            set
            {
                p_BrowseForEverything = value;
            }
        }

        /// <summary>
        /// The chosen path (a folder, or a file when BrowseForEverything is set); also the start path.
        /// </summary>
        public string DirectoryPath
        {
            get
            {
                return p_DirectoryPath;
            }
            set
            {
                p_DirectoryPath = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Text shown above the folder tree.
        /// </summary>
        public string Description
        {
            get
            {
                return p_Description;
            }
            set
            {
                p_Description = value ?? string.Empty;
            }
        }

        public DialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            if (p_BrowseForEverything)
            {
                return showFileOrFolderDialog(owner);
            }

            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = p_Description;
                dialog.ShowNewFolderButton = true;
                if (Directory.Exists(p_DirectoryPath))
                {
                    dialog.SelectedPath = p_DirectoryPath;
                }
                DialogResult result = dialog.ShowDialog(owner);
                if (DialogResult.OK == result)
                {
                    p_DirectoryPath = dialog.SelectedPath;
                }
                return result;
            }
        }

        /// <summary>
        /// A file dialog that also accepts a folder: the user picks a file, or types or opens a
        /// folder and accepts it, in which case the folder itself is returned.
        /// </summary>
        private DialogResult showFileOrFolderDialog(IWin32Window owner)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = p_Description;
                dialog.Multiselect = false;
                dialog.CheckFileExists = false;
                dialog.CheckPathExists = true;
                dialog.ValidateNames = false;
                dialog.Filter = "All files|*.*";
                if (Directory.Exists(p_DirectoryPath))
                {
                    dialog.InitialDirectory = p_DirectoryPath;
                }
                else if (File.Exists(p_DirectoryPath))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(p_DirectoryPath);
                    dialog.FileName = Path.GetFileName(p_DirectoryPath);
                }
                DialogResult result = dialog.ShowDialog(owner);
                if (DialogResult.OK == result)
                {
                    string chosen = dialog.FileName;
                    // A name that is neither a file nor a folder means "this folder".
                    if (!File.Exists(chosen) && !Directory.Exists(chosen))
                    {
                        chosen = Path.GetDirectoryName(chosen);
                    }
                    p_DirectoryPath = chosen;
                }
                return result;
            }
        }
    }
}
