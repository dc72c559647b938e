/*
 * Attribute readers that return the caller's default when the node or the attribute is missing, or
 * when the value cannot be converted.
 */
using System.Xml;

public class XmlUtils {
	public static int GetIntAttr(XmlNode node, string attr, int def) {
		if (node == null)
			return def;
		if (node.Attributes[attr] != null) {
			string value = node.Attributes[attr].Value;
			int x;
			if (int.TryParse(value, out x))
				return x;
		}
		return def;
	}
	
	public static bool GetBoolAttr(XmlNode node, string attr, bool def) {
		if (node == null)
			return def;
		if (node.Attributes[attr] != null) {
			string value = node.Attributes[attr].Value;
			// Matching is case-sensitive, so True or 1 gives the default.
			if (value == "true")
				return true;
			else if (value == "false")
				return false;
			return def;
		} else
			return def;
	}
	
	public static string GetXmlAttr(XmlNode node, string attr, string def) {
		if (node == null)
			return def;
		// An attribute that is present but empty returns an empty string, not the default.
		if (node.Attributes[attr] != null) {
			return node.Attributes[attr].Value;
		} else
			return def;
	}
}
