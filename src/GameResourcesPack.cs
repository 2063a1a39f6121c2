/*
 * Holds one game's art, symbol list, text positions and sound clips, set in the inspector. Init
 * prepares each extra animation for playback. It sorts the animation's frames by sprite name and
 * registers the animation in SpriteVideoCache unless the cache already contains it. The sort uses
 * string comparison, so frames "f2", "f10", "f1" end up ordered "f1", "f10", "f2".
 */
using UnityEngine;
using System.Collections.Generic;

public class GameResourcesPack : MonoBehaviour 
{
	public int game_id;
    public string game_name;
	public Sprite background;
	public List<SymbolInfo> symbols;
	public Vector2 bonusTextPosition;
	public Vector2 wildTextPosition;
	public Vector2 scatterTextPosition;
	public List<SpriteVideoData> extraAnimations = new List<SpriteVideoData>();

	[Header("Sounds")]
	public AudioClip buttonDefault;
	public AudioClip buttonSpin;
	public AudioClip buttonStop;
	public AudioClip buttonBet;
    public AudioClip buttonLine;
    public AudioClip windowOpen;
	public AudioClip windowClose;
	
	[Space(10)]
	public AudioClip reelRotation;
	public AudioClip reelAnticipation;
	public AudioClip reelSingleStop;

	[Header("Wins")]
	[Space(10)]
    public AudioClip win;
    public AudioClip bigWin;
    public AudioClip megaWin;
	public AudioClip scatters;
	
	[Header("Double")]
	[Space(10)]
	public AudioClip doubleClick;
    public AudioClip doubleWin;
    public AudioClip doubleLoose;

	[Header("Music")]
	public AudioClip backgroundNormal;
	public AudioClip backgroundFreeSpins;

    public void Init()
    {
        foreach (SpriteVideoData videoData in extraAnimations)
        {
            // Sorting changes the list in place, and the Contains check prevents duplicate cache
            // entries, so calling Init again has no further effect.
            videoData.spriteList.Sort(delegate(Sprite item1, Sprite item2)
            {
                return item1.name.CompareTo(item2.name);
            });

            if (!SpriteVideoCache.current.animations.Contains(videoData))
            {
                SpriteVideoCache.current.animations.Add(videoData);
            }
        }
    }
}
