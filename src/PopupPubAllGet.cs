/*
 * Lets the player recruit several pub characters at once. InitPopup copies the inventory's pub
 * list into _pubViewList. UpdateCharacterList draws one card per remaining entry, and
 * UpdateConsume totals their recruit costs into an AutoCurrency display. Clicking a card drops it
 * from the selection and redraws both. OK checks that something is left, that the roster isn't
 * full and that Check finds enough currency. It then confirms, and OnGet sends all remaining slots
 * in one request.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupPubAllGet : PopupBase 
{
	private Transform _consumeObj;
	private Transform _characterGrid;
    /// <summary>
    /// _pubList holds the card objects currently drawn, in the same order as _pubViewList, and
    /// UpdateConsume reads slots back from their names.
    /// </summary>
    private List<GameObject> _pubList = new List<GameObject>();
    /// <summary>
    /// The working selection, keyed like the inventory list; removing a card here leaves the
    /// inventory's own dictionary untouched.
    /// </summary>
    private Dictionary<int, PubCharacter> _pubViewList = new Dictionary<int,PubCharacter>();

	public void InitPopup()
	{
        _consumeObj = transform.Find("MoneyPosition");
        // AutoCurrency is added to MoneyPosition here, and UpdateConsume fetches it again for each
        // cost display.
        _consumeObj.gameObject.AddComponent<AutoCurrency>();

        _pubList.Clear();
        _characterGrid = transform.Find("CharacterCardList");

        foreach (var v in Global.Instance._GameData._inventory.GetPubCharacterList())
            _pubViewList.Add(v.Key, v.Value);
       
        UpdateCharacterList();
        UpdateConsume();
	}

    private void UpdateCharacterList()
    {
        // 생산 캐릭터
        Util.RemoveChild(_characterGrid, true);
        _pubList.Clear();
        GameObject Obj = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");

        foreach (KeyValuePair<int, PubCharacter> pubCharacter in _pubViewList)
        {
            GameObject card = NGUITools.AddChild(_characterGrid.gameObject, Obj);

            _pubList.Add(card);
            // The card name carries the slot, which both UpdateConsume and Message parse back with
            // int.Parse.
            card.name = string.Format("{0}", pubCharacter.Value._slot);

            CharacterCard characterCard = card.GetComponent<CharacterCard>();

            Character data = new Character();
            data._designId = pubCharacter.Value._id;
            data._grade = pubCharacter.Value._grade;
            data._level = 1;
            data._isCondition = true;
            characterCard.setCard(data, BaseCard.CardType.Character_Pub);

            UIButton button = card.GetComponent<UIButton>();
            EventDelegate dc = new EventDelegate(this, "Message");
            dc.parameters[0] = Util.MakeParameter(button, typeof(UIButton));
            button.onClick.Add(dc);
        }

        _characterGrid.GetComponent<UIGrid>().Reposition();
    }

    private void UpdateConsume()
    {
        int silver = 0;
        int gold = 0;
        int discountValue = 10000;
        // The union bonus returns a rate out of 10000. Below 10000 it scales type 1 costs; e.g.
        // 9000 turns 1500 into Truncate(1500 × 0.9) = 1350.
        discountValue = UnionManager.CalcUnionValue(10000, DesignUnionLevel.FunctionType.Pub_Cost); 

        foreach (GameObject itemObj in _pubList)
        {
            int slot = int.Parse(itemObj.name);
            CharacterCard card = itemObj.GetComponent<CharacterCard>();
            PubCharacter pubCharacter = Global.Instance._GameData._inventory.GetPub(slot);

            // The recruit row is looked up by design id and grade; a character without a row adds
            // no cost.
            DesignCharacterRecruit designRecruit = TableManager.Instance.GetCharacterRecruit(card._data._designId, pubCharacter._grade);
            if(null == designRecruit) {
                continue;
            }

            foreach(KeyValuePair<int, int> recruitItem in designRecruit._recruitItemList) {
                int itemType = 0;
                int itemValue = 0;

                itemType = recruitItem.Key;
                itemValue = recruitItem.Value;

                if(1 == itemType && 10000 > discountValue) {
                    itemValue = (int)System.Math.Truncate(itemValue * (discountValue / 10000d));
                }

                // Only positive types and values count. Type 1 adds to gold and type 2 to silver;
                // other types are ignored.
                if(itemType > 0 && itemValue > 0){
                    // === 비용 ===
                    if(1 == itemType) {
                        gold += itemValue;
                    } else if(2 == itemType) {
                        silver += itemValue;
                    }
                }
            }
        }

        AutoCurrency autoCurrency = _consumeObj.GetComponent<AutoCurrency>();

        // Each currency is shown when its total is positive and removed otherwise, so an emptied
        // selection clears both displays.
        if(0 < silver)
            autoCurrency.SetCurrency(2, silver);
        else
        	autoCurrency.Remove(2);

        if(0 < gold)
            autoCurrency.SetCurrency(1, gold);
        else
        	autoCurrency.Remove(1);
    }

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject);
		} else if(btn.gameObject.name.Equals("Cancel")) {
			PopupManager.Instance.Close(gameObject);

        } else if (btn.gameObject.name.Equals("OK")) {
            if (1 > _pubViewList.Count)
            {
                string contents = TableManager.String(53528);

                InstanceMsg.Instance.AddMsg(contents, InstanceMsg.Position.Center, 1.0f);
                return;
            }

            if (Global.Instance._GameData.isCharacterFull(0))
            {
                string contents = TableManager.String(52740);

                InstanceMsg.Instance.AddMsg(contents, InstanceMsg.Position.Center, 1.0f);
                return;
            }
            
            if(!Check()) {
                string contents = TableManager.String(53503);

                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, contents);
                return;
            }

            // The confirmation text is formatted with the number of characters still selected.
            string message = string.Format(TableManager.String(52915), _pubViewList.Count);
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, message, OnGet);
        } else if (btn.transform.parent.name.Equals("CharacterCardList")) {
            // Clicking a card removes that slot from the selection, then the cards and the cost
            // are redrawn.
            int slot = int.Parse(btn.gameObject.name);
            _pubViewList.Remove(slot);

            UpdateCharacterList();
            UpdateConsume();
        }
	}

    /// <summary>
    /// Returns false on an empty selection. Otherwise it sums costs per item type across the
    /// selection with the same discount as UpdateConsume. It then fails if type 1 exceeds gold or
    /// type 2 exceeds paid plus event cash; other types are not checked.
    /// </summary>
    private bool Check()
    {
        if(_pubViewList.Count == 0)
            return false;
        
        int discountValue = 10000;
        discountValue = UnionManager.CalcUnionValue(10000, DesignUnionLevel.FunctionType.Pub_Cost);

        Dictionary<int, int> useList = new Dictionary<int, int>();

        foreach (KeyValuePair<int, PubCharacter> pub in _pubViewList)
        {
            PubCharacter pubCharacter = pub.Value;

            // As in UpdateConsume, a missing recruit row adds no cost here.
            DesignCharacterRecruit designRecruit = TableManager.Instance.GetCharacterRecruit(pubCharacter._id, pubCharacter._grade);
            if (null == designRecruit)
                continue;

            foreach (KeyValuePair<int, int> recruitItem in designRecruit._recruitItemList)
            {
                int itemType = 0;
                int itemValue = 0;

                itemType = recruitItem.Key;
                itemValue = recruitItem.Value;

                if (1 == itemType && 10000 > discountValue)
                {
                    itemValue = (int)System.Math.Truncate(itemValue * (discountValue / 10000d));
                }

                int value = 0;
                // The first cost of a type adds the entry, and later ones accumulate; e.g. two
                // characters costing 300 and 200 of type 1 total 500.
                if (useList.TryGetValue(itemType, out value))
                {
                    useList[itemType] += itemValue;
                }
                else
                {
                    useList.Add(itemType, itemValue);
                }
            }
        }

        
        foreach (KeyValuePair<int, int> use in useList)
        {
            if (use.Key == 1)
            {
                if (Global.Instance._GameData._gold < use.Value)
                {
                    return false;
                }
            } else if (use.Key == 2) {
                if (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash < use.Value)
                {
                    return false;
                }
            }
        }

        return true;
    }

    private void OnGet(GameObject popupObj, UIButton btn)
    {
        // Only Yes sends a request, listing every key still in _pubViewList as a byte; any button
        // closes the box.
        if (btn.gameObject.name.Equals("Yes"))
        {
            WWWGachaPubCharacterAll www = WebConnector.Instance.Add<WWWGachaPubCharacterAll>();

            foreach (KeyValuePair<int, PubCharacter> pub in _pubViewList)
            {
                www._inputParam._slotList.Add((byte)pub.Key);
            }

            www.Req();
        }

        MsgBox.Instance.Close(popupObj);
    }
}
