/*
 * Shop scene. Entering it opens either the gatcha popup or the shop popup depending on
 * _isGotoGatcha, then shows and clears queued mission notices and initialises in-app purchasing.
 * After 0.1 s it requests any login, monthly or dimension-cube reward whose check passes against
 * the shifted UTC time.
 */
using UnityEngine;
using System;

public class ShopScene : SceneBase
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
		
		if (Global.Instance._GameData._isGotoGatcha)
		{
			GotoGatcha();
		}
		else
		{
			GotoShop();
		}
		// The list is emptied after display, so each notice appears once even though the other
		// shop scenes flush the same list.
		if (Global.Instance._GameData._missionQuickNoticeData.Count > 0)
		{
			foreach(MissionQuickNoticeData data in Global.Instance._GameData._missionQuickNoticeData)
			{
				QuickNotice.AddMission(data._missionID, data._isGroup);
			}
			Global.Instance._GameData._missionQuickNoticeData.Clear();
		}
		SceneDirector.Instance.InitIAP();
		
		// Invoke finds CheckLoginEvent by name, so renaming it breaks the call without a compile
		// error. It runs after EnterSceneEnd has returned.
		Invoke("CheckLoginEvent", 0.1f);
		
		EnterSceneEnd();
	}
	
	private void	GotoShop()
	{
		PopupShop popup = PopupManager.Instance.Show<PopupShop>(PopupManager.PopupType.Shop);
		popup.InitPopup(Global.Instance._GameData._initShopTab);
		// The requested tab is used once: after opening, the default falls back to TabPromotion. A
		// caller that wants another tab must set _initShopTab again before each entry.
		Global.Instance._GameData._initShopTab = PopupShop.Tab.TabPromotion;
	}
	
	private void	GotoGatcha()
	{
		PopupShopGatcha popup = PopupManager.Instance.Show<PopupShopGatcha>(PopupManager.PopupType.ShopGatcha);
	    popup.InitPopup();
	}
	
	private void	CheckLoginEvent()
	{
		// Uses the same time base as the other shop scenes, UTC plus nine hours. Of the four
		// requests, only the monthly one sets _isReqChangeScene.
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
