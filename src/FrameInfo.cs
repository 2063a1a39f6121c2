/*
 * Serializable inspector record that pairs an id and name with frame and background sprites, their
 * animator controllers and a withLineColor flag.
 */
using UnityEngine;

[System.Serializable]
public class FrameInfo
{
    public int id;
    public string name = "New frame";

    [Header("Frame")]
    public Sprite frameSprite;
    public RuntimeAnimatorController frameAnim;

    [Header("Background")]
    public Sprite bgSprite;
	public RuntimeAnimatorController bgAnim;

    [Space(5)]
    public bool withLineColor = false;
}
