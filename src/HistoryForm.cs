/*
 * Fetches daily prices for the symbol in labelSymbolValue over the last numericUpDownPeriod days
 * as CSV over HTTP and lists one row per trading day. Both the form's Load and the Show button run
 * LoadHistory. LoadHistory clears the list, builds the request from today and the day that many
 * days back, and turns each CSV line after the header into date, open, close and volume. The
 * period box turns the soft keyboard on while it has focus. A WebException is shown in a message
 * box, and the wait cursor is reset whatever happens.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Globalization;

namespace StockInfo
{
	/// <summary>
	/// Lists a symbol's daily prices over the last Period days, from the quote service.
	/// </summary>
	public class HistoryForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelSymbol;
		/// <summary>
		/// Public so the opener can fill it; its Text is the symbol placed into the request, and
		/// this form never sets it.
		/// </summary>
		public System.Windows.Forms.Label labelSymbolValue;
		private System.Windows.Forms.Label labelPeriod;
		/// <summary>
		/// The period in days, 1 through 365.
		/// </summary>
		public System.Windows.Forms.NumericUpDown numericUpDownPeriod;
		private System.Windows.Forms.Button buttonShow;
		public System.Windows.Forms.ListView listViewHistory;
		private System.Windows.Forms.ColumnHeader columnHeaderDate;
		private System.Windows.Forms.ColumnHeader columnHeaderOpen;
		private System.Windows.Forms.ColumnHeader columnHeaderClose;
		private System.Windows.Forms.ColumnHeader columnHeaderVolume;
		private System.Windows.Forms.MainMenu mainMenu;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;

		public HistoryForm()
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
			this.labelSymbolValue = new System.Windows.Forms.Label();
			this.labelPeriod = new System.Windows.Forms.Label();
			this.numericUpDownPeriod = new System.Windows.Forms.NumericUpDown();
			this.buttonShow = new System.Windows.Forms.Button();
			this.listViewHistory = new System.Windows.Forms.ListView();
			this.columnHeaderDate = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderOpen = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderClose = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderVolume = new System.Windows.Forms.ColumnHeader();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.labelSymbol.Location = new System.Drawing.Point(5, 10);
			this.labelSymbol.Size = new System.Drawing.Size(50, 20);
			this.labelSymbol.Text = "Symbol:";
			this.labelSymbolValue.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelSymbolValue.Location = new System.Drawing.Point(55, 10);
			this.labelSymbolValue.Size = new System.Drawing.Size(110, 20);
			this.labelPeriod.Location = new System.Drawing.Point(5, 40);
			this.labelPeriod.Size = new System.Drawing.Size(80, 20);
			this.labelPeriod.Text = "Period (days):";
			this.numericUpDownPeriod.Location = new System.Drawing.Point(90, 40);
			this.numericUpDownPeriod.Maximum = new System.Decimal(new int[] {
																			365,
																			0,
																			0,
																			0});
			this.numericUpDownPeriod.Minimum = new System.Decimal(new int[] {
																			1,
																			0,
																			0,
																			0});
			this.numericUpDownPeriod.Size = new System.Drawing.Size(60, 20);
			this.numericUpDownPeriod.Value = new System.Decimal(new int[] {
																		  7,
																		  0,
																		  0,
																		  0});
			this.numericUpDownPeriod.LostFocus += new System.EventHandler(this.numericUpDownPeriod_LostFocus);
			this.numericUpDownPeriod.GotFocus += new System.EventHandler(this.numericUpDownPeriod_GotFocus);
			this.buttonShow.Location = new System.Drawing.Point(175, 40);
			this.buttonShow.Size = new System.Drawing.Size(55, 20);
			this.buttonShow.Text = "Show";
			this.buttonShow.Click += new System.EventHandler(this.buttonShow_Click);
			this.listViewHistory.Columns.Add(this.columnHeaderDate);
			this.listViewHistory.Columns.Add(this.columnHeaderOpen);
			this.listViewHistory.Columns.Add(this.columnHeaderClose);
			this.listViewHistory.Columns.Add(this.columnHeaderVolume);
			this.listViewHistory.FullRowSelect = true;
			this.listViewHistory.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewHistory.Location = new System.Drawing.Point(5, 70);
			this.listViewHistory.Size = new System.Drawing.Size(230, 168);
			this.listViewHistory.View = System.Windows.Forms.View.Details;
			this.columnHeaderDate.Text = "Date";
			this.columnHeaderDate.Width = 72;
			this.columnHeaderOpen.Text = "Open";
			this.columnHeaderOpen.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeaderOpen.Width = 45;
			this.columnHeaderClose.Text = "Close";
			this.columnHeaderClose.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeaderClose.Width = 45;
			this.columnHeaderVolume.Text = "Volume";
			this.columnHeaderVolume.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeaderVolume.Width = 60;
			this.ClientSize = new System.Drawing.Size(240, 243);
			this.Controls.Add(this.listViewHistory);
			this.Controls.Add(this.buttonShow);
			this.Controls.Add(this.numericUpDownPeriod);
			this.Controls.Add(this.labelPeriod);
			this.Controls.Add(this.labelSymbolValue);
			this.Controls.Add(this.labelSymbol);
			this.MaximizeBox = false;
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Text = "History";
			this.Load += new System.EventHandler(this.HistoryForm_Load);

		}
		#endregion

		/// <summary>
		/// Runs a fetch as soon as the form opens, so the list already holds the default 7-day
		/// period.
		/// </summary>
		private void HistoryForm_Load(object sender, System.EventArgs e)
		{
			LoadHistory();
		}

		private void buttonShow_Click(object sender, System.EventArgs e)
		{
			LoadHistory();
		}

		/// <summary>
		/// Turns the soft keyboard on only while the period box has focus; LostFocus turns it off
		/// again.
		/// </summary>
		private void numericUpDownPeriod_GotFocus(object sender, System.EventArgs e)
		{
			inputPanel.Enabled = true;
		}

		private void numericUpDownPeriod_LostFocus(object sender, System.EventArgs e)
		{
			inputPanel.Enabled = false;
		}

		private void LoadHistory()
		{
			//	URI for CSV file with daily prices; a, b and c are the first day's month (from 0), day
			//	and year, d, e and f today's.
			const string URI = "http://ichart.finance.yahoo.com/table.csv?s={0}&a={1}&b={2}&c={3}&d={4}&e={5}&f={6}&g=d&ignore=.csv";
			DateTime Today = DateTime.Today;
			// The period is counted back from today: a value of 7 starts the range seven days
			// before today, and today itself is also requested.
			DateTime From = Today.AddDays(-Convert.ToInt32(numericUpDownPeriod.Value));
			Cursor.Current = Cursors.WaitCursor;
			// Cleared before the request, so a failed request leaves the list empty rather than
			// showing the previous symbol's days.
			listViewHistory.Items.Clear();
			try
			{
				// The month is shifted for the service's zero-based months: a From in March sends
				// a=2.
				WebRequest WR = WebRequest.Create(string.Format(URI, labelSymbolValue.Text, From.Month-1, From.Day, From.Year, Today.Month-1, Today.Day, Today.Year));
				// WebRequest.Timeout is in milliseconds.
				WR.Timeout = 30000; // 30 sec.
				using (System.Net.WebResponse WRR = WR.GetResponse())
				{
					StreamReader sr = new StreamReader(WRR.GetResponseStream(), System.Text.Encoding.GetEncoding("utf-8"));
					// The header line is skipped; each line after it is one trading day, newest
					// first, with en-US dates and numbers.
					CultureInfo enUS = new CultureInfo("en-US", false);
					// This first ReadLine only discards the header; the loop's own ReadLine then
					// starts at the first data line.
					string strLine = sr.ReadLine();
					while ((strLine = sr.ReadLine()) != null)
					{
						string[] CSVFields = strLine.Split(',');
						// Fields used are 0 date, 1 open, 4 close and 5 volume. The date must be
						// exactly yyyy-MM-dd and is redisplayed in the current culture's short
						// date form.
						ListViewItem lvItem = new ListViewItem(DateTime.ParseExact(CSVFields[0], "yyyy-MM-dd", enUS).ToString("d"));
						// Parsed with en-US rules so the "." separator reads correctly on any
						// device culture, then shown with the current culture's group separator
						// and two decimals.
						lvItem.SubItems.Add(Convert.ToDecimal(CSVFields[1], enUS.NumberFormat).ToString("n"));
						lvItem.SubItems.Add(Convert.ToDecimal(CSVFields[4], enUS.NumberFormat).ToString("n"));
						// Volume is copied as text, unparsed.
						lvItem.SubItems.Add(CSVFields[5]);
						listViewHistory.Items.Add(lvItem);
					}
				}
			}
			catch (WebException W)
			{
				MessageBox.Show(W.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}
	}
}
