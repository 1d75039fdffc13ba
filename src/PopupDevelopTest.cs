/*
 * A developer test menu popup. InitPopup decides which child buttons are visible, and Message
 * reacts to a pressed button by matching its GameObject name. Each matching branch does one of
 * three things: it sets static flags on WWWBattleTest and opens a battle setup popup, it opens
 * PopupDevelopTestInput with an InputType for that input popup to act on, or it creates a WWW
 * request through WebConnector and sends it with Req. After any branch, or when no name matches,
 * this popup closes itself.
 */
using UnityEngine;

/// <summary>
/// Buttons are told apart only by their GameObject names, so renaming a child in the scene silently
/// disconnects it from both InitPopup and Message.
/// </summary>
public class PopupDevelopTest : PopupBase
{
    /// <summary>
    /// Call after the popup is shown. It walks the direct children only, and sets each child's
    /// active state from its name and from whether the game runs in the Unity editor.
    /// </summary>
    public void InitPopup()
    {
        Transform child = null;
        // Only immediate children are visited; buttons nested deeper keep whatever active state
        // they already have.
        for (int i = 0; i < transform.childCount; i++)
        {
            child = transform.GetChild(i);

            // Close is skipped, not forced on, so it keeps its scene state and stays usable
            // outside the editor.
            if (child.name.Equals("Close")) continue;

            // DevelopBattle2 and DevelopBattle3 are hidden even in the editor. Their Message
            // branches still exist and run if those buttons are pressed by some other route.
            if (child.name.Equals("DevelopBattle2"))
                child.gameObject.SetActive(false);
            else if (child.name.Equals("DevelopBattle3"))
                child.gameObject.SetActive(false);
            else
                child.gameObject.SetActive(Application.isEditor);
        }
    }

