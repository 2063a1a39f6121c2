/*
 * Slides a panel of auto-spin count buttons between two fixed positions: Show moves it up in 0.3
 * s, and Hide moves it down in 0.2 s with ease-out. Picking a button starts auto-spin through
 * UISpinButton.current and hides the panel. A skip-win-animation event also hides it.
 */
using UnityEngine;

public class AutoSpinSelector : MonoBehaviour 
{
    public static AutoSpinSelector current;
    private bool isVisible;
    private Vector3 visiblePosition = new Vector3(490f, 338f, 0f);
    private Vector3 hidePosition = new Vector3(490f, -240f, 0f);
	void Start () 
    {
        current = this;
        EventAggregator.AddListener(ESlotEvent.SlotEventSkipWinAnimation, OnSkipAnimation);
	}
	void OnDestroy()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSkipWinAnimation, OnSkipAnimation);
	}
	void OnSkipAnimation(EventMessage mes)
	{
        this.Hide();
    }
    void Hide()
    {
        TweenPosition tp = TweenPosition.Begin(this.gameObject, 0.2f, this.hidePosition);
        tp.method = UITweener.Method.EaseOut;
    }
    public void Show()
    {
        TweenPosition.Begin(this.gameObject, 0.3f, this.visiblePosition);
    }
    public void OnSelect(GameObject sender)
    {
        // The button object's name is the spin count, so it must be a plain integer such as "25";
        // int.Parse throws on any other name.
        int count = int.Parse(sender.name);
        UISpinButton.current.StartAutoSpin(count);
        this.Hide();
    }
}
