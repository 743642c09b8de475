// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the Pocket PC soft keyboard. A desktop
// has a real keyboard, so the panel only keeps whether it was asked to show.
namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel
	{
		public bool Enabled;
	}
}
