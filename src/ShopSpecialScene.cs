/*
 * Special-shop scene. Entering it resumes sound, opens the special-shop popup on Tab1, shows and
 * clears queued mission notices, and initialises in-app purchasing. After 0.1 s it queues server
 * requests for whichever login, monthly and dimension-cube rewards are due.
 */
using UnityEngine;
using System;

public class ShopSpecialScene : SceneBase
{	
	public override void InitScene()
	{	
		InitSceneStart();
		
		
		InitSceneEnd();
	}
	
	public override void EnterScene()
	{
		EnterSceneStart();
		SoundManager.Instance.ResumeSound();
		PopupShopSpecial popup = PopupManager.Instance.Show<PopupShopSpecial>(PopupManager.PopupType.ShopSpecial);
		popup.InitPopup(PopupShopSpecial.Tab.Tab1);
		// The notices are flushed once and the list is emptied after the loop, since changing it
		// inside foreach throws.
		if (Global.Instance._GameData._missionQuickNoticeData.Count > 0)
		{
			foreach(MissionQuickNoticeData data in Global.Instance._GameData._missionQuickNoticeData)
			{
				QuickNotice.AddMission(data._missionID, data._isGroup);
			}
			Global.Instance._GameData._missionQuickNoticeData.Clear();
		}
		
		SceneDirector.Instance.InitIAP();
		
		// Delayed through Invoke by method name, so CheckLoginEvent must keep this exact name. It
		// runs after EnterSceneEnd has returned.
		Invoke("CheckLoginEvent", 0.1f);
		
		EnterSceneEnd();
	}
	
	private void	CheckLoginEvent()
	{
		// Each due reward gets its own request in the same call, and none of the checks depends on
		// another. The time is UTC shifted forward nine hours.
		DateTime serverTime = DateTime.UtcNow.AddHours(9);
		if (Global.Instance.GetInventory().CheckGetLoginEvent(serverTime))
		{
			WWWGetLoginEvent www = WebConnector.Instance.Add<WWWGetLoginEvent>();
			www.Req();
		}
		
		if (Global.Instance.GetInventory().CheckGetMonthly(serverTime))
		{
			WWWGetMonthly www = WebConnector.Instance.Add<WWWGetMonthly>();
			www._inputParam._isReqChangeScene = true;
			www.Req();
		}
		
		if (Global.Instance._GameData.CheckGetDimentionCube(serverTime))
		{
			WWWGetDimensionCube www = WebConnector.Instance.Add<WWWGetDimensionCube>();
			www.Req();
		}
		
		if (Global.Instance._GameData.CheckGetDimentionEventCube(serverTime))
		{
			WWWGetDimensionEventCube www = WebConnector.Instance.Add<WWWGetDimensionEventCube>();
			www.Req();
		}
	}
	
	public override void InitSceneStart()
	{
		base.InitSceneStart();
	}
	
	public override void InitSceneEnd()
	{
		base.InitSceneEnd();
	}
	
	public override void EnterSceneStart()
	{
		base.EnterSceneStart();
	}
	
	public override void EnterSceneEnd()
	{
		base.EnterSceneEnd();
	}
}
