/*
 * Shows a remote banner as an interstitial. Init keeps the dialog at zero scale while the image
 * downloads, and only a successful load runs the base show animation and raises
 * onInterstitialShow. A failed load raises onInterstitialLoadFailed and destroys the dialog before
 * it is ever seen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SeldatraInterstitialDialog : DialogBase {
    /// <summary>
    /// These callbacks are static, so all instances share them, and each is null-checked before it
    /// runs.
    /// </summary>
    public static Action onInterstitialClosed;
    public static Action onInterstitialShow;
    public static Action onInterstitialLoadFailed;

    public UITexture interstitial_texture;

    private string banner_url;
    private string url;

    public override EDialogType GetDialogType() {
        return EDialogType.SeldatraInterstitialDialog;
    }

    /// <summary>
    /// Left empty so the dialog stays hidden until the banner loads; Show calls the base version
    /// instead.
    /// </summary>
    public override void ShowDialog() {
    }

    public override void Init(Dictionary<string, object> parameters) {
        scaleObject.transform.localScale = Vector2.zero;
        banner_url = (string)parameters["banner_url"];
        url = (string)parameters["url"];
        StartCoroutine(LoadImage());
    }

    private IEnumerator LoadImage() {

        WWW www = new WWW(banner_url);
        yield return www;

        if (www.error == null) {
            interstitial_texture.mainTexture = www.texture;
            interstitial_texture.MakePixelPerfect();
            Show();
        }
        else {
            if (onInterstitialLoadFailed != null)
                onInterstitialLoadFailed();
            // Destroying directly skips DialogHide, but OnDestroy still raises the base
            // OnCloseDialog.
            Destroy(gameObject);
        }
        www.Dispose();
    }

    private void Show() {
        base.ShowDialog();
        if (onInterstitialShow != null)
            onInterstitialShow();
    }

    public override bool OnBackPress() {
        CloseInterstitial();
        return false;
    }

    /// <summary>
    /// Opens the link first, then closes. onInterstitialClosed fires both here and on a plain
    /// close or the back key.
    /// </summary>
    public void OnClickDelegate() {
        Application.OpenURL(url);
        CloseInterstitial();
    }

    public void CloseInterstitial() {
        if (onInterstitialClosed != null)
            onInterstitialClosed();
        HideDialog();
    }
}
