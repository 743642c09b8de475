/*
 * Dialog for entering a stock symbol and a share count, with labels for quote values and a total.
 * The public text box, count control and value labels let the caller set and read them; this form
 * never writes the value labels itself. OK rejects a blank symbol and, unless the symbol box is
 * read-only, any symbol already in MainForm.SymbolsList, and it closes the dialog only by setting
 * DialogResult. The input panel is on while the symbol box or the count control has focus.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace StockInfo
{
	/// <summary>
	/// Summary description for AddSymbolForm.
	/// </summary>
	public class AddSymbolForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelSymbol;
		public System.Windows.Forms.TextBox textBoxSymbol;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Label labelCount;
		/// <summary>
		/// Ranges from 1 to Int32.MaxValue and starts at 1, so a count is always at least one.
		/// </summary>
		public System.Windows.Forms.NumericUpDown numericUpDownCount;
		private System.Windows.Forms.MainMenu mainMenu;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		private System.Windows.Forms.Label labelLastTrade;
		private System.Windows.Forms.Label labelTradeDate;
		private System.Windows.Forms.Label labelChange;
		private System.Windows.Forms.Label labelOpen;
		private System.Windows.Forms.Label labelRange;
		private System.Windows.Forms.Label labelVolume;
		public System.Windows.Forms.Label labelLastTradeValue;
		public System.Windows.Forms.Label labelTradeDateValue;
		public System.Windows.Forms.Label labelChangeValue;
		public System.Windows.Forms.Label labelOpenValue;
		public System.Windows.Forms.Label labelRangeValue;
		public System.Windows.Forms.Label labelVolumeValue;
		private System.Windows.Forms.Label labelTotal;
		public System.Windows.Forms.Label labelTotalValue;
		private System.Windows.Forms.Button buttonCancel;

		public AddSymbolForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelSymbol = new System.Windows.Forms.Label();
			this.textBoxSymbol = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelCount = new System.Windows.Forms.Label();
			this.numericUpDownCount = new System.Windows.Forms.NumericUpDown();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.labelLastTrade = new System.Windows.Forms.Label();
			this.labelTradeDate = new System.Windows.Forms.Label();
			this.labelChange = new System.Windows.Forms.Label();
			this.labelOpen = new System.Windows.Forms.Label();
			this.labelRange = new System.Windows.Forms.Label();
			this.labelVolume = new System.Windows.Forms.Label();
			this.labelLastTradeValue = new System.Windows.Forms.Label();
			this.labelTradeDateValue = new System.Windows.Forms.Label();
			this.labelChangeValue = new System.Windows.Forms.Label();
			this.labelOpenValue = new System.Windows.Forms.Label();
			this.labelRangeValue = new System.Windows.Forms.Label();
			this.labelVolumeValue = new System.Windows.Forms.Label();
			this.labelTotal = new System.Windows.Forms.Label();
			this.labelTotalValue = new System.Windows.Forms.Label();
			this.labelSymbol.Location = new System.Drawing.Point(5, 11);
			this.labelSymbol.Size = new System.Drawing.Size(50, 20);
			this.labelSymbol.Text = "Symbol:";
			this.textBoxSymbol.Location = new System.Drawing.Point(55, 10);
			this.textBoxSymbol.Size = new System.Drawing.Size(110, 22);
			this.textBoxSymbol.Text = "";
			this.textBoxSymbol.LostFocus += new System.EventHandler(this.textBoxSymbol_LostFocus);
			this.textBoxSymbol.GotFocus += new System.EventHandler(this.textBoxSymbol_GotFocus);
			this.buttonOK.Location = new System.Drawing.Point(175, 10);
			this.buttonOK.Size = new System.Drawing.Size(55, 20);
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			this.buttonCancel.Location = new System.Drawing.Point(175, 40);
			this.buttonCancel.Size = new System.Drawing.Size(55, 20);
			this.buttonCancel.Text = "Cancel";
			this.labelCount.Location = new System.Drawing.Point(5, 40);
			this.labelCount.Size = new System.Drawing.Size(45, 20);
			this.labelCount.Text = "Count:";
			this.numericUpDownCount.Location = new System.Drawing.Point(55, 40);
			this.numericUpDownCount.Maximum = new System.Decimal(new int[] {
																			   2147483647,
																			   0,
																			   0,
																			   0});
			this.numericUpDownCount.Minimum = new System.Decimal(new int[] {
																			   1,
																			   0,
																			   0,
																			   0});
			this.numericUpDownCount.Size = new System.Drawing.Size(60, 20);
			this.numericUpDownCount.Value = new System.Decimal(new int[] {
																			 1,
																			 0,
																			 0,
																			 0});
			this.numericUpDownCount.LostFocus += new System.EventHandler(this.textBoxSymbol_LostFocus);
			this.numericUpDownCount.GotFocus += new System.EventHandler(this.textBoxSymbol_GotFocus);
			this.labelLastTrade.Location = new System.Drawing.Point(5, 70);
			this.labelLastTrade.Size = new System.Drawing.Size(75, 20);
			this.labelLastTrade.Text = "Last Trade:";
			this.labelTradeDate.Location = new System.Drawing.Point(5, 90);
			this.labelTradeDate.Size = new System.Drawing.Size(75, 20);
			this.labelTradeDate.Text = "Trade Date:";
			this.labelChange.Location = new System.Drawing.Point(5, 110);
			this.labelChange.Size = new System.Drawing.Size(75, 20);
			this.labelChange.Text = "Change:";
			this.labelOpen.Location = new System.Drawing.Point(5, 130);
			this.labelOpen.Size = new System.Drawing.Size(75, 20);
			this.labelOpen.Text = "Open:";
			this.labelRange.Location = new System.Drawing.Point(5, 150);
			this.labelRange.Size = new System.Drawing.Size(75, 20);
			this.labelRange.Text = "Range:";
			this.labelVolume.Location = new System.Drawing.Point(5, 170);
			this.labelVolume.Size = new System.Drawing.Size(75, 20);
			this.labelVolume.Text = "Volume:";
			this.labelLastTradeValue.Location = new System.Drawing.Point(85, 70);
			this.labelLastTradeValue.Size = new System.Drawing.Size(145, 20);
			this.labelTradeDateValue.Location = new System.Drawing.Point(85, 90);
			this.labelTradeDateValue.Size = new System.Drawing.Size(145, 20);
			this.labelChangeValue.Location = new System.Drawing.Point(85, 110);
			this.labelChangeValue.Size = new System.Drawing.Size(145, 20);
			this.labelOpenValue.Location = new System.Drawing.Point(85, 130);
			this.labelOpenValue.Size = new System.Drawing.Size(145, 20);
			this.labelRangeValue.Location = new System.Drawing.Point(85, 150);
			this.labelRangeValue.Size = new System.Drawing.Size(145, 20);
			this.labelVolumeValue.Location = new System.Drawing.Point(85, 170);
			this.labelVolumeValue.Size = new System.Drawing.Size(145, 20);
			this.labelTotal.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelTotal.Location = new System.Drawing.Point(5, 195);
			this.labelTotal.Size = new System.Drawing.Size(65, 20);
			this.labelTotal.Text = "Total:";
			this.labelTotalValue.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelTotalValue.Location = new System.Drawing.Point(85, 195);
			this.labelTotalValue.Size = new System.Drawing.Size(140, 20);
			this.ClientSize = new System.Drawing.Size(240, 243);
			this.ControlBox = false;
			this.Controls.Add(this.labelTotalValue);
			this.Controls.Add(this.labelTotal);
			this.Controls.Add(this.labelVolumeValue);
			this.Controls.Add(this.labelRangeValue);
			this.Controls.Add(this.labelOpenValue);
			this.Controls.Add(this.labelChangeValue);
			this.Controls.Add(this.labelTradeDateValue);
			this.Controls.Add(this.labelLastTradeValue);
			this.Controls.Add(this.labelVolume);
			this.Controls.Add(this.labelRange);
			this.Controls.Add(this.labelOpen);
			this.Controls.Add(this.labelChange);
			this.Controls.Add(this.labelTradeDate);
			this.Controls.Add(this.labelLastTrade);
			this.Controls.Add(this.numericUpDownCount);
			this.Controls.Add(this.labelCount);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.textBoxSymbol);
			this.Controls.Add(this.labelSymbol);
			this.MaximizeBox = false;
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Resize += new System.EventHandler(this.AddSymbolForm_Resize);
			this.Load += new System.EventHandler(this.AddSymbolForm_Load);

		}
		#endregion

		private void AddSymbolForm_Load(object sender, System.EventArgs e)
		{
			// Giving the Cancel button a DialogResult makes a click close the modal dialog with
			// Cancel without any handler.
			buttonCancel.DialogResult = DialogResult.Cancel;
		}

		private void textBoxSymbol_GotFocus(object sender, System.EventArgs e)
		{
			inputPanel.Enabled = true;		
		}

		/// <summary>
		/// Also wired to the count control's LostFocus, so leaving either input hides the input
		/// panel.
		/// </summary>
		private void textBoxSymbol_LostFocus(object sender, System.EventArgs e)
		{
			inputPanel.Enabled = false;
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Whitespace alone counts as blank; setting None keeps the dialog open so the user can
			// retry.
			if(textBoxSymbol.Text.Trim() == "")
			{
				this.DialogResult = DialogResult.None;
				MessageBox.Show("Please input Symbol!","Error", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
				textBoxSymbol.Focus();
				return;
			}
			// The comparison uses the upper-cased input without trimming, so "msft" matches a
			// listed "MSFT" but " MSFT" does not. A read-only box (Properties) holds the item's
			// own symbol and is not checked.
			for(int i = 0; !textBoxSymbol.ReadOnly && i < MainForm.SymbolsList.Count; i++)
			{
				MainForm.SymbolInfo oSymbolInfo = (MainForm.SymbolInfo)MainForm.SymbolsList[i];
				if(textBoxSymbol.Text.ToUpper() == oSymbolInfo.Symbol)
				{
					// Yes clears the box for another try and leaves the dialog open; No closes it
					// with Cancel. Either way the return skips the OK result.
					if(MessageBox.Show(string.Format("Symbol \"{0}\" is already listed! Do you want to enter another Symbol?", textBoxSymbol.Text.ToUpper()), "Symbol aready exists", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
					{
						textBoxSymbol.Text = "";
						textBoxSymbol.Focus();
					}
					else
					{
						this.DialogResult = DialogResult.Cancel;
					}
					return;
				}
			}
			// Reached only when the symbol is non-blank and either unlisted or the box is
			// read-only; setting OK closes the modal dialog.
			this.DialogResult = DialogResult.OK;
		}

		private void AddSymbolForm_Resize(object sender, System.EventArgs e)
		{
		}
	}
}
