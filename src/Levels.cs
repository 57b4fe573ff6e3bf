/*
 * Keeps the game's level list as a singleton that lives across scene loads. The lists per
 * difficulty are read from the levels text resource on first access. BuildHash then numbers every
 * level in order, indexes them by title and flattens them into levels, which currentLevelId
 * indexes. GetInstance creates the ApplicationData prefab when there is no live instance.
 * SaveToXML writes the lists back, and SanityCheckLevels moves levels filed under the wrong
 * difficulty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Levels : MonoBehaviour
{
    [NonSerialized()]
    private static Levels _instance;
    
    public LevelData[] levels;
    
    public int currentLevelId;
    
    private Hashtable _hash;
    
    [SerializeField()]
    private List<LevelData>[] _sortedLevels;
    
    public Levels()
    {
        // The static instance is set as soon as the component is built, before Awake runs.
        _instance = this;
    }
    
    public virtual void Awake()
    {
        DontDestroyOnLoad(this);
        BuildHash();
    }
    
    /// <summary>
    /// Ids run on across the lists. With 3 levels in the first list and 2 in the second, the second
    /// list's levels get ids 3 and 4, which match their indexes in levels. If a title repeats, only
    /// the later level stays in the hash.
    /// </summary>
    public virtual void BuildHash()
    {
        _hash = new Hashtable();
        UnityScript.Lang.Array allLevels = new UnityScript.Lang.Array();
        int i = 0;
        for (int index = 0; index < sortedLevels.Length; index++)
        {
            List<LevelData> lvls = sortedLevels[index];
            // Null lists are skipped and add no ids.
            if (lvls != null)
            {
                foreach (LevelData level in lvls)
                {
                    level.id = i;
                    _hash[level.title] = level;
                    allLevels.Push(level);
                    i++;
                }
            }
        }
        levels = (LevelData[])allLevels.ToBuiltin(typeof(LevelData));
    }
    
    public virtual LevelData GetDataByName(string levelName)
    {
        // Returns null before BuildHash has run or for an unknown title.
        return ((_hash != null) && _hash.Contains(levelName)) ? (LevelData)_hash[levelName] : null;
    }
    
    public virtual LevelData currentLevel
    {
        get
        {
            // Throws if currentLevelId is outside the flat array.
            return levels[currentLevelId];
        }
    }
    
    public virtual List<LevelData>[] sortedLevels
    {
        get
        {
            // Loads lazily, so the first read of this property parses the XML.
            if (_sortedLevels == null)
            {
                LoadFromXML();
            }
            return _sortedLevels;
        }
    }
    
    public static Levels GetInstance()
    {
        // Unity's bool test treats a destroyed instance as missing too. In that case a new
        // ApplicationData copy is made, its current id is reset to 0 and its hash is rebuilt.
        if (!_instance)
        {
            GameObject o = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefabs/ApplicationData"));
            _instance = (Levels)o.GetComponent(typeof(Levels));
            _instance.currentLevelId = 0;
            _instance.BuildHash();
        }
        return _instance;
    }
    
    public virtual void LoadFromXML()
    {
        // Assigned first, so the sortedLevels getter below returns this array for the serializer's
        // type instead of calling LoadFromXML again.
        _sortedLevels = new List<LevelData>[5];
        TextAsset resource = (TextAsset)Resources.Load("levels");
        StringReader stream = new StringReader(resource.text);
        XmlSerializer xmls = new XmlSerializer(sortedLevels.GetType());
        XmlTextReader reader = new XmlTextReader(stream);
        // No external DTDs or entities are fetched while reading.
        reader.XmlResolver = null;
        _sortedLevels = (List<LevelData>[])xmls.Deserialize(reader);
        reader.Close();
        stream.Close();
        stream.Dispose();
    }
    
    /// <summary>
    /// Serializes into an XmlDocument to get the XML text, then overwrites Resources/levels.xml
    /// under Application.dataPath.
    /// </summary>
    public virtual void SaveToXML()
    {
        XmlDocument doc = new XmlDocument();
        XmlSerializer xmls = new XmlSerializer(sortedLevels.GetType());
        MemoryStream stream = new MemoryStream();
        xmls.Serialize(stream, sortedLevels);
        stream.Position = 0;
        doc.Load(stream);
        string xml = doc.InnerXml;
        stream.Close();
        stream.Dispose();
        StreamWriter writer = File.CreateText(Application.dataPath + "/Resources/levels.xml");
        writer.Write(xml);
        writer.Close();
    }
    
    /// <summary>
    /// List i is expected to hold the i-th LEVEL_DIFFICULTY value. Walking backwards lets a level
    /// be removed without skipping the next one. A mismatched level is appended to the list at its
    /// (int)difficulty - 1, so a difficulty of 2 goes to list 1.
    /// </summary>
    public virtual void SanityCheckLevels()
    {
        for (int i = 0; i < sortedLevels.Length; i++)
        {
            LEVEL_DIFFICULTY diff = (LEVEL_DIFFICULTY)Enum.GetValues(typeof(LEVEL_DIFFICULTY)).GetValue(i);
            List<LevelData> lvls = sortedLevels[i];
            if (lvls != null)
            {
                int j = lvls.Count;
                while ((--j) >= 0)
                {
                    LevelData level = lvls[j];
                    if (level.difficulty != diff)
                    {
                        lvls.Remove(level);
                        sortedLevels[UnityBuiltins.parseInt((int)level.difficulty) - 1].Add(level);
                    }
                }
            }
        }
    }
}
