/*
 * Builds a read-only detail view of one monster from its design id. InitPopup makes a local
 * Monster with _designId and _isCondition set, reads its design row and the related grade, nature,
 * size, type, attribute and camp rows, then fills the name, a Spine animation, five skill card
 * slots, three stat rows, feature labels, like and dislike rows and visitor rows. The id is kept
 * in _selectedId so Message can later open the drop popup or the battle stat tooltip for the same
 * monster. Message depends on InitPopup having run first, because InitPopup is where the tooltip
 * component is added. Each call to InitPopup also sends monster-book progress to both the mission
 * and union systems.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupBookMonsterDetail : PopupBase {

	/// <summary>
	/// Design id from the last InitPopup; Message reuses it to rebuild a Monster for the stat
	/// tooltip or to open the drop popup.
	/// </summary>
	private int _selectedId = 0;
	/// <summary>
	/// Both tooltips are components added to this popup's GameObject in InitPopup and stay null
	/// until then.
	/// </summary>
	private SkillCardToolTip _skillToolTip = null;
	private BattleStatToolTip _battleStatToolTip = null;

	/// <summary>
	/// Skill cards created by InitPopup, in creation order; the fill loop maps the first five
	/// positions to _skill1 through _skill5.
	/// </summary>
	private List<SkillCard> _skillList = new List<SkillCard>();

	public PopupBookMonsterDetail() {

	}

	/// <summary>
	/// The six related design rows looked up below are dereferenced later without null checks, so
	/// each lookup is expected to find a row for this monster.
	/// </summary>
	public void InitPopup( int monsterId) {

		_selectedId = monsterId;

		// This Monster exists only to resolve design data and compute the stats shown below;
		// _isCondition is set before any getter is called.
		Monster monster = new Monster();
		monster._designId = monsterId;
		monster._isCondition = true;
		DesignMonster data = monster.getDesignData();
		DesignMonsterGrade designMonsterGrade = TableManager.Instance.GetMonsterGrade( data._grade );
		DesignMonsterNature designMonsterNature = TableManager.Instance.GetMonsterNature( data._nature );
		DesignMonsterSize designMonsterSize= TableManager.Instance.GetMonsterSize( data._size );
		DesignMonsterType designMonsterType = TableManager.Instance.GetMonsterType( data._type );
		DesignAttribute designAttribute = TableManager.Instance.GetAttribute( data._attribute );
		DesignCamp designCamp = TableManager.Instance.GetCamp( data._camp );

		var infoObj = transform.Find("Info");

		// 이름.
		var nameObj = infoObj.Find("Name");
		UILabel nameLb = nameObj.GetComponent<UILabel>();
        // For example, level 10 with a name string that resolves to Slime gives "LV.10 Slime".
        nameLb.text = System.String.Format("LV.{0} {1}", data._level, TableManager.String(data._name));

		// 몬스터 모션 위치 값.
		GameObject spinePosition = transform.Find("SpinePosition").gameObject;
		// 몬스터 모션 가져오기.
		GameObject originSpine = ResManager.GetObject( "SpineData/", "Prefab_ObjectSpine" );
		// The Spine prefab is created as a child of SpinePosition, so it takes that anchor's place
		// in the layout.
		GameObject spineMonster = NGUITools.AddChild( spinePosition, originSpine );
		spineMonster.name = "SpineMonster";
		// 몬스터 애니메이션 설정.
		ObjectSpine objectSpine = spineMonster.GetComponent<ObjectSpine>();
		objectSpine.gameObject.SetActive( true );
		objectSpine.Init( data._spineFolder, data._spineData, ObjectSpine.Animation.victory, nameLb );

		// 탑 정보.
		Transform topLabel = infoObj.Find("TopLabel");

		// 등급.
		UILabel gradeLb = topLabel.Find("Grade").GetComponent<UILabel>();
        gradeLb.text = System.String.Format("{0}", TableManager.String(designMonsterGrade._name));

		// 속성.
		UISprite attrIcon = topLabel.Find("Attr").Find("Icon").GetComponent<UISprite>();
        attrIcon.spriteName = designAttribute._image;
		
		// 스킬.
		UIGrid grid = infoObj.Find("Skill").Find("Grid").GetComponent<UIGrid>();

		// 스킬 리스트 보여주기. ( 일단 레벨이 무조건 1이라고 하고 그 스킬의 데이터로만 보여주도록 했다. )
        for (int i = 0; i < 5; ++i)
        {
            // All five slots are created up front; slots with no skill are hidden in the fill loop
            // below rather than skipped here.
            GameObject skillObj = NGUITools.AddChild(grid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
            skillObj.name = System.String.Format("skillCard{0}", i + 1);
            SkillCard skillCard = skillObj.GetComponent<SkillCard>();
            _skillList.Add(skillCard);
        }

		// toolTip.
		_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		// The += adds the popup panel's depth to whatever depth the tooltip component starts with,
		// so it draws relative to this popup; the battle stat tooltip gets 5 more on top of the
		// panel depth.
		_skillToolTip._panelDepth += panel.depth;

		_battleStatToolTip = gameObject.AddComponent<BattleStatToolTip>();
		_battleStatToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

		int cnt = 0;
		foreach( SkillCard skillCard in _skillList )
		{
			DesignSkill designSkill = null;
			// cnt picks which design field feeds this card: 0 through 4 map to _skill1 through
			// _skill5, and any later card keeps designSkill null.
			if( 0 == cnt ) {
				designSkill = TableManager.Instance.GetLevel1Skill( data._skill1 );
			}
			else if( 1 == cnt ) {
				designSkill = TableManager.Instance.GetLevel1Skill( data._skill2 );
			}
			else if( 2 == cnt ) {
				designSkill = TableManager.Instance.GetLevel1Skill( data._skill3 );
			}
			else if( 3 == cnt ) {
				designSkill = TableManager.Instance.GetLevel1Skill( data._skill4 );
			}
			else if( 4 == cnt ) {
				designSkill = TableManager.Instance.GetLevel1Skill( data._skill5 );
			}

			// A null row hides the card, so a monster with three skills shows three cards and two
			// hidden slots.
			if( null == designSkill ) {
				skillCard.gameObject.SetActive( false );
			}
			else {
				skillCard.gameObject.SetActive( true );
				// Every shown skill uses its level-1 data, whatever level the monster has.
				skillCard.setCard( designSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip );
			}
			cnt++;
		}
		// stat.
		Transform statObj = infoObj.Find("Stat");

		Transform statName1 = statObj.Find("StatName1");
		Transform statName2 = statObj.Find("StatName2");
		Transform statName3 = statObj.Find("StatName3");

		statName1.gameObject.SetActive(true);
		statName2.gameObject.SetActive(true);
		statName3.gameObject.SetActive(true);

		UILabel statNameLb = null;
		UILabel statValueLb = null;
		
		statNameLb = statName1.GetComponent<UILabel>();
		statNameLb.gameObject.SetActive(true);
		
		statValueLb = statNameLb.transform.Find("Stat1").GetComponent<UILabel>();
        statNameLb.text = TableManager.String( 25004 );
        // N0 gives whole numbers with group separators from the current culture, e.g. 12345
        // becomes 12,345 where the culture uses commas.
        statValueLb.text = string.Format("{0:N0}", monster.getHp());
		
		statNameLb = statName2.GetComponent<UILabel>();
		statNameLb.gameObject.SetActive(true);
		
		statValueLb = statNameLb.transform.Find("Stat2").GetComponent<UILabel>();
		// An _attackType of 1 picks label string 25005 and any other value picks 25006; the number
		// shown is getAttack in both cases.
		if (data._attackType == 1) {
            statNameLb.text = TableManager.String(25005);
		} else {
            statNameLb.text = TableManager.String(25006);
		}
        statValueLb.text = string.Format("{0:N0}", monster.getAttack());

		statNameLb = statName3.GetComponent<UILabel>();
		statNameLb.gameObject.SetActive(true);

        statValueLb = statNameLb.transform.Find("Stat3").GetComponent<UILabel>();
        statNameLb.text = TableManager.String(25007);
        statValueLb.text = string.Format("{0:N0}", monster.getDefense());
				
		// 특성.
        Transform featureObj = infoObj.Find("Feature");
        featureObj.Find("Stat1").gameObject.SetActive(true);
		featureObj.Find("Stat2").gameObject.SetActive(true);

        // Feature row Stat1 shows nature on the left and size on the right; Stat2 shows type and
        // camp.
        featureObj.Find("Stat1").Find("LeftLabel").GetComponent<UILabel>().text = string.Format("{0}", TableManager.String(designMonsterNature._name));
		featureObj.Find("Stat1").Find("RightLabel").GetComponent<UILabel>().text = string.Format("{0}", TableManager.String(designMonsterSize._name));
        featureObj.Find("Stat2").Find("LeftLabel").GetComponent<UILabel>().text = string.Format("{0}", TableManager.String(designMonsterType._name));
		featureObj.Find("Stat2").Find("RightLabel").GetComponent<UILabel>().text = string.Format("{0}", TableManager.String(designCamp._name));
		
		// 선호 설정.
        Transform likeObj = infoObj.Find( "Like" );

		int likeCnt = 0;
        // The key picks the category (1 attribute, 2 grade, 3 size, 4 type, 5 nature, 6 camp, 7 a
        // specific monster) and the value is the row id in that table; a key outside 1 to 7 leaves
        // both strings empty but still fills a row.
        foreach (KeyValuePair<int, int> kv in data._likeList)
        {
			string likeType = string.Empty;
			string likeValue = string.Empty;
        	switch( kv.Key ) {
				case 1 : {
					likeType = TableManager.String(63706);
					DesignAttribute designMonsterAttribute = TableManager.Instance.GetAttribute( kv.Value );
					likeValue = TableManager.String(designMonsterAttribute._name);
				}
				break;
				case 2 : {
					likeType = TableManager.String(63707);
					DesignMonsterGrade designMonsterGrade1 = TableManager.Instance.GetMonsterGrade( kv.Value );
					likeValue = TableManager.String(designMonsterGrade1._name);
				}
				break;
				case 3 : {
					likeType =TableManager.String(52726);
					DesignMonsterSize designMonsterSize1 = TableManager.Instance.GetMonsterSize( kv.Value );
					likeValue = TableManager.String(designMonsterSize1._name);
				}
				break;
				case 4 : {
					likeType = TableManager.String(52727);
					DesignMonsterType designMonsterType1 = TableManager.Instance.GetMonsterType( kv.Value );
					likeValue = TableManager.String(designMonsterType1._name);
				}
				break;
				case 5 : {
					likeType = TableManager.String(52725);
					DesignMonsterNature designMonsterNature1 = TableManager.Instance.GetMonsterNature( kv.Value );
					likeValue = TableManager.String(designMonsterNature1._name);
				}
				break;
				case 6 : {
					likeType = TableManager.String(52728);
					DesignCamp designMonsterCamp = TableManager.Instance.GetCamp( kv.Value );
					likeValue = TableManager.String(designMonsterCamp._name);
				}
				break;
				case 7 : {
					likeType = TableManager.String(63708);
					DesignMonster designMonster = TableManager.Instance.GetMonster( kv.Value );
					likeValue = TableManager.String(designMonster._name);
				}
				break;
			}

			// Slots are found by name, LikeType1 and LikeValue1, then LikeType2 and so on; the
			// type text gets a trailing space.
			likeObj.Find( string.Format( "LikeType{0}", likeCnt + 1 ) ).GetComponent<UILabel>().text = string.Format( "{0} ", likeType );
			likeObj.Find( string.Format( "LikeValue{0}", likeCnt + 1 ) ).GetComponent<UILabel>().text = string.Format( "{0}", likeValue );
        	likeCnt++;
        }

		// Hides the slots left unused: one like entry hides LikeType2 and LikeValue2, and none
		// hides both pairs.
		for( int i = likeCnt; i < 2; ++i ) {
			likeObj.Find( string.Format( "LikeType{0}", i + 1 ) ).gameObject.SetActive( false );
			likeObj.Find( string.Format( "LikeValue{0}", i + 1 ) ).gameObject.SetActive( false );
		}

		// 싫어요 설정.
        Transform disLikeObj = infoObj.Find( "DisLike" );

		int disLikeCnt = 0;
        // Uses the same key-to-table mapping as the like list, but writes to objects spelled
        // DislikeType and DislikeValue.
        foreach (KeyValuePair<int, int> kv in data._dislikeList)
        {
			string disLikeType = string.Empty;
			string disLikeValue = string.Empty;

        	switch( kv.Key ) {
				case 1 : {
					disLikeType = TableManager.String(63706);
					DesignAttribute designMonsterAttribute = TableManager.Instance.GetAttribute( kv.Value );
					disLikeValue = TableManager.String(designMonsterAttribute._name);
				}
				break;
				case 2 : {
					disLikeType = TableManager.String(63707);
					DesignMonsterGrade designMonsterGrade1 = TableManager.Instance.GetMonsterGrade( kv.Value );
					disLikeValue = TableManager.String(designMonsterGrade1._name);
				}
				break;
				case 3 : {
					disLikeType = TableManager.String(52726);
					DesignMonsterSize designMonsterSize1 = TableManager.Instance.GetMonsterSize( kv.Value );
					disLikeValue = TableManager.String(designMonsterSize1._name);
				}
				break;
				case 4 : {
					disLikeType = TableManager.String(52727);
					DesignMonsterType designMonsterType1 = TableManager.Instance.GetMonsterType( kv.Value );
					disLikeValue = TableManager.String(designMonsterType1._name);
				}
				break;
				case 5 : {
					disLikeType = TableManager.String(52725);
					DesignMonsterNature designMonsterNature1 = TableManager.Instance.GetMonsterNature( kv.Value );
					disLikeValue = TableManager.String(designMonsterNature1._name);
				}
				break;
				case 6 : {
					disLikeType = TableManager.String(52728);
					DesignCamp designMonsterCamp = TableManager.Instance.GetCamp( kv.Value );
					disLikeValue = TableManager.String(designMonsterCamp._name);
				}
				break;
				case 7 : {
					disLikeType = TableManager.String(63708);
					DesignMonster designMonster = TableManager.Instance.GetMonster( kv.Value );
					disLikeValue = TableManager.String(designMonster._name);
				}
				break;
			}

			disLikeObj.Find( string.Format( "DislikeType{0}", disLikeCnt + 1 ) ).GetComponent<UILabel>().text = string.Format( "{0} ", disLikeType );
			disLikeObj.Find( string.Format( "DislikeValue{0}", disLikeCnt + 1 ) ).GetComponent<UILabel>().text = string.Format( "{0}", disLikeValue );
        	disLikeCnt++;
        }

		// Up to two dislike slots; any slot after the last entry is hidden.
		for( int i = disLikeCnt; i < 2; ++i ) {
			disLikeObj.Find( string.Format( "DislikeType{0}", i + 1 ) ).gameObject.SetActive( false );
			disLikeObj.Find( string.Format( "DislikeValue{0}", i + 1 ) ).gameObject.SetActive( false );
		}

		// 방문객들.
		Transform visitorObj = infoObj.Find( "Visitor" ).Find( "Grid" );
		int visitorCnt = 0;
		// Only the keys of _adventurerList are used, as adventurer ids; the values are ignored.
		foreach( KeyValuePair<int, int> kv in data._adventurerList ) {
			visitorObj.Find( string.Format( "Visitor{0}", visitorCnt + 1 ) ).Find( "Label" ).GetComponent<UILabel>().text = string.Format( "{0}", TableManager.String(TableManager.Instance.GetAdventurer( kv.Key )._name) );
			visitorCnt++;
		}
		// There are six visitor slots; slots past the list count are hidden, so three visitors
		// hide Visitor4 through Visitor6.
		for( int i = visitorCnt; i < 6; ++i ) {
			visitorObj.Find( string.Format( "Visitor{0}", i + 1 ) ).gameObject.SetActive(false);
		}

		// 임무.
		WWWMissionProgress.SendProgress( DesignMission.Condition.Book_Monster, 1 );
		UnionManager.Instance.SendProgress( DesignUnion.Condition.Book_Monster, 0, 1 );
	}

	/// <summary>
	/// Routes on the button's GameObject name; "On" builds a fresh Monster from _selectedId and
	/// needs the _battleStatToolTip that InitPopup created.
	/// </summary>
	public override void Message( UIButton btn ) {
		if( btn.gameObject.name.Equals( "No" ) || btn.gameObject.name.Equals( "Close" ) ) {
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}
		else if( btn.gameObject.name.Equals( "DropInfoBtn" ) ) {
			PopupBookMonsterDrop popup = PopupManager.Instance.Show<PopupBookMonsterDrop>( PopupManager.PopupType.BookMonsterDrop , Define.PopupAnimation.Open, true );
			popup.InitPopup(_selectedId);
		}
		else if( btn.gameObject.name.Equals( "On" ) ) {
			Monster monster = new Monster();
			monster._designId = _selectedId;
			monster._isCondition = true;

			_battleStatToolTip.show( monster );
		}
	}
}
