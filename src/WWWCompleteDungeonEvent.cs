/*
 * Reports a collapse or strike dungeon event as complete and applies the outcome. Req stamps the
 * user id and registers Ack as the callback. Ack parses the reply and logs and returns on any
 * non-success result. Otherwise it either shows a notice when the dungeon no longer exists, or
 * applies the returned items and currency and plays the effect popup for the event type. In both
 * cases the dungeon and event popups are closed, and the local event entry, if any, is marked
 * finished and removed.
 */
using UnityEngine;
using System.Collections.Generic;

//	복구 - 이벤트에 따른 던전의 효과
public class CompleteDungeonEventParamInput : WWWParamInput
{
	public long							_dungeonIdx;
	public DungeonEvent.eEventType 		_type;

	public CompleteDungeonEventParamInput()	{}
}

public class CompleteDungeonEventParamOutput : WWWParamOutput
{
	public long							_dungeonIdx;
	public bool							_notExists;
	
	public long							_gold;							//	보유 골드
	public int  						_cash;							//	보유 캐쉬
	public int  						_eventCash;						//	보유 이벤트 캐쉬
	public List<Item>					_itemList = new List<Item>();	//	아이템 리스트

	public CompleteDungeonEventParamOutput() {}
}

public class WWWCompleteDungeonEvent : WWWData
{
	string _baseURL = "content/world/completeDungeonEvent";
	public CompleteDungeonEventParamInput _inputParam = new CompleteDungeonEventParamInput();
	public CompleteDungeonEventParamOutput _outputParam = new CompleteDungeonEventParamOutput();
	
	public WWWCompleteDungeonEvent()
	{}
	
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		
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
		_outputParam = JsonUtility.FromJson<CompleteDungeonEventParamOutput>(response);
		if (_outputParam._result != STATE.STATE_SUCCESS) {
			Log.Error("response content error");
			return _outputParam;
		}

		// When _notExists is set, nothing local changes except the event entry below; a collapse
		// shows 60728, a strike shows 60749, and any other type shows nothing.
		if(_outputParam._notExists == true) 
		{
			if(_inputParam._type == DungeonEvent.eEventType.collapse) {
				InstanceMsg.Instance.AddMsg(60728, InstanceMsg.Position.Top, 1);
			}
			else if(_inputParam._type == DungeonEvent.eEventType.strike) {
				InstanceMsg.Instance.AddMsg(60749, InstanceMsg.Position.Top, 1);
			}
		}
		else {
			// The reply's totals replace the local item data, gold, cash and event cash before the
			// effect popup for the event type opens with the dungeon idx.
			Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
			Global.Instance._GameData._gold = _outputParam._gold;
			Global.Instance._GameData._cash = _outputParam._cash;
			Global.Instance._GameData._eventCash = _outputParam._eventCash;
			
			if(_inputParam._type == DungeonEvent.eEventType.collapse) {
				PopupFXDungeonEventCollapse popup;
				popup = PopupManager.Instance.Show<PopupFXDungeonEventCollapse>(PopupManager.PopupType.FX_DungeonEvent_Collapse, Define.PopupAnimation.None);
				popup.InitPopup(_outputParam._dungeonIdx);
			}
			else if(_inputParam._type == DungeonEvent.eEventType.strike) {
				PopupFXDungeonEventStrike popup;
				popup = PopupManager.Instance.Show<PopupFXDungeonEventStrike>(PopupManager.PopupType.FX_DungeonEvent_Strike, Define.PopupAnimation.None);

				popup.InitPopup(_outputParam._dungeonIdx);
			}
		}


		PopupManager.Instance.Close(PopupManager.PopupType.Dungeon);
		PopupManager.Instance.Close(PopupManager.PopupType.DungeonFortress);
		PopupManager.Instance.Close(PopupManager.PopupType.DungeonManage);
		PopupManager.Instance.Close(PopupManager.PopupType.DungeonEvent_Attacked);
		PopupManager.Instance.Close(PopupManager.PopupType.DungeonEvent_Strike);
		PopupManager.Instance.Close(PopupManager.PopupType.DungeonEvent_Collapse);

		if(true == Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey(_outputParam._dungeonIdx) )
		{
			DungeonEvent curDungeonEvent = Global.Instance._GameData._inventory._dicDungeonEvent[_outputParam._dungeonIdx];

			// The event is marked completed before the scene checks dungeon events and refreshes
			// the town, and it is taken out of _dicDungeonEvent only afterwards; a dungeon idx
			// with no entry skips all of this.
			curDungeonEvent._isCompleted = true;

			WorldScene curScene = SceneDirector.GetCurScene() as WorldScene;
			if( null != curScene )
			{
				curScene.CheckDungeonEvent();
				WorldManager worldManager = curScene.GetWorldManager();
				worldManager.UpdateTownState();
			}

			Global.Instance._GameData._inventory._dicDungeonEvent.Remove(_outputParam._dungeonIdx);

		}
		
		return _outputParam;
	}
}
