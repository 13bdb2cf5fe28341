/*
 * Turns a folder tree into a BrowserPage tree for a handbook, and finds the WPF TreeViewItem that
 * shows a given item. ScanDirectories recurses depth-first and sorts entries by name at each
 * level. Each folder becomes a node with an empty Url, and each accepted file becomes a leaf whose
 * Url is its full path. CheckExtensions decides which files are accepted.
 * FindTreeViewSelectedItemContainer walks generated containers recursively to find a selection's
 * visual item.
 */
using System;
using System.IO;
using System.Linq;

namespace Bravora.UI.Common.Scripts.Handbook
{
    public static class Manager
    {
        public static BrowserPage HandBookDirectoryResourseScaning(String[] extension, String path)
        {
            return ScanDirectories(new DirectoryInfo(path), extension);
        }

        public static BrowserPage ScanDirectories(DirectoryInfo dir, String[] extension)
        {
            // A missing folder still yields a node titled with the folder's name, with no
            // children.
            var res = new BrowserPage(dir.Name, "");

            if (!dir.Exists)
                return res;

            var directories = from file in dir.GetFileSystemInfos().OrderBy(x => x.Name) select file;
            foreach (var d in directories)
            {
                // Only exact attribute sets are skipped: an entry marked only System, or exactly
                // Hidden|System|Archive. A Hidden|System entry without Archive still passes.
                if ((d.Attributes == (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Archive))
                || (d.Attributes == FileAttributes.System))
                    continue;
                // Folders whose names contain ".files" or ".videos" are not descended into; other
                // attributes beside Directory, such as ReadOnly or Archive, do not matter.
                if (d.Attributes.HasFlag(FileAttributes.Directory)
                    && ((d.Name.IndexOf(".files", StringComparison.Ordinal) == -1) && (d.Name.IndexOf(".videos", StringComparison.Ordinal) == -1)))
                {
                    var resFolder = ScanDirectories((DirectoryInfo)d, extension);
                    if (resFolder != null)
                        res.Add(resFolder);
                }
                else
                {
                    // Folders excluded above also reach this branch and are dropped because they
                    // are directories. The extension test is exact and includes the dot, so ".pdf"
                    // matches "a.pdf" but not "a.PDF".
                    if (!d.Attributes.HasFlag(FileAttributes.Directory) && CheckExtensions(extension, d.Extension))
                        res.Add(new BrowserPage(Path.GetFileNameWithoutExtension(d.Name), d.FullName));
                }
            }

            return res;
        }
        /// <summary>
        /// Checks the root's own containers first, then recurses into each child container that has
        /// been generated. Items without a generated container are skipped, and null comes back
        /// when nothing matches.
        /// </summary>
        public static System.Windows.Controls.TreeViewItem FindTreeViewSelectedItemContainer(System.Windows.Controls.ItemsControl root, object selection)
        {
            var container = root.ItemContainerGenerator.ContainerFromItem(selection) as System.Windows.Controls.TreeViewItem;
            if (container == null)
            {
                foreach (var item in root.Items)
                {
                    var childContainer = root.ItemContainerGenerator.ContainerFromItem(item) as System.Windows.Controls.TreeViewItem;
                    if (childContainer == null)
                        continue;
                    container = FindTreeViewSelectedItemContainer(childContainer, selection);
                    if (container != null)
                    {
                        break;
                    }
                }
            }

            return container;
        }
        private static bool CheckExtensions(String[] extensions, String currentExtension)
        {
            // An empty extension list accepts every file.
            if (extensions.Length == 0)
                return true;

            foreach (var currentStoredExtension in extensions)
            {
                if (currentStoredExtension == currentExtension)
                    return true;
            }

            return false;
        }
    }
}
