/*
 * Shows one skill as a card. setCard stores the skill design, sets the card state from whether
 * design data is present, fills the icon, background and level sprites, and hides the marker
 * children. Which markers a card may show depends on its card type through isChildState, which
 * gates setProhibition and Select. setUse toggles its marker without that gate. Markers are found
 * by name under the On and Off children, so the prefab's hierarchy must use these names.
 */
using UnityEngine;

public class SkillCard : BaseCard
{
    /// <summary>
    /// The enum names double as child object names through ToString; Size only bounds the loop in
    /// setCardSubInfo.
    /// </summary>
    private enum eControlChild
    {
        None,
        Prohibition,
        Select,
        Use,
        Size
    }

    public DesignSkill _designSkill;

    public SkillCard() : base() { }

    public void setCard(DesignSkill designData, CardType type, bool isDetail = false, BaseCardToolTip toolTipScript = null)
    {
        // Base setup receives null data, so getState judges this card by the skill design alone.
        // _designSkill must be assigned before getState runs.
        base.setCard(null, type, isDetail, toolTipScript);
        _designSkill = designData;

        bool bState = getState();
        setCardState(bState);

        // 아이콘, 등급, 분류 등의 정보
        setCardMainInfo();

        // 사용중일 표시, 금지되었을 때 표시
        setCardSubInfo();
        // Clears the prohibition marker when the card type allows one; other types ignore the
        // call.
        setProhibition(false);
    }

    protected override void setCardMainInfo()
    {
        if (null == _designSkill)
            return;

        Transform onTransform = transform.Find("On");

        UISprite icon = onTransform.Find("Image").GetComponent<UISprite>();
        UISprite back = onTransform.Find("background").GetComponent<UISprite>();
        UISprite level = onTransform.Find("Level").GetComponent<UISprite>();

        DesignSkill iconDesignData = null;
        // When _index is 1, the card's own design supplies the icon and background. For any other
        // index they come from GetSkill(_index, 1), while the level sprite below still uses the
        // card's own level.
        if(_designSkill._index == 1)
        {
            iconDesignData = _designSkill;
        }
        else
        {
            iconDesignData = TableManager.Instance.GetSkill(_designSkill._index, 1);
        }

        icon.atlas = ResManager.GetAtlas(iconDesignData._folder, iconDesignData._atlas); ;
        icon.spriteName = iconDesignData._image;

        back.atlas = ResManager.GetAtlas(iconDesignData._backFolder, iconDesignData._backAtlas); ;
        back.spriteName = iconDesignData._backImage;

        // Builds a two-digit sprite name: level 3 gives skill_Level_03, and level 12 gives
        // skill_Level_12.
        level.spriteName = string.Format("skill_Level_{0:00}", _designSkill._level);
    }

    protected override void setCardSubInfo()
    {
        // 혹시나 모를 초기화
        Transform onTransform = transform.Find("On");
        Transform offTransform = transform.Find("Off");


        // Each enum name from None up to Use is searched first under On, then under Off, and the
        // match is hidden. Names found in neither place are skipped.
        for (eControlChild iNum = eControlChild.None; iNum < eControlChild.Size; ++iNum)
        {
            Transform findTransform = onTransform.Find(iNum.ToString());

            if (findTransform == null)
            {
                findTransform = offTransform.Find(iNum.ToString());
            }

            if (null != findTransform)
            {
                findTransform.gameObject.SetActive(false);
            }
        }
    }

    // 디자인 데이터가 비었는지 체크 : true 있음, false 없음
    public override bool getState()
    {
        // With no instance data, only the design matters. With instance data, an _idx of 0 also
        // makes the state false; for example, _data with _idx 0 returns false even when
        // _designSkill is set.
        if(_data == null)
        {
            // 디자인데이터 체크
            if (null == _designSkill)
                return false;
        }
        else
        {
            if (_data._idx == 0)
                return false;

            // 디자인데이터 체크
            if (null == _designSkill)
                return false;
        }

        return true;
    }

    public override void setProhibition(bool isProhibition, long count = -1)
    {
        // Card types without a prohibition marker ignore the call, and count is not used.
        if (true == isChildState(eControlChild.Prohibition))
            setChildProhibition(isProhibition);
    }
    public override void Select(bool isSelect)
    {
        if (true == isChildState(eControlChild.Select))
            setChildSelect (isSelect);
    }


    private void setChildSelect(bool isSelect)
    {
        GameObject selectObj     = transform.Find("On").Find("Select").gameObject;

        if(isSelect == true)
        {
            selectObj.SetActive(true);
        }
        else
        {
            selectObj.SetActive(false);
        }
    }
    private void setChildProhibition(bool isProhibition = false)
    {
        GameObject prohibitionObj = transform.Find("On").Find("Prohibition").gameObject;

        if (isProhibition == true)
        {
            prohibitionObj.SetActive(true);
        }
        else
        {
            prohibitionObj.SetActive(false);
        }
    }

    /// <summary>
    /// Unlike setProhibition and Select, this is not gated by card type, so an On/Use child must
    /// exist on any card it is called on.
    /// </summary>
    public void setUse(bool isUse)
    {
        GameObject useObj = transform.Find("On").Find("Use").gameObject;

        if (isUse == true)
        {
            useObj.SetActive(true);
        }
        else
        {
            useObj.SetActive(false);
        }
    }

    private bool isChildState(eControlChild child)
    {
        // Skill_Normal and Skill_CharacterInfo allow Prohibition and Select, Skill_Lord also
        // allows Use, and every other type allows none.
        switch(_cardType)
        {
            // Card : Prohibition, Select
            case CardType.Skill_Normal:
            case CardType.Skill_CharacterInfo:
                if (child == eControlChild.Prohibition)
                    return true;
                if (child == eControlChild.Select)
                    return true;
                break;
            // Card : Prohibition, Select , Use
            case CardType.Skill_Lord:
                if (child == eControlChild.Prohibition)
                    return true;
                if (child == eControlChild.Select)
                    return true;
                if (child == eControlChild.Use)
                    return true;
                break;
            default:
                break;
        }

        return false;
    }


}
