/*
 * Reads an XML attribute, and returns the caller's default when that attribute is absent.
 */
using System.Xml;

public static class XmlNodeExtensions {
    public static string GetAttr(this XmlNode node, string attr, string def) {
        if (node.Attributes[attr] == null)
            return def;
        return node.Attributes[attr].Value;
    }

}
