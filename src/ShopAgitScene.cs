/*
 * Shop-agit scene. Entering it resumes sound, opens the shop-agit popup on its agit tab, shows and
 * then clears queued mission notices, and initialises in-app purchasing. After 0.1 s it asks the
 * server for each login, monthly and dimension-cube reward whose check passes. InitScene adds
 * nothing beyond the base start and end hooks.
 */
using UnityEngine;
using System;

public class ShopAgitScene : SceneBase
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
		PopupShopAgit popup = PopupManager.Instance.Show<PopupShopAgit>(PopupManager.PopupType.ShopAgit);
		popup.InitPopup(PopupShopAgit.Tab.TabAgit);
		// The notices are cleared after the loop, since removing from a list during foreach
		// throws. Clearing also keeps them from showing again on another scene.
		if (Global.Instance._GameData._missionQuickNoticeData.Count > 0)
		{
			foreach(MissionQuickNoticeData data in Global.Instance._GameData._missionQuickNoticeData)
			{
				QuickNotice.AddMission(data._missionID, data._isGroup);
			}
			Global.Instance._GameData._missionQuickNoticeData.Clear();
		}
		SceneDirector.Instance.InitIAP();
		
		Invoke("CheckLoginEvent", 0.1f);
		
		EnterSceneEnd();
	}
	
	private void	CheckLoginEvent()
	{
		// Every check gets the same time, the current UTC time moved forward nine hours. The four
		// checks are independent, so one call can queue up to four requests.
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
