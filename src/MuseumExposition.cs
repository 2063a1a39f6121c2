/*
 * Fills a museum exposition for one game. LoadGame clears the four artifact slots, sets the
 * localized title and starts one coroutine per artifact the player has earned. Each coroutine
 * reads a PNG named like "2_03" from the Artifacts folder in streaming assets and shows it only if
 * the read succeeds.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class MuseumExposition : MonoBehaviour
{
    public UILabel expositionTitle;
    public UITexture artifact1;
    public UITexture artifact2;
    public UITexture artifact3;
    public UITexture artifact4;

    // RESET
    private void Reset()
    {
        // Loads still running for the previous game would put its images here.
        StopAllCoroutines();
        // Zero scale hides a slot until its own load succeeds and sets it back to one.
        artifact1.transform.localScale = Vector2.zero;
        artifact2.transform.localScale = Vector2.zero;
        artifact3.transform.localScale = Vector2.zero;
        artifact4.transform.localScale = Vector2.zero;
        if (artifact1.mainTexture != null)
        {
            artifact1.mainTexture = null;
        }
        if (artifact2.mainTexture != null)
        {
            artifact2.mainTexture = null;
        }
        if (artifact3.mainTexture != null)
        {
            artifact3.mainTexture = null;
        }
        if (artifact4.mainTexture != null)
        {
            artifact4.mainTexture = null;
        }

        // Runs after the textures are dropped so their memory can be freed.
        Resources.UnloadUnusedAssets();

    }

    public void LoadGame(int id)
    {
        Reset();
        expositionTitle.text = Localization.Get("MUSEUM_GAME_TITLE_" + id);        
        // All four load once artefacts_level reaches id * 4. Otherwise those past the game's
        // start level (id - 1) * 4 are shown: level 6 with id 2 shows two, with id 3 none.
        if (id * 4 <= Player.current.artefacts_level)
        {
            StartCoroutine(this.Load(artifact1, id + "_01"));
            StartCoroutine(this.Load(artifact2, id + "_02"));
            StartCoroutine(this.Load(artifact3, id + "_03"));
            StartCoroutine(this.Load(artifact4, id + "_04"));

        }
        else
        {
            // i is the count of artifacts earned inside this game; each test reads i and then
            // lowers it, so i = 2 passes the first two tests (at 2, then 1) and fails at 0.
            int i = Player.current.artefacts_level - (id - 1) * 4;

            if (i-- > 0)
            StartCoroutine(Load(artifact1, id + "_01"));
            if (i-- > 0)
            StartCoroutine(Load(artifact2, id + "_02"));
            if (i-- > 0)
            StartCoroutine(Load(artifact3, id + "_03"));
            if (i-- > 0)
            StartCoroutine(Load(artifact4, id + "_04"));
        }
    }

    IEnumerator Load(UITexture image, string name)
    {
        // An empty name loads nothing.
        if (name != string.Empty)
        {
            string artefactsPath = (Application.isEditor ? "file://" : string.Empty) + Path.Combine(Application.streamingAssetsPath, "Artifacts/") + name + ".png";
            if (!Application.isEditor)
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer:
                        artefactsPath = Path.Combine(Application.streamingAssetsPath, "Artifacts/") + name + ".png";
                        if (!artefactsPath.Contains("file://"))
                        {
                            artefactsPath = "file://" + artefactsPath;
                        }

                        break;

                    default:

                        break;
                }
            }

            WWW www = new WWW(artefactsPath);

            yield return www;
            if (www.error == null)
            {
                // Only a successful load makes the slot visible, at the texture's pixel size.
                image.mainTexture = www.texture;
                image.transform.localScale = Vector2.one;
                image.MakePixelPerfect();
            }
            else
            {
                // On failure the slot stays hidden at zero scale.
                Debug.LogWarning(www.error);
            }

            www.Dispose();
        }
        yield return 0;
    }
}
