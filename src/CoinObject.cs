/*
 * A clickable physics coin: when interactable, a click raises the shared OnCoinClick event and
 * makes the body dynamic so it falls, and ResetCoin restores the start state.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D), typeof(Rigidbody2D))]
public class CoinObject : MonoBehaviour {

	public static Action OnCoinClick;

	Vector3 m_startPosition;

	Rigidbody2D m_rigidbody;

	public bool interactable = false;

	void Awake()
	{
		m_rigidbody = GetComponent<Rigidbody2D>();
		// Captured once here, so every ResetCoin returns the coin to the same local spot.
		m_startPosition = transform.localPosition;
	}

	public void ResetCoin()
	{
		transform.localPosition = m_startPosition;
		GetComponent<UI2DSprite>().color = new Color(1,1,1,1);
		m_rigidbody.isKinematic = true;
	}

	public void Stop()
	{
		m_rigidbody.velocity = Vector2.zero;
	}

	public void OnClick()
	{
		if(!interactable) return;
		if(OnCoinClick!= null)OnCoinClick();
		m_rigidbody.isKinematic = false;
	}

}
