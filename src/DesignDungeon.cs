/*
 * Holds one dungeon's stats, requirements and reward maps, and adds helpers that read related rows
 * from TableManager and draw the dungeon on NGUI sprites. SetDungeonIcon sets the icon image and
 * then calls AddDungeonIconGrade, which adds, updates or removes a child sprite named "GradeIcon".
 * AddFallenEvent works the same way with a child named "FallenEvent". Finding these children by
 * name lets repeated calls reuse the existing child instead of stacking duplicates.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DesignDungeon
{
	public enum Type {
		Normal = 1,
		Fortress,
		Special,
	}

	public int _index;
	public string _folder;
	public string _atlas;
	public string _image;
	public int _name;
	public int _dungeonGrade;
	public int _dungeonType;
	public int _attribute;
	public int _honorLevel;
	public int _size;
	public int _style;
	public int _resource;
	public int _relic;
	public int _growSize;
	public int _growStyle;
	public int _growResource;
	public int _growRelic;
	public int _resourceType;
	public int _relicType;
	public int _needExtendItemType;
	public Dictionary<int, int> _needFightItemList = new Dictionary<int, int>();
	public List<int> _defaultMonsterList = new List<int>();
	public int _remodelingPrevDungeonId;
	public List<int> _canRemodelingDungeonIdList = new List<int>();
	public Dictionary<int, int> _needRemodelingItemList = new Dictionary<int, int>();
	public int _needHonor;
	public int _needIndustryType;
	public int _needIndustryValue;
	public int _visitSkipTurn;
	public int _needCloseGold;
	public int _closeAdsPercentage;
	public Dictionary<int, int> _getCloseItemList = new Dictionary<int, int>();
	public Dictionary<int, int> _adventurerList = new Dictionary<int, int>();
	public List<int> _visitItemTypeList = new List<int>();
	public List<int> _visitItemValue = new List<int>();
	public List<int> _visitItemSeed = new List<int>();
	public List<int> _buffSkillList = new List<int>();
	public DesignDungeon.Type _type;
	public Dictionary<int, int> _getCloseBonusItemType = new Dictionary<int, int>();
	public int _reserves;
	public int _resourcePenalty;
	public int _relicPenalty;
	public bool _isAlbum;
	public int _winRewardType;
	public int _winRewardValue;
	public Dictionary<int, int> _winRewardCharacter = new Dictionary<int, int>();
	public int _needExploreSearch;

	/// <summary>
	/// Looks up the grade row whose id is _dungeonGrade.
	/// </summary>
	public DesignDungeonGrade GetDesignDungeonGrade()
	{
		return TableManager.Instance.GetDungeonGrade(this._dungeonGrade);
	}
	
	/// <summary>
	/// Looks up the extend row from this dungeon's extend item type together with the given extend
	/// level.
	/// </summary>
	public DesignDungeonExtend GetDesignDungeonExtend(int extend)
	{
		return TableManager.Instance.GetDungeonExtend(this._needExtendItemType, extend);
	}
	
	/// <summary>
	/// Adds up a strength score over _defaultMonsterList and returns 0 when the list is empty. A
	/// monster with attack type 1 adds _attack, attack type 2 adds _attack_m, and any other type
	/// adds neither. Every monster also adds hp and defense. For example, a type-2 monster with
	/// _attack_m 30, hp 100 and defense 20 adds 150.
	/// </summary>
	public int GetDefaultMonsterAttack()
	{
		int result = 0;
		
		DesignMonster designMonster = null;
		foreach (int monsterId in this._defaultMonsterList) {
			designMonster = TableManager.Instance.GetMonster(monsterId);
			if (designMonster._attackType == 1) {
				result += designMonster._attack;
			} else if (designMonster._attackType == 2) {
				result += designMonster._attack_m;
			}
			
			// Hp and defense are added outside the attack-type branch, so every listed monster
			// contributes them.
			result += designMonster._hp;
			result += designMonster._defense;
		}
		
		return result;
	}

	public string GetAttributeSpriteName()
	{
		DesignAttribute designAttribute = TableManager.Instance.GetAttribute(this._attribute);
		return designAttribute._image;
	}

	/// <summary>
	/// Returns 0 for a character id that has no entry, instead of throwing as the indexer would.
	/// </summary>
	public int GetWinRewardCharacterBonus(int characterId)
	{
		if (!this._winRewardCharacter.ContainsKey(characterId)) {
			return 0;
		}
		return this._winRewardCharacter[characterId];
	}
	
	/// <summary>
	/// Does nothing when sprite is null. The grade badge is placed at the sprite's depth plus one,
	/// and the optional button gets the same image as its normal-state sprite.
	/// </summary>
	public void SetDungeonIcon(UISprite sprite, UIButton button = null)
	{
		if(sprite == null) return;

		sprite.atlas = ResManager.GetAtlas(this._folder, this._atlas);
		sprite.spriteName = this._image;
		
		this.AddDungeonIconGrade(sprite.gameObject, sprite.depth);
		
		if (null != button) {
			button.normalSprite = this._image;
		}
	}
	
	/// <summary>
	/// Grade-1 and Fortress dungeons show no badge, so any existing "GradeIcon" child is destroyed
	/// (Unity destroys it at the end of the frame) and the method returns. Other dungeons either
	/// reuse the existing child by setting its atlas, sprite and depth, or create a new one. Depth
	/// + 1 draws the badge above the icon.
	/// </summary>
	public void AddDungeonIconGrade(GameObject iconObj, int depth)
	{
		Transform gradeIconTrans = iconObj.transform.Find("GradeIcon");
		if (this._dungeonGrade == 1 || this._type == DesignDungeon.Type.Fortress) {
			if (gradeIconTrans != null) {
				UnityEngine.Object.Destroy(gradeIconTrans.gameObject);
			}
			
			return;
		}
		
		string image = string.Empty;
		DesignDungeonGrade designDungeonGrade = TableManager.Instance.GetDungeonGrade(this._dungeonGrade);
		UIAtlas atlas = ResManager.GetAtlas(designDungeonGrade._folder, designDungeonGrade._atlas);
		image = designDungeonGrade._image;
		
		UISprite gradeSprite = null;
		if (gradeIconTrans != null) {
			gradeSprite = gradeIconTrans.GetComponent<UISprite>();
			gradeSprite.atlas = atlas;
			gradeSprite.spriteName = image;
			gradeSprite.depth = depth + 1;
		} else {
			// The new sprite is named "GradeIcon" so later calls find it and update it rather than
			// adding another one.
			gradeSprite = NGUITools.AddSprite(iconObj, atlas, image, depth + 1);
			gradeSprite.gameObject.name = "GradeIcon";
			gradeSprite.MakePixelPerfect();
			gradeSprite.depth = depth + 1;

			// These fixed offset and scale values position the new badge relative to the icon.
			// They are applied only when the badge is created.
			gradeSprite.transform.localPosition = new Vector3(0f, -19f, 0f);
			gradeSprite.transform.localScale = new Vector3(0.63f, 0.63f, 1f);
		}
	}

	/// <summary>
	/// Does nothing for a null card. If a "FallenEvent" child already exists it is only shown or
	/// hidden. Otherwise a prefab instance is added only while the event applies, and it is named
	/// so later calls find it.
	/// </summary>
	public void AddFallenEvent(GameObject dungeonCard)
	{
		if(dungeonCard == null) return;

		bool isFallen = TableManager.Instance.CheckDungeonFallenEvent(this._index);

		Transform fallenTrans = dungeonCard.transform.Find("FallenEvent");
		if(fallenTrans != null) {
			fallenTrans.gameObject.SetActive(isFallen);
			return;
		}
		
		if(isFallen) {
			GameObject fallenPrefab = ResManager.GetObject("Prefab/Object/","Prefab_DungeonFallenEvent");
			GameObject fallenObj = NGUITools.AddChild(dungeonCard,fallenPrefab);
			fallenObj.name = "FallenEvent";
		}
	}
}
