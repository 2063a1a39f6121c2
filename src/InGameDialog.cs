/*
 * Scales a dialog in with a bounce each time it is enabled and announces DialogShow; Hide shrinks
 * it, announces DialogHide, then deactivates it.
 */
using UnityEngine;

public class InGameDialog : MonoBehaviour {

	public GameObject scaleObject;

	void OnEnable()
	{
		scaleObject.transform.localScale = Vector3.zero;
		Show ();
	}


	public void Show()
	{
		TweenScale t = TweenScale.Begin (scaleObject, 0.5f, Vector3.one);
		t.method = UITweener.Method.BounceIn;
		// Clears any Hide callback left on the reused tween, so the shown dialog stays active.
		t.onFinishAction = null;

		EventAggregator.CallEvent (ESlotEvent.DialogShow, null);
	}

	public void Hide()
	{
		TweenScale t = TweenScale.Begin (scaleObject, 0.5f, Vector3.zero);
		t.method = UITweener.Method.EaseIn;
		t.onFinishAction = OnFinish;

		EventAggregator.CallEvent (ESlotEvent.DialogHide, null);
	}

	public void OnFinish()
	{
		gameObject.SetActive(false);
	}

}
