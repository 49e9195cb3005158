using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

/// <summary>
/// Information stored in a RadTreeNode's Value property while building topology tree
/// </summary>
public class NodeInfo
{
    public string Type;
    public int Id;
    public string Defined;

    /// <summary>
    /// Construct a NodeInfo instance
    /// </summary>
    public NodeInfo()
    {
        this.Type = "";
        this.Id = 0;
        this.Defined = "";
    }

    /// <summary>
    /// Construct a NodeInfo instance
    /// </summary>
    /// <param name="nodeValue">value of RadTreeNode node</param>
    public NodeInfo(string nodeValue)
    {
        // The value must hold exactly two '|' separators; any other count leaves the fields at
        // their type defaults (Type and Defined null, Id 0), not the empty strings the
        // parameterless constructor sets.
        string[] valueParams = nodeValue.Split('|');
        if (valueParams.Length == 3)
        {
            this.Type = valueParams[0];
            // Throws FormatException when the middle field is not an integer.
            this.Id = int.Parse(valueParams[1]);
            this.Defined = valueParams[2];
        }
    }

    /// <summary>
    /// Get node value string
    /// </summary>
    /// <param name="type">node value type</param>
    /// <param name="id">node value id</param>
    /// <param name="defined">node value defined paramater</param>
    /// <returns>RadTreeNode node's value string</returns>
    public static string GetNodeInfoString(string type, int id, string defined)
    {
        // The inverse of the NodeInfo(string) constructor. A defined part that itself contains '|'
        // yields more than three fields and is then ignored on parsing. Example: ("catalog", 7,
        // "203") gives "catalog|7|203".
        return string.Format("{0}|{1:d}|{2}", type, id, defined);
    }

    /// <summary>
    /// Get node value string
    /// </summary>
    /// <param name="type">node value type</param>
    /// <param name="id">node value id</param>
    /// <returns>RadTreeNode node's value string</returns>
    public static string GetNodeInfoString(string type, int id)
    {
        // The trailing '|' keeps three fields so the value still parses, with an empty Defined.
        return string.Format("{0}|{1:d}|", type, id);
    }

    /// <summary>
    /// Get device node value string
    /// </summary>
    /// <param name="type">node value type</param>
    /// <returns>RadTreeNode node's value string</returns>
    public static string GetNodeInfoString(string type)
    {
        // Id is fixed at 0, e.g. "device|0|".
        return string.Format("{0}|0|", type);
    }

}
