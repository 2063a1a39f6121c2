using UnityEngine;

public class UILobbyGameItem : MonoBehaviour {

	/// <summary>
	/// This flag is only held here; nothing in this class sets or reads it.
	/// </summary>
	public bool imageIsloaded;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
