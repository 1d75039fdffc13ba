/*
 * Raises a character's honor vestiture level for one world and applies the outcome to the
 * inventory and the UI. The input names the character, the world, the level before, and an
 * optional material character or monster. On success Ack removes the materials that were used,
 * applies item changes, and stores the new level in the field for that world. It then refreshes
 * the character views and the honor vestiture popups, and plays an effect when the character was
 * found.
 */
using UnityEngine;
using System.Collections.Generic;

public class HonorVestitureParamInput : WWWParamInput
{
    public long _characterIdx = 0;
    /// <summary>
    /// Chooses which of the character's six per-world honor vestiture fields Ack updates.
    /// </summary>
    public DesignOtherWorld.WorldID _world = 0;
    public byte _beforeLevel = 0;
    public long _materialCharacterIdx = 0;
    public long _materialMonsterIdx = 0;
}

public class HonorVestitureParamOutput : WWWParamOutput
{
    public byte _afterLevel = 0;
    public List<Item> _itemList = new List<Item>();
}

public class WWWHonorVestiture : WWWData
{
    private string _baseURL = "content/character/honorVestiture/";
   
    public HonorVestitureParamInput _inputParam = new HonorVestitureParamInput();
    public HonorVestitureParamOutput _outputParam = new HonorVestitureParamOutput();
    
	public WWWHonorVestiture()
	{

	}

	public override void Req()
	{
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
	}

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<HonorVestitureParamOutput>(response);
        
        if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // An index above zero marks a material that was consumed; zero means that kind of material
        // was not used.
        if (_inputParam._materialCharacterIdx > 0)
        {
            Global.Instance._GameData._inventory.RemoveCharacter(_inputParam._materialCharacterIdx);
        }

        if (_inputParam._materialMonsterIdx > 0)
        {
            Global.Instance._GameData._inventory.RemoveMonster(_inputParam._materialMonsterIdx);
        }

        // Applies the item changes from the reply, such as spent costs, to the inventory.
        Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
        
        // Only characters the user owns are found; when null, the level is not stored and no
        // effect plays.
        Character character = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(_inputParam._characterIdx);
        if (character != null)
        {
            // Maps the world to a field: Grana writes _honorVestiture2 and Mion writes
            // _honorVestiture5; a world not listed leaves the character unchanged.
            if (_inputParam._world == DesignOtherWorld.WorldID.Default)
            {
                character._honorVestiture0 = _outputParam._afterLevel;
            }
            else if (_inputParam._world == DesignOtherWorld.WorldID.Akeatalos)
            {
                character._honorVestiture1 = _outputParam._afterLevel;
            }
            else if (_inputParam._world == DesignOtherWorld.WorldID.Grana)
            {
                character._honorVestiture2 = _outputParam._afterLevel;
            }
            else if (_inputParam._world == DesignOtherWorld.WorldID.Liveruna)
            {
                character._honorVestiture3 = _outputParam._afterLevel;
            }
            else if (_inputParam._world == DesignOtherWorld.WorldID.EledenMora)
            {
                character._honorVestiture4 = _outputParam._afterLevel;
            }
            else if (_inputParam._world == DesignOtherWorld.WorldID.Mion)
            {
                character._honorVestiture5 = _outputParam._afterLevel;
            }
        }
        
        // Runs even when the character was not found.
        SceneDirector.Instance.UpdateCharacterInfo(_inputParam._characterIdx);

        PopupCharacterInfo popup = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
        if (popup != null)
        {
            // The list is rebuilt, redrawn, then re-sorted with listFilter.max, so the removed
            // materials drop out of it.
            popup.getCharacterList().initList();
            (popup.getCharacterList() as CharacterList).UpdateViewList();
            (popup.getCharacterList() as CharacterList).onSortAndFilter(CharacterListSort.listFilter.max, false);
            popup.UpdateCharacterInfo();
        }

        PopupHonorVestiture popup_patina = PopupManager.Instance.GetPopupScript<PopupHonorVestiture>(PopupManager.PopupType.HonorVestiture);
        if (popup_patina != null)
        {
            popup_patina.UpdateInfo();
        }

        PopupHonorVestiturePromotion popup_patina_promotion = PopupManager.Instance.GetPopupScript<PopupHonorVestiturePromotion>(PopupManager.PopupType.HonorVestiturePromotion);
        if (popup_patina_promotion != null)
        {
            popup_patina_promotion.SuccessHonorVestiture();
        }

        if (character != null)
        {
            PopupFxHonorVestiture fxPopup = PopupManager.Instance.Show<PopupFxHonorVestiture>(PopupManager.PopupType.Fx_HonorVestiture);
            // The level shown is read back through GetHonorVestitureLevel for the same world that
            // was just written.
            fxPopup.InitPopup(_inputParam._characterIdx, character.GetHonorVestitureLevel(_inputParam._world));   
        }
        
        return _outputParam;
    }
}
