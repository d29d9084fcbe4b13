/*
 * Drives the RuleGenerator window without a user. Each test reads the window's private controls by
 * field name, fills in their text and presses buttons through Click. AnswerDialogs collects the
 * captions of the modal dialogs each press opens. The tests check the matches listed for a sample
 * text, the dialogs for an empty or malformed rule, the refusal to save with blank fields, the XML
 * file written on save, and closing.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using VeldeTor.SmartFilingSearchTermExtractionRuleGenerator;
using Xunit;
using static Security.VelviZoMail.Tests.WinFormsDriver;

namespace Security.VelviZoMail.Tests
{
    /// <summary>
    /// The shared collection makes xUnit run these tests one after another. That matters because
    /// AnswerDialogs watches every open form in the application and would pick up another test's
    /// dialogs.
    /// </summary>
    [Collection("Windows")]
    public class RuleGeneratorTests
    {
        private static void Click(RuleGenerator window, string button)
        {
            // Invoking the protected OnClick runs the button's Click handlers even though the
            // window is never shown.
            Raise(Field<Button>(window, button), "OnClick", EventArgs.Empty);
        }

        [Fact]
        public void TestRuleListsEachMatchOrSaysThereIsNone()
        {
            using (var window = new RuleGenerator())
            {
                Field<TextBox>(window, "ExampleText").Text = "Invoice INV-123 and INV-45 attached";
                var rule = Field<TextBox>(window, "extractionRule");
                var result = Field<TextBox>(window, "testResult");

                rule.Text = @"INV-\d+";
                Click(window, "btn_TestRule");
                // Each match is followed by a line break, so splitting "INV-123" and "INV-45"
                // leaves a trailing empty element.
                Assert.Equal(new[] { "INV-123", "INV-45", "" }, result.Text.Split(new[] { Environment.NewLine }, StringSplitOptions.None));

                rule.Text = @"PO-\d+";
                Click(window, "btn_TestRule");
                Assert.Equal(" - No matches were found in the example text -", result.Text);

                rule.Text = "";
                // An empty rule opens one dialog captioned "Test" and leaves the no-match text in
                // the result box.
                Assert.Equal(new[] { "Test" }, AnswerDialogs(() => Click(window, "btn_TestRule")));
                Assert.Equal(" - No matches were found in the example text -", result.Text);

                rule.Text = @"INV-(\d+";
                // The unclosed parenthesis makes the pattern invalid, so a warning dialog opens
                // and the result box is left empty.
                Assert.Equal(new[] { "Test - Invalid Extraction Rule" }, AnswerDialogs(() => Click(window, "btn_TestRule")));
                Assert.Equal("", result.Text);
            }
        }

        [Fact]
        public void SaveRefusesWithoutFilePropertyOrRule()
        {
            using (var window = new RuleGenerator())
            {
                var fileProperty = Field<TextBox>(window, "filePropertyToExtractTextFrom");
                var rule = Field<TextBox>(window, "extractionRule");

                // A field holding only spaces is refused. Each case opens exactly one validation
                // warning and no save dialog.
                fileProperty.Text = " ";
                rule.Text = @"\d+";
                Assert.Equal(new[] { "Save - Validation Warning" }, AnswerDialogs(() => Click(window, "btn_SaveConfigUpdate")));

                fileProperty.Text = "EmSubject";
                rule.Text = "  ";
                Assert.Equal(new[] { "Save - Validation Warning" }, AnswerDialogs(() => Click(window, "btn_SaveConfigUpdate")));
            }
        }

        [Fact]
        public void SaveWritesTheConfigurationUpdateFileAtTheChosenPath()
        {
            // A fresh GUID-named folder under the temp path keeps this run's file apart from
            // others. The folder is deleted once the file has been checked.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "config_update.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var window = new RuleGenerator())
            {
                // The rule holds & and <, which must be escaped in XML; reading the attribute back
                // shows they survive the round trip.
                Field<TextBox>(window, "extractionRule").Text = @"[A-Z]{3}-\d+ & <more>";
                Field<TextBox>(window, "searchManagedPropertyName").Text = "RefinableString01";

                // The first dialog is the save file dialog, answered by the lambda below. The
                // second, captioned "Save", has no answer left and is closed.
                var captions = AnswerDialogs(() => Click(window, "btn_SaveConfigUpdate"), dialog =>
                {
                    // The save dialog: type the path into its file name box and press its Save button.
                    All(dialog).OfType<ComboBox>().First(box => box.Text == "config_update.xml").Text = path;
                    All(dialog).OfType<Button>().Single(button => button.Text == "Save").PerformClick();
                });

                Assert.Equal(2, captions.Count);
                Assert.Equal("Save", captions[1]);
            }

            var document = new XmlDocument();
            document.Load(path);
            var rule = (XmlElement)document.SelectSingleNode("configuration/smartFiling/filePropertySearchTermExtractionRules").ChildNodes.OfType<XmlElement>().Single();
            Assert.Equal("filePropertySearchTermExtractionRule", rule.Name);
            // The file property box was never filled, yet the rule names EmSubject, so that is the
            // value the window starts with.
            Assert.Equal("EmSubject", rule.GetAttribute("filePropertyName"));
            Assert.Equal(@"[A-Z]{3}-\d+ & <more>", rule.GetAttribute("extractionRule"));
            Assert.Equal("RefinableString01", rule.GetAttribute("searchManagedPropertyName"));
            Assert.Equal("insert", rule.GetAttribute("action"));
            Directory.Delete(Path.GetDirectoryName(path), true);
        }

        [Fact]
        public void CloseClosesTheWindow()
        {
            using (var window = new RuleGenerator())
            {
                window.Show();
                Click(window, "btn_Close");
                // Either outcome passes, since closing may dispose the shown window or only hide
                // it.
                Assert.True(window.IsDisposed || !window.Visible);
            }
        }
    }
}
