using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fenleria.VelviZoMail.API.ClientIntegration.Controls
{
    /// <summary>
    /// A label that keeps its width and grows or shrinks vertically to fit its wrapped text.
    /// </summary>
    public class OPMWrapLabel : Label
    {
        public OPMWrapLabel()
        {
            AutoSize = false;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            FitHeightToText();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            FitHeightToText();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            FitHeightToText();
        }

        private void FitHeightToText()
        {
            Size textSize = TextRenderer.MeasureText(Text, Font, new Size(Width - Padding.Horizontal, int.MaxValue), TextFormatFlags.WordBreak);
            Height = textSize.Height + Padding.Vertical;
        }
    }
}
