/*
 * A persistent loading overlay reached through a static instance. Set(true) enables both colliders
 * and shows the panel and animation at once. Set(false) fades the panel over half a second before
 * stopping the animation and releasing input. Awake must have run before any static call.
 */
using System.Collections;
using UnityEngine;

public class Transition : MonoBehaviour {

	private static Transition current;

	public UIPanel panel;
	public BoxCollider boxCollider;
	public BoxCollider2D boxCollider2D;
	public Transform childLocker;
	public SpriteAnimation anim;

	void Awake()
	{
		current = this;
		DontDestroyOnLoad(gameObject);
		TweenAlpha.Begin(gameObject, 0.1f, 1);
		panel.alpha = 0;
		childLocker.gameObject.SetActive(true);
	}

	public static bool isActive()
	{
		// Reads the 2D collider, which Set turns off at once on a hide even while the fade is
		// still running.
		return current.boxCollider2D.enabled;
	}

	public static void Set(bool _active)
	{
		current.boxCollider2D.enabled = _active;
		current.boxCollider.enabled = _active;
		// A hide still waiting out its fade must not undo a later show.
		current.StopAllCoroutines();
		current.StartCoroutine(current.SetTransition(_active));
		if(_active)
		{
			current.OnLoadLevelProgress(0);
		}
	}

	IEnumerator SetTransition(bool enable)
	{
		if(enable)
		{
			childLocker.gameObject.SetActive(true);
			boxCollider2D.enabled = true;
			boxCollider.enabled = true;
			TweenAlpha.Begin(panel.gameObject, 0f, 1);
			anim.Play();
		}else
		{
			TweenAlpha.Begin(panel.gameObject, 0.5f, 0f);
			yield return new WaitForSeconds(0.5f);
			anim.Stop();
			boxCollider2D.enabled = false;
			boxCollider.enabled = false;
			childLocker.gameObject.SetActive(false);
		}
		yield return 0;
	}
	
	public static void SetLockCollider(bool _active)
	{
		// Forces the panel opaque but leaves the animation and childLocker as they are.
		current.panel.alpha = 1;
		current.boxCollider2D.enabled = _active;
		current.boxCollider.enabled = _active;
	}

	void OnStartLoadLevel()
	{
	}

	void OnLoadLevelProgress(float value)
	{
	}

	void OnFinishLoadLevel()
	{
	}

}
