/*
 * Enchants a monster in two ways: WWWEnchantMonster consumes one material, and
 * WWWEnchantMonsterAll consumes a list of materials in one request. Both stamp the user id in Req
 * and share the same success path in Ack. That path sets gold and currency from the reply and
 * raises the base monster's enchant level locally, since the reply has no level. It then updates
 * the collection, shows an enchant effect, logs analytics, refreshes the top info and reports
 * mission progress. They differ in the level step and in how milestones at 5, 7 and 10 are
 * detected.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------------------------
public class WWWEnchantMonster : WWWData
{
	string _baseURL = "content/monster/enchantMonster/";

	// sending	
	public EnchantMonsterParamInput _inputParam = new EnchantMonsterParamInput();
	// recieve
	public EnchantMonsterParamOutput _outputParam = new EnchantMonsterParamOutput();	

	//--------------------------------------------------------------------
	public WWWEnchantMonster()
	{
	}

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
		// The single-material request and reply types come from EnchantMonsterParams.cs.
		_outputParam = JsonUtility.FromJson<EnchantMonsterParamOutput>(response);

        if ( _outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error( "response content error" );
			return _outputParam;
		}

        // Only this single-material path closes the Enchant popup, while the batch path leaves it
        // open.
        PopupManager.Instance.Close(PopupManager.PopupType.Enchant, Define.PopupAnimation.Close);

        Global.Instance._GameData.gold = _outputParam._gold;

        // Currency index i maps to slot i+1, as in the character enchant.
        for (int i = 0; i < _outputParam._currency.Count; i++)
        {
            Global.Instance._GameData._currency.SetCurrency(i + 1, _outputParam._currency[i]);
        }

        Monster monster = Global.Instance.GetInventory().GetMonsterDataOnlyOwner(_inputParam._baseIdx);
        // A single enchant adds exactly one level to the local monster.
        monster._enchantLevel++;

        // Collect Update!
        CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eMonster, monster._designId, 0, 0, monster._enchantLevel);

        // Fx Show!
        PopupFXCharacterEnchant popup = PopupManager.Instance.Show<PopupFXCharacterEnchant>(PopupManager.PopupType.FX_CharacterEnchant, Define.PopupAnimation.None, true);
        popup.InitPopup(PopupFXCharacterEnchant.eType.monster, _inputParam._baseIdx, _inputParam._materialIdx);

		DesignMonster dm = TableManager.Instance.GetMonster( monster._designId );
        // 몬스터 강화
        if (monster != null && dm != null)
        {
            AnalyticsIntegration.Instance.LogRetention(string.Format("monster_enchant_{0}", monster._enchantLevel), TableManager.String(dm._name));
        }

        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if (worldScene != null)
        {
            worldScene.UpdateTopInfo();
        }

        // The general mission counts one enchant per call.
        WWWMissionProgress.SendProgress(DesignMission.Condition.Monster_Enchant, 1, false, 0);

        if (monster != null)
        {
            // Exact-match milestones fit here because the level moves one step at a time.
            if (monster._enchantLevel == 5)
            {
                WWWMissionProgress.SendProgress(DesignMission.Condition.Enchant_Monster_5, 1, false, 0);
            }
            else if (monster._enchantLevel == 7)
            {
                WWWMissionProgress.SendProgress(DesignMission.Condition.Enchant_Monster_7, 1, false, 0);
            }
            else if (monster._enchantLevel == 10)
            {
                WWWMissionProgress.SendProgress(DesignMission.Condition.Enchant_Monster_10, 1, false, 0);
            }
        }

        return _outputParam;
	}

}


/// <summary>
/// The batch request sends one base monster and a list of material indices, and the client counts
/// one level per material.
/// </summary>
public class EnchantMonsterAllParamInput : WWWParamInput
{
    public long _baseIdx;
    public List<long> _materialIdxList = new List<long>();
}

/// <summary>
/// Same reply shape as the single-material enchant: the gold total and a currency list.
/// </summary>
public class EnchantMonsterAllParamOutput : WWWParamOutput
{
	public long _gold;
    public List<long> _currency = new List<long>();
}

//--------------------------------------------------------------------
public class WWWEnchantMonsterAll : WWWData
{
	string _baseURL = "content/monster/enchantMonsterAll/";

	// sending	
	public EnchantMonsterAllParamInput _inputParam = new EnchantMonsterAllParamInput();
	// recieve
	public EnchantMonsterAllParamOutput _outputParam = new EnchantMonsterAllParamOutput();	

	//--------------------------------------------------------------------
	public WWWEnchantMonsterAll()
	{
	}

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
		_outputParam = JsonUtility.FromJson<EnchantMonsterAllParamOutput>(response);

        if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error( "response content error" );
			return _outputParam;
		}

        Global.Instance._GameData.gold = _outputParam._gold;

        for (int i = 0; i < _outputParam._currency.Count; i++)
        {
            Global.Instance._GameData._currency.SetCurrency(i + 1, _outputParam._currency[i]);
        }

        Monster monster = Global.Instance.GetInventory().GetMonsterDataOnlyOwner(_inputParam._baseIdx);
        // The level before the batch is saved so the milestone checks below can detect crossings.
        int enchantBefore = monster._enchantLevel;
        // Each material adds one level. For example, level 4 with 3 materials becomes 7, and an
        // empty list leaves the level unchanged.
        monster._enchantLevel += (byte)_inputParam._materialIdxList.Count;

        // Collect Update!
        CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eMonster, monster._designId, 0, 0, monster._enchantLevel);

        // Fx Show!
        PopupFXCharacterEnchant1 popup = PopupManager.Instance.Show<PopupFXCharacterEnchant1>(PopupManager.PopupType.FX_CharacterEnchant1, Define.PopupAnimation.None, true);
        // The batch uses its own effect popup type, which is given the whole material list.
        popup.InitPopup(PopupFXCharacterEnchant1.eType.monster, _inputParam._baseIdx, _inputParam._materialIdxList);

		DesignMonster dm = TableManager.Instance.GetMonster( monster._designId );
        // 몬스터 강화
        if (monster != null && dm != null)
        {
            // Analytics records only the final level, not each intermediate level.
            AnalyticsIntegration.Instance.LogRetention(string.Format("monster_enchant_{0}", monster._enchantLevel), TableManager.String(dm._name));
        }

        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if (worldScene != null)
        {
            worldScene.UpdateTopInfo();
        }

        // Progress is sent once with the material count as its amount, instead of once per
        // material.
        WWWMissionProgress.SendProgress(DesignMission.Condition.Monster_Enchant, _inputParam._materialIdxList.Count, false, 0);

        if (monster != null)
        {
            // Each milestone fires when the batch crosses it, so one batch can fire several. For
            // example, going from 4 with 6 materials reaches 10 and sends 5, 7 and 10, while going
            // from 5 to 6 sends none.
            if (enchantBefore < 5 && monster._enchantLevel >= 5)
            {
                WWWMissionProgress.SendProgress(DesignMission.Condition.Enchant_Monster_5, 1, false, 0);
            }

            if (enchantBefore < 7 && monster._enchantLevel >= 7)
            {
                WWWMissionProgress.SendProgress(DesignMission.Condition.Enchant_Monster_7, 1, false, 0);
            }

            if (enchantBefore < 10 && monster._enchantLevel >= 10)
            {
                WWWMissionProgress.SendProgress(DesignMission.Condition.Enchant_Monster_10, 1, false, 0);
            }
        }

        return _outputParam;
	}

}
