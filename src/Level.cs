/*
 * Holds one level's settings and its array of Measure objects. Awake publishes the static
 * instance, takes colours and the artist name from the level data and marks the level as played.
 * The totalMeasures setter grows the array and creates missing measures under an "Other Measures"
 * child. The currentMeasure setter swaps which measure sits directly under the level with its
 * notes shown. numNotes counts the children of all measures once and caches the total, which Game
 * uses as the denominator for scoring.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(MetronomeBgm))]
public class Level : Timeable {
    [NonSerialized]
    public static Level instance;
    public string levelName;
    public string artistName;
    public int numRings;
    public LEVEL_DIFFICULTY difficulty;
    
    public GameObject MeasureGO;

    [NonSerialized]
    public static bool firstRun = true;

    [SerializeField]
    private MetronomeBgm _metronome;
    
    [SerializeField]
    private int _currentMeasure;

    [SerializeField]
    private int _totalMeasures;
    
    [SerializeField]
    private Measure[] _measures;

    [SerializeField]
    private GameObject _otherMeasureGO;

    private int _numNotes;

    public Color primaryColor, secondaryColor;

    public bool playFromCurrent = false;

    public Level(){
        levelName = "Level Name";
        artistName = String.Empty;
        numRings = 6;
        _totalMeasures = 1;
        // -1 marks the note count as not yet computed. numNotes fills it in on first read.
        _numNotes = -1;
        primaryColor = new Color(1, 0, 0, 1);
        secondaryColor = new Color(0, 0, 1, 1);
    }
    
    #region Event Handlers & Overrides

    public virtual void Awake()
    {
        instance = this;
        LevelData data = Levels.GetInstance().GetDataByName(levelName);

        if(data != null){
            primaryColor = data.color_1;
            secondaryColor = data.color_2;
            artistName = data.artistName;

            PlayerPrefs.SetInt(data.title + "_played", 1);
        }

        // Unless playing from the current measure, every wake starts the level from measure 0.
        if(!playFromCurrent){
            _currentMeasure = 0;
        }

        Note.first = true;
    }

    public virtual void Start()
    {
        if(firstRun){
            _metronome = (MetronomeBgm) gameObject.GetComponent("MetronomeBgm");
            totalMeasures = _totalMeasures;
			firstRun = false;
        }

        Board board = Board.GetInstance();

        if(board)
            board.ringCount = numRings;
    }

    /// <summary>
    /// Example: with 8 measures and a total of 5, measures 0 to 4 are kept and 5 to 7 are destroyed
    /// at once. Returns false when nothing needed removing. DestroyImmediate is used so removal
    /// also works outside play mode.
    /// </summary>
    public virtual bool CullExtraMeasures(){
        int extraMeasures = measures.Length - _totalMeasures;
        
        if(extraMeasures <= 0) 
            return false;

        Measure[] newMeasures = new Measure[_totalMeasures];

        for(int i = 0; i < _totalMeasures; i++){
            newMeasures[i] = measures[i];
        }

        for(int i = _totalMeasures; i < measures.Length; i++){
            DestroyImmediate(measures[i].gameObject);
        }

        _measures = newMeasures;

        return true;
    }

    public virtual void PlayMeasure(int i)
    {
        // BroadcastMessage reaches the level and all of its descendants, including the measures
        // under "Other Measures", each receiving the measure index.
        BroadcastMessage("PlayAll", i, SendMessageOptions.DontRequireReceiver);
    }

    #endregion Event Handlers & Overrides

    #region Accessors 

    public virtual int currentMeasure {
        get {
            return _currentMeasure;
        }

        set {
            Measure measure = null;

            // No change when there are no measures or the raw value equals the current index.
            if(measures.Length == 0 || _currentMeasure == value)
                return;

            // The old index is clamped before use, and its measure is moved under "Other Measures"
            // and hidden. The new value is then clamped too. For example, 12 with 8 measures
            // selects index 7.
            _currentMeasure = Mathf.Clamp(_currentMeasure, 0, measures.Length - 1);

            measure = measures[_currentMeasure];

            if(measure){
                measure.transform.parent = otherMeasureGO.transform;
                measure.HideNotes();
            }
            
            _currentMeasure = Mathf.Clamp(value, 0, measures.Length - 1);

            measure = measures[_currentMeasure];

            if(measure){
                measure.transform.parent = transform;
                measure.ShowNotes();
            }
        }
    }

    public virtual Measure[] measures {
        get {
            // Lazily creates an array of null slots sized to the current total.
            if(_measures == null)
                _measures = new Measure[_totalMeasures];

            return _measures;
        }
    }

    public virtual int totalMeasures {
        get {
            return _totalMeasures;
        }
        
        set{
            if(value == _totalMeasures) return;

            // The array only grows, capped at 200 entries, and existing measures are copied over.
            // A smaller value keeps the array's length and only changes the total.
            if(value > _measures.Length){
                if(value > 200)
                    value = 200;

                Measure[] temp = new Measure[value];

                for(int i = 0; i < _measures.Length; i++){
                    temp[i] = _measures[i];
                }

                _measures = temp;
            }

            // Every empty slot in the whole array gets a new measure placed at the origin and
            // given its index as id.
            for(int i = 0; i < _measures.Length; i++){
                if(_measures[i] == null){
                    GameObject newMeasureGO = (GameObject) Instantiate(MeasureGO, MeasureGO.transform.position, MeasureGO.transform.rotation);
                    newMeasureGO.transform.position = Vector3.zero;
                    newMeasureGO.transform.parent = otherMeasureGO.transform;
                    Measure newMeasure = ((Measure) newMeasureGO.GetComponent(typeof(Measure)));

                    newMeasure.id = i;
                    _measures[i] = newMeasure;
                }
            }

            _totalMeasures = value; 
        }
    }

    public virtual GameObject otherMeasureGO {
        get {
            // Unity's null check treats a destroyed object as missing, so the container is
            // recreated in that case.
            if(!_otherMeasureGO){
                _otherMeasureGO = new GameObject("Other Measures");
                _otherMeasureGO.transform.parent = transform;
            }

            return _otherMeasureGO;
        }
    }

    public virtual int savedMeasures {
        get {
            // This is the array length, which can exceed totalMeasures until CullExtraMeasures
            // trims it.
            return _measures == null ? 0 : _measures.Length;
        }
    }

    public virtual MetronomeBgm metronome {
        get {
            if(!_metronome)
                _metronome = (MetronomeBgm) gameObject.GetComponent("MetronomeBgm");
            
            return _metronome;
        }
    }

    public virtual int numNotes {
        get
        {
            if(_numNotes < 0){
                _numNotes = 0;

                int i = 0;
                Measure[] allMeasures = measures;

                // Example: measures with 4, 0 and 6 child objects give 10 notes. The result is
                // cached until _numNotes is reset below zero.
                for(int j = allMeasures.Length; i < j; i++){
                    Measure measure = allMeasures[i];
                    _numNotes += measure.transform.childCount;
                }
            }

            return _numNotes;
        }
    }

    #endregion Accessors/
}
