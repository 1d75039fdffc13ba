/*
 * Plain data holder with a name, an order value and a per-day count.
 */
using UnityEngine;

public class DesignAds
{
    public string _name;
    public int _order;
    public int _countPerDay;
}
