/*
 * Holds the reel anticipation settings. The JSON constructor overrides only the keys present, and
 * any missing key keeps its default. addTimeRotation and bounceDuration arrive as integer
 * milliseconds and are stored as seconds, so 1500 becomes 1.5. The other numbers are taken as
 * given, and the two int arrays replace their empty defaults.
 */
using UnityEngine;

public class SpinAnticipation
{
    public float reelSpeed = 16f;
    public float addTimeRotation = 2f;
    public float bounceDuration = 0.2f;
    public float bounceImpositionPxl = 20f;
    public int[] anticipationSymbols = new int[] { };
    public int symbolsCount = 2;
    public bool activateSymbols = true;
    public int[] anticipationReels = new int[] { };
    public SpinAnticipation()
    {
        
    }

    public SpinAnticipation(JSON json)
    {
        if (json.fields.ContainsKey("reelSpeed"))
            reelSpeed = json.ToFloat("reelSpeed");
        if (json.fields.ContainsKey("addTimeRotation"))
            addTimeRotation = json.ToInt("addTimeRotation")*0.001f;
        if (json.fields.ContainsKey("bounceDuration"))
            bounceDuration = json.ToInt("bounceDuration")*0.001f;
        if (json.fields.ContainsKey("bounceImpositionPxl"))
            bounceImpositionPxl = json.ToFloat("bounceImpositionPxl");
        if (json.fields.ContainsKey("anticipationSymbols"))
            anticipationSymbols = json.ToArray<int>("anticipationSymbols");
        if (json.fields.ContainsKey("symbolsCount"))
            symbolsCount = json.ToInt("symbolsCount");
        if (json.fields.ContainsKey("activateSymbols"))
            activateSymbols = json.ToBoolean("activateSymbols");
        if (json.fields.ContainsKey("anticipationReels"))
            anticipationReels = json.ToArray<int>("anticipationReels");
    }
}
