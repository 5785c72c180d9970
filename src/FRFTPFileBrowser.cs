/*
 * A modal WinForms dialog that lists .bin files on a device's FTP-served USB storage and lets the
 * user copy them to a local folder or delete them. The constructor stores the server address and
 * device name and builds the base URL. DisplayDialog probes the storage first, and only then
 * builds the controls, loads the list and shows the form. The upload, delete and refresh commands
 * all go through DoFTPFileOperation, which runs on the UI thread and blocks input with the native
 * disabled style. Its finally block re-enables the window and recomputes buttons and status text
 * through the selection handler.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using torneTec.DSParAccessLib2;

namespace torneTec.FRFTPFileBrowser
{
    public class FRFTPFileBrowser : Form
    {
	// special case for scaling problem
	private const int GWL_STYLE = -16;
	/// <summary>
	/// Style bit that SetNativeEnabled sets or clears in the GWL_STYLE word, so input is blocked at
	/// the window level without touching the Form's Enabled property.
	/// </summary>
	private const int WS_DISABLED = 0x8000000;

	/// <summary>
	/// Win32 imports that read and write the window style word; only SetNativeEnabled calls them.
	/// </summary>
	[DllImport("user32.dll")]
	public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

	[DllImport("user32.dll")]
	public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

	//
	// IDs 
	//
	private const uint IDD_EXPLORE_FR_CONTENTS = 3676;

	/// <summary>
	/// Path segment under the FTP root; every listed, downloaded and deleted file is addressed as
	/// url + "/" + name below it.
	/// </summary>
	private const string MOUNTPOINT = "usb";

	//
	// Data members
	//
	private string url = string.Empty;

	//
	// Constructors
	//
	public FRFTPFileBrowser(string ftpServerAddress, string deviceName)
	{
	    // Only stores values; InitializeComponent runs solely through DisplayDialog, so all
	    // controls are still null after construction.
	    this.ftpServerAddress = ftpServerAddress;
	    this.deviceName = deviceName;
	    url = "ftp://" + this.ftpServerAddress + "/" + MOUNTPOINT;
	}
	//
	// Methods
	//

	/// <summary>
	/// Display dialog
	/// </summary>
	/// <param name="hwndOwner">Owner Window</param>
	public void DisplayDialog(IntPtr hwndOwner)
	{
	    // The probe runs before any control exists; if it fails, only a message box appears and
	    // the form is never shown.
	    if (!FTPFileOperation.IsUSBStoragePlugged(ftpServerAddress))
	    {
		// Wraps the raw owner handle so the message box can be parented to a native window; a
		// zero handle means no owner.
		IWin32Window window = (hwndOwner != IntPtr.Zero) ? new OwnerWindow(hwndOwner) : null;
		MessageBox.Show(window, "USB storage cannot be accessed. Please check if USB storage is" +
		    Environment.NewLine + "plugged and if power supply of '" + deviceName + "' is turned on.",
		    "USB Access Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
	    }
	    else
	    {
		// Builds the controls and loads the file list before the form is shown, so the first paint
		// already has the list.
		InitializeControls();

		// ShowDialog blocks until the dialog closes; with a native owner the dialog is modal to
		// that window.
		if (hwndOwner != IntPtr.Zero)
		{
		    this.ShowDialog(new OwnerWindow(hwndOwner));
		}
		else
		{
		    this.ShowDialog();
		}
	    }
	}

	/// <summary>
	/// Initialize dialog controls
	/// </summary>
	private void InitializeControls()
	{
	    // Must run first, because every following line touches controls it creates.
	    InitializeComponent();

	    //
	    // Enable forms buffering to avoid flickering
	    //
	    this.SetStyle(ControlStyles.UserPaint, true);
	    this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
	    this.SetStyle(ControlStyles.DoubleBuffer, true);

	    //
	    // Set sorter for ListView
	    //
	    lvwColumnSorter = new ListViewColumnSorter();
	    // The header arrows set here and in OnListViewColumnClick must be kept in step with
	    // lvwColumnSorter's SortColumn and Order, or the arrow shows the wrong direction.
	    this.listView.ListViewItemSorter = lvwColumnSorter;

	    //
	    // Add column header and columns
	    //
	    listView.Columns[0].Width = 410;
	    // The arrow suffix is appended after a space; the column-click handler trims it off the
	    // end, so header texts keep all their words.
	    listView.Columns[0].Text = listView.Columns[0].Text + " ▲";
	    // Matches the ascending arrow just added to column 0.
	    lvwColumnSorter.Order = SortOrder.Ascending;

	    // These widths replace the ones InitializeComponent gave the headers.
	    listView.Columns[1].Width = 120;
	    listView.Columns[1].TextAlign = HorizontalAlignment.Right;
	    listView.Columns[2].Width = 100;
	    listView.Columns[3].Width = 150;

	    //
	    // Add image list for Items displayed in ListView
	    //
	    imageList = new ImageList();
	    listView.SmallImageList = imageList;
	    // Image order is fixed: index 0 is the icon for every list item, 1 marks reachable storage
	    // and 2 unreachable storage; ListFiles refers to them by these numbers.
	    imageList.Images.Add(new Icon(torneTec.FRFTPFileBrowser.Resources.document, new Size(16, 16)));
	    imageList.Images.Add(new Icon(torneTec.FRFTPFileBrowser.Resources.DRIVENET, new Size(16, 16)));
	    imageList.Images.Add(new Icon(torneTec.FRFTPFileBrowser.Resources.DRIVEDSC, new Size(16, 16)));

	    //
	    // Add dialog title and display device name
	    //
	    this.Text = "USB Flight Recorder Contents (" + deviceName + ")";

	    //
	    // Display IP address in status bar
	    //
	    tstStatusLabelIpAddress.Text = " " + ftpServerAddress;

	    //
	    // Get list of FR BIN files 
	    //
	    DoFTPFileOperation(FileOperation.ListFiles);
	}

	/// <summary>
	/// Clears the disabled bit, then sets it again only when disabling, leaving every other style
	/// bit as it was; for a style S, false gives S with the bit set and true gives S without it.
	/// </summary>
	private void SetNativeEnabled(bool enabled)
	{
	    int nStyle = GetWindowLong(this.Handle, GWL_STYLE);

	    SetWindowLong(this.Handle, GWL_STYLE,
		(nStyle & ~WS_DISABLED) | (enabled ? 0 : WS_DISABLED));
	}

	/// <summary>
	/// Load list of BIN files from USB storage into ListView
	/// </summary>
	private void ListFiles()
	{
	    //
	    // Display Cursor
	    //
	    Cursor.Current = Cursors.WaitCursor;
	    // Input stays blocked while the synchronous listing runs on the UI thread.
	    this.SetNativeEnabled(false);

	    tstStatusLabel.Text = "Loading files ...";
	    // Invalidate plus Update repaints the strip at once, since no messages are pumped until
	    // the blocking call returns.
	    statusStrip.Invalidate();
	    statusStrip.Update();

	    //
	    // Add FTP files and folders into List View
	    //
	    try
	    {
		// A WebException thrown here is handled by the catch below, which switches the dialog to
		// its disconnected state.
		FileStruct[] list = FTPFileOperation.GetFileList(ftpServerAddress, url);

		//
		// Enable List View 
		//
		listView.Enabled = true;
		// Icon index 1 marks the storage as reachable.
		tstStatusLabelIpAddress.Image = imageList.Images[1];
		tstStatusLabelIpAddress.ToolTipText = "USB storage is plugged.";

		//
		// Clear List View
		//
		listView.BeginUpdate();
		listView.Items.Clear();

		foreach (FileStruct file in list)
		{
		    //
		    // Filter only BIN files
		    //
		    if (file.Name.ToLowerInvariant().EndsWith(".bin") && !file.IsDirectory)
		    {
			// Column order is name, size, type, time; OnListViewSelectedIndexChanged reads
			// SubItems[1] and [3], and the delete path reads [0] and [2], by these positions.
			string[] items = new string[] { file.Name, file.Size, "BIN File", file.CreateTime.ToString() };
			ListViewItem item = new ListViewItem(items);

			//
			// Assign ImageIndex of corresponding image in image list
			//
			item.ImageIndex = 0;
			//
			// Store URL directory in Specific informationt
			//
			item.Tag = url + "/" + file.Name;
			listView.Items.Add(item);
		    }

		}

		//
		// Finalize List View
		//
		listView.EndUpdate();

		// Counts only the BIN files added above, not everything the server returned.
		tstStatusLabel.Text = listView.Items.Count + " object(s)";
		Application.DoEvents();

		//
		// Restore cursor
		//
		Cursor.Current = Cursors.Default;
		this.SetNativeEnabled(true);
	    }
	    catch (System.Net.WebException)
	    {
		// Clearing the list keeps entries from an earlier successful listing from being shown as
		// if still reachable.
		listView.BeginUpdate();
		listView.Items.Clear();
		listView.EndUpdate();

		//
		// Reset and hide progress bar
		//
		tstProgressBar.Visible = false;
		// Restores the text "12" that InitializeComponent gives this label and that the download
		// path blanks while the progress bar is shown.
		tstStatusLabelDummy1.Text = "12";

		tstStatusLabelIpAddress.Image = imageList.Images[2];
		MessageBox.Show(this, "USB storage cannot be accessed. Please check if USB storage is" +
		    Environment.NewLine + "plugged and if power supply of '" + deviceName + "' is turned on.",
		    "USB Access Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		statusStrip.Invalidate();
		statusStrip.Update();

		Application.DoEvents();
		// OnListViewSelectedIndexChanged checks this flag to show the "not plugged" status text.
		listView.Enabled = false;

		//
		// Disable Cmd buttons
		//
		btnDelete.Enabled = false;
		btnUpload.Enabled = false;

		//
		// Restore cursor
		//
		Cursor.Current = Cursors.Default;
		this.SetNativeEnabled(true);
	    }
	}

	/// <summary>
	/// Select registered FTP operation.
	/// </summary>
	/// <param name="fileOperation"></param>
	private void DoFTPFileOperation(FileOperation fileOperation)
	{
	    //
	    // Remember current file
	    //
	    string fileName = string.Empty;

	    // fileName always holds the item being processed, so the messages in the catch name the
	    // file that failed; it stays empty if the failure occurs before any item is reached.
	    try
	    {
		// Download copies files from the USB storage to the Host-PC, the action the buttons and
		// menu call Upload.
		switch (fileOperation)
		{
		    //
		    // Cmd: Upload File 
		    //
		    case FileOperation.Download:
			//
			// Open Dialog to select target folder
			//
			DialogResult dialogResult = folderBrowserDialog.ShowDialog(this);
			// Cancelling the folder dialog skips the copy, but the finally block below still runs.
			if (dialogResult == DialogResult.OK)
			{
			    String folderName = folderBrowserDialog.SelectedPath;
			    //
			    // Display Cursor
			    //
			    Cursor.Current = Cursors.WaitCursor;
			    this.SetNativeEnabled(false);

			    // The list is not reloaded inside this loop, so the selection stays stable while
			    // it is indexed.
			    for (int i = 0; i < listView.SelectedItems.Count; i++)
			    {
				statusStrip.Invalidate();
				statusStrip.Update();

				ListViewItem item = listView.SelectedItems[i];

				fileName = item.SubItems[0].Text;

				// For folder C:\Data and "a.bin" this yields "C:\Data/a.bin", which Windows file
				// APIs accept as a path.
				string filePath = folderName + "/" + fileName;
				// Defaults to Yes so that files missing locally are copied without asking;
				// answering No skips only that one file.
				dialogResult = DialogResult.Yes;

				//
				// Check if file already exists on Host-PC
				//
				if (File.Exists(filePath))
				{
				    dialogResult = MessageBox.Show(this, "File: '" + filePath + "' already exists on Host-PC. Override?",
					"File Exists", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
				}

				if (dialogResult == DialogResult.Yes)
				{
				    //
				    // Start progress bar on time
				    //
				    if (tstProgressBar.Visible == false)
				    {
					tstProgressBar.Visible = true;
					tstProgressBar.Value = 0;
					tstStatusLabelDummy1.Text = "";

					Thread.Sleep(100);
				    }

				    tstStatusLabel.Text = "Uploading file: '" + fileName + "' ...";
				    statusStrip.Invalidate();
				    statusStrip.Update();

				    Thread.Sleep(300);

				    //
				    // Start operation
				    //
				    // Runs synchronously on the UI thread; progress comes back through OnProgress,
				    // which pumps messages itself.
				    FTPFileOperation.Download(url + "/" + fileName, fileName, folderName, OnProgress);
				}
			    }

			    //
			    // Reset and hide progress bar
			    //
			    tstProgressBar.Visible = false;
			    // Restores the spacer text once the whole batch is done.
			    tstStatusLabelDummy1.Text = "12";
			}
			break;

		    //
		    // Refresh
		    //
		    case FileOperation.ListFiles:
			// ListFiles handles its own WebException, so a failed listing does not reach the catch
			// below.
			ListFiles();
			break;

		    //
		    // Delete or prepare to delete file(s) or folder(s)
		    //
		    default:
			//
			// Display Cursor
			//
			Cursor.Current = Cursors.WaitCursor;
			// Handles Delete and any other FileOperation value not matched above.
			this.SetNativeEnabled(false);

			//
			// Remember selected item count
			//
			int count = listView.SelectedItems.Count;
			// With no selection, count is 0, no prompt appears, the loop deletes nothing and the
			// list is still reloaded.
			dialogResult = DialogResult.Yes;

			if (count == 1)
			{
			    //
			    // Check whether it is file or folder
			    //
			    bool isFolder = (listView.SelectedItems[0].SubItems[2].Text.CompareTo("File Folder") == 0);
			    fileName = listView.SelectedItems[0].SubItems[0].Text;

			    if (isFolder)
			    {
				dialogResult = MessageBox.Show(this, "Are you sure you want to remove the folder '" + fileName +
				    "' from USB storage and delete all its contents?",
				    "Confirm Folder Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
			    }
			    else
			    {
				dialogResult = MessageBox.Show(this, "Are you sure you want to delete '" + fileName + "' from USB storage?",
				"Confirm File Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
			    }
			}

			if (count > 1)
			{
			    dialogResult = MessageBox.Show(this, "Are you sure you want to delete these " +
				count + " items from USB storage?",
				"Confirm Multiple File Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
			}

			if (dialogResult == DialogResult.Yes)
			{
			    // The list is reloaded only after this loop, so no items are removed from the
			    // selection while it is enumerated.
			    foreach (ListViewItem item in listView.SelectedItems)
			    {
				fileName = item.SubItems[0].Text;

				//
				// Delete file
				//
				tstStatusLabel.Text = "Deleting file: '" + fileName + "' ...";
				statusStrip.Invalidate();
				statusStrip.Update();

				Thread.Sleep(300);

				// If DeleteFile throws, the remaining selected files are skipped and the catch
				// reports the name held in fileName.
				FTPFileOperation.DeleteFile(url + "/" + fileName);
			    }
			    //
			    // Refresh File List View and disable buttons
			    //
			    DoFTPFileOperation(FileOperation.ListFiles);
			}
			break;
		}
	    }
	    catch (SystemException sysException)
	    {
		// A WebException is treated as a failure on the storage side and triggers a reload; any
		// other SystemException is reported as a local save failure without reloading.
		if (sysException is System.Net.WebException)
		{
		    MessageBox.Show(this, "File: '" + fileName + "' cannot be accessed on USB storage." +
			Environment.NewLine + "Maybe the file is not longer available or you do not have permission.",
			"File Access Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		    //
		    // Reset and hide progress bar, as the reload below keeps it otherwise
		    //
		    tstProgressBar.Visible = false;
		    tstStatusLabelDummy1.Text = "12";
		    //
		    // Refresh File List View and disable buttons
		    //
		    DoFTPFileOperation(FileOperation.ListFiles);
		}
		else
		{
		    MessageBox.Show(this, "File: '" + fileName + "' cannot be saved on Host-PC." +
			Environment.NewLine + "Maybe the target directory is not longer available or you do not have permission.",
			"File Access Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		    //
		    // Reset and hide progress bar
		    //
		    tstProgressBar.Visible = false;
		    tstStatusLabelDummy1.Text = "12";
		}
	    }
	    finally
	    {
		// Runs after every path, including a cancelled folder dialog; DoEvents processes pending
		// paints before the window is re-enabled.
		Thread.Sleep(300);
		Application.DoEvents();

		//
		// Restore cursor
		//
		Cursor.Current = Cursors.Default;
		this.SetNativeEnabled(true);

		//
		// Update all buttons
		//
		this.OnListViewSelectedIndexChanged(this, new EventArgs());
	    }
	}

	//
	// Private classes
	//

	/// <summary>
	/// Create window from handle in order to display MessageBox
	/// </summary>
	private class OwnerWindow : IWin32Window
	{
	    //
	    // Data members
	    //
	    IntPtr hwndHandle;

	    //
	    // Constructors
	    //
	    public OwnerWindow(IntPtr hwndHandle)
	    {
		// Only stores the handle; OwnerWindow never releases or checks it.
		this.hwndHandle = hwndHandle;
	    }

	    //
	    // Properties
	    //

	    /// <summary>
	    /// Read-only Windows Handle property
	    /// </summary>
	    public IntPtr Handle
	    {
		get
		{
		    return hwndHandle;
		}
	    }
	}

	//
	// Event procedures
	//

	/// <summary>
	/// Upload
	/// </summary>
	/// <param name="sender">Event sender</param>
	/// <param name="e">Empty event arguments</param>
	private void OnUploadClick(object sender, EventArgs e)
	{
	    DoFTPFileOperation(FileOperation.Download);
	}

	/// <summary>
	/// Delete
	/// </summary>
	/// <param name="sender">Event sender</param>
	/// <param name="e">Empty event arguments</param>
	private void OnDeleteClick(object sender, EventArgs e)
	{
	    DoFTPFileOperation(FileOperation.Delete);
	}

	/// <summary>
	/// Sort ListView columns (asc/desc). Restore sorting arrow after sorting finished.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void OnListViewColumnClick(object sender, ColumnClickEventArgs e)
	{
	    ColumnHeader columnHeader = listView.Columns[e.Column];

	    // Clicking the sorted column flips its order; clicking any other column clears all arrows
	    // and starts ascending. For example, "Name ▲" clicked again is trimmed to "Name" and
	    // becomes "Name ▼".
	    if (e.Column == lvwColumnSorter.SortColumn)
	    {
		if (lvwColumnSorter.Order == SortOrder.Ascending)
		{
		    // Trimming the arrow and space off the end removes any previous arrow, so repeated
		    // clicks never stack arrows.
		    columnHeader.Text = columnHeader.Text.TrimEnd(new Char[] { ' ', '▲', '▼' });
		    columnHeader.Text = columnHeader.Text + " ▼";
		    lvwColumnSorter.Order = SortOrder.Descending;
		}
		else
		{
		    columnHeader.Text = columnHeader.Text.TrimEnd(new Char[] { ' ', '▲', '▼' });
		    columnHeader.Text = columnHeader.Text + " ▲";
		    lvwColumnSorter.Order = SortOrder.Ascending;
		}
	    }
	    else
	    {
		//
		// Remove heading arrow
		//
		listView.Columns[0].Text = listView.Columns[0].Text.TrimEnd(new Char[] { ' ', '▲', '▼' });
		// All four columns are listed by index, so a new column also needs a trim line here.
		listView.Columns[1].Text = listView.Columns[1].Text.TrimEnd(new Char[] { ' ', '▲', '▼' });
		listView.Columns[2].Text = listView.Columns[2].Text.TrimEnd(new Char[] { ' ', '▲', '▼' });
		listView.Columns[3].Text = listView.Columns[3].Text.TrimEnd(new Char[] { ' ', '▲', '▼' });

		//
		// Set heading corresponding to ascending sorting order
		//
		columnHeader.Text = columnHeader.Text.TrimEnd(new Char[] { ' ', '▲', '▼' });
		columnHeader.Text = columnHeader.Text + " ▲";

		lvwColumnSorter.SortColumn = e.Column;
		lvwColumnSorter.Order = SortOrder.Ascending;
	    }

	    // Reorders the items with the comparer's new column and order.
	    listView.Sort();
	}

	/// <summary>
	/// Handle context menu commands
	/// </summary>
	/// <param name="sender">Event sender</param>
	/// <param name="e">Event data</param>
	private void OnContextMenuOpening(object sender, CancelEventArgs e)
	{
	    // Items are addressed by their AddRange position: 0 is Upload and 1 is Delete, while
	    // Refresh at index 3 stays enabled.
	    if (listView.SelectedItems.Count == 0)
	    {
		//
		// Nothing was selected
		//
		contextMenuStrip.Items[0].Enabled = false;	// Upload
		contextMenuStrip.Items[1].Enabled = false;	// Delete
	    }
	    else
	    {
		contextMenuStrip.Items[0].Enabled = true;
		contextMenuStrip.Items[1].Enabled = true;
	    }
	}

	/// <summary>
	/// Detect if item selection (does not only mean via keyboard TAB or SPACE) was changed
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void OnListViewSelectedIndexChanged(object sender, EventArgs e)
	{
	    // With several items selected, the status text shows only the first one.
	    if (listView.SelectedItems.Count != 0)
	    {
		//
		// Enable buttons only when files or folder are shown on ListView
		//
		btnUpload.Enabled = true;
		btnDelete.Enabled = true;

		string modifiedTime = listView.SelectedItems[0].SubItems[3].Text;
		string fileSize = listView.SelectedItems[0].SubItems[1].Text;

		tstStatusLabel.Text = "Type: BIN File" + "   Date Modified: " + modifiedTime +
		    "   Size: " + fileSize;
	    }
	    else
	    {
		//
		// Disable buttons
		//
		btnUpload.Enabled = false;
		btnDelete.Enabled = false;

		tstStatusLabel.Text = listView.Items.Count + " object(s)";
	    }

	    // Runs after either branch, so a failed listing always overrides the status text.
	    if (!listView.Enabled)
	    {
		tstStatusLabel.Text = "USB storage is not plugged.";
		tstStatusLabelIpAddress.ToolTipText = "USB storage is not plugged.";
	    }
	}

    	/// <summary>
	/// Open help
	/// </summary>
	/// <param name="sender">Event sender</param>
	/// <param name="e">Empty event arguments</param>
	private void OnHelpClick(object sender, EventArgs e)
	{
	    //
	    // Create platfrom helper required to get language of the products
	    //
	    if (platformHelper == null)
	    {
		// The helper is created on the first Help click and reused for later clicks.
		platformHelper = new DSPlatformHelperClass();
		platformHelper.Init();
	    }

	    //
	    // Display help for this dialog
	    //
	    if (platformHelper != null)
	    {
		platformHelper.DisplayHelp("", IDD_EXPLORE_FR_CONTENTS, (uint)(int)this.Handle);
	    }
	}

	/// <summary>
	/// Refresh List View
	/// </summary>
	/// <param name="sender">Event sender</param>
	/// <param name="e">Empty event arguments</param>
	private void OnRefreshClick(object sender, EventArgs e)
	{
	    DoFTPFileOperation(FileOperation.ListFiles);
	}

	/// <summary>
	/// Notify progress bar in client
	/// </summary>
	/// <param name="percentage">Range: 0...100</param>
	private void OnProgress(ushort percentage)
	{
	    //
	    // Limit value
	    //
	    percentage = (percentage > 100) ? (ushort)100 : percentage;

	    // The clamp above keeps Value within the bar's default 0 to 100 range; a report of 130 is
	    // shown as 100.
	    tstProgressBar.Value = percentage;
	    // DoEvents repaints the bar during the blocking download but also dispatches queued
	    // messages, so the wait cursor and disabled style are reapplied on every report.
	    Application.DoEvents();

	    //
	    // Disable view if user takes control with mouse
	    //
	    Cursor.Current = Cursors.WaitCursor;
	    this.SetNativeEnabled(false);
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
	    // Only components registered in the container, such as the context menu, are disposed
	    // here; base.Dispose disposes the child controls.
	    if (disposing && (components != null))
	    {
		components.Dispose();
	    }
	    base.Dispose(disposing);
	}

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
	    this.components = new Container();
	    this.folderBrowserDialog = new FolderBrowserDialog();
	    this.contextMenuStrip = new ContextMenuStrip(components);
	    this.tstMenuItemUpload = new ToolStripMenuItem();
	    this.tstMenuItemDelete = new ToolStripMenuItem();
	    this.tstMenuSeparator = new ToolStripSeparator();
	    this.tstMenuItemRefresh = new ToolStripMenuItem();
	    this.btnHelp = new Button();
	    this.btnCancel = new Button();
	    this.statusStrip = new StatusStrip();
	    this.tstStatusLabel = new ToolStripStatusLabel();
	    this.tstStatusLabelDummy1 = new ToolStripStatusLabel();
	    this.tstProgressBar = new ToolStripProgressBar();
	    this.tstStatusLabelDummy2 = new ToolStripStatusLabel();
	    this.tstStatusLabelIpAddress = new ToolStripStatusLabel();
	    this.tstStatusLabelDummy3 = new ToolStripStatusLabel();
	    this.listView = new ListView();
	    this.colHeaderName = new ColumnHeader();
	    this.colHeaderSize = new ColumnHeader();
	    this.colHeaderType = new ColumnHeader();
	    this.colHeaderDateModified = new ColumnHeader();
	    this.btnUpload = new Button();
	    this.btnDelete = new Button();
	    this.btnRefresh = new Button();
	    this.contextMenuStrip.SuspendLayout();
	    this.statusStrip.SuspendLayout();
	    this.SuspendLayout();

	    // 
	    // contextMenuStrip
	    // 
	    this.contextMenuStrip.Items.AddRange(
		new System.Windows.Forms.ToolStripItem[] { 
		    this.tstMenuItemUpload,
		    this.tstMenuItemDelete,
		    this.tstMenuSeparator,
		    this.tstMenuItemRefresh});
	    this.contextMenuStrip.Name = "contextMenuStrip1";
	    this.contextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
	    this.contextMenuStrip.ShowImageMargin = false;
	    this.contextMenuStrip.Size = new System.Drawing.Size(109, 76);
	    this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);

	    // 
	    // tstMenuItemUpload
	    // 
	    this.tstMenuItemUpload.Name = "tstMenuItemUpload";
	    this.tstMenuItemUpload.Size = new System.Drawing.Size(108, 22);
	    this.tstMenuItemUpload.Text = "Upload ...";
	    this.tstMenuItemUpload.ToolTipText = "Loads BIN file from USB storage to a specific directory on the Host-PC.";
	    this.tstMenuItemUpload.Click += new System.EventHandler(this.OnUploadClick);

	    // 
	    // tstMenuItemDelete
	    // 
	    this.tstMenuItemDelete.Name = "tstMenuItemDelete";
	    this.tstMenuItemDelete.Size = new System.Drawing.Size(108, 22);
	    this.tstMenuItemDelete.Text = "Delete";
	    this.tstMenuItemDelete.ToolTipText = "Deletes BIN file on USB storage.";
	    this.tstMenuItemDelete.Click += new System.EventHandler(this.OnDeleteClick);

	    // 
	    // tstMenuSeparator
	    // 
	    this.tstMenuSeparator.Name = "tstMenuSeparator";
	    this.tstMenuSeparator.Size = new System.Drawing.Size(105, 6);

	    // 
	    // tstMenuItemRefresh
	    // 
	    this.tstMenuItemRefresh.Name = "tstMenuItemRefresh";
	    this.tstMenuItemRefresh.Size = new System.Drawing.Size(108, 22);
	    this.tstMenuItemRefresh.Text = "Refresh";
	    this.tstMenuItemRefresh.ToolTipText = "Reloads BIN files from USB storage.";
	    this.tstMenuItemRefresh.Click += new System.EventHandler(this.OnRefreshClick);

	    // 
	    // btnHelp
	    // 
	    this.btnHelp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
	    this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
	    this.btnHelp.Font = new System.Drawing.Font("Arial", 8.25F);
	    this.btnHelp.Location = new System.Drawing.Point(693, 504);
	    this.btnHelp.Name = "btnHelp";
	    this.btnHelp.Size = new System.Drawing.Size(87, 25);
	    this.btnHelp.TabIndex = 7;
	    this.btnHelp.Text = "Help";
	    this.btnHelp.UseVisualStyleBackColor = true;
	    this.btnHelp.Click += new System.EventHandler(OnHelpClick);

	    // 
	    // btnCancel
	    // 
	    this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
	    this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
	    this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
	    this.btnCancel.Font = new System.Drawing.Font("Arial", 8.25F);
	    this.btnCancel.Location = new System.Drawing.Point(600, 504);
	    this.btnCancel.Name = "btnCancel";
	    this.btnCancel.Size = new System.Drawing.Size(87, 25);
	    this.btnCancel.TabIndex = 5;
	    this.btnCancel.Text = "Cancel";
	    this.btnCancel.UseVisualStyleBackColor = true;

	    // 
	    // statusStrip
	    // 
	    this.statusStrip.Items.AddRange(
		new System.Windows.Forms.ToolStripItem[] { 
		    this.tstStatusLabel,
		    this.tstStatusLabelDummy1,
		    this.tstProgressBar,
		    this.tstStatusLabelDummy2,
		    this.tstStatusLabelIpAddress,
		    this.tstStatusLabelDummy3});
	    this.statusStrip.Location = new System.Drawing.Point(0, 544);
	    this.statusStrip.Name = "statusStrip";
	    this.statusStrip.ShowItemToolTips = true;
	    this.statusStrip.Size = new System.Drawing.Size(792, 22);
	    this.statusStrip.TabIndex = 8;
	    this.statusStrip.Text = "statusStrip1";

	    // 
	    // tstStatusLabel
	    // 
	    this.tstStatusLabel.Name = "tstStatusLabel";
	    this.tstStatusLabel.Size = new System.Drawing.Size(706, 17);
	    this.tstStatusLabel.Spring = true;
	    this.tstStatusLabel.Text = "toolStripStatusLabel1";
	    this.tstStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

	    // 
	    // tstStatusLabelDummy1
	    // 
	    this.tstStatusLabelDummy1.BorderSides = ToolStripStatusLabelBorderSides.Left;
	    this.tstStatusLabelDummy1.BorderStyle = Border3DStyle.Etched;
	    this.tstStatusLabelDummy1.ForeColor = System.Drawing.SystemColors.Control;
	    this.tstStatusLabelDummy1.Name = "tstStatusLabelDummy1";
	    this.tstStatusLabelDummy1.Size = new System.Drawing.Size(23, 17);
	    this.tstStatusLabelDummy1.Text = "12";

	    // 
	    // tstProgressBar
	    // 
	    this.tstProgressBar.Name = "tstProgressBar";
	    this.tstProgressBar.Size = new System.Drawing.Size(100, 16);
	    this.tstProgressBar.Visible = false;

	    // 
	    // tstStatusLabelDummy2
	    // 
	    this.tstStatusLabelDummy2.BorderSides = ToolStripStatusLabelBorderSides.Right;
	    this.tstStatusLabelDummy2.BorderStyle = Border3DStyle.Etched;
	    this.tstStatusLabelDummy2.ForeColor = SystemColors.Control;
	    this.tstStatusLabelDummy2.Margin = new Padding(2, 3, 0, 2);
	    this.tstStatusLabelDummy2.Name = "tstStatusLabelDummy2";
	    this.tstStatusLabelDummy2.Size = new Size(4, 17);

	    // 
	    // tstStatusLabelIpAddress
	    // 
	    this.tstStatusLabelIpAddress.ForeColor = SystemColors.ControlText;
	    this.tstStatusLabelIpAddress.Margin = new Padding(5, 3, 0, 2);
	    this.tstStatusLabelIpAddress.Name = "tstStatusLabelIpAddress";
	    this.tstStatusLabelIpAddress.Size = new Size(0, 17);

	    // 
	    // tstStatusLabelDummy3
	    // 
	    this.tstStatusLabelDummy3.ForeColor = SystemColors.Control;
	    this.tstStatusLabelDummy3.Name = "tstStatusLabelDummy3";
	    this.tstStatusLabelDummy3.Size = new System.Drawing.Size(37, 17);
	    this.tstStatusLabelDummy3.Text = "12345";

	    // 
	    // listView
	    // 
	    this.listView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
	        | AnchorStyles.Left)
	        | AnchorStyles.Right)));
	    this.listView.Columns.AddRange(
		new System.Windows.Forms.ColumnHeader[] { 
		    this.colHeaderName,
		    this.colHeaderSize,
		    this.colHeaderType,
		    this.colHeaderDateModified});
	    this.listView.ContextMenuStrip = this.contextMenuStrip;
	    this.listView.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
	    this.listView.HideSelection = false;
	    this.listView.Location = new System.Drawing.Point(0, 0);
	    this.listView.Name = "listView";
	    this.listView.Size = new System.Drawing.Size(792, 489);
	    this.listView.TabIndex = 1;
	    this.listView.UseCompatibleStateImageBehavior = false;
	    this.listView.View = System.Windows.Forms.View.Details;
	    this.listView.SelectedIndexChanged += new EventHandler(OnListViewSelectedIndexChanged);
	    this.listView.ColumnClick += new ColumnClickEventHandler(this.OnListViewColumnClick);
	    // 
	    // colHeaderName
	    // 
	    this.colHeaderName.Text = "Name";
	    this.colHeaderName.Width = 200;

	    // 
	    // colHeaderSize
	    // 
	    this.colHeaderSize.Text = "Size";

	    // 
	    // colHeaderType
	    // 
	    this.colHeaderType.Text = "Type";
	    this.colHeaderType.Width = 100;

	    // 
	    // colHeaderDateModified
	    // 
	    this.colHeaderDateModified.Text = "Date Modified";
	    this.colHeaderDateModified.Width = 120;

	    // 
	    // btnUpload
	    // 
	    this.btnUpload.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
	    this.btnUpload.Enabled = false;
	    this.btnUpload.FlatStyle = System.Windows.Forms.FlatStyle.System;
	    this.btnUpload.Font = new System.Drawing.Font("Arial", 8.25F);
	    this.btnUpload.Location = new System.Drawing.Point(12, 504);
	    this.btnUpload.Name = "btnUpload";
	    this.btnUpload.Size = new System.Drawing.Size(87, 25);
	    this.btnUpload.TabIndex = 2;
	    this.btnUpload.Text = "Upload ...";
	    this.btnUpload.UseVisualStyleBackColor = true;
	    this.btnUpload.Click += new System.EventHandler(this.OnUploadClick);

	    // 
	    // btnDelete
	    // 
	    this.btnDelete.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
	    this.btnDelete.Enabled = false;
	    this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
	    this.btnDelete.Font = new System.Drawing.Font("Arial", 8.25F);
	    this.btnDelete.Location = new System.Drawing.Point(105, 504);
	    this.btnDelete.Name = "btnDelete";
	    this.btnDelete.Size = new System.Drawing.Size(87, 25);
	    this.btnDelete.TabIndex = 3;
	    this.btnDelete.Text = "Delete";
	    this.btnDelete.UseVisualStyleBackColor = true;
	    this.btnDelete.Click += new System.EventHandler(this.OnDeleteClick);

	    // 
	    // btnRefresh
	    // 
	    this.btnRefresh.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
	    this.btnRefresh.FlatStyle = System.Windows.Forms.FlatStyle.System;
	    this.btnRefresh.Font = new System.Drawing.Font("Arial", 8.25F);
	    this.btnRefresh.Location = new System.Drawing.Point(224, 504);
	    this.btnRefresh.Name = "btnRefresh";
	    this.btnRefresh.Size = new System.Drawing.Size(87, 25);
	    this.btnRefresh.TabIndex = 4;
	    this.btnRefresh.Text = "Refresh";
	    this.btnRefresh.UseVisualStyleBackColor = true;
	    this.btnRefresh.Click += new System.EventHandler(this.OnRefreshClick);

	    // 
	    // FRFTPFileBrowser
	    // 
	    this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
	    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	    this.CancelButton = this.btnCancel;
	    this.ClientSize = new System.Drawing.Size(792, 566);
	    this.Controls.Add(this.btnDelete);
	    this.Controls.Add(this.btnUpload);
	    this.Controls.Add(this.listView);
	    this.Controls.Add(this.statusStrip);
	    this.Controls.Add(this.btnRefresh);
	    this.Controls.Add(this.btnCancel);
	    this.Controls.Add(this.btnHelp);
	    this.DoubleBuffered = true;
	    this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
	    this.MinimizeBox = false;
	    this.MinimumSize = new System.Drawing.Size(800, 600);
	    this.Name = "FRFTPFileBrowser";
	    this.ShowIcon = false;
	    this.ShowInTaskbar = false;
	    this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
	    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
	    this.contextMenuStrip.ResumeLayout(false);
	    this.statusStrip.ResumeLayout(false);
	    this.statusStrip.PerformLayout();
	    this.ResumeLayout(false);
	    this.PerformLayout();

	}

	//
	// Data members
	//
	private System.ComponentModel.IContainer components;
	/// <summary>
	/// The same instance is reused for every download, so its SelectedPath is kept between batches.
	/// </summary>
	private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
	private System.Windows.Forms.Button btnHelp;
	private System.Windows.Forms.Button btnCancel;
	private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
	private System.Windows.Forms.ToolStripSeparator tstMenuSeparator;
	private System.Windows.Forms.ToolStripMenuItem tstMenuItemDelete;
	private System.Windows.Forms.ToolStripMenuItem tstMenuItemUpload;
	private System.Windows.Forms.StatusStrip statusStrip;
	private System.Windows.Forms.ToolStripStatusLabel tstStatusLabel;
	private System.Windows.Forms.ListView listView;
	private System.Windows.Forms.ColumnHeader colHeaderName;
	private System.Windows.Forms.ColumnHeader colHeaderSize;
	private System.Windows.Forms.ColumnHeader colHeaderType;
	private System.Windows.Forms.ColumnHeader colHeaderDateModified;
	private System.Windows.Forms.ToolStripMenuItem tstMenuItemRefresh;
	private System.Windows.Forms.Button btnUpload;
	private System.Windows.Forms.Button btnDelete;
	private System.Windows.Forms.Button btnRefresh;
	private System.Windows.Forms.ToolStripProgressBar tstProgressBar;
	private System.Windows.Forms.ToolStripStatusLabel tstStatusLabelIpAddress;
	private System.Windows.Forms.ToolStripStatusLabel tstStatusLabelDummy1;
	private System.Windows.Forms.ToolStripStatusLabel tstStatusLabelDummy3;
	private ToolStripStatusLabel tstStatusLabelDummy2;
	/// <summary>
	/// Created in InitializeControls and read by OnListViewColumnClick to decide between flipping
	/// the order and switching columns.
	/// </summary>
	private ListViewColumnSorter lvwColumnSorter;

	/// <summary>
	/// Used for the plug probe, the listing, the URL and the status label.
	/// </summary>
	private string ftpServerAddress;
	private string deviceName;
	/// <summary>
	/// Stays null until the first Help click creates it.
	/// </summary>
	private IDSPlatformHelper platformHelper;
	/// <summary>
	/// Its image indices 0 to 2 are fixed by the order of the Add calls in InitializeControls.
	/// </summary>
	private ImageList imageList;
    }
}
