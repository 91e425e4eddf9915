/*
 * Fixed-size dialog centred on its parent. OK is the accept button with DialogResult.OK, so a
 * click or Enter closes the dialog when it is shown modally.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalviDor.DisfluencyAnalyzer {
    /// <summary>
    /// Plain window with the program's name and version, opened by the "O programie" button.
    /// </summary>
    public class AboutForm : Form {
        private Label lblAbout;
        private Button btnOk;

        public AboutForm() {
            InitializeComponent();
        }

        private void InitializeComponent() {
            this.lblAbout = new Label();
            this.btnOk = new Button();
            this.SuspendLayout();
            // 
            // lblAbout
            // 
            this.lblAbout.Location = new Point(12, 12);
            this.lblAbout.Size = new Size(296, 60);
            this.lblAbout.Text = "Licznik niepłynności\r\nCalviDor Disfluency Analyzer";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(233, 80);
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.Text = "OK";
            // 
            // AboutForm
            // 
            this.AcceptButton = this.btnOk;
            this.ClientSize = new Size(320, 115);
            this.Controls.Add(this.lblAbout);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "O programie";
            this.ResumeLayout(false);
        }
    }
}
