/*
 * Shows a read-only summary of one placed town facility, found by slot and facility id: icon, name
 * with level, description, visiting adventurers and its supply, income and demand figures, with
 * Demolish and Upgrade actions. InitPopup builds the static parts and creates the child named
 * "icon", which OnFacilityInfoLevelUp later finds by name to fill in the level-dependent figures,
 * so InitPopup must run first. The figures come from the shared PopupTownStatInfo._town data after
 * its Calculation call, with industry, union and character skill bonuses added on top of base
 * values. Each figure label's text is kept the first time as a format string and reused on later
 * refreshes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class PopupFacilityInfo : PopupBase
{
	private int				_facilityId;
	private short			_slot;

	/// <summary>
	/// Format strings taken from the labels' text on first use; once a label is overwritten it no
	/// longer holds the format, so it must be cached before the first write.
	/// </summary>
	private string			_provideFormat		= string.Empty;
	private string			_profitFormat		= string.Empty;
	private string			_demandSumFormat	= string.Empty;
	private string			_demandFormat		= string.Empty;
	private string			_nowProfitFormat	= string.Empty;

	// Use this for initialization
	public void InitPopup(int facilityId, short slot)
	{
		_facilityId			= facilityId;
		_slot				= slot;

		DesignFacility		facilitiyDesign		= TableManager.Instance.GetFacility( _facilityId );

		// 철거 가능한 건물이면 보여줌
		if( facilitiyDesign._canDemolish )
		{
			transform.Find("Demolish").gameObject.SetActive( true );
		}
		else
		{
			transform.Find("Demolish").gameObject.SetActive( false );
		}

		Transform			position			= base.transform.Find("Iconposition");

		GameObject			infoPrefab			= ResManager.GetObject("Prefab/Object/", "Prefab_FacilityCard");
		// The child is named "icon" so OnFacilityInfoLevelUp can find it under Iconposition.
		GameObject			icon				= NGUITools.AddChild(position.gameObject, infoPrefab);
		icon.name										= "icon";

		UISprite			infoIcon			= icon.transform.Find("Icon").GetComponent<UISprite>();
		infoIcon.atlas									= ResManager.GetAtlas( facilitiyDesign._folder, facilitiyDesign._atlas );
		infoIcon.spriteName								= facilitiyDesign._image;

		// Called after the icon card exists, since it writes the name label inside that card.
		OnFacilityInfoLevelUp();

		// 설명
		UILabel				info				= base.transform.Find("Description").GetComponent<UILabel>();
		info.text											= TableManager.String( facilitiyDesign._description );

		// visitor
		UIGrid				list				= base.transform.Find("FacilityVisitor").Find("Grid").GetComponent<UIGrid>();
		GameObject			visitorPrefab		= ResManager.GetObject("Prefab/Object/", "Prefab_FacilityVisitor");
		List<DesignAdventurer>	adventrurerList	= TableManager.Instance.GetAdventurerEachFacility( _facilityId );
		foreach( DesignAdventurer a in adventrurerList )
		{
			GameObject		visitor				= NGUITools.AddChild(list.gameObject, visitorPrefab );
			info										= visitor.transform.Find("Label").GetComponent<UILabel>();
			// Each visitor label's prefab text is used as a format with the adventurer's name as
			// its argument.
			info.text											= string.Format( info.text, TableManager.String( a._name ) );
		}
		// The grid is enabled after all visitor entries are added.
		list.enabled = true;
	}

	public void OnFacilityInfoLevelUp()
	{
		// Recomputes the shared town statistics first; the facility report, base supply and
		// deployed characters read below come from it.
		PopupTownStatInfo.Calculation();

		DesignFacility		facilitiyDesign		= TableManager.Instance.GetFacility( _facilityId );
		Town				townFacility		= Global.Instance.GetInventory().GetTownFacility( _slot, _facilityId );
		DesignFacilityLevel	desLevel			= TableManager.Instance.GetFacilityLevel( townFacility._facilityId, townFacility._level );
		FacilityReportTownPramOutPutData	townReport	= null;
		PopupTownStatInfo._town._facility.TryGetValue( townFacility._facilityId, out townReport );
		
		int					evaluation			= 0;
		// Base supply for this facility; it stays 0 if the facility has no entry.
		PopupTownStatInfo._town._facilityBaseSupply.TryGetValue( townFacility._facilityId, out evaluation );
		Transform			position			= base.transform.Find("Iconposition");
		
		Transform			icon				= position.Find("icon");
		
		// 이름
		UILabel				nameInfo			= icon.transform.Find("Name").GetComponent<UILabel>();
		nameInfo.text										= string.Format( "{0} {1}", string.Format( TableManager.String( 66301 ), townFacility._level ), TableManager.String( facilitiyDesign._name ) );

		// 제공
		UILabel				provide				= base.transform.Find("Provide").GetComponent<UILabel>();
		if( string.IsNullOrEmpty( _provideFormat ) )
		{
			_provideFormat									= provide.text;
		}
		// Only the first supply value of the current level is shown.
		provide.text										= string.Format( _provideFormat, desLevel._supply[0] );

		// 수입
		double				profit				= facilitiyDesign._getMoney;
		// Base income is the design money value divided by the REPORT_GOLDBALANCE config, parsed
		// as an int.
		profit /= int.Parse( TableManager.Instance.GetGameConfig("REPORT_GOLDBALANCE") );
		double 				baseProfit			= profit;

		// The industry bonus call returns a new total and replaces profit, while the union bonus
		// is computed from the base and added to it.
		profit = (double)Global.Instance.GetInventory().CalcIndustryValueNoRound( profit, DesignIndustry.FunctionType.TownFacility, _facilityId );
		profit += UnionManager.CalcUnionBonusValueNoRound( baseProfit, DesignUnionLevel.FunctionType.Facility_Gold, _facilityId );

		List<DesignSkillFunction>	list	= new List<DesignSkillFunction>();
		// Each deployed character adds four kinds of skill bonus: non-item skills scaled by
		// transport/100, item skills in full, and the same two kinds for the skill tied to this
		// facility, with non-item ones scaled by transport/20; e.g. base 100, skill value 1.2,
		// transport 50 gives 100 * 0.2 * 50 / 100 = 10.
		foreach( BaseObject o in PopupTownStatInfo._town._character )
		{
			Character			character					= o as Character;
			list = Character.GetSkillExceptItem( character, DesignSkill.eSkill.deploy_facility_profit, 0 );
			foreach( DesignSkillFunction s in list )
			{
				profit									+= baseProfit * ( s.getValue() - 1 ) * character.getTransport() / 100;
			}
			
			list = Character.GetSkillByItem( character, DesignSkill.eSkill.deploy_facility_profit, 0 );
			foreach( DesignSkillFunction s in list )
			{
				profit									+= baseProfit * ( s.getValue() - 1 );
			}
			
			list = Character.GetSkillExceptItem( character, DesignSkill.eSkill.deploy_facility_profit_condition, facilitiyDesign._index );
			foreach( DesignSkillFunction s in list )
			{
				profit									+= baseProfit * ( s.getValue() - 1 ) * character.getTransport() / 20;
			}
			
			list = Character.GetSkillByItem( character, DesignSkill.eSkill.deploy_facility_profit_condition, facilitiyDesign._index );
			foreach( DesignSkillFunction s in list )
			{
				profit									+= baseProfit * ( s.getValue() - 1 );
			}
		}

		provide								= base.transform.Find("Profit").GetComponent<UILabel>();
		if( string.IsNullOrEmpty( _profitFormat ) )
		{
			_profitFormat							= provide.text;
		}
		// The label gets the base value and, as a second argument, only the bonus part.
		provide.text										= string.Format( _profitFormat, baseProfit, profit - baseProfit );

		// 수요 합계 계산
		double				demandSum			= evaluation;
		baseProfit								= demandSum;
		foreach( BaseObject o in PopupTownStatInfo._town._character )
		{
			Character			character					= o as Character;
			list = Character.GetSkillExceptItem( character, DesignSkill.eSkill.deploy_facility, 0 );
			foreach( DesignSkillFunction s in list )
			{
				demandSum								+= baseProfit * ( s.getValue() - 1 ) * character.getProduce() / 100;
			}
			
			list = Character.GetSkillByItem( character, DesignSkill.eSkill.deploy_facility, 0 );
			foreach( DesignSkillFunction s in list )
			{
				demandSum								+= baseProfit * ( s.getValue() - 1 );
			}
			
			list = Character.GetSkillExceptItem( character, DesignSkill.eSkill.deploy_facility_condition, facilitiyDesign._index );
			foreach( DesignSkillFunction s in list )
			{
				demandSum								+= baseProfit * ( s.getValue() - 1 ) * character.getProduce() / 20;
			}
			
			list = Character.GetSkillByItem( character, DesignSkill.eSkill.deploy_facility_condition, facilitiyDesign._index );
			foreach( DesignSkillFunction s in list )
			{
				demandSum								+= baseProfit * ( s.getValue() - 1 );
			}
		}
		
		provide											= base.transform.Find("DemendSum").GetComponent<UILabel>();
		if( string.IsNullOrEmpty( _demandSumFormat ) )
		{
			_demandSumFormat						= provide.text;
		}
		provide.text										= string.Format( _demandSumFormat, baseProfit, demandSum - baseProfit );

		// 수요
		provide											= base.transform.Find("Demend").GetComponent<UILabel>();
		if( string.IsNullOrEmpty( _demandFormat ) )
		{
			_demandFormat							= provide.text;
		}
		// Current demand is shown directly from the town report, with no bonuses.
		provide.text										= string.Format( _demandFormat, townReport._demand );

		// 현재 수입
		profit											= townReport._profit;
		profit /= int.Parse( TableManager.Instance.GetGameConfig("REPORT_GOLDBALANCE") );
		baseProfit										= profit;
		
		profit = (double)Global.Instance.GetInventory().CalcIndustryValueNoRound( profit, DesignIndustry.FunctionType.TownFacility, townReport._index );
		profit += UnionManager.CalcUnionBonusValueNoRound( baseProfit, DesignUnionLevel.FunctionType.Facility_Gold, townReport._index );
		foreach( BaseObject o in PopupTownStatInfo._town._character )
		{
			Character			character					= o as Character;
			list = Character.GetSkillExceptItem( character, DesignSkill.eSkill.deploy_facility_profit, 0 );
			foreach( DesignSkillFunction s in list )
			{
				profit									+= baseProfit * ( s.getValue() - 1 ) * character.getTransport() / 100;
			}
			
			list = Character.GetSkillByItem( character, DesignSkill.eSkill.deploy_facility_profit, 0 );
			foreach( DesignSkillFunction s in list )
			{
				profit									+= baseProfit * ( s.getValue() - 1 );
			}
			
			list = Character.GetSkillExceptItem( character, DesignSkill.eSkill.deploy_facility_profit_condition, facilitiyDesign._index );
			foreach( DesignSkillFunction s in list )
			{
				profit									+= baseProfit * ( s.getValue() - 1 ) * character.getTransport() / 20;
			}
			
			list = Character.GetSkillByItem( character, DesignSkill.eSkill.deploy_facility_profit_condition, facilitiyDesign._index );
			foreach( DesignSkillFunction s in list )
			{
				profit									+= baseProfit * ( s.getValue() - 1 );
			}
		}

		provide								= base.transform.Find("NowProfit").GetComponent<UILabel>();
		if( string.IsNullOrEmpty( _nowProfitFormat ) )
		{
			_nowProfitFormat						= provide.text;
		}
		provide.text										= string.Format( _nowProfitFormat, baseProfit, profit - baseProfit );
	}

	public override void Message( UIButton btn )
	{
		// Both "No" and "Close" close the popup.
		if( btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close") )	// 창 닫기
		{
			PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.Close );
		}
		else if( btn.gameObject.name.Equals("Demolish") )	// 철거
		{
			MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_Two, 53555, OnDemolish );
		}
		else if( btn.gameObject.name.Equals("Upgrade") )	// 업그레이드
		{
			Town				townFacility		= Global.Instance.GetInventory().GetTownFacility( _slot, _facilityId );
			// At or above the maximum level only a message is shown; otherwise the upgrade popup
			// opens for this slot, with 0 passed for the other two arguments.
			if( TableManager.Instance.GetFacilityMaxLevel( _facilityId ) <= townFacility._level )	// 최대 레벨이라는 메시지
			{
				InstanceMsg.Instance.AddMsg( 53554, InstanceMsg.Position.Top, 1 );
				return;
			}

			PopupFacilityUpgrade		popup			= PopupManager.Instance.Show<PopupFacilityUpgrade>( PopupManager.PopupType.FacilityUpgrade, Define.PopupAnimation.Open );
			popup.InitPopup( _slot, 0, 0 );
		}
	}

	public	void OnDemolish( GameObject popupObj, UIButton btn )
	{
		// Only "Yes" sends the demolish request with the facility's idx, slot, id and level; the
		// message box closes in every case.
		if( btn.gameObject.name.Equals("Yes") )	// 철거 버튼 누르기
		{
			Town				townFacility		= Global.Instance.GetInventory().GetTownFacility( _slot, _facilityId );
			// A missing facility or one with idx 0 sends no request, but the message box still
			// closes.
			if( null == townFacility || townFacility._idx == 0 )
			{
				MsgBox.Instance.Close( popupObj );
				return;
			}
			
			WWWDestoryFacility		www			= WebConnector.Instance.Add<WWWDestoryFacility>();
			www._inputParam._data._idx			= townFacility._idx;
			www._inputParam._data._slot			= townFacility._slot;
			www._inputParam._data._facilityId	= townFacility._facilityId;
			www._inputParam._data._level		= townFacility._level;
			www.Req();
		}
		
		MsgBox.Instance.Close( popupObj );
	}
}
