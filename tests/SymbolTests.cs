/*
 * Tests symbol list handling in MainForm: reading symbols.txt and sisettings.xml on start, writing
 * them on Exit, and the Add, Properties, Remove and Remove all commands. These commands are
 * reached through toolbar buttons and menu handlers via Ui. The assertions check the list view,
 * MainForm.SymbolsList and the total label together, since each command must keep all three in
 * step.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace StockInfo.Tests
{
	// Start, Exit, Add, Properties, Remove and Remove all, through MainForm's own handlers.
	public class SymbolTests : FormTest
	{
		/// <summary>
		/// symbols.txt lines: symbol, count, last trade, a time, two fields these tests don't read,
		/// the day range's two ends, and volume. Ibm stores its range high then low.
		/// </summary>
		const string Msft = "MSFT|100|25.5|12/10/2026 16:00|0.5|25|24.8|25.9|1200";
		const string Ibm = "IBM|10|87.25|12/10/2026 16:00|0.25|87|87.57|86.7|3500";
		/// <summary>
		/// A last trade of 0 means no price yet.
		/// </summary>
		const string Orcl = "ORCL|50|0|12/10/2026 16:00|0|0|0|0|0";

		[Fact]
		public void StartShowsSavedSymbolsColumnWidthsAndTotal()
		{
			File.WriteAllText(Ui.Settings, "<Settings><MainForm Column0=\"60\" Column1=\"40\" Column2=\"45\" Column3=\"35\" Column4=\"50\" /></Settings>");
			Ui.WriteSymbols(Msft, Ibm, Orcl);
			form = Ui.Show();
			Assert.Equal(new[] { "MSFT", "IBM", "ORCL" }, Ui.Listed(form));
			Assert.Equal(new[] { 60, 40, 45, 35, 50 }, Ui.List(form).Columns.Cast<ColumnHeader>().Select(c => c.Width));
			// ORCL has no price yet: its cell is empty and it is left out of the total.
			Assert.Equal("", Ui.Cell(form, 2, 2));
			// 100 × 25.5 + 10 × 87.25 = 2550 + 872.50 = 3422.50.
			Assert.Equal((100 * 25.5m + 10 * 87.25m).ToString("n"), Ui.Total(form));
		}

		[Fact]
		public void ExitSavesSettingsAndSymbolsForTheNextStart()
		{
			File.WriteAllText(Ui.Settings, "<Settings><MainForm Column0=\"61\" /><General Field2=\"ABCDEFXYZ\" /></Settings>");
			Ui.WriteSymbols(Msft);
			form = Ui.Show();
			// Set just before Exit to show FirstDay survives the save and reload.
			Ui.Set(form, "FirstDay", new DateTime(2025, 11, 4));
			Ui.Exit(form);
			form = Ui.Show();
			Assert.Equal(61, Ui.List(form).Columns[0].Width);
			Assert.Equal(new DateTime(2025, 11, 4), Ui.Get<DateTime>(form, "FirstDay"));
			Assert.Equal("ABCDEFXYZ", Ui.Get<string>(form, "CodeIn"));
			Assert.Equal(new[] { "MSFT" }, Ui.Listed(form));
			// The reloaded SymbolsList holds parsed values, not just the listed text.
			MainForm.SymbolInfo si = (MainForm.SymbolInfo)MainForm.SymbolsList[0];
			Assert.Equal(new object[] { 100, 25.5m, 24.8m, 25.9m, 1200 }, new object[] { si.Count, si.LastTrade, si.DayRange1, si.DayRange2, si.Volume });
		}

		[Fact]
		public void AddRefusesEmptyAndListedSymbolsAndListsNewOnesUpperCased()
		{
			Ui.WriteSymbols(Msft);
			form = Ui.Show();
			// AddSymbolForm reopens after each message. A blank symbol is refused, "msft" is
			// upper-cased and matches MSFT, Yes reopens the form with an empty box, and No ends.
			Ui.Run(() => Ui.ToolBar(form, 0),
				Ui.On<AddSymbolForm>(d => { d.textBoxSymbol.Text = "  "; Ui.Press(d, "buttonOK"); }),
				Ui.Answer(DialogResult.OK),
				Ui.On<AddSymbolForm>(d => { d.textBoxSymbol.Text = "msft"; Ui.Press(d, "buttonOK"); }),
				Ui.Answer(DialogResult.Yes),
				Ui.On<AddSymbolForm>(d => { Assert.Equal("", d.textBoxSymbol.Text); d.textBoxSymbol.Text = "msft"; Ui.Press(d, "buttonOK"); }),
				Ui.Answer(DialogResult.No));
			string listed = "Symbol \"MSFT\" is already listed! Do you want to enter another Symbol?";
			Assert.Equal(new[] { "Please input Symbol!", listed, listed }, Ui.Messages);
			Assert.Equal(new[] { "MSFT" }, Ui.Listed(form));
			// The menu path adds IBM with count 5 after MSFT.
			Ui.Run(() => Ui.Click(form, "menuItemAddSymbol_Click"),
				Ui.On<AddSymbolForm>(d => { d.textBoxSymbol.Text = "ibm"; d.numericUpDownCount.Value = 5; Ui.Press(d, "buttonOK"); }));
			Assert.Equal(new[] { "MSFT", "IBM" }, Ui.Listed(form));
			Assert.Equal("5", Ui.Cell(form, 1, 1));
			Assert.Equal("IBM", ((MainForm.SymbolInfo)MainForm.SymbolsList[1]).Symbol);
		}

		[Fact]
		public void PropertiesShowsTheQuoteAndKeepsANewCount()
		{
			Ui.WriteSymbols(Msft, Ibm);
			form = Ui.Show();
			// Properties acts on the focused row.
			Ui.List(form).Items[1].Focused = true;
			Ui.Run(() => Ui.Click(form, "menuItemProperties_Click"), Ui.On<AddSymbolForm>(d =>
			{
				Assert.Equal("IBM", d.textBoxSymbol.Text);
				Assert.True(d.textBoxSymbol.ReadOnly);
				Assert.Equal(87.25m.ToString("n"), d.labelLastTradeValue.Text);
				// The range is shown low to high, whichever order the service gave.
				Assert.Equal(86.7m.ToString("n") + " - " + 87.57m.ToString("n"), d.labelRangeValue.Text);
				Assert.Equal(3500.ToString("n0"), d.labelVolumeValue.Text);
				// 10 × 87.25 = 872.50.
				Assert.Equal(872.5m.ToString("n"), d.labelTotalValue.Text);
				d.numericUpDownCount.Value = 20;
				Ui.Press(d, "buttonOK");
			}));
			Assert.Equal("20", Ui.Cell(form, 1, 1));
			Assert.Equal(20, ((MainForm.SymbolInfo)MainForm.SymbolsList[1]).Count);
			// The new count of 20 gives 2550 + 1745 = 4295.00.
			Assert.Equal((100 * 25.5m + 20 * 87.25m).ToString("n"), Ui.Total(form));
		}

		[Fact]
		public void RemoveAndRemoveAllAskFirst()
		{
			Ui.WriteSymbols(Msft, Ibm, Orcl);
			form = Ui.Show();
			Ui.List(form).Items[1].Focused = true;
			// Toolbar button 2 is Remove; answering No keeps all three.
			Ui.Run(() => Ui.ToolBar(form, 2), Ui.Answer(DialogResult.No));
			Assert.Equal(new[] { "MSFT", "IBM", "ORCL" }, Ui.Listed(form));
			Ui.Run(() => Ui.ToolBar(form, 2), Ui.Answer(DialogResult.Yes));
			Assert.Equal("Do you realy want to remove \"IBM\"?", Ui.Messages[0]);
			Assert.Equal(new[] { "MSFT", "ORCL" }, Ui.Listed(form));
			Assert.Equal(new[] { "MSFT", "ORCL" }, MainForm.SymbolsList.Cast<MainForm.SymbolInfo>().Select(s => s.Symbol));
			// ORCL has no price, so MSFT alone makes the total: 100 × 25.5 = 2550.00.
			Assert.Equal((100 * 25.5m).ToString("n"), Ui.Total(form));
			// Both Remove all handlers ask first; only Yes empties the list.
			Ui.Run(() => Ui.Click(form, "menuItemMainRemoveAll_Click"), Ui.Answer(DialogResult.No));
			Assert.Equal(2, MainForm.SymbolsList.Count);
			Ui.Run(() => Ui.Click(form, "menuItemRemoveAll_Click"), Ui.Answer(DialogResult.Yes));
			Assert.Empty(Ui.Listed(form));
			Assert.Empty(MainForm.SymbolsList);
			Assert.Equal(0m.ToString("n"), Ui.Total(form));
			// With nothing listed, Tools opens with its item commands greyed out.
			MenuItem tools = Ui.Get<MenuItem>(form, "menuItemTools");
			// OnPopup is protected, so it is called by reflection to run the menu's Popup
			// handlers.
			typeof(MenuItem).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tools, new object[] { EventArgs.Empty });
			Assert.Equal(new[] { false, false, false, false }, new[] { "menuItemMainProperties", "menuItemMainHistory", "menuItemMainRemove", "menuItemMainRemoveAll" }.Select(m => Ui.Get<MenuItem>(form, m).Enabled));
		}
	}
}
