/*
 * Plays a general-store appearance animation. The first InitPopup overload stores a batch of
 * exploration results, and when the animation ends they are forwarded unchanged to
 * PopupSearchResult. The second overload has no data and only closes when the animation ends. Both
 * exits close with no close animation. Message ignores every button.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupFXGeneralStoreAppear : PopupBase
{
    private int _worldID;
    private long _characterIdx;
    private int _characterID;
    /// <summary>
    /// Filled by AddRange in InitPopup, so a second call on the same instance appends to the
    /// earlier items instead of replacing them.
    /// </summary>
    private List<ItemReportTownPramOutPutData> _itemReportTownList = new List<ItemReportTownPramOutPutData>();
    private int _beforeFindDungeonId;
    private int _beforeFindMonsterId;
    private long _beforeFindEssenceIdx;
    private long _beforeFindEventEssenceIdx;
    private bool _isFirstExplore;
    private World _prevWorld;

    public PopupFXGeneralStoreAppear()
    {
    }

    /// <summary>
    /// Every argument is only stored here and passed back in the same order to
    /// PopupSearchResult.InitPopup when the animation ends.
    /// </summary>
    public void InitPopup(int worldID, long charIdx, int charID, List<ItemReportTownPramOutPutData> itemList, 
        int beforeFindDungeonId, int beforeFindMonsterId, long beforeFindEssenceIdx, long beforeFindEventEssenceIdx,
        bool isFirstExplore, World prevWorld)
    {
        _worldID = worldID;
        _characterIdx = charIdx;
        _characterID = charID;
        _beforeFindDungeonId = beforeFindDungeonId;
        _beforeFindMonsterId = beforeFindMonsterId;
        _beforeFindEssenceIdx = beforeFindEssenceIdx;
        _beforeFindEventEssenceIdx = beforeFindEventEssenceIdx;
        _isFirstExplore = isFirstExplore;
        _prevWorld = prevWorld;
        _itemReportTownList.AddRange(itemList);

        AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
        sequence.PlaySequence("Ani_GeneralStore_Appear", AnimationEnd);
    }

    /// <summary>
    /// This overload leaves all fields at their defaults and uses AnimationEffectEnd, so no search
    /// result is opened.
    /// </summary>
    public void InitPopup()
    {
        AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
        sequence.PlaySequence("Ani_GeneralStore_Appear", AnimationEffectEnd);
    }

    private void AnimationEnd(GameObject obj)
    {
        // The result popup is shown before this one closes, so it is already open when this popup
        // goes away.
        PopupSearchResult popup = PopupManager.Instance.Show<PopupSearchResult>(PopupManager.PopupType.SearchResult, Define.PopupAnimation.Open, true);
        popup.InitPopup(_worldID, _characterIdx, _characterID, _itemReportTownList, 
            _beforeFindDungeonId, _beforeFindMonsterId, _beforeFindEssenceIdx, _beforeFindEventEssenceIdx,
            _isFirstExplore, _prevWorld);

        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
    }

    private void AnimationEffectEnd(GameObject obj)
    {
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
    }

    public override void Message(UIButton btn)
    {
    }
}
