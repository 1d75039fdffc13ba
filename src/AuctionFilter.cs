/// <summary>
/// Holds auction search filters: price and upgrade ranges, each switched on by its own enable flag,
/// plus an enchant filter. The constructor resets every field to its initial value. Copy takes a
/// range from the source only when that range's flag is on.
/// </summary>
public class AuctionFilter
{
    public enum EnchantFilter
    {
        All = 0,
        OnlyEnchant,
        NotEnchant,
        Max
    }

    public bool _enablePrice;
    public long _minPrice;
    public long _maxPrice;

    public bool _enableUpgrade;
    public byte _minUpgrade;
    public byte _maxUpgrade;
    public EnchantFilter _enchantFilter;

    public AuctionFilter()
    {
        ResetAuctionFilter();
    }

    //! 초기값으로 리셋
    public void ResetAuctionFilter()
    {
        _enablePrice        = false;
        _minPrice           = 0;
        _maxPrice           = 0;

        _enableUpgrade      = false;
        _minUpgrade         = 0;
        _maxUpgrade         = 0;

        _enchantFilter      = EnchantFilter.All;
    }

    //! 복사
    public void Copy(AuctionFilter auctionFilter)
    {
        _enablePrice = auctionFilter._enablePrice;
        // With the flag off, the bounds become 0 whatever the source held: a disabled price range
        // of 100 to 500 copies as 0 to 0.
        if (auctionFilter._enablePrice)
        {
            _minPrice = auctionFilter._minPrice;
            _maxPrice = auctionFilter._maxPrice;
        }
        else
        {
            _minPrice = 0;
            _maxPrice = 0;
        }

        _enableUpgrade = auctionFilter._enableUpgrade;
        if (auctionFilter._enableUpgrade)
        {
            _minUpgrade = auctionFilter._minUpgrade;
            _maxUpgrade = auctionFilter._maxUpgrade;
        }
        else
        {
            _minUpgrade = 0;
            _maxUpgrade = 0;
        }

        _enchantFilter = auctionFilter._enchantFilter;
    }
}
