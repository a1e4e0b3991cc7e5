/*
 * Runs a five-page installer wizard for the scheduler Windows service. The first Next fills the
 * service list. Leaving the location page checks the folder and derives the service name. Leaving
 * the confirm page writes the embedded archives, filters the embedded manifest and starts a
 * BackgroundWorker. That worker stops any existing service, extracts the files, grants LOCAL
 * SERVICE rights, installs or re-points the service, checks the manifest's files, writes registry
 * entries and moves to the last page; its UI work goes through Invoke with the private delegates,
 * and fatal errors show a message and close the form.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using System.Text;
using System.IO;
using System.Security.Principal;
using Microsoft.Win32;
using WizardTab;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Management;
using System.Security.AccessControl;
using System.DirectoryServices;
using System.Web;

using Microsoft.Web.Administration;

using System.IO.Compression;

namespace CompleteSetup
{
    /// <summary>
    /// Wizard that installs the Lanvalin Scheduler windows service.
    /// </summary>
    public class LanvalinSchedulerSetup : WizardTab.WizardForm
    {
        public LanvalinSchedulerSetup()
        {
            // Each base-class control is moved to index 0 of the form's control list, in this
            // order, so the last call (btnCancel) ends at the front. This is done before
            // InitializeComponent adds the designer's controls.
            this.Controls.SetChildIndex(WizardLogo, 0);
            this.Controls.SetChildIndex(btnNext, 0);
            this.Controls.SetChildIndex(btnBack, 0);
            this.Controls.SetChildIndex(WizardTitle, 0);
            this.Controls.SetChildIndex(WizardControl1, 0);
            this.Controls.SetChildIndex(btnCancel, 0);
            InitializeComponent();

            //
            //Welcome
            //
            this.WizardControl1.HideTabs = true;
            // Starts on the welcome page, whatever page the base class or designer selected.
            WizardControl1.MoveFirst();
            // This runs after InitializeComponent, so it replaces the text that the designer
            // loaded into label1 from resources.
            this.label1.Text = "WARNING: This computer program is protected by copyright law and international treaties. Unautharized duplication or distribution of this program, or any portion of it, may result in severe civil or criminal penalties, and will be prosecuted to the maximum extent possible under the law.";
        }

        #region Declarations

        /// <summary>
        /// Pages two to five of the wizard, in order: location, confirm, progress and finish.
        /// </summary>
        protected WizardTab.WizardTabPage tabPage2;
        protected WizardTab.WizardTabPage tabPage3;
        protected WizardTab.WizardTabPage tabPage4;
        protected WizardTab.WizardTabPage tabPage5;

        private System.Windows.Forms.Button Browse;
        private System.Windows.Forms.TextBox txtFolderPath;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label labelServicesFor;
        private System.Windows.Forms.Label labelFolder;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbJustme;
        private System.Windows.Forms.RadioButton rbEveryOne;
        private System.Windows.Forms.Label labelFinish;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labelInstall;
        private System.Windows.Forms.Label labelFileCopyStatus;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label4;
        private Label label9;
        private Label label10;
        private ComboBox cmbServices;
        private Label label15;
        private Label label6;
        private Label label16;
        private TextBox txtServiceName;


        /// <summary>
        /// CopyFiles compares these with the name it builds from each embedded resource, which
        /// starts with a backslash, so each entry keeps its leading backslash. A listed file is
        /// skipped only when it already exists in the install folder.
        /// </summary>
        private string[] doNotOverWrite = new string[] { @"\eWebReportsScheduler.xml", @"\Monitoring.sqlite" };  
        /// <summary>
        /// Written by the folder dialog's own thread and read by Browse_Click after Join. Empty
        /// means no folder was chosen.
        /// </summary>
        private string selectedPath = String.Empty;
        /// <summary>
        /// True until the first Next fills the services combo. Filling it again would add every
        /// item a second time.
        /// </summary>
        private bool loadServices = true;
        /// <summary>
        /// Account shown on the confirm page. It starts as Everyone to match the radio button that
        /// is checked by default.
        /// </summary>
        private string serviceUser = "Everyone";
        /// <summary>
        /// Any key press on the tab control clears this, and a mouse press on Next or Back sets it
        /// again. Tab changes made while it is false are cancelled in WizardControl1_Deselecting.
        /// </summary>
        private bool isValidTabMove = true;
        /// <summary>
        /// Tells OnChange whether to write the "Files: n/max" text. It is false while the bar
        /// counts wait ticks instead of files.
        /// </summary>
        private bool showlabelFileCopyStatus = true;

        private System.ComponentModel.IContainer components;
        #endregion

        #region Form Properties

        /// <summary>
        /// Folder suggested for a new service, and restored when "New Scheduler Service" is picked
        /// again.
        /// </summary>
        private const string DEFAULT_INSTALL_PATH = @"C:\Program Files\Lanvalin\LanvalinScheduler";
        /// <summary>
        /// Used three ways: as the default service display name, as the folder name passed to
        /// CreateDirectories, and as the application prefix that selects manifest lines.
        /// </summary>
        private const string ROOT_FILE_PATH = "LanvalinScheduler";
        /// <summary>
        /// File name of the main archive inside the install folder. CopyFiles also opens a file
        /// with this name plus .tmp.
        /// </summary>
        private const string ZIP_FILE_NAME = "LanvalinScheduler.gZip";
        /// <summary>
        /// Sum of main and common entries, and the progress bar maximum while files are copied.
        /// </summary>
        private int totalFileCount;

        /// <summary>
        /// Resource folder and file name of the shared archive. They are used like ROOT_FILE_PATH
        /// and ZIP_FILE_NAME to find and write it.
        /// </summary>
        private String rootCommonFilePath = "LanvalinCommon";
        private String zipCommonFile = "LanvalinCommon.gZip";

        /// <summary>
        /// Created again on each UpdateService call. btnCancel_Click asks it to cancel.
        /// </summary>
        BackgroundWorker worker;

        /// <summary>
        /// Install folder, ending in a backslash once the location page passes. Every target path
        /// is built by plain string concatenation onto it.
        /// </summary>
        string filePath;
        /// <summary>
        /// Text from the service name box, used as the display name when the service is registered.
        /// </summary>
        string serviceDisplayName;
        /// <summary>
        /// Derived from the display name on the location page. Every service query, stop, start and
        /// registry write uses it.
        /// </summary>
        string serviceName;

        /// <summary>
        /// Entries of the main archive, in the order CopyFiles writes them.
        /// </summary>
        List<GZippedFile> filesInfoAr;

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LanvalinSchedulerSetup));
            this.tabPage2 = new WizardTab.WizardTabPage();
            this.label16 = new System.Windows.Forms.Label();
            this.txtServiceName = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.cmbServices = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbJustme = new System.Windows.Forms.RadioButton();
            this.rbEveryOne = new System.Windows.Forms.RadioButton();
            this.Browse = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.txtFolderPath = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tabPage3 = new WizardTab.WizardTabPage();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.labelServicesFor = new System.Windows.Forms.Label();
            this.labelFolder = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.tabPage4 = new WizardTab.WizardTabPage();
            this.labelInstall = new System.Windows.Forms.Label();
            this.labelFileCopyStatus = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.tabPage5 = new WizardTab.WizardTabPage();
            this.label10 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.labelFinish = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.WizardLogo)).BeginInit();
            this.WizardControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnNext
            // 
            this.btnNext.Enabled = false;
            this.btnNext.Font = new System.Drawing.Font("Arial", 9F);
            this.btnNext.Location = new System.Drawing.Point(388, 348);
            this.btnNext.Size = new System.Drawing.Size(100, 23);
            this.btnNext.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnNext_MouseDown);
            // 
            // btnBack
            // 
            this.btnBack.Enabled = false;
            this.btnBack.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBack.Location = new System.Drawing.Point(285, 348);
            this.btnBack.Size = new System.Drawing.Size(100, 23);
            this.btnBack.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnBack_MouseDown);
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
            this.WizardLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.WizardLogo.Image = global::CompleteSetup.Properties.Resources.LanvalinSchedulerServiceLogo;
            this.WizardLogo.Location = new System.Drawing.Point(400, 0);
            this.WizardLogo.Size = new System.Drawing.Size(95, 65);
            // 
            // WizardTitle
            // 
            this.WizardTitle.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.WizardTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.WizardTitle.Size = new System.Drawing.Size(400, 65);
            this.WizardTitle.Text = "Installation Completed";
            // 
            // WizardControl1
            // 
            this.WizardControl1.Controls.Add(this.tabPage2);
            this.WizardControl1.Controls.Add(this.tabPage3);
            this.WizardControl1.Controls.Add(this.tabPage4);
            this.WizardControl1.Controls.Add(this.tabPage5);
            this.WizardControl1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.WizardControl1.ItemSize = new System.Drawing.Size(71, 21);
            this.WizardControl1.Location = new System.Drawing.Point(0, 67);
            this.WizardControl1.Margin = new System.Windows.Forms.Padding(0);
            this.WizardControl1.Multiline = true;
            this.WizardControl1.Size = new System.Drawing.Size(494, 266);
            this.WizardControl1.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.WizardControl1_Deselecting);
            this.WizardControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WizardControl1_KeyDown);
            this.WizardControl1.Controls.SetChildIndex(this.tabPage5, 0);
            this.WizardControl1.Controls.SetChildIndex(this.tabPage4, 0);
            this.WizardControl1.Controls.SetChildIndex(this.tabPage3, 0);
            this.WizardControl1.Controls.SetChildIndex(this.tabPage2, 0);
            this.WizardControl1.Controls.SetChildIndex(this.tabPage1, 0);
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage1.Controls.Add(this.label9);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabPage1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tabPage1.Location = new System.Drawing.Point(4, 26);
            this.tabPage1.Size = new System.Drawing.Size(486, 236);
            this.tabPage1.Text = "Step I";
            this.tabPage1.Title = "Lanvalin Scheduler Setup Wizard";
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage2.Controls.Add(this.label16);
            this.tabPage2.Controls.Add(this.txtServiceName);
            this.tabPage2.Controls.Add(this.label15);
            this.tabPage2.Controls.Add(this.cmbServices);
            this.tabPage2.Controls.Add(this.label3);
            this.tabPage2.Controls.Add(this.label8);
            this.tabPage2.Controls.Add(this.groupBox1);
            this.tabPage2.Controls.Add(this.Browse);
            this.tabPage2.Controls.Add(this.label6);
            this.tabPage2.Controls.Add(this.txtFolderPath);
            this.tabPage2.Controls.Add(this.label7);
            this.tabPage2.Font = new System.Drawing.Font("Arial", 9F);
            this.tabPage2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tabPage2.Location = new System.Drawing.Point(4, 26);
            this.tabPage2.Margin = new System.Windows.Forms.Padding(0);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(640, 290);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Step II";
            this.tabPage2.Title = "Select Installation Location";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Font = new System.Drawing.Font("Arial", 9F);
            this.label16.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.label16.Location = new System.Drawing.Point(8, 104);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(86, 17);
            this.label16.TabIndex = 43;
            this.label16.Text = "Service Name";
            // 
            // txtServiceName
            // 
            this.txtServiceName.Font = new System.Drawing.Font("Arial", 9F);
            this.txtServiceName.Location = new System.Drawing.Point(8, 121);
            this.txtServiceName.Name = "txtServiceName";
            this.txtServiceName.Size = new System.Drawing.Size(390, 24);
            this.txtServiceName.TabIndex = 42;
            this.txtServiceName.Text = ROOT_FILE_PATH;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Font = new System.Drawing.Font("Arial", 9F);
            this.label15.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.label15.Location = new System.Drawing.Point(8, 61);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(49, 17);
            this.label15.TabIndex = 41;
            this.label15.Text = "Service";
            // 
            // cmbServices
            // 
            this.cmbServices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServices.Font = new System.Drawing.Font("Arial", 9F);
            this.cmbServices.FormattingEnabled = true;
            this.cmbServices.Location = new System.Drawing.Point(8, 78);
            this.cmbServices.Name = "cmbServices";
            this.cmbServices.Size = new System.Drawing.Size(390, 25);
            this.cmbServices.TabIndex = 40;
            this.cmbServices.SelectedIndexChanged += new System.EventHandler(this.cmbServices_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial", 9F);
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.label3.Location = new System.Drawing.Point(8, 40);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(474, 17);
            this.label3.TabIndex = 39;
            this.label3.Text = "To install to this location, click \"Next\". To install to a different location, e" +
                "nter it below.";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.label8.Location = new System.Drawing.Point(8, 188);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(397, 17);
            this.label8.TabIndex = 38;
            this.label8.Text = "Install Lanvalin Scheduler for yourself, or for anyone uses this computer:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbJustme);
            this.groupBox1.Controls.Add(this.rbEveryOne);
            this.groupBox1.Location = new System.Drawing.Point(8, 198);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(163, 36);
            this.groupBox1.TabIndex = 37;
            this.groupBox1.TabStop = false;
            // 
            // rbJustme
            // 
            this.rbJustme.AutoSize = true;
            this.rbJustme.Location = new System.Drawing.Point(87, 10);
            this.rbJustme.Name = "rbJustme";
            this.rbJustme.Size = new System.Drawing.Size(67, 21);
            this.rbJustme.TabIndex = 1;
            this.rbJustme.TabStop = true;
            this.rbJustme.Text = "Just me";
            this.rbJustme.UseVisualStyleBackColor = true;
            this.rbJustme.CheckedChanged += new System.EventHandler(this.rbJustme_CheckedChanged);
            // 
            // rbEveryOne
            // 
            this.rbEveryOne.AutoSize = true;
            this.rbEveryOne.Checked = true;
            this.rbEveryOne.Location = new System.Drawing.Point(6, 10);
            this.rbEveryOne.Name = "rbEveryOne";
            this.rbEveryOne.Size = new System.Drawing.Size(78, 21);
            this.rbEveryOne.TabIndex = 0;
            this.rbEveryOne.TabStop = true;
            this.rbEveryOne.Text = "Everyone";
            this.rbEveryOne.UseVisualStyleBackColor = true;
            this.rbEveryOne.CheckedChanged += new System.EventHandler(this.rbEveryOne_CheckedChanged);
            // 
            // Browse
            // 
            this.Browse.Font = new System.Drawing.Font("Arial", 9F);
            this.Browse.Location = new System.Drawing.Point(402, 161);
            this.Browse.Name = "Browse";
            this.Browse.Size = new System.Drawing.Size(80, 24);
            this.Browse.TabIndex = 36;
            this.Browse.Text = "Browse";
            this.Browse.UseVisualStyleBackColor = true;
            this.Browse.Click += new System.EventHandler(this.Browse_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Arial", 9F);
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.label6.Location = new System.Drawing.Point(8, 20);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(378, 17);
            this.label6.TabIndex = 31;
            this.label6.Text = "The installer will install the Lanvalin Scheduler to the following folder.";
            // 
            // txtFolderPath
            // 
            this.txtFolderPath.Font = new System.Drawing.Font("Arial", 9F);
            this.txtFolderPath.Location = new System.Drawing.Point(8, 161);
            this.txtFolderPath.Name = "txtFolderPath";
            this.txtFolderPath.Size = new System.Drawing.Size(390, 24);
            this.txtFolderPath.TabIndex = 33;
            this.txtFolderPath.Text = DEFAULT_INSTALL_PATH;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Arial", 9F);
            this.label7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.label7.Location = new System.Drawing.Point(8, 145);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(43, 17);
            this.label7.TabIndex = 34;
            this.label7.Text = "Folder";
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage3.Controls.Add(this.label11);
            this.tabPage3.Controls.Add(this.label12);
            this.tabPage3.Controls.Add(this.labelServicesFor);
            this.tabPage3.Controls.Add(this.labelFolder);
            this.tabPage3.Controls.Add(this.label13);
            this.tabPage3.Controls.Add(this.label14);
            this.tabPage3.Location = new System.Drawing.Point(4, 26);
            this.tabPage3.Margin = new System.Windows.Forms.Padding(0);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(640, 290);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Step III";
            this.tabPage3.Title = "Confirm Installation";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Arial", 9F);
            this.label11.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.label11.Location = new System.Drawing.Point(37, 123);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(101, 17);
            this.label11.TabIndex = 59;
            this.label11.Text = "Run Services for:";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Arial", 9F);
            this.label12.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.label12.Location = new System.Drawing.Point(37, 99);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(46, 17);
            this.label12.TabIndex = 57;
            this.label12.Text = "Folder:";
            // 
            // labelServicesFor
            // 
            this.labelServicesFor.AutoSize = true;
            this.labelServicesFor.Font = new System.Drawing.Font("Arial", 9F);
            this.labelServicesFor.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.labelServicesFor.Location = new System.Drawing.Point(146, 123);
            this.labelServicesFor.Name = "labelServicesFor";
            this.labelServicesFor.Size = new System.Drawing.Size(42, 17);
            this.labelServicesFor.TabIndex = 55;
            this.labelServicesFor.Text = "label7";
            // 
            // labelFolder
            // 
            this.labelFolder.AutoSize = true;
            this.labelFolder.Font = new System.Drawing.Font("Arial", 9F);
            this.labelFolder.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.labelFolder.Location = new System.Drawing.Point(146, 99);
            this.labelFolder.Name = "labelFolder";
            this.labelFolder.Size = new System.Drawing.Size(42, 17);
            this.labelFolder.TabIndex = 54;
            this.labelFolder.Text = "label6";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new System.Drawing.Font("Arial", 9F);
            this.label13.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.label13.Location = new System.Drawing.Point(8, 40);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(204, 17);
            this.label13.TabIndex = 53;
            this.label13.Text = "Click \"Next\" to start the installation.";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Font = new System.Drawing.Font("Arial", 9F);
            this.label14.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.label14.Location = new System.Drawing.Point(8, 20);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(375, 17);
            this.label14.TabIndex = 52;
            this.label14.Text = "The installer is ready to install Lanvalin Scheduler on your computer.";
            // 
            // tabPage4
            // 
            this.tabPage4.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage4.Controls.Add(this.labelInstall);
            this.tabPage4.Controls.Add(this.labelFileCopyStatus);
            this.tabPage4.Controls.Add(this.progressBar1);
            this.tabPage4.Location = new System.Drawing.Point(4, 26);
            this.tabPage4.Margin = new System.Windows.Forms.Padding(0);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new System.Drawing.Size(640, 290);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "Step IV";
            this.tabPage4.Title = "Installation is in progress";
            // 
            // labelInstall
            // 
            this.labelInstall.AutoSize = true;
            this.labelInstall.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.labelInstall.Location = new System.Drawing.Point(48, 66);
            this.labelInstall.Name = "labelInstall";
            this.labelInstall.Size = new System.Drawing.Size(130, 17);
            this.labelInstall.TabIndex = 40;
            this.labelInstall.Text = "Copy Progress Status.";
            this.labelInstall.MaximumSize = new System.Drawing.Size(368, 30);
            this.labelInstall.AutoEllipsis = true;
            this.labelInstall.AutoSize = true;
            // 
            // labelFileCopyStatus
            // 
            this.labelFileCopyStatus.AutoSize = true;
            this.labelFileCopyStatus.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.labelFileCopyStatus.Location = new System.Drawing.Point(48, 123);
            this.labelFileCopyStatus.Name = "labelFileCopyStatus";
            this.labelFileCopyStatus.Size = new System.Drawing.Size(0, 17);
            this.labelFileCopyStatus.TabIndex = 39;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(51, 97);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(368, 23);
            this.progressBar1.TabIndex = 38;
            // 
            // tabPage5
            // 
            this.tabPage5.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage5.Controls.Add(this.label10);
            this.tabPage5.Controls.Add(this.label4);
            this.tabPage5.Controls.Add(this.label5);
            this.tabPage5.Controls.Add(this.labelFinish);
            this.tabPage5.Location = new System.Drawing.Point(4, 26);
            this.tabPage5.Margin = new System.Windows.Forms.Padding(0);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Size = new System.Drawing.Size(640, 290);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "Step V";
            this.tabPage5.Title = "Installation Completed";
            // 
            // label10
            // 
            this.label10.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(46)))), ((int)(((byte)(255)))));
            this.label10.Location = new System.Drawing.Point(7, 125);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(457, 51);
            this.label10.TabIndex = 38;
            this.label10.Text = "Please verify Lanvalin Scheduler has access through your server\'s firewall for commun" +
                "ication with the Lanvalin Application.";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.label4.Location = new System.Drawing.Point(8, 25);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(397, 17);
            this.label4.TabIndex = 37;
            this.label4.Text = "Please refer to Installation Guide for Scheduling Service configuration.";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Arial", 9F);
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.label5.Location = new System.Drawing.Point(8, 200);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(119, 17);
            this.label5.TabIndex = 35;
            this.label5.Text = "Click \"Finish\" to exit.";
            // 
            // labelFinish
            // 
            this.labelFinish.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.labelFinish.Location = new System.Drawing.Point(8, 56);
            this.labelFinish.Name = "labelFinish";
            this.labelFinish.Size = new System.Drawing.Size(450, 60);
            this.labelFinish.TabIndex = 0;
            this.labelFinish.Text = "Completed";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 9F);
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.label1.Location = new System.Drawing.Point(7, 157);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(473, 74);
            this.label1.TabIndex = 37;
            this.label1.Text = resources.GetString("label1.Text");
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Arial", 9F);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
            this.label2.Location = new System.Drawing.Point(8, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(468, 36);
            this.label2.TabIndex = 36;
            this.label2.Text = "This will guide you through the steps required to install the Lanvalin Scheduler win" +
                "dows service on your computer.";
            // 
            // label9
            // 
            this.label9.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(46)))), ((int)(((byte)(255)))));
            this.label9.Location = new System.Drawing.Point(7, 77);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(468, 56);
            this.label9.TabIndex = 38;
            this.label9.Text = "Please disable your antivirus software. Antivirus software can interfere with this" +
                " installation.";
            // 
            // LanvalinSchedulerSetup
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(492, 380);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "LanvalinSchedulerSetup";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Lanvalin Scheduler Setup";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.LanvalinSchedulerSetup_FormClosed);
            this.Load += new System.EventHandler(this.LanvalinSchedulerSetup_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.MainForm_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.WizardLogo)).EndInit();
            this.WizardControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
               
        #region Form Events
       
        /// <summary>
        /// This is the first method invoked when the MainForm loads
        /// Parameter - Event Object and Event Args
        /// Returns Void
        /// </summary> 
        private void LanvalinSchedulerSetup_Load(object sender, EventArgs e)
        {
            // Hides the page tabs, so pages change only through the wizard buttons.
            WizardControl1.HideTabs = true;
        }

        protected override void Dispose(bool disposing)
        {
            // Only managed disposal releases the designer container; the base class handles the
            // rest in both cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Validates and processes the current step when the wizard moves forward.
        /// </summary> 
        protected override void OnWizMoveNext(WizardControl pWizard, WizardTabPage pTabPage, CancelEventArgs eCancel)
        {
            // Every forward move puts back the Cancel caption.
            btnCancel.Text = "Cancel";
            if (loadServices)
            {
                // Runs on the first Next, which leaves the welcome page, so the location page
                // opens with the services combo already filled.
                GetExistingSchedulerServices();
                loadServices = false;
            }
            // SelectedIndex is the page being left. Adding one gives its page number, so case 2
            // handles the location page, case 3 the confirm page, case 4 the progress page and
            // case 5 the finish page.
            switch (pWizard.SelectedIndex + 1)
            {
                case 2:     // Get Input : this is step 1 in the wizard framework . Step 0 is the Welcome Screen

                    try
                    {
                        // Each failed check below shows a message and calls MoveBack, which
                        // returns the wizard to the location page.
                        if (txtFolderPath.Text == String.Empty)
                        {
                            MessageBox.Show(this, "Physical path could not be empty", "Required Information",
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            WizardControl1.MoveBack();
                            return;
                        }
                            
                        // The confirm page shows the trimmed path as typed, before quotes are
                        // removed.
                        labelFolder.Text = txtFolderPath.Text.Trim();
						serviceDisplayName = txtServiceName.Text;
						// The Windows service name always starts with "eWebReportsScheduler". Any
						// other display name is added after an underscore, so "Reports" gives
						// "eWebReportsScheduler_Reports", and the default "LanvalinScheduler"
						// gives "eWebReportsScheduler_LanvalinScheduler".
						serviceName = "eWebReportsScheduler";
                        if (serviceDisplayName != "eWebReportsScheduler")
                        {
                            serviceName = serviceName + "_" + serviceDisplayName;
                        }
                            
                        // Example: a typed value of "C:\Data\Svc" with quotes and spaces becomes
                        // C:\Data\Svc\ after trimming spaces, stripping the quotes and adding a
                        // trailing backslash.
                        string folderPath = txtFolderPath.Text.Trim();
                        folderPath = folderPath.Trim(new char[] {'"'});
                        if (!(folderPath.EndsWith(@"\")))
                        {
                            folderPath = folderPath + @"\";
                        }
                        filePath = folderPath;

                        // The check runs on the normalised path, trailing backslash included.
                        if (!SetupUtils.IsValidPath(filePath))
                        {
                            MessageBox.Show(this, "Invalid folder; Illegal characters in path.", "Required Information",
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            WizardControl1.MoveBack();
                            return;
                        }


                        // Only a new service needs a folder that does not exist yet and an unused
                        // service name. Choosing an existing service reinstalls into its current
                        // folder under its current name.
                        if (cmbServices.Text == "New Scheduler Service")
                        {
                            if (InstallationPathExists(filePath))
                            {
                                MessageBox.Show(this, "Physical path already exists. Please choose a new location.", "Required Information",
                                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                WizardControl1.MoveBack();
                                return;
                            }
                            // The derived service name is checked, not the display name typed in
                            // the box.
                            if (ServiceNameExists(serviceName))
                            {
                                MessageBox.Show(this, "Service name already exists. Please choose a new service name.", "Required Information",
                                   MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                WizardControl1.MoveBack();
                                return;
                            }
                        }

                        // The confirm page shows whichever account the radio buttons last chose.
                        labelServicesFor.Text = serviceUser;

                        break;
                    }
                    catch (Exception ex)
                    {
                        // Any exception during validation sends the wizard back to the location
                        // page.
                        MessageBox.Show(this, ex.Message, "Install Error",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        WizardControl1.MoveBack();
                        break;
                    }

                case 3:     // Data Validation and Saving Here
                    try
                    {
                        // Next and Back stay disabled for the whole copy. UpdateService only
                        // starts the worker and returns, and the worker later moves the wizard to
                        // the finish page itself.
                        Cursor.Current = Cursors.WaitCursor;
                        WizardControl1.AllowNext = false;
                        WizardControl1.AllowBack = false;
                        UpdateService();
                        break;
                    }
                    catch (Exception ex)
                    {
                        // If setup fails before the worker starts, the finish page gets the
                        // failure text and title.
                        Cursor.Current = Cursors.Default;
                        labelFinish.Text = "Lanvalin Scheduler Installation was Unsuccessful.";
                        tabPage5.Title = "Installation Unsuccessful";
                        MessageBox.Show(this, ex.Message, "Install Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        WizardControl1.AllowBack = false;
                        break;
                    }
                    finally
                    {
                        Cursor.Current = Cursors.Default;
                    }
                    

                // Reached when the worker moves past the progress page. Next becomes Finish,
                // Cancel is hidden and going back is blocked.
                case 4:
                    btnNext.Text = "Finish";
                    btnNext.Enabled = true;
                    btnCancel.Visible = false;
                    WizardControl1.AllowNext = true;
                    WizardControl1.AllowBack = false;
                    break;

                case 5:
                    // Finish shows every open form of the application again, then closes the
                    // wizard.
                    foreach (Form f in Application.OpenForms) 
                    { 
                        f.Show(); 
                    }
                    Close();
                    break;
                    
            }
        }
        #endregion

        #region Custom Methods
        /// <summary>
        /// The folder dialog runs on a new STA thread because it needs a single-threaded apartment.
        /// The UI thread waits on Join, so selectedPath is complete before it is read. A cancelled
        /// dialog leaves the typed path as it was.
        /// </summary>
        private void Browse_Click(object sender, EventArgs e)
        {
            selectedPath = String.Empty;
            Thread th = new Thread(BrowseDialog);
            th.SetApartmentState(ApartmentState.STA);
            th.Start();
            th.Join();
            if (!String.IsNullOrEmpty(selectedPath))
            {
                txtFolderPath.Text = selectedPath;
            }
        }

        private void BrowseDialog()
        {
            using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
            {
                // There is no starting selection, the root is the desktop and the new-folder
                // button is hidden, so only an existing folder can be picked.
                folderBrowserDialog.SelectedPath = null;
                folderBrowserDialog.RootFolder = Environment.SpecialFolder.Desktop;
                folderBrowserDialog.ShowNewFolderButton = false;
                
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    selectedPath = folderBrowserDialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Fills the combo with "New Scheduler Service" at index 0 and then the display name of
        /// each installed service whose service name contains the prefix. The first service found
        /// is selected; with none, the new-service item is selected.
        /// </summary>
        private void GetExistingSchedulerServices()
        {
            try
            {
                ServiceController[] servicesList = ServiceController.GetServices();
                string newService = "New Scheduler Service";
                bool isFirstItem = true;
                cmbServices.Items.Add(newService);
                foreach (ServiceController svcMain in servicesList)
                {
                    // The match tests the service name, but the item text is the display name.
                    // cmbServices_SelectedIndexChanged maps the display name back to a service.
                    if (svcMain.ServiceName.Contains("eWebReportsScheduler"))
                    {
                        cmbServices.Items.Add(svcMain.DisplayName);
                        if (isFirstItem)
                        {
                            isFirstItem = false;
                            // Setting SelectedIndex raises SelectedIndexChanged, which loads that
                            // service's name and folder into the page and locks the fields.
                            cmbServices.SelectedIndex =  cmbServices.FindString(svcMain.DisplayName); 
                        }
                    }
                }
                if (isFirstItem)
                {
                    cmbServices.SelectedIndex = cmbServices.FindString(newService);
                }
            }
            catch (System.Exception ex)
            {
                // If the list cannot be read, the combo holds only what was added before the
                // error, and nothing may be selected.
                MessageBox.Show(this, "Unable to read Windows Services list:" + System.Environment.NewLine
                    + ex.Message);
            }
        }

        /// <summary>
        /// Compares each installed service name with == (ordinal and case-sensitive). If the list
        /// cannot be read, a message is shown and false is returned, so the new-service check
        /// passes.
        /// </summary>
        private bool ServiceNameExists(string svcName)
        {
            bool returnValue = false;
            try
            {
                ServiceController[] servicesList = ServiceController.GetServices();
                
                foreach (ServiceController svcMain in servicesList)
                {
                    if (svcMain.ServiceName == svcName)
                    {
                        returnValue = true;
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(this, "Unable to read Windows Services list:" + System.Environment.NewLine
                    + ex.Message);
            }
            return returnValue;
        }

        /// <summary>
        /// Gives the result of Directory.Exists. A path that names a file rather than a folder
        /// returns false.
        /// </summary>
        private bool InstallationPathExists(string path)
        {
            bool pathExists = true;
            if (!Directory.Exists(path))
            {
                pathExists = false;
            }
            return pathExists;
        }

        /// <summary>
        /// Runs on the UI thread when the confirm page is left. It writes both embedded archives
        /// into the install folder, reads their entry lists, filters the manifest, sizes the
        /// progress bar and starts the worker, then returns at once. Every embedded resource is
        /// opened, but only the two archive names are written.
        /// </summary>
        public void UpdateService()
        {
            try
            {
                totalFileCount = 0;
                progressBar1.Minimum = 0;
                Assembly asmb = Assembly.GetExecutingAssembly();
                string[] resources = asmb.GetManifestResourceNames();
                foreach (var item in resources)
                {
                    Stream stream = asmb.GetManifestResourceStream(item);
                    if (item.Contains("CompleteSetup.LanvalinScheduler.LanvalinScheduler.gZip"))
                    {
                        SetupUtils.CopyFilesFromStream(stream, filePath + ZIP_FILE_NAME);
                    }
                    if (item.Contains("CompleteSetup." + rootCommonFilePath + "." + zipCommonFile))
                    {
                        SetupUtils.CopyFilesFromStream(stream, filePath + zipCommonFile);
                    }
                }

                // Prepare Worker For Copying File.
                this.filesInfoAr = GZip.GetCompressedFiles(filePath, filePath, ZIP_FILE_NAME, false);
                // Both lists must exist before ExtractCommonFilesList, which changes the common
                // entries' relative paths in place.
                commonFilesInfoAr = GZip.GetCompressedFiles(filePath, filePath, zipCommonFile, false);

                // Uses the scheduler folder name as the application prefix that keeps manifest
                // lines and retargets shared files.
                ExtractCommonFilesList(ROOT_FILE_PATH);

                // Skipped common entries never advance the counter, so the bar can finish below
                // this maximum.
                totalFileCount = this.filesInfoAr.Count + commonFilesInfoAr.Count;
                progressBar1.Maximum = totalFileCount;
                
                worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(CopyFiles);
                worker.ProgressChanged += new ProgressChangedEventHandler(CopyFilesProgressChanged);
                worker.WorkerReportsProgress = true;
                worker.WorkerSupportsCancellation = true;
                // The count is passed as the worker argument, but CopyFiles takes all its data
                // from fields.
                worker.RunWorkerAsync(totalFileCount);
            }
            catch (Exception ex)
            {
                // Invoke spreads the outer array over the delegate's parameters, so
                // RaiseThreadException receives the inner one-element array. It shows the message
                // and closes the wizard.
                object[] myObjAry = new object[1];
                myObjAry[0] = new object[] { ex.Message };

                this.WizardControl1.Invoke(new RaiseException(RaiseThreadException), myObjAry);
            }
        }

        /// <summary>
        /// Only manifest lines that contain "&lt;application&gt;\" are kept in the new
        /// eWebReportsManifest.txt. A line starting with "LanvalinCommon\" is split on '|'. Its
        /// last piece is taken as the file name, and the first piece starting with
        /// "&lt;application&gt;\" is taken as the target folder.
        /// </summary>
        private void ExtractCommonFilesList(string application)
        {
            StreamReader sr = null;
            TextWriter tw = null;
            
            try
            {
                if (File.Exists(this.filePath + "eWebReportsManifest.txt"))
                {
                    File.Delete(this.filePath + "eWebReportsManifest.txt");
                }

                List<string> lstFilesToInstall = new List<string>();
                // The embedded manifest is written to a .tmp file, read line by line and deleted
                // in finally. Only the filtered copy stays in the folder, for CheckReqFilesToCopy
                // to read later.
                SetupUtils.CopyFilesFromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("CompleteSetup.eWebReportsManifest.txt"),
                    this.filePath + "eWebReportsManifest.txt.tmp");
                
                sr = File.OpenText(this.filePath + "eWebReportsManifest.txt.tmp");
                tw = new StreamWriter(this.filePath + "eWebReportsManifest.txt");                

                string s = sr.ReadLine();

                while (s != null)
                {
                    // Lines without the application prefix are dropped. The other lines are
                    // written out, and only lines from the common folder are rewritten first.
                    if (s.Contains(application + @"\"))
                    {
                        if (s.StartsWith(@"LanvalinCommon\"))
                        {
                            // Example with the pieces "LanvalinCommon\", "<application>\bin\" and
                            // "a.dll": the last piece is the file name, and the second piece is
                            // the target folder because it starts with the application prefix.
                            string[] lineParts = s.Split('|');
                            foreach (string linePart in lineParts)
                            {
                                if(linePart.StartsWith(application + @"\"))
                                {
                                    // Only the first common entry whose file name matches is
                                    // retargeted. Later entries with the same file name keep their
                                    // archive path, are absent from lstFilesToInstall and so are
                                    // skipped at copy time.
                                    foreach (GZippedFile item in commonFilesInfoAr)
                                    {
                                        if (Path.GetFileName(item.RelativePath) == lineParts[lineParts.Length - 1])
                                        {
                                            // The application prefix is removed, so the path
                                            // starts with a backslash. For example,
                                            // "LanvalinScheduler\bin\" plus "a.dll" gives
                                            // "\bin\a.dll". This is why the copy loop adds it to
                                            // filePath only after trimming that path's trailing
                                            // backslash.
                                            item.RelativePath = linePart.Replace(application, "") + lineParts[lineParts.Length - 1];
                                            lstFilesToInstall.Add(item.RelativePath);
                                            // The line becomes folder piece plus file name, for
                                            // example "<application>\bin\a.dll", which is the form
                                            // CheckReqFilesToCopy strips and checks.
                                            s = linePart + lineParts[lineParts.Length - 1];
                                            break;
                                        }
                                    }

                                    // Only the first piece with the application prefix is used,
                                    // even if more pieces carry it.
                                    break;
                                }
                            }
                        }

                        // A common line that matched no entry is written exactly as it was read.
                        tw.WriteLine(s);
                    }

                    s = sr.ReadLine();
                }

                // CopyFiles writes only the common entries whose rewritten path is in this list.
                this.commonInstallFiles = lstFilesToInstall;
                return;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Both files are closed before the .tmp file is deleted, and this also runs when
                // reading fails.
                tw?.Close();
                tw?.Dispose();

                sr?.Close();
                sr?.Dispose();

                File.Delete(this.filePath + "eWebReportsManifest.txt.tmp");
            }
        }

        /// <summary>
        /// Its single string parameter selects the ScheduleServiceFinish overload that takes a
        /// folder name.
        /// </summary>
        private delegate void CreateServiceDelegate(string str);


        /// <summary>
        /// Service state read once before anything is stopped. It decides whether the service is
        /// started again after an update, and which finish text a stopped service gets.
        /// </summary>
        private ServiceState initialStatus;
        /// <summary>
        /// Entries of the shared archive. Their RelativePath is rewritten by ExtractCommonFilesList
        /// before copying.
        /// </summary>
        List<GZippedFile> commonFilesInfoAr;
        /// <summary>
        /// Rewritten common paths, such as \bin\a.dll, that may be written into the install folder.
        /// </summary>
        List< String> commonInstallFiles;

        /// <summary>
        /// Runs on the worker thread, so every UI change goes through Invoke. Steps, in order: stop
        /// an existing service, copy and extract files, extract the bundled zip, install or update
        /// the service and wait, choose the finish text, check the files, write registry entries
        /// and move on. Cancellation is checked only in the stop wait, the two copy loops and
        /// before the service step.
        /// </summary>
        private void CopyFiles(object sender, DoWorkEventArgs e)
        {
            try
            {
                initialStatus = WindowsServiceInstaller.GetServiceStatus(serviceName);
                bool isNewInstall = false;
                FileStream fsStream1 = null;
                FileStream fsStream2 = null;


                this.WizardControl1.Invoke(new ChangeLabel(SetLabelFileCopy));
                // One counter serves both archive loops. It starts at 1, so the first file reports
                // 1 of totalFileCount.
                int i = 1;
                ServiceState status = WindowsServiceInstaller.GetServiceStatus(serviceName);
                // A found service in any known state is stopped first. NotFound or Unknown counts
                // as a new install.
                if (status != ServiceState.NotFound && status != ServiceState.Unknown)
                {
                    this.WizardControl1.Invoke(new ChangeLabel(SetLabelStopService));
                    WindowsServiceInstaller.StopService(serviceName);
                    // The bar switches to 0..120 wait ticks, and the file counter text is hidden.
                    this.WizardControl1.Invoke(new ProgressBarMaxDelegate(ProgressBarMax));

                    // Polls up to 121 times. Each poll takes one second while the service is not
                    // yet stopped; once it is stopped, the remaining ticks take 10 ms each. The
                    // wait lasts about two minutes at most, and the bar still reaches 120.
                    for (int intloop = 0; intloop <= 120; intloop++)
                    {
                        if ((sender as BackgroundWorker).CancellationPending)
                            return;
                        if (status == ServiceState.Stop)
                            System.Threading.Thread.Sleep(10);
                        else
                        {
                            System.Threading.Thread.Sleep(1000);
                            status = WindowsServiceInstaller.GetServiceStatus(serviceName);
                        }

                        if (this.InvokeRequired)
                        {
                            this.Invoke(new Change(OnChange), new object[] { intloop });
                        }

                        (sender as BackgroundWorker).ReportProgress(intloop);
                    }
                    // If the service is still not stopped, the finish page gets the failure text
                    // and the wizard moves there before any file is touched.
                    status = WindowsServiceInstaller.GetServiceStatus(serviceName);
                    
                    if (status != ServiceState.Stop)
                    {
                        this.WizardControl1.Invoke(new ChangeFinish(SetFinish), new object[] { "Lanvalin Scheduler Installation was Unsuccessful. Unable to stop Lanvalin Scheduler service at this time.", "Installation Unsuccessful" });
                        this.WizardControl1.Invoke(new WizardControlMoveNextCallback(WizardControlMoveNext));
                        return;
                    }

                }
                else
                {
                    isNewInstall = true;
                }

                this.WizardControl1.Invoke(new ChangeLabel(SetLabelFileCopy));
                // An existing folder goes through the clean-up helper before the folders are
                // created, so an update starts from what the helper leaves.
                if (Directory.Exists(filePath))
                {
                    SetupUtils.CleanSchedulerInstallDirectory(filePath);
                }

                SetupUtils.CreateDirectories(filePath, ROOT_FILE_PATH);
                
                Assembly asmb = Assembly.GetExecutingAssembly();
                // The bar goes back to counting files, and the counter text is shown again.
                this.WizardControl1.Invoke(new ProgressBarMaxDelegate(ProgressBarMaxFiles));
                string[] resources = asmb.GetManifestResourceNames();
                foreach (var item in resources)
                {
                    Stream stream = asmb.GetManifestResourceStream(item);
                    if (item.Contains("LanvalinScheduler."))
                    {
                        // Example: a resource named with the "CompleteSetup.LanvalinScheduler."
                        // prefix followed by x.xml gives \x.xml, the form that doNotOverWrite and
                        // ZIP_FILE_NAME are compared with.
                        string elementFileName = item.Replace("CompleteSetup.LanvalinScheduler.", @"\");
                        string outputFileName = filePath + elementFileName;
                        OperationalResult exportAction = OperationalResult.Success;
                        // The five-minute deadline bounds the loop. Each pass ends with break once
                        // the resource is handled, or rethrows to the outer handler.
                        TimeSpan span = new TimeSpan(0, 0, 5, 0);
                        DateTime endDateTime = DateTime.Now.Add(span);
                        while (DateTime.Compare(DateTime.Now, endDateTime) < 0)
                        {
                            try
                            {
                                bool canCopy = true;
                                foreach (string skipFile in doNotOverWrite)
                                {
                                    if ((skipFile == elementFileName) && (File.Exists(outputFileName)))
                                    {
                                        canCopy = false;
                                    }
                                }

                                if (canCopy)
                                {
                                    SetupUtils.CopyFilesFromStream(stream, outputFileName);
                                    // With its backslash removed, the name is compared with the
                                    // bare archive name. Only the main archive passes, and that
                                    // branch extracts both archives.
                                    if (elementFileName.Replace(@"\", "") == ZIP_FILE_NAME)
                                    {
                                        // Copy Main Files
                                        fsStream1 = new FileStream(filePath + "LanvalinScheduler.gZip.tmp", FileMode.Open, FileAccess.Read, FileShare.None);

                                        // Entries are written in list order from one open stream,
                                        // each taking its Length bytes. As the Seek in the common
                                        // loop shows, the stream position moves through the
                                        // entries in turn.
                                        foreach (GZippedFile itemEntry in this.filesInfoAr)
                                        {
                                            if ((sender as BackgroundWorker).CancellationPending)
                                                return;
                                            try
                                            {
                                                // An existing file is made writable and deleted
                                                // first, so a read-only copy from an earlier install
                                                // does not block the write.
                                                if (File.Exists(this.filePath + itemEntry.RelativePath))
                                                {
                                                    File.SetAttributes(this.filePath + itemEntry.RelativePath, FileAttributes.Normal);
                                                    File.Delete(this.filePath + itemEntry.RelativePath);
                                                }
                                                GZip.WriteToFile(fsStream1, itemEntry.Length, this.filePath + itemEntry.RelativePath, true, false);
                                            }
                                            catch
                                            {
                                                throw;
                                            }

                                            if (this.InvokeRequired)
                                            {
                                                this.Invoke(new Change(OnChange), new object[] { i });
                                            }

                                            (sender as BackgroundWorker).ReportProgress(i);
                                            // The 50 ms pause after each file adds up; for
                                            // example, 200 files add 10 seconds to the copy.
                                            System.Threading.Thread.Sleep(50);
                                            i++;
                                        }
                                        fsStream2 = new FileStream(filePath + zipCommonFile + ".tmp", FileMode.Open, FileAccess.Read, FileShare.None);
                                        // The trailing backslash is removed because the rewritten
                                        // common paths start with one. C:\Svc\ becomes C:\Svc, and
                                        // then C:\Svc\bin\a.dll.
                                        string destFolder = filePath.TrimEnd('\\');
                                        foreach (GZippedFile itemEntry in this.commonFilesInfoAr)
                                        {
                                            if ((sender as BackgroundWorker).CancellationPending)
                                                return;
                                            try
                                            {                                                
                                                if (File.Exists(destFolder + itemEntry.RelativePath))
                                                {
                                                    File.SetAttributes(destFolder + itemEntry.RelativePath, FileAttributes.Normal);
                                                    File.Delete(destFolder + itemEntry.RelativePath);
                                                }

                                                // Only common entries listed in the filtered
                                                // manifest are written. The others are skipped, and
                                                // the progress count does not change for them. A
                                                // skipped entry's bytes are passed over in the
                                                // stream, so the next entry reads its own.
                                                if (this.commonInstallFiles.Contains(itemEntry.RelativePath))
                                                {
                                                    GZip.WriteToFile(fsStream2, itemEntry.Length, destFolder + itemEntry.RelativePath, true, false);
                                                }
                                                else
                                                {
                                                    fsStream2.Seek(itemEntry.Length, SeekOrigin.Current);
                                                    continue;
                                                }
                                            }
                                            catch
                                            {
                                                throw;
                                            }

                                            if (this.InvokeRequired)
                                            {
                                                this.Invoke(new Change(OnChange), new object[] { i });
                                            }

                                            (sender as BackgroundWorker).ReportProgress(i);
                                            System.Threading.Thread.Sleep(50);
                                            i++;
                                        }
                                       
                                        // Runs on the UI thread after both archives are extracted.
                                        // The string argument selects the overload that grants
                                        // LOCAL SERVICE rights on the install folder.
                                        this.WizardControl1.Invoke(new CreateServiceDelegate(ScheduleServiceFinish), new object[] { filePath });

                                    }
                                }

                                exportAction = OperationalResult.Success;

                                break;
                            }
                            catch
                            {
                                throw;
                            }
                            finally
                            {
                                // Runs after each pass. Each stream that was opened is closed, and
                                // then its temporary file and its archive are deleted, on success
                                // or on error.
                                if (fsStream1 != null)
                                {
                                    fsStream1.Close();
                                    fsStream1.Dispose();
                                    fsStream1 = null;
                                    File.Delete(this.filePath + "LanvalinScheduler.gZip.tmp");
                                    File.Delete(this.filePath + ZIP_FILE_NAME);
                                }

                                if (fsStream2 != null)
                                {
                                    fsStream2.Close();
                                    fsStream2.Dispose();
                                    fsStream2 = null;
                                    File.Delete(this.filePath + zipCommonFile + ".tmp");
                                    File.Delete(this.filePath + zipCommonFile);
                                }
                            }
                        }

                        if (exportAction == OperationalResult.Failure)
                        {
                            MessageBox.Show("The process cannot access files. Because it is being used by another process.", "Install Failure", 
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            WizardControl1.Invoke(new WizardControlMoveNextCallback(WizardControlMoveNext));
                            return;
                        }
                    }
                }
                if ((sender as BackgroundWorker).CancellationPending)
                    return;
                this.WizardControl1.Invoke(new ChangeLabel(SetLabelInstallService));
                // The zip is expected in the install folder, among the files written above.
                string chromiumZipPath = Path.Combine(filePath, "chromium-win64.zip");
                InstallChromium(chromiumZipPath, filePath);

                status = WindowsServiceInstaller.GetServiceStatus(serviceName);
                // Status is read again after copying. A missing service is registered with the
                // executable in the install folder; an existing one only gets its executable path
                // updated.
                if (status == ServiceState.NotFound || status == ServiceState.Unknown)
                {
                    WindowsServiceInstaller.Install(serviceName, serviceDisplayName, filePath + "eWebReportsScheduler.exe");
                    this.WizardControl1.Invoke(new ChangeLabel(SetLabelInstallService));
                    (sender as BackgroundWorker).ReportProgress(0);
                    this.WizardControl1.Invoke(new ProgressBarMaxDelegate(ProgressBarMax));
                    // Same 121-tick wait as the stop loop. Once the new service reports Stop, each
                    // remaining tick takes only 10 ms.
                    for (int intloop = 0; intloop <= 120; intloop++)
                    {
                        if (status == ServiceState.Stop)
                            System.Threading.Thread.Sleep(10);
                        else
                        {
                            System.Threading.Thread.Sleep(1000);
                            status = WindowsServiceInstaller.GetServiceStatus(serviceName);
                        }

                        if (this.InvokeRequired)
                        {
                            this.Invoke(new Change(OnChange), new object[] { intloop });
                        }

                        (sender as BackgroundWorker).ReportProgress(intloop);
                    }

                    // The description is written straight into the service's registry key. If the
                    // key cannot be opened, the write is skipped.
                    RegistryKey oKey = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\" + serviceName, true);
                    if (oKey != null)
                    {
                        oKey.SetValue("Description", "Lanvalin Scheduler Windows Service");
                    }
                }
                else
                {
                    WindowsServiceInstaller.UpdateServicePath(serviceName, filePath + "eWebReportsScheduler.exe");
                    // Only a service that was not stopped before the update is started again. A
                    // service that was stopped stays stopped.
                    if (initialStatus != ServiceState.Stop)
                    {
                        WindowsServiceInstaller.StartService(serviceName);
                        this.WizardControl1.Invoke(new ChangeLabel(SetLabelStartService));
                        (sender as BackgroundWorker).ReportProgress(0);
                        this.WizardControl1.Invoke(new ProgressBarMaxDelegate(ProgressBarMax));
                        for (int intloop = 0; intloop <= 120; intloop++)
                        {
                            // Waits until the service reports Starting or Run, with the same tick
                            // timing as the other waits.
                            if (status == ServiceState.Starting || status == ServiceState.Run)
                                System.Threading.Thread.Sleep(10);
                            else
                            {
                                System.Threading.Thread.Sleep(1000);
                                status = WindowsServiceInstaller.GetServiceStatus(serviceName);
                            }

                            if (this.InvokeRequired)
                            {
                                this.Invoke(new Change(OnChange), new object[] { intloop });
                            }

                            (sender as BackgroundWorker).ReportProgress(intloop);
                        }

                    }
                }

                // Finish text follows the last status read. Example: updating a service that was
                // stopped keeps status and initialStatus at Stop, so the configure-and-start text
                // is shown. A running service that is still stopped after the restart shows
                // failure. States not listed keep the current text.
                switch (status)
                {
                    case ServiceState.Starting:
                        this.WizardControl1.Invoke(new ChangeFinish(SetFinish), new object[] { "Lanvalin Scheduler has been successfully Installed.", "Installation Complete" });
                        break;
                    case ServiceState.Run:
                        this.WizardControl1.Invoke(new ChangeFinish(SetFinish), new object[] { "Lanvalin Scheduler has been successfully Installed.", "Installation Complete" });
                        break;
                    case ServiceState.NotFound:
                        status = WindowsServiceInstaller.GetServiceStatus(serviceName);
                        this.WizardControl1.Invoke(new ChangeFinish(SetFinish), new object[] { "Lanvalin Scheduler Installation was Unsuccessful.", "Installation Unsuccessful" });
                        break;
                    case ServiceState.Unknown:
                        status = WindowsServiceInstaller.GetServiceStatus(serviceName);
                        this.WizardControl1.Invoke(new ChangeFinish(SetFinish), new object[] { "Lanvalin Scheduler Installation was Unsuccessful.", "Installation Unsuccessful" });
                        break;
                    case ServiceState.Stop:
                        if (isNewInstall || (initialStatus == ServiceState.Stop))
                        {
                            this.WizardControl1.Invoke(new ChangeFinish(SetFinish), new object[] { "Since this is the first time the Scheduling Service is installed," + System.Environment.NewLine +
                                "configure the service as described in the Installation Guide," + System.Environment.NewLine +
                                "and start the service.", "Installation Complete" });
                        }
                        else
                        {
                            status = WindowsServiceInstaller.GetServiceStatus(serviceName);
                            this.WizardControl1.Invoke(new ChangeFinish(SetFinish), new object[] { "Lanvalin Scheduler Installation was Unsuccessful.", "Installation Unsuccessful" });
                        }
                        break;
                }

                // Runs after the finish text is set, so a missing file overrides the title here
                // and the text through SetFinalLabel.
                if (CheckReqFilesToCopy(filePath, ROOT_FILE_PATH) == "Failure")
                {
                    this.WizardControl1.Invoke(new ChangeText(SetFinishTitle), new object[] { "Installation Unsuccessful" });
                }

                // The registry and Add/Remove Programs entries are written even when the file
                // check failed.
                SetupUtils.AddRegistryKey(serviceName, serviceDisplayName, filePath);
                SetupUtils.EntryToAddRemovePrograms(serviceName, filePath, "Lanvalin Scheduler - " + serviceDisplayName);
                this.WizardControl1.Invoke(new WizardControlMoveNextCallback(WizardControlMoveNext));
            }
            catch (System.InvalidOperationException)
            {
                //just ignore do not display an error message.
            }
            catch (Exception ex)
            {
                // Any other error shows its message and closes the wizard through
                // RaiseThreadException.
                object[] myObjAry = new object[1];
                myObjAry[0] = new object[] { ex.Message };

                this.WizardControl1.Invoke(new RaiseException(RaiseThreadException), myObjAry);
            }
        }

        /// <summary>
        /// Deletes any existing extract folder under the install folder, then extracts the zip into
        /// the install folder itself. Where the files land follows the archive's own entry paths.
        /// </summary>
        private void InstallChromium(string chromiumZipFile, string installDir)
        {
            string extractPath = Path.Combine(installDir, "chromium");
            if (Directory.Exists(extractPath))
            {
                // Clean existing Chromium to replace with updated version
                Directory.Delete(extractPath, true);
            }

            ZipFile.ExtractToDirectory(chromiumZipFile, installDir);
        }

        /// <summary>
        /// Runs on the UI thread for each ReportProgress. A value outside the bar's current range
        /// throws, and the handler then closes the wizard through RaiseThreadException.
        /// </summary>
        private void CopyFilesProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                progressBar1.Value = e.ProgressPercentage;
            }
            catch (Exception ex)
            {
                object[] myObjAry = new object[1];
                myObjAry[0] = new object[] { ex.Message };

                this.WizardControl1.Invoke(new RaiseException(RaiseThreadException), myObjAry);
            }
        }

        private void WizardControlMoveNext()
        {
                // Called through Invoke by the worker, which has no direct access to the control.
                WizardControl1.MoveNext();
        }

        /// <summary>
        /// Writes the counter against the bar's current maximum, for example "Files: 12/200".
        /// Application.DoEvents lets the form repaint while the worker waits for Invoke to return.
        /// </summary>
        private void OnChange(int i)
        {
            if (this.showlabelFileCopyStatus == true)
            {
                this.labelFileCopyStatus.Text = "Files: " + i.ToString() + '/' + progressBar1.Maximum.ToString();
            }
            Application.DoEvents();
        }

        private void LanvalinSchedulerSetup_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing by any route shows every open form of the application again.
            foreach (Form f in Application.OpenForms)
            {
                f.Show();
            }
        }

        private void rbEveryOne_CheckedChanged(object sender, EventArgs e)
        {
            labelServicesFor.Text = "Everyone";
            serviceUser = "Everyone";
        }

        private void rbJustme_CheckedChanged(object sender, EventArgs e)
        {
            labelServicesFor.Text = WindowsIdentity.GetCurrent().Name;
            serviceUser = WindowsIdentity.GetCurrent().Name;
        }

        #region CheckService
#region Set AutoSchedulerServiceFinish
        /// <summary>
        /// Finds the service folder from the registry ImagePath and grants LOCAL SERVICE full
        /// control. Example: a quoted "C:\Svc\run.exe" loses its quotes and everything from the
        /// last backslash on, which leaves C:\Svc. A missing key or folder returns quietly; any
        /// other error shows a message asking for the rights to be set by hand.
        /// </summary>
        private void ScheduleServiceFinish()
        {
            string schedulePath = null;

            try
            {
                // Check Scheduler
                Microsoft.Win32.RegistryKey oKey;
                oKey = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\" + serviceName, true);

                if (oKey == null)
                {
                    // If service does not exist, exit
                    return;
                }
                schedulePath = (string)oKey.GetValue("ImagePath");

                schedulePath = schedulePath.Trim(new char[] { '"' });
                schedulePath = schedulePath.Substring(0, schedulePath.LastIndexOf('\\'));
                if (schedulePath == null)
                {
                    // Don't have the value, so exit
                    return;
                }

                if (!System.IO.Directory.Exists(schedulePath))
                {
                    return;
                }

                // Any to continue, so go ahead and modify the install directory

                System.IO.DirectoryInfo dInfo = new System.IO.DirectoryInfo(schedulePath);
                DirectorySecurity dSecurity = dInfo.GetAccessControl();
                // The first rule covers the folder itself. The second, marked InheritOnly, covers
                // only its subfolders and files, so together they reach the whole tree.
                dSecurity.AddAccessRule(new FileSystemAccessRule("LOCAL SERVICE", FileSystemRights.FullControl, AccessControlType.Allow));
                dSecurity.AddAccessRule(new FileSystemAccessRule("LOCAL SERVICE", FileSystemRights.FullControl,
                                      InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                                      PropagationFlags.InheritOnly, AccessControlType.Allow));
                dInfo.SetAccessControl(dSecurity);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Unable to set privileges on install directory: " + schedulePath + ".  Please set 'LOCAL SERVICE' privileges."
                    + "\n\nException: " + ex.Message, "Error");
            }
        }

        /// <summary>
        /// Grants the same two rules as the other overload, but on a given folder. CopyFiles calls
        /// it through Invoke once extraction ends. A failure to apply the rules shows the bare
        /// exception message; earlier failures show the longer hint.
        /// </summary>
        private void ScheduleServiceFinish(string dirName)
        {
            try
            {
                if (dirName == null)
                {
                    // Don't have the value, so exit
                    return;
                }

                if (!System.IO.Directory.Exists(dirName))
                {
                    return;
                }

                // Any to continue, so go ahead and modify the install directory

                DirectoryInfo dInfo = new System.IO.DirectoryInfo(dirName);
                DirectorySecurity dSecurity = dInfo.GetAccessControl();
                dSecurity.AddAccessRule(new FileSystemAccessRule("LOCAL SERVICE", FileSystemRights.FullControl, AccessControlType.Allow));
                dSecurity.AddAccessRule(new FileSystemAccessRule("LOCAL SERVICE", FileSystemRights.FullControl,
                                      InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                                      PropagationFlags.InheritOnly, AccessControlType.Allow));
                try
                {
                    dInfo.SetAccessControl(dSecurity);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Unable to set privileges on install directory: " + dirName + ".  Please set 'LOCAL SERVICE' privileges.\n\nException: " + ex.Message, "Error");
            }
        }

        #endregion Set AutoSchedulerServiceFinish
        #endregion CheckService

        #region Main Form Paint
        /// <summary>
        /// Draws two gray separator lines at y 66 and 333, the top and bottom edges of the tab
        /// control (67 + 266 = 333). The pen and the graphics object are both disposed after each
        /// paint.
        /// </summary>
        private void MainForm_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = CreateGraphics();
            Pen p = new Pen(Color.Gray, 1);
            g.DrawLine(p, 0, 66, 616, 66);
            g.DrawLine(p, 0, 333, 616, 333);
            p.Dispose();
            g.Dispose();
        }
        #endregion

        #region Labels Method
        private void SetLabelStopService()
        {
            labelInstall.Text = "Please wait: stopping Lanvalin Scheduler service...";
        }

        private void SetLabelStartService()
        {
            labelInstall.Text = "Please wait: starting Lanvalin Scheduler service...";
        }

        private void SetLabelInstallService()
        {
            labelInstall.Text = "Please wait: Installing Lanvalin Scheduler service...";
        }

        /// <summary>
        /// Not called in this class; the worker uses the object[] overload below, which also shows
        /// the file name.
        /// </summary>
        private void SetLabelFileCopyCheck()
        {
            labelInstall.Text = "Please wait: checking files...";
        }

        private void SetLabelFileCopy()
        {
            labelInstall.Text = "Please wait: copying files...";
        }

        /// <summary>
        /// Sets the bar to the 121 ticks (0..120) of the wait loops and hides the file counter.
        /// </summary>
        private void ProgressBarMax()
        {
            progressBar1.Minimum = 0;
            progressBar1.Maximum = 120;
            this.showlabelFileCopyStatus = false;
        }

        /// <summary>
        /// Sets the bar back to the file total worked out in UpdateService and shows the counter
        /// again.
        /// </summary>
        private void ProgressBarMaxFiles()
        {
            progressBar1.Minimum = 0;
            progressBar1.Maximum = totalFileCount;
            this.showlabelFileCopyStatus = true;
        }

        /// <summary>
        /// Called through Invoke from the worker with the text and title for the last page.
        /// </summary>
        private void SetFinish(string text, string title)
        {
            labelFinish.Text = text;
            tabPage5.Title = title;
        }

        private void SetFinishTitle(string title)
        {
            tabPage5.Title = title;
        }
        #endregion

        #region Delegates
        /// <summary>
        /// Delegate types for Invoke, so the worker thread can run these methods on the UI thread.
        /// </summary>
        private delegate void ProgressBarMaxDelegate();
        private delegate void WizardControlMoveNextCallback();
        private delegate void Change(int i);
        private delegate void ChangeLabel();
        private delegate void ChangeText(string text);
        private delegate void ChangeFinish(string text, string title);
        /// <summary>
        /// Each object[] delegate gets one array as its single argument, so callers wrap that array
        /// inside a second array for Invoke.
        /// </summary>
        private delegate void RaiseException(object[] obj);
        private delegate void ChangeFileCopyCheck(object[] obj);
        private delegate void ChangeFinalLabel(object[] obj);
        #endregion

        private void CloseMe(object sender, EventArgs e)
        {
            // Closing runs LanvalinSchedulerSetup_FormClosed, which shows the other open forms
            // again.
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Index 3 is the progress page. There the user must confirm, and a busy worker is
            // asked to cancel before the form closes. The worker sees the request only at its next
            // cancellation check.
            if (WizardControl1.SelectedIndex == 3 && btnCancel.Text != "Finish")
            {
                if (MessageBox.Show(this, "You are about to cancel Lanvalin Scheduler install program." + Environment.NewLine
                    + Environment.NewLine + "Do you want to cancel Installation.?", "Warning", MessageBoxButtons.YesNo)
                     == DialogResult.Yes)
                {
                    foreach (Form f in Application.OpenForms)
                    {
                        f.Show();
                    }

                    if (this.worker.IsBusy)
                    {
                        try
                        {
                            this.worker.CancelAsync();
                        }
                        catch
                        {
                        }
                    }
                    Close();
                }
            }
            else
            {
                // On any other page the wizard closes at once, without asking.
                foreach (Form f in Application.OpenForms)
                {
                    f.Show();
                }
                Close();
            }
        }

        private void WizardControl1_Deselecting(object sender, TabControlCancelEventArgs e)
        {
            // Cancels any tab change that happens while the last input was a key press on the tab
            // control.
            if (!(isValidTabMove))
            {
                e.Cancel = true;
            }
        }

        private void WizardControl1_KeyDown(object sender, KeyEventArgs e)
        {
            // Blocks keyboard page changes until Next or Back is pressed with the mouse.
            isValidTabMove = false;    
        }

        private void btnNext_MouseDown(object sender, MouseEventArgs e)
        {
            isValidTabMove = true;
        }

        private void btnBack_MouseDown(object sender, MouseEventArgs e)
        {
            isValidTabMove = true;
        }

        /// <summary>
        /// Reads the filtered manifest and returns the text Success or Failure. Lines with the
        /// application prefix are checked, except SourceFolder or DestinationFolder marker lines.
        /// "&lt;application&gt;\bin\a.dll" becomes "bin\a.dll" and must exist as filePath plus
        /// that. The first missing file ends the scan and puts its full path on the finish page. On
        /// success the manifest is deleted after a one-second pause.
        /// </summary>
        public string CheckReqFilesToCopy(string folderPath, string application)
        {
            StreamReader sr = null;
            try
            {

                sr = File.OpenText(folderPath + "eWebReportsManifest.txt");
                string s = sr.ReadLine();

                while (s != null)
                {
                    if (s.Contains(application + @"\") && (!(s.Contains("SourceFolder|~|")))
                                                       && (!(s.Contains("DestinationFolder|~|")))
                       )
                    {
                        // Replace removes every occurrence of the prefix, not only the leading
                        // one.
                        s = s.Replace(application + @"\", "");
                        object[] myObjAry = new object[1];
                        myObjAry[0] = new object[] { s };
                        // Shows each file while it is being checked.
                        this.WizardControl1.Invoke(new ChangeFileCopyCheck(SetLabelFileCopyCheck), myObjAry);

                        if (!(File.Exists(folderPath + s)))
                        {
                            object[] myObjAry1 = new object[1];
                            myObjAry1[0] = new object[] { folderPath + s };
                            this.WizardControl1.Invoke(new ChangeFinalLabel(SetFinalLabel), myObjAry1);
                            return OperationalResult.Failure.ToString();
                        }
                    }
                    s = sr.ReadLine();
                }

                // Closed before the delete below, so the manifest is not held open.
                sr.Close();
                sr.Dispose();

                System.Threading.Thread.Sleep(1000);
                File.Delete(folderPath + "eWebReportsManifest.txt");
                return OperationalResult.Success.ToString();
            }
            catch (Exception ex)
            {
                object[] myObjAry = new object[1];
                myObjAry[0] = new object[] { ex.Message };

                this.WizardControl1.Invoke(new RaiseException(RaiseThreadException), myObjAry);
                // A read error also shows a message and closes the wizard, and the caller gets
                // Failure.
                return OperationalResult.Failure.ToString();
            }
            finally
            {
                sr?.Close();
            }
        }

        private void SetFinalLabel(object[] myObjAry)
        {
            // Receives the inner array, so item 0 is the full path of the missing file.
            labelFinish.Text = "Installation was Unsuccessful. Unable to copy file:" + System.Environment.NewLine + myObjAry[0].ToString();
        }

        private void SetLabelFileCopyCheck(object[] myObjAry)
        {
            // Receives the inner array, so item 0 is the manifest line without its prefix.
            labelInstall.Text = "Please wait: verifying file " + System.Environment.NewLine + myObjAry[0].ToString();
        }

        private void RaiseThreadException(object[] myObjAry)
        {
            // Shows the error, then closes the wizard, which runs FormClosed.
            MessageBox.Show(this, myObjAry[0].ToString(), "Install Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
            Close();
        }

        private void cmbServices_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking the new-service item unlocks the fields and puts back the default name and
            // folder.
            if (cmbServices.Text == "New Scheduler Service")
            {
                this.txtServiceName.Enabled = true;
                this.txtFolderPath.Enabled = true;
                this.Browse.Enabled = true;
                this.txtServiceName.Text = ROOT_FILE_PATH;
                this.txtFolderPath.Text = DEFAULT_INSTALL_PATH;
                return;
            }
            try
            {
                ServiceController[] servicesList = ServiceController.GetServices();
                foreach (ServiceController svcMain in servicesList)
                {
                    // The combo holds display names, so a service matches when its name equals the
                    // text or equals the prefix, an underscore and the text. This is the same rule
                    // OnWizMoveNext uses to derive the name.
                    if ((svcMain.ServiceName == cmbServices.Text) || (svcMain.ServiceName == ("eWebReportsScheduler_" + cmbServices.Text)))
                    {
                        // Reads the service through the WMI Win32_Service class to get its
                        // DisplayName and PathName.
                        ManagementObject objService = new ManagementObject(@"Win32_Service.Name='" + svcMain.ServiceName + @"'");
                        objService.Get();
                        // The fields are locked, so an existing service is reinstalled under its
                        // current name and folder.
                        this.txtServiceName.Enabled = false;
                        this.txtFolderPath.Enabled = false;
                        this.Browse.Enabled = false;
                        this.txtServiceName.Text = objService.GetPropertyValue("DisplayName").ToString();
                        // Example: a quoted PathName for the executable in C:\Svc becomes "C:\Svc"
                        // with the quotes kept; OnWizMoveNext strips them later.
                        this.txtFolderPath.Text = objService.GetPropertyValue("PathName").ToString().Replace(@"\eWebReportsScheduler.exe", "");
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(this, "Unable to read Windows Services list:" + System.Environment.NewLine
                    + ex.Message);
            }

        }
        #endregion        
    }
} 
