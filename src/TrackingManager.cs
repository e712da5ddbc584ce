/*
 * Builds each game event as a dictionary, serializes it to JSON and hands the same string to two
 * tracking classes; level events also report a start, finish or fail state under a "level_" name.
 * Track and TrackValue differ only in which call they make on the first tracker. One shared
 * instance is created lazily by GetInstance.
 */
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

/// <summary>
/// Sends the game's events to the Java side through UmengTrack and TrackHelper.
/// </summary>
public class TrackingManager
{
    private static TrackingManager _inst;

    public static TrackingManager GetInstance()
    {
        // Created on the first call and reused by every later one.
        return _inst ?? (_inst = new TrackingManager());
    }

    private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping};

    // PlayLevelTrack states
    private const int LevelStart = 0;
    private const int LevelFinish = 1;
    private const int LevelFail = 2;

    public void GameInit()
    {
        Track(new Dictionary<string, object> {{"event", "game_init"}});
    }

    public void StartLevel(int level)
    {
        // For level 3 this reports state 0 named level_3, then JSON holding event level_start and
        // level 3.
        UmengTrack.PlayLevelTrack(LevelStart, "level_" + level);
        Track(new Dictionary<string, object> {{"event", "level_start"}, {"level", level}});
    }

    public void LevelSuccess(int level)
    {
        UmengTrack.PlayLevelTrack(LevelFinish, "level_" + level);
        Track(new Dictionary<string, object> {{"event", "level_success"}, {"level", level}});
    }

    public void LevelFailed(int level)
    {
        UmengTrack.PlayLevelTrack(LevelFail, "level_" + level);
        Track(new Dictionary<string, object> {{"event", "level_failed"}, {"level", level}});
    }

    public void GetCurrency(string type, string reason, int amount)
    {
        // Currency events carry their amount under value and go through TrackValue.
        TrackValue(new Dictionary<string, object> {{"event", "get_currency"}, {"type", type}, {"reason", reason}, {"value", amount}});
    }

    public void CostCurrency(string type, string reason, int amount)
    {
        TrackValue(new Dictionary<string, object> {{"event", "cost_currency"}, {"type", type}, {"reason", reason}, {"value", amount}});
    }

    public void LevelUp(TurretItem item)
    {
        // The turret level goes to the first tracker alone and, as value, into the JSON.
        UmengTrack.LevelUpTrack(item.Lv);
        TrackValue(new Dictionary<string, object> {{"event", "turret_level_up"}, {"id", item.id}, {"value", item.Lv}});
    }

    public void ClickVideo(string desc)
    {
        Track(new Dictionary<string, object> {{"event", "video_click"}, {"desc", desc}});
    }

    public void PlayVideoStart(string desc)
    {
        Track(new Dictionary<string, object> {{"event", "video_start"}, {"desc", desc}});
    }

    public void PlayVideoEnd(string desc, int value)
    {
        TrackValue(new Dictionary<string, object> {{"event", "video_end"}, {"desc", desc}, {"value", value}});
    }

    private void Track(Dictionary<string, object> data)
    {
        var json = JsonSerializer.Serialize(data, JsonOptions);
        UmengTrack.EventTrack(json);
        TrackHelper.EventTrack(json);
    }

    private void TrackValue(Dictionary<string, object> data)
    {
        var json = JsonSerializer.Serialize(data, JsonOptions);
        UmengTrack.EventValueTrack(json);
        TrackHelper.EventTrack(json);
    }
}
