/*
 * Sends a character's full five-slot equipment change, giving each slot's item id, enchant level
 * and magic ids both before and after. On success Ack syncs the returned items into the inventory
 * and drops spent items from the enchant fail list. It then rebuilds the character's five slots
 * from the request's after values rather than from the response. If any slot now holds a new
 * non-empty item, it reports equip mission progress and notifies the world scene. Every success
 * also refreshes the character info popup, the town state and the scene's character info.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------------------------
public class EquipCharacterItemParamInput : WWWParamInput
{
	/// <summary>
	/// Names the character whose slots change; Ack finds the character by the index echoed in the
	/// response, not by this field.
	/// </summary>
	public long _characterIdx;

	/// <summary>
	/// The slot fields hold item design ids for slots 1 to 5; Ack rebuilds the slots from the after
	/// set, so a zero there leaves that slot with design id 0 locally.
	/// </summary>
	public int _beforeSlot1;
	public int _beforeSlot2;
	public int _beforeSlot3;
	public int _beforeSlot4;
	public int _beforeSlot5;

	public int _afterSlot1;
	public int _afterSlot2;
	public int _afterSlot3;
	public int _afterSlot4;
	public int _afterSlot5;

	public byte _beforeLevel1;
	public byte _beforeLevel2;
	public byte _beforeLevel3;
	public byte _beforeLevel4;
	public byte _beforeLevel5;

	public byte _afterLevel1;
	public byte _afterLevel2;
	public byte _afterLevel3;
	public byte _afterLevel4;
	public byte _afterLevel5;

	public int _beforeMagic1;
	public int _beforeMagic2;
	public int _beforeMagic3;
	public int _beforeMagic4;
	public int _beforeMagic5;

	public int _beforeMagicClient1;
	public int _beforeMagicClient2;
	public int _beforeMagicClient3;
	public int _beforeMagicClient4;
	public int _beforeMagicClient5;

	public int _afterMagic1;
	public int _afterMagic2;
	public int _afterMagic3;
	public int _afterMagic4;
	public int _afterMagic5;

	public int _afterMagicClient1;
	public int _afterMagicClient2;
	public int _afterMagicClient3;
	public int _afterMagicClient4;
	public int _afterMagicClient5;

	public int _afterIsAttribution1;
	public int _afterIsAttribution2;
	public int _afterIsAttribution3;
	public int _afterIsAttribution4;
	public int _afterIsAttribution5;
}

public class EquipCharacterItemParamOutput : WWWParamOutput
{
	public long _characterIdx;
	public List<Item> _listData = new List<Item>();
}

//--------------------------------------------------------------------
public class WWWEquipCharacterItem : WWWData
{
	string _baseURL = "content/item/equipCharacterItem/";

	// sending	
	public EquipCharacterItemParamInput _inputParam = new EquipCharacterItemParamInput();
	// recieve
	public EquipCharacterItemParamOutput _outputParam = new EquipCharacterItemParamOutput();	

	//--------------------------------------------------------------------
	public WWWEquipCharacterItem()
	{}

	//--------------------------------------------------------------------
	public override void Req( )
	{
		_inputParam._userId = Global.Instance._GameData._userId;		
	
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, false, 3, true );
	
		base.Req();
	}
	
	//--------------------------------------------------------------------
	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<EquipCharacterItemParamOutput>(response);

		if ( _outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error( "response content error" );
			return _outputParam;
		}

        foreach ( var iter in _outputParam._listData )
        {
            // An entry with a positive index but a count below 1 is taken as spent, so its index
            // is dropped from the enchant fail list before the inventory is updated.
            if (iter._idx > 0 && iter._count < 1)
            {
                Global.Instance._GameData._enchantItemFailList.Remove(iter._idx);
            }
        }

        // Inventory Update!
        Global.Instance._GameData._inventory.changeItemListData(_outputParam._listData);

        // The before ids are captured here because the loop below replaces every slot object on
        // the character.
        Character characterData = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(_outputParam._characterIdx);
        int beforeSlot1 = characterData._itemSlot1._designId;
        int beforeSlot2 = characterData._itemSlot2._designId;
        int beforeSlot3 = characterData._itemSlot3._designId;
        int beforeSlot4 = characterData._itemSlot4._designId;
        int beforeSlot5 = characterData._itemSlot5._designId;

        // Each pass builds a new Item for one slot from the request's after fields, with index 0,
        // count 1, the condition flag set and _isAttribution false for every slot.
        for (int i = 0; i < 5; ++i)
        { 
            Item tempItem = new Item();
            
            tempItem._idx = 0;
            tempItem._count = 1;
            tempItem._isCondition = true;

            if (i == 0)
            {
                tempItem._designId = _inputParam._afterSlot1;
                tempItem._enchantLevel = _inputParam._afterLevel1;
                tempItem._magicId = _inputParam._afterMagic1;
                tempItem._magicClientId = _inputParam._afterMagicClient1;
                tempItem._isAttribution = false;
                characterData._itemSlot1 = tempItem;
            }
            else if (i == 1)
            {
                tempItem._designId = _inputParam._afterSlot2;
                tempItem._enchantLevel = _inputParam._afterLevel2;
                tempItem._magicId = _inputParam._afterMagic2;
                tempItem._magicClientId = _inputParam._afterMagicClient2;
                tempItem._isAttribution = false;
                characterData._itemSlot2 = tempItem;
            }
            else if (i == 2)
            {
                tempItem._designId = _inputParam._afterSlot3;
                tempItem._enchantLevel = _inputParam._afterLevel3;
                tempItem._magicId = _inputParam._afterMagic3;
                tempItem._magicClientId = _inputParam._afterMagicClient3;
                tempItem._isAttribution = false;
                characterData._itemSlot3 = tempItem;
            }
            else if (i == 3)
            {
                tempItem._designId = _inputParam._afterSlot4;
                tempItem._enchantLevel = _inputParam._afterLevel4;
                tempItem._magicId = _inputParam._afterMagic4;
                tempItem._magicClientId = _inputParam._afterMagicClient4;
                tempItem._isAttribution = false;
                characterData._itemSlot4 = tempItem; 
            }
            else if (i == 4)
            {
                tempItem._designId = _inputParam._afterSlot5;
                tempItem._enchantLevel = _inputParam._afterLevel5;
                tempItem._magicId = _inputParam._afterMagic5;
                tempItem._magicClientId = _inputParam._afterMagicClient5;
                tempItem._isAttribution = false;
                characterData._itemSlot5 = tempItem;
            }
        }

        // && binds tighter than ||, so this holds when any slot now has a nonzero id that differs
        // from before. For example, slot 3 going from 0 to 1201 counts, while going from 1201 to 0
        // or keeping 1201 does not, so a pure unequip reports no progress.
        if (characterData._itemSlot1._designId > 0 && characterData._itemSlot1._designId != beforeSlot1 ||
            characterData._itemSlot2._designId > 0 && characterData._itemSlot2._designId != beforeSlot2 ||
            characterData._itemSlot3._designId > 0 && characterData._itemSlot3._designId != beforeSlot3 ||
            characterData._itemSlot4._designId > 0 && characterData._itemSlot4._designId != beforeSlot4 ||
            characterData._itemSlot5._designId > 0 && characterData._itemSlot5._designId != beforeSlot5)
        {
            // Reached only on an equip: adds one to the equip mission condition and passes the
            // character index to the world scene.
            WWWMissionProgress.SendProgress(DesignMission.Condition.EquipItem_Equip, 1, false, 0);

            WorldScene.SearchWorldChange(_outputParam._characterIdx);
        }

        // The refreshes below run after every successful response, whether or not the equip branch
        // fired; the popup and world steps are skipped when that popup is not open or the current
        // scene is not a WorldScene.
        PopupCharacterInfo popup = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
        if ( popup != null)
        {
            popup.getCharacterList().initList(false, false);
            popup.UpdateCharacterInfo(0);
        }

        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if ( worldScene != null )
        {
            WorldManager worldManager = worldScene.GetWorldManager();
            worldManager.UpdateTownState();
        }

		SceneDirector.Instance.UpdateCharacterInfo( _outputParam._characterIdx ) ;

        return _outputParam;
	}

}
