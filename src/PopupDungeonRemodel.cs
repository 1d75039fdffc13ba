/*
 * Lets the player choose another dungeon type to convert an owned dungeon into, or browse a
 * dungeon type from a book entry without owning one. The two public InitPopup overloads set
 * _dungeon and _designDungeon, then the protected InitPopup finds the UI roots and passes
 * DungeonSelect to the DungeonRemodel list. DungeonSelect fills the info, star gauges, production
 * and condition panels for the chosen id and leaves _checkCondition holding the number of unmet
 * conditions. Message reads that count, along with _selectDungeonID, before it sends a
 * WWWChangeDungeon request. RemodelSuccess then refreshes the dungeon popup and this list, and
 * ChangeProduction rebuilds the item cards for the Resource or Relic tab.
 */
using UnityEngine;
using System;

public class PopupDungeonRemodel : PopupBase
{
	/// <summary>
	/// Owned dungeon being converted; stays null when the popup is opened through InitPopup(int).
	/// </summary>
	private Dungeon _dungeon = null;
	/// <summary>
	/// Starts as the design of the owned or requested dungeon, and DungeonSelect replaces it with
	/// the design of the selected id, so LevelUpInfo and FindInfo act on the current selection.
	/// </summary>
	private DesignDungeon _designDungeon = null;

	/// <summary>
	/// Id chosen in the list; a value below 1 means nothing is selected.
	/// </summary>
	private int _selectDungeonID = 0;		

	private UnityEngine.Transform _unSelect = null;
	private UnityEngine.Transform _disable = null;
	private UnityEngine.Transform _selectForm = null;

	/// <summary>
	/// Set by DungeonSelect; the Change button refuses to proceed unless it is 0.
	/// </summary>
	private int _checkCondition = 0;	// 남은 조건 개수
	/// <summary>
	/// These three templates are copied from the label text on first use, so later selections
	/// format from the original template rather than from already formatted text.
	/// </summary>
	private string _formatLevel = string.Empty;
	private string _formatConditionCount = string.Empty;
	private string _formatCondition = string.Empty;

	private DungeonRemodel _dungeonRemodel = null;

	/// <summary>
	/// Starts as Size, which the first ChangeProduction call replaces with the enum's zero value;
	/// afterwards the chosen Resource or Relic tab is kept across selections.
	/// </summary>
	private PopupDungeonManage.Production _curProduction = PopupDungeonManage.Production.Size;

	private CheckConsumeDungeonRemodel	_checkConsumeScript = null;

	private GameObject		_findInfo = null;

	/// <summary>
	/// True only after InitPopup(int); DungeonSelect then shows or hides FindInfo.
	/// </summary>
	private bool			isBook;

	public PopupDungeonRemodel()
	{

	}

	/// <summary>
	/// Shared setup that needs _designDungeon already assigned, because its index and type are
	/// handed to the list. The last argument is true when no owned dungeon exists. All three panels
	/// stay hidden until a selection arrives.
	/// </summary>
	protected void InitPopup()
	{
		_unSelect = transform.Find("UnSelectRoot");
		_disable = transform.Find("DisableRoot");
		_selectForm = transform.Find("SelectRoot");

		_dungeonRemodel = transform.Find("DungeonList").Find("ScrollView").Find("Grid").GetComponent<DungeonRemodel>();
		_dungeonRemodel.SetDungeonType(_designDungeon._index, _designDungeon._dungeonType, DungeonSelect, null == _dungeon);
			
		_checkConsumeScript = _selectForm.Find("Resource").Find("CheckConsume").GetComponent<CheckConsumeDungeonRemodel>();

		_disable.gameObject.SetActive(false);
		_unSelect.gameObject.SetActive(false);
		_selectForm.gameObject.SetActive(false);

		_findInfo = transform.Find("FindInfo").gameObject;
	}

	public void InitPopup(long dungeonIdx)
	{
		// The design row must be resolved here, before the shared setup reads it.
		_dungeon = Global.Instance.GetInventory().GetDungeon(dungeonIdx);
		_designDungeon = _dungeon.GetDesignDungeon();

		InitPopup();
	}

	// 함선에서 확장하기 눌럿을 때.
	public void InitPopup(int dungeonId)
	{
		// Book mode: there is no owned dungeon, only a table row looked up by id.
		isBook = true;
		_dungeon = null;

		_designDungeon = TableManager.Instance.GetDungeon(dungeonId);

		InitPopup();

		// In book mode the LevelUpInfo and Change buttons are hidden and only Back is shown.
		transform.Find("LevelUpInfo").gameObject.SetActive(false);
		transform.Find("Change").gameObject.SetActive(false);
		transform.Find("Back").gameObject.SetActive(true);
	}

