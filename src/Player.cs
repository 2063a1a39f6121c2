/*
 * Init posts the push token, client version and package name to player/login. Its callback chooses
 * between a fresh Player and the current one, applies the reply's player block and game_settings,
 * and raises SlotEventPlayerReinited only on a re-sign-in, before onDone runs. UpdatePlayer also
 * takes blocks from other replies, such as a spin's PlayerState. Keys missing from a block leave
 * their fields as they were.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The signed-in player. Init signs the device in at the server; UpdatePlayer takes the fields a
/// "player" block holds and raises a change event only where a value really changes.
/// </summary>
public class Player
{
    public static Player current = new Player();

    public static event Action<int, int> OnBoostChanged;
    public static event Action<float, float> OnPlayerExperienceChanged;
    public static event Action<int> OnPlayerLevelChanged;
    public static event Action<int> OnExtraWildChange;
    public static event Action<int> OnExtraScatterChange;
    public static event Action<int> OnExtraBonusChange;

    // The Game the last sign-in ran for; a later Init for the same Game is a re-sign-in.
    private static Game signedInGame;

    public int id;
    public float money1;
    public int money2;
    public int level;
    public float experience_current;
    public float experience_prev;
    public float experience_next;
    public int active_boost;
    public int extraWild;
    public int extraScatter;
    public int extraBonus;
    public int artefacts_level;
    public int lastOpenedGame;

    public static void Init(Action onDone)
    {
        // On the first sign-in Player.current is the initial one with id 0, so GameServer sends no
        // player_id. Later sign-ins send the id kept from before.
        var parameters = new Dictionary<string, object>();
        parameters.Add("push_token", Game.current.GooglePushToken);
        parameters.Add("client_version", Game.current.client_version);
        parameters.Add("package_name", Game.current.package_name);

        GameServer.current.Request("player/login", "POST", parameters, req => {
            // A first sign-in, or one after Game.current was replaced, starts from a fresh Player,
            // so the change events fire for each value that differs from zero. A re-sign-in keeps
            // the old values, so the events fire only for real changes.
            bool reinited = signedInGame != null && signedInGame == Game.current;
            if (!reinited)
            {
                current = new Player();
            }
            signedInGame = Game.current;

            UpdatePlayer(req.Result.ToJSON("player"));

            // Without this check ToJSON would return an empty JSON, and the settings would be
            // reset to 0 and "".
            if (req.Result.fields.ContainsKey("game_settings"))
            {
                JSON settings = req.Result.ToJSON("game_settings");
                Game.current.gameSettings.ad_rewardvideo_left = settings.ToInt("ad_rewardvideo_left");
                Game.current.gameSettings.update_url = settings.ToString("update_url");
            }

            if (reinited)
            {
                EventAggregator.CallEvent(ESlotEvent.SlotEventPlayerReinited, null);
            }
            if (onDone != null)
            {
                onDone();
            }
        });
    }

    public static void UpdatePlayer(JSON json)
    {
        Player p = current;
        if (json.fields.ContainsKey("id")) p.id = json.ToInt("id");
        if (json.fields.ContainsKey("money1")) p.money1 = json.ToFloat("money1");
        if (json.fields.ContainsKey("money2")) p.money2 = json.ToInt("money2");
        if (json.fields.ContainsKey("experience_prev")) p.experience_prev = json.ToFloat("experience_prev");
        if (json.fields.ContainsKey("experience_next")) p.experience_next = json.ToFloat("experience_next");
        if (json.fields.ContainsKey("artefacts_level")) p.artefacts_level = json.ToInt("artefacts_level");
        if (json.fields.ContainsKey("last_opened_game")) p.lastOpenedGame = json.ToInt("last_opened_game");

        // The experience bar reads the thresholds, so they are set before the events below.
        float oldExperience = p.experience_current;
        // Changed writes the field through ref, so the old boost is read first; OnBoostChanged
        // needs both values.
        int oldBoost = p.active_boost;
        if (Changed(json, "level", ref p.level) && OnPlayerLevelChanged != null) OnPlayerLevelChanged(p.level);
        if (json.fields.ContainsKey("experience_current")) p.experience_current = json.ToFloat("experience_current");
        // The comparison follows the assignment. For example, 120 becoming 150 raises (120, 150),
        // while a block without experience_current raises nothing.
        if (oldExperience != p.experience_current && OnPlayerExperienceChanged != null) OnPlayerExperienceChanged(oldExperience, p.experience_current);
        if (Changed(json, "active_boost", ref p.active_boost) && OnBoostChanged != null) OnBoostChanged(oldBoost, p.active_boost);
        if (Changed(json, "wild", ref p.extraWild) && OnExtraWildChange != null) OnExtraWildChange(p.extraWild);
        if (Changed(json, "scatter", ref p.extraScatter) && OnExtraScatterChange != null) OnExtraScatterChange(p.extraScatter);
        if (Changed(json, "bonus", ref p.extraBonus) && OnExtraBonusChange != null) OnExtraBonusChange(p.extraBonus);
    }

    // Takes the key's value when the block holds it; true when that changed the field.
    static bool Changed(JSON json, string key, ref int field)
    {
        if (!json.fields.ContainsKey(key))
            return false;
        // For example, with level 4 a block holding "level": 5 returns true, and one holding "4"
        // reads as 4 and returns false.
        int old = field;
        field = json.ToInt(key);
        return old != field;
    }
}
