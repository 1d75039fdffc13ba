/*
 * Shows one industry's name, icon, level and its effect at the current and next level, and offers
 * two actions. Learn enables the industry in the Industry popup's working copy. LevelUp sends a
 * level-up request once the cost check passes. InitPopup must be called with the industry id and
 * current level before any button works, because it fetches the Industry popup and the cost
 * checker that both actions use.
 */
using UnityEngine;

public class PopupIndustryDetail : PopupBase {

    int _industryID;

    /// <summary>
    /// Cost checker for the next level, initialized only when the industry is below its maximum
    /// level.
    /// </summary>
    CheckConsumeIndustryLevelUp _checkConsumeScript = null;

    UIButton _learn;

    /// <summary>
    /// The Industry popup whose working copy Learn edits and whose free points CheckEnableIndustry
    /// reads.
    /// </summary>
    PopupIndustry _popupIndustry;

    public PopupIndustryDetail()
    {

    }

    public void InitPopup(int industryID, byte level)
    {
        _industryID = industryID;
        _checkConsumeScript = this.transform.Find("ItemPosition").GetComponent<CheckConsumeIndustryLevelUp>();
        _popupIndustry = PopupManager.Instance.GetPopupScript<PopupIndustry>(PopupManager.PopupType.Industry);

        DesignIndustry designIndustry = TableManager.Instance.getIndustry(industryID);
        DesignIndustryPromotion designIndustryPromotion = TableManager.Instance.getIndustryPromotion(designIndustry._promotionType);

        // At or above _maxLevel, the cost block is hidden and never initialized, and LevelUp is
        // disabled below as well.
        bool isMax = level >= designIndustry._maxLevel ? true : false;
        if (isMax)
            this.transform.Find("ItemPosition").gameObject.SetActive(false);
        else
        {
            // Costs are for reaching level + 1.
            _checkConsumeScript.init(designIndustryPromotion, level + 1, this);
        }

        UILabel lable = this.transform.Find("Industry").Find("Name").GetComponent<UILabel>();
        lable.text = TableManager.String(designIndustry._name);

        lable = this.transform.Find("Industry").Find("Desc").GetComponent<UILabel>();
        lable.text = TableManager.String(designIndustry._desc);

        lable = this.transform.Find("Level").GetComponent<UILabel>();
        lable.text = string.Format(TableManager.String(61052), level, designIndustry._maxLevel);

        lable = this.transform.Find("Industry").Find("Point").GetComponent<UILabel>();
        lable.text = string.Format(TableManager.String(61009), designIndustry._needIndustryPoint);

        UISprite icon = this.transform.Find("Industry").Find("Icon").GetComponent<UISprite>();
        icon.atlas = ResManager.GetAtlas(designIndustry._folder, designIndustry._atlas);
        icon.spriteName = designIndustry._image;

        icon = icon.transform.Find("IconBack").GetComponent<UISprite>();
        icon.atlas = ResManager.GetAtlas(designIndustry._backFolder, designIndustry._backAtlas);
        icon.spriteName = designIndustry._backImage;

        Transform desc = this.transform.Find("Desc");
        Transform maxLevel = this.transform.Find("MaxLevel");

        if (isMax)
        {
            desc.gameObject.SetActive(false);

            maxLevel.gameObject.SetActive(true);

            lable = maxLevel.Find("Now").GetComponent<UILabel>();

            // For Monster_Grade_Catch, the value is divided by 100 as a decimal before formatting,
            // so 250 becomes 2.5. Other types are formatted as returned.
            if (designIndustry._functionType == DesignIndustry.FunctionType.Monster_Grade_Catch)
            {
                lable.text = string.Format(TableManager.String(designIndustry._levelDesc), designIndustry.GetIndustryFunctionValue(level, true) / 100.0m);
            }
            else
            {
                lable.text = string.Format(TableManager.String(designIndustry._levelDesc), designIndustry.GetIndustryFunctionValue(level, true));
            }
        }
        else
        {
            if (designIndustry._functionType == DesignIndustry.FunctionType.Monster_Grade_Catch)
            {
                lable = desc.Find("Now").GetComponent<UILabel>();
                lable.text = string.Format(TableManager.String(designIndustry._levelDesc), designIndustry.GetIndustryFunctionValue(level, true) / 100.0m);

                lable = desc.Find("Next").GetComponent<UILabel>();
                // Only reached below the maximum, so level + 1 never goes past _maxLevel here.
                lable.text = string.Format(TableManager.String(designIndustry._levelDesc), designIndustry.GetIndustryFunctionValue((byte)(level + 1), true) / 100.0m);
            }
            else
            {
                lable = desc.Find("Now").GetComponent<UILabel>();
                lable.text = string.Format(TableManager.String(designIndustry._levelDesc), designIndustry.GetIndustryFunctionValue(level, true));

                lable = desc.Find("Next").GetComponent<UILabel>();
                lable.text = string.Format(TableManager.String(designIndustry._levelDesc), designIndustry.GetIndustryFunctionValue((byte)(level + 1), true));
            }
        }

        UIButton levelUp = this.transform.Find("LevelUp").GetComponent<UIButton>();
        levelUp.isEnabled = !isMax;

        _learn = this.transform.Find("Learn").GetComponent<UIButton>();

        UpdateLearnButton();

        if (isMax)
        {
            lable = levelUp.transform.Find("Label").GetComponent<UILabel>();
            // Greys the LevelUp caption on top of the disabled button.
            lable.color = new Color(160/255.0f, 160/255.0f, 160/255.0f);
        }
    }

