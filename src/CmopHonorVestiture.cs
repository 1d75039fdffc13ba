/*
 * Fills one row of the honor-vestiture list and reacts when the row is clicked. SetData shows the
 * row's owner name, the current honor level text and grade icon, and a max marker when the table
 * has no entry for the next level. It lights a level-up marker only when the consume check
 * completes and the inventory holds at least one eligible card. Awake must run before SetData,
 * because it finds the child widgets and attaches the consume checker that SetData uses. Select
 * either shows a message or hands the row's world ID to the honor-vestiture popup.
 */
using System.Collections.Generic;
using UnityEngine;

class CmopHonorVestiture : MonoBehaviour
{
    public byte _honorVestitureType;
    public byte _honorLevel;
    /// <summary>
    /// Holds Size until SetData runs, because SetData treats the enum's default value as the
    /// player's own town.
    /// </summary>
    public DesignOtherWorld.WorldID _worldID = DesignOtherWorld.WorldID.Size;

    UISprite _gradeIcon;
    UILabel _name;
    UILabel _level;
    GameObject _max;
    GameObject _levelUp;

    /// <summary>
    /// One checker per row, attached in Awake and set up again on each SetData call for the next
    /// level's entry.
    /// </summary>
    CheckConsumeHonorVestiturePromotion _checkConsume;

    void Awake()
    {
        // The child paths are fixed by the row prefab; if a child is missing, Find returns null
        // and the chained call throws.
        _gradeIcon = transform.Find("NobilityMark").Find("GradeIcon").GetComponent<UISprite>();
        _name = transform.Find("Name").GetComponent<UILabel>();
        _level = transform.Find("LV").GetComponent<UILabel>();
        _max = transform.Find("Max").gameObject;
        _levelUp = transform.Find("LevelUp").gameObject;

        _checkConsume = gameObject.AddComponent<CheckConsumeHonorVestiturePromotion>();

        // Wires the row's button to Select by name, so renaming Select has to be matched here.
        SceneDirector.BuildButtonMessage(gameObject, this, "Select");
    }

