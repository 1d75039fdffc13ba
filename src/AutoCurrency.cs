/*
 * Keeps one child plate per currency design ID under this object, each showing the currency's icon
 * and a formatted amount, and lays the plates out in a row. SetCurrency builds a plate on first
 * use and then hands off to Change. Change, Remove and UpdateMyCurrency each schedule
 * UpdatePosition a tenth of a second later to re-space the row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// オートメイト通貨所持プレートscript
/// </summary>
public class AutoCurrency : MonoBehaviour
{
    /// <summary>
    /// Loaded on the first SetCurrency call and reused for every plate; Clear does not reset it.
    /// </summary>
    GameObject _prefab = null;

    /// <summary>
    /// Plates keyed by design ID; each plate's object name is the same ID as text.
    /// </summary>
    Dictionary<int,GameObject> _objList = new Dictionary<int, GameObject>();

    public void SetCurrency(int designID,long value)
    {
        if(null == _prefab)
        {
            _prefab = ResManager.GetObject("Prefab/Object/", "Prefab_Money");
        }

        DesignItem item = TableManager.Instance.GetDesignItem(designID);
        if(item == null)
        {
            return;
        }

        if(!_objList.ContainsKey(designID))
        {
            GameObject obj = NGUITools.AddChild(this.gameObject,_prefab);

            obj.name = designID.ToString();

            UISprite icon = obj.transform.Find("Icon").GetComponent<UISprite>();
            UILabel count = obj.transform.Find("Count").GetComponent<UILabel>();

            if(item._roundImage.Length > 0)
            {
                icon.atlas = ResManager.GetAtlas(item._roundFolder, item._roundAtlas);
                icon.spriteName = item._roundImage;
            }
            else
            {
                icon.atlas = ResManager.GetAtlas(item._folder, item._atlas);
                icon.spriteName = item._image;
            }
            count.color = item._textColor;
            _objList.Add(designID,obj);
        }

        // Runs for existing plates too, so calling SetCurrency again only updates the amount.
        Change(designID,value);
    }

    public void Change(int designID,long value)
    {
        GameObject root = null;
        if(!_objList.TryGetValue(designID,out root))
        {
            return;
        }

        //カウンター
        UILabel count = root.transform.Find("Count").GetComponent<UILabel>();
        // N0 adds group separators and drops decimals, e.g. 1234567 becomes 1,234,567 in a
        // comma-grouping culture.
        count.text = string.Format("{0:N0}",value);

        //カウントが変わったら再配置
        Invoke("UpdatePosition",0.1f);
    }

    public void Remove(int designID)
    {
        GameObject root = null;
        if(!_objList.TryGetValue(designID,out root))
        {
            return;
        }

        //オブジェクト
        GameObject.Destroy(root);

        //リストから削除
        _objList.Remove(designID);

        //オブジェクトの数が減ったら再配置
        Invoke("UpdatePosition",0.1f);
    }

    //リストクリア
    public void Clear()
    {
        // Schedules no re-layout; later SetCurrency calls rebuild the plates from scratch.
        Util.RemoveChild(this.transform, false);
        _objList.Clear();
    }

    public void UpdateMyCurrency()
    {
        UILabel count;
        foreach(KeyValuePair<int,GameObject> data in _objList)
        {
            count = data.Value.transform.Find("Count").GetComponent<UILabel>();
            count.text = string.Format("{0:N0}",Global.Instance.GetInventory().GetItemCount(data.Key));
        }
        Invoke("UpdatePosition",0.1f);
    }

    //位置調整
    void UpdatePosition()
    {
        float x = 0;

        foreach(KeyValuePair<int,GameObject> data in _objList)
        {
            data.Value.transform.localPosition = new Vector3(x,0,0);
            // Plates run leftward from x = 0, each shifted by the previous plate's MoneyBack
            // width: widths 120 and 100 put plates at 0 and -120, and a third at -220.
            x -= data.Value.transform.Find("MoneyBack").GetComponent<UISprite>().width;
        }
    }
}
