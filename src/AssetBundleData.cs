/*
 * Holds an asset bundle name together with its Hash128 value.
 */
using UnityEngine;

public class AssetBundleData : System.Object
{
    public string _assetbundleName;
    public Hash128 _hash;
}
