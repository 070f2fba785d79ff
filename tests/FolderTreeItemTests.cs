/*
 * Builds a small desktop tree in a temp folder, points TALNONEX_DESKTOP at it and checks what
 * FolderTreeItem reports. The checks cover the root's name and path, the folders listed at each
 * level with their folder and subfolder flags, the error box shown for a vanished folder, children
 * that keep working after their root is collected, and the exception raised for a non-folder.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Talnonex.Tree;
using Xunit;

namespace Talnonex.Tests
{
    public class FolderTreeItemTests
    {
        /// <summary>
        /// Sorting the entries makes the check independent of the order the shell enumerates items.
        /// </summary>
        static string List(ArrayList items)
        {
            return string.Join("|", items.Cast<FolderTreeItem>()
                .Select(i => i.DisplayName + " " + i.Path + " " + i.IsFolder + " " + i.HasSubFolder).OrderBy(s => s));
        }

        // A new root's own folders; nothing keeps the root itself alive.
        [MethodImpl(MethodImplOptions.NoInlining)]
        static ArrayList FoldersOfANewRoot()
        {
            return new FolderTreeItem().GetSubFolders();
        }

        [Fact]
        public void TreeListsTheDesktopFolders()
        {
            string desk = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(desk, "a", "a1"));
            Directory.CreateDirectory(Path.Combine(desk, "b"));
            File.WriteAllText(Path.Combine(desk, "f.txt"), "");
            File.WriteAllText(Path.Combine(desk, "a", "g.txt"), "");
            Environment.SetEnvironmentVariable("TALNONEX_DESKTOP", desk);
            try
            {
                new FolderTreeItem(); // a second tree: the root is made again
                FolderTreeItem root = new FolderTreeItem();
                Assert.Equal(Path.GetFileName(desk) + " " + desk + " " + Dns.GetHostName(),
                    root.DisplayName + " " + root.Path + " " + root.MyCompDisplayName);

                ArrayList top = root.GetSubFolders();
                // Files such as f.txt are left out. "a" reports a subfolder because it holds a1,
                // and "b" reports none.
                Assert.Equal("a " + desk + "/a True True|b " + desk + "/b True False", List(top));
                FolderTreeItem a = top.Cast<FolderTreeItem>().First(i => i.DisplayName == "a");
                Assert.Equal("a1 " + desk + "/a/a1 True False", List(a.GetSubFolders()));

                // A folder removed after it was listed: the shell's error is shown, and nothing is listed.
                FolderTreeItem b = top.Cast<FolderTreeItem>().First(i => i.DisplayName == "b");
                Directory.Delete(b.Path);
                string shown = null;
                // A forms timer on this thread closes whatever box pops up and records its
                // caption.
                Timer closer = new Timer { Interval = 50 };
                closer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired).ToList())
                    {
                        shown = f.Text;
                        f.Close();
                    }
                };
                closer.Start();
                Assert.Empty(b.GetSubFolders());
                Assert.Equal("Error", shown);

                // The root collected while its children are in use: they still list theirs.
                shown = null;
                a = FoldersOfANewRoot().Cast<FolderTreeItem>().First(i => i.DisplayName == "a");
                // Forces the new root to be collected and finalized before its child is used.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Assert.Equal("a1 " + desk + "/a/a1 True False", List(a.GetSubFolders()));
                closer.Dispose();
                // No box may appear, since the child lists its folders without its root.
                Assert.Null(shown);

                a.IsFolder = false;
                // With IsFolder cleared, listing throws instead of returning an empty list.
                Assert.Throws<Exception>(() => a.GetSubFolders());
                // Keeps the first root alive until here, so only the root from FoldersOfANewRoot
                // is collected.
                GC.KeepAlive(root);
            }
            finally
            {
                Directory.Delete(desk, true);
            }
        }
    }
}
