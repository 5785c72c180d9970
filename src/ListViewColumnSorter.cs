using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace torneTec.FRFTPFileBrowser
{
    /// <summary>
    /// Compares two rows of the file list at the sorted column: Size (1) by its number of KB,
    /// Date Modified (3) by date, Name and Type by text ignoring case.
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
	//
	// Column indexes
	//
	private const int COLUMN_SIZE = 1;
	private const int COLUMN_DATE_MODIFIED = 3;

	//
	// Properties
	//

	/// <summary>
	/// Index of the column to sort by
	/// </summary>
	public int SortColumn { get; set; }

	/// <summary>
	/// Descending reverses the order, None leaves it.
	/// </summary>
	public SortOrder Order { get; set; }

	//
	// Methods
	//

	/// <summary>
	/// Compare two ListViewItems
	/// </summary>
	public int Compare(object x, object y)
	{
	    if (Order == SortOrder.None)
	    {
		return 0;
	    }

	    string textX = ((ListViewItem)x).SubItems[SortColumn].Text;
	    string textY = ((ListViewItem)y).SubItems[SortColumn].Text;
	    int result;

	    switch (SortColumn)
	    {
		case COLUMN_SIZE:
		    result = ParseSize(textX).CompareTo(ParseSize(textY));
		    break;
		case COLUMN_DATE_MODIFIED:
		    result = DateTime.Parse(textX).CompareTo(DateTime.Parse(textY));
		    break;
		default:
		    result = string.Compare(textX, textY, true);
		    break;
	    }

	    return (Order == SortOrder.Descending) ? -result : result;
	}

	/// <summary>
	/// Number of KB in a size text such as "1,234 KB"
	/// </summary>
	private static long ParseSize(string size)
	{
	    return long.Parse(size.Replace(" KB", string.Empty), NumberStyles.AllowThousands,
		CultureInfo.InvariantCulture);
	}
    }
}
