/*
 * Both click entry points route to the current screen's back-press handler.
 */
using UnityEngine;

public class BackButtonControl : GameBaseControl 
{
    public void OnBackClick()
    {
        this.OnClick();
    }

    public void OnClick()
    {
        ScreenBase.currentScreen.OnBackPress();
    }
}
