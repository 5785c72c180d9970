using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace torneTec.FRFTPFileBrowser.Tests
{
    /// <summary>
    /// The FTP operations the dialog's jobs rest on, against the device stand-in.
    /// </summary>
    public class FTPFileOperationTests
    {
	[Fact]
	public void StoragePluggedOnlyWithUsbMounted()
	{
	    using (Device device = new Device(false))
	    {
		Assert.False(FTPFileOperation.IsUSBStoragePlugged(device.Address));
		device.Plugged = true;
		Assert.True(FTPFileOperation.IsUSBStoragePlugged(device.Address));
	    }
	    // A port just freed has no listener, so a device that can't be reached reads as not
	    // plugged rather than throwing.
	    Assert.False(FTPFileOperation.IsUSBStoragePlugged("127.0.0.1:" + Device.FreePort()));
	}

	[Fact]
	public void DownloadSavesTheDeviceBytesWithProgress()
	{
	    using (Device device = new Device())
	    {
		device.Add("A.bin", 50000, DateTime.Now);
		List<ushort> progress = new List<ushort>();

		// The copy goes to the root, outside the served usb folder, so it can be compared with its
		// source.
		FTPFileOperation.Download("ftp://" + device.Address + "/usb/A.bin", "A.bin", device.Root,
		    percentage => progress.Add(percentage));

		Assert.Equal(File.ReadAllBytes(device.Storage("A.bin")), File.ReadAllBytes(Path.Combine(device.Root, "A.bin")));
		Assert.Equal(100, progress[progress.Count - 1]);
	    }
	}

	[Fact]
	public void DownloadRefusesNamesOutsideTheFolder()
	{
	    using (Device device = new Device())
	    {
		device.Add("A.bin", 10, DateTime.Now);
		// Each name leaves the target folder or names the folder itself; the check after the loop
		// shows nothing was written.
		foreach (string name in new[] { "../A.bin", "usb/A.bin", ".", ".." })
		    Assert.Throws<ArgumentException>(() => FTPFileOperation.Download(
			"ftp://" + device.Address + "/usb/A.bin", name, device.Storage(""), percentage => { }));
		Assert.Equal(new[] { device.Storage("A.bin") }, Directory.GetFiles(device.Storage("")));
	    }
	}
    }
}
