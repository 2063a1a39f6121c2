/*
 * Makes a nail that starts off and flips between off and on at random intervals of 0.5 to 2
 * seconds; its 24 by 24 collider is enabled only while it is on.
 */
using System;
using System.Collections;
using UnityEngine;


[RequireComponent(typeof(UI2DSprite),typeof(BoxCollider2D))]
public class NailHandler : MonoBehaviour {

	[SerializeField]
	public Sprite m_NailOn;
	[SerializeField]
	public Sprite m_NailOff;

	UI2DSprite m_image; 
	BoxCollider2D m_collider;

	bool is_Nail_off = true;

	void Awake()
	{
		m_image = GetComponent<UI2DSprite>();
		m_image.depth = 1;
		m_collider = GetComponent<BoxCollider2D>();
		UpdateView();
		StartCoroutine(Handle());
		m_image.width = 24;
		m_image.height = 24;
		m_collider.size = new Vector2(24,24);
	}

	void Start()
	{
		// Repeated here because LineNails assigns the sprites after adding the component, which
		// has already run Awake.
		UpdateView();
	}

	IEnumerator Handle()
	{
		while(true)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(.5f, 2f));
			is_Nail_off = !is_Nail_off;
			UpdateView();
		}
	}

	void UpdateView()
	{
		m_image.sprite2D = is_Nail_off ? m_NailOff : m_NailOn;
		m_collider.enabled = !is_Nail_off;
	}
}
