using System;
using System.Windows.Forms;
using Fenleria.VelviZoMail.SocialMediaBanner;

namespace BannerExample
{
    /// <summary>
    /// Hosts the social media banner on a form, as the VelviZoMail windows do.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Form form = new Form();
            form.Text = "Social media banner";
            form.AutoSize = true;
            form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Banner banner = new Banner();
            form.Controls.Add(banner);
            Application.Run(form);
        }
    }
}
