using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Empty behaviour with no per-frame work; Start and Update are placeholders.
/// </summary>
public class ScreenManager : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	}
	

}
