/*
 * Shows receipt text in a fixed-size dialog with a read-only, scrollable box. The dialog closes
 * itself after ten seconds and disposes its timer when it closes.
 */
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
        private Label _lblReceipt;

		public ReceiptPrinterToScreen( string receipt )
		{
		    InitializeComponent();
            _txtReceipt.Text = receipt;

		    Timer timer = new Timer();
		    // Matches the "10 seconds" in the countdown label text, so both must change together.
		    timer.Interval = 10000;
            timer.Tick += (s, e) => this.Close();
		    timer.Enabled = true;
            this.FormClosed += (s, e) => timer.Dispose();
		}

		private void InitializeComponent()
		{
		    this._lblReceipt = new System.Windows.Forms.Label();
		    this._txtReceipt = new System.Windows.Forms.TextBox();
		    this._lblCountDown = new System.Windows.Forms.Label();
		    this.SuspendLayout();
		    // 
		    // _lblReceipt
		    // 
		    this._lblReceipt.AutoSize = true;
		    this._lblReceipt.Location = new System.Drawing.Point(12, 15);
		    this._lblReceipt.Name = "_lblReceipt";
		    this._lblReceipt.Size = new System.Drawing.Size(47, 13);
		    this._lblReceipt.TabIndex = 9;
		    this._lblReceipt.Text = "Receipt:";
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
		    this.Controls.Add(this._lblReceipt);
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
