/*
 * Stores currency amounts addressed by 1-based type numbers, so type n reads element n-1. The list
 * overload of SetCurrency replaces everything. The single-value setter ignores types outside
 * 1..Count and the getters return 0 for them, so an out-of-range type never grows the list.
 */
using System.Collections.Generic;

public class Currency
{
    public enum eCurrency
    {
        none,
        essence1,
        essence2,
        essence3,
        essence4,
        essence5,
        medal,
        max,
        /// <summary>
        /// currencyNum sits apart from the consecutive values. Cast like any other type, it reads 0
        /// unless at least 200 amounts were loaded.
        /// </summary>
        currencyNum = 200
    }

    private List<long> _currency = new List<long>();

    public Currency()
    {
    }

    public void SetCurrency(List<long> _data)
    {
        _currency.Clear();
        _currency.AddRange(_data);
    }

    public void SetCurrency(int _type, long _value)
    {
        if (1 > _type)
        {
            return;
        }
        if (_currency.Count < _type)
        {
            return;
        }

        _currency[_type-1] = _value;
    }

    public void SetCurrency(eCurrency _type, long _value)
    {
        SetCurrency((int)_type, _value);
    }

    public long GetCurrency(int _type)
    {
        if (1 > _type)
        {
            return 0;
        }
        if (_currency.Count < _type)
        {
            return 0;
        }

        return _currency[_type-1];
    }

    public long GetCurrency(eCurrency _type)
    {
        return GetCurrency((int)_type);
    }
	
    public static string GetCurrencySpriteName(eCurrency _type)
    {
        string result = string.Empty;

        // Only the five essence types get a sprite name; every other type yields an empty string.
        switch (_type)
        {
            case eCurrency.essence1: result = "gem-red"; break;
            case eCurrency.essence2: result  = "gem-green"; break;
            case eCurrency.essence3: result  = "gem-crom"; break;
            case eCurrency.essence4: result  = "gem-purple"; break;
            case eCurrency.essence5: result  = "gem-blue"; break;
        }

        return result;
    }
}
