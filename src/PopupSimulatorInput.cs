/*
 * Popup that asks how many simulation runs to play: the OK button clamps the typed count and
 * passes it to the current SimulatorScene before closing, while Close only dismisses the popup.
 */
using UnityEngine;

public class PopupSimulatorInput : PopupBase
{
    public const int MAX_PLAY_COUNT = 100;
    private Transform _inputSet;
    private UIInput _playCount;

    public PopupSimulatorInput()
    {

    }

    /// <summary>
    /// Must run before OK is handled, since Message reads the cached input field.
    /// </summary>
    public void InitPopup()
    {
        _inputSet = transform.Find("InputSet");
        _playCount = _inputSet.Find("PlayCount").GetComponent<UIInput>();
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject);
        }
        else if (btn.gameObject.name.Equals("OK"))
        {
            // Unparsable text becomes 0 and then 1; for example "250" is capped to 100, and "-5"
            // becomes 1.
            int count;
            if (!int.TryParse(_playCount.value, out count))
                count = 0;

            if (count <= 0)
                count = 1;
            else if (count > MAX_PLAY_COUNT)
                count = MAX_PLAY_COUNT;

            SimulatorScene simulatorScene = SceneDirector.GetCurScene() as SimulatorScene;
            simulatorScene.Simulator(count);

            PopupManager.Instance.Close(this.gameObject); 
        }
    }
   
}
