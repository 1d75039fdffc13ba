/*
 * Drives a town deployment popup in which the player picks which characters to station in the
 * current town. InitPopup (and later UpdateDeploy) builds or re-initialises a bottom character
 * list, loads the saved slot ids into _selectList and trims it to the town's capacity. The list
 * calls SelectCard back on each pick, and UnSelectCard handles taps on placed cards; both paths
 * change _selectList and rebuild the view through UpdateCharacterList. UpdateCharacterList redraws
 * the slot cards and the effect text that GetDeployEffect sums from the selected characters'
 * skills. Closing the popup sends the selection to the server only if it differs from the saved
 * town slots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupTownCharacter : PopupBase
{
	/// <summary>
	/// Added as a component in InitPopup; its _panelDepth is set ten above the list or effect
	/// panel, so the tooltip draws over both.
	/// </summary>
	private CharacterCardToolTip _characterToolTip;
	/// <summary>
	/// Assigned on every UpdateCharacterList call and read when picking the tooltip depth; it stays
	/// null until the first rebuild.
	/// </summary>
	private UIScrollView _effectScrollView;
	private Transform _formDeployTab;
	/// <summary>
	/// Created once on the first InitPopup/UpdateDeploy outside an expedition; a null value is what
	/// marks that first run, and later calls only re-init it.
	/// </summary>
	private ObjectListBottom _characterList;
	/// <summary>
	/// Order matters: position i is the slot index, the name given to the i-th placed card, and the
	/// entry written into slot i+1 when the popup closes.
	/// </summary>
	public List<BaseObject> _selectList = new List<BaseObject>();
	
	public PopupTownCharacter()
	{
	}
	
	/// <summary>
	/// Must run before UpdateDeploy, since only this method adds the tooltip component and finds
	/// the root transform both methods use. During an expedition it skips list setup and only
	/// rebuilds the view.
	/// </summary>
	public void InitPopup() {
		_characterToolTip = base.gameObject.AddComponent<CharacterCardToolTip>();
		_formDeployTab = transform.Find("CharaterRoot");
		
		if(!Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			DesignTown t = TableManager.Instance.GetTown(Global.Instance._GameData._inventory.GetTownState(true)._townId);
			
			if(null == _characterList) {
				// The list prefab is parented under the placeholder node, and its scroll panel is
				// placed one depth above this popup's panel so it renders on top.
				GameObject ListObj = NGUITools.AddChild(_formDeployTab.Find("Prefab_CharacterListBot").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
				UIPanel _panel = ListObj.transform.Find("ScrollView").GetComponent<UIPanel>();
				_panel.depth = GetComponent<UIPanel>().depth + 1;
				_characterList = ListObj.GetComponent<ObjectListBottom>();
				_characterList._toolTipScript = _characterToolTip;
				_characterList.init(BaseCard.CardType.Character_Town_SelectItem, t._characterEquipment, SelectCard, Inventory.CharacterListSort.Deploy, true);
				
				// The second check overrides the first, so the effect view's depth wins once
				// UpdateCharacterList has cached it; on a first call it is still null and the
				// list's depth is used.
				int depth = 0;
				if(null != _characterList)
					depth = _characterList.getScrollView().panel.depth;
				if(null != _effectScrollView)
					depth = _effectScrollView.panel.depth;
				_characterToolTip._panelDepth = depth + 10;
				_characterList.ChangeDepth(depth);
				
				// Clearing first means the saved slots fully replace any earlier in-memory
				// selection.
				_selectList.Clear();
				
				// Only positive slot ids are gathered, in slot order 1 to 10, so empty slots
				// collapse: slots 1=7, 2=0, 3=9 give the list [7, 9].
				List<long> charSlot = new List<long>();
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot1)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot1);
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot2)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot2);
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot3)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot3);
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot4)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot4);
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot5)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot5);
				
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot6)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot6);
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot7)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot7);
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot8)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot8);
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot9)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot9);
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot10)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot10);
				foreach(long idx in charSlot)
				{
					if(idx == 0)
						continue;
					// Each saved id is turned into its inventory object and also marked as
					// selected in the bottom list, keeping both views in step.
					_selectList.Add(Global.Instance.GetInventory().GetCharacterData(idx));
					_characterList.Select(idx);
				}
			}
			else
			{
				// Re-init with the current capacity, then drop selections past it from the end.
				// With capacity 3 and 5 selected, i runs 4 then 3, unselecting each in the list
				// before removing it, leaving indices 0 to 2.
				_characterList.init(BaseCard.CardType.Character_Town_SelectItem, t._characterEquipment, SelectCard, Inventory.CharacterListSort.Deploy, true);
				if(t._characterEquipment < _selectList.Count) {
					for(int i=_selectList.Count-1; i>=t._characterEquipment; --i) {
						_characterList.UnSelect(_selectList[i]._idx);
						_selectList.Remove(_selectList[i]);
					}
				}
			}
		}
		
		// Runs on every path, including expeditions, so the slot cards and effect text always
		// reflect _selectList.
		UpdateCharacterList();
	}
	
	/// <summary>
	/// Builds a two-level map of summed deploy effects for all selected characters. The outer key
	/// is a facility id, with 0 for effects that need no facility; the inner key is the skill
	/// function type. Entries with the same type add into one value, so two characters giving +200
	/// and +50 of one type yield 250.
	/// </summary>
	private Dictionary<int, Dictionary<int, DesignSkillFunction>> GetDeployEffect()
	{
		// Distinct facility ids present in the town; duplicates from several buildings of one
		// facility are kept once.
		List<int> facilityIndex = new List<int>();
		List<Town> facilityList = Global.Instance.GetInventory().GetTownFacilityList();
		foreach(Town item in facilityList)
		{
			if(facilityIndex.Contains(item._facilityId) == true)
				continue;
			facilityIndex.Add(item._facilityId);
		}
		
		Dictionary<int, Dictionary<int, DesignSkillFunction>> characterSkillSet = new Dictionary<int, Dictionary<int, DesignSkillFunction>>();
		List<DesignSkillFunction> skillFunctionList = null;
		DesignSkillFunction tempFunction = null;
		Dictionary<int, DesignSkillFunction> skillSet = new Dictionary<int, DesignSkillFunction>();
		Character character = null;
		foreach(BaseObject data in _selectList)
		{
			character = data as Character;
			
			// Skills not coming from items are scaled by the character's produce stat: _value
			// 10500 and produce 40 give (500*40)/100.0 = 200; truncation goes toward zero, so -500
			// with produce 3 gives -15, not -16.
			skillFunctionList = Character.GetSkillExceptItem(character, DesignSkill.eSkill.deploy_facility, 0);
			foreach(DesignSkillFunction item in skillFunctionList)
			{		
				// Unconditional effects all share bucket 0, created on first use.
				if(characterSkillSet.ContainsKey( 0 ))
				{
					characterSkillSet.TryGetValue( 0, out skillSet );
				}
				else
				{
					skillSet = new Dictionary<int, DesignSkillFunction>();
					characterSkillSet.Add( 0, skillSet );
				}
				
				// An existing entry is taken out and re-added under the same key after its value
				// grows; a new entry starts at 0. Entries are fresh objects made here, so the
				// skill data returned by Character is not modified.
				if( skillSet.ContainsKey( item._type ))
				{
					skillSet.TryGetValue( item._type, out tempFunction );
					skillSet.Remove( item._type );
				}
				else
				{
					tempFunction = new DesignSkillFunction();
					tempFunction._value = 0;
				}
				
				tempFunction._type = item._type;
				tempFunction._condition = item._condition;
				tempFunction._value += (int)Math.Truncate(((item._value-10000)*character.getProduce())/100.0);
				skillSet.Add(tempFunction._type, tempFunction);
			}	
			
			// Item-sourced skills add their offset value without any stat scaling: _value 10300
			// adds 300.
			skillFunctionList = Character.GetSkillByItem(character, DesignSkill.eSkill.deploy_facility, 0);
			foreach(DesignSkillFunction item in skillFunctionList)
			{		
				if(characterSkillSet.ContainsKey( 0 ))
				{
					characterSkillSet.TryGetValue( 0, out skillSet );
				}
				else
				{
					skillSet = new Dictionary<int, DesignSkillFunction>();
					characterSkillSet.Add( 0, skillSet );
				}
				
				if( skillSet.ContainsKey( item._type ))
				{
					skillSet.TryGetValue( item._type, out tempFunction );
					skillSet.Remove( item._type );
				}
				else
				{
					tempFunction = new DesignSkillFunction();
					tempFunction._value = 0;
				}
				
				tempFunction._type = item._type;
				tempFunction._condition = item._condition;
				tempFunction._value += item._value-10000;
				skillSet.Add(tempFunction._type, tempFunction);
			}	

			// Same accumulation into bucket 0, but scaled by the transport stat instead of
			// produce.
			skillFunctionList = Character.GetSkillExceptItem(character, DesignSkill.eSkill.deploy_facility_profit, 0);
			foreach(DesignSkillFunction item in skillFunctionList)
			{		
				if(characterSkillSet.ContainsKey( 0 ))
				{
					characterSkillSet.TryGetValue( 0, out skillSet );
				}
				else
				{
					skillSet = new Dictionary<int, DesignSkillFunction>();
					characterSkillSet.Add( 0, skillSet );
				}
				
				if( skillSet.ContainsKey( item._type ))
				{
					skillSet.TryGetValue( item._type, out tempFunction );
					skillSet.Remove( item._type );
				}
				else
				{
					tempFunction = new DesignSkillFunction();
					tempFunction._value = 0;
				}
				
				tempFunction._type = item._type;
				tempFunction._condition = item._condition;
				tempFunction._value += (int)Math.Truncate(((item._value-10000)*character.getTransport())/100.0);
				skillSet.Add(tempFunction._type, tempFunction);
			}
			
			skillFunctionList = Character.GetSkillByItem(character, DesignSkill.eSkill.deploy_facility_profit, 0);
			foreach(DesignSkillFunction item in skillFunctionList)
			{		
				if(characterSkillSet.ContainsKey( 0 ))
				{
					characterSkillSet.TryGetValue( 0, out skillSet );
				}
				else
				{
					skillSet = new Dictionary<int, DesignSkillFunction>();
					characterSkillSet.Add( 0, skillSet );
				}
				
				if( skillSet.ContainsKey( item._type ))
				{
					skillSet.TryGetValue( item._type, out tempFunction );
					skillSet.Remove( item._type );
				}
				else
				{
					tempFunction = new DesignSkillFunction();
					tempFunction._value = 0;
				}
				
				tempFunction._type = item._type;
				tempFunction._condition = item._condition;
				tempFunction._value += item._value-10000;
				skillSet.Add(tempFunction._type, tempFunction);
			}
			
			// Facility-conditional effects go into a bucket keyed by each built facility's id,
			// using divisor 20 instead of 100.
			foreach(int deployIndex in facilityIndex)
			{
				skillFunctionList = Character.GetSkillExceptItem(character, DesignSkill.eSkill.deploy_facility_condition, deployIndex);
				foreach(DesignSkillFunction item in skillFunctionList)
				{		
					if(characterSkillSet.ContainsKey( deployIndex ))
					{
						characterSkillSet.TryGetValue( deployIndex, out skillSet );
					}
					else
					{
						skillSet = new Dictionary<int, DesignSkillFunction>();
						characterSkillSet.Add( deployIndex, skillSet );
					}
					
					if( skillSet.ContainsKey( item._type ))
					{
						skillSet.TryGetValue( item._type, out tempFunction );
						skillSet.Remove( item._type );
					}
					else
					{
						tempFunction = new DesignSkillFunction();
						tempFunction._value = 0;
					}
					
					tempFunction._type = item._type;
					tempFunction._condition = item._condition;
					// Example: _value 10500 and produce 40 give (500*40)/20.0 = 1000, five times
					// the unconditional scale.
					tempFunction._value += (int)Math.Truncate(((item._value-10000)*character.getProduce())/20.0);
					skillSet.Add(tempFunction._type, tempFunction);
				}	
				
				skillFunctionList = Character.GetSkillByItem(character, DesignSkill.eSkill.deploy_facility_condition, deployIndex);
				foreach(DesignSkillFunction item in skillFunctionList)
				{		
					if(characterSkillSet.ContainsKey( deployIndex ))
					{
						characterSkillSet.TryGetValue( deployIndex, out skillSet );
					}
					else
					{
						skillSet = new Dictionary<int, DesignSkillFunction>();
						characterSkillSet.Add( deployIndex, skillSet );
					}
					
					if( skillSet.ContainsKey( item._type ))
					{
						skillSet.TryGetValue( item._type, out tempFunction );
						skillSet.Remove( item._type );
					}
					else
					{
						tempFunction = new DesignSkillFunction();
						tempFunction._value = 0;
					}
					
					tempFunction._type = item._type;
					tempFunction._condition = item._condition;
					tempFunction._value += item._value-10000;
					skillSet.Add(tempFunction._type, tempFunction);
				}	
				
				skillFunctionList = Character.GetSkillExceptItem(character, DesignSkill.eSkill.deploy_facility_profit_condition, deployIndex);
				foreach(DesignSkillFunction item in skillFunctionList)
				{		
					if(characterSkillSet.ContainsKey( deployIndex ))
					{
						characterSkillSet.TryGetValue( deployIndex, out skillSet );
					}
					else
					{
						skillSet = new Dictionary<int, DesignSkillFunction>();
						characterSkillSet.Add( deployIndex, skillSet );
					}
					
					if( skillSet.ContainsKey( item._type ))
					{
						skillSet.TryGetValue( item._type, out tempFunction );
						skillSet.Remove( item._type );
					}
					else
					{
						tempFunction = new DesignSkillFunction();
						tempFunction._value = 0;
					}
					
					tempFunction._type = item._type;
					tempFunction._condition = item._condition;
					tempFunction._value += (int)Math.Truncate(((item._value-10000)*character.getTransport())/20.0);
					skillSet.Add(tempFunction._type, tempFunction);
				}
				
				skillFunctionList = Character.GetSkillByItem(character, DesignSkill.eSkill.deploy_facility_profit_condition, deployIndex);
				foreach(DesignSkillFunction item in skillFunctionList)
				{		
					if(characterSkillSet.ContainsKey( deployIndex ))
					{
						characterSkillSet.TryGetValue( deployIndex, out skillSet );
					}
					else
					{
						skillSet = new Dictionary<int, DesignSkillFunction>();
						characterSkillSet.Add( deployIndex, skillSet );
					}
					
					if( skillSet.ContainsKey( item._type ))
					{
						skillSet.TryGetValue( item._type, out tempFunction );
						skillSet.Remove( item._type );
					}
					else
					{
						tempFunction = new DesignSkillFunction();
						tempFunction._value = 0;
					}
					
					tempFunction._type = item._type;
					tempFunction._condition = item._condition;
					tempFunction._value += item._value-10000;
					skillSet.Add(tempFunction._type, tempFunction);
				}
			}
		}
		
		// Second pass does the same four sums for facilities in the design table that are not
		// built in this town, so their effects are still listed (shown greyed by
		// UpdateCharacterList).
		foreach(BaseObject data in _selectList)
		{
			character = data as Character;
			
			foreach(KeyValuePair<int,DesignFacility> pair in TableManager.Instance.GetFacilityList())
			{
				if(facilityIndex.Contains(pair.Value._index) == true)
					continue;
	
				skillFunctionList = Character.GetSkillExceptItem(character, DesignSkill.eSkill.deploy_facility_condition, pair.Value._index);
				foreach(DesignSkillFunction item in skillFunctionList)
				{		
					if(characterSkillSet.ContainsKey( pair.Value._index ))
					{
						characterSkillSet.TryGetValue( pair.Value._index, out skillSet );
					}
					else
					{
						skillSet = new Dictionary<int, DesignSkillFunction>();
						characterSkillSet.Add( pair.Value._index, skillSet );
					}
					
					if( skillSet.ContainsKey( item._type ))
					{
						skillSet.TryGetValue( item._type, out tempFunction );
						skillSet.Remove( item._type );
					}
					else
					{
						tempFunction = new DesignSkillFunction();
						tempFunction._value = 0;
					}
					
					tempFunction._type = item._type;
					tempFunction._condition = item._condition;
					tempFunction._value += (int)Math.Truncate(((item._value-10000)*character.getProduce())/20.0);
					skillSet.Add(tempFunction._type, tempFunction);
				}
				
				skillFunctionList = Character.GetSkillByItem(character, DesignSkill.eSkill.deploy_facility_condition, pair.Value._index);
				foreach(DesignSkillFunction item in skillFunctionList)
				{		
					if(characterSkillSet.ContainsKey( pair.Value._index ))
					{
						characterSkillSet.TryGetValue( pair.Value._index, out skillSet );
					}
					else
					{
						skillSet = new Dictionary<int, DesignSkillFunction>();
						characterSkillSet.Add( pair.Value._index, skillSet );
					}
					
					if( skillSet.ContainsKey( item._type ))
					{
						skillSet.TryGetValue( item._type, out tempFunction );
						skillSet.Remove( item._type );
					}
					else
					{
						tempFunction = new DesignSkillFunction();
						tempFunction._value = 0;
					}
					
					tempFunction._type = item._type;
					tempFunction._condition = item._condition;
					tempFunction._value += item._value-10000;
					skillSet.Add(tempFunction._type, tempFunction);
				}				
				
				skillFunctionList = Character.GetSkillExceptItem(character, DesignSkill.eSkill.deploy_facility_profit_condition, pair.Value._index);
				foreach(DesignSkillFunction item in skillFunctionList)
				{		
					if(characterSkillSet.ContainsKey( pair.Value._index ))
					{
						characterSkillSet.TryGetValue( pair.Value._index, out skillSet );
					}
					else
					{
						skillSet = new Dictionary<int, DesignSkillFunction>();
						characterSkillSet.Add( pair.Value._index, skillSet );
					}
					
					if( skillSet.ContainsKey( item._type ))
					{
						skillSet.TryGetValue( item._type, out tempFunction );
						skillSet.Remove( item._type );
					}
					else
					{
						tempFunction = new DesignSkillFunction();
						tempFunction._value = 0;
					}
					
					tempFunction._type = item._type;
					tempFunction._condition = item._condition;
					tempFunction._value += (int)Math.Truncate(((item._value-10000)*character.getTransport())/20.0);
					skillSet.Add(tempFunction._type, tempFunction);
				}
				
				skillFunctionList = Character.GetSkillByItem(character, DesignSkill.eSkill.deploy_facility_profit_condition, pair.Value._index);
				foreach(DesignSkillFunction item in skillFunctionList)
				{		
					if(characterSkillSet.ContainsKey( pair.Value._index ))
					{
						characterSkillSet.TryGetValue( pair.Value._index, out skillSet );
					}
					else
					{
						skillSet = new Dictionary<int, DesignSkillFunction>();
						characterSkillSet.Add( pair.Value._index, skillSet );
					}
					
					if( skillSet.ContainsKey( item._type ))
					{
						skillSet.TryGetValue( item._type, out tempFunction );
						skillSet.Remove( item._type );
					}
					else
					{
						tempFunction = new DesignSkillFunction();
						tempFunction._value = 0;
					}
					
					tempFunction._type = item._type;
					tempFunction._condition = item._condition;
					tempFunction._value += item._value-10000;
					skillSet.Add(tempFunction._type, tempFunction);
				}
			}
		}
		
		return characterSkillSet;
	}
	
	/// <summary>
	/// Rebuilds the visible slot cards, the selected/capacity counter and the effect text from
	/// _selectList, and refreshes the tooltip depth. Every selection change ends here.
	/// </summary>
	private void UpdateCharacterList() 
	{
		DesignTown t = TableManager.Instance.GetTown(Global.Instance._GameData._inventory.GetTownState(true)._townId);
		
		List<int> facilityIndex = new List<int>();
		List<Town> facilityList = Global.Instance.GetInventory().GetTownFacilityList();
		foreach(Town item in facilityList)
		{
			if(facilityIndex.Contains(item._facilityId) == true)
				continue;
			facilityIndex.Add(item._facilityId);
		}
		
		UIGrid cardPos = _formDeployTab.Find("CharacterSet").GetComponent<UIGrid>();
		//모든 카드를 찾아서;
		Util.RemoveChild(cardPos.transform, true);
		
		GameObject cardObject = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
			
		GameObject tempObj = null;		
		Character elem = null;
		CharacterCard card = null;
		
		int emptySlot = 0;
		foreach(BaseObject data in _selectList)
		{
			elem = data as Character;
			
			tempObj = NGUITools.AddChild(cardPos.gameObject, cardObject);
			// The card's name is its index in _selectList; UnSelectCard parses this name back to
			// find which entry to remove.
			tempObj.name = emptySlot.ToString();
			card = tempObj.GetComponent<CharacterCard>();
			card.setCard(elem, BaseCard.CardType.Character_Town_Selected);
			
			// Only filled cards get the click message; empty placeholders below cannot trigger
			// UnSelectCard.
			SceneDirector.BuildButtonMessage(tempObj, this, "UnSelectCard");
			
			emptySlot++;
		}
		
		// Pads up to the town's capacity with empty cards: capacity 5 with 2 selected adds 3
		// blanks; if the selection already meets or exceeds capacity, none are added.
		for(int i=emptySlot; i<t._characterEquipment; ++i)
		{
			tempObj = NGUITools.AddChild(cardPos.gameObject, cardObject);
			card = tempObj.GetComponent<CharacterCard>();
			card.setCard(null, BaseCard.CardType.Character_Town_Selected);
		}
		
		cardPos.Reposition();
		
		// 편성된 개수
		UILabel cntLabel = _formDeployTab.Find("EffectDesc").Find("CountLabel").GetComponent<UILabel>();
		// Shows selected count over capacity, e.g. "2/5".
		cntLabel.text = string.Format("{0}/{1}", _selectList.Count, t._characterEquipment);
		
		//설명 정리;
		Dictionary<int, Dictionary<int, DesignSkillFunction>> deployEffctSet = GetDeployEffect();
		List<string> effectDescList = new List<string>();
		
		foreach(KeyValuePair<int, Dictionary<int, DesignSkillFunction>> set in deployEffctSet)
		{
			foreach(KeyValuePair<int, DesignSkillFunction> pair in set.Value)
			{
				DesignCharacterFunction characterFuntion = TableManager.Instance.GetDesignCharacterFunction(pair.Value._type);
				DesignFacility facilityData = null;
				// A positive condition is a facility id, looked up only to supply the facility
				// name for conditional descriptions.
				if(0 < pair.Value._condition)
					facilityData = TableManager.Instance.GetFacility(pair.Value._condition);
				
				// These listed types format the value multiplied by 100; the facility-conditional
				// types also pass the facility name as a second format argument.
				if(pair.Value._type == 311)
				{
					effectDescList.Add(string.Format(TableManager.String(characterFuntion._description), pair.Value.getValue()*100));
				}
				else if(pair.Value._type == 321)
				{
					effectDescList.Add(string.Format(TableManager.String(characterFuntion._description), pair.Value.getValue()*100));
				}
				else if(pair.Value._type == 331)
				{
					// The description is wrapped in an NGUI color tag when the facility is not
					// built in this town, so those effects stand out from active ones.
					if(facilityIndex.Contains(pair.Value._condition) == true)
						effectDescList.Add("" + string.Format(TableManager.String(characterFuntion._description), pair.Value.getValue()*100, (facilityData==null)?"designFacility Null":TableManager.String(facilityData._name)));
					else
						effectDescList.Add("[5A5A5A]" + string.Format(TableManager.String(characterFuntion._description), pair.Value.getValue()*100, (facilityData==null)?"designFacility Null":TableManager.String(facilityData._name)) + "[-]");
				}
				else if(pair.Value._type == 341)
				{
					if(facilityIndex.Contains(pair.Value._condition) == true)
						effectDescList.Add("" + string.Format(TableManager.String(characterFuntion._description), pair.Value.getValue()*100, (facilityData==null)?"designFacility Null":TableManager.String(facilityData._name)));
					else
						effectDescList.Add("[5A5A5A]" + string.Format(TableManager.String(characterFuntion._description), pair.Value.getValue()*100, (facilityData==null)?"designFacility Null":TableManager.String(facilityData._name)) + "[-]");
				}
				else
				{
					// Any other type formats the value as is, with no facility name.
					effectDescList.Add(string.Format(TableManager.String(characterFuntion._description), pair.Value.getValue()));
				}
			}
		}
		
		UIScrollView scrollView = _formDeployTab.Find("EffectDesc").Find("ScrollView").GetComponent<UIScrollView>();	
		_effectScrollView = scrollView;
		// By this point _effectScrollView is set, so the tooltip depth normally follows the effect
		// panel, ten layers above it.
		if(_characterToolTip)
		{
			int depth = 0;
			if (null != _characterList)
				depth = _characterList.getScrollView().panel.depth;
			if (null != _effectScrollView)
				depth = _effectScrollView.panel.depth;
			_characterToolTip._panelDepth = depth+10;
		}
		
		
		UILabel effectLabel = scrollView.transform.Find("Effect").GetComponent<UILabel>();
		// One description per line; the label is cleared first so text from the last rebuild does
		// not carry over.
		effectLabel.text = string.Empty;
		foreach(string item in effectDescList)
		{
			effectLabel.text += item;	
			effectLabel.text += "\n";
		}
		
		scrollView.ResetPosition();	
	}
	
	/// <summary>
	/// Callback handed to the bottom list's init; it also serves UnSelectCard. Adds or removes the
	/// object in _selectList, then redraws everything.
	/// </summary>
	public void SelectCard(BaseObject data, bool isSelect)
	{
		
		if(isSelect) {
			_selectList.Add(data);
		} else {
			_selectList.Remove(data);
		}
		
		UpdateCharacterList();
	}
	
	/// <summary>
	/// Click handler for a placed card. Removal is refused during an expedition, with an on-screen
	/// message, and ignored while the list is animating a card.
	/// </summary>
	void UnSelectCard(UIButton btn)
	{
		if(Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			InstanceMsg.Instance.AddMsg(60485, InstanceMsg.Position.Top, 1f);
			return;
		}
		
		if(_characterList.IsCardAnimation())
		{
			return;	
		}
		
		// The button name is the index set in UpdateCharacterList; an index beyond the current
		// list, possible if the view is stale, is ignored.
		int slotIndex = int.Parse(btn.gameObject.name);
		if(slotIndex >= _selectList.Count)
			return;
		
		
		BaseObject elem = _selectList[slotIndex];
	
		// The bottom list is told to unselect first, then SelectCard removes the entry and
		// rebuilds the grid.
		_characterList.UnSelect(_selectList[slotIndex]._idx);
		SelectCard(elem, false);			
	}
	
	/// <summary>
	/// Repeats InitPopup's list setup and slot loading or trimming without creating the tooltip, so
	/// InitPopup must have run first. Unlike InitPopup, the first-run depth here adds the list and
	/// effect panel depths together instead of letting one replace the other.
	/// </summary>
	public void UpdateDeploy()
	{
		if(!Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			DesignTown t = TableManager.Instance.GetTown(Global.Instance._GameData._inventory.GetTownState(true)._townId);
			
			if(null == _characterList) {
				GameObject ListObj = NGUITools.AddChild(_formDeployTab.Find("Prefab_CharacterListBot").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
				UIPanel _panel = ListObj.transform.Find("ScrollView").GetComponent<UIPanel>();
				_panel.depth = GetComponent<UIPanel>().depth + 1;
				_characterList = ListObj.GetComponent<ObjectListBottom>();
				_characterList._toolTipScript = _characterToolTip;
				_characterList.init(BaseCard.CardType.Character_Town_SelectItem, t._characterEquipment, SelectCard, Inventory.CharacterListSort.Deploy, true);
				
				int depth = 0;
				if(null != _characterList)
					depth += _characterList.getScrollView().panel.depth;
				if(null != _effectScrollView)
					depth += _effectScrollView.panel.depth;
				_characterToolTip._panelDepth = depth + 10;
				_characterList.ChangeDepth(depth);
				
				_selectList.Clear();
				
				List<long> charSlot = new List<long>();
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot1)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot1);
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot2)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot2);
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot3)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot3);
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot4)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot4);
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot5)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot5);
				
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot6)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot6);
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot7)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot7);
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot8)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot8);
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot9)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot9);
				if(0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot10)
					charSlot.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot10);
				foreach(long idx in charSlot)
				{
					if(idx == 0)
						continue;
					_selectList.Add(Global.Instance.GetInventory().GetCharacterData(idx));
					_characterList.Select(idx);
				}
			}
			else
			{
				_characterList.init(BaseCard.CardType.Character_Town_SelectItem, t._characterEquipment, SelectCard, Inventory.CharacterListSort.Deploy, true);
				if(t._characterEquipment < _selectList.Count) {
					for(int i=_selectList.Count-1; i>=t._characterEquipment; --i) {
						_characterList.UnSelect(_selectList[i]._idx);
						_selectList.Remove(_selectList[i]);
					}
				}
			}
		}

		UpdateCharacterList(); // 편성 캐릭터 리스트 처리
	}
	
	#region UI CallBack function	
	
	/// <summary>
	/// Handles the No and Close buttons; any other button name does nothing.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			if(!Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				TownState townState = Global.Instance._GameData._inventory._townState;
				// The selection is laid out over ten slots, padded with 0; only the first ten
				// entries are read.
				long[] charSet = new long[10];
				for(int i=0; i<charSet.Length; ++i)
				{
					charSet[i] = 0;
					if(i >= _selectList.Count)
						continue;
					charSet[i] = _selectList[i]._idx;	
				}
				
				// A request goes out only when some slot differs from the saved town state,
				// including order changes or a new empty slot.
				if(charSet[0] != townState._charSlot1 
					||charSet[1] != townState._charSlot2 
					||charSet[2] != townState._charSlot3 
					||charSet[3] != townState._charSlot4
					||charSet[4] != townState._charSlot5 
					||charSet[5] != townState._charSlot6 
					||charSet[6] != townState._charSlot7 
					||charSet[7] != townState._charSlot8 
					||charSet[8] != townState._charSlot9
					||charSet[9] != townState._charSlot10 )
				{
					// Only nonzero ids are sent, in slot order, along with the current town id.
					WWWDeployTown wwwDeployTown = WebConnector.Instance.Add<WWWDeployTown>();
					wwwDeployTown._inputParam._townId = townState._townId;
					if(0 < charSet[0])
						wwwDeployTown._inputParam._charList.Add(charSet[0]);
					if(0 < charSet[1])	
						wwwDeployTown._inputParam._charList.Add(charSet[1]);
					if(0 < charSet[2])
						wwwDeployTown._inputParam._charList.Add(charSet[2]);
					if(0 < charSet[3])
						wwwDeployTown._inputParam._charList.Add(charSet[3]);
					if(0 < charSet[4])
						wwwDeployTown._inputParam._charList.Add(charSet[4]);
					
					if(0 < charSet[5])
						wwwDeployTown._inputParam._charList.Add(charSet[5]);
					if(0 < charSet[6])	
						wwwDeployTown._inputParam._charList.Add(charSet[6]);
					if(0 < charSet[7])
						wwwDeployTown._inputParam._charList.Add(charSet[7]);
					if(0 < charSet[8])
						wwwDeployTown._inputParam._charList.Add(charSet[8]);
					if(0 < charSet[9])
						wwwDeployTown._inputParam._charList.Add(charSet[9]);
					
					wwwDeployTown.Req();
				}
			}
			
			// The popup closes right after Req() is called, whether or not anything was sent, and
			// also during an expedition.
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}
	#endregion
	
}
