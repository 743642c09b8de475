using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StockInfo.Tests
{
	// Drives the real forms through their own fields and handlers, and answers the dialogs and
	// message boxes they open from a Windows Forms Timer, as a user would.
	static class Ui
	{
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		public static readonly string Dir = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
		public static readonly string Settings = Path.Combine(Dir, "sisettings.xml");
		public static readonly string Symbols = Path.Combine(Dir, "symbols.txt");

		public static T Get<T>(object o, string name) { return (T)o.GetType().GetField(name, All).GetValue(o); }
		public static void Set(object o, string name, object value) { o.GetType().GetField(name, All).SetValue(o, value); }
		public static object Call(object o, string name, params object[] args) { return o.GetType().GetMethod(name, All).Invoke(o, args); }
		public static void Click(object o, string handler) { Call(o, handler, o, EventArgs.Empty); }
		public static void Press(Form dialog, string button) { Get<Button>(dialog, button).PerformClick(); }

		public static void ToolBar(MainForm f, int button)
		{
			ToolBar toolBar = Get<ToolBar>(f, "toolBar");
			Call(f, "toolBar_ButtonClick", toolBar, new ToolBarButtonClickEventArgs(toolBar.Buttons[button]));
		}

		public static ListView List(MainForm f) { return Get<ListView>(f, "listViewInfo"); }
		public static string Cell(MainForm f, int row, int column) { return List(f).Items[row].SubItems[column].Text; }
		public static string Total(MainForm f) { return Get<Label>(f, "labelTotalValue").Text; }
		public static string[] Listed(MainForm f) { return List(f).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(); }

		// Writes symbols.txt as SaveSymbols does: the culture line, then Symbol|Count|... lines.
		public static void WriteSymbols(params string[] lines)
		{
			File.WriteAllLines(Symbols, new[] { "Culture:" + CultureInfo.CurrentCulture.EnglishName }.Concat(lines));
		}

		// Shows a MainForm, so its Load reads the files beside StockInfo.exe.
		public static MainForm Show()
		{
			Environment.SetEnvironmentVariable("http_proxy", QuoteService.Proxy);
			MainForm form = new MainForm();
			form.Show();
			return form;
		}

		// File > Exit; the quit message it leaves is taken off the queue, so later dialogs run.
		public static void Exit(MainForm f)
		{
			Click(f, "menuItemExit_Click");
			Application.DoEvents();
		}

		public class Step { public Func<Form, bool> Fits; public Action<Form> Act; }

		// Acts on the dialog of type T when it is the top modal form.
		public static Step On<T>(Action<T> act) where T : Form
		{
			return new Step { Fits = f => f is T, Act = f => act((T)f) };
		}

		// Answers a message box with the given button and keeps its text in Messages.
		public static Step Answer(DialogResult button)
		{
			return new Step
			{
				Fits = f => f.GetType().Name == "MessageBoxForm",
				Act = f => { Messages.Add((string)f.GetType().GetField("msgbox_text", All).GetValue(f)); f.DialogResult = button; }
			};
		}

		public static readonly List<string> Messages = new List<string>();
		static Queue<Step> steps;
		static System.Windows.Forms.Timer timer;
		static int idle;
		static string fault;

		// Runs a handler while the steps answer, in order, the modal forms it opens. A form that
		// no step expects, or a step that fails, fails the test and closes the form.
		public static void Run(Action handler, params Step[] answers)
		{
			Messages.Clear();
			steps = new Queue<Step>(answers);
			fault = null;
			NewTimer();
			try { handler(); }
			finally { timer.Stop(); }
			Assert.Null(fault);
			Assert.Empty(steps);
		}

		static void NewTimer()
		{
			idle = 0;
			timer = new System.Windows.Forms.Timer();
			timer.Interval = 50;
			timer.Tick += Tick;
			timer.Start();
		}

		static void Tick(object sender, EventArgs e)
		{
			Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
			if (top == null)
				return;
			if (steps.Count > 0 && steps.Peek().Fits(top))
			{
				// A new timer answers the dialogs that this step's own action opens.
				((System.Windows.Forms.Timer)sender).Stop();
				NewTimer();
				try { steps.Dequeue().Act(top); }
				catch (Exception ex) { fault = ex.ToString(); top.Close(); }
			}
			else if (++idle > 40)
			{
				fault = "unexpected " + top.GetType().Name;
				top.Close();
			}
		}
	}

	// The quote service's stand-in, stubs/quoteserver.py, on one port for the whole run: the
	// program reaches it as its proxy, which Mono reads from http_proxy once.
	static class QuoteService
	{
		static readonly int Port = FreePort();
		public static readonly string Proxy = "http://127.0.0.1:" + Port;
		public static readonly string Table = Path.Combine(Ui.Dir, "prices.csv");
		static Process server;

		// A row of the price table: Symbol,Date,Open,High,Low,Close,Volume, dated days ago.
		public static string Row(string symbol, int daysAgo, string open, string close, int volume)
		{
			return string.Join(",", symbol, DateTime.Today.AddDays(-daysAgo).ToString("yyyy-MM-dd"), open, close, open, close, volume);
		}

		// Writes the table, which the stand-in reads afresh for each request.
		public static void Write(params string[] rows)
		{
			File.WriteAllLines(Table, new[] { "Symbol,Date,Open,High,Low,Close,Volume" }.Concat(rows));
		}

		public static void Start(params string[] rows)
		{
			Write(rows);
			string root = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "stubs/quoteserver.py")))
				root = Path.GetDirectoryName(root);
			ProcessStartInfo psi = new ProcessStartInfo("python3", string.Format("\"{0}/stubs/quoteserver.py\" {1} \"{2}\"", root, Port, Table));
			psi.UseShellExecute = false;
			server = Process.Start(psi);
			for (int i = 0; ; i++)
			{
				try { new TcpClient("127.0.0.1", Port).Close(); return; }
				catch (SocketException) when (i < 100) { Thread.Sleep(100); }
			}
		}

		public static void Stop()
		{
			if (server == null) return;
			if (!server.HasExited) server.Kill();
			server.WaitForExit();
			server = null;
		}

		static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}
	}

	// Each test starts from no files beside StockInfo.exe and closes its forms and the stand-in.
	public abstract class FormTest : IDisposable
	{
		protected MainForm form;

		protected FormTest()
		{
			File.Delete(Ui.Settings);
			File.Delete(Ui.Symbols);
		}

		public void Dispose()
		{
			QuoteService.Stop();
			foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
				f.Dispose();
		}
	}
}
