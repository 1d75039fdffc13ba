/*
 * Drives a popup that previews raising one owned character's honor vestiture level in a given
 * world and sends the request. InitPopup must run first: it stores the character index and world,
 * finds the consume checker and builds two hidden material card slots, then calls
 * UpdateCharacterInfo. UpdateCharacterInfo reloads the character and its current and next table
 * rows, and fills in the honor names, three job-dependent stats before and after, and the material
 * requirement. SelectMaterial, Message and OnConfirm all read those rows later. A chosen material
 * comes in through SetMaterial, the Promotion button checks it before OnConfirm sends a
 * WWWHonorVestiture request, and SuccessHonorVestiture clears the material and redraws everything.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupHonorVestiturePromotion : PopupBase 
{
 
	/// <summary>
	/// Index of the owned character. InitPopup sets it, and UpdateCharacterInfo uses it to fetch
	/// the character from the inventory again on every refresh.
	/// </summary>
	public      long                                _characterIdx;
	private     Character                        	_character;
	/// <summary>
	/// Row for the current level. It may be null; every formula then counts its bonus as 0.
	/// </summary>
	private     DesignHonorVestiture          		_designHonorVestiture;
	/// <summary>
	/// Row for the next level. Null is handled as the maximum level: the MaxHonor panel is shown,
	/// and SelectMaterial and the stat preview skip their next-level work.
	/// </summary>
	private     DesignHonorVestiture          		_designNextHonorVestiture;
	
	/// <summary>
	/// Found in InitPopup and given the next-level row on each refresh. Its check() result must be
	/// result_Completed before a promotion is confirmed.
	/// </summary>
	private     CheckConsumeHonorVestiturePromotion _consume;
	
	/// <summary>
	/// Material chosen through SetMaterial, or null when none is chosen. A Character shows on the
	/// character slot; any other object is shown and sent as a Monster.
	/// </summary>
	private     BaseObject                          _selectMaterial;
	private     CharacterCard                       _selectCharacterCard;
	private     MonsterCard                       	_selectMonsterCard;
	private     GameObject                          _noSelectCard;
    
    /// <summary>
    /// Holds WorldID.Size until InitPopup replaces it with the real world.
    /// </summary>
    public      DesignOtherWorld.WorldID            _worldID = DesignOtherWorld.WorldID.Size;


    /// <summary>
    /// Call once after the popup is shown. A second call would add another pair of slot cards,
    /// because the slots are not removed here.
    /// </summary>
    public void InitPopup(long idx, DesignOtherWorld.WorldID worldID)
    {
        _characterIdx = idx;
        _worldID      = worldID;

        _consume = transform.Find("Condition").Find("ConsumeCondition").GetComponent<CheckConsumeHonorVestiturePromotion>();

        GameObject prefabCharacter = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
        GameObject prefabMonster = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

        // The NoSelect placeholder and both slot cards share one local position. UpdateSelectCard
        // keeps exactly one of them visible.
        _noSelectCard = transform.Find("Condition").Find("CardPosition").Find("NoSelect").gameObject;
        _selectCharacterCard = NGUITools.AddChild(transform.Find("Condition").Find("CardPosition").gameObject, prefabCharacter).GetComponent<CharacterCard>();
        _selectCharacterCard.transform.localPosition = _noSelectCard.transform.localPosition;
        // Tapping a filled slot reopens the picker so the choice can be changed. Taps on the empty
        // placeholder arrive through Message as "NoSelect".
        SceneDirector.BuildButtonMessage(_selectCharacterCard.gameObject, this, "SelectMaterial");

        _selectMonsterCard = NGUITools.AddChild(transform.Find("Condition").Find("CardPosition").gameObject, prefabMonster).GetComponent<MonsterCard>();
        _selectMonsterCard.transform.localPosition = _noSelectCard.transform.localPosition;
        SceneDirector.BuildButtonMessage(_selectMonsterCard.gameObject, this, "SelectMaterial");

        UpdateCharacterInfo();
    }
    /// <summary>
    /// Rebuilds the Info and Condition panels from fresh data, so it also serves as the refresh
    /// after a successful promotion.
    /// </summary>
    private void UpdateCharacterInfo()
    {
        //Character
        _character = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(_characterIdx);
        DesignCharacter designC = _character.getDesignData();

        // The level is stored per world. The next level is the same byte plus one, e.g. 3 gives
        // the row for 4.
        byte nowHonorVestitureLevel     = _character.GetHonorVestitureLevel(_worldID);

        _designHonorVestiture       = TableManager.Instance.GetDesignHonorVestiture(_worldID, designC._honorVestitureType, nowHonorVestitureLevel);
        _designNextHonorVestiture   = TableManager.Instance.GetDesignHonorVestiture(_worldID, designC._honorVestitureType, (byte)(nowHonorVestitureLevel + 1));

        Transform t = transform.Find("Info");


        GameObject prefabCharacterCard  = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");

        Transform positionCharacterCard = t.Find("PositionCharacterCard");
        // Clears the card left by an earlier refresh so repeated calls do not stack character
        // cards.
        Util.RemoveChild(positionCharacterCard, true);
        CharacterCard characterCard = NGUITools.AddChild(positionCharacterCard.gameObject, prefabCharacterCard).GetComponent<CharacterCard>();
        characterCard.setCard(_character, BaseCard.CardType.Character_Promotion);


        UILabel uiCharacterName = t.Find("Name").GetComponent<UILabel>();
        uiCharacterName.text = _character.getName();
        
        uiCharacterName = t.Find("BeforeHonor").GetComponent<UILabel>();
        // Level 0 has no honor row, so string 106602 is shown instead. AfterHonor uses the same
        // string when there is no next row.
        if (nowHonorVestitureLevel == 0)
        {
            uiCharacterName.text = TableManager.String(106602);
        }
        else
        {
            // Honor rows are looked up by the vestiture level number itself.
            DesignHonor designHonor = TableManager.Instance.GetDesignHonor(nowHonorVestitureLevel);
            uiCharacterName.text = string.Format("{0} {1}", TableManager.String(designHonor._name), TableManager.String(designHonor._subName));
        }



        uiCharacterName = t.Find("AfterHonor").GetComponent<UILabel>();
        if (_designNextHonorVestiture == null)
        {
            uiCharacterName.text = TableManager.String(106602);
        }
        else
        {
            DesignHonor designHonor = TableManager.Instance.GetDesignHonor(nowHonorVestitureLevel + 1);
            uiCharacterName.text = string.Format("{0} {1}", TableManager.String(designHonor._name), TableManager.String(designHonor._subName));
        }


        
        DesignCharacterJob designCJ = TableManager.Instance.GetDesignCharacterJob(designC._job);

        Transform t2 = t.Find("PromotionInfo");
        UILabel uiPromotionName = t2.Find("StatLabel").GetComponent<UILabel>();
        UILabel uiStatResult    = uiPromotionName.transform.Find("Stat").GetComponent<UILabel>();
        UILabel uiStat1Name     = t2.Find("Stat1").Find("StaticLabel").GetComponent<UILabel>();
        UILabel uiStat2Name     = t2.Find("Stat2").Find("StaticLabel").GetComponent<UILabel>();
        UILabel uiStat3Name     = t2.Find("Stat3").Find("StaticLabel").GetComponent<UILabel>();
        UILabel uiStat1Before   = t2.Find("Stat1").Find("Label1").GetComponent<UILabel>();
        UILabel uiStat2Before   = t2.Find("Stat2").Find("Label1").GetComponent<UILabel>();
        UILabel uiStat3Before   = t2.Find("Stat3").Find("Label1").GetComponent<UILabel>();
        UILabel uiStat1Result   = t2.Find("Stat1").Find("Label2").GetComponent<UILabel>();
        UILabel uiStat2Result   = t2.Find("Stat2").Find("Label2").GetComponent<UILabel>();
        UILabel uiStat3Result   = t2.Find("Stat3").Find("Label2").GetComponent<UILabel>();

        // plusResult is reused for each of the three stat results. plusResult2 is the gain in
        // summed bonus and stays 0 at the maximum level.
        int plusResult = 0;
        int plusResult2 = 0;
        if (_designNextHonorVestiture != null)
        {
            // The gain is the next row's summed bonus minus the current row's, both for this job
            // type and attack type. For example, 30 minus 18 shows 12; with no current row it
            // shows 30.
            plusResult2 = _designNextHonorVestiture.GetSumPlus(designCJ._type, designC._attackType);
            plusResult2 -= _designHonorVestiture == null ? 0 : _designHonorVestiture.GetSumPlus(designCJ._type, designC._attackType);
        }


        uiStatResult.text = string.Format(TableManager.String(52695), plusResult2);
        // Three branches by job type: Attack shows hp, attack and defense; Search shows mobility,
        // luck and search; Deploy shows produce, excavate and transport. Any other type leaves
        // those labels untouched.
        if (designCJ._type == (byte)DesignCharacterJob.eType.Attack)
        {
            uiPromotionName.text = TableManager.String(52692);

            uiStat1Name.text = TableManager.String(25004);
            // Melee characters get label 25005 and every other attack type gets 25006. The same
            // split picks _plusAttack or _plusAttack_m below.
            uiStat2Name.text = designC._attackType == (byte)DefineHelper.eATTACKTYPE.Melee ? TableManager.String(25005) : TableManager.String(25006);
            uiStat3Name.text = TableManager.String(25007);

            uiStat1Before.text = _character.getHp().ToString();
            uiStat2Before.text = _character.getAttack().ToString();
            uiStat3Before.text = _character.getDefense().ToString();

            if (_designNextHonorVestiture != null)
            {
                // The result is the current stat plus the next bonus minus the current bonus. For
                // example, hp 500 with next +40 and current +25 gives 515.
                plusResult = _character.getHp() + _designNextHonorVestiture._plusHp;
                plusResult -= (_designHonorVestiture == null ? 0 : _designHonorVestiture._plusHp);
                uiStat1Result.text = plusResult.ToString();

                plusResult = designC._attackType == (byte)DefineHelper.eATTACKTYPE.Melee ? _character.getAttack() + _designNextHonorVestiture._plusAttack
                    : _character.getAttack() + _designNextHonorVestiture._plusAttack_m;
                // The current row's attack bonus is taken from the same melee or non-melee column
                // as the next row's, so the difference stays like for like.
                plusResult -= _designHonorVestiture == null ? 0 : (designC._attackType == (byte)DefineHelper.eATTACKTYPE.Melee ? _designHonorVestiture._plusAttack : _designHonorVestiture._plusAttack_m);
                uiStat2Result.text = plusResult.ToString();

                plusResult = _character.getDefense() + _designNextHonorVestiture._plusDefense;
                plusResult -= _designHonorVestiture == null ? 0 : _designHonorVestiture._plusDefense;
                uiStat3Result.text = plusResult.ToString();
            }
            else
            {
                // At the maximum level there is no next row, so each result repeats the current
                // value.
                uiStat1Result.text = _character.getHp().ToString();
                uiStat2Result.text = _character.getAttack().ToString();
                uiStat3Result.text = _character.getDefense().ToString();
            }
        }
        else if (designCJ._type == (byte)DesignCharacterJob.eType.Search)
        {
            uiPromotionName.text = TableManager.String(52693);

            uiStat1Name.text = TableManager.String(25008);
            uiStat2Name.text = TableManager.String(25009);
            uiStat3Name.text = TableManager.String(25010);

            uiStat1Before.text = _character.getMobility().ToString();
            uiStat2Before.text = _character.getLucky().ToString();
            uiStat3Before.text = _character.getSearch().ToString();

            if (_designNextHonorVestiture != null)
            {
                // The same formula as the Attack branch, applied to mobility, luck and search.
                plusResult = _character.getMobility() + _designNextHonorVestiture._plusMobility;
                plusResult -= (_designHonorVestiture == null ? 0 : _designHonorVestiture._plusMobility);
                uiStat1Result.text = plusResult.ToString();

                plusResult = _character.getLucky() + _designNextHonorVestiture._plusLucky;
                plusResult -= (_designHonorVestiture == null ? 0 : _designHonorVestiture._plusLucky);
                uiStat2Result.text = plusResult.ToString();

                plusResult = _character.getSearch() + _designNextHonorVestiture._plusSearch;
                plusResult -= _designHonorVestiture == null ? 0 : _designHonorVestiture._plusSearch;
                uiStat3Result.text = plusResult.ToString();
            }
            else
            {
                uiStat1Result.text = _character.getMobility().ToString();
                uiStat2Result.text = _character.getLucky().ToString();
                uiStat3Result.text = _character.getSearch().ToString();
            }
        }
        else if (designCJ._type == (byte)DesignCharacterJob.eType.Deploy)
        {
            uiPromotionName.text = TableManager.String(52694);

            uiStat1Name.text = TableManager.String(25011);
            uiStat2Name.text = TableManager.String(25012);
            uiStat3Name.text = TableManager.String(25013);


            uiStat1Before.text = _character.getProduce().ToString();
            uiStat2Before.text = _character.getExcavate().ToString();
            uiStat3Before.text = _character.getTransport().ToString();

            if (_designNextHonorVestiture != null)
            {
                // The same formula, applied to produce, excavate and transport.
                plusResult = _character.getProduce() + _designNextHonorVestiture._plusProduce;
                plusResult -= (_designHonorVestiture == null ? 0 : _designHonorVestiture._plusProduce);
                uiStat1Result.text = plusResult.ToString();

                plusResult = _character.getExcavate() + _designNextHonorVestiture._plusExcavate;
                plusResult -= (_designHonorVestiture == null ? 0 : _designHonorVestiture._plusExcavate);
                uiStat2Result.text = plusResult.ToString();

                plusResult = _character.getTransport() + _designNextHonorVestiture._plusTransport;
                plusResult -= _designHonorVestiture == null ? 0 : _designHonorVestiture._plusTransport;
                uiStat3Result.text = plusResult.ToString();
            }
            else
            {
                uiStat1Result.text = _character.getProduce().ToString();
                uiStat2Result.text = _character.getExcavate().ToString();
                uiStat3Result.text = _character.getTransport().ToString();
            }
        }

        Transform tCondition = transform.Find("Condition");
        Transform tMaxHonor = transform.Find("MaxHonor");
        // Only one of the Condition and MaxHonor panels is active. The requirement label and the
        // consume checker are set up only while a next level exists.
        if (_designNextHonorVestiture != null)
        {
            tCondition.gameObject.SetActive(true);
            tMaxHonor.gameObject.SetActive(false);

            uiCharacterName = tCondition.Find("ConditionLabel").GetComponent<UILabel>();
            // The need type picks both the format string and the table that names the required
            // card. A type matching none of the five branches leaves the label's previous text.
            if (_designNextHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterId)
            {
                DesignCharacter needDesignC = null;
                // A CharacterId value of 0 names the promoted character's own design, so the label
                // shows its name.
                if (_designNextHonorVestiture._needCardValue == 0)
                {
                    needDesignC = _character.getDesignData();
                }
                else
                {
                    needDesignC = TableManager.Instance.GetDesignCharacter(_designNextHonorVestiture._needCardValue);
                }
                
                uiCharacterName.text = string.Format(TableManager.String(106635), TableManager.String(needDesignC._name));
            }
            else if (_designNextHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterGrade)
            {
                DesignCharacterGrade needDesignC = TableManager.Instance.GetDesignCharacterGrade(_designNextHonorVestiture._needCardValue);
                
                uiCharacterName.text = string.Format(TableManager.String(106636), TableManager.String(needDesignC._name));
            }
            else if (_designNextHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterJobGrade)
            {
                DesignCharacterJobGrade needDesignC = TableManager.Instance.GetDesignCharacterJobGrade(_designNextHonorVestiture._needCardValue);
                
                uiCharacterName.text = string.Format(TableManager.String(106637), TableManager.String(needDesignC._name));
            }
            else if (_designNextHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.MonsterId)
            {
                DesignMonster needDesignM = TableManager.Instance.GetMonster(_designNextHonorVestiture._needCardValue);

                // MonsterId shares format string 106635 with CharacterId; only the name source
                // differs.
                uiCharacterName.text = string.Format(TableManager.String(106635), TableManager.String(needDesignM._name));
            }
            else if (_designNextHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.MonsterGrade)
            {
                DesignMonsterGrade needDesignM = TableManager.Instance.GetMonsterGrade(_designNextHonorVestiture._needCardValue);
                
                uiCharacterName.text = string.Format(TableManager.String(106638), TableManager.String(needDesignM._name));
            }


            //Consume
            _consume.init(_designNextHonorVestiture, this);
        }
        else
        {
            tCondition.gameObject.SetActive(false);
            tMaxHonor.gameObject.SetActive(true);
        }


        // Runs last so the material slot matches _selectMaterial after the panels are rebuilt.
        UpdateSelectCard();
    }

    /// <summary>
    /// The button argument is not read, so Message can call this with null. At the maximum level
    /// nothing opens. Character-type needs open the character picker with the promoted character's
    /// index; monster-type needs open the monster picker.
    /// </summary>
    private void SelectMaterial(UIButton btn)
    {
        if (_designNextHonorVestiture == null)
            return;

        if(_designNextHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterId
            || _designNextHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterGrade
            || _designNextHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterJobGrade)
        {
            PopupHonorVestitureStuffCharacter popupStuffCharacter = PopupManager.Instance.Show<PopupHonorVestitureStuffCharacter>(PopupManager.PopupType.HonorVestitureStuffCharacter, Define.PopupAnimation.Open, true);
            popupStuffCharacter.InitPopup(_character._idx, _designNextHonorVestiture);
        }
        else if (_designNextHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.MonsterId
            || _designNextHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.MonsterGrade)
        {
            PopupHonorVestitureStuffMonster popupStuffMonster = PopupManager.Instance.Show<PopupHonorVestitureStuffMonster>(PopupManager.PopupType.HonorVestitureStuffMonster, Define.PopupAnimation.Open, true);
            popupStuffMonster.InitPopup(_designNextHonorVestiture);
        }
    }
    /// <summary>
    /// Hides all three slot objects first, then shows the single one that matches _selectMaterial.
    /// </summary>
    private void UpdateSelectCard()
    {
        _noSelectCard.SetActive(false);
        _selectCharacterCard.gameObject.SetActive(false);
        _selectMonsterCard.gameObject.SetActive(false);

        if(_selectMaterial == null)
        {
            _noSelectCard.SetActive(true);
        }
        else if(_selectMaterial is Character)
        {
            _selectCharacterCard.gameObject.SetActive(true);
            _selectCharacterCard.setCard(_selectMaterial as Character, BaseCard.CardType.Character_Inventory_Selected);
        }
        else
        {
            _selectMonsterCard.gameObject.SetActive(true);
            // Anything that is not a Character is passed as Monster.
            _selectMonsterCard.setCard(_selectMaterial as Monster, BaseCard.CardType.Monster_Inventory_Selected);
        }
    }

    /// <summary>
    /// Public entry for a chosen material. It only updates the slot; requirement and consume checks
    /// wait until Promotion is pressed.
    /// </summary>
    public void SetMaterial(BaseObject obj)
    {
        _selectMaterial = obj;
        UpdateSelectCard();
    }

    /// <summary>
    /// Drops the used material and rebuilds from fresh data, which rereads the stored level and so
    /// moves every row forward.
    /// </summary>
    public void SuccessHonorVestiture()
    {
        _selectMaterial = null;
        UpdateCharacterInfo();
    }

    /// <summary>
    /// Dispatches on the button GameObject's name: "Close", "NoSelect" and "Promotion". Any other
    /// name does nothing.
    /// </summary>
    public override void Message(UIButton btn)
	{
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if(btn.gameObject.name.Equals("NoSelect"))
        {
            SelectMaterial(null);
        }
        else if(btn.gameObject.name.Equals("Promotion"))
        {
            // The honor reached through honor points carries an allowance in _honorVestiture.
            // Promotion is blocked when the allowance is 0 or below the next row's _honor. For
            // example, an allowance of 2 against a requirement of 3 shows the message box.
            DesignHonor nowDesignHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            if(nowDesignHonor._honorVestiture == 0 || nowDesignHonor._honorVestiture < _designNextHonorVestiture._honor)
            {
                string nowHonor = string.Format("{0} {1}", TableManager.String(nowDesignHonor._name), TableManager.String(nowDesignHonor._subName));
                // The "needed" honor shown is looked up from the current allowance value itself,
                // so the message reports what the player's honor currently unlocks. A zero
                // allowance has no row, and the second format argument stays an empty string.
                DesignHonor needDesingHonor = TableManager.Instance.GetDesignHonor(nowDesignHonor._honorVestiture);
                string needHonor = string.Empty;
                if (needDesingHonor != null)
                {
                    needHonor = string.Format("{0} {1}", TableManager.String(needDesingHonor._name),TableManager.String(needDesingHonor._subName));
                }
                string possibleHonor = string.Empty;
                // Searches from one above the current allowance for the next honor that raises it.
                // When none is found, the third argument stays empty.
                DesignHonor possibleDesignHonor = TableManager.Instance.FindNextHonorVestiturePossible(nowDesignHonor._honorVestiture + 1);
                if (possibleDesignHonor != null)
                {
                    possibleHonor = string.Format("{0} {1}", TableManager.String(possibleDesignHonor._name), TableManager.String(possibleDesignHonor._subName));
                }


                // Format 106691 receives the current honor, the honor the allowance maps to, and
                // the next honor that would allow more.
                string message = string.Format(TableManager.String(106691), nowHonor, needHonor, possibleHonor);
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, message );

                return;
            }

            
            // A missing material and a failed consume check both show the same toast, 53690, for
            // one second at the top.
            if (_selectMaterial == null)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53690), InstanceMsg.Position.Top, 1.0f);
                return;
            }
            CheckConsume.eResult result = _consume.check();
            if (result != CheckConsume.eResult.result_Completed)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53690), InstanceMsg.Position.Top, 1.0f);
                return;
            }

            // The single material goes into a list for CheckDeleteObject together with the
            // promoted character. Its confirmation comes back through OnConfirm.
            List<BaseObject> deleteObject = new List<BaseObject>();

            deleteObject.Add(_selectMaterial);
            CheckDeleteObject.Check(deleteObject, _character, new PopupDeleteObjectConfirm.ConfirmDeleage(OnConfirm));
        }
	}

    /// <summary>
    /// A false result does nothing, and the chosen material stays selected.
    /// </summary>
    public void OnConfirm(bool result)
    {
        if (result)
        {
            WWWHonorVestiture www = WebConnector.Instance.Add<WWWHonorVestiture>();

            www._inputParam._characterIdx = _character._idx;
            www._inputParam._world = _worldID;
            // The level before promotion is read from the character at the moment of sending, not
            // from the cached rows.
            www._inputParam._beforeLevel = _character.GetHonorVestitureLevel(_worldID);
            // Only one material index is non-zero, chosen by the runtime type of _selectMaterial;
            // the other is sent as 0L.
            www._inputParam._materialCharacterIdx = _selectMaterial is Character ? _selectMaterial._idx : 0L;
            www._inputParam._materialMonsterIdx = _selectMaterial is Monster ? _selectMaterial._idx : 0L;

            // Local state is not changed here. SuccessHonorVestiture is the public method that
            // clears the material and redraws the popup.
            www.Req();
        }
    }
}
