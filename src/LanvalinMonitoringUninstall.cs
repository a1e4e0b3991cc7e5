using System.Windows.Forms;

namespace CompleteSetup
{
    /// <summary>
    /// Removes a Lanvalin Monitoring service. Program starts no message loop for it, so the
    /// constructor does the work; an error reaches Program's own message.
    /// </summary>
    public class LanvalinMonitoringUninstall
    {
        public LanvalinMonitoringUninstall(string serviceName)
        {
            if (MessageBox.Show("Do you want to uninstall the Lanvalin Monitoring service " + serviceName + "?", "Uninstall Monitoring",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                SetupUtils.RemoveService(serviceName, SetupUtils.GetServiceFolder(serviceName, "Monitoring.exe"));
                MessageBox.Show("Lanvalin Monitoring has been successfully uninstalled.", "Uninstall Monitoring",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
