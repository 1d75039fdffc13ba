/*
 * Drives a PVP test battle between two sides drawn at random from the player's inventory. LoopReq
 * fills the first side into the inherited lists and the second into the lists declared here, each
 * without a repeated unit id, and saves both to options as comma-joined strings. Req sets the user
 * id and battle type and hands the input to the web connector with Ack as the callback. Ack stores
 * the reply as the current battle data when it succeeds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleTestParamInput : BattleSimulationParamInput
{
    public List<long> _charIdxList2 = new List<long>();
    public List<long> _monIdxList2 = new List<long>();
}
public class BattleTestParamOutput : BattleSimulationParamOutput
{

}

public class WWWBattleTest : WWWData
{
    private string _baseURL = "test/battleTest/";
    public BattleTestParamInput _inputParam = new BattleTestParamInput();
    public BattleTestParamOutput _outputParam = new BattleTestParamOutput();

    public WWWBattleTest()
    {
    }

    /// <summary>
    /// Same flow as the other-world test request but with the PVP test battle type; the input is
    /// handed over as it stands, so its lists must be filled first.
    /// </summary>
    public override void Req()
    {
        this._inputParam._userId = Global.Instance._GameData._userId;
        this._inputParam._battleType = Battle.BattleType.Battle_PVP_TEST;
        Global.Instance._friendsManager.SetBattleParam(this._inputParam);
        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), true, 3, true, string.Empty);
        base.Req();
    }

    /// <summary>
    /// Draws a random character position and, while its unit id is already in list, draws again
    /// recursively; the last draw's position is returned. Unlike the other-world test version there
    /// is no scan and no -1 result.
    /// </summary>
    public int getCharIdx(List<long> list)
    {
        // Integer Random.Range excludes the upper bound, so the position runs from 0 to count - 1.
        int charIdx = UnityEngine.Random.Range(0, Global.Instance._GameData._inventory.getCharacterList(Inventory.CharacterListSort.None).Count);
        long newIdx = Global.Instance._GameData._inventory.GetCharacterFromIndex(charIdx)._idx;
        if (list.Contains(newIdx))
        {
            charIdx = this.getCharIdx(list);
        }
        else
        {
            return charIdx;
        }
        return charIdx;

    }

    /// <summary>
    /// Monster counterpart of getCharIdx, drawing from the monster list fetched with arguments 1,
    /// 1.
    /// </summary>
    public int getMonIdx(List<long> list)
    {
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

    public static bool _isOnlyServerData = false;
    public static bool _isLoop = false;
    public static bool _isBattle100 = false;
    public static int _isBattle100WinCount = 0;
    public static int _isBattle100LoseCount = 0;
    public static int _isBattle100DrawCount = 0;

    /// <summary>
    /// Clears and refills both sides, then saves them to options; it does not send anything.
    /// </summary>
    public void LoopReq()
    {
        this._inputParam._userId = Global.Instance._GameData._userId;
        this._inputParam._battleType = Battle.BattleType.Battle_PVP_TEST;
        this._inputParam._charIdxList.Clear();
        this._inputParam._monIdxList.Clear();
        this._inputParam._charIdxList2.Clear();
        this._inputParam._monIdxList2.Clear();

        // Each side gets 0 or 1 monster plus five minus that many characters. With no -1 checks
        // here, every pass of each loop adds one unit, so a side ends with five units.
        int monsterCount= UnityEngine.Random.Range(0, 2);
        int monsterCount2 = UnityEngine.Random.Range(0, 2);

        for (int i = 0; i < (5 - monsterCount); ++i)
        {
            int charIdx = this.getCharIdx(this._inputParam._charIdxList);
            this._inputParam._charIdxList.Add(Global.Instance._GameData._inventory.GetCharacterFromIndex(charIdx)._idx);
        }
        for (int i = 0;  i < monsterCount; ++i)
        {
            int monsIdx = this.getMonIdx(this._inputParam._monIdxList);
            this._inputParam._monIdxList.Add(Global.Instance._GameData._inventory.GetMonsterFromIndex(monsIdx)._idx);
        }

        // Side two draws against its own list only, so the two sides may share units.
        for (int i = 0; i < (5 - monsterCount2); ++i)
        {
            int charIdx = this.getCharIdx(this._inputParam._charIdxList2);
            this._inputParam._charIdxList2.Add(Global.Instance._GameData._inventory.GetCharacterFromIndex(charIdx)._idx);
        }

        for (int i = 0; i < monsterCount2; ++i)
        {
            int monsIdx = this.getMonIdx(this._inputParam._monIdxList2);
            this._inputParam._monIdxList2.Add(Global.Instance._GameData._inventory.GetMonsterFromIndex(monsIdx)._idx);
        }

        string str = string.Empty;
        string str2 = string.Empty;

        // Comma-joined with no trailing separator: ids 3 and 8 give "3,8".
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
    /// Parses the reply. On failure it logs and returns it; on success it also replaces the global
    /// battle data with it.
    /// </summary>
    public WWWParamOutput Ack(string response)
    {
        this._outputParam = JsonUtility.FromJson<BattleTestParamOutput>(response);
        if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return this._outputParam;
        }

        Global.Instance._battleData = null;
        Global.Instance._battleData = this._outputParam;

        return this._outputParam;
    }
}
