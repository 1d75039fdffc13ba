/*
 * Shows one city on the other-world map. InitTown caches the sprite, button and info widgets, and
 * UpdateState reads the city record and design rows to set the atlas, sprite, button image and
 * name. TriggerEnter and TriggerExit toggle the sprite and info panel.
 */
using System;
using UnityEngine;

public class CompOtherWorldTown : MonoBehaviour
{
    public int _cityID = 0;
    public CityInfoData _cityInfo = null;
    private DesignCity _designCity = null;
    public DesignOtherWorld _designOtherWorld = null;

    private UISprite _townSprite = null;
    private UIButton _townButton = null;
    private GameObject _infoRoot = null;
    private UILabel _townLabel = null;
    private GameObject _upgradeNew = null;

    private bool _isInit = false;

    private void Update()
    {
        if (_isInit == false) return;
        if (_townSprite.enabled == false) return;
        
        // Truncates Time.time and lets through at most one pass per whole second.
        if (_prevSeconds == -1 || 1 <= ((int)Math.Truncate(Time.time) - _prevSeconds))
            _prevSeconds = (int)Math.Truncate(Time.time);
        else
            return;
    }

    private int _prevSeconds = -1;

    public void InitTown()
    {
        _townSprite = gameObject.GetComponent<UISprite>();
        _townButton = gameObject.GetComponent<UIButton>();
        _infoRoot = transform.Find("Info").gameObject;
        _townLabel = _infoRoot.transform.Find("Label").GetComponent<UILabel>();
        _upgradeNew = transform.Find("UpgradeNew").gameObject;

        _isInit = true;

        UpdateState();
    }

    /// <summary>
    /// InitTown must run first. The world design row is looked up by the city record's world id, so
    /// the two lookups are chained.
    /// </summary>
    public void UpdateState()
    {
        if (_isInit == false) return;

        _cityInfo = Global.Instance.GetInventory().GetCityInfo(_cityID);
        _designCity = TableManager.Instance.getCity(_cityID);
        _designOtherWorld = TableManager.Instance.getOtherWorld(_cityInfo._worldId);

        _townSprite.atlas = ResManager.GetAtlas(_designOtherWorld._folder, _designOtherWorld._atlas);
        _townSprite.spriteName = _designOtherWorld._image;
        _townButton.normalSprite = _designOtherWorld._image;

        _townLabel.text = TableManager.String(_designOtherWorld._name);
    }

    public void TriggerEnter()
    {
        // Returns early when the town is already shown.
        if (_townSprite.enabled == true) return;

        _townSprite.enabled = true;
        _infoRoot.SetActive(true);
    }

    public void TriggerExit()
    {
        if (_townSprite.enabled == false) return;

        _townSprite.enabled = false;
        _infoRoot.SetActive(false);
        // Leaving view also hides the UpgradeNew child, which TriggerEnter does not turn back on.
        _upgradeNew.SetActive(false);
    }

    public void OpenEffect()
    {
        // Spawns the effect prefab under the town and plays its FxDestroy sequence.
        GameObject prefabBossSpawn = ResManager.GetObject("FxData/", "Prefab_OpenWorld");
        GameObject spawn = NGUITools.AddChild(gameObject, prefabBossSpawn);
        AnimationSequence spawnAnim = spawn.AddComponent<AnimationSequence>();
        spawnAnim.PlaySequence("FxDestroy");
    }

    public DesignCity GetDesignCity()
    {
        return _designCity;
    }

    public CityInfoData GetCityInfo()
    {
        return _cityInfo;
    }
}
