/*
 * Sends a monster skill enchant request. On success it applies the returned items to the
 * inventory, refreshes the enchant popup, shows a skill effect popup for the next level and logs
 * an analytics event. Req stamps the current user id and builds the web call with Ack as its
 * callback. Ack reads only the response plus the index, slot and level that the caller put in
 * _inputParam before calling Req.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------------------------
public class EnchantMonsterSkillParamInput : WWWParamInput
{
	public long _index;
	public int _skillSlot;
	public int _skillLevel;
}

public class EnchantMonsterSkillParamOutput : WWWParamOutput
{
	public int _skillId;
	public List<Item> _itemList = new List<Item>();
}

//--------------------------------------------------------------------
public class WWWEnchantMonsterSkill : WWWData
{
	string _baseURL = "content/monster/enchantMonsterSkill/";

	// sending	
	public EnchantMonsterSkillParamInput _inputParam = new EnchantMonsterSkillParamInput();
	// recieve
	public EnchantMonsterSkillParamOutput _outputParam = new EnchantMonsterSkillParamOutput();	

	//--------------------------------------------------------------------
	public WWWEnchantMonsterSkill()
	{}

	//--------------------------------------------------------------------
	public override void Req( )
	{
		// The user id is always overwritten here, so callers only fill in the monster index, skill
		// slot and skill level.
		_inputParam._userId = Global.Instance._GameData._userId;		
	
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, false, 3, true );
	
		base.Req();
	}
	
	//--------------------------------------------------------------------
	public WWWParamOutput Ack( string response )
	{
		// The parsed response replaces _outputParam outright; on a non-success result nothing else
		// is touched and the failed output is returned.
		_outputParam = JsonUtility.FromJson<EnchantMonsterSkillParamOutput>(response);

		if ( _outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error( "response content error" );
			return _outputParam;
		}

        // Inventory Update!
        Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

        PopupEnchantSkill popup = PopupManager.Instance.GetPopupScript<PopupEnchantSkill>(PopupManager.PopupType.EnchantSkill);
        if (popup != null)
        {
            popup.resultMonster(_inputParam._index, _inputParam._skillSlot, _inputParam._skillLevel);
        }

        // Looks up the skill one level above the requested level, so a request with _skillLevel 2
        // loads and shows the level 3 data.
        DesignSkill ds = TableManager.Instance.GetSkill(_outputParam._skillId, (_inputParam._skillLevel + 1));

        PopupFXSkillEnchant fx = PopupManager.Instance.Show<PopupFXSkillEnchant>(PopupManager.PopupType.FX_SkillEnchant, Define.PopupAnimation.Open, true);
        if ((null != fx) && (null != ds))
        {
            fx.InitPopup(ds);
        }

        Monster monster = Global.Instance.GetInventory().GetMonsterDataOnlyOwner(_inputParam._index);
        DesignMonster dm = monster.getDesignData();
        if (monster != null && dm != null && ds != null)
        {
            // The event name also carries the new level, so enchanting from level 2 logs
            // monster_skill_enchant_3 with the monster and skill names.
            AnalyticsIntegration.Instance.LogRetention(string.Format("monster_skill_enchant_{0}", _inputParam._skillLevel + 1), 
                                                       string.Format("{0}, {1}", TableManager.String(dm._name), TableManager.String(ds._name)));
        }

        return _outputParam;
	}

}
