using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace Mivolin.Integ.Domain.Printing
{
	[ExcludeFromCodeCoverage]
	public class ReceiptPrinterToScreen : Form
	{
        private Label _lblCountDown;
        private TextBox _txtReceipt;
        private Label label2;

		public ReceiptPrinterToScreen( string receipt )
		{
		    InitializeComponent();
            _txtReceipt.Text = receipt;

		    Timer timer1 = new Timer();
		    timer1.Interval = 10000;
            timer1.Tick += (e, x) => this.Close();
		    timer1.Enabled = true;
            this.FormClosed += (e, x) => timer1.Dispose();
		}

		private void InitializeComponent()
		{
		    this.label2 = new System.Windows.Forms.Label();
		    this._txtReceipt = new System.Windows.Forms.TextBox();
		    this._lblCountDown = new System.Windows.Forms.Label();
		    this.SuspendLayout();
		    // 
		    // label2
		    // 
		    this.label2.AutoSize = true;
		    this.label2.Location = new System.Drawing.Point(12, 15);
		    this.label2.Name = "label2";
		    this.label2.Size = new System.Drawing.Size(47, 13);
		    this.label2.TabIndex = 9;
		    this.label2.Text = "Receipt:";
		    // 
		    // _txtReceipt
		    // 
		    this._txtReceipt.BackColor = System.Drawing.SystemColors.ControlLight;
		    this._txtReceipt.Location = new System.Drawing.Point(15, 31);
		    this._txtReceipt.Multiline = true;
		    this._txtReceipt.Name = "_txtReceipt";
		    this._txtReceipt.ReadOnly = true;
		    this._txtReceipt.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
		    this._txtReceipt.Size = new System.Drawing.Size(206, 289);
		    this._txtReceipt.TabIndex = 8;
		    // 
		    // _lblCountDown
		    // 
		    this._lblCountDown.AutoSize = true;
		    this._lblCountDown.Location = new System.Drawing.Point(12, 325);
		    this._lblCountDown.Name = "_lblCountDown";
		    this._lblCountDown.Size = new System.Drawing.Size(210, 13);
		    this._lblCountDown.TabIndex = 10;
		    this._lblCountDown.Text = "This receipt will disappear after 10 seconds";
		    // 
		    // ReceiptPrinterToScreen
		    // 
		    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
		    this.ClientSize = new System.Drawing.Size(243, 347);
		    this.Controls.Add(this._lblCountDown);
		    this.Controls.Add(this.label2);
		    this.Controls.Add(this._txtReceipt);
		    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		    this.MaximizeBox = false;
		    this.MinimizeBox = false;
		    this.Name = "ReceiptPrinterToScreen";
		    this.ResumeLayout(false);
		    this.PerformLayout();

		}
	}
}
