/*
 * Builds a row of nails under this transform at start. It first removes NailHandler components
 * from this object and its children. It then creates m_Count nails spaced m_Offset apart, each
 * rotated 45 degrees and given the on and off sprites.
 */
using System;
using UnityEngine;


public class LineNails : MonoBehaviour {

	[SerializeField]
	public Sprite m_NailOn;
	[SerializeField]
	public Sprite m_NailOff;

	[SerializeField]
	private float m_Offset = 64; 

	[SerializeField]
	private float m_Count = 10; 


	void Start()
	{
		Create();
	}

	private void Create()
	{
		NailHandler[] handlers = transform.GetComponentsInChildren<NailHandler>();
		for (int i = handlers.Length - 1; i >=0 ; i--) {
			Destroy(handlers[i]);
		}

		Vector3 startPos = new Vector3 (-((m_Offset* m_Count)/4),0,0);
		for (int i = 0; i < m_Count; i++) {

			GameObject go = new GameObject( this.gameObject.name + "_nail_" + i , new Type[]{ typeof(NailHandler) });
			go.layer = DialogCoinGame.current.gameObject.layer;
			go.transform.SetParent(transform);
			go.transform.localScale = Vector3.one;
			go.transform.Rotate(0, 0, 45);
			
			float x = startPos.x + i * m_Offset;
			// The position adds startPos to x, which already includes startPos.x, so with the
			// defaults the nails run from -320 (i = 0) to 256 (i = 9).
			go.transform.localPosition = startPos + new Vector3 (x, 0,0);
			NailHandler handler = go.GetComponent<NailHandler>();
			handler.m_NailOn = m_NailOn;
			handler.m_NailOff = m_NailOff;
		}
	}

}
