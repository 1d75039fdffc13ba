/*
 * Loads four XML tables, fragment, fragmentEvent, worldTile and fightType, each in its own
 * coroutine. Each coroutine clears its target collections, turns each child of /Root into one
 * design object, and yields at the end of a frame whenever the shared _waitFrameCount reaches
 * FRAME_RATE. The fragment loader does the most work: besides indexing rows by id, it builds a
 * per-event map from stage to fragment and a per-event reverse map from each openStage value to
 * the stages that list it. Comma lists are split with empty entries dropped and then parsed, so a
 * non-numeric entry throws and stops the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System;
using System.Collections.Generic;

public partial class TableManager
{
	private IEnumerator xmlLoadFragment()
	{
		// All three fragment collections are cleared together, so the id index and both per-event
		// maps describe the same set of rows.
		XmlDocument doc = LoadXMLTableData("XML/", "fragment");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		
		_dicDesignFragment.Clear();
		_dicDesignFragmentFromEventID.Clear();
		_dicDesignFragmentOpenList.Clear();

		int monsterID = 0;
		int value = 0;
		List<int> conditionValueList = null;

		foreach( XmlNode node in langNodeList )
		{
			DesignFragment Temp = new DesignFragment();
			
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
            Temp._eventID = UtilXml.GetAttrVal_I(node, "type"); // event type 별 분류를 위해서 사용(이벤트별 유니크값)
			// stage is narrowed to short because both per-event maps key on it; in the default
			// unchecked context a value outside the short range wraps instead of failing.
			Temp._stage = (short)UtilXml.GetAttrVal_I(node, "stage");

            {
                string strId = UtilXml.GetAttrVal_S(node, "openStage");
                // openStage is parsed only when present; "2,,5" yields stages 2 and 5 because
                // empty entries are dropped.
                if (strId.Length > 0)
                {
                    string[] strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < strIdList.Length; i++)
                    {
                        Temp._openStage.Add(short.Parse(strIdList[i]));
                    }
                }
            }

            Temp._stageType = (DesignFragment.StageType)UtilXml.GetAttrVal_I(node, "StageType");
			
			Temp._tileResourceID = UtilXml.GetAttrVal_I(node, "tileId");
			Temp._posX = UtilXml.GetAttrVal_I(node, "x");
			Temp._posY = UtilXml.GetAttrVal_I(node, "y");
			
			Temp._beforeScenario = UtilXml.GetAttrVal_I(node, "beforeScenario");
			Temp._afterScenario = UtilXml.GetAttrVal_I(node, "afterScenario");
			
			// Slots monster1 to monster5 are read in order and only positive ids are kept, so
			// monster1=10, monster2=0, monster3=12 gives the list [10, 12].
			for(int i = 1; i <= 5; ++i)
			{
				monsterID = UtilXml.GetAttrVal_I(node, "monster" + i);
				if (0 < monsterID)
				{
					Temp._monsterList.Add(monsterID);
				}
			}

			{
				string strId = UtilXml.GetAttrVal_S(node, "skill");
				if (0 < strId.Length)
				{
					string[] strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
					for(int i = 0; i < strIdList.Length; ++i)
					{
						Temp._defenseSkillID.Add(int.Parse(strIdList[i]));
					}
				}
			}
			
			Temp._desc = UtilXml.GetAttrVal_I(node, "description");
			
			//--buffSkill
			{
				string strId = UtilXml.GetAttrVal_S(node, "buffSkillType");
				// The buff attributes are split without a length check; an empty string still
				// yields no entries, so nothing is added.
				string[] strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
				for(int i = 0; i < strIdList.Length; ++i)
				{
					Temp._buffSkill.Add(int.Parse(strIdList[i]));
				}
			}
			
			{
				string strId = UtilXml.GetAttrVal_S(node, "buffCostType");
				string[] strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
				for(int i = 0; i < strIdList.Length; ++i)
				{
					Temp._buffCostType.Add(int.Parse(strIdList[i]));
				}
			}
			
			{
				string strId = UtilXml.GetAttrVal_S(node, "buffCostValue");
				string[] strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
				for(int i = 0; i < strIdList.Length; ++i)
				{
					Temp._buffCostValue.Add(int.Parse(strIdList[i]));
				}
			}
			//--buffSkill
			
			Temp._rewardType = UtilXml.GetAttrVal_I(node, "rewardType");
			Temp._rewardValue = UtilXml.GetAttrVal_I(node, "rewardValue");
			Temp._winRewardType = UtilXml.GetAttrVal_I(node, "winRewardType");
			Temp._winRewardValue = UtilXml.GetAttrVal_I(node, "winRewardValue");

            // 승리 보상 리스트 winRewardCharacter & winRewardBonusValue
            {
                string strId = UtilXml.GetAttrVal_S(node, "winRewardCharacter");
                string strCount = UtilXml.GetAttrVal_S(node, "winRewardBonusValue");

                string[] strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                string[] strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                // The id list and the count list are used only when their lengths match; otherwise
                // no win reward characters are recorded for this row.
                if (strIdList.Length == strCountList.Length)
                {
                    for (int i = 0; i < strIdList.Length; i++)
                    {
                        int key = int.Parse(strIdList[i]);
                        int count = int.Parse(strCountList[i]);
                        value = 0;

                        // Repeated ids are merged by summing their counts: ids "7,7,9" with counts
                        // "1,2,3" give 7→3 and 9→3.
                        if (Temp._winRewardCharacter.ContainsKey(key))
                        {
                            Temp._winRewardCharacter.TryGetValue(key, out value);
                            Temp._winRewardCharacter.Remove(key);
                        }

                        Temp._winRewardCharacter.Add(key, value + count); // 캐릭터 ID : 그룹 수    
                    }
                }                
            }

            for (int i = 1; i <= 5; i++)
            {
                // Each of slots 1 to 5 pairs a condition type with a comma list of values; a type
                // of zero or less skips the slot, value list included.
                DesignDimensionEvent.StartConditionType startCondition = (DesignDimensionEvent.StartConditionType)UtilXml.GetAttrVal_I(node, "startCondition" + i);
                if (startCondition <= 0)
                {
                    continue;
                }

                // A fresh list is made for each slot because the list object itself is stored in
                // _startCondition; reusing one list would make every condition share the same
                // values.
                conditionValueList = new List<int>();
                {
                    string strId = UtilXml.GetAttrVal_S(node, "startConditionValue" + i);
                    string[] strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    for (int j = 0; j < strIdList.Length; j++)
                    {
                        conditionValueList.Add(int.Parse(strIdList[j]));
                    }
                }
                Temp._startCondition.Add(startCondition, conditionValueList);
            }

            {
                string strId = UtilXml.GetAttrVal_S(node, "hidden");
                if (0 < strId.Length)
                {
                    string[] strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < strIdList.Length; ++i)
                    {
                        short hidden = short.Parse(strIdList[i]);
                        // Zero entries in hidden are skipped, so "0,3" adds only stage 3.
                        if (hidden == 0)
                        {
                            continue;
                        }

                        Temp._hiddenStage.Add(hidden);
                    }
                }
            }
			_dicDesignFragment.Add(Temp._id, Temp);

            Dictionary<short, DesignFragment> findList = null;
			if( _dicDesignFragmentFromEventID.TryGetValue(Temp._eventID, out findList) == false )
			{
				findList = new Dictionary<short, DesignFragment>();
				_dicDesignFragmentFromEventID.Add(Temp._eventID, findList);
			}

			// Within one event, the first fragment read for a stage keeps the slot; a later row
			// with the same event and stage is reachable only through the id index.
			if( findList.ContainsKey(Temp._stage) == false )
			{
				findList.Add(Temp._stage, Temp);
			}

            Dictionary<short, List<short>> findList2 = null;
            if (_dicDesignFragmentOpenList.TryGetValue(Temp._eventID, out findList2) == false)
            {
                findList2 = new Dictionary<short, List<short>>();
                _dicDesignFragmentOpenList.Add(Temp._eventID, findList2);
            }
            List<short> targetStage = null;
            // Builds the reverse of openStage: a fragment at stage 4 whose openStage is "2,3"
            // appends 4 to the lists under keys 2 and 3 of its event, so a lookup by stage returns
            // the stages that name it.
            foreach (var openStage in Temp._openStage)
            {
                if (findList2.TryGetValue(openStage, out targetStage) == false)
                {
                    targetStage = new List<short>();
                    findList2.Add(openStage, targetStage);
                }

                targetStage.Add(Temp._stage);
            }
            
			// The counter is a field and is not reset when a loader starts, so counts left over
			// from the previous loader shift where this loader first yields.
			++_waitFrameCount;
			if (FRAME_RATE <= _waitFrameCount)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Loads fragmentEvent rows into _dicDesignFragmentEvent keyed by the id attribute, which fills
	/// the same _eventID field name that fragment rows fill from their type attribute.
	/// </summary>
	private IEnumerator xmlLoadFragmentEvent()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "fragmentEvent");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		
		XmlNodeList langNodeList = rootNode.ChildNodes;
		
		_dicDesignFragmentEvent.Clear();
		
		string date = string.Empty;
		foreach( XmlNode node in langNodeList )
		{
			DesignFragmentEvent Temp = new DesignFragmentEvent();
			
			Temp._eventID = UtilXml.GetAttrVal_I(node, "id");
            Temp._eventType = (DesignFragmentEvent.EventType)UtilXml.GetAttrVal_I(node, "eventType");
            Temp._needItemType = UtilXml.GetAttrVal_I(node, "needItemType");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
			date = UtilXml.GetAttrVal_S(node, "startDate");
			// startDate and endDate must be exactly eight digits in year, month, day order;
			// ParseExact throws FormatException on an empty or differently shaped value, which
			// stops the coroutine.
			Temp._startDate = DateTime.ParseExact(date, "yyyyMMdd", null);
			date = UtilXml.GetAttrVal_S(node, "endDate");
			Temp._endDate = DateTime.ParseExact(date, "yyyyMMdd", null);
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
            Temp._entrancePrefabName = UtilXml.GetAttrVal_S(node, "entrancePrefabName");

			_dicDesignFragmentEvent.Add(Temp._eventID, Temp);
			
			++_waitFrameCount;
			if (FRAME_RATE <= _waitFrameCount)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Loads worldTile rows into _dicDesignWorldTile keyed by id, keeping only the folder, atlas
	/// and image strings for each tile.
	/// </summary>
	private IEnumerator xmlLoadWorldTile()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "worldTile");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		
		XmlNodeList langNodeList = rootNode.ChildNodes;
		
		_dicDesignWorldTile.Clear();
		
		foreach( XmlNode node in langNodeList )
		{
			DesignWorldTile Temp = new DesignWorldTile();
			
			Temp._id 		= UtilXml.GetAttrVal_I(node, "id");
			Temp._folder 	= UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas 	= UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image 	= UtilXml.GetAttrVal_S(node, "image");
			
			_dicDesignWorldTile.Add(Temp._id, Temp);
			
			++_waitFrameCount;
			if (FRAME_RATE <= _waitFrameCount)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Loads fightType rows into _designFightType, keyed by the id narrowed to a byte.
	/// </summary>
	private IEnumerator xmlLoadFightType()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "fightType");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		
		XmlNodeList langNodeList = rootNode.ChildNodes;
		_designFightType.Clear();

		foreach( XmlNode node in langNodeList )
		{
			DesignFightType Temp = new DesignFightType();
			
			// In the default unchecked context the byte cast keeps only the low eight bits, so an
			// id of 300 becomes 44 and would share a key with a row whose id is 44.
			Temp._id = (byte)UtilXml.GetAttrVal_I(node, "id");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			
			_designFightType.Add(Temp._id, Temp);
			
			++_waitFrameCount;
			if (FRAME_RATE <= _waitFrameCount)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