    /// <summary>
    /// Tests the names in order with exact, case-sensitive Equals, and only the first match runs.
    /// The close call at the end runs after every branch, so any popup opened here stays open while
    /// this one closes.
    /// </summary>
    public override void Message(UIButton btn)
    {
        // Empty on purpose: the shared close call below does the work for the Close button.
        if (btn.gameObject.name.Equals("Close"))
        {
        }
        else if (btn.gameObject.name.Equals("DevelopBattle100"))
        {
            // Both flags are written before the battle popup is shown and its InitPopup runs. No
            // other branch in this class writes _isBattle100, so after this press it stays true
            // here until other code clears it.
            WWWBattleTest._isOnlyServerData = false;
            WWWBattleTest._isBattle100 = true;

            // Show returns the popup's component typed as PopupDevelopBattle, and InitPopup is
            // called on it right away.
            PopupDevelopBattle p = PopupManager.Instance.Show<PopupDevelopBattle>(
                PopupManager.PopupType.DevelopBattle, Define.PopupAnimation.Open, true);
            p.InitPopup();
        }
        else if (btn.gameObject.name.Equals("DevelopBattle"))
        {
            // Writes _isOnlyServerData only and leaves _isBattle100 and _isLoop as earlier presses
            // left them.
            WWWBattleTest._isOnlyServerData = false;

            PopupDevelopBattle p = PopupManager.Instance.Show<PopupDevelopBattle>(
                PopupManager.PopupType.DevelopBattle, Define.PopupAnimation.Open, true);
            p.InitPopup();
        }
        else if (btn.gameObject.name.Equals("DevelopBattle2"))
        {
            // The same battle popup as DevelopBattle, but with _isOnlyServerData set to true
            // instead of false.
            WWWBattleTest._isOnlyServerData = true;

            PopupDevelopBattle p = PopupManager.Instance.Show<PopupDevelopBattle>(
                PopupManager.PopupType.DevelopBattle, Define.PopupAnimation.Open, true);
            p.InitPopup();
        }
        else if (btn.gameObject.name.Equals("DevelopBattle3"))
        {
            // Sets only _isLoop and leaves _isOnlyServerData as the last press set it. For
            // example, after DevelopBattle2 it is still true.
            WWWBattleTest._isLoop = true;

            PopupDevelopBattle p = PopupManager.Instance.Show<PopupDevelopBattle>(
                PopupManager.PopupType.DevelopBattle, Define.PopupAnimation.Open, true);
            p.InitPopup();
        }
        else if (btn.gameObject.name.Equals("DevelopBattle8"))
        {
            WWWBattleTest._isOnlyServerData = false;

            // Uses its own popup type and component, PopupDevelopBattle8, instead of the shared
            // battle popup.
            PopupDevelopBattle8 p = PopupManager.Instance.Show<PopupDevelopBattle8>(
                PopupManager.PopupType.DevelopBattle8, Define.PopupAnimation.Open, true);
            p.InitPopup();
        }
        else if (btn.gameObject.name.Equals("BattleOtherWorld"))
        {
            WWWBattleTest._isOnlyServerData = false;

            // Shown under PopupType.DevelopBattle, the same type the battle branches use, but
            // fetched as a PopupDevelopOtherWorldBattle component.
            PopupDevelopOtherWorldBattle p = PopupManager.Instance.Show<PopupDevelopOtherWorldBattle>(
                PopupManager.PopupType.DevelopBattle, Define.PopupAnimation.Open, true);
            p.InitPopup();
        }
        else if (btn.gameObject.name.Equals("DevelopTutorialReset"))
        {
            // Resets right away with DesignTutorial.Group.Max and no further input, unlike
            // DevelopTutorialResetTarget below.
            Tutorial.ResetTutorial(DesignTutorial.Group.Max);
        }
        else if (btn.gameObject.name.Equals("DevelopTutorialResetTarget"))
        {
            // This button and the many like it share one input popup; the InputType passed to its
            // InitPopup is all that tells the cases apart.
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            p.InitPopup(PopupDevelopTestInput.InputType.TutorialReset);
        }
        else if (btn.gameObject.name.Equals("TestItem"))
        {
            // Add creates the request object on WebConnector and Req sends it. No input fields are
            // set first, so it goes out with its default parameters.
            WWWTestItem www = WebConnector.Instance.Add<WWWTestItem>();
            www.Req();
        }
        else if (btn.gameObject.name.Equals("TestChar"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            // Opens the input popup for a bulk add instead of sending a request directly.
            p.InitPopup(PopupDevelopTestInput.InputType.AddAllCharacter);
        }
        else if (btn.gameObject.name.Equals("TestMon"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            p.InitPopup(PopupDevelopTestInput.InputType.AddAllMonster);
        }
        else if (btn.gameObject.name.Equals("TestWorld"))
        {
            // Sent at once with its default parameters, while TestCloseWorld opens the input popup
            // first.
            WWWTestWorld www = WebConnector.Instance.Add<WWWTestWorld>();
            www.Req();
        }
        else if (btn.gameObject.name.Equals("TestCloseWorld"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            p.InitPopup(PopupDevelopTestInput.InputType.WorldClose);
        }
        else if (btn.gameObject.name.Equals("Gold&Cash"))
        {
            // Sent at once with no parameters set.
            WWWTestGoldCash www = WebConnector.Instance.Add<WWWTestGoldCash>();
            www.Req();
        }
        else if (btn.gameObject.name.Equals("HonorChange"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            p.InitPopup(PopupDevelopTestInput.InputType.HonorChange);
        }
        else if (btn.gameObject.name.Equals("MissionReset"))
        {
            WWWMissionReset www = WebConnector.Instance.Add<WWWMissionReset>();
            // Both fields are filled before Req so the request carries them. MissionResetTarget
            // below goes through the input popup instead.
            www._inputParam._isTestComplete = false;
            www._inputParam._missionID = -1; // 전체 초기화.
            www.Req();
        }
        else if (btn.gameObject.name.Equals("MissionResetTarget"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            p.InitPopup(PopupDevelopTestInput.InputType.MissionReset);
        }
        else if (btn.gameObject.name.Equals("AddItem"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            p.InitPopup(PopupDevelopTestInput.InputType.AddItem);
        }
        else if (btn.gameObject.name.Equals("AddCharacter"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            p.InitPopup(PopupDevelopTestInput.InputType.AddCharacter);
        }
        else if (btn.gameObject.name.Equals("AddMonster"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            p.InitPopup(PopupDevelopTestInput.InputType.AddMonster);
        }
        else if (btn.gameObject.name.Equals("UnionTest"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            // UnionTest and UnionTestReset open the same input popup and differ only in the
            // InputType they pass.
            p.InitPopup(PopupDevelopTestInput.InputType.SetUnion);
        }
        else if (btn.gameObject.name.Equals("UnionTestReset"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            p.InitPopup(PopupDevelopTestInput.InputType.UnionReset);
        }
        else if (btn.gameObject.name.Equals("ResetCube"))
        {
            // Sent at once with no parameters set.
            WWWTestResetDimensionCube www = WebConnector.Instance.Add<WWWTestResetDimensionCube>();
            www.Req();
        }
        else if (btn.gameObject.name.Equals("TestTurn"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            p.InitPopup(PopupDevelopTestInput.InputType.TestTurn);
        }
        else if (btn.gameObject.name.Equals("ResetItem"))
        {
            // ResetItem, ResetChar, ResetCharBook and ResetMon each send their own request type
            // the same way, with no parameters set.
            WWWTestResetItem www = WebConnector.Instance.Add<WWWTestResetItem>();
            www.Req();
        }
        else if (btn.gameObject.name.Equals("ResetChar"))
        {
            WWWTestResetChar www = WebConnector.Instance.Add<WWWTestResetChar>();
            www.Req();
        }
        else if (btn.gameObject.name.Equals("ResetCharBook"))
        {
            WWWTestResetCharBook www = WebConnector.Instance.Add<WWWTestResetCharBook>();
            www.Req();
        }
        else if (btn.gameObject.name.Equals("ResetMon"))
        {
            WWWTestResetMon www = WebConnector.Instance.Add<WWWTestResetMon>();
            www.Req();
        }
        else if (btn.gameObject.name.Equals("Intimacy"))
        {
            // Sent at once with no parameters set.
            WWWTestIntimacy www = WebConnector.Instance.Add<WWWTestIntimacy>();
            www.Req();
        }
        else if (btn.gameObject.name.Equals("ClearBattleTime"))
        {
            // Sent at once with no parameters set.
            WWWTestClearBattleTime www = WebConnector.Instance.Add<WWWTestClearBattleTime>();
            www.Req();
        }
        else if (btn.gameObject.name.Equals("TestOpenTile"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            // Opens the input popup with InputType.OpenTile, as the other input branches do.
            p.InitPopup(PopupDevelopTestInput.InputType.OpenTile);
        }
        else if (btn.gameObject.name.Equals("ScenarioReset"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            p.InitPopup(PopupDevelopTestInput.InputType.ScenarioReset);
        }
        else if (btn.gameObject.name.Equals("AttachSanctum"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            p.InitPopup(PopupDevelopTestInput.InputType.AttachSanctum);
        }
        else if (btn.gameObject.name.Equals("MissionComplete"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            // MissionComplete and MissionCompleteNoReward differ only in the InputType passed to
            // the input popup.
            p.InitPopup(PopupDevelopTestInput.InputType.MissionComplete);
        }
        else if (btn.gameObject.name.Equals("MissionCompleteNoReward"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            p.InitPopup(PopupDevelopTestInput.InputType.MissionCompleteNoReward);
        }
        else if (btn.gameObject.name.Equals("DimensionSeason"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            p.InitPopup(PopupDevelopTestInput.InputType.DimensionSeason);
        }
        else if (btn.gameObject.name.Equals("AddStorage"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            // Opens the input popup with InputType.AddStorage.
            p.InitPopup(PopupDevelopTestInput.InputType.AddStorage);
        }
        else if (btn.gameObject.name.Equals("TestSuppressor"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            p.InitPopup(PopupDevelopTestInput.InputType.Suppressor);
        }
        else if (btn.gameObject.name.Equals("TestGuildMedal"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            // Opens the input popup with InputType.GuildMedal.
            p.InitPopup(PopupDevelopTestInput.InputType.GuildMedal);
        }
        else if (btn.gameObject.name.Equals("AddDungeon"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            p.InitPopup(PopupDevelopTestInput.InputType.AddDungeon);
        }        
        else if (btn.gameObject.name.Equals("ResetFragment"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            // ResetFragment and ClearFragment both go through the input popup, each with its own
            // InputType.
            p.InitPopup(PopupDevelopTestInput.InputType.ResetFragment);
        }
        else if (btn.gameObject.name.Equals("ClearFragment"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            p.InitPopup(PopupDevelopTestInput.InputType.ClearFragment);
        }
        else if (btn.gameObject.name.Equals("ResetFriendBattleTime"))
        {
            // Sent at once with no parameters set.
            WWWTestResetFriendBattleTime www = WebConnector.Instance.Add<WWWTestResetFriendBattleTime>();
            www.Req();
        }
        else if (btn.gameObject.name.Equals("GuildBossLevel"))
        {
            // The level goes through the input popup, while GuildBossRage and GuildBossTime below
            // send requests at once.
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            p.InitPopup(PopupDevelopTestInput.InputType.GuildBossLevel);
        }
        else if (btn.gameObject.name.Equals("GuildBossRage"))
        {
            WWWTestGuildBossRage www = WebConnector.Instance.Add<WWWTestGuildBossRage>();
            www.Req();
        }
        else if (btn.gameObject.name.Equals("GuildBossTime"))
        {
            WWWTestGuildBossTime www = WebConnector.Instance.Add<WWWTestGuildBossTime>();
            www.Req();
        }
        else if (btn.gameObject.name.Equals("ResetCollection"))
        {
            // Sent at once with no parameters set.
            WWWTestResetCollection www = WebConnector.Instance.Add<WWWTestResetCollection>();
            www.Req();
        }
        else if (btn.gameObject.name.Equals("TestPvpPoint"))
        {
            PopupDevelopTestInput p = PopupManager.Instance.Show<PopupDevelopTestInput>(
                PopupManager.PopupType.DevelopTestInput, Define.PopupAnimation.Open, true);
            // The last named button. Any name not matched above falls through to the close call
            // with nothing else done.
            p.InitPopup(PopupDevelopTestInput.InputType.TestPvpPoint);
        }

        // Runs for every press, matched or not. It closes this popup with the Close animation and
        // does not wait for any request or popup opened above.
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
    }
}
