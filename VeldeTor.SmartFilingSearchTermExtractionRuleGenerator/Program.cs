using System;
using System.Windows.Forms;

namespace VeldeTor.SmartFilingSearchTermExtractionRuleGenerator
{
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment for COM dialogs such as SaveFileDialog.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new RuleGenerator());
        }
    }
}
