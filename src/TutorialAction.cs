/*
 * While a tutorial action runs, disables every scroll view, scroll item and pinch zoom under the
 * current scene root and enables button message tracking; passing false re-enables the components
 * and stops tracking.
 */
using UnityEngine;
using System;

public class TutorialAction : MonoBehaviour {

    public void Action(bool isAction)
    {
        SceneBase scene = SceneDirector.GetCurScene();

        // Passing true also collects components on inactive objects, so hidden panels are covered
        // as well.
        UIScrollView[] scrollList = scene._root.GetComponentsInChildren<UIScrollView>(true);

        foreach (UIScrollView s in scrollList)
        {
            s.enabled = !isAction;
        }

        ScrollItem[] item = scene._root.GetComponentsInChildren<ScrollItem>(true);

        foreach (ScrollItem i in item)
        {
            i.enabled = !isAction;
        }

        PinchZoom[] pinch = scene._root.GetComponentsInChildren<PinchZoom>(true);

        foreach (PinchZoom p in pinch)
        {
            p.enabled = !isAction;
        }

        SceneDirector.Instance.SetButtonMsgTracking(isAction);
        
    }

}
