/*
 * Tests the About dialog's registration flow, MainForm.GetCodeIn's refusal of malformed codes, and
 * the Help command. The first test seeds sisettings.xml with a code and hands Ui.Run an ordered
 * list of steps. Each AboutForm step types a code and presses a button, and each Answer dismisses
 * the message box that follows. The Help test swaps in a shell script as the help viewer that
 * records its first argument, and afterwards puts back any viewer it moved aside.
 */
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace StockInfo.Tests
{
	// About, registration and Help, through MainForm's and AboutForm's own handlers. No valid
	// registration code is written here.
	public class AboutTests : FormTest
	{
		/// <summary>
		/// Only fills the three boxes; the caller presses the button.
		/// </summary>
		static void Type(AboutForm d, string code1, string code2, string code3)
		{
			Ui.Get<TextBox>(d, "textBoxCode1").Text = code1;
			Ui.Get<TextBox>(d, "textBoxCode2").Text = code2;
			Ui.Get<TextBox>(d, "textBoxCode3").Text = code3;
		}

		/// <summary>
		/// After a refusal or Cancel, the dialog must empty all three boxes and its own CodeIn.
		/// </summary>
		static void AssertCleared(AboutForm d)
		{
			Assert.Equal(new[] { "", "", "" }, new[] { "textBoxCode1", "textBoxCode2", "textBoxCode3" }.Select(b => Ui.Get<TextBox>(d, b).Text));
			Assert.Equal("", d.CodeIn);
		}

		[Fact]
		public void AboutRefusesWrongAndShortCodesAndCancelClearsTheBoxes()
		{
			// A stored code that fails GetCodeIn leaves the copy unregistered.
			File.WriteAllText(Ui.Settings, "<Settings><General Field2=\"ABCDEF123\" /></Settings>");
			form = Ui.Show();
			Ui.Run(() => Ui.Click(form, "menuItemAbout_Click"),
				Ui.On<AboutForm>(d =>
				{
					Assert.Equal("This copy is unregistered.", d.labelReg.Text);
					Assert.Equal(Color.Red, d.labelReg.ForeColor);
					Assert.True(d.panelReg.Visible);
					Type(d, "ABC", "DEF", "123");
					Ui.Press(d, "buttonRegister");
				}),
				Ui.Answer(DialogResult.OK),
				Ui.On<AboutForm>(d => { AssertCleared(d); Type(d, "ABC", "DE", "123"); Ui.Press(d, "buttonRegister"); }),
				Ui.Answer(DialogResult.OK),
				Ui.On<AboutForm>(d => { AssertCleared(d); Type(d, "ABC", "DEF", "GHI"); Ui.Press(d, "buttonCancel"); AssertCleared(d); d.Close(); }));
			// Exactly two refusals: the third code is cancelled rather than submitted, so it
			// raises no message.
			Assert.Equal(Enumerable.Repeat("Code you entered is not valid! Please try again!", 2), Ui.Messages);
			// Refused attempts leave MainForm's stored code untouched.
			Assert.Equal("ABCDEF123", Ui.Get<string>(form, "CodeIn"));
		}

		[Fact]
		public void GetCodeInRefusesOtherLengthsAndWrongCheckDigits()
		{
			Assert.False(MainForm.GetCodeIn(null));
			Assert.False(MainForm.GetCodeIn(""));
			// Codes of 8, 10 and 9 characters; the 9-character one matches three boxes of three,
			// so its refusal rests on its content, not its length.
			Assert.False(MainForm.GetCodeIn("ABCDEF99"));
			Assert.False(MainForm.GetCodeIn("ABCDEF9999"));
			Assert.False(MainForm.GetCodeIn("ABCDEF999"));
		}

		[Fact]
		public void HelpStartsTheViewerWithTheHelpFile()
		{
			// The device's viewer \Windows\peghelp.exe is, for this test, one that writes down
			// what it was given.
			string viewer = "/Windows/peghelp.exe", kept = viewer + ".kept", given = Path.Combine(Ui.Dir, "help.txt");
			Directory.CreateDirectory("/Windows");
			File.Delete(given);
			if (File.Exists(viewer)) File.Move(viewer, kept);
			try
			{
				// printf '%s' writes $1 without a trailing newline, so the exact comparison below
				// holds; the Process wrapper quotes the arguments, so the whole argument arrives
				// as $1.
				File.WriteAllText(viewer, "#!/bin/sh\nprintf '%s' \"$1\" > '" + given + "'\n");
				Process.Start("chmod", "+x " + viewer).WaitForExit();
				form = Ui.Show();
				Ui.Click(form, "menuItemHelp_Click");
				// The viewer runs as a separate process, so the file is polled up to 100 times at
				// 100 ms, about ten seconds.
				for (int i = 0; i < 100 && !File.Exists(given); i++) Thread.Sleep(100);
				Assert.Equal(@"file:\Windows\StockInfo.htm#Main_Contents", File.ReadAllText(given));
			}
			finally
			{
				File.Delete(viewer);
				if (File.Exists(kept)) File.Move(kept, viewer);
			}
		}
	}
}
