using System.Drawing;
using System.IO;

namespace torneTec.FRFTPFileBrowser
{
    /// <summary>
    /// Icons embedded in this assembly from the folder Resources (blank placeholders).
    /// </summary>
    internal static class Resources
    {
	/// <summary>
	/// File icon
	/// </summary>
	internal static Icon document
	{
	    get { return LoadIcon("document"); }
	}

	/// <summary>
	/// USB storage is plugged
	/// </summary>
	internal static Icon DRIVENET
	{
	    get { return LoadIcon("DRIVENET"); }
	}

	/// <summary>
	/// USB storage cannot be accessed
	/// </summary>
	internal static Icon DRIVEDSC
	{
	    get { return LoadIcon("DRIVEDSC"); }
	}

	private static Icon LoadIcon(string name)
	{
	    using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream(name + ".ico"))
	    {
		return new Icon(stream);
	    }
	}
    }
}
