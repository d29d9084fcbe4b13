/*
 * Shows a promotional banner control that displays one message from a fixed list, with a matching
 * background image and colour. The constructor builds the list and then picks one entry at random
 * to fill the bottom panel, the text label and the share button. Double-clicking a small panel in
 * the top strip picks another entry. Clicking the button, the text or the bottom panel shares
 * whatever the label currently shows. The help link opens an upgrade dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Fenleria.VelviZoMail.API.Core;



namespace Fenleria.VelviZoMail.SocialMediaBanner
{
    public partial class Banner : UserControl
    {

        /// <summary>
        /// Ties an image, a text and a colour together so they always change as one unit; the
        /// colour also decides which share-button image is used.
        /// </summary>
        private class BannerContent
        {
            public Image BackgroundImage { get; set; }
            public string BannerText { get; set; }
            public Color BannerBGColor { get; set; }

            public BannerContent(Image bgBannerImage, string bannerText, Color bannerBGColor)
            {
                this.BackgroundImage = bgBannerImage;
                this.BannerText = bannerText;
                this.BannerBGColor = bannerBGColor;
            }
        }

        private string clickUrl;
        /// <summary>
        /// Filled once in the constructor and only read afterwards; an entry's position affects
        /// nothing except which random index selects it.
        /// </summary>
        List<BannerContent> bannerContent;

        public Banner()
        {
            // Must run before showRandomBannerContent, because that method writes to pnlBottom,
            // lbTweetText and btnShareTweet, which are created here.
            InitializeComponent();
            bannerContent = new List<BannerContent>();

            Image orange = Properties.Resources.Banner_Enjoy_Using_OPM_Orange;
            Image blue = Properties.Resources.Banner_Enjoy_Using_OPM_Blue;
            Image img = Properties.Resources.Banner_Is_OPM_Making_Your_Life_Easier_Orange;


            // Entries using the orange or img backgrounds pair with DarkOrange, and blue
            // backgrounds pair with DarkBlue, so the button-image check in showRandomBannerContent
            // matches the background.
            bannerContent.Add(new BannerContent(orange, "I can now open email messages (.msg files) from #Office365 using #VelviZoMail by @ExampleVendor", OPMColors.DarkOrange));
            bannerContent.Add(new BannerContent(orange, "Hey, I'm adding emails to #SharePoint from #Outlook using @ExampleMailApp by @ExampleVendor #NoPain #Office365", OPMColors.DarkOrange));
            bannerContent.Add(new BannerContent(orange, "Thanks @ExampleVendor for providing #VelviZoMail. And its free! Saving emails to #SharePoint is sooo easy", OPMColors.DarkOrange));
            bannerContent.Add(new BannerContent(orange, "Finally an easy way to save content from #Outlook to #SharePoint - best of all it is free http://links.example/tw0hp01", OPMColors.DarkOrange));
            bannerContent.Add(new BannerContent(orange, "I am using #VelviZoMail to allow me to open email messages direct (no more saving first) #Office365 #cloud", OPMColors.DarkOrange));
            bannerContent.Add(new BannerContent(orange, "Outlook Tip: Saving email messages and attachments to #SharePoint - using the free #VelviZoMail by @ExampleVendor #InformationManagement ", OPMColors.DarkOrange));
            bannerContent.Add(new BannerContent(orange, "Using #VelviZoMail in file explorer to save files to #SharePoint @Office365 - can't believe it is free! Thank you @ExampleVendor", OPMColors.DarkOrange));
            bannerContent.Add(new BannerContent(orange, "Thanks @ExampleVendor for #VelviZoMail Lite - I like the ability you provide to access SharePoint from Outlook", OPMColors.DarkOrange));


            bannerContent.Add(new BannerContent(img, "I can't believe #VelviZoMail is Free! This has made saving email from #Outlook to #SharePoint so easy! @ExampleVendor", OPMColors.DarkOrange));
            bannerContent.Add(new BannerContent(img, "Using #VelviZoMail by @ExampleVendor for #emailmanagement in #SharePoint and loving it! #in", OPMColors.DarkOrange));
            bannerContent.Add(new BannerContent(img, "Using #VelviZoMail (Now with #VelviZoMail Lite) for saving #email to #SharePoint and #Office365! @ExampleVendor", OPMColors.DarkOrange));
            
            bannerContent.Add(new BannerContent(img, "How to drive #SharePoint user adoption - Learn more: http://links.example/tw0fp01", OPMColors.DarkOrange));
            bannerContent.Add(new BannerContent(img, "I recommend using #VelviZoMail by @ExampleVendor for saving email into #Office365 - #VelviZoMail Lite is free: http://links.example/tw0hp02", OPMColors.DarkOrange));
            bannerContent.Add(new BannerContent(img, "I recommend using #VelviZoMail by @ExampleVendor to save email into #SharePoint - #VelviZoMail Lite is free: http://links.example/tw0hp03", OPMColors.DarkOrange));            
            bannerContent.Add(new BannerContent(img, "How to save emails to #SharePoint video - Watch Video: http://links.example/tw0vi01", OPMColors.DarkOrange));

            bannerContent.Add(new BannerContent(img, "Saving emails and attachments to #SharePoint for #RecordsManagement using #VelviZoMail by @ExampleVendor", OPMColors.DarkOrange));
            bannerContent.Add(new BannerContent(img, "Saving emails and attachments to #SharePoint for #DocumentManagement using #VelviZoMail by @ExampleVendor", OPMColors.DarkOrange));

            bannerContent.Add(new BannerContent(blue, "Love the FREE #VelviZoMail Lite by @ExampleVendor #ECM #SharePoint #Office365 #in", OPMColors.DarkBlue));
            bannerContent.Add(new BannerContent(blue, "Nice solution for saving emails to #SharePoint http://links.example/tw0hp04", OPMColors.DarkBlue));

            bannerContent.Add(new BannerContent(blue, "It is great to now be able to Search #SharePoint from within #Outlook http://links.example/tw0ce01", OPMColors.DarkBlue));

            bannerContent.Add(new BannerContent(blue, "Found a way to open .msg files in Office365 using #VelviZoMail http://links.example/tw0ce02", OPMColors.DarkBlue));

            // Runs only after all 21 entries are added; each therefore has a 1-in-21 chance of
            // being shown first.
            showRandomBannerContent();

        }

        /// <summary>
        /// displays a randomly chosen banner content
        /// </summary>
        private void showRandomBannerContent()
        {
            // A new Random is created on every call, so each double-click draws an index
            // independently and may show the same entry again.
            Random r = new Random();

            // The upper bound is exclusive, so with 21 entries rInt is between 0 and 20. With an
            // empty list the result is 0, the loop body never runs, and the designer's default
            // text and image stay.
            int rInt = r.Next(0, bannerContent.Count);

            
            // The body returns on its first pass, so only the entry at rInt is ever applied.
            for (int i = rInt;i < bannerContent.Count;i++)
            {
                BannerContent b = bannerContent[i];
                pnlBottom.BackgroundImage = b.BackgroundImage;
                lbTweetText.Text = b.BannerText;
                pnlBottom.BackColor = b.BannerBGColor;

                //set the btn image to be either blue or orange
                if (pnlBottom.BackColor == OPMColors.DarkOrange)
                    btnShareTweet.Image = Properties.Resources.btn_sharetweet_orange;
                else
                    btnShareTweet.Image = Properties.Resources.btn_sharetweet_blue;
                // Leaves after applying one entry, so later entries never overwrite it.
                return;
            }

        }

        private void btnShareTweet_Click(object sender, EventArgs e)
        {
            TweetMessage();
        }

        private void lbTweetText_Click(object sender, EventArgs e)
        {
            TweetMessage();
        }

        private void TweetMessage()
        {
            // EscapeDataString percent-encodes the text so spaces, '#' and '@' survive inside the
            // query string; for example "#in" becomes "%23in". The label's current text is used,
            // so the tweet matches whatever entry is on screen.
            string tweetUrl = "http://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(lbTweetText.Text);
            // Hands the address to the operating system, which normally opens it in the default
            // browser.
            System.Diagnostics.Process.Start(tweetUrl);
        }

        private void pnlBottom_Click(object sender, EventArgs e)
        {            
            TweetMessage();
        }

        private void linkHowToHideBanner_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

            // ShowDialog blocks until the dialog closes, and the using block then disposes the
            // form.
            using (API.ClientIntegration.WhyUpgrade f = new API.ClientIntegration.WhyUpgrade())
            {
                f.ShowDialog();
            }
        }
        
        private void pnlSwitchBannerContent_DoubleClick(object sender, EventArgs e)
        {
            // Lets a user re-roll the banner without rebuilding the control.
            showRandomBannerContent();
        }
    }
}
