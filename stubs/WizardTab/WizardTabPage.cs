// Stand-in for the WizardTab control library (an outside library that can't be had here):
// only the members that CompleteSetup calls.
using System.Windows.Forms;

namespace WizardTab
{
    /// <summary>
    /// A wizard page; the form shows its Title while the page is selected.
    /// </summary>
    public class WizardTabPage : TabPage
    {
        public string Title { get; set; }
    }
}
