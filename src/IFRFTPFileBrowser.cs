/*
 * Exposes an interface to COM clients under a fixed GUID as a dual interface, so callers can bind
 * early through its vtable or late through IDispatch.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace torneTec.FRFTPFileBrowser
{
    [ComVisible(true)]
    [Guid("3E156702-29C8-4441-BC53-990A2F4EB0D3")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IFRFTPFileBrowser
    {
        void ShowDialog(string ftpServerAddress);
        void ShowDialogEx(string ftpServerAddress, IntPtr hwndOwner);
        void ShowDialogEx2(string ftpServerAddress, string deviceName, IntPtr hwndOwner);
    }
}
