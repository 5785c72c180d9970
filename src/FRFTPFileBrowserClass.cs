using System;
using System.Runtime.InteropServices;

namespace torneTec.FRFTPFileBrowser
{
    /// <summary>
    /// COM entry point for host programs: each call shows the browser dialog for one device.
    /// </summary>
    [ComVisible(true)]
    [Guid("8B0C4D52-6F1E-4C37-9A2D-3E5B7F60A914")]
    [ClassInterface(ClassInterfaceType.None)]
    public class FRFTPFileBrowserClass : IFRFTPFileBrowser
    {
	/// <summary>
	/// Show the dialog without owner; the address stands in for the device name.
	/// </summary>
	public void ShowDialog(string ftpServerAddress)
	{
	    ShowDialogEx2(ftpServerAddress, ftpServerAddress, IntPtr.Zero);
	}

	/// <summary>
	/// Show the dialog for an owner window; the address stands in for the device name.
	/// </summary>
	public void ShowDialogEx(string ftpServerAddress, IntPtr hwndOwner)
	{
	    ShowDialogEx2(ftpServerAddress, ftpServerAddress, hwndOwner);
	}

	/// <summary>
	/// Show the dialog for a named device and an owner window.
	/// </summary>
	public void ShowDialogEx2(string ftpServerAddress, string deviceName, IntPtr hwndOwner)
	{
	    using (FRFTPFileBrowser browser = new FRFTPFileBrowser(ftpServerAddress, deviceName))
	    {
		browser.DisplayDialog(hwndOwner);
	    }
	}
    }
}
