using System;
using System.Windows.Forms;
using System.IO.Compression;


namespace CompleteSetup
{
	partial class Setup
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.PictureBox pictureBox1;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Setup));
			this.label1 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.SchedulerServiceBtn = new System.Windows.Forms.Button();
			this.WebServiceBtn = new System.Windows.Forms.Button();
			this.WebAppBtn = new System.Windows.Forms.Button();
			pictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			pictureBox1.Image = global::CompleteSetup.Properties.Resources.LanvalinLogo;
			pictureBox1.Location = new System.Drawing.Point(314, 0);
			pictureBox1.Name = "pictureBox1";
			pictureBox1.Size = new System.Drawing.Size(210, 100);
			pictureBox1.TabIndex = 1;
			pictureBox1.TabStop = false;
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
			this.label1.Location = new System.Drawing.Point(3, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(294, 100);
			this.label1.TabIndex = 2;
			this.label1.Text = "Welcome to the TaltaVo Application";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(pictureBox1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.panel1.Size = new System.Drawing.Size(528, 106);
			this.panel1.TabIndex = 3;
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Arial", 11.25F);
			this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
			this.label2.Location = new System.Drawing.Point(269, 145);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(201, 91);
			this.label2.TabIndex = 4;
			this.label2.Text = "Click this button to install the Lanvalin Web Application";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
			this.label3.Location = new System.Drawing.Point(269, 263);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(201, 91);
			this.label3.TabIndex = 6;
			this.label3.Text = "Click this button to install the Lanvalin Web Service API";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Arial", 11.25F);
			this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(96)))), ((int)(((byte)(120)))), ((int)(((byte)(135)))));
			this.label4.Location = new System.Drawing.Point(269, 383);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(201, 91);
			this.label4.TabIndex = 8;
			this.label4.Text = "Click this button to install the Lanvalin Scheduling Windows Service";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// SchedulerServiceBtn
			// 
			this.SchedulerServiceBtn.Image = global::CompleteSetup.Properties.Resources.LanvalinSchedulerServiceLogo;
			this.SchedulerServiceBtn.Location = new System.Drawing.Point(146, 383);
			this.SchedulerServiceBtn.Name = "SchedulerServiceBtn";
			this.SchedulerServiceBtn.Size = new System.Drawing.Size(117, 91);
			this.SchedulerServiceBtn.TabIndex = 7;
			this.SchedulerServiceBtn.UseVisualStyleBackColor = true;
			this.SchedulerServiceBtn.Click += new System.EventHandler(this.LanvalinSchedulerServiceBtn_Click);
			// 
			// WebServiceBtn
			// 
			this.WebServiceBtn.Image = global::CompleteSetup.Properties.Resources.LanvalinWebAPILogo;
			this.WebServiceBtn.Location = new System.Drawing.Point(146, 263);
			this.WebServiceBtn.Name = "WebServiceBtn";
			this.WebServiceBtn.Size = new System.Drawing.Size(117, 91);
			this.WebServiceBtn.TabIndex = 5;
			this.WebServiceBtn.UseVisualStyleBackColor = true;
			this.WebServiceBtn.Click += new System.EventHandler(this.LanvalinWebApiBtn_Click);
			// 
			// WebAppBtn
			// 
			this.WebAppBtn.Image = global::CompleteSetup.Properties.Resources.LanvalinWebLogo;
			this.WebAppBtn.Location = new System.Drawing.Point(146, 145);
			this.WebAppBtn.Name = "WebAppBtn";
			this.WebAppBtn.Size = new System.Drawing.Size(117, 91);
			this.WebAppBtn.TabIndex = 0;
			this.WebAppBtn.UseVisualStyleBackColor = true;
			this.WebAppBtn.Click += new System.EventHandler(this.LanvalinWebBtn_Click);
			// 
			// Setup
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(528, 512);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.SchedulerServiceBtn);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.WebServiceBtn);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.WebAppBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "Setup";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "TaltaVo";
			((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private Button WebAppBtn;
		private Label label1;
		private Panel panel1;
		private Label label2;
		private Button WebServiceBtn;
		private Label label3;
		private Button SchedulerServiceBtn;
		private Label label4;
	}
}
