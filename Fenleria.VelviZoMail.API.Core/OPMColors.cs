using System.Drawing;

namespace Fenleria.VelviZoMail.API.Core
{
    /// <summary>
    /// The colours of the VelviZoMail client controls.
    /// </summary>
    public static class OPMColors
    {
        public static readonly Color DarkOrange = Color.FromArgb(214, 96, 0);
        public static readonly Color DarkBlue = Color.FromArgb(0, 70, 127);
    }
}
