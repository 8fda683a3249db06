/*
 * Keeps per-player death counts by cause for two players in a Hashtable and renders them as a
 * tab-aligned text table. Each cause has a label key holding display text and two count keys.
 * Counts start as the string "0" and are turned into integers when incremented. Awake takes the
 * Image on this object as the background, which SetBackGroundImage shows or hides.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MatchStatsScript : MonoBehaviour {

    Hashtable stats;
    public Image background;

    public Font defaultFont;
    public Font suddenDeathFont;

	// Use this for initialization
	void Awake () {
        background = GetComponent<Image>();
	}

    private void Start()
    {
        // The table is built in Start, so IncrementValue and GetFormatted need this object's Start
        // to have run first. Count keys follow cause_player_1 and cause_player_2, except
        // self-destructs, which use self_1 and self_2.
        stats = new Hashtable();
        stats.Add("player_1", "player 1");
        stats.Add("player_2", "player 2");
        stats.Add("bomb_deaths", "normal bomb");
        stats.Add("bomb_player_1", "0");
        stats.Add("bomb_player_2", "0");
        stats.Add("sticky_deaths", "sticky");
        stats.Add("sticky_player_1", "0");
        stats.Add("sticky_player_2", "0");
        stats.Add("blitz_deaths", "blitz");
        stats.Add("blitz_player_1", "0");
        stats.Add("blitz_player_2", "0");
        stats.Add("missile_deaths", "missile");
        stats.Add("missile_player_1", "0");
        stats.Add("missile_player_2", "0");
        stats.Add("ghost_deaths", "ghost");
        stats.Add("ghost_player_1", "0");
        stats.Add("ghost_player_2", "0");
        stats.Add("remote_deaths", "remote");
        stats.Add("remote_player_1", "0");
        stats.Add("remote_player_2", "0");
        stats.Add("melee_deaths", "melee");
        stats.Add("melee_player_1", "0");
        stats.Add("melee_player_2", "0");
        stats.Add("crush_deaths", "crushing");
        stats.Add("crush_player_1", "0");
        stats.Add("crush_player_2", "0");
        stats.Add("pitfall_deaths", "pitfall");
        stats.Add("pitfall_player_1", "0");
        stats.Add("pitfall_player_2", "0");
        stats.Add("sawblade_deaths", "saw");
        stats.Add("sawblade_player_1", "0");
        stats.Add("sawblade_player_2", "0");
        stats.Add("spike_deaths", "spike");  
        stats.Add("spike_player_1", "0");
        stats.Add("spike_player_2", "0");
        stats.Add("self", "self-destructs");
        stats.Add("self_1", "0");
        stats.Add("self_2", "0");
    }

    /// <summary>
    /// Unknown keys are ignored, and only count keys may be passed, since label text cannot be
    /// parsed as an int. Parsing through ToString handles both the initial string and the int
    /// stored afterwards: "0" becomes 1, then 1 becomes 2.
    /// </summary>
    public void IncrementValue(string key)
    {
        if (stats.ContainsKey(key))
        {
            int val = int.Parse(stats[key].ToString());
            ++val; 
            stats[key] = val; 
        }
    }
    
    public string GetFormatted()
    {
        // Dot runs vary per row so that labels of different lengths reach the same tab stop. The
        // two count columns are always separated by four tabs.
        string format = "\tcause of death\t" + stats["player_1"] + "\t\t" + stats["player_2"] + "\n\n" +

            stats["bomb_deaths"] + ".......\t" + stats["bomb_player_1"] + "\t\t\t\t" + stats["bomb_player_2"] + "\n" +
            stats["sticky_deaths"] + "....................\t" + stats["sticky_player_1"] + "\t\t\t\t" + stats["sticky_player_2"] + "\n" +
            stats["blitz_deaths"] + ".....................\t" + stats["blitz_player_1"] + "\t\t\t\t" + stats["blitz_player_2"] + "\n" +
            stats["missile_deaths"] + ".................\t" + stats["missile_player_1"] + "\t\t\t\t" + stats["missile_player_2"] + "\n" +
            stats["ghost_deaths"] + "....................\t" + stats["ghost_player_1"] + "\t\t\t\t" + stats["ghost_player_2"] + "\n" +
            stats["remote_deaths"] + ".................\t" + stats["remote_player_1"] + "\t\t\t\t" + stats["remote_player_2"] + "\n" +
            stats["melee_deaths"] + "..................\t" + stats["melee_player_1"] + "\t\t\t\t" + stats["melee_player_2"] + "\n" +
            stats["crush_deaths"] + "................\t" + stats["crush_player_1"] + "\t\t\t\t" + stats["crush_player_2"] + "\n" +
            stats["pitfall_deaths"] + "..................\t" + stats["pitfall_player_1"] + "\t\t\t\t" + stats["pitfall_player_2"] + "\n" +
            stats["sawblade_deaths"] + ".......................\t" + stats["sawblade_player_1"] + "\t\t\t\t" + stats["sawblade_player_2"] + "\n" +
            stats["spike_deaths"] + ".....................\t" + stats["spike_player_1"] + "\t\t\t\t" + stats["spike_player_2"] + "\n" +
            stats["self"] + "......\t" + stats["self_1"] + "\t\t\t\t" + stats["self_2"] + "\n";

        return format;
    }
    
    public void SetBackGroundImage(bool enabled)
    {
        background.enabled = enabled; 
    }
}
