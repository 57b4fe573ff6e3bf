/*
 * Holds one level's settings as read from the levels XML: title, optional scene name, artist, two
 * colours, difficulty and length.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class LevelData
{
    public string title;
    
    public string scene;
    
    public string artistName;
    
    public Color color_1;
    
    public Color color_2;
    
    public LEVEL_DIFFICULTY difficulty;
    
    public float lengthInSeconds;
    
    /// <summary>
    /// Set by Levels.BuildHash to the level's position across all the difficulty lists.
    /// </summary>
    [NonSerialized()]
    public int id;
    
    public LevelData()
    {
    }
    
    /// <summary>
    /// Falls back to the title when no scene name is given.
    /// </summary>
    public virtual string sceneToLoad
    {
        get
        {
            return !string.IsNullOrEmpty(scene) ? scene : title;
        }
    }
}
