/*
 * Asks the server to combine several characters into one and applies the result. Req does not fill
 * _inputParam._listData, so the list must already hold the material characters; Req only stamps
 * the user id and registers Ack. Ack builds a new Character from the reply, adds it to the
 * inventory and collection, overwrites gold and cash, removes every material listed in the
 * request, and refreshes the combine popup. It then shows the character-get popup and reports
 * mission and union progress. An out-of-sync reply instead shows a message whose button runs
 * OnUpdate.
 */
using UnityEngine;
using System.Collections.Generic;


public class CombineCharacterParamInput : WWWParamInput
{
	public int						_gachaChangeId;
	public List<CombineCharacterParamInputData>_listData = new List<CombineCharacterParamInputData>();
}

public class CombineCharacterParamOutput : WWWParamOutput
{
	public long						_idx 							= 0;				//	id (pk)
	public int 						_characterId 					= 0;				//	캐릭터 아이디
	public int						_level 							= 0;				//	레벨
	public byte						_enchantLevel 					= 0;				//	강화 레벨
	public byte						_skill1EnchantLevel 			= 0;
	public byte	 					_skill2EnchantLevel 			= 0;
	public byte		 				_skill3EnchantLevel 			= 0;            
	public byte		 				_skill4EnchantLevel 			= 0;            
	public byte		 				_skill5EnchantLevel 			= 0;            
	public int						_grade							= 0;				//	등급. 조각 수량
	
	public long  _gold;												//	연금->페널티로 차감된 후 보유 금화
	public int  _cash;												//	연금->페널티로 차감된 후 보유 캐쉬
	public int  _eventCash;											//	연금->페널티로 차감된 후 보유 이벤트 캐쉬
}

/// <summary>
/// Unity's serializer, JsonUtility included, writes list elements of a custom class only when that
/// class carries this attribute, so without it the _listData entries would be left out of such
/// serialization.
/// </summary>
[System.Serializable]
public class CombineCharacterParamInputData
{
	public long						_idx 							= 0;				//	id (pk)
	public int 						_characterId 					= 0;				//	캐릭터 아이디
	public int						_grade 							= 0;				// 	보물 등급
	public int						_level 							= 0;
	public byte						_enchantLevel 					= 0;
	public byte						_skill1EnchantLevel 			= 0;
	public byte	 					_skill2EnchantLevel 			= 0;
	public byte		 				_skill3EnchantLevel 			= 0;            
	public byte		 				_skill4EnchantLevel 			= 0;            
	public byte		 				_skill5EnchantLevel 			= 0;           
}


public class WWWCombineCharacter : WWWData
{
	string _baseURL = "content/character/combineCharacter/";
	public CombineCharacterParamInput _inputParam = new CombineCharacterParamInput();
	public CombineCharacterParamOutput _outputParam = new CombineCharacterParamOutput();

	public WWWCombineCharacter()
	{}

	public override void Req()
	{
		_inputParam._userId		= Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL,
		                                       _inputParam,
		                                       Ack,
		                                       false,
		                                       3,
		                                       true);
		
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CombineCharacterParamOutput>(response);
		// An out-of-sync result is turned into success and answered with message 60089; nothing
		// local changes until the player presses its button, which calls OnUpdate.
		if (_outputParam._result == STATE.STATE_NOT_SYNC) {
			_outputParam._result = STATE.STATE_SUCCESS;
			
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60089, OnUpdate);
			return _outputParam;
		}
		else if (_outputParam._result != STATE.STATE_SUCCESS) {
			Log.Error("response content error");
			return _outputParam;
		}

		AnalyticsIntegration.Instance.LogRetention("character_combine");

		//캐릭터 생성
		Character newCharacter = new Character();
		// The character is built from the reply's id, design id, grade, level and enchant level,
		// and is flagged as new before it is added to the inventory and passed to the collection
		// update.
		newCharacter._idx = _outputParam._idx;
		newCharacter._designId = _outputParam._characterId;
		newCharacter._grade = _outputParam._grade;
		newCharacter._level = _outputParam._level;
		newCharacter._enchantLevel = _outputParam._enchantLevel;
		
		newCharacter._isNew = true;
		Global.Instance.GetInventory ().AddCharacter (newCharacter);

		CollectionFunc.UpdateCollection (DesignCollection.eCollectType.eCharacter, newCharacter._designId, newCharacter._grade, newCharacter._level, newCharacter._enchantLevel);

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		
		// Materials are removed by the _idx of each entry the request sent, not by anything in the
		// reply.
		foreach (CombineCharacterParamInputData data in _inputParam._listData) {
			Global.Instance.GetInventory().RemoveCharacter(data._idx);
		}
		
		// When the combine popup is open, its list is rebuilt and re-sorted and its material slots
		// are emptied.
		PopupCharacterCombine popupCharacterCombine = PopupManager.Instance.GetPopupScript<PopupCharacterCombine>(PopupManager.PopupType.CharacterCombine);
		if (null != popupCharacterCombine) {
			popupCharacterCombine.getCharacterList().UpdateViewList();
			popupCharacterCombine.getCharacterList().onSortAndFilter(CharacterListSort.listFilter.max, true);
			popupCharacterCombine.ClearMaterialList();
		}
		
		List<BaseObject> baseObjects = new List<BaseObject>();
		baseObjects.Add(newCharacter);
		
		PopupCharacterGet popupCharacterGet = PopupManager.Instance.Show<PopupCharacterGet>( PopupManager.PopupType.CharacterGet, Define.PopupAnimation.None );
		popupCharacterGet.InitPopup(baseObjects, true);

		WWWMissionProgress.SendProgress(DesignMission.Condition.Character_Combine);
		WWWMissionProgress.SendProgress(DesignMission.Condition.Character_Get);
		UnionManager.Instance.SendProgress (DesignUnion.Condition.Character_Get, 0, 1);
		
		WorldScene curScene = SceneDirector.GetCurScene() as WorldScene;
		if( null != curScene )
		{
			WorldManager worldManager = curScene.GetWorldManager();
			worldManager.UpdateTownState();
			curScene._globalMenu.UpdateNoLeader();
		}
		
		PopupFriends popupFriends = PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends);
		if(null != popupFriends)
		{
			popupFriends.UpdateMyLeaderCard();
		}
		
		return _outputParam;
	}

	/// <summary>
	/// Closes the combine popup, queues a fresh WWWGetCombineList request, and closes the message
	/// box that called this method.
	/// </summary>
	public void OnUpdate( GameObject obj, UIButton btn )
	{
		PopupManager.Instance.Close( PopupManager.PopupType.CharacterCombine, Define.PopupAnimation.Close);
		WWWGetCombineList www = WebConnector.Instance.Add<WWWGetCombineList> ();
		www.Req ();
		MsgBox.Instance.Close (obj);
	}
}
