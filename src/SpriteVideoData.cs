using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A sprite sequence for one animation type, filled in the inspector of a GameResourcesPack.
/// GameResourcesPack.Init sorts the frames by name.
/// </summary>
[System.Serializable]
public class SpriteVideoData {
	public EAnimationType animationType;
	public List<Sprite> spriteList = new List<Sprite>();
}
