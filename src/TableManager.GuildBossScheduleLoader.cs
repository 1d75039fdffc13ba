/*
 * Loads the guildBossSchedule XML table into _guildBossSchedule keyed by id. Each row becomes a
 * DesignGuildBossSchedule holding its boss, world ids, banner image, timers, rage effects, capture
 * points and balance values. Comma attributes are split with empty entries dropped and parsed with
 * int.Parse. The loader clears the table first and yields at the end of a frame whenever the
 * shared counter reaches FRAME_RATE.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System;

public partial class TableManager
{
	// end key: I (int)
	private IEnumerator xmlLoadGuildBossSchedule()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "guildBossSchedule");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		
		XmlNodeList langNodeList = rootNode.ChildNodes;
		
		_guildBossSchedule.Clear();
		// DesignGuildBossSchedule를 읽어냄

		string[] splitString = null;
		string strWorldIdList = string.Empty;

		foreach( XmlNode node in langNodeList )
		{
			DesignGuildBossSchedule Temp = new DesignGuildBossSchedule();

            Temp._id = UtilXml.GetAttrVal_I(node, "id");
            // Only an exact value of 1 marks the schedule finished; 0, 2 or any other number reads
            // as false.
            Temp._isFinish = UtilXml.GetAttrVal_I(node, "scheduleFinish") == 1 ? true : false;
            Temp._bossId = UtilXml.GetAttrVal_I(node, "bossID");
            Temp._worldGroup = UtilXml.GetAttrVal_I(node, "worldGroup");

            // splitString is reassigned for each row and Temp is new each time, so no world ids
            // carry over between rows.
            strWorldIdList = UtilXml.GetAttrVal_S(node, "worldId");
            splitString = strWorldIdList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string strWorldId in splitString)
            {
                int worldId = int.Parse(strWorldId);
                // Each world id is stored as both the key and the value.
                Temp._worldIds.Add(worldId, worldId);
            }

            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "bossBanner");
            Temp._jobBonus = UtilXml.GetAttrVal_I(node, "jobBonus");
            Temp._battleTimer = UtilXml.GetAttrVal_I(node, "battleTimer");
            Temp._forceStartTimer = UtilXml.GetAttrVal_I(node, "forceStartTimer");
            Temp._restTimer = UtilXml.GetAttrVal_I(node, "restTimer");
            Temp._minSummonRage = UtilXml.GetAttrVal_I(node, "minSummonRage");

            // rageEffectDivision and rageEffectValue are zipped by position into _rageEffects
            // while the highest division is tracked, so divisions "10,30,20" give a maximum of 30.
            // If the two lists differ in length, no effects are stored and the maximum stays 0.
            Temp._rageEffectDivisionMax = 0;
            string strId = UtilXml.GetAttrVal_S(node, "rageEffectDivision");
            string strCount = UtilXml.GetAttrVal_S(node, "rageEffectValue");
            string[] strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            if (strIdList.Length == strCountList.Length)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    int division = int.Parse(strIdList[i]);
                    int value = int.Parse(strCountList[i]);

                    Temp._rageEffects.Add(division, value);

                    // The maximum starts at 0, so a row whose divisions are all zero or negative
                    // leaves it at 0.
                    if (Temp._rageEffectDivisionMax < division)
                    {
                        Temp._rageEffectDivisionMax = division;
                    }
                }
            }

            /// guildBossPointCapture
            strId = UtilXml.GetAttrVal_S(node, "guildBossPointCapture");
            strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            // Capture values are appended in the order they are written, without sorting.
            for (int i = 0; i < strIdList.Length; i++)
            {
                int dropPointMax = int.Parse(strIdList[i]);
                Temp._guildBossPointCapture.Add(dropPointMax);
            }

            Temp._bossHpBalance = UtilXml.GetAttrVal_I(node, "bossHpBalance");
            Temp._bossAttBalance = UtilXml.GetAttrVal_I(node, "bossAttBalance");
            Temp._bossAttMBalance = UtilXml.GetAttrVal_I(node, "bossAttMBalance");
            Temp._bossDefBalance = UtilXml.GetAttrVal_I(node, "bossDefBalance");
            Temp._guildBossRewardId = UtilXml.GetAttrVal_I(node, "guildBossRewardId");
            Temp._bossLevelBalance = UtilXml.GetAttrVal_I(node, "bossLevelBalance");
            Temp._damageBalance = UtilXml.GetAttrVal_I(node, "damageBalance");
            Temp._battlePointBalance = UtilXml.GetAttrVal_I(node, "battlePointBalance");

            _guildBossSchedule.Add(Temp._id, Temp);

			++_waitFrameCount;
			if (FRAME_RATE <= _waitFrameCount)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
