/*
 * Exercises four custom DataGrid column styles by binding them to a shown grid and checking both
 * the events they raise and the pixels they paint. Grid builds a DataTable and a matching table
 * style from the given column styles, and it keeps each hosting Form in a list that Dispose
 * releases when xUnit disposes the test instance. Draw captures the grid into a bitmap. Count,
 * together with the Is and Dark predicates, turns a rectangle of that bitmap into a pixel count,
 * so painting checks become exact areas such as 16 * 14 for a whole icon slice. Non-public members
 * are reached by reflection through the Hidden flags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Talnonex.Grid;
using Xunit;

namespace Talnonex.Tests
{
    public class GridColumnTests : IDisposable
    {
        /// <summary>
        /// Binding flags for reaching non-public instance members such as OnKeyDown, Commit and the
        /// protected Paint overload.
        /// </summary>
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Holds every Form that Grid creates, so each grid stays alive while it is painted and is
        /// released only in Dispose.
        /// </summary>
        readonly List<Form> forms = new List<Form>();

        public void Dispose()
        {
            // Disposing each form also disposes the grid it contains.
            forms.ForEach(f => f.Dispose());
        }

        // A shown grid bound to table "T" whose column Vi, one a column style, holds each value.
        DataGrid Grid(object[] values, params DataGridColumnStyle[] cols)
        {
            // The table name must equal the style's MappingName "T" for the grid to use these
            // column styles.
            DataTable t = new DataTable("T");
            DataGridTableStyle ts = new DataGridTableStyle();
            ts.MappingName = "T";
            foreach (DataGridColumnStyle c in cols)
            {
                // The name is taken before the column is added, so the columns are named V0, V1,
                // and so on; the third style gets "V2".
                c.MappingName = "V" + t.Columns.Count;
                // Every column uses the runtime type of values[0], so values must not be empty;
                // for { 50, 150, DBNull.Value } all columns are Int32 and the DBNull row is still
                // accepted.
                t.Columns.Add(c.MappingName, values[0].GetType());
                ts.GridColumnStyles.Add(c);
            }
            foreach (object v in values)
                t.Rows.Add(Enumerable.Repeat(v, cols.Length).ToArray());
            DataGrid g = new DataGrid();
            g.Size = new Size(300, 200);
            g.TableStyles.Add(ts);
            Form f = new Form();
            forms.Add(f);
            f.Controls.Add(g);
            f.Show();
            g.DataSource = t;
            return g;
        }

        static Bitmap Draw(DataGrid g)
        {
            Bitmap b = new Bitmap(g.Width, g.Height);
            // The grid is drawn at the bitmap's origin, so bitmap coordinates line up with
            // GetCellBounds rectangles.
            g.DrawToBitmap(b, new Rectangle(Point.Empty, g.Size));
            return b;
        }

        /// <summary>
        /// Counts the pixels in r that satisfy match; r must lie inside b, or GetPixel throws.
        /// </summary>
        static int Count(Bitmap b, Rectangle r, Func<Color, bool> match)
        {
            int n = 0;
            for (int x = r.Left; x < r.Right; x++)
                for (int y = r.Top; y < r.Bottom; y++)
                    if (match(b.GetPixel(x, y))) n++;
            return n;
        }

        static Func<Color, bool> Is(Color k)
        {
            // ARGB integers are compared because Color equality also compares the colour's name,
            // and a pixel read back from a bitmap never equals a named colour such as Color.Red.
            return c => c.ToArgb() == k.ToArgb();
        }

        static bool Dark(Color c)
        {
            // A pixel counts as dark when every channel is below 100, which detects black text
            // without depending on exact antialiasing shades.
            return Math.Max(c.R, Math.Max(c.G, c.B)) < 100;
        }

        static Bitmap Solid(Color c)
        {
            // A one-colour 16 by 16 image, so every pixel of the painted icon can be matched
            // exactly.
            Bitmap b = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(b))
                g.Clear(c);
            return b;
        }

        [Fact]
        public void ButtonTextBoxColumnEditsWithButtonAndRaisesTextBoxEvents()
        {
            DataGridButtonTextBoxColumn c = new DataGridButtonTextBoxColumn();
            DataGrid g = Grid(new object[] { "a", "b" }, c);
            string log = "";
            // Each handler appends to log, so the final string records both the order of events
            // and whether the sender was the column's TextBox.
            c.btnPressed += (s, e) => log += "click ";
            c.textKey += (s, e) => log += (s == c.TextBox) + " " + e.KeyCode + " ";
            c.textBoxKeyPress += (s, e) => log += e.KeyChar + " ";
            c.textBoxLeft += (s, e) => log += (s == c.TextBox) + " left";

            // Making row 1 current starts an edit, which should put the button inside the text box
            // and load the value "b".
            g.CurrentCell = new DataGridCell(1, 0);
            Assert.Same(c.TextBox, c.Button.Parent);
            Assert.Equal("b", c.TextBox.Text);
            Assert.Equal("...", c.Button.Text);
            Assert.Equal(DockStyle.Right, c.Button.Dock);

            c.Button.PerformClick();
            Type tb = c.TextBox.GetType();
            // Calling the protected On methods by reflection raises the text box's own events
            // without focus or real input; the column is expected to pass them on to its events.
            tb.GetMethod("OnKeyDown", Hidden).Invoke(c.TextBox, new object[] { new KeyEventArgs(Keys.F2) });
            tb.GetMethod("OnKeyPress", Hidden).Invoke(c.TextBox, new object[] { new KeyPressEventArgs('x') });
            tb.GetMethod("OnLostFocus", Hidden).Invoke(c.TextBox, new object[] { EventArgs.Empty });
            // Expected order: the click, KeyDown F2 sent by the TextBox, KeyPress 'x', then
            // LostFocus sent by the TextBox.
            Assert.Equal("click True F2 x True left", log);

            // After a read-only edit hides the button, the next edit shows it again.
            g.ReadOnly = true;
            g.CurrentCell = new DataGridCell(0, 0);
            Assert.False(c.Button.Visible);
            g.ReadOnly = false;
            g.CurrentCell = new DataGridCell(1, 0);
            Assert.True(c.Button.Visible);
        }

        [Fact]
        public void IconTextColumnPaintsIndentedIconsAndTextOrTheError()
        {
            Color[] colours = { Color.Red, Color.Lime, Color.Blue };
            ImageList icons = new ImageList();
            foreach (Color k in colours)
                icons.Images.Add(Solid(k));
            // Row 0: no indent, icons 0 and 1; row 1: indent 2, icons 2 and 0; row 2: no icon 5.
            int[][] rows = { new[] { 0, 0, 1 }, new[] { 2, 2, 0 }, new[] { 0, 5, 0 } };
            // The callback gives each row { indent level, first icon index, second icon index }.
            DataGridIconTextColumn c = new DataGridIconTextColumn(icons, r => rows[r]);
            c.Width = 150;
            DataGrid g = Grid(new object[] { "a", "b", "c" }, c);
            Bitmap b = Draw(g);
            for (int r = 0; r < 2; r++)
            {
                Rectangle cell = g.GetCellBounds(r, 0);
                // The indent is 6 pixels per level, so row 1 (indent 2) starts 12 pixels in; its
                // icons are sampled at cell.X + 14 and cell.X + 32, 2 pixels below the top.
                int x = cell.X + rows[r][0] * 6, y = cell.Y + 2;
                // A 16 by 14 slice, 224 pixels, must be entirely the icon's colour.
                Assert.Equal(16 * 14, Count(b, new Rectangle(x + 2, y, 16, 14), Is(colours[rows[r][1]])));
                Assert.Equal(16 * 14, Count(b, new Rectangle(x + 20, y, 16, 14), Is(colours[rows[r][2]])));
                // The 6-pixel gap after the second icon must hold no text, and text must start
                // within the following 10 pixels.
                Assert.Equal(0, Count(b, new Rectangle(x + 36, y, 6, 14), Dark));
                Assert.NotEqual(0, Count(b, new Rectangle(x + 42, y, 10, 14), Dark));
            }

            // Reads the message of the exception that Images[5] raises; row 2 is expected to paint
            // this message instead of its icons.
            string message = Assert.ThrowsAny<Exception>(() => icons.Images[5]).Message;
            Rectangle bad = g.GetCellBounds(2, 0);
            // Reference image: the message drawn in black at offset 2,2 on white, clipped to the
            // cell, and compared only through Dark so that antialiasing differences are ignored.
            Bitmap expected = new Bitmap(g.Width, g.Height);
            using (Graphics e = Graphics.FromImage(expected))
            {
                e.Clear(Color.White);
                e.Clip = new Region(bad);
                e.DrawString(message, g.Font, Brushes.Black, bad.X + 2, bad.Y + 2);
            }
            // The failing row must show none of the icon colours.
            Assert.Equal(0, Count(b, bad, k => colours.Any(i => Is(i)(k))));
            for (int x = bad.Left; x < bad.Right; x++)
                for (int y = bad.Top; y < bad.Bottom; y++)
                    Assert.Equal(Dark(expected.GetPixel(x, y)), Dark(b.GetPixel(x, y)));

            // Selecting a cell in this column should not show an editing text box.
            g.CurrentCell = new DataGridCell(1, 0);
            Assert.False(c.TextBox.Visible);
            CurrencyManager cm = (CurrencyManager)g.BindingContext[g.DataSource];
            // Commit is non-public; called with the grid's CurrencyManager for row 1, it is
            // expected to return true.
            Assert.Equal(true, typeof(DataGridIconTextColumn).GetMethod("Commit", Hidden).Invoke(c, new object[] { cm, 1 }));
        }

        [Fact]
        public void ProgressBarColumnPaintsClampedBarsWithHandlerBrushes()
        {
            // p stretches its bar to the cell, while q keeps a fixed 40 by 6 control size.
            DataGridProgressBarColumn p = new DataGridProgressBarColumn(), q = new DataGridProgressBarColumn();
            p.Padding = new DataGridColumnStylePadding(6, 8, 4, 8);
            q.StretchToFit = false;
            q.ControlSize = new Size(40, 6);
            q.Padding = new DataGridColumnStylePadding(10, 2, 4, 8);
            string[] seen = new string[3];
            Brush[] backs = new Brush[3], fores = new Brush[3];
            // Logs the column index and value for each row and supplies new brushes; only row 0
            // asks the column to dispose them.
            p.SetCellFormatProgress += (s, e) =>
            {
                seen[e.Row] = e.Column + " " + e.CurrentCellValue;
                e.BackBrush = backs[e.Row] = new SolidBrush(Color.Yellow);
                e.ForeBrush = fores[e.Row] = new SolidBrush(Color.Green);
                e.BackBrushDispose = e.ForeBrushDispose = e.Row == 0;
            };
            // A plain text column comes first, so p is column 1 and q is column 2; only p has the
            // handler.
            DataGrid g = Grid(new object[] { 50, 150, DBNull.Value }, new DataGridTextBoxColumn(), p, q);
            Bitmap b = Draw(g);
            Func<Color, bool> bar = Is(SystemColors.ActiveCaption);

            // The handler runs once for each row of column 1, and the DBNull value appears as an
            // empty string.
            Assert.Equal(new[] { "1 50", "1 150", "1 " }, seen);
            // Clone throwing ArgumentException shows that a brush was disposed, so row 0's brushes
            // were disposed after painting and row 1's were not.
            Assert.Throws<ArgumentException>(() => backs[0].Clone());
            Assert.Throws<ArgumentException>(() => fores[0].Clone());
            backs[1].Clone();
            fores[1].Clone();

            // Stretched: inner bar at X+8, Y+10, 57 wide (70 less padding 6+4 less 3), cut by the cell after Y+16.
            Rectangle c0 = g.GetCellBounds(0, 1), c1 = g.GetCellBounds(1, 1);
            // The handler's yellow back brush fills the cell background.
            Assert.True(Is(Color.Yellow)(b.GetPixel(c0.X + 1, c0.Y + 1)));
            // A value of 50 on the 57-pixel bar gives 57 * 50 / 100 = 28.5, truncated to 28; the
            // bar is 7 pixels high.
            Assert.Equal(28 * 7, Count(b, new Rectangle(c0.X + 8, c0.Y + 10, 28, 7), bar));
            // Counting over the whole cell shows that nothing else in it uses the bar colour.
            Assert.Equal(28 * 7, Count(b, c0, bar));
            // 150 is clamped to 100 percent, which fills the full 57 pixels and no more.
            Assert.Equal(57 * 7, Count(b, new Rectangle(c1.X + 8, c1.Y + 10, 57, 7), bar));
            Assert.Equal(57 * 7, Count(b, c1, bar));

            // ControlSize 40x6 at padding 10,2: inner bar at X+12, Y+4, 37x3.
            c0 = g.GetCellBounds(0, 2);
            c1 = g.GetCellBounds(1, 2);
            // The fixed bar is 37 pixels wide, so a value of 50 gives 18.5, truncated to 18, at a
            // height of 3.
            Assert.Equal(18 * 3, Count(b, new Rectangle(c0.X + 12, c0.Y + 4, 18, 3), bar));
            Assert.Equal(18 * 3, Count(b, c0, bar));
            Assert.Equal(37 * 3, Count(b, new Rectangle(c1.X + 12, c1.Y + 4, 37, 3), bar));
            Assert.Equal(37 * 3, Count(b, c1, bar));
            // An empty value paints an empty bar.
            Assert.Equal(0, Count(b, g.GetCellBounds(2, 1), bar));
        }

        [Fact]
        public void IconHeaderColumnPaintsIconAndTextInTheHeaderAndTheCell()
        {
            // The header text is "Head" and the icon is a red 16 by 16 square.
            DataGridTextBoxColumnWithIconHeader c = new DataGridTextBoxColumnWithIconHeader("Head", Solid(Color.Red));
            DataGrid g = Grid(new object[] { "x" }, c);
            // Mono's grid clips each cell's Paint to the cell, so the header part is only seen painting directly.
            Bitmap b = new Bitmap(200, 60);
            using (Graphics gr = Graphics.FromImage(b))
            {
                gr.Clear(Color.White);
                // Calls the protected seven-argument Paint overload for row 0 with bounds (40, 30,
                // 100, 20) on a 200 by 60 bitmap.
                typeof(DataGridColumnStyle).GetMethod("Paint", Hidden, null, new[] { typeof(Graphics), typeof(Rectangle),
                    typeof(CurrencyManager), typeof(int), typeof(Brush), typeof(Brush), typeof(bool) }, null)
                    .Invoke(c, new object[] { gr, new Rectangle(40, 30, 100, 20), g.BindingContext[g.DataSource], 0,
                        Brushes.White, Brushes.Black, false });
            }
            // The icon is expected at x 41, y 3, above the given bounds, so the header is painted
            // above the cell.
            Assert.Equal(16 * 16, Count(b, new Rectangle(41, 3, 16, 16), Is(Color.Red)));
            // Exactly one icon's worth of red appears in the top 30-pixel band.
            Assert.Equal(16 * 16, Count(b, new Rectangle(0, 0, 200, 30), Is(Color.Red)));
            // The header text sits to the right of the icon, while the cell value is painted
            // inside the bounds.
            Assert.NotEqual(0, Count(b, new Rectangle(57, 3, 83, 16), Dark));
            Assert.NotEqual(0, Count(b, new Rectangle(40, 30, 100, 20), Dark));
        }
    }
}
