using System.Windows.Forms;
using System;
using System.Drawing;
using System.ComponentModel;

namespace Talnonex.TabControl
{
	/// <summary>
	/// Summary description for TabControlEx.
	/// </summary>
	[ToolboxBitmap(typeof(System.Windows.Forms.TabControl))]
	public class TabControlEx:System.Windows.Forms.TabControl
	{
		#region Messages
		private const int TCM_FIRST = 0x1300;
		private const uint TCM_INSERTITEMA = TCM_FIRST + 7;
		private const uint TCM_INSERTITEMW = TCM_FIRST + 62;
		private const uint TCM_DELETEITEM = TCM_FIRST + 8;
		private const uint TCM_DELETEALLITEMS = TCM_FIRST + 9;
		#endregion Messages
		/// <summary>
		/// Mirrors tab insertions and removals on the hidden tab control.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			// The native control handles the message first, so the hidden control mirrors a change
			// that has already happened.
			base.WndProc(ref m);

			switch((uint)m.Msg)
			{

				case TCM_DELETEITEM:
					// The hidden control is mirrored even before it is created, so the pages
					// inserted as this control's handle is made are copied too.
					tbcObject.TabPages.RemoveAt(m.WParam.ToInt32());
					break;

				case TCM_DELETEALLITEMS:
					tbcObject.TabPages.Clear();
					break;

				case TCM_INSERTITEMA:
				case TCM_INSERTITEMW:
					{
						TabPage myTabPage = new TabPage(); 
                        // Mirror pages carry no text. Tab texts are drawn over the bitmap in
                        // OnPaintBackground.
                        myTabPage.UseVisualStyleBackColor = false;
                        tbcObject.TabPages.Add(myTabPage);
					}
					break;
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			DoubleBuffered = true;
			// UserPaint makes this control paint itself from the hidden control's image.
			// ResizeRedraw repaints it on every resize.
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw,true);
			base.SizeMode = TabSizeMode.Fixed;
			// Both controls use fixed-size tabs so their tab rectangles line up.
			tbcObject.SizeMode = TabSizeMode.Fixed;
			tbcObject.CreateControl();
		}

		/// <summary>
		/// Tabs are always of fixed size.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never),Browsable(false)]
		public new TabSizeMode SizeMode
		{
			// No setter. The base SizeMode is hidden and always reports Fixed.
			get
			{return TabSizeMode.Fixed;}
		}

		/// <summary>
		/// Gets or sets the size of the tabs.
		/// </summary>
		public new Size ItemSize
		{
			get
			{return base.ItemSize;}
			set
			{
				base.ItemSize = value;
				// Kept equal on both controls so the drawn tabs match GetTabRect.
				tbcObject.ItemSize = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Keeps the hidden tab control's size and layout in step.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			tbcObject.ItemSize = base.ItemSize;

			if (Application.RenderWithVisualStyles)
			{
				// With visual styles the hidden control always draws top tabs, and the bitmap is
				// turned afterwards.
				tbcObject.Alignment = TabAlignment.Top;

				if(Alignment == TabAlignment.Top || Alignment == TabAlignment.Bottom)
				{
					tbcObject.Multiline = Multiline;
					tbcObject.Size = Size;
				}
				else
				{
					tbcObject.Multiline = true;
					// For side tabs the size is swapped so the turned bitmap fits. A 200x300
					// control uses a 300x200 hidden control.
					tbcObject.Size = new Size(Height, Width);
				}
			}
			else
			{
				tbcObject.Alignment = Alignment;
				tbcObject.Multiline = Multiline;
				tbcObject.Size = Size;
			}
		}

		/// <summary>
		/// Keeps the hidden tab control's location in step.
		/// </summary>
		protected override void OnLocationChanged(EventArgs e)
		{
			base.OnLocationChanged(e);
			tbcObject.Location = Location;
		}

		/// <summary>
		/// Keeps the hidden tab control's selection in step.
		/// </summary>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			tbcObject.SelectedIndex = this.SelectedIndex;
			this.Invalidate();
		}

		/// <summary>
		/// Paints the hidden tab control's image, turned to the alignment, and the tab texts.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			base.OnPaintBackground(pevent);

			// A fresh bitmap is made on every paint and disposed once drawn.
			Bitmap bm = new Bitmap(tbcObject.Width,tbcObject.Height);
			tbcObject.DrawToBitmap(bm,new Rectangle(Point.Empty,
				tbcObject.Size));

			if(Application.RenderWithVisualStyles)
			{
				if(Alignment == TabAlignment.Bottom)
					bm.RotateFlip(RotateFlipType.Rotate180FlipX);
				else if(Alignment == TabAlignment.Left)
					bm.RotateFlip(RotateFlipType.Rotate90FlipX);
				else if(Alignment == TabAlignment.Right)
					bm.RotateFlip(RotateFlipType.Rotate90FlipNone);
			}

			pevent.Graphics.DrawImage(bm,Point.Empty);
			bm.Dispose();

			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Center;
			SolidBrush myBrush = new SolidBrush(ForeColor);
			foreach(TabPage tp in this.TabPages)
			{
				// Texts are drawn centred in this control's tab rectangles, because the mirror
				// pages have none.
				Rectangle rTabRect = GetTabRect(TabPages.IndexOf(tp));
				RectangleF rTabRectf = new RectangleF(rTabRect.X,rTabRect.Y,rTabRect.Width,rTabRect.Height);
				pevent.Graphics.DrawString(tp.Text,Font,myBrush,rTabRectf,sf);
			}
			myBrush.Dispose();
			sf.Dispose();
		}

		#region Fields
		/// <summary>
		/// It is not added to Controls here. It serves only as the image source for DrawToBitmap.
		/// </summary>
		private System.Windows.Forms.TabControl tbcObject = new System.Windows.Forms.TabControl();
		#endregion Fields
	}
}
