/*
 * Three-page wizard: an intro, a page for the IIS application name and the folder, and a finish
 * page. Leaving the input page checks the folder and runs Install. Install copies the embedded
 * archive into the folder and unpacks it through GZip into a .tmp file. It then cuts that file
 * into the application's files, deletes both work files and adds the folder to IIS. Install
 * reports its result on the finish page, and Back is then disabled. When the wizard closes, every
 * open form is shown again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Web.Administration;
using WizardTab;

namespace CompleteSetup
{
    /// <summary>
    /// Wizard that installs the Lanvalin Web Application or the Lanvalin Web Service API as an
    /// application of IIS's Default Web Site.
    /// </summary>
    public class TaltaVo : WizardTab.WizardForm
    {
        public TaltaVo(InstallAppType appType)
        {
            this.appType = appType;
            // appType sets the product name, the logo, the default application name and the
            // archive resource that Install reads.
            this.productName = appType == InstallAppType.LanvalinWeb ? "Lanvalin Web Application" : "Lanvalin Web Service API";
            InitializeComponent();

            this.WizardControl1.HideTabs = true;
            WizardControl1.MoveFirst();
        }

        #region Declarations

        protected WizardTab.WizardTabPage tabPage2;
        protected WizardTab.WizardTabPage tabPage3;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtVDirName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtFolderPath;
        private System.Windows.Forms.Button Browse;
        private System.Windows.Forms.Label labelFinish;

        private InstallAppType appType;
        private string productName;

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabPage2 = new WizardTab.WizardTabPage();
            this.tabPage3 = new WizardTab.WizardTabPage();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtVDirName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtFolderPath = new System.Windows.Forms.TextBox();
            this.Browse = new System.Windows.Forms.Button();
            this.labelFinish = new System.Windows.Forms.Label();
            this.WizardControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnNext
            // 
            this.btnNext.Font = new System.Drawing.Font("Arial", 9F);
            this.btnNext.Location = new System.Drawing.Point(388, 348);
            this.btnNext.Size = new System.Drawing.Size(100, 23);
            // 
            // btnBack
            // 
            this.btnBack.Font = new System.Drawing.Font("Arial", 9F);
            this.btnBack.Location = new System.Drawing.Point(285, 348);
            this.btnBack.Size = new System.Drawing.Size(100, 23);
            // 
            // btnCancel
            // 
            this.btnCancel.Font = new System.Drawing.Font("Arial", 9F);
            this.btnCancel.Location = new System.Drawing.Point(182, 348);
            this.btnCancel.Size = new System.Drawing.Size(100, 23);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // WizardLogo
            // 
            this.WizardLogo.Image = appType == InstallAppType.LanvalinWeb ? global::CompleteSetup.Properties.Resources.LanvalinWebLogo
                : global::CompleteSetup.Properties.Resources.LanvalinWebAPILogo;
            this.WizardLogo.Location = new System.Drawing.Point(400, 0);
            this.WizardLogo.Size = new System.Drawing.Size(95, 65);
            // 
            // WizardTitle
            // 
            this.WizardTitle.Font = new System.Drawing.Font("Arial", 18F);
            this.WizardTitle.ForeColor = System.Drawing.Color.FromArgb(96, 120, 135);
            this.WizardTitle.Size = new System.Drawing.Size(400, 65);
            // 
            // WizardControl1
            // 
            this.WizardControl1.Controls.Add(this.tabPage2);
            this.WizardControl1.Controls.Add(this.tabPage3);
            this.WizardControl1.Font = new System.Drawing.Font("Arial", 9F);
            this.WizardControl1.Location = new System.Drawing.Point(0, 67);
            this.WizardControl1.Size = new System.Drawing.Size(494, 266);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Text = "Step I";
            this.tabPage1.Title = productName + " Setup Wizard";
            // 
            // label1
            // 
            this.label1.Name = "label1";
            this.label1.ForeColor = System.Drawing.Color.FromArgb(96, 120, 135);
            this.label1.Location = new System.Drawing.Point(8, 20);
            this.label1.Size = new System.Drawing.Size(468, 36);
            this.label1.Text = "This will guide you through the steps required to install the " + productName + " on your computer.";
            // 
            // tabPage2
            // 
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Controls.Add(this.label2);
            this.tabPage2.Controls.Add(this.txtVDirName);
            this.tabPage2.Controls.Add(this.label3);
            this.tabPage2.Controls.Add(this.txtFolderPath);
            this.tabPage2.Controls.Add(this.Browse);
            this.tabPage2.Text = "Step II";
            this.tabPage2.Title = "Select Installation Location";
            // 
            // label2
            // 
            this.label2.Name = "label2";
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(96, 120, 135);
            this.label2.Location = new System.Drawing.Point(8, 20);
            this.label2.Text = "Application Name";
            // 
            // txtVDirName
            // 
            this.txtVDirName.Name = "txtVDirName";
            this.txtVDirName.Location = new System.Drawing.Point(8, 37);
            this.txtVDirName.Size = new System.Drawing.Size(390, 24);
            this.txtVDirName.Text = appType.ToString();
            // 
            // label3
            // 
            this.label3.Name = "label3";
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(96, 120, 135);
            this.label3.Location = new System.Drawing.Point(8, 75);
            this.label3.Text = "Folder";
            // 
            // txtFolderPath
            // 
            this.txtFolderPath.Name = "txtFolderPath";
            this.txtFolderPath.Location = new System.Drawing.Point(8, 92);
            this.txtFolderPath.Size = new System.Drawing.Size(390, 24);
            // 
            // Browse
            // 
            this.Browse.Name = "Browse";
            this.Browse.Location = new System.Drawing.Point(402, 92);
            this.Browse.Size = new System.Drawing.Size(80, 24);
            this.Browse.Text = "Browse";
            this.Browse.Click += new System.EventHandler(this.Browse_Click);
            // 
            // tabPage3
            // 
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Controls.Add(this.labelFinish);
            this.tabPage3.Text = "Step III";
            this.tabPage3.Title = "Installation Completed";
            // 
            // labelFinish
            // 
            this.labelFinish.Name = "labelFinish";
            this.labelFinish.ForeColor = System.Drawing.Color.FromArgb(96, 120, 135);
            this.labelFinish.Location = new System.Drawing.Point(8, 20);
            this.labelFinish.Size = new System.Drawing.Size(450, 60);
            // 
            // TaltaVo
            // 
            this.ClientSize = new System.Drawing.Size(492, 380);
            this.MaximizeBox = false;
            this.Name = "TaltaVo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = productName + " Setup";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TaltaVo_FormClosed);
            this.WizardControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Form Events

        /// <summary>
        /// Leaving the input page installs; leaving the finish page closes the wizard.
        /// </summary>
        protected override void OnWizMoveNext(WizardControl pWizard, WizardTabPage pTabPage, CancelEventArgs eCancel)
        {
            // SelectedIndex is zero-based, so adding one matches the pages' "Step" numbers: case 2
            // is the input page, case 3 the finish page.
            switch (pWizard.SelectedIndex + 1)
            {
                case 2:
                    // Surrounding spaces and quotes are removed first, so a pasted quoted path is
                    // accepted; an empty result stops here before anything is written.
                    string folderPath = txtFolderPath.Text.Trim().Trim('"');
                    if (folderPath == String.Empty)
                    {
                        MessageBox.Show(this, "Physical path could not be empty", "Required Information",
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        WizardControl1.MoveBack();
                        return;
                    }
                    // IsValidPath rejects < > | " * ? and control characters, so a quote left
                    // inside the path after the trim is caught here.
                    if (!SetupUtils.IsValidPath(folderPath))
                    {
                        MessageBox.Show(this, "Invalid folder; Illegal characters in path.", "Required Information",
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        WizardControl1.MoveBack();
                        return;
                    }

                    // Install catches its own errors, so the wizard continues to the finish page
                    // either way; Back is then disabled because files may already be written.
                    Install(folderPath);
                    btnNext.Text = "Finish";
                    btnCancel.Visible = false;
                    WizardControl1.AllowBack = false;
                    break;

                case 3:
                    Close();
                    break;
            }
        }

        private void Browse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
            {
                if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
                {
                    txtFolderPath.Text = folderBrowserDialog.SelectedPath;
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void TaltaVo_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Any open form that is hidden becomes visible again once the wizard closes.
            foreach (Form f in Application.OpenForms)
            {
                f.Show();
            }
        }

        #endregion

        /// <summary>
        /// Unpacks the application's archive into the folder and adds the folder to IIS's Default
        /// Web Site as the application "/name". The finish page tells the result.
        /// </summary>
        private void Install(string folderPath)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // Paths are built by plain concatenation, so without the trailing backslash
                // "C:\Web" + "LanvalinWeb.gZip" would become "C:\WebLanvalinWeb.gZip".
                if (!folderPath.EndsWith(@"\"))
                {
                    folderPath = folderPath + @"\";
                }
                // For LanvalinWeb the archive is "LanvalinWeb.gZip", read from the resource
                // "CompleteSetup.LanvalinWeb.LanvalinWeb.gZip".
                string zipFileName = appType + ".gZip";
                SetupUtils.CopyFilesFromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("CompleteSetup." + appType + "." + zipFileName),
                    folderPath + zipFileName);
                // The .tmp is kept because it holds every file's bytes back to back, in the order
                // of the returned list.
                List<GZippedFile> files = GZip.GetCompressedFiles(folderPath, folderPath, zipFileName, false);
                using (FileStream fsStream = new FileStream(folderPath + zipFileName + ".tmp", FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    foreach (GZippedFile file in files)
                    {
                        // Each call reads exactly file.Length bytes from the shared stream, so the
                        // files must be written in list order; existing files are overwritten.
                        GZip.WriteToFile(fsStream, file.Length, folderPath + file.RelativePath, true, false);
                    }
                }
                // The work files are deleted only after every file is written; after an exception
                // they stay in the folder.
                File.Delete(folderPath + zipFileName + ".tmp");
                File.Delete(folderPath + zipFileName);

                ServerManager serverManager = new ServerManager();
                // The application path is "/" plus the trimmed name, for example "/LanvalinWeb";
                // Add throws if the site already has it, and the unpacked files then stay.
                serverManager.Sites["Default Web Site"].Applications.Add("/" + txtVDirName.Text.Trim(), folderPath.TrimEnd('\\'));
                serverManager.CommitChanges();

                labelFinish.Text = productName + " has been successfully Installed.";
                tabPage3.Title = "Installation Complete";
            }
            catch (Exception ex)
            {
                // Nothing already written is undone; the finish page reports failure.
                MessageBox.Show(this, ex.Message, "Install Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                labelFinish.Text = productName + " Installation was Unsuccessful.";
                tabPage3.Title = "Installation Unsuccessful";
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
