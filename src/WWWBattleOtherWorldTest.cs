/*
 * Builds a test battle between two sides drawn at random from the player's own inventory and, on
 * success, stores the server's result as the current battle data. LoopReq clears and refills both
 * sides, using getCharIdx and getMonIdx so no unit repeats within a side, and saves each side's
 * ids to options as comma-joined strings. Req then sets the user id and battle type, passes the
 * input through the friends manager and hands it to the web connector with Ack as the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleOtherWorldTestParamInput : BattleSimulationParamInput
{
    /// <summary>
    /// Character unit ids of the second side; the first side uses the inherited _charIdxList and
    /// _monIdxList.
    /// </summary>
    public List<long> _charIdxList2 = new List<long>();
    public List<long> _monIdxList2 = new List<long>();
    public LordData _lordData = new LordData();
}
public class BattleOtherWorldTestParamOutput : BattleSimulationParamOutput
{

}

public class WWWBattleOtherWorldTest : WWWData
{
    private string _baseURL = "test/battleOtherWorldTest/";
    public BattleOtherWorldTestParamInput _inputParam = new BattleOtherWorldTestParamInput();
    public BattleOtherWorldTestParamOutput _outputParam = new BattleOtherWorldTestParamOutput();

    public WWWBattleOtherWorldTest()
    {
    }

    /// <summary>
    /// Req sets only the user id and battle type, and the unit lists are handed over as they stand,
    /// so they must already be filled, for example by LoopReq.
    /// </summary>
    public override void Req()
    {
        this._inputParam._userId = Global.Instance._GameData._userId;
        this._inputParam._battleType = Battle.BattleType.Battle_Other_TEST;
        // The input goes through the friends manager before packaging, so whatever it writes there
        // is sent too.
        Global.Instance._friendsManager.SetBattleParam(this._inputParam);
        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), true, 3, true, string.Empty);
        base.Req();
    }

    /// <summary>
    /// Returns a random inventory position whose unit id is not in list yet. It retries by
    /// recursion, and returns -1 if every character is already in list or the inventory is empty.
    /// </summary>
    public int getCharIdx(List<long> list)
    {
        // Scans the positions for a character whose id is not in list yet, and the random retry
        // below runs only if one exists, so it has something to find. Example: ids 10, 11, 12 with
        // list {10, 11} end the scan at position 2 with hasFree true.
        int charCount = Global.Instance._GameData._inventory.getCharacterList(Inventory.CharacterListSort.None).Count;
        bool hasFree = false;
        for (int i = 0; i < charCount && !hasFree; ++i)
            hasFree = !list.Contains(Global.Instance._GameData._inventory.GetCharacterFromIndex(i)._idx);
        if (!hasFree)
            return -1;
        // Integer Random.Range excludes its upper bound, so the draw is a valid position from 0 to
        // count - 1.
        int charIdx = UnityEngine.Random.Range(0, Global.Instance._GameData._inventory.getCharacterList(Inventory.CharacterListSort.None).Count);
        long newIdx = Global.Instance._GameData._inventory.GetCharacterFromIndex(charIdx)._idx;
        if (list.Contains(newIdx))
        {
            // A taken id starts a fresh recursive draw, and that call's position is returned.
            charIdx = this.getCharIdx(list);
        }
        else
        {
            return charIdx;
        }
        return charIdx;
        
    }
    /// <summary>
    /// Same scheme as getCharIdx over the monster list fetched with arguments 1, 1: -1 when nothing
    /// is free, otherwise a random position whose id is not in list.
    /// </summary>
    public int getMonIdx(List<long> list)
    {
        int monCount = Global.Instance._GameData._inventory.getMonsterList(Inventory.MonsterListSort.None, 1, 1).Count;
        bool hasFree = false;
        for (int i = 0; i < monCount && !hasFree; ++i)
            hasFree = !list.Contains(Global.Instance._GameData._inventory.GetMonsterFromIndex(i)._idx);
        if (!hasFree)
            return -1;
        int monIdx = UnityEngine.Random.Range(0, Global.Instance._GameData._inventory.getMonsterList(Inventory.MonsterListSort.None, 1, 1).Count);
        long newIdx = Global.Instance._GameData._inventory.GetMonsterFromIndex(monIdx)._idx;
        if (list.Contains(newIdx))
        {
            monIdx = this.getMonIdx(list);
        }
        else
        {
            return monIdx;
        }
        return monIdx;
    }
    public static int _isBattle100WinCount = 0;
    public static int _isBattle100LoseCount = 0;
    public static int _isBattle100DrawCount = 0;

    /// <summary>
    /// Rebuilds both sides and records them in options without sending anything. All four lists are
    /// cleared first, so repeated calls never stack units.
    /// </summary>
    public void LoopReq()
    {
        this._inputParam._userId = Global.Instance._GameData._userId;
        this._inputParam._battleType = Battle.BattleType.Battle_Other_TEST;
        this._inputParam._charIdxList.Clear();
        this._inputParam._monIdxList.Clear();
        this._inputParam._charIdxList2.Clear();
        this._inputParam._monIdxList2.Clear();

        // Each side gets 0 or 1 monster and five minus that many characters. Example: monsterCount
        // 1 asks for four characters and one monster.
        int monsterCount = UnityEngine.Random.Range(0, 2);
        int monsterCount2 = UnityEngine.Random.Range(0, 2);

        // If the inventory runs out of distinct characters, the team is left smaller.
        for (int i = 0; i < (5 - monsterCount); ++i)
        {
            int charIdx = this.getCharIdx(this._inputParam._charIdxList);
            if (charIdx < 0)
                break;
            this._inputParam._charIdxList.Add(Global.Instance._GameData._inventory.GetCharacterFromIndex(charIdx)._idx);
        }

        // A -1 from getMonIdx stops filling, so a side can end up without the monster it drew.
        for (int i = 0; i < monsterCount; ++i)
        {
            int monsIdx = this.getMonIdx(this._inputParam._monIdxList);
            if (monsIdx < 0)
                break;
            this._inputParam._monIdxList.Add(Global.Instance._GameData._inventory.GetMonsterFromIndex(monsIdx)._idx);
        }

        // Side two checks only its own list, so it may hold the same units as side one.
        for (int i = 0; i < (5 - monsterCount2); ++i)
        {
            int charIdx = this.getCharIdx(this._inputParam._charIdxList2);
            if (charIdx < 0)
                break;
            this._inputParam._charIdxList2.Add(Global.Instance._GameData._inventory.GetCharacterFromIndex(charIdx)._idx);
        }

        for (int i = 0; i < monsterCount2; ++i)
        {
            int monsIdx = this.getMonIdx(this._inputParam._monIdxList2);
            if (monsIdx < 0)
                break;
            this._inputParam._monIdxList2.Add(Global.Instance._GameData._inventory.GetMonsterFromIndex(monsIdx)._idx);
        }

        // Ids are joined with commas and no trailing separator: 7, 9, 12 gives "7,9,12", and an
        // empty list leaves an empty string.
        string str = string.Empty;
        string str2 = string.Empty;

        foreach (long charIdx in this._inputParam._charIdxList)
        {
            if (string.IsNullOrEmpty(str))
                str = string.Format("{0}", charIdx);
            else
                str = string.Format("{0},{1}", str, charIdx);
        }
        foreach (long monIdx in this._inputParam._monIdxList)
        {
            if (string.IsNullOrEmpty(str2))
                str2 = string.Format("{0}", monIdx);
            else
                str2 = string.Format("{0},{1}", str2, monIdx);
        }

        Option.SetOption(Option.OptionType.BattleTestChar1List, str);
        Option.SetOption(Option.OptionType.BattleTestMon1List, str2);

        // Reset so the strings for side two start empty.
        str = string.Empty;
        str2 = string.Empty;

        foreach (long charIdx in this._inputParam._charIdxList2)
        {
            if (string.IsNullOrEmpty(str))
                str = string.Format("{0}", charIdx);
            else
                str = string.Format("{0},{1}", str, charIdx);
        }
        foreach (long monIdx in this._inputParam._monIdxList2)
        {
            if (string.IsNullOrEmpty(str2))
                str2 = string.Format("{0}", monIdx);
            else
                str2 = string.Format("{0},{1}", str2, monIdx);
        }

        Option.SetOption(Option.OptionType.BattleTestChar2List, str);
        Option.SetOption(Option.OptionType.BattleTestMon2List, str2);
    }

    /// <summary>
    /// Web callback: parses the JSON reply, and on a non-success result logs it and returns the
    /// parsed output without touching the global battle data.
    /// </summary>
    public WWWParamOutput Ack(string response)
    {
        this._outputParam = JsonUtility.FromJson<BattleOtherWorldTestParamOutput>(response);
        if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return this._outputParam;
        }

        // On success the parsed output becomes the global battle data.
        Global.Instance._battleData = null;
        Global.Instance._battleData = this._outputParam;

        return this._outputParam;
    }
}