    public void SetData(DesignOtherWorld.WorldID worldID, byte honorVestitureType, byte honorLevel, long baseCharacterIdx, int baseCharacterId)
    {
        _worldID = worldID;
        _honorVestitureType = honorVestitureType;
        _honorLevel = honorLevel;

        if (_worldID == default(DesignOtherWorld.WorldID))	// 자기자신
        {
            _name.text = Global.Instance.GetInventory().GetTownState(true)._townName;
            // An empty custom town name falls back to the town's name from the table.
            if (string.IsNullOrEmpty(_name.text))
            {
                DesignTown town = TableManager.Instance.GetTown(Global.Instance.GetInventory().GetTownState(true)._townId);
                _name.text = TableManager.String(town._name);
            }
        }
        else
        {
            // Rows for other worlds are only built when the table has an entry for that world, so
            // this lookup has a row to read.
            DesignOtherWorld designOtherWorld = TableManager.Instance.getOtherWorld((int)_worldID);
            _name.text = TableManager.String(designOtherWorld._nationName);
        }

        // Level 0 shows a fixed string and hides the grade icon, since there is no honor entry to
        // draw it from.
        if (_honorLevel == 0)
        {
            _level.text = TableManager.String(106602);
            _gradeIcon.gameObject.SetActive(false);
        }
        else
        {
            DesignHonor honor = TableManager.Instance.GetDesignHonor(_honorLevel);
            _level.text = string.Format("{0} {1}", TableManager.String(honor._name), TableManager.String(honor._subName));
            _gradeIcon.atlas = ResManager.GetAtlas(honor._backFolder, honor._backAtlas);
            _gradeIcon.spriteName = honor._backImage;
            _gradeIcon.gameObject.SetActive(true);
        }

        // Looks up the entry one level above the current one; at level 255 the byte cast wraps
        // this to 0.
        DesignHonorVestiture nextHonorVestiture = TableManager.Instance.GetDesignHonorVestiture(_worldID, _honorVestitureType, (byte)(_honorLevel + 1));
        // No next entry means the top level is reached; Select reads this marker's active state to
        // refuse further promotion.
        _max.SetActive(nextHonorVestiture == null);

        if (nextHonorVestiture != null)
        {
            // init must come before check so the check runs against the next level's requirements.
            _checkConsume.init(nextHonorVestiture);
            var result = _checkConsume.check();

            // Gathers the cards the player could spend on the next level; the level-up marker
            // needs at least one.
            List<BaseObject> cardList = new List<BaseObject>();
            if (nextHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.MonsterId ||
                nextHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.MonsterGrade)
            {
                cardList.AddRange(Global.Instance.GetInventory().getMonsterList(Inventory.MonsterListSort.None, 1, 1));

                if (nextHonorVestiture != null)
                {
                    // Walks backwards so that removing the current card leaves the indexes of
                    // cards not yet visited unchanged.
                    for (int i = cardList.Count - 1; i >= 0; --i)
                    {
                        BaseObject ibo = cardList[i];
                        // Deployed monsters are never offered.
                        if (Global.Instance._GameData._inventory.isMonsterDeploy(ibo._idx, 0, 0))
                            cardList.Remove(ibo);

                        // MonsterId matches the design ID exactly, and MonsterGrade matches the
                        // design grade, both against _needCardValue.
                        if (nextHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.MonsterId)
                        {
                            if (ibo._designId != nextHonorVestiture._needCardValue)
                                cardList.Remove(ibo);
                        }
                        else if (nextHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.MonsterGrade)
                        {
                            if ((ibo as Monster).getDesignData()._grade != nextHonorVestiture._needCardValue)
                                cardList.Remove(ibo);
                        }
                    }
                }
            }
            else
            {
                cardList.AddRange(Global.Instance.GetInventory().getCharacterList(Inventory.CharacterListSort.None));

                // The base character is read here because a CharacterId requirement of 0 resolves
                // to its design ID.
                Character character = Global.Instance.GetInventory().GetCharacterData(baseCharacterIdx);
                for (int i = cardList.Count - 1; i >= 0; --i)
                {
                    BaseObject ibo = cardList[i];
                    if (ibo._idx == baseCharacterIdx)
                    {
                        // 기준 인물 제외
                        cardList.Remove(ibo);
                        continue;
                    }

                    // A character that is deployed, exploring or placed in the sanctum is dropped,
                    // and the else-if chain removes it only once for these cases.
                    if (Global.Instance._GameData._inventory.isCharacterDeploy(ibo._idx, 0, 0, 0, 0, false))
                        cardList.Remove(ibo);
                    else if (Global.Instance._GameData._inventory.isCharacterExplore(ibo._idx))
                        cardList.Remove(ibo);
                    else if (Global.Instance._GameData._inventory.isCharacterSanctum(ibo._idx, 0))
                        cardList.Remove(ibo);

                    if (nextHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterId)
                    {
                        // A requirement value of 0 means another copy of the base character: with
                        // a base design ID of 1001, only other characters with design ID 1001
                        // remain.
                        int id = nextHonorVestiture._needCardValue;
                        if (id == 0)
                            id = character._designId;

                        if (ibo._designId != id)
                            cardList.Remove(ibo);
                    }
                    else if (nextHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterGrade)
                    {
                        if ((ibo as Character)._grade != nextHonorVestiture._needCardValue)
                            cardList.Remove(ibo);
                    }
                    else if (nextHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterJobGrade)
                    {
                        // Job grade comes from the character's job design, not from the
                        // character's own grade.
                        DesignCharacterJob info = (ibo as Character).getDesignCharacterJob();
                        if (info._jobGrade != nextHonorVestiture._needCardValue)
                            cardList.Remove(ibo);
                    }
                }
            }

            bool isCard = cardList.Count > 0;
            // Both conditions must hold, for example resources complete but no free matching card
            // leaves the marker hidden.
            _levelUp.SetActive(result == CheckConsume.eResult.result_Completed && isCard == true);
        }
        else
        {
            _levelUp.SetActive(false);
        }
    }

    void Select(UIButton btn)
    {
        if (_max.activeInHierarchy == true)
        {
            InstanceMsg.Instance.AddMsg(53691);
            return;
        }

        // The honor rank reached by the player's current honor points caps the allowed level: with
        // a cap of 3, a row at level 2 may promote to 3, but a row at level 3 is refused because 4
        // exceeds the cap.
        DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        if (honor._honorVestiture == 0 || honor._honorVestiture < _honorLevel + 1)	// 영지 최신 문장보다 높은 단계의 경우
        {
            string currentName = string.Format("{0} {1}", TableManager.String(honor._name), TableManager.String(honor._subName));
            string beforeName = string.Empty;
            // With no cap at all there is no previous honor to name, so a fixed string is used.
            if (honor._honorVestiture == 0)
            {
                beforeName = TableManager.String(106603);
            }
            else
            {
                DesignHonor beforeHonor = TableManager.Instance.GetDesignHonor(honor._honorVestiture);
                beforeName = string.Format("{0} {1}", TableManager.String(beforeHonor._name), TableManager.String(beforeHonor._subName));
            }
            string nextName = string.Empty;
            // Finds the first rank that permits the level after the current cap, so the message
            // can say what to reach next; if none is found, the name stays empty.
            DesignHonor nextHonor = TableManager.Instance.FindNextHonorVestiturePossible(honor._honorVestiture + 1);
            if (nextHonor != null)
            {
                nextName = string.Format("{0} {1}", TableManager.String(nextHonor._name), TableManager.String(nextHonor._subName));
            }

            string msg = string.Format(TableManager.String(106691), currentName, beforeName, nextName);
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, msg);
            return;
        }

        // The parent popup opens the promotion popup for this row's world.
        PopupHonorVestiture popup = PopupManager.Instance.GetPopupScript<PopupHonorVestiture>(PopupManager.PopupType.HonorVestiture);
        popup.SelectHonorVestiture(_worldID);
    }
}
