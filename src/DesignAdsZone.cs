/*
 * Plain data holder pairing an ad name and platform with a type, number and name.
 */
using UnityEngine;

public class DesignAdsZone
{
    public string _adsName;
    public string _platform;
    public int _type;
    public int _number;
    public string _name;
}
