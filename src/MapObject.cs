/*
 * Map marker for one game: Init hides its icon for a missing or locked game, and OpenGame fades
 * the icon in from transparent over half a second.
 */
using UnityEngine;

public class MapObject : MonoBehaviour {
    public int id;
    public UI2DSprite gameIcon;

    public void Init(GameInfo info)
    {
        if (gameIcon != null && info == null || gameIcon != null && !info.unlocked)
        {
            gameIcon.enabled = false;
        }
    }

    public void OpenGame()
    {
        gameIcon.color = new Color(1, 1, 1, 0);
        gameIcon.enabled = true;
        TweenAlpha.Begin(gameIcon.gameObject, 0.5f, 1);
    }
}
