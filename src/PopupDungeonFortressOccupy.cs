/*
 * Shows a dungeon fortress's details in a popup and routes its buttons. InitPopup must run first:
 * it loads the world and dungeon design, fills the visitor, monster and buff sections, and builds
 * the Resource tab through ChangeProduction. ChangeProduction redraws the production slots
 * whenever the Resource or Relic tab is picked. Message dispatches each button by its GameObject
 * name, opening battle, book or destroy popups. Cancel goes through a confirmation box whose
 * callback, OnOccupyCancel, sends the cancel request with the stored world id and index.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDungeonFortressOccupy : PopupBase
{
	/// <summary>
	/// Tabs of the production panel; Size is never passed to ChangeProduction here and serves only
	/// as the starting value of _curProduction.
	/// </summary>
	public enum Production
	{
		Resource,
		Relic,

		Size,
	}
	/// <summary>
	/// Starts at Size so that the first ChangeProduction call, with Resource, never hits the
	/// same-tab early return and always builds the slots.
	/// </summary>
	private Production 			_curProduction = Production.Size;

	/// <summary>
	/// Null when the inventory has no world under _worldId; Occupy, Cancel and Destroy return early
	/// in that case.
	/// </summary>
	private World				_world;
	/// <summary>
	/// Key for the inventory lookup, the battle popup, the cancel request and the ads lookup in
	/// OnOccupyCancel.
	/// </summary>
	private int					_worldId;
	/// <summary>
	/// Design row for the dungeon, loaded in InitPopup; every later button handler and
	/// ChangeProduction read it.
	/// </summary>
	private DesignDungeon		_designDungeon;

	/// <summary>
	/// Parent of the tab buttons and production slots, found in InitPopup before the first
	/// ChangeProduction call, which depends on it.
	/// </summary>
	private Transform			_itemInfo;

	private ItemCardDropToolTip		_itemDropToolTip;
	private	SkillCardToolTip		_skillToolTip;

	/// <summary>
	/// Each entry of the design's adventurer list maps an adventurer id to a count, and each
	/// becomes one visitor cell.
	/// </summary>
	public void InitPopup(int worldId, int dungeonID)
	{		
		_worldId = worldId;
		_world = Global.Instance.GetInventory().GetWorld(_worldId);
		if(_world == null)
		{
		}
		_designDungeon = TableManager.Instance.GetDungeon(dungeonID);
		DesignDungeonGrade curGrade = _designDungeon.GetDesignDungeonGrade ();
		UISprite sprite = null;
		UILabel label = null;
		sprite = base.transform.Find ("DungeonIcon").GetComponent<UISprite> ();
		_designDungeon.SetDungeonIcon (sprite, null);
		_designDungeon.AddFallenEvent (sprite.gameObject);
		label = base.transform.Find ("Name").GetComponent<UILabel> ();
		label.text = TableManager.String (_designDungeon._name);
		label = base.transform.Find ("Grade").GetComponent<UILabel> ();
		label.text = TableManager.String (curGrade._name);
		sprite = base.transform.Find ("Attribute").Find ("Icon").GetComponent<UISprite> ();
		sprite.spriteName =_designDungeon.GetAttributeSpriteName();
		UIGrid grid = base.transform.Find ("VisitorInfo").Find ("Grid").GetComponent<UIGrid> ();
		// Clears old cells so that reopening the popup does not stack visitors from an earlier
		// call.
		Util.RemoveChild (grid.transform, true);
		GameObject parent_obj = ResManager.GetObject ("Prefab/Object/", "Prefab_FacilitySpecialVisitor");
		DesignAdventurer info_adventurer = null;
		GameObject added_obj = null;
		UISpriteAnimation sprite_ani = null;
		foreach (var i in _designDungeon._adventurerList) {
			info_adventurer = TableManager.Instance.GetAdventurer (i.Key);
			added_obj = NGUITools.AddChild (grid.gameObject, parent_obj);
			// The cell is named after the adventurer id, which tells cells apart in the grid.
			added_obj.name = i.Key.ToString ();
			//Count
			label = added_obj.transform.Find ("Count").Find ("Label").GetComponent<UILabel> ();
			label.text = string.Format ("{0}", i.Value);
			//Name
			label = added_obj.transform.Find ("Name").Find ("Label").GetComponent<UILabel> ();
			label.text = TableManager.String (info_adventurer._name);
			//Icon
			sprite = added_obj.transform.Find ("Icon").GetComponent<UISprite> ();
			sprite.atlas = ResManager.GetAtlas (info_adventurer._folder, info_adventurer._atlas);
			sprite_ani = sprite.gameObject.GetComponent<UISpriteAnimation> ();
			// The animation frames are picked by name prefix, so setting the prefix and restarting
			// plays this adventurer's frames from the first one.
			sprite_ani.namePrefix = info_adventurer._image;
			sprite_ani.ResetToBeginning ();
		}
		grid.Reposition ();

		_itemDropToolTip = gameObject.AddComponent<ItemCardDropToolTip>();
		// Raises the tooltip's depth by the popup panel's depth plus 5 so it draws above this
		// popup.
		_itemDropToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;
		_itemInfo = base.transform.Find ("ItemInfo");
		// Must come after _itemInfo is set; the Resource tab is drawn as the default view.
		ChangeProduction (Production.Resource);

		//Monster
		//----
		Transform monsterInfo = base.transform.Find ("MonsterInfo");
		//----
		GameObject refObj = ResManager.GetObject ("Prefab/Object/", "Prefab_MonsterCard");
		grid = monsterInfo.transform.Find ("Monster").GetComponent<UIGrid> ();
		Util.RemoveChild (grid.transform, true);
		MonsterCard monster_card = null;
		DesignMonster refDm = null;
		GameObject addedCell = null;
		
		int idx = 1;
		
		// Each default monster design id becomes an unowned Monster built only for display on a
		// card.
		foreach (var i in _designDungeon._defaultMonsterList) {
			Monster m = new Monster ();
			m._designId = i;
			m._isCondition = true;
			
			refDm = m.getDesignData ();
			// Enchant and skill levels from the design are copied only when positive; a skill
			// level applies to all five skill slots alike.
			if (refDm != null) {
				if (refDm._enchantLevel > 0)
					m._enchantLevel = refDm._enchantLevel;
			}
			if (refDm != null) {
				if (refDm._skillLevel > 0) {
					m._skill1EnchantLevel = refDm._skillLevel;
					m._skill2EnchantLevel = refDm._skillLevel;
					m._skill3EnchantLevel = refDm._skillLevel;
					m._skill4EnchantLevel = refDm._skillLevel;
					m._skill5EnchantLevel = refDm._skillLevel;
				}
			}
			
			addedCell = NGUITools.AddChild (grid.gameObject, refObj);
			monster_card = addedCell.GetComponent<MonsterCard> ();
			monster_card.setCard (m, BaseCard.CardType.Monster_DugeonOccupy, false);
			idx++;
		}
		grid.Reposition ();

		// Added only once per GameObject, so calling InitPopup again reuses the same tooltip.
		if (null == _skillToolTip) {
			_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
			UIPanel d_panel = gameObject.GetComponent<UIPanel>();
			_skillToolTip._panelDepth += d_panel.depth;
		}

		//DungeonBuff
		Transform dungeonBuff = monsterInfo.Find ("DungeonBuff");
		UIGrid skillCardGrid = dungeonBuff.Find ("SkillCardPosition").Find ("Grid").GetComponent<UIGrid> ();
		Util.RemoveChild (skillCardGrid.transform, true);
		if (skillCardGrid.transform.childCount < 1) {
			dungeonBuff.gameObject.SetActive(false);		
		} else {
			skillCardGrid.Reposition ();		
		}
		
		//----
		bool activateTutorial = false;
		// Normal and Special dungeons check the FindDungeon tutorial group; every other type
		// checks FindDungeonFortress.
		if(_designDungeon._type == DesignDungeon.Type.Normal || _designDungeon._type == DesignDungeon.Type.Special){
			activateTutorial = Tutorial.CheckTutorial(DesignTutorial.Group.FindDungeon);
		}else{
			activateTutorial = Tutorial.CheckTutorial(DesignTutorial.Group.FindDungeonFortress);			
		}
		
		// Only with no tutorial running: scenarios linked to this dungeon whose last step is
		// DungeonFind are checked in order, stopping at the first CheckScenario that returns true.
		if(!activateTutorial){
			List<int> scenarioList = TableManager.Instance.getScenarioListFromDungeonID( _designDungeon._index );
			if(scenarioList != null)
			{
				DesignScenario refScen = null;
				
				foreach(int i in scenarioList)
				{
					refScen = TableManager.Instance.getScenarioLastStep(i);
					if(refScen == null)
						continue;
					
					if(refScen._type != DesignScenario.Type.DungeonFind)
						continue;
					
					if(Scenario.CheckScenario(i, _designDungeon._index)){
						break;
					}
				}//for
			}//if
		}
	}
	
	/// <summary>
	/// Rebuilds the production slots for one tab. A slot is filled only if the entry's stat is at
	/// most the dungeon's full-growth value. It is greyed out and marked level-up if the stat is
	/// above the base value. Example: base resource 10, max extend 5 and growth 2 give 10 + 5 × 2 =
	/// 20. A stat of 8 shows plainly, a stat of 15 shows prohibited with the level-up mark, and a
	/// stat of 25 leaves an empty card.
	/// </summary>
	void ChangeProduction(Production production)
	{
		// Picking the tab already shown does nothing, so slot cards are not rebuilt twice.
		if(_curProduction == production)
			return;
		_curProduction = production;
		
		Transform t = _itemInfo.Find("Production");
		// Clears each slot's children before new cards are added to them.
		for(int i = 0; i < t.childCount; i++)
		{
			Util.RemoveChild (t.GetChild(i), true);
		}
		
		int refCount = 0, productionCount = 0;
		Transform slotTransform = null;
		GameObject refObj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		UIButton button = null;
		UILabel label = null;
		
		// The chosen tab gets the "tab-on" sprite and a white label; the other gets "tab-off" and
		// a grey label.
		if(_curProduction == Production.Resource)
		{
			button = _itemInfo.Find ("Resource").GetComponent<UIButton> ();
			button.normalSprite = "tab-on";
			//Label
			label = button.transform.Find ("Label").GetComponent<UILabel> ();
			label.color = new Color (1.0f, 1.0f, 1.0f);
			//------
			button = _itemInfo.Find ("Relic").GetComponent<UIButton> ();
			button.normalSprite = "tab-off";
			//Label
			label = button.transform.Find ("Label").GetComponent<UILabel> ();
			label.color = new Color (0.5019608f, 0.5019608f, 0.5019608f);
			//-----
			DesignResourceType refResourceType = TableManager.Instance.GetResourceType(_designDungeon._resourceType);
			// refCount is the dungeon design's base value, not a per-level value, so it is the
			// threshold above which entries need growth.
			refCount = _designDungeon._resource;
			DesignDungeonGrade dungeonGrade = TableManager.Instance.GetDungeonGrade(_designDungeon._dungeonGrade);
			productionCount = _designDungeon._resource + dungeonGrade._maxExtend * _designDungeon._growResource;
			ItemCard card = null;
			Item item = null;
			
			for(int i = 0; i < refResourceType._resourceList.Count; i++)
			{
				// List entries map to one-based slot names: entry 0 goes into Slot1.
				slotTransform = t.Find ("Slot" + (i +1));
				GameObject cardObj = NGUITools.AddChild(slotTransform.gameObject, refObj);
				card = cardObj.GetComponent<ItemCard>();
				
				item = new Item();
				item._designId = refResourceType._resourceList[i]._itemId;
				item._count = refResourceType._resourceList[i]._itemCount;
				item._isCondition = true;
				
				if(refResourceType._resourceList[i]._stat <= productionCount)
				{
					card.setCard(item, BaseCard.CardType.Item_DungeonOccupy, false, _itemDropToolTip);
					if(refResourceType._resourceList[i]._stat > refCount)
						card.setProhibition(true);
					
					if(refResourceType._resourceList[i]._stat > refCount)
						card.setDungeonLevelUp(true);
					else
						card.setDungeonLevelUp(false);
				}
				else{
					// Entries beyond full growth still get a card, set with no item, so the slot
					// stays filled.
					card.setCard(null, BaseCard.CardType.Item_DungeonOccupy, false, null);
				}
			}
		}
		else if(_curProduction == Production.Relic)
		{
			button = _itemInfo.Find ("Resource").GetComponent<UIButton> ();
			button.normalSprite = "tab-off";
			//Label
			label = button.transform.Find ("Label").GetComponent<UILabel> ();
			label.color = new Color (0.5019608f, 0.5019608f, 0.5019608f);
			//-----
			button = _itemInfo.Find ("Relic").GetComponent<UIButton> ();
			button.normalSprite = "tab-on";
			//Label
			label = button.transform.Find ("Label").GetComponent<UILabel> ();
			label.color = new Color (1.0f, 1.0f, 1.0f);
			//-----
			DesignRelicType relicType = TableManager.Instance.GetRelicType(_designDungeon._relicType);
			// Same rule as the Resource tab, using the relic base, relic growth and relic list.
			refCount = _designDungeon._relic;
			DesignDungeonGrade dungeonGrade = TableManager.Instance.GetDungeonGrade(_designDungeon._dungeonGrade);
			productionCount = _designDungeon._relic + dungeonGrade._maxExtend * _designDungeon._growRelic;
			ItemCard card = null;
			Item item = null;
			for(int i = 0; i < relicType._relicList.Count; i++)
			{
				slotTransform = t.Find ("Slot" + (i +1));
				GameObject cardObj = NGUITools.AddChild(slotTransform.gameObject, refObj);
				card = cardObj.GetComponent<ItemCard>();
				
				item = new Item();
				item._designId = relicType._relicList[i]._itemId;
				item._count = relicType._relicList[i]._itemCount;
				item._isCondition = true;
				if(relicType._relicList[i]._stat <= productionCount)
				{
					card.setCard(item, BaseCard.CardType.Item_DungeonOccupy, false, _itemDropToolTip);
					if(relicType._relicList[i]._stat > refCount)
						card.setProhibition(true);
					if(relicType._relicList[i]._stat > refCount)
						card.setDungeonLevelUp(true);
					else
						card.setDungeonLevelUp(false);
				}else{
					card.setCard(null, BaseCard.CardType.Item_DungeonOccupy, false, null);
				}
			}
		}
	}
	//-------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------
	//-- Message
	//-------------------------------------------------------------------------------
	public override void Message(UIButton btn)
	{
		// Before closing, the world manager's OpenEffect method is scheduled through Unity's
		// Invoke to run 0.4 seconds later.
		if(btn.gameObject.name.Equals("Close"))
		{
			WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
			worldScene.GetWorldManager().Invoke("OpenEffect", 0.4f);
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);		
		}
		else if(btn.gameObject.name.Equals("Occupy"))
		{
			if(_world == null)
				return;
			int dungeonCount = Global.Instance.GetInventory().GetDungeonCount();
			int maxCount = Global.Instance.GetInventory().GetMaxDungeonCount();
			// Occupying is refused once the inventory holds as many dungeons as its maximum,
			// showing a top message instead.
			if(dungeonCount >= maxCount){
				InstanceMsg.Instance.AddMsg(TableManager.String(53543), InstanceMsg.Position.Top);
				return;
			}
			
			PopupBattle popupBattle = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle, Define.PopupAnimation.Open);
			// The occupy battle is fought against the dungeon's default monster list, tagged with
			// the dungeon's design index.
			popupBattle.InitPopup(_worldId, _designDungeon._defaultMonsterList
				, Battle.BattleType.Battle_Occupy_Dungeon, _designDungeon._index, 0, null, null);
		}
		else if(btn.gameObject.name.Equals("Cancel"))
		{
			if (_world == null)
				return;
			// The cancel happens only through the confirmation callback OnOccupyCancel.
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53530, OnOccupyCancel);
		}	
		else if(btn.gameObject.name.Equals("Resource"))
		{
			ChangeProduction(Production.Resource);			
		}
		else if(btn.gameObject.name.Equals("Relic"))
		{
			ChangeProduction(Production.Relic);
		}
		else if(btn.gameObject.name.Equals("DungeonBook"))
		{			
			PopupBookFortress popup_book = PopupManager.Instance.Show<PopupBookFortress>(PopupManager.PopupType.BookFortress, Define.PopupAnimation.Open);
			popup_book.InitPopup(_designDungeon._index, false);
		}
		else if(btn.gameObject.name.Equals("Destroy"))
		{
			if(_world == null)
				return;
			PopupDungeonDestroy popupDungeonDestroy = PopupManager.Instance.Show<PopupDungeonDestroy>(PopupManager.PopupType.DungeonDestroy, Define.PopupAnimation.Open);
			// The destroy popup gets the world's index, the world id and the dungeon's design
			// index.
			popupDungeonDestroy.InitPopup(_world._idx, _worldId, _designDungeon._index);
		}
	}
	
	public void OnOccupyCancel(GameObject obj, UIButton btn)
	{
		// The request is sent only on Yes; the message box is closed whatever button was pressed.
		if(btn.gameObject.name.Equals("Yes"))
		{
			WWWCancelOccupyDungeon wwwCancelOccupyDungeon = WebConnector.Instance.Add<WWWCancelOccupyDungeon>();
			wwwCancelOccupyDungeon._inputParam._worldIdx = _world._idx;
			wwwCancelOccupyDungeon._inputParam._worldId = _worldId;
			// If no ads entry exists for this world id, TryGetValue leaves _closeAds at its type's
			// default value.
			Global.Instance._GameData._dungeonAdsList.TryGetValue(_worldId, out wwwCancelOccupyDungeon._inputParam._closeAds);
			wwwCancelOccupyDungeon.Req();
		}
		MsgBox.Instance.Close(obj);
	}
}
