using UnityEngine;

/// <summary>
/// Shows an icon for each extra symbol type the player holds; an icon is visible only when its
/// count is above zero.
/// </summary>
public class ExtraSymbolsControl : GameBaseControl 
{
    public UI2DSprite imageWild;
    public UI2DSprite imageScatter;
    public UI2DSprite imageBonus;

    private void Start()
    {
        // Sets icons from the player's current counts, since the change events report only later
        // changes.
        OnWildChage(Player.current.extraWild);
        OnScatterChage(Player.current.extraScatter);
        OnBonusChage(Player.current.extraBonus);
    }
    
    private void OnWildChage(int count)
    {
        imageWild.enabled = (count > 0);
    }
    
    private void OnScatterChage(int count)
    {
        imageScatter.enabled = (count > 0);
    }    

    private void OnBonusChage(int count)
    {
        imageBonus.enabled = (count > 0);    
    }
	
	public override void RegisterListeners()
	{
        Player.OnExtraWildChange += OnWildChage;
        Player.OnExtraScatterChange += OnScatterChage;
        Player.OnExtraBonusChange += OnBonusChage;
	}

	public override void UnregisterListeners()
	{
        Player.OnExtraWildChange -= OnWildChage;
        Player.OnExtraScatterChange -= OnScatterChage;
        Player.OnExtraBonusChange -= OnBonusChage;
	}

    public void OnAddButtonClick()
    {
        DialogManager.ShowDialog(EDialogType.ExtraShopDialog, null);
    }
    
}
