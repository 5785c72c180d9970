// Stand-in for the maker's platform helper (the COM library torneTec.DSParAccessLib2), which
// can't be had here. It only finds the language and names the help topic it is asked to show.
using System;
using System.Globalization;

namespace torneTec.DSParAccessLib2
{
    /// <summary>
    /// Platform helper as the browser calls it.
    /// </summary>
    public interface IDSPlatformHelper
    {
	void Init();
	void DisplayHelp(string helpFile, uint topicId, uint hwndOwner);
    }

    /// <summary>
    /// Writes one line to standard output instead of opening the product's help.
    /// </summary>
    public class DSPlatformHelperClass : IDSPlatformHelper
    {
	//
	// Data members
	//
	private string language = string.Empty;

	/// <summary>
	/// Find the language of the products: the current UI culture
	/// </summary>
	public void Init()
	{
	    language = CultureInfo.CurrentUICulture.Name;
	}

	/// <summary>
	/// Name the help topic, the language and the owner window
	/// </summary>
	public void DisplayHelp(string helpFile, uint topicId, uint hwndOwner)
	{
	    Console.WriteLine("Help topic " + topicId + " (language '" + language + "', owner window " +
		hwndOwner + ")");
	}
    }
}
