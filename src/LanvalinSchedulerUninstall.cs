/*
 * Shows which Lanvalin Scheduler service will be removed and from which folder, then removes it
 * when Uninstall is clicked. The constructor reads the folder once and keeps it in installPath.
 * The click handler passes that folder to SetupUtils.RemoveService and closes the form only when
 * removal succeeds.
 */
using System;
using System.Windows.Forms;

namespace CompleteSetup
{
    /// <summary>
    /// Removes a Lanvalin Scheduler service. Program runs it from the copy of this program in
    /// %TEMP%, so it uses nothing but this program and the framework.
    /// </summary>
    public class LanvalinSchedulerUninstall : Form
    {
        private string serviceName;
        private string installPath;

        private Label labelService;
        private Button btnUninstall;
        private Button btnCancel;

        public LanvalinSchedulerUninstall(string serviceName)
        {
            this.serviceName = serviceName;
            // The folder is the service's registered ImagePath with "eWebReportsScheduler.exe" cut
            // out, and it is the folder that RemoveService deletes along with everything in it.
            this.installPath = SetupUtils.GetServiceFolder(serviceName, "eWebReportsScheduler.exe");
            InitializeComponent();
            this.labelService.Text = "The Lanvalin Scheduler service will be removed." + Environment.NewLine + Environment.NewLine
                + "Service: " + serviceName + Environment.NewLine + "Folder: " + installPath;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelService = new System.Windows.Forms.Label();
            this.btnUninstall = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelService
            // 
            this.labelService.Font = new System.Drawing.Font("Arial", 9F);
            this.labelService.Location = new System.Drawing.Point(12, 12);
            this.labelService.Name = "labelService";
            this.labelService.Size = new System.Drawing.Size(396, 80);
            this.labelService.TabIndex = 0;
            // 
            // btnUninstall
            // 
            this.btnUninstall.Font = new System.Drawing.Font("Arial", 9F);
            this.btnUninstall.Location = new System.Drawing.Point(202, 100);
            this.btnUninstall.Name = "btnUninstall";
            this.btnUninstall.Size = new System.Drawing.Size(100, 23);
            this.btnUninstall.TabIndex = 1;
            this.btnUninstall.Text = "Uninstall";
            this.btnUninstall.Click += new System.EventHandler(this.btnUninstall_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Font = new System.Drawing.Font("Arial", 9F);
            this.btnCancel.Location = new System.Drawing.Point(308, 100);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // LanvalinSchedulerUninstall
            // 
            this.ClientSize = new System.Drawing.Size(420, 135);
            this.Controls.Add(this.labelService);
            this.Controls.Add(this.btnUninstall);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "LanvalinSchedulerUninstall";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Uninstall Lanvalin Scheduler";
            this.ResumeLayout(false);
        }
        #endregion

        private void btnUninstall_Click(object sender, EventArgs e)
        {
            try
            {
                SetupUtils.RemoveService(serviceName, installPath);
                MessageBox.Show(this, "Lanvalin Scheduler has been successfully uninstalled.", "Uninstall",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                Close();
            }
            catch (Exception ex)
            {
                // On failure, such as the service not reaching Stop within its wait or sc refusing
                // the delete, the message is shown and the form stays open, so the user can retry
                // or cancel.
                MessageBox.Show(this, ex.Message, "Uninstall", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
