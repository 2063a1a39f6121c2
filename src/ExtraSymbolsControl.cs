/*
 * Shows three icons, each visible only while the player's matching extra count is above zero.
 * Start sets them from Player.current, and the handlers hooked through the base class's Awake keep
 * them in step. The add button opens the extra shop, and the base class locks or unlocks it with
 * the other buttons.
 */
using UnityEngine;

public class ExtraSymbolsControl : GameBaseControl 
{
    public UI2DSprite imageWild;
    public UI2DSprite imageScatter;
    public UI2DSprite imageBonus;

    private void Start()
    {
        OnWildChange(Player.current.extraWild);
        OnScatterChange(Player.current.extraScatter);
        OnBonusChange(Player.current.extraBonus);
    }
    
    private void OnWildChange(int count)
    {
        // A count of zero or below hides the icon.
        imageWild.enabled = (count > 0);
    }
    
    private void OnScatterChange(int count)
    {
        imageScatter.enabled = (count > 0);
    }    

    private void OnBonusChange(int count)
    {
        imageBonus.enabled = (count > 0);    
    }
	
	public override void RegisterListeners()
	{
        // The base Awake calls this, so subscriptions exist before Start sets the first state.
        Player.OnExtraWildChange += OnWildChange;
        Player.OnExtraScatterChange += OnScatterChange;
        Player.OnExtraBonusChange += OnBonusChange;
	}

	public override void UnregisterListeners()
	{
        Player.OnExtraWildChange -= OnWildChange;
        Player.OnExtraScatterChange -= OnScatterChange;
        Player.OnExtraBonusChange -= OnBonusChange;
	}

    public void OnAddButtonClick()
    {
        DialogManager.ShowDialog(EDialogType.ExtraShopDialog, null);
    }
    
}
