/*
 * Holds one item's count and flags, looks up its design table entry on first use, builds its
 * display name, derives a user's block of material ids and makes field-by-field copies.
 */
using System;

/// <summary>
/// ゲーム内のアイテムデータ
/// </summary>
[Serializable]
public class Item : BaseObject
{
	public long _count;
	public int _magicId;
	public int _magicClientId;
	public bool _isAttribution;
	public bool _isCondition;   //文字化け発動条件としてセットされているかどうか.

    public bool _isRumor; //うわさレアリティフラグ

	/// <summary>
	/// 図鑑データ
	/// </summary>
	[NonSerialized]
	DesignItem _designData;

	/// <summary>
	/// Each user gets a block of 1000 ids: userId 5 gives 5001 here and 6000 from the end method.
	/// Casting to long before multiplying keeps large user ids from overflowing int.
	/// </summary>
	public static long GetMaterialDBStartIndex(int userId)
    {
        long result = (long)userId * 1000 + 1;

        return result;
    }

    public static long GetMaterialDBEndIndex(int userId)
    {
        long result = (long)userId * 1000 + 1000;

        return result;
    }

    /// <summary>
    /// 図鑑データをゲットする
    /// </summary>
	public DesignItem getDesignData()
	{
		// The design entry is loaded on first use and cached. The field is not serialized, so a
		// deserialized item looks it up again.
		if (_designData == null)
		{
			_designData = TableManager.Instance.GetDesignItem(_designId);
		}

		return _designData;
	}

	/// <summary>
	/// アイテム名をゲットする
	/// </summary>
	/// <returns>名前</returns>
	public override string getName()
	{
		DesignItem designData = getDesignData();
		string name = TableManager.String(designData._name);


		// Only design type 1 shows its enchantment, so enchant level 3 appends " +3". getBaseName
		// leaves this suffix off.
		if (designData._type == 1 && _enchantLevel > 0)
		{
			name += " +" + _enchantLevel;
		}

		return name;
	}

	public string getBaseName()
	{
		DesignItem designData = getDesignData();
		string name = TableManager.String(designData._name);

		return name;
	}

	public Item Copy()
	{
		// The copy shares the same cached design object instead of loading a new one.
		Item copy = new Item
		{
			_idx = this._idx,
			_designId = this._designId,
			_count = this._count,
			_isCondition = this._isCondition,
			_designData = this._designData,
			_enchantLevel = this._enchantLevel,
			_magicId = this._magicId,
			_magicClientId = this._magicClientId,
			_isAttribution = this._isAttribution,
			_isRumor = this._isRumor
		};

		return copy;
	}
}
