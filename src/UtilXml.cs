using System.Xml;

/// <summary>
/// Reads attributes of the design-table and config XML rows.
/// </summary>
public static class UtilXml
{
	/// <summary>
	/// The attribute's text; empty when the row has no such attribute.
	/// </summary>
	public static string GetAttrVal_S(XmlNode node, string name)
	{
		XmlAttribute attr = (node.Attributes != null) ? node.Attributes[name] : null;
		return (attr != null) ? attr.Value : string.Empty;
	}

	/// <summary>
	/// The attribute as an int; 0 when it is missing, empty or not a number.
	/// </summary>
	public static int GetAttrVal_I(XmlNode node, string name)
	{
		int value;
		int.TryParse(GetAttrVal_S(node, name), out value);
		return value;
	}
}
