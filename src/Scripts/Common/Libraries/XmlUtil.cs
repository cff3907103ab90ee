/*
 * Reads typed values from XmlElement attributes, parsing numbers with invariant culture so "1.5"
 * reads the same on any device locale.
 */
using System.Xml;
using System.Globalization;
using UnityEngine;

public class XmlUtil
{
	public XmlUtil()
	{
	}
	
	/// <summary>
	/// The attribute must exist; call HasAttribute first for an optional one.
	/// </summary>
	public static int GetIntAttribute(XmlElement pXmlElement, string pAttribute)
	{
		return int.Parse(pXmlElement.Attributes[pAttribute].Value, NumberFormatInfo.InvariantInfo);
	}
	
	public static float GetFloatAttribute(XmlElement pXmlElement, string pAttribute)
	{
		return float.Parse(pXmlElement.Attributes[pAttribute].Value, NumberFormatInfo.InvariantInfo);
	}
	
	public static string GetStringAttribute(XmlElement pXmlElement, string pAttribute)
	{
		return pXmlElement.Attributes[pAttribute].Value;
	}
	
	public static Vector2 GetVector2Attributes(XmlElement pXmlElement, string pAttributeX, string pAttributeY)
	{
		return new Vector2(GetFloatAttribute(pXmlElement, pAttributeX), GetFloatAttribute(pXmlElement, pAttributeY));
	}

	public static bool HasAttribute(XmlElement pXmlElement, string pAttribute)
	{
		return pXmlElement.Attributes[pAttribute] != null;
	}
}
