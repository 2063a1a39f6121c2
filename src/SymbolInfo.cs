/*
 * Inspector-editable data for one reel symbol: its sprites, active animation, frame type and
 * highlight duration.
 */
using UnityEngine;


[System.Serializable]
public class SymbolInfo
{
	public int id;
	public ESymbolType symbolType;
	[Header("Normal")]
	public Sprite normalSprite;
	[Header("Active")]
	public Sprite activeSprite;
	public int activeFrameId;
	public EAnimationType activeAnimationType;
	public EAnimationType activeFrameType = EAnimationType.frame1;
	public float activeTime = 2f;
}
