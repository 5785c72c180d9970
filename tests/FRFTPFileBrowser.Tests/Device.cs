using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace torneTec.FRFTPFileBrowser.Tests
{
    /// <summary>
    /// The device stand-in (stubs/ftpdevice.py) serving a temporary folder on a free port.
    /// </summary>
    sealed class Device : IDisposable
    {
	public readonly string Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
	public readonly string Address;
	private readonly Process process;

	public Device(bool plugged = true)
	{
	    Directory.CreateDirectory(Path.Combine(Root, "usb"));
	    Plugged = plugged;
	    Address = "127.0.0.1:" + FreePort();

	    string script = AppDomain.CurrentDomain.BaseDirectory;
	    while (!File.Exists(Path.Combine(script, "stubs", "ftpdevice.py")))
		script = Path.GetDirectoryName(script);
	    ProcessStartInfo startInfo = new ProcessStartInfo("/usr/bin/python3",
		"\"" + Path.Combine(script, "stubs", "ftpdevice.py") + "\" \"" + Root + "\" " + Address.Split(':')[1]);
	    startInfo.UseShellExecute = false;
	    startInfo.RedirectStandardError = true;
	    process = Process.Start(startInfo);
	    process.ErrorDataReceived += delegate { };
	    process.BeginErrorReadLine();

	    for (int i = 0; ; i++)
	    {
		try
		{
		    new TcpClient("127.0.0.1", int.Parse(Address.Split(':')[1])).Close();
		    return;
		}
		catch (SocketException)
		{
		    if (i == 100)
			throw;
		    Thread.Sleep(100);
		}
	    }
	}

	/// <summary>
	/// A file usb_mounted in the root tells that storage is plugged
	/// </summary>
	public bool Plugged
	{
	    set
	    {
		if (value)
		    File.WriteAllText(Path.Combine(Root, "usb_mounted"), "");
		else
		    File.Delete(Path.Combine(Root, "usb_mounted"));
	    }
	}

	/// <summary>
	/// Path of a file or folder on the storage
	/// </summary>
	public string Storage(string name)
	{
	    return Path.Combine(Root, "usb", name);
	}

	/// <summary>
	/// Put a file of random bytes on the storage
	/// </summary>
	public void Add(string name, int size, DateTime modified)
	{
	    byte[] data = new byte[size];
	    new Random(size).NextBytes(data);
	    File.WriteAllBytes(Storage(name), data);
	    File.SetLastWriteTime(Storage(name), modified);
	}

	public static int FreePort()
	{
	    TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	    listener.Start();
	    int port = ((IPEndPoint)listener.LocalEndpoint).Port;
	    listener.Stop();
	    return port;
	}

	public void Dispose()
	{
	    process.Kill();
	    process.WaitForExit();
	    Directory.Delete(Root, true);
	}
    }
}