	/// <summary>
	/// Reloads the owned dungeon after a conversion, whose id has changed, and points the list at
	/// the new id before refreshing it.
	/// </summary>
	public void ResetDungeon(long dungeonIdx)
	{
		_dungeon = Global.Instance.GetInventory().GetDungeon(dungeonIdx);
		_designDungeon = _dungeon.GetDesignDungeon();

		_dungeonRemodel._curDungeonId = _dungeon._dungeonId;
		_dungeonRemodel.ResetDungeon();
	}

	// 던전 리스트에 있는 던전이 선택될 때.
	public void DungeonSelect(int dungeonID)
	{
		// 0 이하면 건물 선택 해제임
		_selectDungeonID = dungeonID;

		// Ids of 0 or below clear the selection and show only the unselected panel.
		if (1 > _selectDungeonID)
		{
			_disable.gameObject.SetActive(false);
			_unSelect.gameObject.SetActive(true);
			_selectForm.gameObject.SetActive(false);

			return;
		}

		// Overwrites the shared design so that every later step, and the button handlers, use the
		// selected dungeon.
		_designDungeon = TableManager.Instance.GetDungeon(_selectDungeonID);
		DesignDungeonGrade desginDungeonGrade = _designDungeon.GetDesignDungeonGrade();

		// Form Change
		_unSelect.gameObject.SetActive(false);
		_selectForm.gameObject.SetActive(true);

		UISprite sprite = null;
		UILabel label = null;

		// Infommation
		UnityEngine.Transform infoTransform = _selectForm.Find("Infomation");

		sprite = infoTransform.Find("Icon").GetComponent<UISprite>();
		_designDungeon.SetDungeonIcon(sprite, null);

		label = infoTransform.Find("Level").GetComponent<UILabel>();
		if (string.IsNullOrEmpty(_formatLevel))
			_formatLevel = label.text;

		// Level shows 0 unless the owned dungeon itself is selected. For example, with owned id 5
		// at extend 3 and max 10, selecting 5 shows 3 of 10, while selecting 7 shows 0 of 7's max.
		if (_dungeon == null || _dungeon._dungeonId != _selectDungeonID)
		{
			label.text = string.Format(_formatLevel, 0, desginDungeonGrade._maxExtend);
		}
		else
		{
			label.text = string.Format(_formatLevel, _dungeon._extend.ToString(), desginDungeonGrade._maxExtend);
		}

		label = infoTransform.Find("Name").GetComponent<UILabel>();
		label.text = TableManager.String(_designDungeon._name);

		label = infoTransform.Find("Grade").GetComponent<UILabel>();
		label.text = TableManager.String(desginDungeonGrade._name);

		sprite = infoTransform.Find("Attribute").Find("Icon").GetComponent<UISprite>();
		sprite.spriteName = _designDungeon.GetAttributeSpriteName();

		// Graph
		UnityEngine.Transform graphTransform = _selectForm.Find("Graph");

		// The gauge base is 0 for a different type and when no dungeon is owned. Only when the
		// dungeon's own type is selected is the owned dungeon's extend shown.
		int extend = 0;
		// 현재 올라가 있는 게이지
		if (null == _dungeon || _dungeon._dungeonId != _selectDungeonID)
		{
			extend = 0;
		}
		else
		{
			extend = _dungeon._extend;
		}

		// Each gauge gets its stat type, the current extend, the grade's max extend, and the
		// design's base and per-extend growth for that stat.
		StarGauge starGauge = graphTransform.Find("Size").Find("Gauge").GetComponent<StarGauge>();
		starGauge.SetGauge(DesignDungeonStat.StatType.Size, extend, desginDungeonGrade._maxExtend, 
			_designDungeon._size, _designDungeon._growSize);

		starGauge = graphTransform.Find("Style").Find("Gauge").GetComponent<StarGauge>();
		starGauge.SetGauge(DesignDungeonStat.StatType.Style, extend, desginDungeonGrade._maxExtend, 
			_designDungeon._style, _designDungeon._growStyle);

		starGauge = graphTransform.Find("Resource").Find("Gauge").GetComponent<StarGauge>();
		starGauge.SetGauge(DesignDungeonStat.StatType.Resource, extend, desginDungeonGrade._maxExtend, 
			_designDungeon._resource, _designDungeon._growResource);

		starGauge = graphTransform.Find("Relic").Find("Gauge").GetComponent<StarGauge>();
		starGauge.SetGauge(DesignDungeonStat.StatType.Relic, extend, desginDungeonGrade._maxExtend, 
			_designDungeon._relic, _designDungeon._growRelic);

		// Production
		UnityEngine.Transform productionTransform = _selectForm.Find("Production");

		DesignResourceType designResourceType =
			TableManager.Instance.GetResourceType(_designDungeon._resourceType);

		label = productionTransform.Find("Resource").GetComponent<UILabel>();
		label.text = TableManager.String(designResourceType._name);

		DesignRelicType relicType =
			TableManager.Instance.GetRelicType(_designDungeon._relicType);

		label = productionTransform.Find("Relic").GetComponent<UILabel>();
		label.text = TableManager.String(relicType._name);

		// Redraws the production cards for the newly selected id while keeping the current tab.
		ChangeProduction(
			_curProduction == PopupDungeonManage.Production.Size ? 0 : _curProduction);

		// Condition
		UnityEngine.Transform conditionTransform = _selectForm.Find("Condition");

		// 남은 조건 개수
		_checkCondition = 0;
		// Counts the conditions this design requires, from 0 to 2; totalCount keeps the original
		// number, and each met condition is subtracted from _checkCondition below.
		if (0 < _designDungeon._needHonor)
		{
			_checkCondition++;
		}
		if (0 < _designDungeon._needIndustryType)
		{
			_checkCondition++;
		}
		int totalCount = _checkCondition;

		DesignHonor designHonor = null;
		DesignHonor designCurrentHonor = null;

		var honor = String.Empty;
		if (0 < _designDungeon._needHonor)
		{
			designHonor = TableManager.Instance.GetDesignHonor(_designDungeon._needHonor);
			designCurrentHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			// The honor condition is met when the player's current honor index is at least the
			// required one; an unmet condition is wrapped in an NGUI red color tag.
			if (designCurrentHonor._index < _designDungeon._needHonor)
			{
				honor = string.Format("[ff0000]{0} {1}[-]",
					TableManager.String(designHonor._name), TableManager.String(designHonor._subName));

			}
			else
			{
				honor = string.Format("{0} {1}",
					TableManager.String(designHonor._name), TableManager.String(designHonor._subName));

				_checkCondition--;
			}
		}

		// 필요 시설
		var facility = string.Empty;
		if (0 < _designDungeon._needIndustryType)
		{
			var	industry	= Global.Instance.GetInventory().GetIndustry(_designDungeon._needIndustryType);
			var	design	= TableManager.Instance.getIndustry(_designDungeon._needIndustryType);
			// The facility condition needs the facility to be owned, enabled, and at or above the
			// required level.
			if (null != industry
				&& industry._isEnable == true
				&& _designDungeon._needIndustryValue <= industry._level)
			{
				facility = string.Format(TableManager.String(52079), TableManager.String(design._name),
					_designDungeon._needIndustryValue.ToString());
				_checkCondition--;
			}
			else
			{
				facility = string.Format("[ff0000]{0}[-]", string.Format(TableManager.String(52079),
					TableManager.String(design._name),
					_designDungeon._needIndustryValue.ToString()));
			}
		}

		// 미확보조건개수
		label = conditionTransform.Find("ConditionCount").GetComponent<UILabel>();
		if (string.IsNullOrEmpty(_formatConditionCount))
			_formatConditionCount = label.text;

		// Green text with the first string when everything is met, red text with the second
		// otherwise. For example, with 2 conditions of which 1 is met, _checkCondition is 1 and
		// the label shows 1 of 2 in red.
		if (_checkCondition == 0)
		{
			label.text = string.Format("[00C42F]{0}[-]", string.Format(_formatConditionCount,
				TableManager.String(50305), totalCount - _checkCondition, totalCount));
		}
		else
		{
			label.text = string.Format("[FF0000]{0}[-]", string.Format(_formatConditionCount,
				TableManager.String(50306), totalCount - _checkCondition, totalCount));
		}

		// 미확보 목록
		label = conditionTransform.Find("ConditionList").GetComponent<UILabel>();
		if (string.IsNullOrEmpty(_formatCondition))
			_formatCondition = label.text;

		// Rebuilt from empty on every selection: the honor line first, then the facility line,
		// joined by a newline when both exist.
		label.text = string.Empty;
		if (0 < _designDungeon._needHonor)
		{
			label.text = string.Format("{0}",
				string.Format(_formatCondition, TableManager.String(50302), honor));
		}

		if (0 < _designDungeon._needIndustryType)
		{
			if (String.IsNullOrEmpty(label.text))
			{
				label.text = string.Format("{0}", facility);
			}
			else
			{
				label.text = string.Format("{0}\n{1}", label.text, facility);
			}
		}

		// The consumption checker gets the selected design; Message later calls check() on it
		// before sending the request.
		_checkConsumeScript.init(_designDungeon, this);
		// Only in book mode does FindInfo appear, and only when some explore world lists this
		// dungeon.
		if (isBook)
		{
			var worldList	= TableManager.Instance.GetExploreDungeonFromDungeonIdToWorldList(_selectDungeonID);
			if (null != worldList
				&& 0 < worldList.Count)
			{
				_findInfo.SetActive(true);
			}
			else
			{
				_findInfo.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Reopens an open dungeon popup on its State tab for this dungeon, then reloads this popup's
	/// dungeon and list.
	/// </summary>
	public void RemodelSuccess()
	{
		var popup	= PopupManager.Instance.GetPopup(PopupManager.PopupType.Dungeon);
		if (null != popup)
		{
			var scriptPopup	= popup.GetComponent<PopupDungeon>();
			scriptPopup.InitPopup(_dungeon._idx, scriptPopup._isOpenDungeonList, PopupDungeon.Tab.State);
		}
		ResetDungeon(_dungeon._idx);
	}

	/// <summary>
	/// Dispatches on the button's GameObject name.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("Change") == true)
		{
			// Checks run in this order: all conditions met, something selected, not the current
			// type, the target allowed by the current design's remodel list, and consumption
			// complete. Each failure shows a message and sends nothing.
			if (_checkCondition != 0)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53516), 
					InstanceMsg.Position.Center, 1.0f);
				return;
			}

			if (_selectDungeonID == 0)
			{
				InstanceMsg.Instance.AddMsg("No Select", InstanceMsg.Position.Center, 1.0f);
				return;
			}

			if (_selectDungeonID == _dungeon._dungeonId)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53518), 
					InstanceMsg.Position.Center, 1.0f);
				return;
			}

			DesignDungeon beforeDesignDungeon = _dungeon.GetDesignDungeon();
			if (false == beforeDesignDungeon._canRemodelingDungeonIdList.Contains(_selectDungeonID))
			{
				InstanceMsg.Instance.AddMsg(53517, InstanceMsg.Position.Top, 1.0f);
				return;
			}

			var checkResult	= _checkConsumeScript.check();
			if (CheckConsume.eResult.result_Completed != checkResult)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 
					TableManager.String(53503), null);
				return;
			}

			// The request carries the inventory idx, the current type and the target type; the
			// button is attached to the request object.
			WWWChangeDungeon script = WebConnector.Instance.Add<WWWChangeDungeon>();
			script._inputParam._dungeonIdx = _dungeon._idx;
			script._inputParam._dungeonId = _dungeon._dungeonId;
			script._inputParam._changeDungeonId = _selectDungeonID;

			script._reqButton = btn;

			script.Req();
		}
		else if (btn.gameObject.name.Equals("Resource"))
		{
			ChangeProduction(PopupDungeonManage.Production.Resource);
		}
		else if (btn.gameObject.name.Equals("Relic"))
		{
			ChangeProduction(PopupDungeonManage.Production.Relic);
		}
		else if (btn.gameObject.name.Equals("Back"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("LevelUpInfo"))
		{
			var poupup	= PopupManager.Instance.Show<PopupBookDungeonLevelUp>(
				PopupManager.PopupType.BookDungeonLevelUp, Define.PopupAnimation.Open);
			poupup.InitPopup(_designDungeon._index);
		}
		else if (btn.gameObject.name.Equals("FindInfo"))
		{
			var worldList	= TableManager.Instance.GetExploreDungeonFromDungeonIdToWorldList(_designDungeon._index);
			if (null != worldList
				&& 0 < worldList.Count)
			{
				var poupup	= PopupManager.Instance.Show<PopupBookDungeonDrop>(
					PopupManager.PopupType.BookDungeonDrop, Define.PopupAnimation.Open);
				poupup.InitPopup(_designDungeon._index);
			}
		}
	}

	/// <summary>
	/// Works from _selectDungeonID rather than _designDungeon, and draws nothing when the table
	/// returns no design for it.
	/// </summary>
	private void ChangeProduction(PopupDungeonManage.Production production)
	{
		_curProduction = production;

		DesignDungeon designDungeon = TableManager.Instance.GetDungeon(_selectDungeonID);
		if (null == designDungeon)
		{
			return;
		}

		// Clear Prefab
		UnityEngine.Transform productionTransform = _selectForm.Find("ResourceInfo").Find("Production");
		// Clears the previous cards before the new ones are added to the slots.
		for (int i = 0; i < productionTransform.childCount; ++i)
		{
			Util.RemoveChild(productionTransform.GetChild(i), true);
		}

		int				currentValue = 0;
		int				maxValue = 0;
		UnityEngine.Transform slot = null;
		UIButton	button	= null;

		GameObject prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

		// Resource
		if (PopupDungeonManage.Production.Resource == _curProduction)
		{
			// The active tab gets the yellow sprite and the other tab gets the gray one.
			button = _selectForm.Find("ResourceInfo").Find("Resource").GetComponent<UIButton>();
			button.normalSprite = "smalltab-yellow";
			button = _selectForm.Find("ResourceInfo").Find("Relic").GetComponent<UIButton>();
			button.normalSprite = "smalltab-gray";

			DesignResourceType designResourceType =
				TableManager.Instance.GetResourceType(designDungeon._resourceType);

			currentValue = designDungeon._resource;

			DesignDungeonGrade designDungeonGrade = TableManager.Instance.GetDungeonGrade(designDungeon._dungeonGrade);
			// The highest reachable stat is base plus max extend times growth, for example 10 + 5
			// × 2 = 20. An entry whose stat is at most 20 shows its item, greyed when the stat is
			// above the base of 10; an entry above 20 shows an empty card.
			maxValue = designDungeon._resource + designDungeonGrade._maxExtend * designDungeon._growResource;

			for (int i = 0; i < designResourceType._resourceList.Count; ++i)
			{
				// Needs a child named Slot1, Slot2 and so on for each list entry.
				slot = productionTransform.Find("Slot" + (i + 1));

				GameObject obj = NGUITools.AddChild(slot.gameObject, prefabItemCard);
				ItemCard itemCard = obj.GetComponent<ItemCard>();

				Item item = new Item();
				item._designId = designResourceType._resourceList[i]._itemId;
				item._count = designResourceType._resourceList[i]._itemCount;
				item._isCondition = true;

				if (designResourceType._resourceList[i]._stat <= maxValue)
				{
					itemCard.setCard(item, BaseCard.CardType.Item_Reward, false, null);

					if (designResourceType._resourceList[i]._stat > currentValue)
						itemCard.setProhibition(true);
				}
				else
				{
					itemCard.setCard(null, BaseCard.CardType.Item_Reward);
				}
			}
		}
		// Relic
		else if (PopupDungeonManage.Production.Relic == _curProduction)
		{
			button = _selectForm.Find("ResourceInfo").Find("Resource").GetComponent<UIButton>();
			button.normalSprite = "smalltab-gray";
			button = _selectForm.Find("ResourceInfo").Find("Relic").GetComponent<UIButton>();
			button.normalSprite = "smalltab-yellow";

			DesignRelicType relicType = TableManager.Instance.GetRelicType(designDungeon._relicType);

			currentValue = designDungeon._relic;

			DesignDungeonGrade designDungeonGrade = TableManager.Instance.GetDungeonGrade(designDungeon._dungeonGrade);
			maxValue = designDungeon._relic + designDungeonGrade._maxExtend * designDungeon._growRelic;

			for (int i = 0; i < relicType._relicList.Count; ++i)
			{
				slot = productionTransform.Find("Slot" + (i + 1));

				GameObject obj = NGUITools.AddChild(slot.gameObject, prefabItemCard);
				ItemCard itemCard = obj.GetComponent<ItemCard>();

				Item item = new Item();
				item._designId = relicType._relicList[i]._itemId;
				item._count = relicType._relicList[i]._itemCount;
				item._isCondition = true;

				if (relicType._relicList[i]._stat <= maxValue)
				{
					itemCard.setCard(item, BaseCard.CardType.Item_Reward, false, null);

					if (relicType._relicList[i]._stat > currentValue)
						itemCard.setProhibition(true);
				}
				else
				{
					itemCard.setCard(null, BaseCard.CardType.Item_Reward);
				}
			}
		}
	}
}
