/*
 * Lists idle profession characters as cards for fast search and keeps the list in step as
 * characters are removed or added. InitPopup filters the inventory's search-sorted list, and
 * SetupList places the first 14 cards at once, the first nine inside Slot1..Slot9 holders, while
 * an intro animation plays with scrolling off. Any further cards are added one per frame by a
 * coroutine. _viewList and _cardList are kept in the same order, and UpdateCardPosition places
 * each card by its index in _cardList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupFastSearch : PopupBase {
    private GameObject _prefabCard;
    private UIScrollView _scrollView;
    private UIGrid _grid;

    private CompFastSearch _fastSearch;

    /// <summary>
    /// Characters shown, in the same order as _cardList.
    /// </summary>
    private List<BaseObject> _viewList = new List<BaseObject>();

    private CharacterCardToolTip _characterToolTip;

    /// <summary>
    /// Cards in display order; a card's index times the grid cell width is its x position.
    /// </summary>
    private List<BaseCard> _cardList = new List<BaseCard>();

    /// <summary>
    /// Current show state; Show plays an animation only when it changes.
    /// </summary>
    private bool _isShow = true;

    /// <summary>
    /// SetupList stops after placing 14 cards (indices 0-13), and the coroutine resumes at index
    /// _firstSettingCard-1, which is 14.
    /// </summary>
    private int _firstSettingCard = 15;

    private UILabel _searchCountLabel;

    /// <summary>
    /// Set to the Info/Background sprite at the end of InitPopup.
    /// </summary>
    public UISprite _fastSearchSpineTarget;

    public void InitPopup() {
        _prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
        _scrollView = transform.Find("Info").Find("ScrollView").GetComponent<UIScrollView>();
        _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();

        _characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();

        List<BaseObject> viewList = new List<BaseObject>();
        viewList.AddRange(Global.Instance.GetInventory().getCharacterList(Inventory.CharacterListSort.Search));
        // Walks backwards so removals do not skip entries; characters that are deployed or
        // exploring are dropped.
        for(int index = viewList.Count-1; index >= 0; --index) {
            BaseObject data = viewList[index];
            if(Global.Instance._GameData._inventory.isCharacterDeploy(data._idx) == true) {
                viewList.Remove(data);
            }else if(Global.Instance._GameData._inventory.isCharacterExplore(data._idx) == true) {
                viewList.Remove(data);
            }
        }

        // Iterates a copy because viewList is changed inside the loop; only characters whose job
        // type is Profession remain.
        foreach(BaseObject val in new List<BaseObject>(viewList)) {
            DesignCharacter designData = TableManager.Instance.GetDesignCharacter(val._designId);
            DesignCharacterJob jobData = TableManager.Instance.GetDesignCharacterJob(designData._job);
            if(jobData._type != (int) Character.eCharacterListType.Profession) {
                viewList.Remove(val);
            }
        }

        _viewList = viewList;
        // An empty list shows the NoCharacter object, and SetupList then builds no cards.
        if(_viewList.Count == 0) {
            transform.Find("Info").Find("NoCharacter").gameObject.SetActive(true);
        }

        _fastSearch = transform.Find("FastSearchObj").GetComponent<CompFastSearch>();

        _searchCountLabel = transform.Find("Info").Find("SearchCountLabel").GetComponent<UILabel>();

        SetupList();
        UpdateWorldArea();

        WorldScene scene = (WorldScene)SceneDirector.GetCurScene();
        // Hides the global menu while the popup is open; ClosePopup shows it again.
        scene.ShowGlobalMenu(false);

        Tutorial.SendTutorial(DesignTutorial.Group.FastSearch);

        DesignHonor data2 = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        // The tutorial object appears only at honor level 1 with sub-level 5 or lower.
        if(data2._honorLevel == 1 && data2._subHonorLevel <= 5) {
            transform.Find("Tutorial").gameObject.SetActive(true);
        }

        UpdateSearchCount();

        _fastSearchSpineTarget = transform.Find("Info").Find("Background").GetComponent<UISprite>();
    }

    public void UpdateSearchCount() {
        // Returns early until InitPopup has found the label.
        if(null == _searchCountLabel) {
            return;
        }

        int searchCount = Global.Instance.GetInventory().GetSearchWorldCount();
        int searchMaxCount = Global.Instance.GetInventory().GetMaxSearchWorldCount();

        // String 51015 is used at or above the maximum, 51013 below it, e.g. 3 of 3 uses 51015;
        // both receive the count and the maximum.
        if(searchCount >= searchMaxCount) {
            _searchCountLabel.text = string.Format(TableManager.String(51015), searchCount, searchMaxCount);
        }else {
            _searchCountLabel.text = string.Format(TableManager.String(51013), searchCount, searchMaxCount);
        }

        // The as-cast skips the top-info refresh when the current scene is not a WorldScene.
        WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
        if(null != scene) {
            scene.UpdateTopInfo();
        }
    }

    private void SetupList() {
        int settingCount = 1;

        GameObject cardObj = null;

        CharacterCard script = null;
        foreach(BaseObject data in _viewList) {
            // The first nine cards each go into their own Slot holder, later ones straight under
            // the grid; UpdateCardPosition and RemoveList tell the two apart by the "Slot" name
            // prefix of the parent.
            if(settingCount <= 9) {
                cardObj = NGUITools.AddChild(_grid.transform.Find("Slot" + settingCount).gameObject, _prefabCard);
            }else {
                cardObj = NGUITools.AddChild(_grid.gameObject, _prefabCard);
            }

            cardObj.name = "Card_" + data._idx;

            script = cardObj.GetComponent<CharacterCard>();
            script.setCard((Character) data, BaseCard.CardType.Character_FastSearch_SelectItem, false, _characterToolTip);

            _cardList.Add(script);

            ++settingCount;
            if(settingCount >= _firstSettingCard) {
                break;
            }
        }

        _grid.Reposition();
        _scrollView.ResetPosition();

        // Scrolling stays off until EndCardAnimation runs at the end of the intro sequence.
        _scrollView.enabled = false;

        _characterToolTip._panelDepth += _scrollView.panel.depth;

        _scrollView.gameObject.AddComponent<AnimationSequence>().PlaySequence("Popup_FastSearch_Card", EndCardAnimation);

        // With at least 15 characters, the rest are added by the coroutine after a 0.1 second
        // delay.
        if(_viewList.Count >= _firstSettingCard) {
            Invoke("StartAddCard", 0.1f);
        }
    }

    private void EndCardAnimation(GameObject obj) {
        _scrollView.enabled = true;
    }

    private void StartAddCard() {
        StartCoroutine(AddCard());
    }

    /// <summary>
    /// Adds one card per frame and sets its x to index times cellWidth directly, without calling
    /// Reposition.
    /// </summary>
    private IEnumerator AddCard() {
        for(int index = _firstSettingCard-1; index < _viewList.Count; ++index) {
            GameObject newItem = NGUITools.AddChild(_grid.gameObject, _prefabCard);
            newItem.name = "Card_" + _viewList[index]._idx;

            CharacterCard script = newItem.GetComponent<CharacterCard>();
            script.setCard((Character) _viewList[index], BaseCard.CardType.Character_FastSearch_SelectItem, false, _characterToolTip);

            _cardList.Add(script);

            newItem.transform.localPosition = new Vector3(index * _grid.cellWidth, 0, 0);

            yield return new WaitForEndOfFrame();
        }

        yield return null;
    }

    // 빠른수색 끝난 후.
    public void AddCard(long characterIdx) {
        // Rebuilds the same filtered list to find where the new character falls; addPos counts the
        // entries before it, e.g. 2 if it comes third, or the full count if it is missing.
        List<BaseObject> viewList = new List<BaseObject>();
        viewList.AddRange(Global.Instance.GetInventory().getCharacterList(Inventory.CharacterListSort.Search));
        for(int index = viewList.Count-1; index >= 0; --index) {
            BaseObject data = viewList[index];
            if(Global.Instance._GameData._inventory.isCharacterDeploy(data._idx) == true) {
                viewList.Remove(data);
            }else if(Global.Instance._GameData._inventory.isCharacterExplore(data._idx) == true) {
                viewList.Remove(data);
            }
        }

        foreach(BaseObject val in new List<BaseObject>(viewList)) {
            DesignCharacter designData = TableManager.Instance.GetDesignCharacter(val._designId);
            DesignCharacterJob jobData = TableManager.Instance.GetDesignCharacterJob(designData._job);
            if(jobData._type != (int) Character.eCharacterListType.Profession) {
                viewList.Remove(val);
            }
        }

        int addPos = 0;
        foreach(BaseObject element in viewList) {
            if(element._idx == characterIdx) {
                break;
            }

            ++addPos;
        }

        Character charData = Global.Instance.GetInventory().GetCharacterData(characterIdx);
        // The position from the fresh list is used for both _viewList and _cardList, so both must
        // follow the inventory's order.
        _viewList.Insert(addPos, charData);

        // The new card goes straight under the grid, not into a Slot holder, and
        // UpdateCardPosition then shifts every card to its new index.
        GameObject newItem = NGUITools.AddChild(_grid.gameObject, _prefabCard);
        newItem.name = "Card_" + characterIdx;

        CharacterCard script = newItem.GetComponent<CharacterCard>();
        script.setCard(charData, BaseCard.CardType.Character_FastSearch_SelectItem, false, _characterToolTip);

        _cardList.Insert(addPos, script);

        UpdateCardPosition();

        _scrollView.DisableSpring();
        UpdateSearchCount();
    }

    public void UpdateCardPosition() {
        for(int index = 0; index < _cardList.Count; ++index) {
            // Slot-held cards move their holder; other cards move themselves.
            string parentNode = _cardList[index].transform.parent.name.Substring(0, 4);
            if(parentNode.Equals("Slot")) {
                _cardList[index].transform.parent.localPosition = new Vector3(index * _grid.cellWidth, 0, 0);
            }else {
                _cardList[index].transform.localPosition = new Vector3(index * _grid.cellWidth, 0, 0);
            }
        }
    }

    public void SetupFastSearchData(Character data, CharacterCard card) {
        // Releases any scroll press before the character goes to the CompFastSearch panel.
        _scrollView.Press(false);
        _fastSearch.SetupData(data, card);
    }
    
    public void RemoveList(long charIdx) {
        // Removes the matching card from both lists and breaks straight away, so the foreach does
        // not continue over the changed list.
        foreach(BaseCard script in _cardList) {
            if(script._data._idx == charIdx) {
                _viewList.Remove(script._data);
                _cardList.Remove(script);

                string parentNode = script.transform.parent.name.Substring(0, 4);
                if(parentNode.Equals("Slot")) {
                    // A Slot-held card is destroyed together with its holder.
                    DestroyImmediate(script.transform.parent.gameObject);
                }else {
                    DestroyImmediate(script.gameObject);
                }

                break;
            }
        }

        _scrollView.DisableSpring();
        // Later cards close the gap, e.g. removing index 2 moves each following card one cellWidth
        // left.
        UpdateCardPosition();

        UpdateSearchCount();
    }

    public void Show(bool isShow) {
        if(_isShow == isShow) {
            return;
        }

        _isShow = isShow;
        Animation ani = gameObject.GetComponent<Animation>();
        if(_isShow) {
            // Showing plays "Ani_FastSearch_QuickOff" and hiding plays "Ani_FastSearch_QuickOn".
            ani.Play("Ani_FastSearch_QuickOff");
        }else {
            ani.Play("Ani_FastSearch_QuickOn");
        }
    }

    public void ClosePopup() {
        // The cast expects a WorldScene; the global menu hidden in InitPopup is shown again before
        // the popup closes.
        WorldScene scene = (WorldScene)SceneDirector.GetCurScene();
        scene.ShowGlobalMenu(true);
        PopupManager.Instance.Close(gameObject, "Ani_FastSearch_Close");

        UpdateWorldArea();
    }

    private void UpdateWorldArea() {
        WorldScene scene = (WorldScene)SceneDirector.GetCurScene();
        // Refreshes the world state when the popup opens and after it closes.
        scene.GetWorldManager().UpdateWorldState();
    }

    public override void Message(UIButton btn) {
        if(btn.gameObject.name.Equals("Close")) {
            ClosePopup();
        }
    }
}
