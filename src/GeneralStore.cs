/*
 * Holds a timed sale window plus ten paired enable flags and item values, and checks the window
 * against the current clock shifted nine hours ahead of UTC.
 */
using System;

[Serializable]
public class GeneralStore
{
    /// <summary>
    /// Excluded from serialization, so the times persist only in string form.
    /// </summary>
    [NonSerialized]
    public DateTime _startTime;
    [NonSerialized]
    public DateTime _endTime;

    public string _strStartTime;
    public string _strEndTime;

    public bool _isGeneralStore1;
    public int _sellItem1;
    public bool _isGeneralStore2;
    public int _sellItem2;
    public bool _isGeneralStore3;
    public int _sellItem3;
    public bool _isGeneralStore4;
    public int _sellItem4;
    public bool _isGeneralStore5;
    public int _sellItem5;
    public bool _isGeneralStore6;
    public int _sellItem6;
    public bool _isGeneralStore7;
    public int _sellItem7;
    public bool _isGeneralStore8;
    public int _sellItem8;
    public bool _isGeneralStore9;
    public int _sellItem9;
    public bool _isGeneralStore10;
    public int _sellItem10;

    public bool isEventTime()
    {
        // Both bounds are inclusive, so a start or end exactly equal to UTC+9 now still counts as
        // active.
        if (_startTime <= DateTime.UtcNow.AddHours(9))
        {
            if (_endTime >= DateTime.UtcNow.AddHours(9))
            {
                return true;
            }
        }

        return false;
    }

    public TimeSpan getSpanTime()
    {
        // Turns negative once the end has passed.
        return _endTime - DateTime.UtcNow.AddHours(9);
    }

}
