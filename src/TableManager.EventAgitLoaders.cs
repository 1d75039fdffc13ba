/*
 * Each coroutine here reads one XML table from the "XML/" folder and turns every child element of
 * its Root node into a design object or key/value pair. Each one clears its target collection
 * before refilling it. The rows go through the UtilXml attribute getters, and comma-separated
 * lists are parsed into integer lists or maps. The loaders share the _waitFrameCount counter and
 * FRAME_RATE. When the counter reaches the limit, a loader yields until the end of the frame, so a
 * long table is spread over several frames. The counter is not reset when a loader starts, so this
 * pacing carries over when loaders run one after another.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 테이블 xml 파일을 읽어 도메인 데이터(클래스 인스턴스)로 만든다.
/// </summary>
public partial class TableManager {
	
	#region -- xmlLoadEventEssenceProduction()
    /// <summary>
    /// Builds the event essence production table keyed by row id. Each row's comma-separated
    /// needItemGrade list becomes an integer list, and every other attribute is copied as an int or
    /// a string. It must be driven as a coroutine, since nothing is read until the enumerator is
    /// stepped.
    /// </summary>
    private IEnumerator xmlLoadEventEssenceProduction()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "eventEssenceProduction");
		// Only the direct children of the Root element are visited, and each child counts as one
		// table row. A document with no Root element leaves rootNode null, and the next line then
		// throws.
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		// Clearing first means a second load replaces the previous contents instead of adding to
		// them.
		_dicEventEssenceProduction.Clear();
		foreach(XmlNode node in langNodeList)
		{
			DesignEventEssenceProduction Temp = new DesignEventEssenceProduction();
			
			Temp._id = UtilXml.GetAttrVal_I(node,"id");
			Temp._name = UtilXml.GetAttrVal_I(node,"name");
			Temp._level = UtilXml.GetAttrVal_I(node,"level");
			Temp._maxShare = UtilXml.GetAttrVal_I(node,"maxShare");
			Temp._maxCurrentShare = UtilXml.GetAttrVal_I(node, "maxCurrentShare");
			string strId = UtilXml.GetAttrVal_S(node,"needItemGrade");
			// RemoveEmptyEntries drops empty pieces, so "3,,5" gives two grades (3 and 5) and an
			// empty attribute adds none.
			string[] strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			foreach(string strTemp in strIdList)
			{
				// int.Parse throws on a piece that is not an integer, which stops this coroutine
				// part way through the table.
				Temp._needItemGrade.Add(int.Parse(strTemp));
			}			
			Temp._needItemValue = UtilXml.GetAttrVal_I(node, "needItemValue");
			Temp._needStat = UtilXml.GetAttrVal_I(node, "needStat");
			Temp._makeCount = UtilXml.GetAttrVal_I(node,"makeCount");
			Temp._makeFirstTime = UtilXml.GetAttrVal_I(node,"makeFirstTime");
			Temp._makeTime = UtilXml.GetAttrVal_I(node,"makeTime");
			Temp._makeItemType = UtilXml.GetAttrVal_I(node,"makeItemType");
			Temp._makeItemValue = UtilXml.GetAttrVal_I(node,"makeItemValue");
			Temp._animation = UtilXml.GetAttrVal_S(node,"animation");
			Temp._blockade = UtilXml.GetAttrVal_I(node, "blockade");
			Temp._needSearch = UtilXml.GetAttrVal_I(node, "needSearch");
			Temp._needHonor = UtilXml.GetAttrVal_I(node, "needHonor");
			Temp._maxHonor = UtilXml.GetAttrVal_I(node, "maxHonor");
			Temp._seed = UtilXml.GetAttrVal_I(node, "seed");
			Temp._scenario = UtilXml.GetAttrVal_I(node, "scenario");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			
			// The row is stored only after all its fields are filled, so a row that fails to parse
			// is never added.
			_dicEventEssenceProduction.Add(Temp._id, Temp);
			
			// The counter is counted per row and shared with the other loaders. Resetting it to
			// zero below makes the next pause come after another full FRAME_RATE rows, not on
			// every later row.
			_waitFrameCount++;
            // 프레임 레이트(800개)마다 한번씩 쉰다.
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
		}
	}
	#endregion -- xmlLoadEventEssenceProduction()
	
	#region -- xmlLoadEventEssenceInvite()
    /// <summary>
    /// Builds the event essence invite table keyed by id. It reads the same columns as the
    /// production table and also scenarioAfterBattle and a comma-separated defenseMonster id list.
    /// Each list is parsed into its own integer list on the new object.
    /// </summary>
    private IEnumerator xmlLoadEventEssenceInvite()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "eventEssenceInvite");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		_dicEventEssenceInvite.Clear();
		foreach(XmlNode node in langNodeList)
		{
			DesignEventEssenceInvite Temp = new DesignEventEssenceInvite();
			
			Temp._id = UtilXml.GetAttrVal_I(node,"id");
			Temp._name = UtilXml.GetAttrVal_I(node,"name");
			Temp._level = UtilXml.GetAttrVal_I(node,"level");
			Temp._maxShare = UtilXml.GetAttrVal_I(node,"maxShare");
			Temp._maxCurrentShare = UtilXml.GetAttrVal_I(node, "maxCurrentShare");
			string strId = UtilXml.GetAttrVal_S(node,"needItemGrade");
			string[] strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			foreach(string strTemp in strIdList)
			{
				Temp._needItemGrade.Add(int.Parse(strTemp));
			}			
			Temp._needItemValue = UtilXml.GetAttrVal_I(node, "needItemValue");
			Temp._needStat = UtilXml.GetAttrVal_I(node, "needStat");
			Temp._makeCount = UtilXml.GetAttrVal_I(node,"makeCount");
			Temp._makeFirstTime = UtilXml.GetAttrVal_I(node,"makeFirstTime");
			Temp._makeTime = UtilXml.GetAttrVal_I(node,"makeTime");
			Temp._makeItemType = UtilXml.GetAttrVal_I(node,"makeItemType");
			Temp._makeItemValue = UtilXml.GetAttrVal_I(node,"makeItemValue");
			Temp._needHonor = UtilXml.GetAttrVal_I(node, "needHonor");
			Temp._maxHonor = UtilXml.GetAttrVal_I(node, "maxHonor");
			Temp._needSearch = UtilXml.GetAttrVal_I(node, "needSearch");
			Temp._seed = UtilXml.GetAttrVal_I(node, "seed");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._animation = UtilXml.GetAttrVal_S(node, "animation");
			Temp._scenario = UtilXml.GetAttrVal_I(node, "scenario");
			Temp._scenarioAfterBattle = UtilXml.GetAttrVal_I(node, "scenarioAfterBattle");
			Temp._blockade = UtilXml.GetAttrVal_I(node, "blockade");
			// strId and strIdList are reused for the second list. This is safe because the grade
			// list has already been copied into _needItemGrade.
			strId = UtilXml.GetAttrVal_S(node,"defenseMonster");
			strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			for(int i = 0; i < strIdList.Length; i++)
			{
				// Order is kept, so "7,9" gives defense monsters [7, 9]; an empty attribute leaves
				// the list empty.
				Temp._defenseMonsterList.Add(int.Parse(strIdList[i]));
			}
			
			_dicEventEssenceInvite.Add(Temp._id, Temp);
			
			_waitFrameCount++;
            // 프레임 레이트(800개)마다 한번씩 쉰다.
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                // Waiting for the end of the frame lets rendering run before parsing resumes.
                yield return new WaitForEndOfFrame();
            }
		}
	}
	#endregion -- xmlLoadEventEssenceInvite()

    #region -- xmlLoadHonorVestiture()
    /// <summary>
    /// Builds a three-level lookup for the honor vestiture table: world id, then vestiture type,
    /// then honor level, each level created on demand. The matching needItemType and needItemValue
    /// lists are copied into two parallel lists of the same length.
    /// </summary>
    private IEnumerator xmlLoadHonorVestiture()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "honorVestiture");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;
        _dicDesignHonorVestiture.Clear();
        foreach (XmlNode node in langNodeList)
        {
        	DesignHonorVestiture Temp = new DesignHonorVestiture();

            Temp._id = UtilXml.GetAttrVal_I(node, "id");
            // The byte casts keep only the low eight bits of the parsed int, so 300 becomes 44.
            // Keys at the inner levels therefore fit in 0 to 255.
            Temp._honorVestitureType = (byte)UtilXml.GetAttrVal_I(node, "honorVestitureType");
            Temp._worldId = (DesignOtherWorld.WorldID)UtilXml.GetAttrVal_I(node, "worldId");
            Temp._honor = (byte)UtilXml.GetAttrVal_I(node, "honor");
            Temp._needCardType = (DesignHonorVestiture.eNeedCardType)UtilXml.GetAttrVal_I(node, "needCardType");
            Temp._needCardValue = UtilXml.GetAttrVal_I(node, "needCardValue");
            Temp._plusHp = UtilXml.GetAttrVal_I(node, "plusHp");
			Temp._plusAttack = UtilXml.GetAttrVal_I(node, "plusAttack");
			Temp._plusAttack_m = UtilXml.GetAttrVal_I(node, "plusAttack_m");
			Temp._plusDefense = UtilXml.GetAttrVal_I(node, "plusDefense");
			Temp._plusMobility = UtilXml.GetAttrVal_I(node, "plusMobility");
			Temp._plusLucky = UtilXml.GetAttrVal_I(node, "plusLucky");
			Temp._plusSearch = UtilXml.GetAttrVal_I(node, "plusSearch");
			Temp._plusProduce = UtilXml.GetAttrVal_I(node, "plusProduce");
			Temp._plusExcavate = UtilXml.GetAttrVal_I(node, "plusExcavate");
			Temp._plusTransport = UtilXml.GetAttrVal_I(node, "plusTransport");
			string strNeedItemType = UtilXml.GetAttrVal_S(node, "needItemType");
            string[] strNeedItemTypeList = strNeedItemType.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			string strNeedItemValue = UtilXml.GetAttrVal_S(node, "needItemValue");
            string[] strNeedItemValueList = strNeedItemValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                                        
            // The equal-length test sits in the loop condition. Types "1,2" with values "5" give
            // lengths 2 and 1, so the body never runs and both lists stay empty, which keeps index
            // i aligned across them.
            for (int i = 0; i < strNeedItemTypeList.Length && strNeedItemValueList.Length == strNeedItemTypeList.Length; i++)
            {
                int itemType = int.Parse(strNeedItemTypeList[i]);
                Temp._needItemTypeList.Add(itemType);
                int itemValue = int.Parse(strNeedItemValueList[i]);
                Temp._needItemValueList.Add(itemValue);                
            }
            
            // TryGetValue followed by Add creates the per-world map only the first time that world
            // appears. Later rows for the same world reuse it.
            Dictionary<byte, Dictionary<byte, DesignHonorVestiture>> dicHonorVestitureByType = null;
            if(!_dicDesignHonorVestiture.TryGetValue(Temp._worldId, out dicHonorVestitureByType))
            {
            	dicHonorVestitureByType = new Dictionary<byte, Dictionary<byte, DesignHonorVestiture>>();
            	_dicDesignHonorVestiture.Add(Temp._worldId, dicHonorVestitureByType);
			}
			
			Dictionary<byte, DesignHonorVestiture> dicHonorVestitureByLevel = null;
            // The per-type map inside the world map is created lazily in the same way.
            if(!dicHonorVestitureByType.TryGetValue(Temp._honorVestitureType, out dicHonorVestitureByLevel))
            {
            	dicHonorVestitureByLevel = new Dictionary<byte, DesignHonorVestiture>();
            	dicHonorVestitureByType.Add(Temp._honorVestitureType, dicHonorVestitureByLevel);
			}
            
            // When a row repeats an existing world, type and honor, the first row kept wins and
            // the later one is dropped without error.
            if(!dicHonorVestitureByLevel.ContainsKey(Temp._honor))
            	dicHonorVestitureByLevel.Add(Temp._honor, Temp);
            
            _waitFrameCount++;
            // 프레임 레이트(800개)마다 한번씩 쉰다.
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }
    #endregion -- xmlLoadHonorVestiture()
	
    #region -- xmlLoadDimensionEvent()
    /// <summary>
    /// Builds dimension events keyed by event id. Each event has start and end dates and up to five
    /// start conditions, each mapped to its own list of integer values.
    /// </summary>
    private IEnumerator xmlLoadDimensionEvent()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "dimensionEvent");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;
        _dicDesignDimensionEvent.Clear();
        // These locals are declared outside the loop and overwritten for each row. Nothing from
        // one row is read by the next.
        string date = string.Empty;
        List<int> conditionValueList = null;
        foreach (XmlNode node in langNodeList)
        {
            DesignDimensionEvent Temp = new DesignDimensionEvent();
            Temp._eventID = UtilXml.GetAttrVal_I(node, "id");
            Temp._eventType = (DesignDimensionEvent.EventType)UtilXml.GetAttrVal_I(node, "eventType");
            Temp._needItemType = UtilXml.GetAttrVal_I(node, "needItemType");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            date = UtilXml.GetAttrVal_S(node, "startDate");
            // ParseExact with the "yyyyMMdd" pattern needs exactly eight digits of year, month and
            // day. A null provider means the current culture, and any other shape throws
            // FormatException.
            Temp._startDate = DateTime.ParseExact(date, "yyyyMMdd", null);
            date = UtilXml.GetAttrVal_S(node, "endDate");
            Temp._endDate = DateTime.ParseExact(date, "yyyyMMdd", null);
            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");
            Temp._iconFolder = UtilXml.GetAttrVal_S(node, "iconFolder");
            Temp._iconAtlas = UtilXml.GetAttrVal_S(node, "iconAtlas");
            Temp._iconImage = UtilXml.GetAttrVal_S(node, "iconImage");
            Temp._floorFolder = UtilXml.GetAttrVal_S(node, "floorFolder");
            Temp._floorAtlas = UtilXml.GetAttrVal_S(node, "floorAtlas");
            Temp._floorImage = UtilXml.GetAttrVal_S(node, "floorImage");
            Temp._topImage = UtilXml.GetAttrVal_S(node, "topImage");
            Temp._bottomImage = UtilXml.GetAttrVal_S(node, "bottomImage");
            Temp._entrancePrefabName = UtilXml.GetAttrVal_S(node, "entrancePrefabName");

            // Attributes startCondition1 to startCondition5 and their matching
            // startConditionValue1 to startConditionValue5 are read in pairs by the same index.
            for (int i = 1; i <= 5; ++i)
            {
                DesignDimensionEvent.StartConditionType startCondition = (DesignDimensionEvent.StartConditionType)UtilXml.GetAttrVal_I(node, "startCondition" + i);
                // Only slots whose condition type parses to a positive value are stored, so a zero
                // or absent slot adds nothing.
                if (startCondition > 0)
                {
                    // A fresh list per stored slot keeps conditions from sharing one value list.
                    // With a single reused list, every condition would see all values.
                    conditionValueList = new List<int>();
                    string strId = UtilXml.GetAttrVal_S(node, "startConditionValue" + i);
                    // Values split on ',' with empty pieces removed, so "4,8" stores [4, 8] under
                    // that slot's condition type.
                    string[] strIdList = strId.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int conditionIndex = 0; conditionIndex < strIdList.Length; conditionIndex++)
                    {
                        conditionValueList.Add(int.Parse(strIdList[conditionIndex]));
                    }
                    Temp._startCondition.Add(startCondition, conditionValueList);
                }
            }

            // The event is keyed by _eventID, which comes from the "id" attribute.
            _dicDesignDimensionEvent.Add(Temp._eventID, Temp);

            _waitFrameCount++;
            // 프레임 레이트(800개)마다 한번씩 쉰다.
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }
    #endregion -- xmlLoadDimensionEvent()

	#region -- xmlLoadAgitColors()
    /// <summary>
    /// Loads agit color entries keyed by id. While loading, it lowers _firstAgitColorLook,
    /// _firstAgitColorPattern and _firstAgitColorCOA to the smallest id seen for each of those
    /// three types.
    /// </summary>
    private IEnumerator xmlLoadAgitColors()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "agitColors");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		// Only the color map is cleared here. The three minimum-id fields keep whatever value they
		// held before this load.
		_designAgitColors.Clear();
		foreach(XmlNode node in langNodeList)
		{
			DesignAgitColors Temp = new DesignAgitColors();

			Temp._id = UtilXml.GetAttrVal_I(node,"id");
			Temp._type = (DesignAgitColors.Type)UtilXml.GetAttrVal_I(node,"type");
			Temp._defaultColors = (byte)UtilXml.GetAttrVal_I(node,"defaultColors");
			Temp._folder = UtilXml.GetAttrVal_S(node,"folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node,"atlas");
			Temp._image = UtilXml.GetAttrVal_S(node,"image");

			// Rows of any other type are stored but do not change any of the three minimum fields.
			if(Temp._type == DesignAgitColors.Type.Look)
			{
				// Compares against the field's current value, so ids 12, 5 and 9 of type Look
				// leave it at 5 if it started above 5.
				if(_firstAgitColorLook > Temp._id)
				{
					_firstAgitColorLook = Temp._id;
				}
			}			
			else if(Temp._type == DesignAgitColors.Type.Pattern)
			{
				if(_firstAgitColorPattern > Temp._id)
				{
					_firstAgitColorPattern = Temp._id;
				}
			}
			else if(Temp._type == DesignAgitColors.Type.COA)
			{
				if(_firstAgitColorCOA > Temp._id)
				{
					_firstAgitColorCOA = Temp._id;
				}
			}

			// Stored after the minimum update. Order does not matter here, since neither step
			// reads the other's result.
			_designAgitColors.Add(Temp._id,Temp);

			_waitFrameCount++;
            // 프레임 레이트(800개)마다 한번씩 쉰다.
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
		}
	}
	#endregion -- xmlLoadAgitColors()

	#region -- xmlLoadAgitFacility()
    /// <summary>
    /// Builds agit facility rows keyed by id. Scalar columns are copied directly. Several
    /// comma-separated columns become a tool item type list and type-to-value maps for build costs
    /// and for work, tool, build and completion rewards.
    /// </summary>
    private IEnumerator xmlLoadAgitFacility()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "agitFacility");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;
		_designAgitFacility.Clear();
		foreach(XmlNode node in langNodeList)
		{
			DesignAgitFacility Temp = new DesignAgitFacility();

			Temp._id = UtilXml.GetAttrVal_I(node,"id");
			Temp._type = UtilXml.GetAttrVal_I(node,"type");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._canBuild = UtilXml.GetAttrVal_I(node,"canBuild");			
			Temp._needItemValue = UtilXml.GetAttrVal_I(node,"needItemValue");
			Temp._needJobStat = UtilXml.GetAttrVal_I(node,"needJobStat");
			Temp._maxAllianceCount = UtilXml.GetAttrVal_I(node,"maxAllianceCount");
			Temp._workCompleteTime = UtilXml.GetAttrVal_I(node,"workCompleteTime");
			Temp._workRewardValue = UtilXml.GetAttrVal_I(node,"workRewardValue");
			
			// Split with empty pieces removed, so an empty needToolItemType gives an empty list.
			string[] strNeedToolItemType = UtilXml.GetAttrVal_S(node,"needToolItemType").Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < strNeedToolItemType.Length; ++i)
            {
                Temp._needToolItemType.Add(int.Parse(strNeedToolItemType[i]));
            }

			Temp._needToolItemValue = UtilXml.GetAttrVal_I(node,"needToolItemValue");
			Temp._toolRewardValue = UtilXml.GetAttrVal_I(node,"toolRewardValue");

			string[] strNeedBuildItemType = UtilXml.GetAttrVal_S(node,"needBuildItemType").Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] strNeedBuildItemValue = UtilXml.GetAttrVal_S(node,"needBuildItemValue").Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
	
	        // Build costs are stored only when the type and value lists have equal length. Types
	        // "1,2" with values "10,20" store 1→10 and 2→20, while a count mismatch stores
	        // nothing.
	        if(strNeedBuildItemType.Count() == strNeedBuildItemValue.Count()) 
	        {
	        	for (int i = 0; i < strNeedBuildItemType.Length; ++i)
	            {
	                Temp._needBuildItem.Add(int.Parse(strNeedBuildItemType[i]), int.Parse(strNeedBuildItemValue[i]));
	            }
	        }

			Temp._buildItemRewardValue = UtilXml.GetAttrVal_I(node,"buildItemRewardValue");
			Temp._canMaxBuild = UtilXml.GetAttrVal_I(node,"canMaxBuild");
			Temp._needTownGrade = UtilXml.GetAttrVal_I(node,"needTownGrade");
			// Only the value 1 marks the facility as demolishable; 0, 2 or any other number means
			// false.
			Temp._canDemolish = UtilXml.GetAttrVal_I(node,"canDemolish") == 1 ? true :false;
			Temp._facilityActivationTime = UtilXml.GetAttrVal_I(node,"facilityActivationTime");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
            Temp._description = UtilXml.GetAttrVal_I(node, "description");
			Temp._skillId = UtilXml.GetAttrVal_I(node, "skillId");
			string strRewardItemType = UtilXml.GetAttrVal_S(node, "workRewardItemType");
			string strRewardItemValue = UtilXml.GetAttrVal_S(node, "workRewardItemValue");			
            // Both strings must be non-empty before pairing. If either is empty, that reward map
            // is left empty.
            if(strRewardItemType.Length > 0 && strRewardItemValue.Length > 0)
            {
            	// Pairs are matched by index, and the type list's length sets how many are read.
            	// Types "3,4" with values "50,60" give 3→50 and 4→60.
            	string[] splitRIT = strRewardItemType.Split(',');
				string[] splitRIV = strRewardItemValue.Split(',');
				for(int index=0; index<splitRIT.Length; ++index)
				{
					Temp._workRewardItemList.Add(int.Parse(splitRIT[index]), int.Parse(splitRIV[index]));
				}
			}
			// The same two string locals are reused for the tool rewards, because the work rewards
			// have already been parsed.
			strRewardItemType = UtilXml.GetAttrVal_S(node, "toolRewardItemType");
			strRewardItemValue = UtilXml.GetAttrVal_S(node, "toolRewardItemValue");
            if(strRewardItemType.Length > 0 && strRewardItemValue.Length > 0)
            {
            	string[] splitRIT = strRewardItemType.Split(',');
				string[] splitRIV = strRewardItemValue.Split(',');
				for(int index=0; index<splitRIT.Length; ++index)
				{
					Temp._toolRewardItemList.Add(int.Parse(splitRIT[index]), int.Parse(splitRIV[index]));
				}
			}
			// The build item rewards use the same pairing rule as the work and tool rewards above.
			strRewardItemType = UtilXml.GetAttrVal_S(node, "buildItemRewardItemType");
			strRewardItemValue = UtilXml.GetAttrVal_S(node, "buildItemRewardItemValue");
            if(strRewardItemType.Length > 0 && strRewardItemValue.Length > 0)
            {
            	string[] splitRIT = strRewardItemType.Split(',');
				string[] splitRIV = strRewardItemValue.Split(',');
				for(int index=0; index<splitRIT.Length; ++index)
				{
					Temp._buildItemRewardItemList.Add(int.Parse(splitRIT[index]), int.Parse(splitRIV[index]));
				}
			}
			//완료후 지급되는 포인트.
			Temp._workGetPoint = UtilXml.GetAttrVal_I(node, "workGetPoint");
            Temp._toolGetPoint = UtilXml.GetAttrVal_I(node, "toolGetPoint");
            Temp._buildItemGetPoint = UtilXml.GetAttrVal_I(node, "buildItemGetPoint");
            
            // 완료보상
			string strCompleteRewardType = UtilXml.GetAttrVal_S(node, "CompleteRewardItemType");
			// The completion reward pairs an item type with the value from the
			// CompleteRewardItemRate column, not an item count, using the same index matching.
			string strCompleteRewardRate = UtilXml.GetAttrVal_S(node, "CompleteRewardItemRate");			
            if(strCompleteRewardType.Length > 0 && strCompleteRewardRate.Length > 0)
            {
            	string[] splitRIT = strCompleteRewardType.Split(',');
				string[] splitRIV = strCompleteRewardRate.Split(',');
				for(int index=0; index<splitRIT.Length; ++index)
				{
					Temp._completeRewardItemList.Add(int.Parse(splitRIT[index]), int.Parse(splitRIV[index]));
				}
			}
			
			// The facility is stored only after all of its lists and maps are filled.
			_designAgitFacility.Add(Temp._id, Temp);

			_waitFrameCount++;
            // 프레임 레이트(800개)마다 한번씩 쉰다.
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
		}
	}
	#endregion -- xmlLoadAgitFacility()

    #region -- xmlLoadAdjustFirstTimeExperience()
    /// <summary>
    /// Fills a string-to-string map from key and event attributes. Rows whose key is the literal
    /// word "empty" are skipped, but they still count toward the frame pause.
    /// </summary>
    private IEnumerator xmlLoadAdjustFirstTimeExperience()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "adjustFirstTimeExperience");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;
        _designAdjustFirstTimeExperience.Clear();
        string strKey = string.Empty;
        string strEvent = string.Empty;
        foreach (XmlNode node in langNodeList)
        {
            strKey = UtilXml.GetAttrVal_S(node,"key");
            strEvent = UtilXml.GetAttrVal_S(node,"event");

            // The comparison is exact and case-sensitive, so "Empty" is stored as an ordinary key.
            if(false == strKey.Equals("empty"))
            {
                _designAdjustFirstTimeExperience.Add(strKey, strEvent);
            }

            _waitFrameCount++;
            // 프레임 레이트(800개)마다 한번씩 쉰다.
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }
    #endregion -- xmlLoadAdjustFirstTimeExperience()

    #region -- xmlLoadAdjustRetention()
    /// <summary>
    /// Works like the first-time experience loader but reads the adjustRetention table into
    /// _designAdjustRetention, with the same rule for skipping the "empty" key.
    /// </summary>
    private IEnumerator xmlLoadAdjustRetention()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "adjustRetention");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;
        _designAdjustRetention.Clear();
        string strKey = string.Empty;
        string strEvent = string.Empty;
        foreach (XmlNode node in langNodeList)
        {
            strKey = UtilXml.GetAttrVal_S(node,"key");
            strEvent = UtilXml.GetAttrVal_S(node,"event");

            // Skipped rows still advance _waitFrameCount below, so the pause timing follows XML
            // row count rather than stored entries.
            if(false == strKey.Equals("empty"))
            {
                _designAdjustRetention.Add(strKey, strEvent);
            }

            _waitFrameCount++;
            // 프레임 레이트(800개)마다 한번씩 쉰다.
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }
    #endregion -- xmlLoadAdjustRetention()
	
    #region -- xmlLoadDimensionSeason()
    /// <summary>
    /// Loads dimension seasons keyed by id, each with a name value and folder, atlas and image
    /// strings.
    /// </summary>
    private IEnumerator xmlLoadDimensionSeason()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "dimensionSeason");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;
        _dicDesignDimensionSeason.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignDimensionSeason Temp = new DesignDimensionSeason();
            Temp._id = UtilXml.GetAttrVal_I(node, "id");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");

            // Only these five attributes are kept. Other attributes on a row are ignored.
            _dicDesignDimensionSeason.Add(Temp._id, Temp);

            _waitFrameCount++;
            // 프레임 레이트(800개)마다 한번씩 쉰다.
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }
    #endregion -- xmlLoadDimensionSeason()
    
    #region -- xmlLoadShopEventList()
    /// <summary>
    /// Loads shop event tabs keyed by id. Each row has a category, order, sale type and name value,
    /// plus a sale window built from start and end strings whose parts are separated by '-'.
    /// </summary>
    private IEnumerator xmlLoadShopEventList()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "shopEventList");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;
        _designShopEventList.Clear();
        // The separator array and scratch locals are created once and reused for every row and for
        // both dates.
        char[] dateSplitChar = new char[] { '-' };
        string[] splitString = null;
        string dateString = string.Empty;

        foreach (XmlNode node in langNodeList)
        {
            DesignShopEventList Temp = new DesignShopEventList();
            
            Temp._id = UtilXml.GetAttrVal_I(node,"id");
            Temp._shopCategory = UtilXml.GetAttrVal_I(node,"shopCategory");
			dateString = UtilXml.GetAttrVal_S(node, "saleStartDate");
		   	// The date string must split into at least five numeric parts: year, month, day, hour
		   	// and minute, in that order. Fewer parts throw IndexOutOfRangeException, and any extra
		   	// parts are ignored.
		   	splitString = dateString.Split(dateSplitChar);
		   	// Seconds are always set to zero, so the start time is accurate to the minute. An
		   	// out-of-range part such as month 13 makes the DateTime constructor throw.
		   	Temp._startTime = new DateTime(Convert.ToInt32(splitString[0]), Convert.ToInt32(splitString[1]), Convert.ToInt32(splitString[2]),
                                                Convert.ToInt32(splitString[3]), Convert.ToInt32(splitString[4]), 0);
		   	
			dateString = UtilXml.GetAttrVal_S(node, "saleEndDate");            
            splitString = dateString.Split(dateSplitChar);
            // The end time follows the same five-part rule, and nothing here checks that it falls
            // after the start time.
            Temp._endTime = new DateTime(Convert.ToInt32(splitString[0]), Convert.ToInt32(splitString[1]), Convert.ToInt32(splitString[2]),
                                            Convert.ToInt32(splitString[3]), Convert.ToInt32(splitString[4]), 0);
                                            
            Temp._order = UtilXml.GetAttrVal_I(node,"order");
            Temp._saleType = UtilXml.GetAttrVal_I(node, "saleType");
            // _tabName takes the "name" attribute as an int, like the other loaders' name fields.
            Temp._tabName = UtilXml.GetAttrVal_I(node, "name");
                        
            _designShopEventList.Add(Temp._id, Temp);
            
            _waitFrameCount++;
            // 프레임 레이트(800개)마다 한번씩 쉰다.
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
		}
    }
    #endregion -- xmlLoadShopEventList()
}
