using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace torneTec.FRFTPFileBrowser.Tests
{
    /// <summary>
    /// Runs a dialog's steps from a timer while the dialog is open. A step runs once every step
    /// before it has returned, or when a step that has not returned waits in a box it opened.
    /// </summary>
    static class Dialog
    {
	public static void Run(Action open, params Action[] steps)
	{
	    int next = 0, ticks = 0, ticksAfterLastStep = 0;
	    Exception failure = null;
	    Stack<Form[]> running = new Stack<Form[]>();
	    // Mono fires no timer while its own Tick runs, so each running step gets a new timer
	    // for the boxes it opens.
	    Stack<Timer> timers = new Stack<Timer>();
	    EventHandler tick = null;
	    Action startTimer = () =>
	    {
		Timer timer = new Timer();
		timer.Interval = 100;
		timer.Tick += tick;
		timer.Start();
		timers.Push(timer);
	    };
	    tick = delegate
	    {
		Form[] forms = Application.OpenForms.Cast<Form>()
		    .Where(f => f.Visible && f.DialogResult == DialogResult.None).ToArray();
		if (next == steps.Length)
		    ticksAfterLastStep++;
		if (++ticks > 400 || failure != null || next == steps.Length)
		{
		    // After the last step nothing may stay open for long.
		    if (failure == null && (ticks > 400 || ticksAfterLastStep > 20))
			failure = new TimeoutException("still open: " + string.Join(", ", forms.Select(f => f.Text)));
		    if (failure != null)
			foreach (Form form in forms)
			    form.DialogResult = DialogResult.Cancel;
		    return;
		}
		if (forms.Length == 0 || (running.Count > 0 && forms.All(running.Peek().Contains)))
		    return;
		running.Push(forms);
		startTimer();
		try
		{
		    steps[next++]();
		}
		catch (Exception e)
		{
		    failure = e;
		}
		finally
		{
		    running.Pop();
		    timers.Pop().Dispose();
		}
	    };
	    startTimer();
	    try
	    {
		open();
	    }
	    finally
	    {
		while (timers.Count > 0)
		    timers.Pop().Dispose();
	    }
	    if (failure != null)
		throw new Exception("step " + next + " failed", failure);
	    if (next < steps.Length)
		throw new Exception("closed before step " + (next + 1));
	}

	/// <summary>
	/// The open browser dialog
	/// </summary>
	public static FRFTPFileBrowser Browser
	{
	    get { return Application.OpenForms.OfType<FRFTPFileBrowser>().Single(); }
	}

	/// <summary>
	/// The open box with this caption
	/// </summary>
	public static Form Box(string caption)
	{
	    return Application.OpenForms.Cast<Form>().Single(f => f.Text == caption && f.Visible &&
		f.DialogResult == DialogResult.None);
	}

	/// <summary>
	/// A control of the browser dialog by Name
	/// </summary>
	public static T Find<T>(string name) where T : Control
	{
	    return (T)Browser.Controls.Find(name, true).Single();
	}

	/// <summary>
	/// An item of the status bar by Name
	/// </summary>
	public static string Status(string name)
	{
	    return Find<StatusStrip>("statusStrip").Items[name].Text;
	}

	public static ListView List
	{
	    get { return Find<ListView>("listView"); }
	}

	/// <summary>
	/// Texts of one column, row by row
	/// </summary>
	public static string[] Column(int index)
	{
	    return List.Items.Cast<ListViewItem>().Select(i => i.SubItems[index].Text).ToArray();
	}

	/// <summary>
	/// Let a protected event method of a control run as on the user's input
	/// </summary>
	public static object Raise(object control, Type type, string method, object argument)
	{
	    return type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
		.Invoke(control, new object[] { argument });
	}
    }
}
