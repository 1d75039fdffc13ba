/*
 * Serializable records for an essence producer and its owner. The owner has five defender slots, a
 * manager, and time fields, each stored both as a DateTime and as a double. Essence caches its
 * production design row and the item row that row names, and its icon helpers read from those
 * rows. The static overloads look up rows by production type and return an empty string or null
 * when the type row is missing.
 */
using System;

[Serializable]
public class EssenceManager
{
    public long _getEssence;
    public long _setMaterial;
    public long _mngSlot1;
    public DateTime _lastProduceTime;
    /// <summary>
    /// Holds the raw double form of the time; these classes never derive _lastProduceTime from it.
    /// </summary>
    public double _lastProduceTimeDouble;
}

[Serializable]
public class EssenceDefencer
{
    public long _defSlot;
    public bool _isMon;
    public bool _isBlind;
    public int _charId;
    public int _charGrade;
    public int _charLv;
    public byte _charEnchantLv;
    public byte _honorVestiture0;
    public byte _honorVestiture1;
    public byte _honorVestiture2;
    public byte _honorVestiture3;
    public byte _honorVestiture4;
    public byte _honorVestiture5;
}

[Serializable]
public class EssenceOwner
{
    public int _userId;
    public string _userName;
    public DateTime _defUpdateTime;
    public double _defUpdateTimeDouble;
    public int _getDefence;
    public int _getOffense;
    public int _defSkill;
    public byte _maxBlind;
    public EssenceManager _manager = new EssenceManager();
    /// <summary>
    /// Starts with five defender objects, so indexes 0 to 4 are usable after construction.
    /// </summary>
    public EssenceDefencer[] _defencer = new EssenceDefencer[] {
        new EssenceDefencer(), new EssenceDefencer(), new EssenceDefencer(), new EssenceDefencer(), new EssenceDefencer()
    };
}

[Serializable]
public class Essence
{
    public long _idx;
    public int _essenceId;
    public int _share;
    public int _maxShare;
    public int _concurrentShare;
    public int _maxConcurrentShare;
    public long _essence;
    public long _maxEssence;
    public DateTime _limitTime;
    public double _limitTimeDouble;
    public DateTime _lastUpdateTime;
    public double _lastUpdateTimeDouble;
    public DateTime _protectionTime;
    public double _protectionTimeDouble;
    /// <summary>
    /// Excluded from serialization, so after deserialization this cache is null and is filled again
    /// on the next call.
    /// </summary>
    [NonSerialized]
    private DesignEssenceProduction _design;
    [NonSerialized]
    private DesignItem _designItem;
    public EssenceOwner _owner = new EssenceOwner();

    public DesignEssenceProduction GetDesignEssenceProduction()
    {
        // Looks the row up only while the cache is null. A missing row stays null and is looked up
        // again on the next call.
        if (_design == null)
        {
            _design = TableManager.Instance.getEssenceProduction(_essenceId);
        }

        return _design;
    }

    public DesignItem GetDesignItem()
    {
        if (_designItem == null)
        {
            // Resolves the item through the production row's _itemType, so the production row must
            // exist.
            DesignEssenceProduction design = GetDesignEssenceProduction();

            _designItem = TableManager.Instance.GetDesignItem(design._itemType);
        }

        return _designItem;
    }

    public string GetIconPrefabName()
    {
        // This instance helper and the three below pass the production row's _type to the matching
        // static overload.
        DesignEssenceProduction design = GetDesignEssenceProduction();

        return GetIconPrefabName(design._type);
    }

    public UIAtlas GetIconAtlas()
    {
        DesignEssenceProduction design = GetDesignEssenceProduction();

        return GetIconAtlas(design._type);
    }

    public string GetIconName()
    {
        DesignEssenceProduction design = GetDesignEssenceProduction();

        return GetIconName(design._type);
    }

    public string GetPopupIconName()
    {
        DesignEssenceProduction design = GetDesignEssenceProduction();

        return GetPopupIconName(design._type);
    }

    public UIAtlas GetEssenceAtlas()
    {
        DesignItem itemData = GetDesignItem();

        // Both values come from the cached item row, which must exist.
        return ResManager.GetAtlas(itemData._folder, itemData._atlas);
    }

    public string GetEssenceSpriteName()
    {
        DesignItem itemData = GetDesignItem();

        return itemData._image;
    }

    //! 정적 함수
    public static string GetIconPrefabName(int type)
    {
        DesignEssenceProductionType design = TableManager.Instance.GetDesignEssenceProductionType(type);
        if (design == null)
        {
            return string.Empty;
        }

        return design._building_sprite;
    }

    public static UIAtlas GetIconAtlas(int type)
    {
        DesignEssenceProductionType design = TableManager.Instance.GetDesignEssenceProductionType(type);
        if (design == null)
        {
            return null;
        }

        return ResManager.GetAtlas(design._material_folder, design._material_atlas);
    }

    public static string GetIconName(int type)
    {
        DesignEssenceProductionType design = TableManager.Instance.GetDesignEssenceProductionType(type);
        if (design == null)
        {
            return string.Empty;
        }

        return design._material_image;
    }

    public static string GetPopupIconName(int type)
    {
        string name = string.Empty;

        // Pads the type to two digits: type 3 gives Supplier03 and type 12 gives Supplier12. No
        // table is consulted, so any type yields a name.
        name = string.Format("Supplier{0:00}", type);

        return name;
    }
}
