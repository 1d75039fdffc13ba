/*
 * Reads the guildBossReward XML table into _guildBossReward, one DesignGuildBossReward per row
 * keyed by id. Six reward groups (guild, rageGainBonus, battleBonus and rank1 to rank3) each come
 * from three parallel comma lists of type, value and seed. These are zipped into DesignBossReward
 * entries keyed by type id. The other attributes are scalar balances and bonuses, plus a medalRank
 * list spread over ranks 1 to 3. Like the other loaders, it clears its table first and yields at
 * the end of a frame when the shared counter reaches FRAME_RATE.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System;
using System.Collections.Generic;

public partial class TableManager
{
	// end key: I (int)
	private IEnumerator xmlLoadGuildBossReward()
	{
		// Because the table is cleared before reading, a reload keeps no old rows; if int.Parse
		// fails partway, the table holds only the rows completed so far.
		XmlDocument doc = LoadXMLTableData("XML/", "guildBossReward");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		
		XmlNodeList langNodeList = rootNode.ChildNodes;
		
		_guildBossReward.Clear();
		// DesignGuildBossReward를 읽어냄
		
		foreach( XmlNode node in langNodeList )
		{
			DesignGuildBossReward Temp = new DesignGuildBossReward();

            Temp._id = UtilXml.GetAttrVal_I(node, "id");

            //공용 경매장 보상
            string strId = UtilXml.GetAttrVal_S(node, "guildRewardType");
            string strCount = UtilXml.GetAttrVal_S(node, "guildRewardValue");
            string strValue = UtilXml.GetAttrVal_S(node, "guildRewardSeed");

            // The three lists are split independently and zipped by position, so types "11,12"
            // with values "5,6" and seeds "1,2" give entry 11 (count 5, seed 1) and entry 12
            // (count 6, seed 2).
            string[] strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] strValueList = strValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            // All three lists must have the same length; if any differs, the whole group stays
            // empty for this row instead of being partly filled. Three empty attributes give three
            // empty lists, which pass the check and add nothing.
            if (strIdList.Length == strCountList.Length && strCountList.Length == strValueList.Length)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    // A new DesignBossReward is created for each triple because each one is stored
                    // in the group and must stay distinct from the others.
                    DesignBossReward bossReward = new DesignBossReward();

                    bossReward._id = int.Parse(strIdList[i]);
                    bossReward._count = int.Parse(strCountList[i]);
                    bossReward._seed = int.Parse(strValueList[i]);

                    // A type id repeated within a group keeps its first entry; later triples with
                    // the same id are dropped without error.
                    if (Temp._guildRewards.ContainsKey(bossReward._id) == false)
                    {
                        Temp._guildRewards.Add(bossReward._id, bossReward);
                    }
                }
            }

            // Each group's balance attribute is read separately from its lists and is stored
            // whether or not the lists were accepted.
            Temp._guildRewardBalance = UtilXml.GetAttrVal_I(node, "guildRewardBalance");

            //격노 보너스 보상
            strId = UtilXml.GetAttrVal_S(node, "rageGainBonusType");
            strCount = UtilXml.GetAttrVal_S(node, "rageGainBonusValue");
            strValue = UtilXml.GetAttrVal_S(node, "rageGainBonusSeed");

            // The string and array locals are reused for every group, so each group must reassign
            // all three strings and all three arrays before its length check; otherwise it would
            // zip the previous group's data.
            strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            strValueList = strValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            if (strIdList.Length == strCountList.Length && strCountList.Length == strValueList.Length)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    DesignBossReward bossReward = new DesignBossReward();

                    bossReward._id = int.Parse(strIdList[i]);
                    bossReward._count = int.Parse(strCountList[i]);
                    bossReward._seed = int.Parse(strValueList[i]);
                    if (Temp._rageGainBonuss.ContainsKey(bossReward._id) == false)
                    {
                        Temp._rageGainBonuss.Add(bossReward._id, bossReward);
                    }
                }
            }

            Temp._rageGainBonusBalance = UtilXml.GetAttrVal_I(node, "rageGainBonusBalance");

            //배틀 보너스 보상
            strId = UtilXml.GetAttrVal_S(node, "battleBonusType");
            strCount = UtilXml.GetAttrVal_S(node, "battleBonusValue");
            strValue = UtilXml.GetAttrVal_S(node, "battleBonusSeed");

            // Battle bonus triples go to _battleBonuss; battleBonusBalance2 and battleBonus are
            // read separately near the end of the row.
            strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            strValueList = strValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            if (strIdList.Length == strCountList.Length && strCountList.Length == strValueList.Length)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    DesignBossReward bossReward = new DesignBossReward();

                    bossReward._id = int.Parse(strIdList[i]);
                    bossReward._count = int.Parse(strCountList[i]);
                    bossReward._seed = int.Parse(strValueList[i]);
                    if (Temp._battleBonuss.ContainsKey(bossReward._id) == false)
                    {
                        Temp._battleBonuss.Add(bossReward._id, bossReward);
                    }
                }
            }

            Temp._battleBonusBalance = UtilXml.GetAttrVal_I(node, "battleBonusBalance");

            //등급 보상
            strId = UtilXml.GetAttrVal_S(node, "rank1RewardType");
            strCount = UtilXml.GetAttrVal_S(node, "rank1RewardValue");
            strValue = UtilXml.GetAttrVal_S(node, "rank1RewardSeed");

            // Rank groups fill _rankRewards at indexes 1, 2 and 3, matching the number in each
            // attribute name; this loader never writes index 0.
            strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            strValueList = strValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            if (strIdList.Length == strCountList.Length && strCountList.Length == strValueList.Length)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    DesignBossReward bossReward = new DesignBossReward();

                    bossReward._id = int.Parse(strIdList[i]);
                    bossReward._count = int.Parse(strCountList[i]);
                    bossReward._seed = int.Parse(strValueList[i]);
                    // Indexing _rankRewards[1] relies on the rank containers already existing on a
                    // new DesignGuildBossReward; this loader never creates them.
                    if (Temp._rankRewards[1].ContainsKey(bossReward._id) == false)
                    {
                        Temp._rankRewards[1].Add(bossReward._id, bossReward);
                    }
                }
            }

            strId = UtilXml.GetAttrVal_S(node, "rank2RewardType");
            strCount = UtilXml.GetAttrVal_S(node, "rank2RewardValue");
            strValue = UtilXml.GetAttrVal_S(node, "rank2RewardSeed");

            strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            strValueList = strValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            if (strIdList.Length == strCountList.Length && strCountList.Length == strValueList.Length)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    DesignBossReward bossReward = new DesignBossReward();

                    bossReward._id = int.Parse(strIdList[i]);
                    bossReward._count = int.Parse(strCountList[i]);
                    bossReward._seed = int.Parse(strValueList[i]);
                    if (Temp._rankRewards[2].ContainsKey(bossReward._id) == false)
                    {
                        Temp._rankRewards[2].Add(bossReward._id, bossReward);
                    }
                }
            }

            strId = UtilXml.GetAttrVal_S(node, "rank3RewardType");
            strCount = UtilXml.GetAttrVal_S(node, "rank3RewardValue");
            strValue = UtilXml.GetAttrVal_S(node, "rank3RewardSeed");

            strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            strValueList = strValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            if (strIdList.Length == strCountList.Length && strCountList.Length == strValueList.Length)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    DesignBossReward bossReward = new DesignBossReward();

                    bossReward._id = int.Parse(strIdList[i]);
                    bossReward._count = int.Parse(strCountList[i]);
                    bossReward._seed = int.Parse(strValueList[i]);
                    if (Temp._rankRewards[3].ContainsKey(bossReward._id) == false)
                    {
                        Temp._rankRewards[3].Add(bossReward._id, bossReward);
                    }
                }
            }

            // Rank balances go to indexes 1 to 3 of _rankRewardBalance, matching the rank reward
            // groups.
            Temp._rankRewardBalance[1] = UtilXml.GetAttrVal_I(node, "rank1Rewardbalance");
            Temp._rankRewardBalance[2] = UtilXml.GetAttrVal_I(node, "rank2Rewardbalance");
            Temp._rankRewardBalance[3] = UtilXml.GetAttrVal_I(node, "rank3Rewardbalance");

            Temp._medalRewardBalance = UtilXml.GetAttrVal_I(node, "medalRewardBalance");
            Temp._guildMedalRewardBalance = UtilXml.GetAttrVal_I(node, "guildMedalRewardBalance");

            Temp._medalBalance1 = UtilXml.GetAttrVal_I(node, "medalBalance1");
            Temp._medalBalance2 = UtilXml.GetAttrVal_I(node, "medalBalance2");
            Temp._medalBalance3 = UtilXml.GetAttrVal_I(node, "medalBalance3");

            // Slots 0 to 3 are zeroed first, so slot 0 and any rank that a short medalRank list
            // leaves unset read as zero.
            for (int rank = 0; rank < 4; rank++)
            {
                Temp._medalRank[rank] = 0;
            }

            strId = UtilXml.GetAttrVal_S(node, "medalRank");
            // An empty medalRank leaves all four slots at zero.
            strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            // medalRank values fill slots 1 to 3 in order and anything after the third is ignored:
            // "5,10" gives [0, 5, 10, 0], and "1,2,3,4" gives [0, 1, 2, 3].
            for (int i = 0; i < strIdList.Length; i++)
            {
                // Breaking at i == 3 keeps the write at i + 1 from going past index 3.
                if (3 <= i)
                {
                    break;
                }

                Temp._medalRank[i + 1] = int.Parse(strIdList[i]);
            }

            Temp._guildRewardBonus = UtilXml.GetAttrVal_I(node, "guildRewardBonus");
            Temp._battleBonusBalance2 = UtilXml.GetAttrVal_I(node, "battleBonusBalance2");
            Temp._battleBonus = UtilXml.GetAttrVal_I(node, "battleBonus");
            Temp._rageGainBonusBalance2 = UtilXml.GetAttrVal_I(node, "rageGainBonusBalance2");
            Temp._rageGainBonusBalance3 = UtilXml.GetAttrVal_I(node, "rageGainBonusBalance3");
            Temp._rageGainBonusBalance4 = UtilXml.GetAttrVal_I(node, "rageGainBonusBalance4");
            Temp._rankRewardBonus[1] = UtilXml.GetAttrVal_I(node, "rank1RewardBonus");
            Temp._rankRewardBonus[2] = UtilXml.GetAttrVal_I(node, "rank2RewardBonus");
            Temp._rankRewardBonus[3] = UtilXml.GetAttrVal_I(node, "rank3RewardBonus");

            _guildBossReward.Add(Temp._id, Temp);

			++_waitFrameCount;
			if (FRAME_RATE <= _waitFrameCount)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
