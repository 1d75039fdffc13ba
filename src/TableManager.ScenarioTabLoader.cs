/*
 * Loads the scenarioTap XML table into _scenarioTab after clearing it, adding one
 * DesignScenarioTap per row. It yields at the end of a frame whenever the shared counter reaches
 * FRAME_RATE.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public partial class TableManager
{
	private IEnumerator xmlLoadScenarioTab()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "scenarioTap");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		
		XmlNodeList langNodeList = rootNode.ChildNodes;
		
		_scenarioTab.Clear();
		// DesignScenarioTap를 읽어냄
		
		foreach( XmlNode node in langNodeList )
		{
			DesignScenarioTap Temp = new DesignScenarioTap();
			
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
            Temp._tabName = UtilXml.GetAttrVal_I(node, "tabName");
            Temp._group = UtilXml.GetAttrVal_I(node, "group");
            Temp._groupName = UtilXml.GetAttrVal_I(node, "groupName");
            Temp._groupImgFolder = UtilXml.GetAttrVal_S(node, "groupImgFolder");
            Temp._groupImgAtlas = UtilXml.GetAttrVal_S(node, "groupImgAtlas");
            Temp._groupImgImage = UtilXml.GetAttrVal_S(node, "groupImgName");
            Temp._type = UtilXml.GetAttrVal_I(node, "type");

			// Rows are added without a key, in the order they appear in the XML.
			_scenarioTab.Add(Temp);
			
			++_waitFrameCount;
			if (FRAME_RATE <= _waitFrameCount)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