    void UpdateLearnButton()
    {
        Industry tempIndustryListData = null;
        bool canLearn = false;

        // An industry already enabled in the working copy, saved or not, has its Learn button
        // hidden altogether.
        if (_popupIndustry._tempIndustryList.TryGetValue(_industryID, out tempIndustryListData) && tempIndustryListData._isEnable == true)
        {
            _learn.gameObject.SetActive(false);
            return;
        }

        DesignIndustry designIndustry = TableManager.Instance.getIndustry(_industryID);

        // Any one enabled industry from _openIndustryList is enough, and an empty list allows
        // learning outright. For example, with {3, 5} listed and only 5 enabled, learning is
        // allowed.
        if (designIndustry._openIndustryList.Count > 0)
        {
            foreach (int it in designIndustry._openIndustryList)
            {
                if (_popupIndustry._tempIndustryList.TryGetValue(it, out tempIndustryListData) && tempIndustryListData._isEnable == true)
                {
                    canLearn = true;
                    break;
                }
            }
        }
        else
            canLearn = true;

        _learn.isEnabled = canLearn;
    }

    public bool CheckEnableIndustry()
    {
        DesignIndustry designIndustry = TableManager.Instance.getIndustry(_industryID);

        // Compares against the Industry popup's unsaved free points, so points already spent in
        // this session count.
        if (_popupIndustry._tempIndustryPoint < designIndustry._needIndustryPoint)
        {
            InstanceMsg.Instance.AddMsg(61071, InstanceMsg.Position.Top, 1.0f);
            return false;
        }

        return true;
    }

    public override void Message(UIButton btn)
    {
        if ( btn.gameObject.name.Equals("Close") )
        {
            PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.Close );
        }
        else if (btn.gameObject.name.Equals("LevelUp"))
        {
            CheckConsume.eResult consumeResult = _checkConsumeScript.check();

            // Any result other than result_Completed stops with message 53503, and no request is
            // sent.
            if (consumeResult != CheckConsume.eResult.result_Completed)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53503), InstanceMsg.Position.Center, 1.0f);
                return;
            }

            WWWIndustryLevelUp api = WebConnector.Instance.Add<WWWIndustryLevelUp>();
            api._inputParam._industryIdx = _industryID;
            // The pressed button is passed along with the request.
            api._reqButton = btn;

            api.Req();
        }
        else if (btn.gameObject.name.Equals("Learn"))
        {
            if (CheckEnableIndustry() == false)
                return;

            // Spends the points in the Industry popup's working copy. Nothing reaches the server
            // until that popup saves.
            _popupIndustry.EnableIndustry(_industryID);

            GameObject fxObj = ResManager.GetObject("FxData/", "Prefab_FxCharacter_Levelup");
            GameObject prefab = NGUITools.AddChild(this.transform.Find("Effect").gameObject, fxObj);
            AnimationSequence script = prefab.AddComponent<AnimationSequence>();
            script.PlaySequence("FxDestroy");

            // Run again after enabling, so it now finds the industry enabled and hides the Learn
            // button.
            UpdateLearnButton();
        }
    }
}
