/*
 * Loads a PNG named by the "name" parameter from the Artifacts folder under streaming assets and
 * shows it at its pixel size. Closing the dialog tells the slot event queue to resume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

public class ArtefactDialog : DialogBase {

    public UITexture artifactImage;

    public override EDialogType GetDialogType() {
        return EDialogType.ArtefactDialog;
    }

    public override void Init(Dictionary<string, object> parameters) {
        string name = (string)parameters["name"];
        StartCoroutine(Load(artifactImage, name));
    }

    private IEnumerator Load(UITexture image, string name) {
        // An empty name skips loading, so the coroutine just yields once and ends.
        if (name != string.Empty) {

            string path = (Application.isEditor ? "file://" : string.Empty) + Path.Combine(Application.streamingAssetsPath, "Artifacts/") + name + ".png";

            if (!Application.isEditor && Application.platform == RuntimePlatform.IPhonePlayer) {
                path = Path.Combine(Application.streamingAssetsPath, "Artifacts/") + name + ".png";

                if (!path.Contains("file://")) {
                    path = "file://" + path;
                }

            }

            WWW www = new WWW(path);

            yield return www;
            // On failure the old texture stays, and the error is logged only when Game.debug is
            // set.
            if (www.error == null) {

                image.mainTexture = www.texture;
                image.transform.localScale = Vector2.one;

                image.MakePixelPerfect();
            }
            else if (Game.debug) {
                Debug.LogWarning(www.error);
            }
            www.Dispose();
        }
        yield return 0;
    }

    public override bool OnBackPress() {
        HideDialog();
        return false;
    }

    public override void CloseDialog() {
        EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);
        base.CloseDialog();
    }
}
