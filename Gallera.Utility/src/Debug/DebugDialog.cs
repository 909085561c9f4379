/*
 * Serves as the application's log window: one shared instance, created on first use of the class,
 * is shown by Init, and each Log call appends one line to a read-only text box.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Gallera.Utility.Debug
{
    public class DebugDialog : Form, IDebugLogger
    {
        private static readonly DebugDialog Dialog = new DebugDialog();

        private System.ComponentModel.IContainer components = null;
        private TextBox DebugMessageTextBox;

        /// <summary>
        /// Private, so Instance is the only way to reach the window.
        /// </summary>
        private DebugDialog()
        {
            InitializeComponent();
        }

        public static DebugDialog Instance
        {
            get { return Dialog; }
        }

        #region IDebugLogger Members

        public void Init()
        {
            Show();
        }

        public void Log(DebugMessage message)
        {
            // Each message is written through DebugMessage.ToString and ended with CRLF, one entry
            // per line.
            DebugMessageTextBox.AppendText(message.ToString());
            DebugMessageTextBox.AppendText("\r\n");
        }
        public void Log(string message)
        {
            Log(new DebugMessage(message));
        }
        #endregion

        /// <summary>
        /// A user's close only hides the window, so the shared instance stays usable for later Init
        /// and Log calls; an application exit or a system shutdown closes it.
        /// </summary>
        private void DebugDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.UserClosing) return;
            Hide();
            e.Cancel = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The text box is anchored on all four sides so it resizes with the window, and shows both
        /// scroll bars.
        /// </summary>
        private void InitializeComponent()
        {
            this.DebugMessageTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // DebugMessageTextBox
            // 
            this.DebugMessageTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DebugMessageTextBox.Location = new System.Drawing.Point(12, 12);
            this.DebugMessageTextBox.Multiline = true;
            this.DebugMessageTextBox.Name = "DebugMessageTextBox";
            this.DebugMessageTextBox.ReadOnly = true;
            this.DebugMessageTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.DebugMessageTextBox.Size = new System.Drawing.Size(501, 359);
            this.DebugMessageTextBox.TabIndex = 0;
            // 
            // DebugDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(525, 383);
            this.Controls.Add(this.DebugMessageTextBox);
            this.Name = "DebugDialog";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "调试信息";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DebugDialog_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
