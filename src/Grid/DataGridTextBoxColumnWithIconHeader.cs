using System;
using System.Drawing;
using System.Windows.Forms;

namespace Talnonex.Grid
{
	/// <summary>
	/// Summary description for DataGridTextBoxColumnWithIconHeader.
	/// </summary>
	public class DataGridTextBoxColumnWithIconHeader : DataGridTextBoxColumn
	{
		private Image m_HeaderIcon;
		private string m_HeaderText;

		/// <summary>
		/// constructor
		/// </summary>
		public DataGridTextBoxColumnWithIconHeader(string headerText, Image headerIcon) : base()
		{
			// The base header text is cleared so the grid draws none of its own. m_HeaderText is
			// painted next to the icon in Paint instead.
			this.HeaderText = String.Empty;
			m_HeaderText = headerText;
			m_HeaderIcon = headerIcon;
		}

		/// <summary>
		/// overrides base column paint events -- paint header in the header area
		/// </summary>
		protected override void Paint(Graphics g, Rectangle bounds, System.Windows.Forms.CurrencyManager source, 
			int rowNum, 
			Brush backBrush, Brush foreBrush, 
			bool alignToRight)
		{
			//Let the base column do the painting
			base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
			
			//Draw the Header
			Rectangle headerBounds = new Rectangle(bounds.X+1, 3, bounds.Width - 1, GetPreferredHeight(g, m_HeaderIcon)-2);
			
			//Fill Region
			g.FillRectangle(SystemBrushes.Control, headerBounds);
			
			//Draw icon
			Rectangle iconBounds = new Rectangle(headerBounds.X, headerBounds.Y, m_HeaderIcon.Width, m_HeaderIcon.Height);
			g.DrawImage(m_HeaderIcon, iconBounds);
			
			//Draw text
			Rectangle stringRect = new Rectangle(iconBounds.X + iconBounds.Width, headerBounds.Y + 1, headerBounds.Width - iconBounds.Width, iconBounds.Height);
			// The text begins right after the icon and gets the header width less the icon width.
			g.DrawString(m_HeaderText, SystemFonts.DialogFont, SystemBrushes.WindowText, stringRect);
		}
	}
}
