/*
 * Base for scene screens: Awake stores the instance as the static current screen, then calls the
 * OnAwake hook; OnMenuClick opens the menu dialog tagged with the loaded scene name.
 */
using UnityEngine;

public abstract class ScreenBase : MonoBehaviour {

    public Canvas canvas;
    public UIRoot currentRoot;

    public static ScreenBase currentScreen;

    void Awake()
    {
        currentScreen = this;

        this.OnAwake();
    }

    public virtual void OnAwake()
    {

    }

    public virtual void OnBackPress()
    {

    }

    public void OnMenuClick()
    {
        DialogManager.ShowDialog(EDialogType.MenuDialog, new System.Collections.Generic.Dictionary<string, object> { { "location", Application.loadedLevelName } });
    }
}
