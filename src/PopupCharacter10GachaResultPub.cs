/*
 * Shows the cards from a ten-pull character gacha and lets the player reveal them one by one or
 * all at once. InitPopup builds one face-down glow card per result under the card_axisNN slots,
 * and LoopGachaScroll then turns the slots on one at a time. ShowGacha replaces a glow card with
 * the revealed character and is reached by tapping a card (ShowGachaBtn) or through the AllOpen
 * chain (LoopOpenGachaScroll). When _gachaObjList runs empty, the end buttons appear, chosen by
 * the purchase limit. InitPopupPub is a separate path that builds every card already revealed and
 * sets _isPub, which decides what the close buttons do.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupCharacter10GachaResultPub : PopupBase
{
    /// <summary>
    /// Static, so it is shared by every instance. ShowGacha sets it to a new character's idx just
    /// before ShowNewCharacter reads it and resets it to 0.
    /// </summary>
    static long _resultIdx = 0;

    DesignCharacterGacha _designGatcha = null;

    /// <summary>
    /// Face-down glow cards still waiting to be revealed, in result order. Its count reaching 0 is
    /// what triggers the end buttons.
    /// </summary>
    List<GameObject> _gachaObjList = new List<GameObject>();

    List<Character> _resultCharacterList = new List<Character>();

    GameObject _allOpen = null;
    GameObject _Onemore = null;
    GameObject _Close = null;
    GameObject _Close1btn = null;

    /// <summary>
    /// Set only by InitPopupPub. Message uses it to close the popup instead of changing to the Shop
    /// scene.
    /// </summary>
    bool _isPub = false;
    /// <summary>
    /// True while the AllOpen chain runs. ShowGacha and LoopOpenGachaScroll clear it once no hidden
    /// cards remain.
    /// </summary>
    bool _isLoopingOpen = false;

    /// <summary>
    /// Count of card slots turned on so far by LoopGachaScroll. It is pre-incremented, so the first
    /// slot shown is card_axis01.
    /// </summary>
    int _index = 0;

    public void InitPopup( List<Character> resultList, int lastGachaId)
    {
        // Keeps the results so ShowGacha can find a character by the idx stored in each card's
        // name.
        _resultCharacterList.AddRange(resultList);

        _allOpen = transform.Find("AllOpen").gameObject;
        _Onemore = transform.Find("Onemore").gameObject;
        _Close = transform.Find("Close").gameObject;
        _Close1btn = transform.Find("Close1btn").gameObject;

        // All four end buttons start hidden. AllOpen appears once every slot is shown, and the
        // others appear once every card is revealed.
        _allOpen.SetActive(false);
        _Onemore.SetActive(false);
        _Close.SetActive(false);
        _Close1btn.SetActive(false);

        UILabel label = transform.Find("Onemore").Find("Cost").GetComponent<UILabel>();
        UISprite icon = transform.Find("Onemore").Find("ButtonImg").Find("Icon").GetComponent<UISprite>();

        _designGatcha = TableManager.Instance.GetDesignGatcha(lastGachaId);

        // CASH and TENCASH pulls are priced in gems, and any other sale type shows the gold icon.
        if( _designGatcha._saleType == (int)Define.CharacterGachaSaleTypeClassification.CASH 
            || _designGatcha._saleType == (int)Define.CharacterGachaSaleTypeClassification.TENCASH )
        {
            icon.spriteName = "resourceicon-gem";
        }
        else
        {
            icon.spriteName = "resourceicon-gold";
        }

        // The prefab's label text is the format string, and its {0} is replaced by the price.
        // After this the original format is gone.
        label.text = string.Format(label.text, _designGatcha._price);

        GameObject[] gachaTableObject = null;
        // Glow prefab i is loaded from Prefab_Fx_Gatcha_Glow(i+1). Index 0 holds Glow01, index 1
        // holds Glow02, and so on.
        gachaTableObject = new GameObject[(int)(CharacterJob.Grade.UNIQUE)];
        for (int i = 0; i < (int)(CharacterJob.Grade.UNIQUE); ++i)
        {
            string gachaTableName = string.Format("Prefab_Fx_Gatcha_Glow{0:00}", i + 1);
            gachaTableObject[i] = ResManager.GetObject("FxData/", gachaTableName );
        }

        byte counter = 0;
        GameObject cardAxis = null;
        GameObject gachaObj = null;
        DesignCharacter design = null;
        DesignCharacterJob job = null;
        foreach ( Character resultData in resultList )
        {
            // counter is incremented before use, so the first result goes to card_axis01 and the
            // tenth to card_axis10.
            counter++;

            int gachaIndex = 0;

            design = resultData.getDesignData();
            job = TableManager.Instance.GetDesignCharacterJob(design._job) ;

            cardAxis = transform.Find(string.Format("card_axis{0:00}", counter)).gameObject;

            GachaCharacterParamOutputData gachaResult = Global.Instance._GameData._gachaResultList[resultData._idx];
            // Picks the face-down glow by job grade. UNIQUE uses Glow01, LEGENDARY uses Glow02,
            // and every other grade uses Glow03.
            if (job._jobGrade == (int)CharacterJob.Grade.UNIQUE )
            {
                gachaIndex = 0;
            }
            else if (job._jobGrade == (int)CharacterJob.Grade.LEGENDARY)
            {
                gachaIndex = 1;
            }
            else
            {
                gachaIndex = 2;
            }

            gachaObj = NGUITools.AddChild(cardAxis, gachaTableObject[gachaIndex]);
            // The character idx is stored as the object's name. ShowGachaBtn and
            // LoopOpenGachaScroll parse it back with long.Parse to find the result.
            gachaObj.name = resultData._idx + string.Empty;

            _gachaObjList.Add(gachaObj);

            // Slots start hidden and are turned on one by one by LoopGachaScroll.
            cardAxis.SetActive(false);

            // Tapping the card routes to ShowGachaBtn, which receives the button whose parent is
            // this glow object.
            SceneDirector.BuildButtonMessage(gachaObj, this, "ShowGachaBtn");
        }
        
        Animation anim = gameObject.GetComponent<Animation>();
        anim.Stop();

        // Starts the slot-by-slot reveal 0.1 s after setup.
        Invoke("LoopGachaScroll", 0.1f);
    }

    /// <summary>
    /// Turns on one more card slot every 0.1 s. With 10 results, calls 1 through 10 show
    /// card_axis01 to card_axis10, and the 11th call shows the AllOpen button and ends the chain.
    /// </summary>
    void LoopGachaScroll()
    {
        if (_index >= _resultCharacterList.Count)
        {
            _allOpen.SetActive(true);
            return;
        }


        GameObject cardAxis = transform.Find(string.Format("card_axis{0:00}", ++_index)).gameObject;
        cardAxis.SetActive(true);

        Invoke("LoopGachaScroll", 0.1f);
    }

    /// <summary>
    /// One step of the AllOpen chain. It reveals the oldest hidden card and schedules the next step
    /// after 0.15 s. A new character stops the chain, because ShowNewCharacter opens a popup, and
    /// only a later call to this public method picks it up again.
    /// </summary>
    public void LoopOpenGachaScroll()
    {
        if (_gachaObjList.Count == 0)
        {
            GetGatchaBuyCountData getGatchaBuyCountData = Global.Instance.GetInventory().GetGatchaBuyCount(_designGatcha._index);

            _allOpen.SetActive(false);
            // As in gachaCheck, a limit of 0 means there is no limit.
            if (getGatchaBuyCountData != null && _designGatcha._limitCount > 0 && getGatchaBuyCountData._buyCount >= _designGatcha._limitCount)
            {
                // Purchase limit reached, so only the single close button is offered. For example,
                // with limit 3 and 3 bought, Onemore stays hidden.
                _Close1btn.SetActive(true);
            }
            else
            {
                _Onemore.SetActive(true);
                _Close.SetActive(true);
            }

            _isLoopingOpen = false;

            return;
        }


        // Returns when AllOpen has not been pressed, or when the chain was already cleared.
        if ( _isLoopingOpen == false )
        {
            return;
        }

        GameObject gachaObj = _gachaObjList[0];
        GameObject gachaTable = gachaObj.transform.parent.gameObject;
        long characterIdx = long.Parse( gachaObj.name );
        // Clears the card slot, which removes the glow card, before the revealed card is built in
        // the same slot.
        Util.RemoveChild(gachaTable.transform, true);
        _gachaObjList.RemoveAt(0);

        ShowGacha(gachaTable, characterIdx);

        GachaCharacterParamOutputData gachaResult = Global.Instance._GameData._gachaResultList[characterIdx];
        if( gachaResult._isNew == false )
        {
            Invoke("LoopOpenGachaScroll", 0.15f);
        }
    }

    /// <summary>
    /// Tap handler for a single glow card. The button sits under the glow object, whose parent is
    /// the card_axis slot that gets cleared and refilled.
    /// </summary>
    void ShowGachaBtn(UIButton button)
    {
        GameObject gachaObj = button.transform.parent.gameObject;
        GameObject gachaTable = gachaObj.transform.parent.gameObject;
        long characterIdx = long.Parse(gachaObj.name);

        // Removes this card from the pending list so the AllOpen chain skips it and the
        // end-of-reveal check in ShowGacha counts it.
        _gachaObjList.Remove(gachaObj);
        Util.RemoveChild(gachaTable.transform, true);

        ShowGacha(gachaTable, characterIdx);
    }

    /// <summary>
    /// Builds the revealed card for characterIdx under root. It returns without doing anything if
    /// the idx is not among this popup's results.
    /// </summary>
    void ShowGacha(GameObject root, long characterIdx)
    {
        Character resultData = null;
        foreach ( Character data in _resultCharacterList)
        {
            if( data._idx == characterIdx )
            {
                resultData = data;
                break;
            }
        }

        if( resultData == null )
        {
            return;
        }

        GameObject objectSpine = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");

        UISprite sprite = null;
        UILabel label = null;

        GameObject gachaObj = null;
        ObjectSpine spine = null;
        Transform trans = null;
        DesignCharacter design = null;
        DesignCharacterGrade gradeDesign = null;
        DesignCharacterJob jobDesign = null;

        UISprite backTexture = transform.Find("BG").GetComponent<UISprite>();
        float effectSize = 1.0f;

        design = resultData.getDesignData();
        gradeDesign = TableManager.Instance.GetDesignCharacterGrade(resultData._grade);
        jobDesign = TableManager.Instance.GetDesignCharacterJob(design._job);

        int gachaIndex = 0;
        GachaCharacterParamOutputData gachaResult = Global.Instance._GameData._gachaResultList[resultData._idx];
        // Chooses the touch effect. A chance-up state above CHANCEUP, or UNIQUE, uses
        // Glow01_touch, LEGENDARY uses Glow02_touch, and other grades use Glow03_touch, matching
        // the glow numbering in InitPopup.
        if(gachaResult._chanceUpState > (int)Define.ChanceUpState.CHANCEUP 
            || jobDesign._jobGrade == (int)CharacterJob.Grade.UNIQUE)
        {
            gachaIndex = 1;
        }
        else if ( jobDesign._jobGrade == (int)CharacterJob.Grade.LEGENDARY)
        {
            gachaIndex = 2;
        }
        else
        {
            gachaIndex = 3;
        }

        // The touch glow is added only for characters that are not new. New ones take the _mtue
        // animation and the character popup instead.
        if (gachaResult._isNew == false)
        {
            GameObject roundFxObject = ResManager.GetObject("FxData/", string.Format("Prefab_Fx_Gatcha_Glow{0:00}_touch", gachaIndex));
            NGUITools.AddChild(root, roundFxObject);
        }

        GameObject gachaAnimObject = ResManager.GetObject("Prefab/Object/", "Prefab_Fx_10gotcha_" + jobDesign._jobGrade);
        gachaObj = NGUITools.AddChild(root, gachaAnimObject);
            
        spine = NGUITools.AddChild(gachaObj.transform.Find("center_axis").gameObject, objectSpine).GetComponent<ObjectSpine>();
        spine.Init(design._spineFolder, design._spineData, ObjectSpine.Animation.idle, backTexture );
        spine.SetRenderQValue(1);

        // Characters of LEGENDARY grade or above get the shaking component on their Spine object.
        if (jobDesign._jobGrade >= (int)CharacterJob.Grade.LEGENDARY)
        {
            spine.gameObject.AddComponent<CompCharacterGachaShaking>();
        }

        trans = gachaObj.transform.Find("Info");

        label = trans.Find("CharacterName").GetComponent<UILabel>();
        // The grade's _nameLabel is written before the name, and NGUI's [-] closes it, so the
        // prefix can style only the name.
        label.text = string.Format("{1}{0}[-]", TableManager.String(design._name), gradeDesign._nameLabel);

        sprite = trans.Find("ClassIcon").GetComponent<UISprite>();
        sprite.spriteName = jobDesign._image;

        label = trans.Find("ClassName").GetComponent<UILabel>();
        label.text = TableManager.String(jobDesign._name);

        trans = gachaObj.transform.Find("effect2");
        if (trans != null)
        {
            effectSize = design._effectSize;
            // Scales from this popup's own localScale, not effect2's. For example, a popup scale
            // of 1 with _effectSize 1.5 gives effect2 a scale of 1.5 on every axis.
            trans.localScale = new Vector3(transform.localScale.x * effectSize, transform.localScale.y * effectSize, transform.localScale.z * effectSize);

            ParticleScaling scaling = trans.gameObject.AddComponent<ParticleScaling>();
            scaling.SetScale(effectSize);
        }

        Animation anim = gachaObj.GetComponent<Animation>();
        if( gachaResult._isNew == true )
        {
            anim.Play("Ani_CharacterGachaResult_" + jobDesign._jobGrade + "_mtue");
            _resultIdx = gachaResult._idx;
            ShowNewCharacter();
        }
        else
        {
            anim.Play("Ani_CharacterGachaResult_" + jobDesign._jobGrade);
        }


        // Same end-of-reveal handling as in LoopOpenGachaScroll. It runs here so that revealing
        // the last card by tapping also shows the end buttons.
        if( _gachaObjList.Count == 0)
        {
            GetGatchaBuyCountData getGatchaBuyCountData = Global.Instance.GetInventory().GetGatchaBuyCount(_designGatcha._index);

            _allOpen.SetActive(false);
            if (getGatchaBuyCountData != null && _designGatcha._limitCount > 0 && getGatchaBuyCountData._buyCount >= _designGatcha._limitCount)
            {
                _Close1btn.SetActive(true);
            }
            else
            {
                _Onemore.SetActive(true);
                _Close.SetActive(true);
            }

            _isLoopingOpen = false;
        }
    }

    /// <summary>
    /// Opens the character-get popup for the character stored in _resultIdx, looked up in the
    /// inventory. The static is reset before the null check, so a failed lookup still clears it.
    /// </summary>
    void ShowNewCharacter()
    {
        Character resultData = Global.Instance.GetInventory().GetCharacterData(_resultIdx);
        _resultIdx = 0;

        if (resultData == null)
        {
            Log.Error("Error ShowNewCharacter(GachaCharacterParamOutputData resultData)");
            return;
        }

        List<BaseObject> BaseObjectList = new List<BaseObject>();
        BaseObjectList.Add(resultData);

        PopupCharacterGet popup = PopupManager.Instance.Show<PopupCharacterGet>(PopupManager.PopupType.CharacterGet, Define.PopupAnimation.Open, true);

        popup.InitPopup(BaseObjectList, false);
    }

    /// <summary>
    /// Builds every result card already revealed. Nothing is face-down here, so _gachaObjList stays
    /// empty and the tap and AllOpen paths have nothing to do.
    /// </summary>
    public void InitPopupPub(List<Character> resultList)
    {
        _isPub = true;

        UISprite backTexture = transform.Find("BG").GetComponent<UISprite>();

        GameObject objectSpine = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");

    Dictionary<int, Dictionary<int, DesignCharacterJobGrade>> designCharacterJobGrade = TableManager.Instance.GetDesignCharacterJobGrade();

        GameObject[] gachaTableObject = null;
        // Indexed directly by job-grade key. If the keys run 1 to N, the length N+1 leaves slot 0
        // empty.
        gachaTableObject = new GameObject[designCharacterJobGrade.Count + 1];
        foreach ( KeyValuePair<int, Dictionary<int, DesignCharacterJobGrade>> kv in designCharacterJobGrade )
        {
            gachaTableObject[kv.Key] = ResManager.GetObject("Prefab/Object/", "Prefab_Fx_10gotcha_" + kv.Key );
        }

        byte counter = 0;
        UISprite sprite = null;
        UILabel label = null;

        GameObject cardAxis = null;
        GameObject gachaObj = null;
        ObjectSpine spine = null;
        Transform trans = null;
        DesignCharacter design = null;
        DesignCharacterGrade gradeDesign = null;
        DesignCharacterJob jobDesign = null;

        float effectSize = 1.0f;
        foreach (Character resultData in resultList)
        {
            // Starts at card_axis01, as in InitPopup.
            counter++;
            
            design = resultData.getDesignData();
            gradeDesign = TableManager.Instance.GetDesignCharacterGrade(resultData._grade);
            jobDesign = TableManager.Instance.GetDesignCharacterJob(design._job);

            cardAxis = transform.Find(string.Format("card_axis{0:00}", counter)).gameObject;

            gachaObj = NGUITools.AddChild(cardAxis, gachaTableObject[jobDesign._jobGrade]);

            spine = NGUITools.AddChild(gachaObj.transform.Find("center_axis").gameObject, objectSpine).GetComponent<ObjectSpine>();
            spine.Init(design._spineFolder, design._spineData, ObjectSpine.Animation.idle, backTexture );
            spine.SetRenderQValue(8);
            if (jobDesign._jobGrade >= (int)CharacterJob.Grade.LEGENDARY)
            {
                spine.gameObject.AddComponent<CompCharacterGachaShaking>();
            }

            trans = gachaObj.transform.Find("Info");

            label = trans.Find("CharacterName").GetComponent<UILabel>();
            label.text = string.Format("{1}{0}[-]", TableManager.String(design._name), gradeDesign._nameLabel);

            sprite = trans.Find("ClassIcon").GetComponent<UISprite>();
            sprite.spriteName = jobDesign._image;

            label = trans.Find("ClassName").GetComponent<UILabel>();
            label.text = TableManager.String(jobDesign._name);

            trans = gachaObj.transform.Find("effect2");
            if (trans != null)
            {
                effectSize = design._effectSize;
                trans.localScale = new Vector3(transform.localScale.x * effectSize, transform.localScale.y * effectSize, transform.localScale.z * effectSize);

                ParticleScaling scaling = trans.gameObject.AddComponent<ParticleScaling>();
                scaling.SetScale(effectSize);
            }
        }

        Animation anim = gameObject.GetComponent<Animation>();
        // Plays the init clip now and the follow-up clip after 0.4 s.
        anim.Play("Ani_Character10Gotcha_Init");

        Invoke("PlayResult2", 0.4f);
    }

    void PlayResult()
    {
        Animation anim = gameObject.GetComponent<Animation>();
        anim.Play("Ani_Character10Gotcha");
    }

    void PlayResult2()
    {
        Animation anim = gameObject.GetComponent<Animation>();
        anim.Play("Ani_Character10Gotcha1");
    }

    /// <summary>
    /// The button's GameObject name picks the action. Close and Close1btn behave the same way: they
    /// close the popup in the pub path and change to the Shop scene otherwise.
    /// </summary>
    public override void Message(UIButton btn )
    {
        if( btn.gameObject.name.Equals("Close"))
        {
            if( _isPub == true )
            {
                PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
            }
            else
            {
                SceneDirector.ChangeScene( "Shop", SceneDirector.LoadingType.FadeEffect);
            }
        }
        else if (btn.gameObject.name.Equals("AllOpen"))
        {
            // Hides AllOpen so it cannot start a second chain, then begins revealing after 0.15 s.
            _isLoopingOpen = true;
            btn.gameObject.SetActive(false);
            Invoke("LoopOpenGachaScroll", 0.15f);
        }
        else if (btn.gameObject.name.Equals("Close1btn"))
        {
            if (_isPub == true)
            {
                PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
            }
            else
            {
                SceneDirector.ChangeScene("Shop", SceneDirector.LoadingType.FadeEffect);
            }
        }
    }

    /// <summary>
    /// Returns true when another pull is allowed. It fails on a reached purchase limit, or on too
    /// little gold or gems, showing a message in each case.
    /// </summary>
    bool gachaCheck(DesignCharacterGacha data)
    {
        GetGatchaBuyCountData getGatchaBuyCountData = Global.Instance.GetInventory().GetGatchaBuyCount(_designGatcha._index);
        if (getGatchaBuyCountData != null && _designGatcha._limitCount > 0 && getGatchaBuyCountData._buyCount >= _designGatcha._limitCount)
        {
            InstanceMsg.Instance.AddMsg((int)global::Message.string_index.STR_LIMIT_TOTAL_COUNT_ERROR, InstanceMsg.Position.Top, 1.0f);
            return false;
        }

        string result = string.Empty;

        int cost = _designGatcha._price;
        long myGold = 0;
        if (_designGatcha._saleType == (int)Define.CharacterGachaSaleTypeClassification.GOLD)
        {
            myGold = Global.Instance._GameData._gold;
        }
        else
        {
            // Gem pulls count paid and event cash together. For example, a price of 300 with 200
            // cash and 150 event cash passes, because 350 is at least 300.
            myGold = Global.Instance._GameData._cash + Global.Instance._GameData._eventCash;
        }

        if (myGold < cost)
        {
            if (_designGatcha._saleType == (int)Define.CharacterGachaSaleTypeClassification.GOLD)
            {
                result = TableManager.String((int)global::Message.string_index.STR_NOT_COUNT_GOLD);
            }
            else
            {
                result = TableManager.String((int)global::Message.string_index.STR_NOT_COUNT_CASH);
            }
        }

        if (result.Length > 0)
        {
            if (_designGatcha._saleType == (int)Define.CharacterGachaSaleTypeClassification.GOLD)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, result, null, Define.PopupAnimation.Open);
            }
            else
            {
                // Only the gem shortage offers a second button, which leads to the cash shop
                // through callbackCashShop.
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, result, callbackCashShop );
            }
        }

        // result stays empty only when funds were enough.
        return result.Length < 1;
    }

    /// <summary>
    /// Opens the cash quick shop on Yes. The message box is closed whichever button was pressed.
    /// </summary>
    void callbackCashShop(GameObject obj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            PopupQuickShopList.QuickShop((int)Item.Type.CASH);
        }

        MsgBox.Instance.Close(obj);
    }
}
