/*
 * Shows the launcher form that checks the machine first and then hands off to a separate setup
 * form for each product. The constructor builds the controls and then checks for a .NET 4 runtime
 * and an IIS registry entry. If a check fails, it shows a message and disables all three install
 * buttons. StartInstall writes an embedded installer to the temp folder, runs it and hides this
 * form. When that process ends, its Exited event is passed to the UI thread, where the form is
 * shown again.
 */
using System;
using System.Data;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using Microsoft.Web.Administration;
using Microsoft.Win32;

namespace CompleteSetup
{
	public partial class Setup : Form
	{
		/// <summary>
		/// Lets ProcessExited, which runs on a worker thread, call ProcessComplete on the UI thread
		/// through Invoke.
		/// </summary>
		delegate void ProcessCompleteCallback();

		private String msiFn;


		public Setup()
		{
			InitializeComponent();

			// Must follow InitializeComponent because it disables buttons. If it throws,
			// construction fails and the bare catch around Application.Run in Main ends the
			// program quietly.
			CheckEnvironment();
		}


		private void LanvalinWebBtn_Click(object sender, EventArgs e)
		{
			TaltaVo frm = new TaltaVo(InstallAppType.LanvalinWeb);

			frm.FormBorderStyle = FormBorderStyle.FixedSingle;

			frm.Show();
			this.Hide();
		}
		private void LanvalinWebApiBtn_Click(object sender, EventArgs e)
		{
			TaltaVo frm = new TaltaVo(InstallAppType.LanvalinWebAPI);

			frm.FormBorderStyle = FormBorderStyle.FixedSingle;

			frm.Show();
			this.Hide();
		}
		private void LanvalinSchedulerServiceBtn_Click(object sender, EventArgs e)
		{
			LanvalinSchedulerSetup frm = new LanvalinSchedulerSetup();

			frm.FormBorderStyle = FormBorderStyle.FixedSingle;

			frm.Show();
			this.Hide();
		}

		
		private void StartInstall(String msiBaseFn)
		{			
			// For a base name of Foo.msi, the resource CompleteSetup.Resources.Foo.msi is written
			// to Foo.msi in the temp folder.
			msiFn = Path.GetTempPath() + msiBaseFn;
			ExtractFile("CompleteSetup.Resources." + msiBaseFn, msiFn);

			Process process = new Process();
			// Without this flag set before Start, Exited is never raised and the form would stay
			// hidden.
			process.EnableRaisingEvents = true;
			process.Exited += ProcessExited;
			process.StartInfo.FileName = msiFn;
			process.Start();

			this.Visible = false;
		}

		private void ExtractFile(String internalFn, String externalFn)
		{
			Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(internalFn);
			byte[] ba = new byte[stream.Length];
			stream.Read(ba, 0, (int)stream.Length);
			File.WriteAllBytes(externalFn, ba);
			stream.Close();
			stream.Dispose();
		}

		protected void ProcessExited(Object sender, EventArgs e)
		{			
			ProcessCompleteCallback cb = new ProcessCompleteCallback(ProcessComplete);
			// Invoke blocks until ProcessComplete has run on the UI thread, so the process is
			// disposed only afterwards.
			this.Invoke(cb);
			((Process)sender).Dispose();
		}

		private void ProcessComplete()
		{						
			this.Visible = true;
			this.BringToFront();
			Activate();			
		}

		private void CheckEnvironment()
		{
			try
			{

				// Version text such as 4.0.30319.42000 passes, while any other major version such
				// as 2.0 disables the buttons.
				if (!System.Environment.Version.ToString().StartsWith("4."))
				{
					MessageBox.Show("This Application requires .NET 4.0. " + Environment.NewLine + "Please exit setup and install .NET 4.0.");
					WebAppBtn.Enabled = false;
					WebServiceBtn.Enabled = false;
					SchedulerServiceBtn.Enabled = false;
				}

				RegistryKey InetStp;
				// Opening the key for writing needs admin rights. A refusal throws, and the catch
				// below reports it.
				InetStp = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\InetStp\", true);
				if (InetStp == null)
				{
					MessageBox.Show(this, "Unable to install Lanvalin on this server." + Environment.NewLine + "Please exit setup and install IIS before installing Lanvalin.", "Error");
					WebAppBtn.Enabled = false;
                    WebServiceBtn.Enabled = false;
                    SchedulerServiceBtn.Enabled = false;
				}
				else if (String.IsNullOrEmpty(InetStp.GetValue("MajorVersion", "").ToString()))
				{
					// GetValue defaults to an empty string, so a missing MajorVersion value is
					// treated the same as having no IIS.
					MessageBox.Show(this, "Unable to install Lanvalin on this server." + Environment.NewLine + "Please exit setup and install IIS before installing Lanvalin.", "Error");
					WebAppBtn.Enabled = false;
					WebServiceBtn.Enabled = false;
					SchedulerServiceBtn.Enabled = false;
				}
				if (InetStp != null)
					InetStp.Close();
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, "The installer has encountered the following error while trying to verify the environment settings and will terminate: " + ex.Message);
				throw ex;
			}
		}
	}
}
