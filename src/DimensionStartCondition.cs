/*
 * Shows one start condition of a dimension event and opens a tooltip explaining it when tapped.
 * Character and monster conditions use an ItemCharacterCard on this object. The other types hide
 * all children and enable the matching one, filling in a label, an icon chosen by index, or a cost
 * item card. Both public InitCondition overloads store the type and values, then use the shared
 * private builder; only the cost overload sets _costItemId.
 */
using UnityEngine;

public class DimensionStartCondition : MonoBehaviour {
    public DesignDimensionEvent.StartConditionType _conditionType = DesignDimensionEvent.StartConditionType.Invalid;
    public int _value = 0;
    public int _costItemId = 0;

    public void InitCondition(DesignDimensionEvent.StartConditionType conditionType, int value)
    {
        _conditionType = conditionType;
        _value = value;

        InitCondition();
    }

    public void InitCondition(DesignDimensionEvent.StartConditionType conditionType, int costItemId, int costValue)
    {
        _conditionType = conditionType;
        _costItemId = costItemId;
        _value = costValue;

        InitCondition();
    }

    private void InitCondition()
    {
        if (_conditionType == DesignDimensionEvent.StartConditionType.CharacterID ||
            _conditionType == DesignDimensionEvent.StartConditionType.MonsterID ||
            _conditionType == DesignDimensionEvent.StartConditionType.NeedCharacterID ||
            _conditionType == DesignDimensionEvent.StartConditionType.NeedMonsterID )
        {
            ItemCharacterCard item = gameObject.GetComponent<ItemCharacterCard>();

            Item menuCard = new Item();
            if( _conditionType == DesignDimensionEvent.StartConditionType.CharacterID ||
                _conditionType == DesignDimensionEvent.StartConditionType.NeedCharacterID )
                menuCard._designId = 100000 + _value * 100 + 1;
            else
                menuCard._designId = 200000 + _value;
            menuCard._enchantLevel = 0;
            menuCard._isCondition = true;

            item.setCard(menuCard, BaseCard.CardType.Item_Normal, false);

            // The ban mark is shown for CharacterID and MonsterID, not for the Need variants.
            if (_conditionType == DesignDimensionEvent.StartConditionType.CharacterID || _conditionType == DesignDimensionEvent.StartConditionType.MonsterID)
                item.setBan(true);
            else
                item.setBan(false);
        }
        else
        {
            UILabel label = null;
            // All children are hidden first, so only the section for this type ends up visible.
            Util.ActiveChild(transform, false);

            if (_conditionType == DesignDimensionEvent.StartConditionType.MonsterCount)
            {
                transform.Find("MonsterCount").gameObject.SetActive(true);
                label = transform.Find("MonsterCount").Find("Label").GetComponent<UILabel>();
                label.text = _value.ToString();
            }
            else if (_conditionType == DesignDimensionEvent.StartConditionType.FriendsCount)
            {
                transform.Find("FriendsCount").gameObject.SetActive(true);
                label = transform.Find("FriendsCount").Find("Label").GetComponent<UILabel>();
                label.text = _value.ToString();
            }
            else if (_conditionType == DesignDimensionEvent.StartConditionType.GradeProhibition)
            {
                Transform pivot = transform.Find("GradeProhibition");
                pivot.gameObject.SetActive(true);
                Util.ActiveChild(pivot, false);
                // The value picks a child by 1-based position, so 1 enables the first icon. The
                // value must be at least 1 and no larger than the child count.
                pivot.GetChild(_value - 1).gameObject.SetActive(true);
            }
            else if (_conditionType == DesignDimensionEvent.StartConditionType.FightTypeProhibition)
            {
                Transform pivot = transform.Find("FightTypeProhibition");
                pivot.gameObject.SetActive(true);
                Util.ActiveChild(pivot, false);
                pivot.GetChild(_value - 1).gameObject.SetActive(true);
            }
            else if (_conditionType == DesignDimensionEvent.StartConditionType.CostItem)
            {
                GameObject prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
                Transform pivot = transform.Find("CostItem");
                pivot.gameObject.SetActive(true);
                // Old cards are removed, so repeated calls leave a single cost card.
                Util.RemoveChild(pivot, true);

                Item costItem = new Item();
                costItem._designId = _costItemId;
                costItem._count = _value;
                costItem._isCondition = true;
                ItemCard itemCard = NGUITools.AddChild(pivot.gameObject, prefabItemCard).GetComponent<ItemCard>();
                itemCard.setCard(costItem, global::BaseCard.CardType.Item_Normal, false);
            }
        }
        
        SceneDirector.BuildButtonMessage(gameObject, this, "Select");
    }

    private void Select(UIButton btn)
    {
        PopupDimensionProhibitionToolTip popup = PopupManager.Instance.Show<PopupDimensionProhibitionToolTip>(
            PopupManager.PopupType.DimensionProhibitionToolTip, Define.PopupAnimation.Open, true);

        // A cost item passes both its item ID and amount; other types pass only the value.
        if (_conditionType == DesignDimensionEvent.StartConditionType.CostItem)
            popup.InitPopup(_conditionType, _costItemId, _value );
        else
            popup.InitPopup(_conditionType, _value );
    }
}
