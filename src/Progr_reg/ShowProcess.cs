using System;
using System.Windows.Forms;

namespace Progr_reg
{
    public partial class ShowProcess : Form
    {
        public ShowProcess()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called through FormProgrReg.sprin on the UI thread. The state "enable_ok" only enables
        /// OK; otherwise a non-empty state replaces the label, pr sets the bar and a non-empty
        /// report is added as a line.
        /// </summary>
        public void ShowProcessInfo(string state, int pr, string report)
        {
            if (state == "enable_ok")
            {
                buttonOk.Enabled = true;
                return;
            }
            if (state != "")
            {
                labelState.Text = state;
            }
            progressBar1.Value = pr;
            if (report != "")
            {
                textBoxReport.AppendText(report + "\r\n");
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void buttonBreak_Click(object sender, EventArgs e)
        {
            Program.MainForm.BreakProcess = 1;
        }
    }
}
