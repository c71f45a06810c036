/*
 * Plain holder of three settable string properties with no logic.
 */
using System.Web;

public class analizColumns
{
    public string clName { get; set; }
    public string clTitle { get; set; }
    public string clType { get; set; }


    public analizColumns()
    {

    }
}
