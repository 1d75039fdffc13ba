/// <summary>
/// Orders lists of BattleObject in place with List.Sort: each public method hands one of the
/// private comparison methods to Sort, and most comparers break ties by ascending _slot.
/// SortByPriority builds its comparer from a design's list of priority codes. The codes are tried
/// in list order, the first nonzero comparison decides, and slot order settles pairs that tie on
/// every code. The Battle subclasses below each set their own _battleType before calling
/// base.Initialize with zeros for the four long parameters. Four of them make Start fail when
/// _listData is empty, and two override CalcBattleReward with a method that does no work.
/// </summary>
public class BattleObjectSort {
    public BattleObjectSort() {
    }
    /// <summary>
    /// Orders for starting placement: fight type ascending, then larger max HP, then slot, with
    /// identity and HP ratio deciding only objects that still tie.
    /// </summary>
    public static void SortByStartPosition(System.Collections.Generic.List<BattleObject> list) {
        list.Sort(SortByStartPosition);
    }
    /// <summary>
    /// Sorts candidate targets for ownerObj by the codes in
    /// designFightFunction._targetPriorityList. The time value is used only to skip dead objects
    /// when deciding whether code 5 applies, so dead objects are still sorted with the rest.
    /// </summary>
    public static void SortByPriority(System.Collections.Generic.List<BattleObject> list, DesignFightFunction designFightFunction, BattleObject ownerObj, decimal time) {
        // Code 5 takes effect only when it is in the priority list and at least one living object
        // has a fight type from _targetFightTypePriorityList; otherwise code 5 yields 0 and the
        // comparer moves on to the next code.
        bool isFightTypePriority = false;
        if (designFightFunction._targetPriorityList.Contains(5)) {
            foreach (BattleObject battleObject in list) {
                if (battleObject.isDeath(time)) {
                    continue;
                }
                if (designFightFunction._targetFightTypePriorityList.Contains(battleObject._data.getFightType())) {
                    isFightTypePriority = true;
                    break;
                }
            }
        }
        // A code the branches do not handle, such as 4, leaves result at 0, and the loop goes on
        // to the next code.
        list.Sort(new System.Comparison<BattleObject>((BattleObject a, BattleObject b) => {
            int result = 0;
            for (int i = 0; i < designFightFunction._targetPriorityList.Count; i++) {
                byte priority = designFightFunction._targetPriorityList[i];
                if (priority == 0) {
                    // Code 0 picks the nearest target. The branch depends only on whether a is on
                    // the other side from ownerObj, and b is measured the same way as a.
                    if (ownerObj._isPlayer1 != a._isPlayer1) {
                        if (ownerObj._isPlayer1) {
                            // The divisor is decimal 2.0 (value 20, scale 1), so this compares
                            // left edges x - size/2 and puts the smaller first. For example, a at
                            // x 10 with size 4 gives 8 and b at x 12 with size 2 gives 11, so a
                            // sorts ahead of b.
                            result = (a._pos.x - a._data.getSize() / new decimal(20, 0, 0, false, 1)).CompareTo(b._pos.x - b._data.getSize() / new decimal(20, 0, 0, false, 1));
                        } else {
                            // When the owner is not player 1, the enemy with the larger right edge
                            // x + size/2 comes first, mirroring the player-1 case.
                            result = (b._pos.x + b._data.getSize() / new decimal(20, 0, 0, false, 1)).CompareTo(a._pos.x + a._data.getSize() / new decimal(20, 0, 0, false, 1));
                        }
                    } else {
                        // Objects on the owner's side are ordered by absolute x distance from the
                        // owner, nearest first.
                        result = System.Math.Abs(ownerObj._pos.x - a._pos.x).CompareTo(System.Math.Abs(ownerObj._pos.x - b._pos.x));
                    }
                } else if (priority == 1) {
                    // Code 1 reverses code 0: for player 1 the largest right edge comes first, for
                    // the other side the smallest left edge, and same-side objects go farthest
                    // first.
                    if (ownerObj._isPlayer1 != a._isPlayer1) {
                        if (ownerObj._isPlayer1) {
                            result = (b._pos.x + b._data.getSize() / new decimal(20, 0, 0, false, 1)).CompareTo(a._pos.x + a._data.getSize() / new decimal(20, 0, 0, false, 1));
                        } else {
                            result = (a._pos.x - a._data.getSize() / new decimal(20, 0, 0, false, 1)).CompareTo(b._pos.x - b._data.getSize() / new decimal(20, 0, 0, false, 1));
                        }
                    } else {
                        result = System.Math.Abs(ownerObj._pos.x - b._pos.x).CompareTo(System.Math.Abs(ownerObj._pos.x - a._pos.x));
                    }
                } else if (priority == 2) {
                    // Code 2 puts the higher current-to-max HP ratio first and code 3 the lower;
                    // _maxHp must be nonzero or the decimal division throws DivideByZeroException.
                    // Example: 30 of 100 is 0.3 and 50 of 80 is 0.625, so code 2 puts the second
                    // object ahead.
                    result = (b._curHp / (decimal)b._maxHp).CompareTo(a._curHp / (decimal)a._maxHp);
                } else if (priority == 3) {
                    result = (a._curHp / (decimal)a._maxHp).CompareTo(b._curHp / (decimal)b._maxHp);
                } else if (priority == 6) {
                    // Codes 6 and 8 put higher attack or defense first; codes 7 and 9 put the
                    // lower value first.
                    result = b._data.getAttack().CompareTo(a._data.getAttack());
                } else if (priority == 7) {
                    result = a._data.getAttack().CompareTo(b._data.getAttack());
                } else if (priority == 8) {
                    result = b._data.getDefense().CompareTo(a._data.getDefense());
                } else if (priority == 9) {
                    result = a._data.getDefense().CompareTo(b._data.getDefense());
                } else if (priority == 5 && isFightTypePriority) {
                    for (int j = 0; j < designFightFunction._targetFightTypePriorityList.Count; j++) {
                        result = (b._data.getFightType() == designFightFunction._targetFightTypePriorityList[j]).CompareTo(a._data.getFightType() == designFightFunction._targetFightTypePriorityList[j]);
                        if (result != 0) {
                            break;
                        }
                    }
                }
                // The first code that separates the pair decides, and later codes are not
                // consulted.
                if (result != 0) {
                    break;
                }
                // Slot order applies only after the last code ties; with an empty priority list
                // the loop never runs and every pair compares as equal.
                if (result == 0 && i + 1 == designFightFunction._targetPriorityList.Count) {
                    result = SortBySlotAsc(a, b);
                }
            }
            return result;
        } ));
    }
    public static void SortByDistanceAsc(System.Collections.Generic.List<BattleObject> list) {
        list.Sort(SortByDistanceAsc);
    }
    public static void SortByDistanceDesc(System.Collections.Generic.List<BattleObject> list) {
        list.Sort(SortByDistanceDesc);
    }
    public static void SortBySlotAsc(System.Collections.Generic.List<BattleObject> list) {
        list.Sort(SortBySlotAsc);
    }
    public static void SortBySlotDesc(System.Collections.Generic.List<BattleObject> list) {
        list.Sort(SortBySlotDesc);
    }
    public static void SortBySlotHpAsc(System.Collections.Generic.List<BattleObject> list) {
        list.Sort(SortBySlotHpAsc);
    }
    public static void SortBySlotHpDesc(System.Collections.Generic.List<BattleObject> list) {
        list.Sort(SortBySlotHpDesc);
    }
    /// <summary>
    /// Fight type ascending comes first. Since SortBySlotMaxHpDesc already falls back on slot, the
    /// steps after it run only when fight type, max HP and slot all match.
    /// </summary>
    private static int SortByStartPosition(BattleObject a, BattleObject b) {
        int result = 0;
        result = a._data.getFightType().CompareTo(b._data.getFightType());
        if (result == 0) {
            result = SortBySlotMaxHpDesc(a, b);
        }
        if (result == 0) {
            // When both are Characters or both are Monsters, they are ordered by _designId, then
            // _idx, ascending.
            if (a._data is Character && a._data is Character && b._data is Character) {
                result = a._data._designId.CompareTo(b._data._designId);
                if (result == 0) {
                    result = a._data._idx.CompareTo(b._data._idx);
                }
            } else if (a._data is Monster && a._data is Monster && b._data is Monster) {
                result = a._data._designId.CompareTo(b._data._designId);
                if (result == 0) {
                    result = a._data._idx.CompareTo(b._data._idx);
                }
            } else {
                // For mixed kinds, false ranks below true, so the object whose _data is not a
                // Character comes first; if neither is a Character, the result stays 0.
                result = (a._data is Character).CompareTo(b._data is Character);
            }
        }
        if (result == 0) {
            // As a last resort, the higher HP ratio goes first, then slot.
            result = SortBySlotHpDesc(a, b);
        }
        return result;
    }
    private static int SortByDistanceAsc(BattleObject a, BattleObject b) {
        int result = 0;
        // Smaller x comes first; equal x falls back on slot ascending.
        result = a._pos.x.CompareTo(b._pos.x);
        if (result == 0) {
            result = SortBySlotAsc(a, b);
        }
        return result;
    }
    private static int SortByDistanceDesc(BattleObject a, BattleObject b) {
        int result = 0;
        // Larger x comes first, but ties still go by slot ascending, not descending.
        result = b._pos.x.CompareTo(a._pos.x);
        if (result == 0) {
            result = SortBySlotAsc(a, b);
        }
        return result;
    }
    /// <summary>
    /// Base tie-break used by most comparers here. Equal slots give 0, and List.Sort is not stable,
    /// so such pairs may end up in any order.
    /// </summary>
    private static int SortBySlotAsc(BattleObject a, BattleObject b) {
        int result = 0;
        result = a._slot.CompareTo(b._slot);
        return result;
    }
    private static int SortBySlotDesc(BattleObject a, BattleObject b) {
        int result = 0;
        result = b._slot.CompareTo(a._slot);
        return result;
    }
    private static int SortBySlotHpAsc(BattleObject a, BattleObject b) {
        int result = 0;
        // Lower HP ratio comes first, with ties by slot; this needs a nonzero _maxHp like the
        // priority codes 2 and 3.
        result = (a._curHp / (decimal)a._maxHp).CompareTo(b._curHp / (decimal)b._maxHp);
        if (result == 0) {
            result = SortBySlotAsc(a, b);
        }
        return result;
    }
    private static int SortBySlotHpDesc(BattleObject a, BattleObject b) {
        int result = 0;
        result = (b._curHp / (decimal)b._maxHp).CompareTo(a._curHp / (decimal)a._maxHp);
        if (result == 0) {
            result = SortBySlotAsc(a, b);
        }
        return result;
    }
    private static int SortBySlotMaxHpAsc(BattleObject a, BattleObject b) {
        int result = 0;
        // Smaller max HP comes first, with ties by slot ascending.
        result = ((decimal)a._maxHp).CompareTo(b._maxHp);
        if (result == 0) {
            result = SortBySlotAsc(a, b);
        }
        return result;
    }
    private static int SortBySlotMaxHpDesc(BattleObject a, BattleObject b) {
        int result = 0;
        // Larger max HP comes first, with ties by slot ascending; this is the second key of
        // SortByStartPosition.
        result = ((decimal)b._maxHp).CompareTo(a._maxHp);
        if (result == 0) {
            result = SortBySlotAsc(a, b);
        }
        return result;
    }
}
public class BattleOccupyDungeon : Battle {
    public BattleOccupyDungeon() {
    }
    /// <summary>
    /// _battleType is assigned before base.Initialize runs. param1 through param4 are accepted, but
    /// zeros are passed to the base in their place.
    /// </summary>
    public override bool Initialize(int player1, string player1Name, int player1HonorPoint, int player1MaxHonorPoint, int player1IndustryPoint, int player1MaxIndustryPoint, int player2 = 0, string player2Name = "", int player2HonorPoint = 0, int player2MaxHonorPoint = 0, int player2IndustryPoint = 0, int player2MaxIndustryPoint = 0, long param1 = 0L, long param2 = 0L, long param3 = 0L, long param4 = 0L) {
        _battleType = Battle.BattleType.Battle_Occupy_Dungeon;
        // A failed base initialization is reported as false; nothing else is set up here.
        if (!base.Initialize(player1, player1Name, player1HonorPoint, player1MaxHonorPoint, player1IndustryPoint, player1MaxIndustryPoint, player2, player2Name, player2HonorPoint, player2MaxHonorPoint, player2IndustryPoint, player2MaxIndustryPoint, 0L, 0L, 0L, 0L)) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// base.Start runs first and its work is not undone. The battle then reports failure when
    /// _listData is empty, even if the base start succeeded.
    /// </summary>
    public override bool Start() {
        bool started = base.Start();
        if (_listData.Count < 1) {
            return false;
        }
        return started;
    }
}
public class BattleOccupyEssence : Battle {
    public BattleOccupyEssence() {
    }
    /// <summary>
    /// Same pattern with Battle_Occupy_Essence. There is no Start override, so the base Start
    /// result is used unchanged.
    /// </summary>
    public override bool Initialize(int player1, string player1Name, int player1HonorPoint, int player1MaxHonorPoint, int player1IndustryPoint, int player1MaxIndustryPoint, int player2 = 0, string player2Name = "", int player2HonorPoint = 0, int player2MaxHonorPoint = 0, int player2IndustryPoint = 0, int player2MaxIndustryPoint = 0, long param1 = 0L, long param2 = 0L, long param3 = 0L, long param4 = 0L) {
        _battleType = Battle.BattleType.Battle_Occupy_Essence;
        if (!base.Initialize(player1, player1Name, player1HonorPoint, player1MaxHonorPoint, player1IndustryPoint, player1MaxIndustryPoint, player2, player2Name, player2HonorPoint, player2MaxHonorPoint, player2IndustryPoint, player2MaxIndustryPoint, 0L, 0L, 0L, 0L)) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Does not call the base, so calling CalcBattleReward on this type has no effect.
    /// </summary>
    public override void CalcBattleReward() {
    }
}
public class BattleOccupyEventEssence : Battle {
    public BattleOccupyEventEssence() {
    }
    /// <summary>
    /// Sets Battle_Occupy_EventEssence before the base call, again forwarding zeros for param1
    /// through param4.
    /// </summary>
    public override bool Initialize(int player1, string player1Name, int player1HonorPoint, int player1MaxHonorPoint, int player1IndustryPoint, int player1MaxIndustryPoint, int player2 = 0, string player2Name = "", int player2HonorPoint = 0, int player2MaxHonorPoint = 0, int player2IndustryPoint = 0, int player2MaxIndustryPoint = 0, long param1 = 0L, long param2 = 0L, long param3 = 0L, long param4 = 0L) {
        _battleType = Battle.BattleType.Battle_Occupy_EventEssence;
        if (!base.Initialize(player1, player1Name, player1HonorPoint, player1MaxHonorPoint, player1IndustryPoint, player1MaxIndustryPoint, player2, player2Name, player2HonorPoint, player2MaxHonorPoint, player2IndustryPoint, player2MaxIndustryPoint, 0L, 0L, 0L, 0L)) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Same empty-_listData check as the dungeon battle, applied after base.Start.
    /// </summary>
    public override bool Start() {
        bool started = base.Start();
        if (_listData.Count < 1) {
            return false;
        }
        return started;
    }
}
public class BattleOpenRegion : Battle {
    public BattleOpenRegion() {
    }
    /// <summary>
    /// Battle_Open_Region is set before the base call; the long parameters are not forwarded.
    /// </summary>
    public override bool Initialize(int player1, string player1Name, int player1HonorPoint, int player1MaxHonorPoint, int player1IndustryPoint, int player1MaxIndustryPoint, int player2 = 0, string player2Name = "", int player2HonorPoint = 0, int player2MaxHonorPoint = 0, int player2IndustryPoint = 0, int player2MaxIndustryPoint = 0, long param1 = 0L, long param2 = 0L, long param3 = 0L, long param4 = 0L) {
        _battleType = Battle.BattleType.Battle_Open_Region;
        if (!base.Initialize(player1, player1Name, player1HonorPoint, player1MaxHonorPoint, player1IndustryPoint, player1MaxIndustryPoint, player2, player2Name, player2HonorPoint, player2MaxHonorPoint, player2IndustryPoint, player2MaxIndustryPoint, 0L, 0L, 0L, 0L)) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Fails when _listData is empty after base.Start; otherwise returns the base result.
    /// </summary>
    public override bool Start() {
        bool started = base.Start();
        if (_listData.Count < 1) {
            return false;
        }
        return started;
    }
}
public class BattleOtherOpenRegion : Battle {
    public BattleOtherOpenRegion() {
    }
    /// <summary>
    /// Battle_Other_Open_Region is set first, and zeros replace the four long parameters.
    /// </summary>
    public override bool Initialize(int player1, string player1Name, int player1HonorPoint, int player1MaxHonorPoint, int player1IndustryPoint, int player1MaxIndustryPoint, int player2 = 0, string player2Name = "", int player2HonorPoint = 0, int player2MaxHonorPoint = 0, int player2IndustryPoint = 0, int player2MaxIndustryPoint = 0, long param1 = 0L, long param2 = 0L, long param3 = 0L, long param4 = 0L) {
        _battleType = Battle.BattleType.Battle_Other_Open_Region;
        if (!base.Initialize(player1, player1Name, player1HonorPoint, player1MaxHonorPoint, player1IndustryPoint, player1MaxIndustryPoint, player2, player2Name, player2HonorPoint, player2MaxHonorPoint, player2IndustryPoint, player2MaxIndustryPoint, 0L, 0L, 0L, 0L)) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// base.Start always runs, and an empty _listData then turns the result into false.
    /// </summary>
    public override bool Start() {
        bool started = base.Start();
        if (_listData.Count < 1) {
            return false;
        }
        return started;
    }
}
public class BattleOtherTest : Battle {
    public BattleOtherTest() {
    }
    /// <summary>
    /// Battle_Other_TEST is set before the base call; this type keeps the base Start.
    /// </summary>
    public override bool Initialize(int player1, string player1Name, int player1HonorPoint, int player1MaxHonorPoint, int player1IndustryPoint, int player1MaxIndustryPoint, int player2 = 0, string player2Name = "", int player2HonorPoint = 0, int player2MaxHonorPoint = 0, int player2IndustryPoint = 0, int player2MaxIndustryPoint = 0, long param1 = 0L, long param2 = 0L, long param3 = 0L, long param4 = 0L) {
        _battleType = Battle.BattleType.Battle_Other_TEST;
        if (!base.Initialize(player1, player1Name, player1HonorPoint, player1MaxHonorPoint, player1IndustryPoint, player1MaxIndustryPoint, player2, player2Name, player2HonorPoint, player2MaxHonorPoint, player2IndustryPoint, player2MaxIndustryPoint, 0L, 0L, 0L, 0L)) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Like the essence battle, this override skips the base reward calculation entirely.
    /// </summary>
    public override void CalcBattleReward() {
    }
}
