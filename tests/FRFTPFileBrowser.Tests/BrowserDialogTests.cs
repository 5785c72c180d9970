/*
 * Opens the browser dialog through the COM class, as a host would, against a Device serving a
 * temporary folder over FTP, and drives it with Dialog.Run: the first step runs once the dialog
 * shows, and each later step answers a box that an earlier step opened and waits in. Tests run one
 * at a time because they share Application.OpenForms, where Dialog.Browser expects a single
 * browser, and one test swaps Console.Out.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace torneTec.FRFTPFileBrowser.Tests
{
    /// <summary>
    /// The dialog's jobs, opened through the COM class as a host opens it.
    /// </summary>
    public class BrowserDialogTests
    {
	/// <summary>
	/// Each call on it builds and disposes its own dialog, so one instance serves every test.
	/// </summary>
	private static readonly IFRFTPFileBrowser host = new FRFTPFileBrowserClass();

	private static void Click(string name)
	{
	    Dialog.Find<Button>(name).PerformClick();
	}

	/// <summary>
	/// Setting DialogResult closes the modal box with that result and returns control to the step
	/// that opened it.
	/// </summary>
	private static void Answer(string caption, DialogResult result)
	{
	    Dialog.Box(caption).DialogResult = result;
	}

	[Fact]
	public void OpenListsBinFilesWithSizeTypeAndDate()
	{
	    using (Device device = new Device())
	    {
		DateTime now = DateTime.Now;
		device.Add("A.bin", 50000, now);
		device.Add("b.BIN", 100, new DateTime(2024, 3, 5, 10, 20, 0));
		device.Add("notes.txt", 10, now);
		// A folder with a .bin name must not be listed, and notes.txt is left out, while b.BIN
		// shows the extension match ignores case.
		Directory.CreateDirectory(device.Storage("old.bin"));

		Dialog.Run(() => host.ShowDialogEx2(device.Address, "FR-7", IntPtr.Zero), () =>
		{
		    Assert.Equal("USB Flight Recorder Contents (FR-7)", Dialog.Browser.Text);
		    Assert.Equal(new[] { "A.bin", "b.BIN" }, Dialog.Column(0));
		    // 50000 bytes is 48.8 KB and 100 bytes 0.1 KB, so the expected texts match rounding up
		    // to whole KB.
		    Assert.Equal(new[] { "49 KB", "1 KB" }, Dialog.Column(1));
		    Assert.Equal(new[] { "BIN File", "BIN File" }, Dialog.Column(2));
		    // For the file written now only date, hour and minute are kept, so seconds play no
		    // part in the comparison.
		    Assert.Equal(new[] { now.Date.AddHours(now.Hour).AddMinutes(now.Minute), new DateTime(2024, 3, 5) },
			Dialog.Column(3).Select(DateTime.Parse));
		    Assert.Equal("2 object(s)", Dialog.Status("tstStatusLabel"));
		    // The address label holds one leading space before the address.
		    Assert.Equal(" " + device.Address, Dialog.Status("tstStatusLabelIpAddress"));
		    Click("btnCancel");
		});
	    }
	}

	[Fact]
	public void StorageNotPluggedShowsTheErrorBoxAlone()
	{
	    using (Device device = new Device(false))
	    {
		Dialog.Run(() => host.ShowDialog(device.Address), () =>
		{
		    // With usb_mounted missing, only the error box opens and no browser form is shown.
		    Assert.Empty(Application.OpenForms.OfType<FRFTPFileBrowser>());
		    Answer("USB Access Error", DialogResult.OK);
		});
	    }
	}

	[Fact]
	public void RefreshReloadsAndReportsStorageGone()
	{
	    using (Device device = new Device())
	    {
		device.Add("A.bin", 1000, DateTime.Now);

		// The extra step answers the error box that the refresh after unplugging opens while the
		// first step waits in it.
		Dialog.Run(() => host.ShowDialogEx(device.Address, IntPtr.Zero), () =>
		{
		    device.Add("C.bin", 3000, DateTime.Now);
		    Click("btnRefresh");
		    Assert.Equal(new[] { "A.bin", "C.bin" }, Dialog.Column(0));
		    Assert.Equal("2 object(s)", Dialog.Status("tstStatusLabel"));

		    device.Plugged = false;
		    Dialog.List.ContextMenuStrip.Items["tstMenuItemRefresh"].PerformClick();
		    Assert.Empty(Dialog.List.Items);
		    Assert.False(Dialog.List.Enabled);
		    Assert.False(Dialog.Find<Button>("btnUpload").Enabled);
		    Assert.Equal("USB storage is not plugged.", Dialog.Status("tstStatusLabel"));
		    Click("btnCancel");
		}, () => Answer("USB Access Error", DialogResult.OK));
	    }
	}

	[Fact]
	public void DeleteAsksThenDeletesAndReloads()
	{
	    using (Device device = new Device())
	    {
		device.Add("A.bin", 1000, DateTime.Now);
		device.Add("b.bin", 1000, DateTime.Now);

		Dialog.Run(() => host.ShowDialogEx(device.Address, IntPtr.Zero), () =>
		{
		    Dialog.List.Items[0].Selected = true;
		    Dialog.List.Items[1].Selected = true;
		    // Two selected files bring the multiple-delete question, which the second step answers
		    // No, so both files stay.
		    Click("btnDelete");
		    Assert.True(File.Exists(device.Storage("A.bin")) && File.Exists(device.Storage("b.bin")));

		    Dialog.List.Items[1].Selected = false;
		    // With one file selected the single-delete box opens; the third step answers Yes and
		    // the list reloads without A.bin.
		    Dialog.List.ContextMenuStrip.Items["tstMenuItemDelete"].PerformClick();
		    Assert.False(File.Exists(device.Storage("A.bin")));
		    Assert.Equal(new[] { "b.bin" }, Dialog.Column(0));
		    Assert.Equal("1 object(s)", Dialog.Status("tstStatusLabel"));
		    Click("btnCancel");
		},
		() => Answer("Confirm Multiple File Delete", DialogResult.No),
		() => Answer("Confirm File Delete", DialogResult.Yes));
	    }
	}

	[Fact]
	public void ColumnClicksSortWithArrows()
	{
	    using (Device device = new Device())
	    {
		device.Add("a.bin", 12000, new DateTime(2023, 12, 1));
		device.Add("B.bin", 1500, new DateTime(2025, 1, 5));
		device.Add("c.bin", 1100000, new DateTime(2024, 6, 1));

		Dialog.Run(() => host.ShowDialogEx(device.Address, IntPtr.Zero), () =>
		{
		    string[] order = { "a.bin", "B.bin", "c.bin" };
		    Assert.Equal(order, Dialog.Column(0));
		    // Dates 2023-12, 2025-01 and 2024-06 order a, c, B ascending, and a second click on
		    // the same column reverses it. Sizes 12000, 1500 and 1100000 bytes give B, a, c. By
		    // name a.bin sorts before B.bin, so case is ignored. Only the sorted column carries an
		    // arrow.
		    foreach (var click in new[] {
			new { Column = 3, Headers = "Name Size Type Date Modified ▲", Rows = "a.bin c.bin B.bin" },
			new { Column = 3, Headers = "Name Size Type Date Modified ▼", Rows = "B.bin c.bin a.bin" },
			new { Column = 1, Headers = "Name Size ▲ Type Date Modified", Rows = "B.bin a.bin c.bin" },
			new { Column = 0, Headers = "Name ▲ Size Type Date Modified", Rows = "a.bin B.bin c.bin" } })
		    {
			// Column headers can't be clicked from here, so ListView's protected OnColumnClick is
			// invoked as a click would.
			Dialog.Raise(Dialog.List, typeof(ListView), "OnColumnClick", new ColumnClickEventArgs(click.Column));
			Assert.Equal(click.Headers, string.Join(" ", Dialog.List.Columns.Cast<ColumnHeader>().Select(h => h.Text)));
			Assert.Equal(click.Rows, string.Join(" ", Dialog.Column(0)));
		    }
		    Click("btnCancel");
		});
	    }
	}

	[Fact]
	public void SelectionSetsButtonsMenuAndStatus()
	{
	    using (Device device = new Device())
	    {
		device.Add("A.bin", 50000, new DateTime(2024, 3, 5));
		device.Add("b.bin", 100, new DateTime(2024, 3, 5));

		Dialog.Run(() => host.ShowDialogEx(device.Address, IntPtr.Zero), () =>
		{
		    ContextMenuStrip menu = Dialog.List.ContextMenuStrip;
		    // Raising OnOpening lets the menu set its items' Enabled state without showing it.
		    Dialog.Raise(menu, typeof(ToolStripDropDown), "OnOpening", new CancelEventArgs());
		    Assert.False(menu.Items["tstMenuItemUpload"].Enabled || menu.Items["tstMenuItemDelete"].Enabled);
		    Assert.False(Dialog.Find<Button>("btnUpload").Enabled || Dialog.Find<Button>("btnDelete").Enabled);

		    Dialog.List.Items[0].Selected = true;
		    Dialog.Raise(menu, typeof(ToolStripDropDown), "OnOpening", new CancelEventArgs());
		    Assert.True(menu.Items["tstMenuItemUpload"].Enabled && menu.Items["tstMenuItemDelete"].Enabled);
		    Assert.True(Dialog.Find<Button>("btnUpload").Enabled && Dialog.Find<Button>("btnDelete").Enabled);
		    // The date appears in the current culture's default format, with three spaces between
		    // the parts.
		    Assert.Equal("Type: BIN File   Date Modified: " + new DateTime(2024, 3, 5) + "   Size: 49 KB",
			Dialog.Status("tstStatusLabel"));

		    Dialog.List.Items[0].Selected = false;
		    Assert.False(Dialog.Find<Button>("btnUpload").Enabled);
		    Assert.Equal("2 object(s)", Dialog.Status("tstStatusLabel"));
		    Click("btnCancel");
		});
	    }
	}

	[Fact]
	public void HelpShowsTopicAndEscCloses()
	{
	    using (Device device = new Device())
	    {
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
		    Dialog.Run(() => host.ShowDialogEx(device.Address, IntPtr.Zero), () =>
		    {
			Click("btnHelp");
			Assert.Contains("Help topic 3676", output.ToString());
			// Escape must close the dialog by itself; Dialog.Run fails if a form stays open long
			// after the last step.
			Dialog.Raise(Dialog.Browser, typeof(Form), "ProcessDialogKey", Keys.Escape);
		    });
		}
		finally
		{
		    Console.SetOut(console);
		}
	    }
	}
    }
}
