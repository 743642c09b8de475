// Stand-in for OpenNETCF.Diagnostics.Process from the device's OpenNETCF library: it starts a
// program through System.Diagnostics.Process.
using System;

namespace OpenNETCF.Diagnostics
{
	public class ProcessStartInfo
	{
		public string FileName = "";
		public string Arguments = "";
	}

	public class Process : IDisposable
	{
		public ProcessStartInfo StartInfo = new ProcessStartInfo();
		private System.Diagnostics.Process proc;

		public bool Start()
		{
			// The device's path \Windows\x.exe is /Windows/x.exe here. The program gets Arguments as
			// one string, unchanged, as on the device: Mono splits an arguments string like a shell,
			// so it is quoted for it.
			System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(StartInfo.FileName.Replace('\\', '/'), "'" + StartInfo.Arguments.Replace("'", "'\\''") + "'");
			psi.UseShellExecute = false;
			proc = System.Diagnostics.Process.Start(psi);
			return proc != null;
		}

		public void Dispose()
		{
			if (proc != null) proc.Dispose();
		}
	}
}
