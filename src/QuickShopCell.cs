/// <summary>
/// Quick shop entries by the currency they give; the value is the currency's item id that
/// PopupQuickShopList.QuickShop looks the shop entries up by.
/// </summary>
public static class QuickShopCell
{
	public static class eEffectType
	{
		/// <summary>
		/// Cash (gems), item id 2.
		/// </summary>
		public const int Cash_Quantity = 2;
	}
}
