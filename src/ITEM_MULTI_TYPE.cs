/// <summary>
/// Extra item count passed to GameData.isItemFull before taking items: an equipment item is taken
/// alone, so the check adds nothing and asks whether a free slot is left.
/// </summary>
public static class ITEM_MULTI_TYPE
{
	public const int EQUIP = 0;
}
