/*
 * When the button is active, plays a click sound and opens a tweet URL. The tweet reports the
 * current level's last score and perfect score as whole percentages, read from PlayerPrefs.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ClickTwitter : HudButton
{
    public ClickTwitter() : 
            base()
    {
    }
    
    public override void OnClick()
    {
        if (isActive == true)
        {
            ClickSounds("PlayClick");
            LevelData myLevel = Levels.GetInstance().currentLevel;
            string tweet = "http://twitter.com/intent/tweet?text=I%20performed%20{0}%25%20({1}%25%20perfect)%20on%20%22{2}%22%20in%20%23PulseVolumeOne%20by%20%40GalvaLin!%20http%3A%2F%2Fgame.example%2Fpulsev1";
            // Stored values are fractions; the cast truncates, so 0.876 becomes 87.
            int percentage = (int)(100 * PlayerPrefs.GetFloat(myLevel.title + "_Last"));
            int perfectPercentage = (int)(100 * PlayerPrefs.GetFloat(myLevel.title + "_Perfect"));
            // Only the title is escaped here; the template text is already escaped, with %25 after
            // each placeholder for the percent sign.
            tweet = string.Format(tweet, percentage, perfectPercentage, WWW.EscapeURL(myLevel.title));
            print(tweet);
            Application.OpenURL(tweet);
        }
    }
}
