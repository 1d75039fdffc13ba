/*
 * Reads four simulator XML tables (character settings, monster settings, parties and team
 * matchings) into private dictionaries and serves lookups from them. InitData resets the state and
 * queues one coroutine loader per table in a fixed order. The caller takes that list from
 * GetTableLoadList and calls TableLoadEnd when loading is done. Every loader pauses for a frame
 * after a set number of rows, and the row counter is shared across loaders. The party loader
 * resolves each slot through the character and monster dictionaries, so those two tables must be
 * loaded before it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class SimulatorTableManager
{
    /// <summary>
    /// Created on first access to Instance and then reused for every later call.
    /// </summary>
    private static SimulatorTableManager _instance = null;

    /// <summary>
    /// Rows read since the last pause. It is not reset between tables, so 500 character rows
    /// followed by 300 monster rows cause the first pause.
    /// </summary>
    private int _waitFrameCount;

    /// <summary>
    /// Number of rows each loader reads before it waits for the end of a frame.
    /// </summary>
    private const int FRAME_RATE = 800;

    /// <summary>
    /// Set to false by InitData and to true by TableLoadEnd.
    /// </summary>
    public bool _isLoaded;
    /// <summary>
    /// Running index given to each character and monster setting. Both tables draw from it, so
    /// their indexes never repeat between them within one load.
    /// </summary>
    public long _tempIdx = 1;
    /// <summary>
    /// Holds the loader coroutines in the order they were queued by InitData.
    /// </summary>
    public List<TableManager.TableLoadDelegate> _tableLoadList = new List<TableManager.TableLoadDelegate>();

    /// <summary>
    /// Keyed by the row's id attribute, which is also the string used in party slots.
    /// </summary>
    private Dictionary<string, SimulatorCharacterSetting> _dicSimulatorCharacterSetting = new Dictionary<string, SimulatorCharacterSetting>();
    private Dictionary<string, SimulatorMonsterSetting> _dicSimulatorMonsterSetting = new Dictionary<string, SimulatorMonsterSetting>();
    /// <summary>
    /// Keyed by the party id attribute.
    /// </summary>
    private Dictionary<int, SimulatorParty> _dicSimulatorParty = new Dictionary<int, SimulatorParty>();
    /// <summary>
    /// Keyed by team id, with one matching per team.
    /// </summary>
    private Dictionary<int, SimulatorMatching> _dicSimulatorMatching = new Dictionary<int, SimulatorMatching>();

    public SimulatorTableManager()
    {
    }

    public static SimulatorTableManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SimulatorTableManager();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Fetches the named text asset through ResManager and parses its whole text into a new
    /// XmlDocument.
    /// </summary>
    public XmlDocument LoadXMLTableData(string path, string name)
    {
        XmlDocument attrData = new XmlDocument();

        TextAsset textAsset = ResManager.GetText(path, name);
        attrData.LoadXml(textAsset.text);

        return attrData;
    }

    /// <summary>
    /// Must run before GetTableLoadList. The two setting loaders come before the party loader,
    /// which reads from their dictionaries.
    /// </summary>
    public void InitData()
    {
        _isLoaded = false;
        _waitFrameCount = 0;
        _tempIdx = 1;

        // Clearing first stops a repeated InitData from queuing each loader twice.
        _tableLoadList.Clear();
        _tableLoadList.Add(xmlLoadSimulatorCharacterSetting);
        _tableLoadList.Add(xmlLoadSimulatorMonsterSetting);
        _tableLoadList.Add(xmlLoadSimulatorParty);
        _tableLoadList.Add(xmlLoadSimulatorMatching);
    }

    public List<TableManager.TableLoadDelegate> GetTableLoadList()
    {
        return _tableLoadList;
    }

    /// <summary>
    /// Marks the tables as loaded, drops the loader list and resets the index counter for the next
    /// load.
    /// </summary>
    public void TableLoadEnd()
    {
        _isLoaded = true;
        _tableLoadList.Clear();
        _tempIdx = 1;
        // Releases the XML asset bundle, since the parsed data now lives in the dictionaries.
        ResManager.Instance.ClearAssetBundle("XML/");
    }

    public void LoadData()
    {
    }

    private IEnumerator xmlLoadSimulatorCharacterSetting()
    {
        XmlDocument doc = LoadXMLTableData(string.Empty, "characterSetting");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        // Clearing before filling means a reload replaces the old entries instead of colliding
        // with them.
        _dicSimulatorCharacterSetting.Clear();
        foreach (XmlNode node in langNodeList)
        {
            // Takes the current counter value and then increments it, so the first row loaded gets
            // 1.
            SimulatorCharacterSetting Temp = new SimulatorCharacterSetting
            {
                _idx = _tempIdx++
            };

            Temp._id = UtilXml.GetAttrVal_S(node, "id");
            Temp._designId = UtilXml.GetAttrVal_I(node, "characterId");
            Temp._grade = UtilXml.GetAttrVal_I(node, "grade");
            Temp._level = UtilXml.GetAttrVal_I(node, "level");
            // In C#'s default unchecked context, the byte cast keeps only the low 8 bits, so 300
            // would become 44.
            Temp._enchant = (byte)UtilXml.GetAttrVal_I(node, "enchant");
            LoadSkillLevel(Temp._skillLevel, node);
            LoadEquipItem(Temp._equipItemList, node);
            LoadIncrease(Temp._increase, node);
            Temp._honorVestiture0 = (byte)UtilXml.GetAttrVal_I(node, "honorVestiture0");
            Temp._honorVestiture1 = (byte)UtilXml.GetAttrVal_I(node, "honorVestiture1");
            Temp._honorVestiture2 = (byte)UtilXml.GetAttrVal_I(node, "honorVestiture2");
            Temp._honorVestiture3 = (byte)UtilXml.GetAttrVal_I(node, "honorVestiture3");
            Temp._honorVestiture4 = (byte)UtilXml.GetAttrVal_I(node, "honorVestiture4");
            Temp._honorVestiture5 = (byte)UtilXml.GetAttrVal_I(node, "honorVestiture5");

            // Dictionary.Add throws ArgumentException if two rows share the same id.
            _dicSimulatorCharacterSetting.Add(Temp._id, Temp);

            _waitFrameCount++;
            // Yields once every FRAME_RATE rows so that a large table does not load within a
            // single frame.
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    private IEnumerator xmlLoadSimulatorMonsterSetting()
    {
        XmlDocument doc = LoadXMLTableData(string.Empty, "monsterSetting");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicSimulatorMonsterSetting.Clear();
        foreach (XmlNode node in langNodeList)
        {
            SimulatorMonsterSetting Temp = new SimulatorMonsterSetting
            {
                _idx = _tempIdx++
            };

            Temp._id = UtilXml.GetAttrVal_S(node, "id");
            Temp._designId = UtilXml.GetAttrVal_I(node, "monsterId");
            Temp._enchant = (byte)UtilXml.GetAttrVal_I(node, "enchant");
            LoadSkillLevel(Temp._skillLevel, node);
            LoadIncrease(Temp._increase, node);

            _dicSimulatorMonsterSetting.Add(Temp._id, Temp);

            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    private IEnumerator xmlLoadSimulatorParty()
    {
        XmlDocument doc = LoadXMLTableData(string.Empty, "party");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicSimulatorParty.Clear();

        // These locals are declared once and reused for each slot of each party row.
        SimulatorCharacterSetting simulatorCharacterSetting = null;
        DesignCharacter designCharacter = null;
        SimulatorMonsterSetting simulatorMonsterSetting = null;
        DesignMonster designMonster = null;

        string slotId = string.Empty;
        SimulatorPartyInfo partyInfo = null;

        foreach (XmlNode node in langNodeList)
        {
            SimulatorParty Temp = new SimulatorParty();
            Temp._partyId = UtilXml.GetAttrVal_I(node, "id");

            // Reads the attributes slot1 through slot8.
            for (int i = 0; i < 8; ++i)
            {
                slotId = UtilXml.GetAttrVal_S(node, string.Format("{0}{1}", "slot", i + 1));

                // An empty slot or a slot of "0" is skipped, so Temp._slot holds only the filled
                // slots, in slot order.
                if (slotId.Length > 0 && slotId != "0")
                {
                    partyInfo = new SimulatorPartyInfo();

                    // Any id containing "m" or "M" anywhere, such as "M12", is treated as a
                    // monster. Any other id is treated as a character.
                    if (slotId.ToLower().IndexOf("m") != -1)
                    {
                        // 몬스터
                        partyInfo._isMonster = true;
                        // If the monster setting is missing, the lookup logs it and returns null,
                        // and _logName is not set.
                        simulatorMonsterSetting = SimulatorTableManager.Instance.GetSimulatorMonsterSetting(slotId);

                        if (simulatorMonsterSetting != null)
                        {
                            designMonster = TableManager.Instance.GetMonster(simulatorMonsterSetting._designId);
                            partyInfo._logName = string.Format("{0} ({1})", TableManager.String(designMonster._name), slotId);
                        }
                    }
                    else
                    {
                        // 캐릭터
                        partyInfo._isMonster = false;
                        simulatorCharacterSetting = SimulatorTableManager.Instance.GetSimulatorCharacterSetting(slotId);

                        if (simulatorCharacterSetting != null)
                        {
                            designCharacter = TableManager.Instance.GetDesignCharacter(simulatorCharacterSetting._designId);
                            partyInfo._logName = string.Format("{0} ({1})", TableManager.String(designCharacter._name), slotId);
                        }
                    }

                    // The id is stored and the slot added even when the setting lookup failed.
                    partyInfo._id = slotId;

                    Temp._slot.Add(partyInfo);
                }
            }

            // A repeated party id makes Add throw.
            _dicSimulatorParty.Add(Temp._partyId, Temp);

            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;

                yield return new WaitForEndOfFrame();
            }
        }
    }

    private IEnumerator xmlLoadSimulatorMatching()
    {
        XmlDocument doc = LoadXMLTableData(string.Empty, "matching");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicSimulatorMatching.Clear();

        foreach (XmlNode node in langNodeList)
        {
            SimulatorMatching Temp = new SimulatorMatching();

            Temp._teamId = UtilXml.GetAttrVal_I(node, "teamId");
            Temp._partyId = UtilXml.GetAttrVal_I(node, "party");

            // A repeated teamId makes Add throw.
            _dicSimulatorMatching.Add(Temp._teamId, Temp);

            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Appends five entries to the given list, read from skillLevel1 through skillLevel5.
    /// </summary>
    private void LoadSkillLevel(List<byte> list, XmlNode node)
    {
        for (int i = 1; i <= 5; ++i)
        {
            list.Add((byte)UtilXml.GetAttrVal_I(node, string.Format("{0}{1}", "skillLevel", i)));
        }
    }

    /// <summary>
    /// Reads item1 through item5. For each, it takes the id, enchant, option and option2
    /// attributes.
    /// </summary>
    private void LoadEquipItem(List<SimulatorItemSetting> list, XmlNode node)
    {
        for (int i = 1; i <= 5; ++i)
        {
            SimulatorItemSetting itemSetting = new SimulatorItemSetting
            {
                _designId = UtilXml.GetAttrVal_I(node, string.Format("item{0}id", i)),
                _enchant = (byte)UtilXml.GetAttrVal_I(node, string.Format("item{0}enchant", i)),
                _magicId = UtilXml.GetAttrVal_I(node, string.Format("item{0}option", i)),
                _magicClientId = UtilXml.GetAttrVal_I(node, string.Format("item{0}option2", i))
            };

            // An id of 0 marks an empty equipment slot. For example, if item1id is 0 and item2id
            // is 500, only one item is added.
            if (itemSetting._designId == 0)
            {
                continue;
            }

            list.Add(itemSetting);
        }
    }

    /// <summary>
    /// Writes nine stat attributes from the row into the object it is given. Nothing is returned.
    /// </summary>
    private void LoadIncrease(SimulatorIncreaseSetting increase, XmlNode node)
    {
        increase._hp = UtilXml.GetAttrVal_I(node, "hp");
        increase._attack = UtilXml.GetAttrVal_I(node, "attack");
        increase._attack_m = UtilXml.GetAttrVal_I(node, "attack_m");
        increase._defense = UtilXml.GetAttrVal_I(node, "defense");
        increase._moveSpeed = UtilXml.GetAttrVal_I(node, "moveSpeed");
        increase._attackSpeed = UtilXml.GetAttrVal_I(node, "attackSpeed");
        increase._attackDistance = UtilXml.GetAttrVal_I(node, "attackDistance");
        increase._criticalChance = UtilXml.GetAttrVal_I(node, "criticalChance");
        increase._criticalDamage = UtilXml.GetAttrVal_I(node, "criticalDamage");
    }

    /// <summary>
    /// Returns null when the id is not found, after logging the method name and the id.
    /// </summary>
    public SimulatorCharacterSetting GetSimulatorCharacterSetting(string id)
    {
        SimulatorCharacterSetting SimulatorCharacterSetting = null;
        if (_dicSimulatorCharacterSetting.TryGetValue(id, out SimulatorCharacterSetting) == false)
        {
            NoData(System.Reflection.MethodInfo.GetCurrentMethod().Name, id);
        }
        return SimulatorCharacterSetting;
    }

    /// <summary>
    /// Returns null when the id is not found, after logging the method name and the id.
    /// </summary>
    public SimulatorMonsterSetting GetSimulatorMonsterSetting(string id)
    {
        SimulatorMonsterSetting SimulatorMonsterSetting = null;
        if (_dicSimulatorMonsterSetting.TryGetValue(id, out SimulatorMonsterSetting) == false)
        {
            NoData(System.Reflection.MethodInfo.GetCurrentMethod().Name, id);
        }
        return SimulatorMonsterSetting;
    }

    /// <summary>
    /// Returns null when the party id is not found, after logging it.
    /// </summary>
    public SimulatorParty GetSimulatorParty(int id)
    {
        SimulatorParty SimulatorPartyId = null;
        if (_dicSimulatorParty.TryGetValue(id, out SimulatorPartyId) == false)
        {
            NoData(System.Reflection.MethodInfo.GetCurrentMethod().Name, id);
        }
        return SimulatorPartyId;
    }

    /// <summary>
    /// Returns the live dictionary, so any change a caller makes affects the stored table.
    /// </summary>
    public Dictionary<int, SimulatorMatching> GetSimulatorMatchingList()
    {
        return _dicSimulatorMatching;
    }

    /// <summary>
    /// Writes a lookup-miss message to the normal log. The value defaults to 0.
    /// </summary>
    private void NoData(string method, int value = 0)
    {
        Log.Normal(string.Format("No Data - {0} - {1}", method, value));
    }

    private void NoData(string method, string value)
    {
        Log.Normal(string.Format("No Data - {0} - {1}", method, value));
    }

    /// <summary>
    /// Writes a duplicate-entry message to the normal log, with the method name and the value.
    /// </summary>
    private void SameData(string method, int value = 0)
    {
        Log.Normal(string.Format("Same Data - {0} - {1}", method, value));
    }
}
