/*
 * Plain holder pairing a notice index with an essence ID.
 */
using UnityEngine;


public class SupplierQuickNoticeData  {
    public long _idx = 0;
    public int _essenceId = 0;

}
