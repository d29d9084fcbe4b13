/*
 * Tests the social-media Banner form through its private fields and protected event methods, using
 * WinFormsDriver's Field, Raise and AnswerDialogs helpers. AssertShowsOneContent checks that the
 * label text, the panel image and the panel colour all come from the same one of the banner's
 * contents.
 */
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Fenleria.VelviZoMail.API.ClientIntegration;
using Fenleria.VelviZoMail.API.Core;
using Fenleria.VelviZoMail.SocialMediaBanner;
using Xunit;
using static Security.VelviZoMail.Tests.WinFormsDriver;

namespace Security.VelviZoMail.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection do not run in parallel with each other.
    /// </summary>
    [Collection("Windows")]
    public class BannerTests
    {
        /// <summary>Asserts that the banner shows one of its contents: text, background image and colour together.</summary>
        private static void AssertShowsOneContent(Banner banner)
        {
            // Reads the private content list; it must hold 21 entries.
            var contents = Field<IList>(banner, "bannerContent").Cast<object>().ToList();
            Assert.Equal(21, contents.Count);
            var panel = Field<Panel>(banner, "pnlBottom");
            string text = Field<Label>(banner, "lbTweetText").Text;
            // Single requires the label text to match exactly one content, so duplicate texts
            // would fail here.
            var shown = contents.Single(c => (string)c.GetType().GetProperty("BannerText").GetValue(c) == text);
            Assert.Same(shown.GetType().GetProperty("BackgroundImage").GetValue(shown), panel.BackgroundImage);
            Assert.Equal((Color)shown.GetType().GetProperty("BannerBGColor").GetValue(shown), panel.BackColor);
            // Each content's background colour must be one of these two.
            Assert.Contains(panel.BackColor, new[] { OPMColors.DarkOrange, OPMColors.DarkBlue });
            Assert.Equal(new Size(99, 27), Field<Button>(banner, "btnShareTweet").Image.Size);
        }

        [Fact]
        public void NewBannerShowsOneContentAndDoubleClickShowsAnother()
        {
            using (var banner = new Banner())
            {
                AssertShowsOneContent(banner);

                var text = Field<Label>(banner, "lbTweetText");
                // Set to a text no content has, so the next check proves the double-click replaced
                // it.
                text.Text = "not a banner content";
                Raise(Field<Panel>(banner, "pnlSwitchBannerContent"), "OnDoubleClick", System.EventArgs.Empty);
                AssertShowsOneContent(banner);
                // After switching, the label is at least 26 pixels high.
                Assert.True(text.Height >= 26);
            }
        }

        [Fact]
        public void HowToHideLinkOpensWhyUpgradeAsModalDialog()
        {
            using (var banner = new Banner())
            {
                var link = Field<LinkLabel>(banner, "linkHowToHideBanner");
                bool? wasWhyUpgrade = null;
                // The returned captions show that exactly one dialog opened; the handler records
                // its type and closes it so the call can finish.
                var captions = AnswerDialogs(
                    () => Raise(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0])),
                    dialog => { wasWhyUpgrade = dialog is WhyUpgrade; dialog.Close(); });
                Assert.Equal(new[] { "How to hide this banner?" }, captions);
                Assert.True(wasWhyUpgrade);
            }
        }
    }
}
