/*
 * Builds a four-level lookup of advantage rows from the advantage XML table: strongType, then
 * strongValue, then weakType, then weakValue leads to one DesignAdvantage. The coroutine clears
 * the shared table first and creates each missing level the first time it is needed. It also
 * yields at the end of a frame whenever the shared row counter reaches FRAME_RATE, so the load is
 * spread over several frames.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;

public partial class TableManager
{
	// end key: I (int)
	private IEnumerator xmlLoadAdvantage()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "advantage");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		
		XmlNodeList langNodeList = rootNode.ChildNodes;
		
		_dicAdvantage.Clear();

		// DesignAdvantage를 읽어냄
		foreach( XmlNode node in langNodeList )
		{
			DesignAdvantage Temp = new DesignAdvantage();

			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._strongType = UtilXml.GetAttrVal_I(node, "strongType");
			Temp._strongValue = UtilXml.GetAttrVal_I(node, "strongValue");
			Temp._weakType = UtilXml.GetAttrVal_I(node, "weakType");
			Temp._weakValue = UtilXml.GetAttrVal_I(node, "weakValue");
			Temp._damageValue = UtilXml.GetAttrVal_I(node, "damageValue");
            Temp._declineValue = UtilXml.GetAttrVal_I(node, "declineValue");

            Dictionary<int, Dictionary<int, Dictionary<int, DesignAdvantage>>> subDic1 = null;
			Dictionary<int, Dictionary<int, DesignAdvantage>> subDic2 = null;
			Dictionary<int, DesignAdvantage> subDic3 = null;

			// Levels are created lazily, so a row with strongType 1, strongValue 2, weakType 3 and
			// weakValue 4 ends up at _dicAdvantage[1][2][3][4].
			if (_dicAdvantage.TryGetValue(Temp._strongType, out subDic1) == false)
			{
                subDic1 = new Dictionary<int, Dictionary<int, Dictionary<int, DesignAdvantage>>>();
				_dicAdvantage.Add(Temp._strongType, subDic1);
			}

			if (subDic1.TryGetValue(Temp._strongValue, out subDic2) == false)
			{
				subDic2 = new Dictionary<int, Dictionary<int, DesignAdvantage>>();
				subDic1.Add(Temp._strongValue, subDic2);
			}

            if (subDic2.TryGetValue(Temp._weakType, out subDic3) == false)
            {
                subDic3 = new Dictionary<int, DesignAdvantage>();
                subDic2.Add(Temp._weakType, subDic3);
            }

            // Dictionary.Add throws on a repeated weakValue under the same first three keys, which
            // ends the coroutine and leaves the later rows unread.
            subDic3.Add(Temp._weakValue, Temp);

            ++_waitFrameCount;
			if (FRAME_RATE <= _waitFrameCount)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
