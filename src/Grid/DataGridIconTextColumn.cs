using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace Talnonex.Grid
{
	/// <summary>
	/// Summary description for DataGridIconTextColumn.
	/// </summary>
	public class DataGridIconTextColumn : DataGridTextBoxColumn
	{

		private ImageList m_Icons; 
		//the list of Icons
		private int m_Offset;
		/// <summary>
		/// Returns at least three values per row: [0] indent level, [1] first icon index, [2]
		/// second icon index.
		/// </summary>
		private GetIconIndexForRow m_getIconIndex;

		/// <summary>
		/// constructor
		/// </summary>
		public DataGridIconTextColumn(ImageList Icons, GetIconIndexForRow getIconIndex)
		{
			m_Icons = Icons;
			m_getIconIndex = getIconIndex;
			// Pixels per indent level.
			m_Offset = 6;
		}

		/// <summary>
		/// override: paints the icons and the text in each cell
		/// </summary>
		protected override void Paint(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, 
			System.Windows.Forms.CurrencyManager source, int rowNum, 
			System.Drawing.Brush backBrush, System.Drawing.Brush foreBrush, 
			bool alignToRight)
		{
			try
			{
				//Fill the cell background
				g.FillRectangle(backBrush, bounds);
			
				//Get next icon index
				int[] indices = m_getIconIndex(rowNum);
				// Example: an indent level of 2 shifts the icons and text right by 12 pixels.
				int indent = indices[0]*m_Offset;
				
				//Getting the first icon rect
				Image myIcon = m_Icons.Images[indices[1]];
			
				//Windows will pad the left of each column's content 
				//so we need to add a couple pixels or the icon that 
				//will be drawn won't be visible
				Rectangle iconRect = new Rectangle(bounds.X + 2 + indent, bounds.Y + 2, myIcon.Size.Width, myIcon.Size.Height);

				//draw 
				//Checks
				if(myIcon == null)
					throw new Exception("!!! Empty first icon !!!");
				// make sure we have a valid image (as opposed to Bitmaps, icons and metafiles, width and height
				// must always be greater than zero) 
				if(myIcon.PhysicalDimension.Height == 0 || myIcon.PhysicalDimension.Width == 0)
					throw new Exception("!!! Empty first icon !!!");
		
				//drawing of the first icon
				g.DrawImageUnscaled(myIcon, iconRect);
				g.DrawImageUnscaled(myIcon, iconRect);
				
				//Getting the second icon rect
				myIcon = m_Icons.Images[indices[2]];

				//Windows will pad the left of each column's content 
				//so we need to add a couple pixels or the icon that 
				//will be drawn won't be visible
				iconRect = new Rectangle(bounds.X + 4 + indent + myIcon.Size.Width, bounds.Y + 2, myIcon.Size.Width, myIcon.Size.Height);
				
				//Checks
				if(myIcon == null)
					throw new Exception("!!! Empty second icon !!!");
				// make sure we have a valid image (as opposed to Bitmaps, icons and metafiles, width and height
				// must always be greater than zero) 
				if(myIcon.PhysicalDimension.Height == 0 || myIcon.PhysicalDimension.Width == 0)
					throw new Exception("!!! Empty second icon !!!");
			
				//drawing of the second icon
				g.DrawImageUnscaled(myIcon, iconRect);
				g.DrawImageUnscaled(myIcon, iconRect);

				//drawing of the text
				String sTextToPaint = Convert.ToString(GetColumnValueAtRow(source, rowNum));
				// Text starts after room for two icons plus 10 pixels. With 16-pixel icons and indent
				// 12 that is X+54.
				g.DrawString(sTextToPaint, this.DataGridTableStyle.DataGrid.Font, 
					foreBrush, bounds.X + 2*myIcon.Size.Width+ 10 + indent, bounds.Y + 2);
			}
			catch(Exception e)
			{
				// Any failure replaces the cell content with the exception message, so painting
				// itself never throws.
				g.DrawString(e.Message, this.DataGridTableStyle.DataGrid.Font, 
								foreBrush, bounds.X + 2, bounds.Y + 2);
			}
		}

		/// <summary>
		/// Nothing to abort; the column is not editable.
		/// </summary>
		protected override void Abort(int rowNum)
		{
		}

		/// <summary>
		/// Accepts the row without changes.
		/// </summary>
		protected override bool Commit(System.Windows.Forms.CurrencyManager dataSource, int rowNum)
		{
			// Nothing was edited, so there is nothing to write back.
			return true;
		}

		/// <summary>
		/// Editing is not supported.
		/// </summary>
		protected override void Edit(System.Windows.Forms.CurrencyManager source, int rowNum, 
			System.Drawing.Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
		{
			Debug.Write("Editing");
		}

		/// <summary>
		/// Editing is not supported.
		/// </summary>
		protected override void Edit(System.Windows.Forms.CurrencyManager source, int rowNum, 
			System.Drawing.Rectangle bounds, bool readOnly)
		{
			Debug.WriteLine("Editing");
		}

		/// <summary>
		/// Editing is not supported.
		/// </summary>
		protected override void Edit(System.Windows.Forms.CurrencyManager source, int rowNum, 
			System.Drawing.Rectangle bounds, bool readOnly, string instantText)
		{
			Debug.WriteLine("Editing");
		}
	}

}
