/*
 * Loads the country XML table into _country keyed by each row's id. It clears the table first and
 * yields at the end of a frame every FRAME_RATE rows, using the counter it shares with the other
 * table loaders.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public partial class TableManager
{
	// end key: I (int)
	private IEnumerator xmlLoadCountry()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "country");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		
		XmlNodeList langNodeList = rootNode.ChildNodes;
		_country.Clear();

        // DesignCountry를 읽어냄
		foreach( XmlNode node in langNodeList )
		{
			DesignCountry Temp = new DesignCountry();
			
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
            // name is read as an integer attribute, while folder, atlas and image are read as
            // strings.
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");
            
			_country.Add(Temp._id, Temp);
			
			++_waitFrameCount;
			if (FRAME_RATE <= _waitFrameCount)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
