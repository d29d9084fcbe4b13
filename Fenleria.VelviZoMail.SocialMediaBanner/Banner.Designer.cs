namespace Fenleria.VelviZoMail.SocialMediaBanner
{
    partial class Banner
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbTweetText = new API.ClientIntegration.Controls.OPMWrapLabel();
            this.btnShareTweet = new System.Windows.Forms.Button();
            this.pnlTop = new System.Windows.Forms.FlowLayoutPanel();
            this.linkHowToHideBanner = new System.Windows.Forms.LinkLabel();
            this.pnlSwitchBannerContent = new System.Windows.Forms.Panel();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.pnlTop.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbTweetText
            // 
            this.lbTweetText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbTweetText.BackColor = System.Drawing.Color.Transparent;
            this.lbTweetText.ForeColor = System.Drawing.Color.White;
            this.lbTweetText.Location = new System.Drawing.Point(105, 34);
            this.lbTweetText.Name = "lbTweetText";
            this.lbTweetText.Size = new System.Drawing.Size(314, 26);
            this.lbTweetText.TabIndex = 0;
            this.lbTweetText.Text = "Tweet text. This control will grow vertically to fit multiple lines of text\r\n";
            this.lbTweetText.Click += new System.EventHandler(this.lbTweetText_Click);
            // 
            // btnShareTweet
            // 
            this.btnShareTweet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnShareTweet.AutoSize = true;
            this.btnShareTweet.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnShareTweet.BackColor = System.Drawing.Color.Transparent;
            this.btnShareTweet.FlatAppearance.BorderSize = 0;
            this.btnShareTweet.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnShareTweet.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnShareTweet.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnShareTweet.Image = global::Fenleria.VelviZoMail.SocialMediaBanner.Properties.Resources.btn_sharetweet_blue;
            this.btnShareTweet.Location = new System.Drawing.Point(330, 0);
            this.btnShareTweet.Margin = new System.Windows.Forms.Padding(0);
            this.btnShareTweet.Name = "btnShareTweet";
            this.btnShareTweet.Size = new System.Drawing.Size(99, 27);
            this.btnShareTweet.TabIndex = 1;
            this.btnShareTweet.UseVisualStyleBackColor = false;
            this.btnShareTweet.Click += new System.EventHandler(this.btnShareTweet_Click);
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.Transparent;
            this.pnlTop.Controls.Add(this.linkHowToHideBanner);
            this.pnlTop.Controls.Add(this.pnlSwitchBannerContent);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(435, 23);
            this.pnlTop.TabIndex = 2;
            // 
            // linkHowToHideBanner
            // 
            this.linkHowToHideBanner.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkHowToHideBanner.AutoSize = true;
            this.linkHowToHideBanner.Location = new System.Drawing.Point(307, 0);
            this.linkHowToHideBanner.Name = "linkHowToHideBanner";
            this.linkHowToHideBanner.Size = new System.Drawing.Size(125, 13);
            this.linkHowToHideBanner.TabIndex = 0;
            this.linkHowToHideBanner.TabStop = true;
            this.linkHowToHideBanner.Text = "How to hide this banner?";
            this.linkHowToHideBanner.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkHowToHideBanner_LinkClicked);
            // 
            // pnlSwitchBannerContent
            // 
            this.pnlSwitchBannerContent.Location = new System.Drawing.Point(193, 3);
            this.pnlSwitchBannerContent.Name = "pnlSwitchBannerContent";
            this.pnlSwitchBannerContent.Size = new System.Drawing.Size(108, 20);
            this.pnlSwitchBannerContent.TabIndex = 1;
            this.pnlSwitchBannerContent.DoubleClick += new System.EventHandler(this.pnlSwitchBannerContent_DoubleClick);
            // 
            // pnlBottom
            // 
            this.pnlBottom.AutoSize = true;
            this.pnlBottom.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlBottom.BackgroundImage = global::Fenleria.VelviZoMail.SocialMediaBanner.Properties.Resources.Banner_Enjoy_Using_OPM_Blue;
            this.pnlBottom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pnlBottom.Controls.Add(this.btnShareTweet);
            this.pnlBottom.Controls.Add(this.lbTweetText);
            this.pnlBottom.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlBottom.Location = new System.Drawing.Point(0, 23);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Padding = new System.Windows.Forms.Padding(0, 0, 0, 6);
            this.pnlBottom.Size = new System.Drawing.Size(435, 66);
            this.pnlBottom.TabIndex = 3;
            this.pnlBottom.Click += new System.EventHandler(this.pnlBottom_Click);
            // 
            // Banner
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnlTop);
            this.Name = "Banner";
            this.Size = new System.Drawing.Size(435, 89);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottom.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private API.ClientIntegration.Controls.OPMWrapLabel lbTweetText;
        private System.Windows.Forms.Button btnShareTweet;
        private System.Windows.Forms.FlowLayoutPanel pnlTop;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.LinkLabel linkHowToHideBanner;
        private System.Windows.Forms.Panel pnlSwitchBannerContent;
    }
}
