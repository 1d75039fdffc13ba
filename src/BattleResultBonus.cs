/*
 * Shows bonus rewards on the battle result: InitEffect loads two prefabs once, then clears queued
 * entries and this object's children. AddEffect queues an item id, count and target objects.
 * StartEffect puts a reward widget under each queued target and then adds one finish effect.
 * InitEffect must run before StartEffect, since the prefabs are loaded only there.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleResultBonus : MonoBehaviour {
    
#region 演出

    // ボーナス報酬エフェクトリソース
    private GameObject _prefabBonusReward = null;

    // 演出終了
    private GameObject _prefabFinish = null;

    // 演出データ
    private List<BattleResultBonusData> _dataList = new List<BattleResultBonusData>();

    /// <summary>
    /// 演出の初期化
    /// </summary>
	public void InitEffect() 
    {
        // リソース生成
        if (_prefabBonusReward == null) {
            // The null check looks only at the reward prefab, so both prefabs are loaded together,
            // once per component.
            string path = "Prefab/Object/";
            _prefabBonusReward = ResManager.GetObject(path, "Prefab_BonusReward");
            _prefabFinish = ResManager.GetObject("FxData/", "Prefab_FxCharacter_Levelup6");
        }

        _dataList.Clear();
        Util.RemoveChild(transform, true);
	}

    /// <summary>
    /// 演出を追加
    /// </summary>
    public void AddEffect(GameObject target, GameObject finish, int itemId, int count)
    {
        BattleResultBonusData data = new BattleResultBonusData();
        data._itemId = itemId;
        data._count = count;
        data._target = target;
        data._finish = finish;
        _dataList.Add(data);
    }

    /// <summary>
    /// 演出を開始します
    /// </summary>
    public void StartEffect()
    {
        // 演出が追加されていない
        if (_dataList.Count == 0) {
            // With nothing queued, no reward widgets and no finish effect are made.
            return;
        }

        // アイテム追加演出
        foreach (BattleResultBonusData data in _dataList) {
            // 生成済みのエフェクトを取得
            Transform bonusObj = data._target.transform.Find("BonusReward");
            // An earlier widget is destroyed right away, so each target holds just one widget
            // named BonusReward.
            if (bonusObj != null) {
                Object.DestroyImmediate(bonusObj.gameObject);
            }
            // 生成
            GameObject fxObj = NGUITools.AddChild(data._target, _prefabBonusReward);
            fxObj.name = "BonusReward";
            DesignItem designItem = TableManager.Instance.GetDesignItem(data._itemId);
            UISprite iconSprite = fxObj.transform.Find("Icon").GetComponent<UISprite>();
            iconSprite.atlas = ResManager.GetAtlas(designItem._folder, designItem._atlas);
            iconSprite.spriteName = designItem._image;
            // Icon_bg is looked up under the Icon child, and it gets the same atlas and sprite as
            // Icon.
            iconSprite = iconSprite.transform.Find("Icon_bg").GetComponent<UISprite>();
            iconSprite.atlas = ResManager.GetAtlas(designItem._folder, designItem._atlas);
            iconSprite.spriteName = designItem._image;
            UILabel label = fxObj.transform.Find("RewardCount").GetComponent<UILabel>();
            // The count fills the placeholder in the format text from string table entry 53209.
            label.text = string.Format(TableManager.String(53209), data._count);
        }

        // 終了エフェクト
        GameObject endFxObj = NGUITools.AddChild(_dataList[0]._finish, _prefabFinish);
        endFxObj.name = "Finish";
    }

#endregion
}

public class BattleResultBonusData {
    
    // アイテムID
    public int _itemId = 0;
    
    // 個数
    public int _count = 0;

    // 演出するターゲット
    public GameObject _target = null;

    // 完了演出ターゲット
    public GameObject _finish = null;
    
    public BattleResultBonusData() {
    }
}
