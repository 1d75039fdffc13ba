/*
 * Builds a scrollable text list of the worlds where a dungeon can be found, with each world name
 * written as a clickable link. InitPopup reads the dungeon-to-world table and puts each world's
 * line into one of three buckets. It joins the buckets into one label and hooks the label's
 * TextLink so that a clicked link reaches moveUrl. moveUrl parses the link back into a grade and a
 * world key and opens the search popup for that world.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupBookDungeonDrop : PopupBase
{
    public PopupBookDungeonDrop()
    {
    }

    public void InitPopup(int dungeonId)
    {
        UIPanel panel = gameObject.GetComponent<UIPanel>();

        UIScrollView scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();

        // Puts the scroll view's panel 10 above the popup's own panel so the list draws over the
        // popup background.
        scrollView.panel.depth = panel.depth + 10;

        UILabel label = scrollView.transform.Find("Label").GetComponent<UILabel>();
        // Lets the label's collider grow with the text, so links on lower lines sit inside it.
        label.autoResizeBoxCollider = true;

        TextLink textLink = label.gameObject.GetComponent<TextLink>();

        // Reuses a TextLink already on the label; one is added only the first time.
        if ( null == textLink )
        {
            textLink = label.gameObject.AddComponent<TextLink>();
        }

        textLink._callback = moveUrl;

        int worldCnt = 0;
        // Total number of worlds; a dungeon whose world map has this many entries counts as being
        // in every world.
        worldCnt = TableManager.Instance.GetWorldCount();

        List<string> listActiveEffected = new List<string>();
        List<string> listActive = new List<string>();
        List<string> listNotEffected = new List<string>();

        // Keys are world indices. In the every-world case only one line is produced, because of
        // the break at the end of the loop.
        Dictionary<int, DesignWorld> dCheck = TableManager.Instance.GetExploreDungeonFromDungeonIdToWorldList(dungeonId);
        foreach ( KeyValuePair<int, DesignWorld> pair in dCheck )
        {
            int grade = 1;

            int searchKey = pair.Key;

            bool isActive = false;
            bool isActiveEffected = false;

            int txtId = 0;
            string worldName = string.Empty;

            if ( 1 == grade )
            {
                txtId = 62501;
                DesignWorld dw = TableManager.Instance.GetWorld(searchKey);
                // A key with no world row is skipped, except key 0 when the dungeon is in every world.
                if ( null == dw )
                    if ( 0 != searchKey || dCheck.Count != worldCnt )
                        continue;

                // When the dungeon is in every world, one fixed text replaces the per-world links.
                if ( dCheck.Count == worldCnt )
                {
                    worldName = TableManager.String(62598);
                }
                else
                {
                    // A world counts as cleared when the player's copy of it has a character index
                    // above zero; only then is the suffix text added.
                    bool clear = false;
                    World world = Global.Instance._GameData._inventory.GetWorld(pair.Key);
                    if ( null != world )
                    {
                        if ( 0 < world._charIdx )
                        {
                            clear = true;
                        }
                    }
                    isActive = true;
                    // The link payload is "grade,key", for example "1,3" for world 3, which
                    // moveUrl splits back apart.
                    worldName = string.Format("[u][url={0},{1}]{2}[/url][/u] {3}", grade, searchKey, TableManager.String(dw._name), clear ? TableManager.String(62600) : string.Empty);

                    // Worlds the player owns get their own text id and go to the first bucket.
                    if ( null != Global.Instance._GameData._inventory.GetWorld(searchKey) )
                    {
                        txtId = 62521;
                        isActiveEffected = true;
                    }
                }
            }
            // Owned worlds come first, then other listed worlds, then the rest; the three loops
            // below join the buckets in that order.
            if ( 7 != grade )
            {
                if ( isActiveEffected )
                {
                    listActiveEffected.Add(string.Format(TableManager.String(txtId), worldName));
                }
                else if ( isActive )
                {
                    listActive.Add(string.Format(TableManager.String(txtId), worldName));
                }
                else
                {
                    listNotEffected.Add(string.Format(TableManager.String(txtId), worldName));
                }
            }

            // In the every-world case one line is enough, so the loop stops after the first entry.
            if ( dCheck.Count == worldCnt )
            {
                break;
            }
        }

        string resultString = string.Empty;

        foreach ( string a in listActiveEffected )
        {
            resultString += a + "\n";
        }

        foreach ( string a in listActive )
        {
            resultString += a + "\n";
        }

        foreach ( string a in listNotEffected )
        {
            resultString += a + "\n";
        }

        label.text = resultString;
        scrollView.ResetPosition();
        // Ten lines or fewer turn dragging off; eleven or more turn it on.
        if ( 11 > listActiveEffected.Count + listActive.Count + listNotEffected.Count )
        {
            scrollView.enabled = false;
        }
        else
        {
            scrollView.enabled = true;
        }
    }

    override public void Message(UIButton btn)
    {
        // Both the No and Close buttons just close the popup.
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close") )
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }

    /// <summary>
    /// Called by TextLink with the clicked payload; a null or empty payload does nothing.
    /// </summary>
    void moveUrl(string url)
    {
        if ( null == url )
            return;

        if ( 1 > url.Length )
            return;

        // Empty parts are dropped, so "1,,5" yields grade 1 and key 5; a part that is not a number
        // makes Parse throw.
        string[] idLine = url.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

        byte grade = 0;
        long key = 0;

        for ( int n = 0; n < idLine.Length; ++n )
        {
            if ( 0 == n )
                grade = byte.Parse(idLine[0]);
            else if ( 1 == n )
                key = long.Parse(idLine[1]);
        }

        // Only grade 1 links are handled, and the key must name an existing world row before the
        // search popup opens with that world's index.
        if ( 1 == grade )
        {
            DesignWorld dw = TableManager.Instance.GetWorld((int)key);
            if ( null != dw )
            {
                PopupSearch pop = PopupManager.Instance.Show<PopupSearch>(PopupManager.PopupType.Search, Define.PopupAnimation.Open, true);
                pop.InitPopup(dw._index);
            }
        }
    }
}
