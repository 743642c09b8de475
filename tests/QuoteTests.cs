/*
 * Tests Refresh, the History dialog and the trial limit against a local quote service that serves
 * the CSV table QuoteService writes. MainForm is driven through Ui. StatusIcon identifies the
 * status picture by its centre pixel, which only works after ColourIcons has refilled
 * imageListStatus with solid bitmaps in the order of Colours. StartOnTrialDay back-dates FirstDay
 * through MainForm's own SaveSettings and then reopens the form so its Load reads the new date.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace StockInfo.Tests
{
	// Refresh, History and the trial, through MainForm's own handlers and the quote service's
	// stand-in.
	public class QuoteTests : FormTest
	{
		void Refresh() { Ui.Click(form, "menuItemRefresh_Click"); }

		// The status icons are blank art; here each gets a colour of its own to be told apart.
		int StatusIcon()
		{
			Image image = Ui.Get<PictureBox>(form, "pictureBoxStatus").Image;
			// Index 0, 1 or 2 is the matching image; -1 means no image, or a colour not in
			// Colours.
			return image == null ? -1 : Array.IndexOf(Colours, ((Bitmap)image).GetPixel(8, 8).ToArgb());
		}
		/// <summary>
		/// The order fixes the image indexes: 0 green, 1 red, 2 gray.
		/// </summary>
		static readonly int[] Colours = { Color.Green.ToArgb(), Color.Red.ToArgb(), Color.Gray.ToArgb() };

		void ColourIcons()
		{
			ImageList icons = Ui.Get<ImageList>(form, "imageListStatus");
			// Cleared first so the three bitmaps take indexes 0 to 2 exactly.
			icons.Images.Clear();
			foreach (int c in Colours)
			{
				Bitmap b = new Bitmap(16, 16);
				using (Graphics g = Graphics.FromImage(b)) g.Clear(Color.FromArgb(c));
				icons.Images.Add(b);
			}
		}

		[Fact]
		public void RefreshQuotesAllSymbolsInBatchesAndMarksUnknownOnes()
		{
			// ZZZ has no rows in the table, so the service knows nothing of it.
			string[] symbols = { "AAA", "BBB", "ZZZ", "CCC", "DDD", "EEE", "FFF" };
			string[] table = {
				QuoteService.Row("AAA", 2, "9.80", "10.00", 900), QuoteService.Row("AAA", 1, "10.00", "10.50", 1000),
				QuoteService.Row("BBB", 2, "20.00", "20.00", 900), QuoteService.Row("BBB", 1, "20.00", "19.25", 2000),
				QuoteService.Row("CCC", 2, "5.00", "5.00", 900), QuoteService.Row("CCC", 1, "5.00", "5.00", 3000),
				QuoteService.Row("DDD", 1, "1.00", "1.10", 4000), QuoteService.Row("EEE", 1, "2.00", "2.10", 5000),
				QuoteService.Row("FFF", 2, "3.00", "3.00", 900), QuoteService.Row("FFF", 1, "3.00", "3.25", 6000) };
			QuoteService.Start(table);
			// Every symbol starts with count 10 and price 0.
			Ui.WriteSymbols(symbols.Select(s => s + "|10|0|12/10/2026 16:00|0|0|0|0|0").ToArray());
			form = Ui.Show();
			ColourIcons();
			Ui.Run(() => Ui.ToolBar(form, 1));
			Assert.Equal(new[] { "10.50", "19.25", "", "5.00", "1.10", "2.10", "3.25" }, Enumerable.Range(0, 7).Select(i => Ui.Cell(form, i, 2)));
			// Changes are today's close less the previous row's close: AAA 10.50 − 10.00 = 0.50
			// and BBB 19.25 − 20.00 = −0.75. DDD and EEE have one row each and show 0.00, although
			// their open and close differ.
			Assert.Equal(new[] { "0.50", "-0.75", "", "0.00", "0.00", "0.00", "0.25" }, Enumerable.Range(0, 7).Select(i => Ui.Cell(form, i, 3)));
			Assert.Equal("6000", Ui.Cell(form, 6, 4));
			// AAA and FFF rose (0), BBB fell (1), ZZZ is unknown (2), and the unchanged rows have
			// no icon (−1).
			Assert.Equal(new[] { 0, 1, 2, -1, -1, -1, 0 }, Ui.List(form).Items.Cast<ListViewItem>().Select(i => i.ImageIndex));
			// ZZZ is left out: 10 × (10.50 + 19.25 + 5 + 1.10 + 2.10 + 3.25) = 10 × 41.20 =
			// 412.00.
			Assert.Equal((10 * (10.50m + 19.25m + 5m + 1.10m + 2.10m + 3.25m)).ToString("n"), Ui.Total(form));
			Assert.Equal(0, StatusIcon());
			// Prices fall: the total follows with the down icon.
			table[1] = QuoteService.Row("AAA", 1, "10.00", "9.00", 1000);
			// The service rereads the table on each request, so a rewrite is enough; it needs no
			// restart.
			QuoteService.Write(table);
			Ui.Run(Refresh);
			// AAA drops from 10.50 to 9.00, so the total falls by 10 × 1.50 to 397.00 and the
			// status turns red.
			Assert.Equal(1, StatusIcon());
			// The unknown symbol is dropped from symbols.txt on Exit.
			Ui.Exit(form);
			// Skip(1) passes over the culture line.
			Assert.Equal(symbols.Where(s => s != "ZZZ"), File.ReadAllLines(Ui.Symbols).Skip(1).Select(l => l.Split('|')[0]));
		}

		[Fact]
		public void RefreshReportsAnEmptyListAndANetworkError()
		{
			form = Ui.Show();
			// No symbols.txt exists, so the list is empty.
			Ui.Run(Refresh, Ui.Answer(DialogResult.OK));
			Assert.Equal(new[] { "No symbol listed!" }, Ui.Messages);
			form.Dispose();
			// The stand-in is not running: the error is shown and nothing changes.
			Ui.WriteSymbols("AAA|10|2.5|12/10/2026 16:00|0|0|0|0|0");
			form = Ui.Show();
			Ui.Run(Refresh, Ui.Answer(DialogResult.OK));
			// Whatever text the network error carries, it is not the empty-list message.
			Assert.NotEqual("No symbol listed!", Ui.Messages.Single());
			Assert.True(Ui.List(form).Enabled);
			Assert.Equal("2.5", Ui.Cell(form, 0, 2));
			// The stored price is kept: 10 × 2.5 = 25.
			Assert.Equal(25m.ToString("n"), Ui.Total(form));
		}

		[Fact]
		public void HistoryListsThePeriodNewestFirstAndKeepsTheLayout()
		{
			// Ten days of XYZ; day i opens at i.00, closes at i.50 and trades 1000 + i.
			QuoteService.Start(Enumerable.Range(1, 10).Select(i => QuoteService.Row("XYZ", i, i + ".00", i + ".50", 1000 + i)).ToArray());
			Ui.WriteSymbols("XYZ|10|0|12/10/2026 16:00|0|0|0|0|0");
			form = Ui.Show();
			// History opens for the focused row.
			Ui.List(form).Items[0].Focused = true;
			Ui.Run(() => Ui.Click(form, "menuItemHistory_Click"), Ui.On<HistoryForm>(d =>
			{
				ListView days = d.listViewHistory;
				Assert.Equal("XYZ", d.labelSymbolValue.Text);
				// The default period of 7 gives days 1 to 7, newest first; today has no row.
				Assert.Equal(Enumerable.Range(1, 7).Select(i => DateTime.Today.AddDays(-i).ToString("d")), days.Items.Cast<ListViewItem>().Select(r => r.Text));
				// Day 1: open 1.00, close 1.50, volume 1001.
				Assert.Equal(new[] { "1.00", "1.50", "1001" }, new[] { days.Items[0].SubItems[1].Text, days.Items[0].SubItems[2].Text, days.Items[0].SubItems[3].Text });
				days.Columns[0].Width = 77;
				d.numericUpDownPeriod.Value = 3;
				Ui.Press(d, "buttonShow");
				// Period 3 requests days 3 back through today, which holds days 1 to 3.
				Assert.Equal(3, days.Items.Count);
				d.Close();
			}));
			Ui.Exit(form);
			string settings = File.ReadAllText(Ui.Settings);
			// On Exit, MainForm saves the dialog's column width and last period.
			Assert.Contains("HColumn0=\"77\"", settings);
			Assert.Contains("DefaultPeriod=\"3\"", settings);
		}

		// Starts the program with a first day that many days ago, as SaveSettings writes it.
		void StartOnTrialDay(int daysAgo)
		{
			form = Ui.Show();
			// FirstDay only reaches the file through SaveSettings; the form is reopened so Load
			// reads the back-dated value.
			Ui.Set(form, "FirstDay", DateTime.Today.AddDays(-daysAgo));
			Ui.Call(form, "SaveSettings", Ui.Settings);
			form.Dispose();
			form = Ui.Show();
		}

		[Fact]
		public void TrialWarnsAfter30DaysAndStopsAfter60()
		{
			QuoteService.Start(QuoteService.Row("AAA", 1, "10.00", "10.50", 1000));
			Ui.WriteSymbols("AAA|10|2.5|12/10/2026 16:00|0|0|0|0|0");
			// At 31 days Refresh warns but still updates the price.
			StartOnTrialDay(31);
			Ui.Run(Refresh, Ui.Answer(DialogResult.OK));
			Assert.Contains("Trial Period has been expired", Ui.Messages.Single());
			Assert.Equal("10.50", Ui.Cell(form, 0, 2));
			form.Dispose();
			StartOnTrialDay(61);
			Ui.Run(Refresh, Ui.Answer(DialogResult.OK));
			// At 61 days Refresh warns and the stored 2.5 stays.
			Assert.Equal("2.5", Ui.Cell(form, 0, 2));
			Ui.List(form).Items[0].Focused = true;
			// History warns and opens no HistoryForm.
			Ui.Run(() => Ui.Click(form, "menuItemMainHistory_Click"), Ui.Answer(DialogResult.OK));
			Assert.Contains("Trial Period has been expired", Ui.Messages.Single());
		}
	}
}
