// Stand-in for the WizardTab control library (an outside library that can't be had here):
// only the members that CompleteSetup calls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WizardTab
{
    /// <summary>
    /// A form with a title, a logo, the wizard's pages and the Cancel, Back and Next buttons.
    /// </summary>
    public class WizardForm : Form
    {
        protected Label WizardTitle;
        protected PictureBox WizardLogo;
        protected WizardControl WizardControl1;
        protected WizardTabPage tabPage1;
        protected Button btnCancel;
        protected Button btnBack;
        protected Button btnNext;

        public WizardForm()
        {
            WizardTitle = new Label();
            WizardLogo = new PictureBox();
            WizardControl1 = new WizardControl();
            tabPage1 = new WizardTabPage();
            btnCancel = new Button();
            btnBack = new Button();
            btnNext = new Button();

            WizardTitle.Name = "WizardTitle";
            WizardLogo.Name = "WizardLogo";
            WizardControl1.Name = "WizardControl1";
            tabPage1.Name = "tabPage1";
            btnCancel.Name = "btnCancel";
            btnBack.Name = "btnBack";
            btnNext.Name = "btnNext";
            WizardTitle.Location = new Point(0, 0);
            WizardTitle.TextAlign = ContentAlignment.MiddleLeft;
            btnCancel.Text = "Cancel";
            btnBack.Text = "< Back";
            btnNext.Text = "Next >";
            WizardControl1.Controls.Add(tabPage1);

            btnNext.Click += delegate { WizardControl1.MoveNext(); };
            btnBack.Click += delegate { WizardControl1.MoveBack(); };
            WizardControl1.SelectedIndexChanged += delegate { ShowPage(); };

            Controls.AddRange(new Control[] { WizardTitle, WizardLogo, WizardControl1, btnCancel, btnBack, btnNext });
        }

        /// <summary>
        /// Called by every MoveNext while SelectedIndex is still the page being left. Setting
        /// eCancel keeps the wizard where it is.
        /// </summary>
        protected virtual void OnWizMoveNext(WizardControl pWizard, WizardTabPage pTabPage, CancelEventArgs eCancel)
        {
        }

        internal void WizMoveNext(WizardControl pWizard, CancelEventArgs eCancel)
        {
            OnWizMoveNext(pWizard, pWizard.SelectedTab as WizardTabPage, eCancel);
        }

        /// <summary>
        /// Shows the page's title and gates Next and Back as the wizard allows.
        /// </summary>
        private void ShowPage()
        {
            WizardTabPage page = WizardControl1.SelectedTab as WizardTabPage;
            if (page != null)
            {
                WizardTitle.Text = page.Title;
            }
            btnNext.Enabled = WizardControl1.AllowNext;
            btnBack.Enabled = WizardControl1.AllowBack && WizardControl1.SelectedIndex > 0;
        }
    }
}
