using System;
using torneTec.FRFTPFileBrowser;

namespace BrowseDevice
{
    /// <summary>
    /// Does a host program's part: shows the browser for a device through the COM interface,
    /// with no owner window.
    /// Usage: BrowseDevice.exe ADDRESS[:PORT] [DEVICE-NAME]
    /// </summary>
    static class Program
    {
	[STAThread]
	static void Main(string[] args)
	{
	    IFRFTPFileBrowser browser = new FRFTPFileBrowserClass();

	    if (args.Length > 1)
	    {
		browser.ShowDialogEx2(args[0], args[1], IntPtr.Zero);
	    }
	    else
	    {
		browser.ShowDialog(args[0]);
	    }
	}
    }
}
