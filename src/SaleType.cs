/// <summary>
/// Gacha sale currency (GachaGroup._saleType): DIA is cash, DIA_ADS event cash; both pay in gems.
/// </summary>
public enum SaleType
{
	DIA = 2,
	DIA_ADS = 3,
}
