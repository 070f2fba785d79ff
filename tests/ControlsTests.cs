/*
 * Exercises several library controls and helpers in one window-backed process. The TabControlEx
 * test drives it with raw tab messages and reads its private mirror control through reflection to
 * check that pages, layout, selection and painting are copied. Other tests check
 * CheckBoxToolStripItem's event counting, MarhallingUtils.MarshalArray's reading of pointer
 * arrays, and the layout WizardPageIntro gets from its resources.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Talnonex.TabControl;
using Talnonex.ToolStrip;
using Talnonex.Utils;
using Talnonex.Wizard;
using Xunit;

namespace Talnonex.Tests
{
    public class ControlsTests
    {
        // Plays the native tab control: Mono's TabControl sends no TCM_* messages of its own.
        class Tabs : TabControlEx
        {
            public void Send(int msg, int wparam)
            {
                // Reading Handle creates the control's window if needed, and the message then goes
                // straight to the protected WndProc.
                Message m = Message.Create(Handle, msg, (IntPtr)wparam, IntPtr.Zero);
                WndProc(ref m);
            }
            public void PaintOn(Graphics g) { OnPaintBackground(new PaintEventArgs(g, ClientRectangle)); }
        }

        class Intro : WizardPageIntro
        {
            public Label Title { get { return m_titleLabel; } }
            public PictureBox Picture { get { return m_watermarkPicture; } }
        }

        [Fact]
        public void TabControlExMirrorsPagesLayoutAndSelectionAndPaints()
        {
            using (Form form = new Form())
            {
                Tabs tabs = new Tabs();
                form.Controls.Add(tabs);
                // tbcObject is the hidden control that TabControlEx keeps in step with itself,
                // read here through reflection.
                System.Windows.Forms.TabControl mirror = (System.Windows.Forms.TabControl)typeof(TabControlEx)
                    .GetField("tbcObject", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tabs);
                // The constants are used only under the names given here, each as the message that
                // inserts or deletes pages.
                const int insertA = 0x1307, delete = 0x1308, deleteAll = 0x1309, insertW = 0x133E;
                // Pages inserted as the handle is made, before the hidden control is created.
                tabs.Send(insertA, 0);
                tabs.Send(insertW, 0);
                Assert.False(mirror.Created);
                form.Show();
                // Showing the form creates the hidden control, while the two inserts sent before
                // it still have to appear in it.
                Assert.True(mirror.Created);
                tabs.Send(insertW, 0);
                TabPage second = mirror.TabPages[1];
                // Three inserts were sent in all, so deleting index 1 must leave two pages and
                // drop exactly the one captured just before.
                tabs.Send(delete, 1);
                Assert.Equal(2, mirror.TabPages.Count);
                Assert.DoesNotContain(second, mirror.TabPages.Cast<TabPage>());
                tabs.Send(deleteAll, 0);
                Assert.Empty(mirror.TabPages);

                tabs.Size = new Size(200, 150);
                tabs.Location = new Point(5, 7);
                tabs.ItemSize = new Size(60, 20);
                Assert.Equal(new Size(60, 20), mirror.ItemSize);
                Assert.Equal(new Size(200, 150), mirror.Size);
                Assert.Equal(new Point(5, 7), mirror.Location);
                // ItemSize alone was set, yet both controls must report fixed-width tabs.
                Assert.Equal(TabSizeMode.Fixed, ((System.Windows.Forms.TabControl)tabs).SizeMode);
                Assert.Equal(TabSizeMode.Fixed, mirror.SizeMode);

                tabs.TabPages.Add("WWW");
                tabs.TabPages.Add("b");
                // Mono adds the pages without sending inserts, so the test sends one insert per
                // new page to give the mirror two pages to select from.
                tabs.Send(insertW, 0);
                tabs.Send(insertW, 1);
                tabs.SelectedIndex = 1;
                Assert.Equal(1, mirror.SelectedIndex);

                tabs.ForeColor = Color.Red;
                using (Bitmap bm = new Bitmap(200, 150))
                {
                    // Painting goes only through OnPaintBackground, so anything drawn must come
                    // from TabControlEx's own background painting.
                    using (Graphics g = Graphics.FromImage(bm))
                        tabs.PaintOn(g);
                    // White: the hidden control's tab outlines; red: the page texts.
                    bool red = false, white = false;
                    // Scans the top 30 pixel rows, which span the 20-pixel-high tab strip with
                    // margin.
                    for (int x = 0; x < 200; x++)
                        for (int y = 0; y < 30; y++)
                        {
                            int c = bm.GetPixel(x, y).ToArgb();
                            red |= c == Color.Red.ToArgb();
                            white |= c == Color.White.ToArgb();
                        }
                    Assert.True(red && white);
                }
            }
        }

        [Fact]
        public void CheckBoxToolStripItemRaisesCheckedChangedOncePerChange()
        {
            using (Form form = new Form())
            {
                System.Windows.Forms.ToolStrip strip = new System.Windows.Forms.ToolStrip();
                CheckBoxToolStripItem item = new CheckBoxToolStripItem();
                strip.Items.Add(item);
                form.Controls.Add(strip);
                form.Show();
                // The hosted control's first child is the real CheckBox, which the event's sender
                // must be.
                CheckBox box = (CheckBox)item.Control.Controls[0];
                int fired = 0;
                item.CheckedChanged += (s, e) => { Assert.Same(box, s); fired++; };
                item.Text = "On";
                Assert.Equal("On", box.Text);
                item.Checked = true;
                // Setting the same value twice must raise the event once only.
                item.Checked = true;
                Assert.True(box.Checked);
                Assert.Equal(1, fired);
                // Changing the box directly has to flow back into item.Checked and raise the event
                // a second time.
                box.Checked = false;
                Assert.False(item.Checked);
                Assert.Equal(2, fired);
            }
        }

        [Fact]
        public void MarshalArrayReadsPointersInOrder()
        {
            // The middle value fills more than 32 bits on a 64-bit process, and -2 checks that
            // sign bits survive the read.
            IntPtr[] values = { new IntPtr(1), new IntPtr(IntPtr.Size == 8 ? 0x123456789AB : 0x12345678), new IntPtr(-2) };
            IntPtr mem = Marshal.AllocHGlobal(values.Length * IntPtr.Size);
            try
            {
                for (int i = 0; i < values.Length; i++)
                    Marshal.WriteIntPtr(mem, i * IntPtr.Size, values[i]);
                Assert.Equal(new object[] { values[0], values[1], values[2] }, MarhallingUtils.MarshalArray(mem, 3));
                // A count of 0 with a null pointer must give an empty result, not an error.
                Assert.Empty(MarhallingUtils.MarshalArray(IntPtr.Zero, 0));
            }
            finally
            {
                Marshal.FreeHGlobal(mem);
            }
        }

        [Fact]
        public void WizardPageIntroLaysOutTitleAndWatermarkFromResources()
        {
            // Intro exists only to expose the protected label and picture box to the test.
            Intro page = new Intro();
            Assert.Equal(Color.White, page.BackColor);
            Assert.Equal("Welcome to the wizard", page.Title.Text);
            // These bounds are the positions the page takes from its resources, checked to the
            // pixel.
            Assert.Equal(new Rectangle(170, 13, 292, 48), page.Title.Bounds);
            Assert.Equal(new Rectangle(0, 0, 164, 314), page.Picture.Bounds);
            Assert.Same(page, page.Title.Parent);
            Assert.Same(page, page.Picture.Parent);
        }
    }
}
