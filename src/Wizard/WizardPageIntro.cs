/*
 * Builds an intro wizard page on a white background holding a title label and a watermark picture.
 * The constructor calls InitializeComponent, which applies their text, images and layout from the
 * class's resources. The fields are protected, so subclasses can reach both controls.
 */
#region Using directives

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Talnonex.Wizard
{
	public class WizardPageIntro : WizardPage
	{
        #region Controls

        protected System.Windows.Forms.Label m_titleLabel;
        protected System.Windows.Forms.PictureBox m_watermarkPicture;

        #endregion
        #region Constructor

		public WizardPageIntro()
		{
			InitializeComponent();
		}

        #endregion

        #region Designer generated code
        /// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardPageIntro));
            this.m_titleLabel = new System.Windows.Forms.Label();
            this.m_watermarkPicture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_watermarkPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // m_titleLabel
            // 
            this.m_titleLabel.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_titleLabel, "m_titleLabel");
            this.m_titleLabel.Name = "m_titleLabel";
            // 
            // m_watermarkPicture
            // 
            this.m_watermarkPicture.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_watermarkPicture, "m_watermarkPicture");
            this.m_watermarkPicture.Name = "m_watermarkPicture";
            this.m_watermarkPicture.TabStop = false;
            // 
            // WizardPageIntro
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_watermarkPicture);
            this.Controls.Add(this.m_titleLabel);
            this.Name = "WizardPageIntro";
            ((System.ComponentModel.ISupportInitialize)(this.m_watermarkPicture)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion
	}
}
