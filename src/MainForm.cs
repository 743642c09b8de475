/*
 * Keeps a list of stock symbols and share counts, fetches quotes for them over HTTP, and shows
 * each symbol's price, change and volume plus a portfolio total. SymbolsList and the list view
 * rows are parallel: row i and entry i describe the same symbol, and every add, remove, refresh
 * and save keeps them in step. At load, settings are read before the symbol file, and both are
 * written back only from the Exit menu. Quote refresh and the history dialog first check a trial
 * period that runs from FirstDay. Menus and toolbar buttons all route to a few shared methods that
 * end by recalculating the total.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Xml;
using StockInfo;
using Microsoft.WindowsCE.Forms;
using OpenNETCF.Diagnostics;
using System.Globalization;
using System.Resources;

namespace StockInfo
{
	public partial class MainForm : System.Windows.Forms.Form
	{		
		/// <summary>
		/// Used both as the dialog title and to set menu captions, so the add and edit paths share
		/// one dialog.
		/// </summary>
		private const string ADD_NEW_CAPTION = "Add New";
		private const string PROPERTIES_CAPTION = "Properties";
		/// <summary>
		/// A day count. After D_NO days from FirstDay, refresh and history show a warning each
		/// time; after 2*D_NO days they stop.
		/// </summary>
		private const int D_NO = 30;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.ListView listViewInfo;
		private System.Windows.Forms.ColumnHeader columnHeaderSymbol;
		private System.Windows.Forms.ColumnHeader columnHeaderLastTrade;
		private System.Windows.Forms.ColumnHeader columnHeaderChange;
		private System.Windows.Forms.ColumnHeader columnHeaderVolume;
		private System.Windows.Forms.Label labelTotal;
		private System.Windows.Forms.Label labelTotalValue;
		private System.Windows.Forms.ColumnHeader columnHeaderCount;
		private InputPanel inputPanel;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.MenuItem menuItemRefresh;
		private System.Windows.Forms.ImageList imageListStatus;
		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.ImageList imageListToolbar;
		private System.Windows.Forms.ToolBarButton toolBarButtonRefresh;
		private System.Windows.Forms.MenuItem menuItemTools;
		private System.Windows.Forms.MenuItem menuItemAddSymbol;
		private System.Windows.Forms.ToolBarButton toolBarButtonAdd;
		private System.Windows.Forms.ContextMenu contextMenuListView;
		private System.Windows.Forms.MenuItem menuItemProperties;
		private System.Windows.Forms.MenuItem menuItemAddNew;
		private System.Windows.Forms.MenuItem menuItemRemove;
		private System.Windows.Forms.MenuItem menuItemRemoveAll;
		private System.Windows.Forms.MainMenu mainMenu;
		/// <summary>
		/// Boxed SymbolInfo values, one per list view row at the same index. An edited struct must
		/// be stored back into the list, because unboxing yields a copy.
		/// </summary>
		internal static System.Collections.ArrayList SymbolsList;
		private System.Windows.Forms.PictureBox pictureBoxStatus;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItemMainRemove;
		private System.Windows.Forms.MenuItem menuItemMainRemoveAll;
		private System.Windows.Forms.MenuItem menuItemMainProperties;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItemHistory;
		private System.Windows.Forms.MenuItem menuItemMainHistory;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.ToolBarButton toolBarButtonDelete;
		/// <summary>
		/// Column widths and default period for the history dialog, carried between dialog openings
		/// and written to the settings file on exit. A zero width means no saved value.
		/// </summary>
		private HistoryInfo hist;
		/// <summary>
		/// Per-symbol data. Count comes from the user; the other numbers come from the quote
		/// service. A LastTrade of 0 means no quote has been received yet.
		/// </summary>
		public struct SymbolInfo
		{
			public SymbolInfo(string Symbol, int Count, decimal LastTrade, DateTime TradeDate, decimal Change, decimal OpenPrice, decimal DayRange1, decimal DayRange2, int Volume)
			{
				this.Symbol = Symbol;
				this.Count = Count;
				this.LastTrade = LastTrade;
				this.TradeDate = TradeDate;
				this.Change = Change;
				this.OpenPrice = OpenPrice;
				this.DayRange1 = DayRange1;
				this.DayRange2 = DayRange2;
				this.Volume = Volume;
			}
			
			public string Symbol;
			public int Count;
			public decimal LastTrade;
			public DateTime TradeDate;
			public decimal Change;
			public decimal OpenPrice;
			public decimal DayRange1;
			public decimal DayRange2;
			public int Volume;
		}

		/// <summary>
		/// Widths of the four history columns and the day period last used in the history dialog.
		/// </summary>
		public struct HistoryInfo
		{
			public HistoryInfo(int DefaultInterval, int Column0, int Column1, int Column2, int Column3)
			{
				this.DefaultInterval = DefaultInterval;
				this.Column0 = Column0;
				this.Column1 = Column1;
				this.Column2 = Column2;
				this.Column3 = Column3;
			}

			public int DefaultInterval; 
			public int Column0;
			public int Column1;
			public int Column2;
			public int Column3;
		}
		/// <summary>
		/// The registration code, read from settings Field2. It is replaced only by a code from the
		/// About dialog that passes GetCodeIn.
		/// </summary>
		private string CodeIn;
		/// <summary>
		/// Start date of the trial period. It is read back from settings Field1, or set to today
		/// when no settings file exists.
		/// </summary>
		private DateTime FirstDay;
		/// <summary>
		/// Records whether the settings file existed when LoadSettings ran.
		/// </summary>
		private bool sisset = false;

		public MainForm()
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
			// No components of its own are disposed here; the base class disposes the controls.
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItemTools = new System.Windows.Forms.MenuItem();
			this.menuItemMainProperties = new System.Windows.Forms.MenuItem();
			this.menuItemMainHistory = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItemMainRemove = new System.Windows.Forms.MenuItem();
			this.menuItemMainRemoveAll = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemAddSymbol = new System.Windows.Forms.MenuItem();
			this.menuItemRefresh = new System.Windows.Forms.MenuItem();
			this.listViewInfo = new System.Windows.Forms.ListView();
			this.columnHeaderSymbol = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderCount = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderLastTrade = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderChange = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderVolume = new System.Windows.Forms.ColumnHeader();
			this.contextMenuListView = new System.Windows.Forms.ContextMenu();
			this.menuItemProperties = new System.Windows.Forms.MenuItem();
			this.menuItemHistory = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItemAddNew = new System.Windows.Forms.MenuItem();
			this.menuItemRemove = new System.Windows.Forms.MenuItem();
			this.menuItemRemoveAll = new System.Windows.Forms.MenuItem();
			this.imageListStatus = new System.Windows.Forms.ImageList();
			this.labelTotal = new System.Windows.Forms.Label();
			this.labelTotalValue = new System.Windows.Forms.Label();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.toolBarButtonAdd = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonRefresh = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonDelete = new System.Windows.Forms.ToolBarButton();
			this.imageListToolbar = new System.Windows.Forms.ImageList();
			this.pictureBoxStatus = new System.Windows.Forms.PictureBox();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItemFile);
			this.mainMenu.MenuItems.Add(this.menuItemTools);
			// 
			// menuItemFile
			// 
			this.menuItemFile.MenuItems.Add(this.menuItemAbout);
			this.menuItemFile.MenuItems.Add(this.menuItemHelp);
			this.menuItemFile.MenuItems.Add(this.menuItem4);
			this.menuItemFile.MenuItems.Add(this.menuItemExit);
			this.menuItemFile.Text = "File";
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Text = "About";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Text = "Help";
			this.menuItemHelp.Click += new System.EventHandler(this.menuItemHelp_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Text = "-";
			// 
			// menuItemExit
			// 
			this.menuItemExit.Text = "Exit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// menuItemTools
			// 
			this.menuItemTools.MenuItems.Add(this.menuItemMainProperties);
			this.menuItemTools.MenuItems.Add(this.menuItemMainHistory);
			this.menuItemTools.MenuItems.Add(this.menuItem3);
			this.menuItemTools.MenuItems.Add(this.menuItemMainRemove);
			this.menuItemTools.MenuItems.Add(this.menuItemMainRemoveAll);
			this.menuItemTools.MenuItems.Add(this.menuItem1);
			this.menuItemTools.MenuItems.Add(this.menuItemAddSymbol);
			this.menuItemTools.MenuItems.Add(this.menuItemRefresh);
			this.menuItemTools.Text = "Tools";
			this.menuItemTools.Popup += new System.EventHandler(this.menuItemTools_Popup);
			// 
			// menuItemMainProperties
			// 
			this.menuItemMainProperties.Text = PROPERTIES_CAPTION;
			this.menuItemMainProperties.Click += new System.EventHandler(this.menuItemMainProperties_Click);
			// 
			// menuItemMainHistory
			// 
			this.menuItemMainHistory.Text = "History";
			this.menuItemMainHistory.Click += new System.EventHandler(this.menuItemMainHistory_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Text = "-";
			// 
			// menuItemMainRemove
			// 
			this.menuItemMainRemove.Text = "Remove";
			this.menuItemMainRemove.Click += new System.EventHandler(this.menuItemMainRemove_Click);
			// 
			// menuItemMainRemoveAll
			// 
			this.menuItemMainRemoveAll.Text = "Remove all";
			this.menuItemMainRemoveAll.Click += new System.EventHandler(this.menuItemMainRemoveAll_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "-";
			// 
			// menuItemAddSymbol
			// 
			this.menuItemAddSymbol.Text = "Add Symbol";
			this.menuItemAddSymbol.Click += new System.EventHandler(this.menuItemAddSymbol_Click);
			// 
			// menuItemRefresh
			// 
			this.menuItemRefresh.Text = "Refresh";
			this.menuItemRefresh.Click += new System.EventHandler(this.menuItemRefresh_Click);
			// 
			// listViewInfo
			// 
			this.listViewInfo.Columns.Add(this.columnHeaderSymbol);
			this.listViewInfo.Columns.Add(this.columnHeaderCount);
			this.listViewInfo.Columns.Add(this.columnHeaderLastTrade);
			this.listViewInfo.Columns.Add(this.columnHeaderChange);
			this.listViewInfo.Columns.Add(this.columnHeaderVolume);
			this.listViewInfo.ContextMenu = this.contextMenuListView;
			this.listViewInfo.FullRowSelect = true;
			this.listViewInfo.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewInfo.Location = new System.Drawing.Point(5, 5);
			this.listViewInfo.Size = new System.Drawing.Size(225, 200);
			this.listViewInfo.SmallImageList = this.imageListStatus;
			this.listViewInfo.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderSymbol
			// 
			this.columnHeaderSymbol.Text = "Symbol";
			this.columnHeaderSymbol.Width = 55;
			// 
			// columnHeaderCount
			// 
			this.columnHeaderCount.Text = "Cnt";
			this.columnHeaderCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeaderCount.Width = 35;
			// 
			// columnHeaderLastTrade
			// 
			this.columnHeaderLastTrade.Text = "Price";
			this.columnHeaderLastTrade.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeaderLastTrade.Width = 50;
			// 
			// columnHeaderChange
			// 
			this.columnHeaderChange.Text = "+/-";
			this.columnHeaderChange.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeaderChange.Width = 30;
			// 
			// columnHeaderVolume
			// 
			this.columnHeaderVolume.Text = "Volume";
			this.columnHeaderVolume.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeaderVolume.Width = 55;
			this.menuItemProperties.Text = PROPERTIES_CAPTION;
			this.menuItemProperties.Click += new System.EventHandler(this.menuItemProperties_Click);
			// 
			// menuItemHistory
			// 
			this.menuItemHistory.Text = "History";
			this.menuItemHistory.Click += new System.EventHandler(this.menuItemHistory_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "-";
			// 
			// menuItemAddNew
			// 
			this.menuItemAddNew.Text = "Add Symbol";
			this.menuItemAddNew.Click += new System.EventHandler(this.menuItemAddNew_Click);
			// 
			// menuItemRemove
			// 
			this.menuItemRemove.Text = "Remove";
			this.menuItemRemove.Click += new System.EventHandler(this.menuItemRemove_Click);
			// 
			// menuItemRemoveAll
			// 
			this.menuItemRemoveAll.Text = "Remove All";
			this.menuItemRemoveAll.Click += new System.EventHandler(this.menuItemRemoveAll_Click);
			// 
			// contextMenuListView
			// 
			this.contextMenuListView.MenuItems.Add(this.menuItemProperties);
			this.contextMenuListView.MenuItems.Add(this.menuItemHistory);
			this.contextMenuListView.MenuItems.Add(this.menuItem2);
			this.contextMenuListView.MenuItems.Add(this.menuItemAddNew);
			this.contextMenuListView.MenuItems.Add(this.menuItemRemove);
			this.contextMenuListView.MenuItems.Add(this.menuItemRemoveAll);
			this.contextMenuListView.Popup += new System.EventHandler(this.contextMenuListView_Popup);
			// 
			// imageListStatus
			// 
			this.imageListStatus.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.imageListStatus.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			this.imageListStatus.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
			this.imageListStatus.ImageSize = new System.Drawing.Size(16, 16);
			// 
			// labelTotal
			// 
			this.labelTotal.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelTotal.Location = new System.Drawing.Point(5, 245);
			this.labelTotal.Size = new System.Drawing.Size(50, 20);
			this.labelTotal.Text = "Total:";
			// 
			// labelTotalValue
			// 
			this.labelTotalValue.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelTotalValue.Location = new System.Drawing.Point(95, 245);
			this.labelTotalValue.Size = new System.Drawing.Size(135, 20);
			this.labelTotalValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// toolBar
			// 
			this.toolBar.Buttons.Add(this.toolBarButtonAdd);
			this.toolBar.Buttons.Add(this.toolBarButtonRefresh);
			this.toolBar.Buttons.Add(this.toolBarButtonDelete);
			this.toolBar.ImageList = this.imageListToolbar;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			// 
			// toolBarButtonAdd
			// 
			this.toolBarButtonAdd.ImageIndex = 0;
			// 
			// toolBarButtonRefresh
			// 
			this.toolBarButtonRefresh.ImageIndex = 1;
			// 
			// toolBarButtonDelete
			// 
			this.toolBarButtonDelete.ImageIndex = 2;
			// 
			// imageListToolbar
			// 
			this.imageListToolbar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
			this.imageListToolbar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
			this.imageListToolbar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5"))));
			this.imageListToolbar.ImageSize = new System.Drawing.Size(16, 16);
			// 
			// pictureBoxStatus
			// 
			this.pictureBoxStatus.Location = new System.Drawing.Point(65, 243);
			this.pictureBoxStatus.Size = new System.Drawing.Size(16, 16);
			// 
			// MainForm
			// 
			this.Controls.Add(this.labelTotal);
			this.Controls.Add(this.pictureBoxStatus);
			this.Controls.Add(this.labelTotalValue);
			this.Controls.Add(this.listViewInfo);
			this.Controls.Add(this.toolBar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.Text = "StockInfo";
			this.Resize += new System.EventHandler(this.MainForm_Resize);
			this.Load += new System.EventHandler(this.MainForm_Load);

		}

		/// <summary>
		/// Sums Count times Price over all rows and sets the arrow icon by comparing the new sum
		/// with the text still in labelTotalValue. Example: rows of 10 at 12.50 and 4 at 3.00 give
		/// 137.00. If the label read 120.00, the up icon is shown.
		/// </summary>
		private void RecalcPortfolio()
		{		
			decimal Total = 0;
			for (int i=0; i<listViewInfo.Items.Count; i++)
			{
				// Rows added but not yet refreshed have an empty price, so they add nothing.
				if (listViewInfo.Items[i].SubItems[2].Text != "" && listViewInfo.Items[i].SubItems[1].Text != "")
					Total += Convert.ToDecimal(listViewInfo.Items[i].SubItems[1].Text) * Convert.ToDecimal(listViewInfo.Items[i].SubItems[2].Text);
			}
			decimal PreviousTotal = 0;
			// On the first call the label is empty, so there is no earlier total to compare and
			// the icon is left as it is.
			if (labelTotalValue.Text != "")
			{
				PreviousTotal = Convert.ToDecimal(labelTotalValue.Text);
				// The icon and the "Total:" label swap positions: with no icon the label sits at
				// the left edge; with an icon the icon takes the left edge and the label moves
				// right.
				if (Total == 0)
				{
					pictureBoxStatus.Image = null;
					labelTotal.Left = 5;
					pictureBoxStatus.Left = labelTotal.Width + 10;
				}
				else if (Total > PreviousTotal)
				{
					// Status image 0 marks a rise, 1 a fall, and 2 a symbol with no quote;
					// RefreshRates uses the same indices.
					pictureBoxStatus.Image = imageListStatus.Images[0];
					pictureBoxStatus.Left = 5;
					labelTotal.Left = 26;
				}
				else if(Total < PreviousTotal)
				{
					pictureBoxStatus.Image = imageListStatus.Images[1];
					pictureBoxStatus.Left = 5;
					labelTotal.Left = 26;
				}
				else
				{
					pictureBoxStatus.Image = null;
					labelTotal.Left = 5;
					pictureBoxStatus.Left = labelTotal.Width + 10;
				}
			}
			// The "n" format gives the text the next call parses back as PreviousTotal.
			labelTotalValue.Text = Total.ToString("n");
		}

		/// <summary>
		/// Requests quotes in batches of up to six symbols and reads one CSV line per symbol back
		/// into the row with the same index. Rows are updated as each batch arrives, and the total
		/// is recalculated once at the end.
		/// </summary>
		private void RefreshRates()
		{
			if (listViewInfo.Items.Count > 0)
			{
				// Past D_NO days the warning appears on every refresh. Only past 2*D_NO days does
				// the method return without fetching.
				if (FirstDay.AddDays(D_NO) <= DateTime.Today)
				{
					MessageBox.Show("Your Trial Period has been expired. You should order this App or stop using and completely remove it from your computer. Please read help file for details (Menu 'File'->'Help').", "Trial Period Expired", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
					if (FirstDay.AddDays(D_NO*2) <= DateTime.Today)
					{
						return;
					}
				}

				Cursor.Current = Cursors.WaitCursor;
				// The list is disabled while requests run, so rows cannot be removed or reordered
				// under the index-based updates below.
				listViewInfo.Enabled = false;
				try
				{
					//	URI for CSV file with quotes
					const string URI = "http://finance.yahoo.com/d/quotes.csv?s={0}&f=sl1d1t1c1ohgv&e=.csv"; 
					string Symbols;
					// iSymb is the next row to add to a batch; iSkip and NextSkip bound the rows
					// the current response belongs to.
					int iSymb = 0, Cnt= 0, 	iSkip=0, NextSkip=0;
					while (iSymb < listViewInfo.Items.Count)
					{
						Symbols = "";
						// Example: 14 rows give batches of 6, 6 and 2.
						Cnt = Math.Min(listViewInfo.Items.Count-iSymb, 6);
						for (int j=0; j<Cnt; j++)
						{
							if (Symbols != "")
								Symbols += "," + listViewInfo.Items[iSymb].Text;
							else
								Symbols = listViewInfo.Items[iSymb].Text;
							iSymb++;
						}

						// At this point iSymb has advanced past the batch, so rows iSkip through
						// NextSkip-1 match the lines of this response in order.
						NextSkip = iSymb;

						//	Request the file
						WebRequest WR = WebRequest.Create(string.Format(URI, Symbols));
						WR.Timeout = 30000; // 30 sec.
						try
						{
							using (System.Net.WebResponse WRR = WR.GetResponse())
							{
								Stream ReceiveStream = WRR.GetResponseStream();
								System.Text.Encoding encode = System.Text.Encoding.GetEncoding("utf-8");
								StreamReader sr = new StreamReader(ReceiveStream, encode);
								// Reads exactly one line per requested symbol and assumes the
								// server returns them in request order.
								for (int i=iSkip; i<NextSkip; i++)
								{
									string strLine = sr.ReadLine();
									// The field order follows the f= parameter in URI: 0 symbol, 1
									// price, 2 date, 3 time, 4 change, 5 open, 6 and 7 day range,
									// 8 volume.
									string[] CSVFields = strLine.Split(',');
									// A price of "0.00" is treated as an unknown symbol. The row
									// gets image 2, its old values stay, and SaveSymbols later
									// drops it.
									if (CSVFields[1] != "0.00")
									{
										// The CSV always uses en-US number and date formats,
										// whatever the device culture is.
										CultureInfo enUS = new CultureInfo("en-US", false);
										SymbolInfo eInfo = (SymbolInfo)SymbolsList[i];
										eInfo.LastTrade = Convert.ToDecimal(CSVFields[1], enUS.NumberFormat);
										eInfo.TradeDate = Convert.ToDateTime(CSVFields[2] + " " + CSVFields[3], enUS.DateTimeFormat);
										// Fields after the date are optional: any that fail to
										// parse become 0 instead of dropping the row.
										try { eInfo.Change = Convert.ToDecimal(CSVFields[4], enUS.NumberFormat); }
										catch { eInfo.Change = 0; }
										try { eInfo.OpenPrice = Convert.ToDecimal(CSVFields[5], enUS.NumberFormat); }
										catch { eInfo.OpenPrice = 0; }
										try { eInfo.DayRange1 = Convert.ToDecimal(CSVFields[6], enUS.NumberFormat); }
										catch { eInfo.DayRange1 = 0; }
										try { eInfo.DayRange2 = Convert.ToDecimal(CSVFields[7], enUS.NumberFormat); }
										catch { eInfo.DayRange2 = 0; }
										try { eInfo.Volume = Convert.ToInt32(CSVFields[8]); }
										catch { eInfo.Volume = 0; }
										// Stores the changed copy back, because eInfo was unboxed
										// from the list.
										SymbolsList[i] = eInfo;
										listViewInfo.Items[i].SubItems[2].Text = eInfo.LastTrade.ToString("n");
										listViewInfo.Items[i].SubItems[3].Text = eInfo.Change.ToString("n");
										listViewInfo.Items[i].SubItems[4].Text = eInfo.Volume.ToString();
										// The icon follows the sign of the raw change text: "-"
										// gives a fall, exactly "0.00" gives no icon, and anything
										// else gives a rise.
										if (CSVFields[4].Trim().StartsWith("-")) listViewInfo.Items[i].ImageIndex = 1;
										else if (CSVFields[4].Trim() == "0.00") listViewInfo.Items[i].ImageIndex = -1;
										else listViewInfo.Items[i].ImageIndex = 0;
									}
									else listViewInfo.Items[i].ImageIndex = 2;
								}
							}
						}
						catch (WebException W)
						{
							// A network error ends the whole refresh. Batches already read keep
							// their new values, the finally block restores the list and cursor,
							// and RecalcPortfolio is skipped. Other exceptions are not caught
							// here.
							MessageBox.Show(W.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
							return;
						}
						iSkip = NextSkip;
					}
				}
				finally
				{
					listViewInfo.Enabled = true;
					Cursor.Current = Cursors.Default;
				}
				RecalcPortfolio();
			}
			else
				MessageBox.Show("No symbol listed!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Opens the symbol dialog either to add a new symbol (IsNew) or to edit the count of the
		/// focused row. The edit path needs a focused item; the menus that reach it are only
		/// enabled when there is one.
		/// </summary>
		private void AddNewSymbol(bool IsNew, string DialogCaption)
		{
			using (AddSymbolForm AddForm = new AddSymbolForm())
			{
				AddForm.Text = DialogCaption;
				if (!IsNew)
				{
					//	Initialize form fields with current item values:
					SymbolInfo si = (SymbolInfo)SymbolsList[listViewInfo.FocusedItem.Index];
					AddForm.textBoxSymbol.Text = si.Symbol;
					// Properties never renames a symbol, so its box is read-only.
					AddForm.textBoxSymbol.ReadOnly = true;
					AddForm.numericUpDownCount.Value = si.Count;
					// With no quote yet, the dialog's quote labels keep their defaults.
					if (si.LastTrade != 0) 
					{
						AddForm.labelLastTradeValue.Text = si.LastTrade.ToString("n");
						AddForm.labelTradeDateValue.Text = si.TradeDate.ToString("g");
						AddForm.labelChangeValue.Text = si.Change.ToString("n");
						AddForm.labelOpenValue.Text = si.OpenPrice.ToString("n");
						// The two day-range values are shown low to high, whichever order they
						// arrived in.
						AddForm.labelRangeValue.Text = Math.Min(si.DayRange1, si.DayRange2).ToString("n") + " - " + Math.Max(si.DayRange1, si.DayRange2).ToString("n");
						// A fresh CultureInfo built with useUserOverride false gives a writable
						// NumberFormat, so removing decimals does not change the current culture.
						// Example: 1234567 shows as "1,234,567" under en-US.
						NumberFormatInfo NumFormatInfo = new CultureInfo(CultureInfo.CurrentCulture.Name, false).NumberFormat;
						NumFormatInfo.NumberDecimalDigits = 0;
						AddForm.labelVolumeValue.Text = si.Volume.ToString("n", NumFormatInfo);
						AddForm.labelTotalValue.Text = (si.Count * si.LastTrade).ToString("n");
					}
				}
				else
				{
					//	Set focus to this contol
					AddForm.textBoxSymbol.Focus();
				}
				// Cancel or an empty symbol changes nothing, but the total is still recalculated
				// below.
				if (AddForm.ShowDialog() == DialogResult.OK && AddForm.textBoxSymbol.TextLength > 0)
				{
					if (IsNew)
					{
						// The symbol is upper-cased and not checked against existing rows, so a
						// symbol already listed is added a second time. Quote fields stay zero
						// until the next refresh.
						SymbolInfo si = new SymbolInfo(AddForm.textBoxSymbol.Text.ToUpper(), Convert.ToInt32(AddForm.numericUpDownCount.Value), 0, DateTime.Now, 0, 0, 0, 0, 0);
						SymbolsList.Add(si);
						//	Refersh ListViewInfo control
						ListViewItem lvItem = new ListViewItem(si.Symbol);
						lvItem.SubItems.Add(si.Count.ToString());
						// Empty subitems are created so that RefreshRates and RecalcPortfolio can
						// index SubItems[2] through [4] on new rows.
						lvItem.SubItems.Add("");
						lvItem.SubItems.Add("");
						lvItem.SubItems.Add("");
						lvItem.SubItems.Add("");
						lvItem.ImageIndex = -1;
						listViewInfo.Items.Add(lvItem);	
						lvItem.Selected = true;
					}
					else
					{
						SymbolInfo si = (SymbolInfo)SymbolsList[listViewInfo.FocusedItem.Index];
						//	Refersh ListViewInfo control
						if (AddForm.numericUpDownCount.Value != si.Count)
						{
							si.Count = Convert.ToInt32(AddForm.numericUpDownCount.Value);
							SymbolsList[listViewInfo.FocusedItem.Index] = si;
							listViewInfo.FocusedItem.SubItems[1].Text = AddForm.numericUpDownCount.Value.ToString();
						}
					}
				}
			}
			RecalcPortfolio();
		}

		/// <summary>
		/// Removes the focused row after confirmation. The index is read before the row is removed
		/// and is then used to remove the matching SymbolsList entry.
		/// </summary>
		private void RemoveSymbol()
		{
			if (listViewInfo.FocusedItem == null)
				return;
			if (MessageBox.Show(string.Format("Do you realy want to remove \"{0}\"?", listViewInfo.FocusedItem.Text), "Remove", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				ListViewItem lvItem = listViewInfo.FocusedItem;
				int index = lvItem.Index;
				listViewInfo.Items.Remove(lvItem);
				SymbolsList.RemoveAt(index);
			}
			RecalcPortfolio();
		}

		/// <summary>
		/// Clears both parallel lists together after confirmation; with no rows it returns at once.
		/// </summary>
		private void RemoveAll()
		{
			if (listViewInfo.Items.Count == 0)
				return;
			if (MessageBox.Show("Are you sure you want to remove all symbols?", "Remove All", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				listViewInfo.Items.Clear();
				SymbolsList.Clear();
			}
			RecalcPortfolio();
		}

		/// <summary>
		/// Reads symbols.txt from the program folder. A "Culture:" line names the culture the
		/// numbers were written in, and each other line holds nine '|'-separated fields in
		/// SymbolInfo order. With no file, the list stays empty.
		/// </summary>
		private void LoadSymbols()
		{
			string FileName =	System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\symbols.txt";
			FileInfo FI = new FileInfo(FileName);
			if (FI.Exists) 
			{
				using (StreamReader sr = new StreamReader(FileName))
				{
					string curLine; 
					string curCulture = "";
					do
					{
						curLine = sr.ReadLine();
						if (curLine != null)
						{
							if (curLine.Substring(0, 8) == "Culture:") 
								curCulture = curLine.Substring(8, curLine.Length-8);
							else
							{
								string[] CSVFields = curLine.Split('|');
								SymbolInfo sInfo;
								// Quote values were written with culture-dependent formatting, so
								// they are parsed only when the saved culture matches the current
								// one. Otherwise only the symbol and count are kept, and the
								// quotes wait for a refresh.
								if (curCulture == System.Globalization.CultureInfo.CurrentCulture.EnglishName)
								{
									sInfo = new SymbolInfo(CSVFields[0], Convert.ToInt32(CSVFields[1]), Convert.ToDecimal(CSVFields[2]), Convert.ToDateTime(CSVFields[3]), 
										Convert.ToDecimal(CSVFields[4]), Convert.ToDecimal(CSVFields[5]), Convert.ToDecimal(CSVFields[6]),
										Convert.ToDecimal(CSVFields[7]), Convert.ToInt32(CSVFields[8]));
								}
								else
									sInfo = new SymbolInfo(CSVFields[0], Convert.ToInt32(CSVFields[1]), 0, DateTime.Now, 0, 0, 0, 0, 0);
								SymbolsList.Add(sInfo);
								//	Refersh ListViewInfo control
								ListViewItem lvItem = new ListViewItem(sInfo.Symbol);
								lvItem.SubItems.Add(sInfo.Count.ToString());
								// Zero values appear as empty cells, the same as freshly added
								// rows, so RecalcPortfolio skips rows without a price.
								if (sInfo.LastTrade != 0) lvItem.SubItems.Add(sInfo.LastTrade.ToString()); else lvItem.SubItems.Add("");
								if (sInfo.Change != 0) lvItem.SubItems.Add(sInfo.Change.ToString()); else lvItem.SubItems.Add("");
								if (sInfo.Volume != 0) lvItem.SubItems.Add(sInfo.Volume.ToString()); else lvItem.SubItems.Add("");
								listViewInfo.Items.Add(lvItem);
							}
						}					
					}
					while (curLine != null);
				}
			}
		}

		/// <summary>
		/// Overwrites symbols.txt with a culture header and one line per row, in the format
		/// LoadSymbols reads. Rows marked with image 2 (no quote found) are left out, so unknown
		/// symbols are dropped on exit.
		/// </summary>
		private void SaveSymbols()
		{
			string filename =	System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\symbols.txt";
			string s = "";
			using (StreamWriter sw = new StreamWriter(filename))
			{
				sw.WriteLine("Culture:" + CultureInfo.CurrentCulture.EnglishName);
				for (int i=0; i<SymbolsList.Count; i++)
				{
					// The row and the SymbolsList entry are read by the same index, which depends
					// on the two lists staying parallel.
					if (listViewInfo.Items[i].ImageIndex != 2)
					{
						SymbolInfo si = (SymbolInfo)SymbolsList[i];
						s = si.Symbol+"|"+si.Count.ToString()+"|"+si.LastTrade.ToString()+"|"+si.TradeDate.ToString("g")+"|"
							+si.Change.ToString()+"|"+si.OpenPrice.ToString()+"|"+si.DayRange1.ToString()+"|"+si.DayRange2.ToString()+"|"+si.Volume.ToString();
						sw.WriteLine(s);
					}
				}
			}
		}

		/// <summary>
		/// Opens the history dialog for the focused symbol. It applies the saved column widths and
		/// period first, then copies the dialog's final values back into hist.
		/// </summary>
		private void ShowHistoryForm()
		{
			if (listViewInfo.FocusedItem == null)
				return;
			if (FirstDay.AddDays(D_NO) <= DateTime.Today)
			{
				MessageBox.Show("Your Trial Period has been expired. You should order this App or stop using and completely remove it from your computer. Please read help file for details (Menu 'File'->'Help').", "Trial Period Expired", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				if (FirstDay.AddDays(D_NO*2) <= DateTime.Today)
				{
					return;
				}
			}
			using (HistoryForm FormHist = new HistoryForm())
			{
				if (hist.Column0 != 0) FormHist.listViewHistory.Columns[0].Width = hist.Column0;
				if (hist.Column1 != 0) FormHist.listViewHistory.Columns[1].Width = hist.Column1;
				if (hist.Column2 != 0) FormHist.listViewHistory.Columns[2].Width = hist.Column2;
				if (hist.Column3 != 0) FormHist.listViewHistory.Columns[3].Width = hist.Column3;
				// With no saved period the dialog starts at 7.
				if (hist.DefaultInterval != 0) FormHist.numericUpDownPeriod.Value = hist.DefaultInterval; else FormHist.numericUpDownPeriod.Value = new decimal(7);
				FormHist.labelSymbolValue.Text = listViewInfo.FocusedItem.Text;
				FormHist.ShowDialog();
				hist.Column0 = FormHist.listViewHistory.Columns[0].Width;
				hist.Column1 = FormHist.listViewHistory.Columns[1].Width;
				hist.Column2 = FormHist.listViewHistory.Columns[2].Width;
				hist.Column3 = FormHist.listViewHistory.Columns[3].Width;
				hist.DefaultInterval = Convert.ToInt32(FormHist.numericUpDownPeriod.Value);
			}
		}

		/// <summary>
		/// Writes column widths, history settings and the general fields as XML attributes.
		/// LoadSettings matches these attributes by name, not by element.
		/// </summary>
		private void SaveSettings(string FileName)
		{
			XmlTextWriter TextWriter = new XmlTextWriter(FileName, System.Text.Encoding.ASCII);
			TextWriter.Formatting = Formatting.Indented;
			//	Write Document
			TextWriter.WriteStartDocument();
			TextWriter.WriteStartElement("Settings");
			//	Write MainForm settings
			TextWriter.WriteStartElement("MainForm");
			TextWriter.WriteAttributeString("Column0", listViewInfo.Columns[0].Width.ToString());
			TextWriter.WriteAttributeString("Column1", listViewInfo.Columns[1].Width.ToString());
			TextWriter.WriteAttributeString("Column2", listViewInfo.Columns[2].Width.ToString());
			TextWriter.WriteAttributeString("Column3", listViewInfo.Columns[3].Width.ToString());
			TextWriter.WriteAttributeString("Column4", listViewInfo.Columns[4].Width.ToString());
			TextWriter.WriteEndElement();
			//	Write Histroy from settings
			TextWriter.WriteStartElement("HistoryForm");
			TextWriter.WriteAttributeString("HColumn0", hist.Column0.ToString());
			TextWriter.WriteAttributeString("HColumn1", hist.Column1.ToString());
			TextWriter.WriteAttributeString("HColumn2", hist.Column2.ToString());
			TextWriter.WriteAttributeString("HColumn3", hist.Column3.ToString());
			TextWriter.WriteAttributeString("DefaultPeriod", hist.DefaultInterval.ToString());
			TextWriter.WriteEndElement();
			//	Write application general information fields
			TextWriter.WriteStartElement("General");
			DateTime Today = DateTime.Now;
			System.Random r = new System.Random((int)Today.Ticks);
			// Field1 places FirstDay's month, day and the last two year digits at fixed character
			// positions between random digits. Each random piece always has the same number of
			// digits (Next(10,99) gives two, Next(0,9) one, Next(100,999) three), so the date
			// digits always land at the positions LoadSettings reads. The two methods must change
			// together.
			string Source = 
				r.Next(10, 99).ToString() + FirstDay.Month.ToString("00")[1] + r.Next(0,9).ToString() + FirstDay.Day.ToString("00")[0] + r.Next(100, 999).ToString() + 
				FirstDay.Year.ToString("0000")[3] + r.Next(0, 9).ToString() + FirstDay.Day.ToString("00")[1] + r.Next(10, 99).ToString() + FirstDay.Year.ToString("0000")[2] + 
				r.Next(0, 9).ToString() + FirstDay.Month.ToString("00")[0];
			TextWriter.WriteAttributeString("Field1", Source);
			// CodeIn is written as it was loaded or accepted, without checking it again here.
			TextWriter.WriteAttributeString("Field2", CodeIn);
			TextWriter.WriteEndElement();
			//	End of Document
			TextWriter.WriteEndElement();
			TextWriter.WriteEndDocument();
			TextWriter.Flush();
			TextWriter.Close();
		}

		/// <summary>
		/// Reads sisettings.xml if it exists; otherwise FirstDay starts today and everything else
		/// keeps its defaults.
		/// </summary>
		private void LoadSettings(string FileName)
		{
			sisset = System.IO.File.Exists(FileName);
			if (sisset)
			{
				//	Read settings
				XmlTextReader TextReader = new XmlTextReader(FileName);
				// With no resolver the reader does not fetch external DTDs or entities named in
				// the file.
				TextReader.XmlResolver = null;
				while (TextReader.Read())
				{
					if (TextReader.NodeType == XmlNodeType.Element)
					{
						// Every attribute of every element is checked by name, so an attribute is
						// honoured whichever element holds it.
						for (int i=0; i<TextReader.AttributeCount; i++)
						{
							TextReader.MoveToAttribute(i);
							switch (TextReader.Name)
							{
							case "Column0":
								listViewInfo.Columns[0].Width = Convert.ToInt16(TextReader.Value);
								break;
							case "Column1":
								listViewInfo.Columns[1].Width = Convert.ToInt16(TextReader.Value);
								break;
							case "Column2":
								listViewInfo.Columns[2].Width = Convert.ToInt16(TextReader.Value);
								break;
							case "Column3":
								listViewInfo.Columns[3].Width = Convert.ToInt16(TextReader.Value);
								break;
							case "Column4":
								listViewInfo.Columns[4].Width = Convert.ToInt16(TextReader.Value);
								break;
							case "HColumn0":
								hist.Column0 = Convert.ToInt16(TextReader.Value);
								break;
							case "HColumn1":
								hist.Column1 = Convert.ToInt16(TextReader.Value);
								break;
							case "HColumn2":
								hist.Column2 = Convert.ToInt16(TextReader.Value);
								break;
							case "HColumn3":
								hist.Column3 = Convert.ToInt16(TextReader.Value);
								break;
							case "DefaultPeriod":
								hist.DefaultInterval = Convert.ToInt16(TextReader.Value);
								break;
							case "Field1":
								if (TextReader.Value != "")
								{
									// Rebuilds FirstDay from the fixed character positions written
									// by SaveSettings. The year is taken as 2000 plus two digits.
									int iDay = Convert.ToInt16(TextReader.Value[4].ToString() + TextReader.Value[10].ToString());
									int iMonth = Convert.ToInt16(TextReader.Value[15].ToString() + TextReader.Value[2].ToString());
									int iYear = Convert.ToInt16(TextReader.Value[13].ToString() + TextReader.Value[8].ToString());
									DateTime d = new DateTime(2000 + iYear, iMonth, iDay);
									FirstDay = d;
								}
								break;
							case "Field2":
								if (TextReader.Value != "")
									this.CodeIn = TextReader.Value.ToString();
								break;
							}
						}
					}
				}
				if (TextReader != null) 
					TextReader.Close();
			}
			else
			{
				FirstDay = DateTime.Today;
			}
		}

        public bool GetCodeIn()
		{
			// Checks the code held by the form, as loaded from settings or accepted in the About
			// dialog.
			return GetCodeIn(this.CodeIn);
		}

		/// <summary>
		/// A registration code is valid when it has nine characters and its last three are the sum
		/// of the character codes of the first six, modulo 1000, as three digits.
		/// </summary>
		public static bool GetCodeIn(string Code)
		{
			// A null code or one of the wrong length fails before any character is read.
			if (Code == null || Code.Length != 9)
				return false;
			int Sum = 0;
			for (int i=0; i<6; i++)
				Sum += Code[i];
			// The check compares strings, so the suffix must keep leading zeros: a sum remainder
			// of 7 must appear as "007".
			return Code.Substring(6) == (Sum % 1000).ToString("000");
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main() 
		{
			Application.Run(new MainForm());
		}

		/// <summary>
		/// SymbolsList must exist before LoadSymbols adds to it. Settings load first so column
		/// widths are in place before rows appear, and the first RecalcPortfolio runs while the
		/// total label is still empty.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			//	Load symbols from the file
			SymbolsList = new ArrayList();
			this.Width = Screen.PrimaryScreen.WorkingArea.Width;
			this.Height = Screen.PrimaryScreen.WorkingArea.Height;
			LoadSettings(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\sisettings.xml");
			LoadSymbols();
			//	Then recalculate the portfolio total
			RecalcPortfolio();
			// Later WebRequest calls in RefreshRates use the system default proxy.
			System.Net.GlobalProxySelection.Select = System.Net.WebProxy.GetDefaultProxy();
		}

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			// Settings and the symbol file are written here, before Application.Exit.
			SaveSettings(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\sisettings.xml");
			SaveSymbols();
			Application.Exit();
		}

		/// <summary>
		/// Keeps the total row at the bottom and fits the list between the toolbar and that row.
		/// Example: with a 240-pixel-wide client, labelTotalValue is 240-50-10-16 = 164 wide, at
		/// Left 71.
		/// </summary>
		private void MainForm_Resize(object sender, System.EventArgs e)
		{
			labelTotal.Left = 5;
			labelTotal.Top = this.ClientSize.Height - labelTotal.Height - 5;
			labelTotalValue.Width = this.ClientSize.Width - labelTotal.Width - 10  - pictureBoxStatus.Width;
			labelTotalValue.Left = this.ClientSize.Width - labelTotalValue.Width - 5;
			labelTotalValue.Top = labelTotal.Top;
			pictureBoxStatus.Top = labelTotal.Top;
			listViewInfo.Left = 2;
			listViewInfo.Width = this.ClientSize.Width - 4;
			listViewInfo.Top = toolBar.Bottom + 2;
			listViewInfo.Height = this.ClientSize.Height - listViewInfo.Top - labelTotal.Height - 15;
		}

		private void menuItemRefresh_Click(object sender, System.EventArgs e)
		{
			RefreshRates();
		}

		private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Actions are chosen by the button's ImageIndex, as set in InitializeComponent, so
			// reordering the toolbar images changes what each button does.
			switch (e.Button.ImageIndex)
			{
				case 0:
					AddNewSymbol(true, ADD_NEW_CAPTION);
					break;
				case 1:
					RefreshRates();
					break;
				case 2:
					RemoveSymbol();
					break;
			}
		}

		private void menuItemAddSymbol_Click(object sender, System.EventArgs e)
		{
			AddNewSymbol(true, ADD_NEW_CAPTION);
		}

		private void contextMenuListView_Popup(object sender, System.EventArgs e)
		{
			menuItemProperties.Enabled = listViewInfo.FocusedItem != null;
			menuItemRemove.Enabled = listViewInfo.FocusedItem != null;
			menuItemRemoveAll.Enabled = listViewInfo.Items.Count > 0;
			// History is unavailable for rows marked with image 2, meaning the symbol returned no
			// quote.
			menuItemHistory.Enabled = listViewInfo.FocusedItem != null && listViewInfo.FocusedItem.ImageIndex != 2;
		}

		private void menuItemAddNew_Click(object sender, System.EventArgs e)
		{
			AddNewSymbol(true, ADD_NEW_CAPTION);
		}

		private void menuItemProperties_Click(object sender, System.EventArgs e)
		{
			AddNewSymbol(false, PROPERTIES_CAPTION);
		}

		private void menuItemRemove_Click(object sender, System.EventArgs e)
		{
			RemoveSymbol();
		}

		private void menuItemRemoveAll_Click(object sender, System.EventArgs e)
		{
			RemoveAll();
		}

		private void menuItemAbout_Click(object sender, System.EventArgs e)
		{
			using (AboutForm AboutForm = new AboutForm())
			{
				// Shows the registration state of the code currently held.
				if (GetCodeIn(this.CodeIn))
				{
					AboutForm.panelReg.Visible = false;
					AboutForm.labelReg.Text = "This copy is registered. Thank you!";
					AboutForm.labelReg.ForeColor = Color.Black;
				}
				else
				{
					AboutForm.panelReg.Visible = true;
					AboutForm.labelReg.Text = "This copy is unregistered.";
					AboutForm.labelReg.ForeColor = Color.Red;
				}
				AboutForm.ShowDialog();
				// Only a code that passes the check replaces the current one, so an invalid entry
				// leaves the old code in place.
				if (GetCodeIn(AboutForm.CodeIn))
				{
					this.CodeIn = AboutForm.CodeIn;
				}
			}
		}

		private void menuItemTools_Popup(object sender, System.EventArgs e)
		{
			menuItemMainProperties.Enabled = listViewInfo.FocusedItem != null;
			menuItemMainHistory.Enabled = listViewInfo.FocusedItem != null && listViewInfo.FocusedItem.ImageIndex != 2;
			menuItemMainRemove.Enabled = listViewInfo.FocusedItem != null;
			menuItemMainRemoveAll.Enabled = listViewInfo.Items.Count > 0;
		}

		private void menuItemMainProperties_Click(object sender, System.EventArgs e)
		{
			AddNewSymbol(false, PROPERTIES_CAPTION);
		}

		private void menuItemMainRemove_Click(object sender, System.EventArgs e)
		{
			RemoveSymbol();
		}

		private void menuItemMainRemoveAll_Click(object sender, System.EventArgs e)
		{
			RemoveAll();
		}

		private void menuItemHistory_Click(object sender, System.EventArgs e)
		{
			ShowHistoryForm();
		}

		private void menuItemMainHistory_Click(object sender, System.EventArgs e)
		{
			ShowHistoryForm();		
		}

		private void menuItemHelp_Click(object sender, System.EventArgs e)
		{
			using (OpenNETCF.Diagnostics.Process Proc = new OpenNETCF.Diagnostics.Process())
			{
				// Starts a separate process that opens the program's help page at its contents
				// anchor.
				Proc.StartInfo.FileName = @"\Windows\peghelp.exe";
				Proc.StartInfo.Arguments = @"file:\Windows\StockInfo.htm#Main_Contents";
				Proc.Start();
			}
		}
	}
}
