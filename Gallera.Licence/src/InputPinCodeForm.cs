/*
 * A fixed-size modal dialog with a masked text box for the PIN and OK and Cancel buttons, where
 * Enter and Escape act as those buttons through AcceptButton and CancelButton.
 */
using System;
using System.Windows.Forms;

namespace Gallera.Licence
{
    /// <summary>
    /// Asks for the key's PIN. LastUserPinCode holds the text entered when OK closed the dialog.
    /// </summary>
    public class InputPinCodeForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label PinCodeLabel;
        private TextBox PinCodeTextBox;
        private Button OkButton;
        private Button CancelButton1;

        public InputPinCodeForm()
        {
            InitializeComponent();
        }

        public string LastUserPinCode { get; private set; }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Runs on an OK click, and on Enter, because AcceptButton performs a click. Cancel
            // leaves the property as an earlier OK set it on this instance, or null if none did.
            LastUserPinCode = PinCodeTextBox.Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.PinCodeLabel = new System.Windows.Forms.Label();
            this.PinCodeTextBox = new System.Windows.Forms.TextBox();
            this.OkButton = new System.Windows.Forms.Button();
            this.CancelButton1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // PinCodeLabel
            // 
            this.PinCodeLabel.AutoSize = true;
            this.PinCodeLabel.Location = new System.Drawing.Point(12, 18);
            this.PinCodeLabel.Name = "PinCodeLabel";
            this.PinCodeLabel.Text = "PIN码：";
            // 
            // PinCodeTextBox
            // 
            this.PinCodeTextBox.Location = new System.Drawing.Point(70, 15);
            this.PinCodeTextBox.Name = "PinCodeTextBox";
            this.PinCodeTextBox.PasswordChar = '*';
            this.PinCodeTextBox.Size = new System.Drawing.Size(180, 21);
            this.PinCodeTextBox.TabIndex = 0;
            // 
            // OkButton
            // 
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.Location = new System.Drawing.Point(94, 50);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(75, 23);
            this.OkButton.TabIndex = 1;
            this.OkButton.Text = "确定";
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // CancelButton1
            // 
            this.CancelButton1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton1.Location = new System.Drawing.Point(175, 50);
            this.CancelButton1.Name = "CancelButton1";
            this.CancelButton1.Size = new System.Drawing.Size(75, 23);
            this.CancelButton1.TabIndex = 2;
            this.CancelButton1.Text = "取消";
            // 
            // InputPinCodeForm
            // 
            this.AcceptButton = this.OkButton;
            this.CancelButton = this.CancelButton1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(264, 85);
            this.Controls.Add(this.PinCodeLabel);
            this.Controls.Add(this.PinCodeTextBox);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.CancelButton1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputPinCodeForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "请输入PIN码";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
