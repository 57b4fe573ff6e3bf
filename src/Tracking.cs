using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// Static helpers that log analytics events for level start, level completion, scores and outbound
/// links, using the level's title as the action.
/// </summary>
[Serializable]
public class Tracking : MonoBehaviour
{
    public Tracking()
    {
    }
    
    public static void LevelStart(LevelData level)
    {
        Google.analytics.logEvent("Levels", level.title, "Start");
    }
    
    public static void LevelComplete(LevelData level)
    {
        Google.analytics.logEvent("Levels", level.title, "Complete");
    }
    
    public static void LevelScore(LevelData level, float complete, float perfect)
    {
        // Scores are fractions sent as whole percentages; the cast truncates, so 0.956 is logged
        // as 95.
        Google.analytics.logEvent("Levels", level.title, "Score", "Complete", (int)(complete * 100));
        Google.analytics.logEvent("Levels", level.title, "Score", "Perfect", (int)(perfect * 100));
    }
    
    public static void Link(string type)
    {
        // Outbound links are logged under the External category, with the link type as the label.
        Google.analytics.logEvent("External", "Link", type);
    }
}
