/*
 * A Windows Forms tool for writing one regular-expression extraction rule, trying it on sample
 * text and saving it as an XML configuration update file. The Test button runs the pattern against
 * the example text and lists each match in the result box. The Save button checks the file
 * property and rule fields, asks for a path, then fills a fixed XML template with a single rule
 * element built from the form fields. The two buttons read the same text boxes but do not depend
 * on each other, so a rule can be saved without being tested.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace VeldeTor.SmartFilingSearchTermExtractionRuleGenerator
{
    /// <summary>
    /// Main and only window; every handler below reads its inputs straight from the text boxes
    /// built in InitializeComponent.
    /// </summary>
    public class RuleGenerator : Form
	{
        // Members used to manage lifetime
		private IContainer components;

        /// <summary>
        /// Docked at the bottom, right-to-left, so Close sits at the far right with Save to its
        /// left.
        /// </summary>
        private FlowLayoutPanel buttonBarLayoutPanel;
        private Button btn_Close;
        private Button btn_SaveConfigUpdate;

        private TableLayoutPanel fieldsLayoutTable;
        
        private Label lblExampleText;
        private TextBox ExampleText;

        private Label lblRule;
        /// <summary>
        /// Holds the regex pattern; it is multiline, so any newline typed here becomes part of the
        /// pattern.
        /// </summary>
        private TextBox extractionRule;

        private Button btn_TestRule;

        private Label lblTestResult;
        /// <summary>
        /// Read-only output of the Test button, one matched value per line.
        /// </summary>
        private TextBox testResult;

        private Label lblSearchPropertyName;
        /// <summary>
        /// Optional; if left blank, the saved rule gets an empty searchManagedPropertyName
        /// attribute.
        /// </summary>
        private TextBox searchManagedPropertyName;
        
        private Label lblFileProperty;
        private TextBox filePropertyToExtractTextFrom;

        private Panel contentPanel;

		public RuleGenerator()
		{
			InitializeComponent ();
		}

        #region Button click event processors
        
        /// <summary>
        /// Runs the pattern against the example text and shows each full match on its own line. For
        /// example, the pattern \d+ on "Ref 12 and 345" shows 12 and 345.
        /// </summary>
        private void btn_TestRule_Click(object sender, EventArgs e)
        {
            // Only an empty rule is refused, so a rule of only spaces is still tested here, though
            // Save refuses it.
            if (!string.IsNullOrEmpty(extractionRule.Text))
            {
                testResult.Text = string.Empty;

                MatchCollection matches;
                // An invalid pattern throws ArgumentException when the regex is built, so the
                // error shows in a warning and the earlier result stays cleared.
                try
                {
                    matches = Regex.Matches(
                        ExampleText.Text,
                        extractionRule.Text);
                }
                catch (ArgumentException ex)
                {
                    MessageBox.Show(
                        ex.Message,
                        "Test - Invalid Extraction Rule",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);

                    return;
                }

                if (matches != null && matches.Count > 0)
                {
                    foreach (Match match in matches)
                    {
                        // A Match's Captures holds one capture with the whole matched text, so
                        // each match adds one line and group contents are not listed separately.
                        foreach (Capture capture in match.Captures)
                        {
                            testResult.AppendText(
                                string.Format(
                                    "{0}{1}",
                                    capture.Value,
                                    Environment.NewLine));
                        }
                    }
                }
                else
                {
                    this.testResult.Text = " - No matches were found in the example text -";
                }
                
                return;
            }
            
            MessageBox.Show(
                "Please enter an extraction rule to test",
                "Test",
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk);
        }

        private void btn_Close_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Note that this code is not a general purpose XML rule generator.  It
        /// works just well enough to generate the single rule entered in the form.
        /// </summary>
        private void btn_SaveConfigUpdate_Click(object sender, EventArgs e)
        {
            // Both checks use IsNullOrWhiteSpace, so blank or space-only values stop the save
            // before any dialog opens.
            if (string.IsNullOrWhiteSpace(this.filePropertyToExtractTextFrom.Text))
            {
                MessageBox.Show(
                    "You must enter an file property to extract text from (e.g. EmSubject)",
                    "Save - Validation Warning",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                return;
            }

            if (string.IsNullOrWhiteSpace(this.extractionRule.Text))
            {
                MessageBox.Show(
                    "You must enter an extraction rule",
                    "Save - Validation Warning",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                return;
            }
            
            // The dialog adds .xml if the user leaves it out and asks before replacing an existing
            // file.
            SaveFileDialog dlg = new SaveFileDialog();
            
            dlg.Title = "Save Configuration Update File";
            dlg.CheckFileExists = false;
            dlg.AddExtension = true;
            dlg.DefaultExt = "xml";
            dlg.FileName = "config_update.xml";
            dlg.Filter = "XML files (*.xml)|*.xml";
            dlg.OverwritePrompt = true;
            
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string filePath = dlg.FileName;

                // The template first deletes the user's existing rules at the path given in
                // elementPath, then defines an empty rules element that the new rule is added to.
                string xmlContent =
@"<?xml version=""1.0"" encoding=""UTF-8""?>
<configuration>
    <!--
        This file was generated by the VelviZo Solutions Smart Filing Search Term Extraction Rule Generator utility
        This file must be named config_update.xml to be processed by VelviZoMail or VelviZoDocs on startup.
        This update removes any existing rules that may be present in a users configuration and replaces them with the
        one rule that was configured using the utility. If you wish to deploy multiple rules then you must manually
        merge multiple config update files generated by the tool so that you end up with a single
        config_update.xml file that contains multiple <filePropertySearchTermExtractionRule>
        elements within the single <filePropertySearchTermExtractionRules> element.
    --> 

    <!-- This block handles the deletion of any existing rules from the users configuration -->
	<configElementDeletions>
	      <configElementDeletion elementPath=""smartFiling/filePropertySearchTermExtractionRules""/>
	</configElementDeletions>

    <!-- This block handles the deployment of the new rule(s) -->
	<smartFiling>
        <filePropertySearchTermExtractionRules>
		    <!-- To deploy multiple rules you should manually edit this file and include multiple <filePropertySearchTermExtractionRule> elements here -->
        </filePropertySearchTermExtractionRules>
	</smartFiling>
</configuration>";

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlContent);
                
                // The XPath follows the template's element nesting, so changing the template's
                // structure means changing this path too.
                XmlNode rulesNode = doc.SelectSingleNode("configuration/smartFiling/filePropertySearchTermExtractionRules");
                
                // SetAttribute escapes quotes, angle brackets and ampersands in the pattern when
                // the document is written, so the regex text is stored exactly as typed.
                XmlElement filePropertySearchTermExtractionRule = doc.CreateElement("filePropertySearchTermExtractionRule");
                filePropertySearchTermExtractionRule.SetAttribute("filePropertyName", this.filePropertyToExtractTextFrom.Text);

                filePropertySearchTermExtractionRule.SetAttribute("extractionRule", this.extractionRule.Text);

                filePropertySearchTermExtractionRule.SetAttribute("searchManagedPropertyName", 
                    this.searchManagedPropertyName.Text);    // Use empty string if it is not specified

                filePropertySearchTermExtractionRule.SetAttribute("action", "insert");    // Not really needed but makes more explicit what is going on

                // Only this one rule element is added, so each saved file holds exactly one rule.
                rulesNode.AppendChild(filePropertySearchTermExtractionRule);
                
                // Save the document
                doc.Save(filePath);
                
                MessageBox.Show(
                    "Configuration update file saved.",
                    "Save",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
        }

        #endregion

		/// <summary>
		/// The components field is only released when it is not null.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The fields table places the file property in row 0, followed by example text, rule, Test
		/// button, result and search property; its last row takes the leftover height. The content
		/// panel is added before the button bar, so the bar docks to the bottom first and the panel
		/// fills the rest.
		/// </summary>
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RuleGenerator));
            this.buttonBarLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.btn_Close = new System.Windows.Forms.Button();
            this.btn_SaveConfigUpdate = new System.Windows.Forms.Button();
            this.fieldsLayoutTable = new System.Windows.Forms.TableLayoutPanel();
            this.lblExampleText = new System.Windows.Forms.Label();
            this.ExampleText = new System.Windows.Forms.TextBox();
            this.lblRule = new System.Windows.Forms.Label();
            this.extractionRule = new System.Windows.Forms.TextBox();
            this.btn_TestRule = new System.Windows.Forms.Button();
            this.lblTestResult = new System.Windows.Forms.Label();
            this.testResult = new System.Windows.Forms.TextBox();
            this.lblSearchPropertyName = new System.Windows.Forms.Label();
            this.searchManagedPropertyName = new System.Windows.Forms.TextBox();
            this.lblFileProperty = new System.Windows.Forms.Label();
            this.filePropertyToExtractTextFrom = new System.Windows.Forms.TextBox();
            this.contentPanel = new System.Windows.Forms.Panel();
            this.buttonBarLayoutPanel.SuspendLayout();
            this.fieldsLayoutTable.SuspendLayout();
            this.contentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonBarLayoutPanel
            // 
            this.buttonBarLayoutPanel.BackColor = System.Drawing.SystemColors.Control;
            this.buttonBarLayoutPanel.Controls.Add(this.btn_Close);
            this.buttonBarLayoutPanel.Controls.Add(this.btn_SaveConfigUpdate);
            this.buttonBarLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonBarLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.buttonBarLayoutPanel.Location = new System.Drawing.Point(0, 372);
            this.buttonBarLayoutPanel.Name = "buttonBarLayoutPanel";
            this.buttonBarLayoutPanel.Padding = new System.Windows.Forms.Padding(3, 6, 3, 4);
            this.buttonBarLayoutPanel.Size = new System.Drawing.Size(642, 40);
            this.buttonBarLayoutPanel.TabIndex = 3;
            // 
            // btn_Close
            // 
            this.btn_Close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Close.Location = new System.Drawing.Point(558, 9);
            this.btn_Close.Name = "btn_Close";
            this.btn_Close.Size = new System.Drawing.Size(75, 23);
            this.btn_Close.TabIndex = 0;
            this.btn_Close.Text = "Close";
            this.btn_Close.UseVisualStyleBackColor = true;
            this.btn_Close.Click += new System.EventHandler(this.btn_Close_Click);
            // 
            // btn_SaveConfigUpdate
            // 
            this.btn_SaveConfigUpdate.AutoSize = true;
            this.btn_SaveConfigUpdate.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_SaveConfigUpdate.Location = new System.Drawing.Point(374, 9);
            this.btn_SaveConfigUpdate.Name = "btn_SaveConfigUpdate";
            this.btn_SaveConfigUpdate.Size = new System.Drawing.Size(178, 23);
            this.btn_SaveConfigUpdate.TabIndex = 1;
            this.btn_SaveConfigUpdate.Text = "Save as Configuration Update File";
            this.btn_SaveConfigUpdate.UseVisualStyleBackColor = true;
            this.btn_SaveConfigUpdate.Click += new System.EventHandler(this.btn_SaveConfigUpdate_Click);
            // 
            // fieldsLayoutTable
            // 
            this.fieldsLayoutTable.AutoSize = true;
            this.fieldsLayoutTable.ColumnCount = 2;
            this.fieldsLayoutTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 31.60622F));
            this.fieldsLayoutTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 68.39378F));
            this.fieldsLayoutTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.fieldsLayoutTable.Controls.Add(this.lblExampleText, 0, 1);
            this.fieldsLayoutTable.Controls.Add(this.ExampleText, 1, 1);
            this.fieldsLayoutTable.Controls.Add(this.lblRule, 0, 2);
            this.fieldsLayoutTable.Controls.Add(this.extractionRule, 1, 2);
            this.fieldsLayoutTable.Controls.Add(this.btn_TestRule, 1, 3);
            this.fieldsLayoutTable.Controls.Add(this.lblTestResult, 0, 4);
            this.fieldsLayoutTable.Controls.Add(this.testResult, 1, 4);
            this.fieldsLayoutTable.Controls.Add(this.lblSearchPropertyName, 0, 5);
            this.fieldsLayoutTable.Controls.Add(this.searchManagedPropertyName, 1, 5);
            this.fieldsLayoutTable.Controls.Add(this.lblFileProperty, 0, 0);
            this.fieldsLayoutTable.Controls.Add(this.filePropertyToExtractTextFrom, 1, 0);
            this.fieldsLayoutTable.Dock = System.Windows.Forms.DockStyle.Top;
            this.fieldsLayoutTable.Location = new System.Drawing.Point(10, 10);
            this.fieldsLayoutTable.Name = "fieldsLayoutTable";
            this.fieldsLayoutTable.Padding = new System.Windows.Forms.Padding(6);
            this.fieldsLayoutTable.RowCount = 7;
            this.fieldsLayoutTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.fieldsLayoutTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.fieldsLayoutTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.fieldsLayoutTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.fieldsLayoutTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.fieldsLayoutTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.fieldsLayoutTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.fieldsLayoutTable.Size = new System.Drawing.Size(622, 267);
            this.fieldsLayoutTable.TabIndex = 4;
            // 
            // lblExampleText
            // 
            this.lblExampleText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblExampleText.AutoSize = true;
            this.lblExampleText.Location = new System.Drawing.Point(9, 32);
            this.lblExampleText.Name = "lblExampleText";
            this.lblExampleText.Size = new System.Drawing.Size(186, 13);
            this.lblExampleText.TabIndex = 0;
            this.lblExampleText.Text = "Example text:";
            // 
            // ExampleText
            // 
            this.ExampleText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ExampleText.Location = new System.Drawing.Point(201, 35);
            this.ExampleText.Name = "ExampleText";
            this.ExampleText.Size = new System.Drawing.Size(412, 20);
            this.ExampleText.TabIndex = 1;
            this.ExampleText.Text = "Enter your example text here to test your extraction rule against";
            // 
            // lblRule
            // 
            this.lblRule.AutoSize = true;
            this.lblRule.Location = new System.Drawing.Point(9, 58);
            this.lblRule.Name = "lblRule";
            this.lblRule.Size = new System.Drawing.Size(104, 26);
            this.lblRule.TabIndex = 2;
            this.lblRule.Text = "Extraction Rule:\r\n(Regular Expression)";
            // 
            // extractionRule
            // 
            this.extractionRule.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.extractionRule.Location = new System.Drawing.Point(201, 61);
            this.extractionRule.Multiline = true;
            this.extractionRule.Name = "extractionRule";
            this.extractionRule.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.extractionRule.Size = new System.Drawing.Size(412, 70);
            this.extractionRule.TabIndex = 3;
            // 
            // btn_TestRule
            // 
            this.btn_TestRule.Location = new System.Drawing.Point(201, 137);
            this.btn_TestRule.Name = "btn_TestRule";
            this.btn_TestRule.Size = new System.Drawing.Size(75, 23);
            this.btn_TestRule.TabIndex = 4;
            this.btn_TestRule.Text = "Test Rule";
            this.btn_TestRule.UseVisualStyleBackColor = true;
            this.btn_TestRule.Click += new System.EventHandler(this.btn_TestRule_Click);
            // 
            // lblTestResult
            // 
            this.lblTestResult.AutoSize = true;
            this.lblTestResult.Location = new System.Drawing.Point(9, 163);
            this.lblTestResult.Name = "lblTestResult";
            this.lblTestResult.Size = new System.Drawing.Size(121, 26);
            this.lblTestResult.TabIndex = 5;
            this.lblTestResult.Text = "Test Result:\r\n(Extracted search terms)";
            // 
            // testResult
            // 
            this.testResult.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.testResult.Location = new System.Drawing.Point(201, 166);
            this.testResult.Multiline = true;
            this.testResult.Name = "testResult";
            this.testResult.ReadOnly = true;
            this.testResult.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.testResult.Size = new System.Drawing.Size(412, 66);
            this.testResult.TabIndex = 6;
            // 
            // lblSearchPropertyName
            // 
            this.lblSearchPropertyName.AutoSize = true;
            this.lblSearchPropertyName.Location = new System.Drawing.Point(9, 235);
            this.lblSearchPropertyName.Name = "lblSearchPropertyName";
            this.lblSearchPropertyName.Size = new System.Drawing.Size(165, 26);
            this.lblSearchPropertyName.TabIndex = 7;
            this.lblSearchPropertyName.Text = "Search Managed Property Name:\r\n(optional)";
            // 
            // searchManagedPropertyName
            // 
            this.searchManagedPropertyName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.searchManagedPropertyName.Location = new System.Drawing.Point(201, 238);
            this.searchManagedPropertyName.Name = "searchManagedPropertyName";
            this.searchManagedPropertyName.Size = new System.Drawing.Size(412, 20);
            this.searchManagedPropertyName.TabIndex = 8;
            // 
            // lblFileProperty
            // 
            this.lblFileProperty.AutoSize = true;
            this.lblFileProperty.Location = new System.Drawing.Point(9, 6);
            this.lblFileProperty.Name = "lblFileProperty";
            this.lblFileProperty.Size = new System.Drawing.Size(166, 13);
            this.lblFileProperty.TabIndex = 9;
            this.lblFileProperty.Text = "File Property to Extract Text From:";
            // 
            // filePropertyToExtractTextFrom
            // 
            this.filePropertyToExtractTextFrom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filePropertyToExtractTextFrom.Location = new System.Drawing.Point(201, 9);
            this.filePropertyToExtractTextFrom.Name = "filePropertyToExtractTextFrom";
            this.filePropertyToExtractTextFrom.Size = new System.Drawing.Size(412, 20);
            this.filePropertyToExtractTextFrom.TabIndex = 10;
            this.filePropertyToExtractTextFrom.Text = "EmSubject";
            // 
            // contentPanel
            // 
            this.contentPanel.AutoScroll = true;
            this.contentPanel.Controls.Add(this.fieldsLayoutTable);
            this.contentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentPanel.Location = new System.Drawing.Point(0, 0);
            this.contentPanel.Name = "contentPanel";
            this.contentPanel.Padding = new System.Windows.Forms.Padding(10);
            this.contentPanel.Size = new System.Drawing.Size(642, 372);
            this.contentPanel.TabIndex = 5;
            // 
            // RuleGenerator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(642, 412);
            this.Controls.Add(this.contentPanel);
            this.Controls.Add(this.buttonBarLayoutPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "RuleGenerator";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Smart Filing Search Term Extraction Rule Generator";
            this.buttonBarLayoutPanel.ResumeLayout(false);
            this.buttonBarLayoutPanel.PerformLayout();
            this.fieldsLayoutTable.ResumeLayout(false);
            this.fieldsLayoutTable.PerformLayout();
            this.contentPanel.ResumeLayout(false);
            this.contentPanel.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
