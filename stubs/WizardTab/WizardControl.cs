// Stand-in for the WizardTab control library (an outside library that can't be had here):
// only the members that CompleteSetup calls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WizardTab
{
    /// <summary>
    /// The wizard's pages. AllowNext and AllowBack gate the form's buttons only: code may still
    /// move.
    /// </summary>
    public class WizardControl : TabControl
    {
        private bool hideTabs;

        public bool AllowNext { get; set; } = true;

        public bool AllowBack { get; set; } = true;

        public bool HideTabs
        {
            get { return hideTabs; }
            set
            {
                hideTabs = value;
                if (value)
                {
                    Appearance = TabAppearance.FlatButtons;
                    SizeMode = TabSizeMode.Fixed;
                    ItemSize = new Size(0, 1);
                }
            }
        }

        public void MoveFirst()
        {
            SelectedIndex = 0;
            OnSelectedIndexChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Asks the form first; unless it cancels, the page after the one then selected is shown.
        /// </summary>
        public void MoveNext()
        {
            CancelEventArgs eCancel = new CancelEventArgs();
            WizardForm form = FindForm() as WizardForm;
            if (form != null)
            {
                form.WizMoveNext(this, eCancel);
            }
            if (!eCancel.Cancel && !IsDisposed && SelectedIndex < TabCount - 1)
            {
                SelectedIndex++;
            }
        }

        public void MoveBack()
        {
            if (SelectedIndex > 0)
            {
                SelectedIndex--;
            }
        }
    }
}
