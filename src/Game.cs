/*
 * Runs one play session. Start finds the Board and Level, registers with the level's metronome,
 * loads earlier best scores from PlayerPrefs and starts the board intro. The metronome then calls
 * DownBeat, which advances measures, plays them, spawns pulses and finally runs the levelComplete
 * coroutine that loads the LevelEnd scene. Note hits pass through NoteHit, Score and
 * CalculateScore, which update the counters, the streak, the stored percentages and the static
 * gradientAmount that Pulse and DisplayHitCallout read for their materials.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class Game : Timeable
{
    public GameObject NotePrefab;
    public GameObject PulsePrefab;
    public GameObject perfectFlashPrefab;
    
    /// <summary>
    /// Set in Start. It is also handed to the metronome, and NoteHit reads it to suppress miss
    /// feedback.
    /// </summary>
    [NonSerialized] 
    [SerializeField] public static bool playFromCurrent;

    
    private Board _board;
    private Level _level;
    private MetronomeBgm _metronome;
    private int _currentBeat;
    private int _lastBeat;
    private int _currentMeasure;
    private int _lastMeasure;
    private int _totalMeasures;
    private GameObject _pulseContainer;
    private GameObject _flashContainer;

    [NonSerialized] 
    public static bool isPaused;

    private int _numPerfect;
    private int _numNice;
    private int _numMiss;
    private int _numNotes;
    /// <summary>
    /// Each miss lowers gradientAmount by this amount and each nice or perfect hit raises it,
    /// within 0 to 1. Starting from 1, four misses reach 0, because 1 - 1.2 is clamped to 0.
    /// </summary>
    private float _gradientDelta = 0.3f;
    private float _lastHighScore;
    private float _lastBestPerfect;
    private int _currentStreak;
    private int _bestStreak;

    private float percentPerfect;
    private float percentComplete;

    private LevelData currentLevel;
    private GameParticleEmitter _particleEmitter;

    /// <summary>
    /// Static, so it outlives the scene. For that reason Start resets it to 1.
    /// </summary>
    [NonSerialized]
    public static float gradientAmount = 1;

    #region Event Handlers
    public virtual void Start()
    {
        GameObject boardContainer = GameObject.Find("Board");
        _board = ((Board)(boardContainer.GetComponent("Board")));
        GameObject level = GameObject.Find("Level");
        _level = (Level) level.GetComponent("Level");
        _particleEmitter = (GameParticleEmitter) GetComponent(typeof(GameParticleEmitter));
        _flashContainer = (GameObject) Instantiate(perfectFlashPrefab, perfectFlashPrefab.transform.position, perfectFlashPrefab.transform.rotation);
        
        _metronome = _level.metronome;
        _pulseContainer = new GameObject("Pulses");

        isPaused = false;
        // True only in the editor, when the level asks to play from its current measure and
        // LevelSelect.loaded is false.
        playFromCurrent = (Application.isEditor && _level.playFromCurrent && !LevelSelect.loaded);
        
        if(playFromCurrent){
            _currentMeasure = _level.currentMeasure;
        }
        else{
            // Starting at -1 means the first onMeasureStart steps to measure 0, which triggers
            // levelStart.
            _currentMeasure = _lastMeasure = -1;
        }

        _currentBeat = _lastBeat = 0;
        _totalMeasures = _level.totalMeasures;

        _metronome.playFromCurrent = playFromCurrent;
        _metronome.Register(this);

        _numPerfect = 0;
        _numNice = 0;
        _numMiss = 0;
        _numNotes = _level.numNotes;

        if(_level.artistName != String.Empty)
            BroadcastMessage("SetArtistName", _level.artistName);

        currentLevel = Levels.GetInstance().currentLevel;
        // PlayerPrefs.GetFloat returns 0 for a missing key, so any positive score beats a level's
        // first result.
        _lastHighScore = PlayerPrefs.GetFloat(currentLevel.title);
        _lastBestPerfect = PlayerPrefs.GetFloat(currentLevel.title + "_BestPerfect");
        gradientAmount = 1;
        Tracking.LevelStart(currentLevel);
        StartCoroutine(_board.DoIntro());
    }

    public virtual void StartLevel()
    {
        _metronome.StartMetronome();
        // Plays the current measure at once and emits the first pulse, without waiting for a beat.
        _metronome.PlayMeasure(_currentMeasure);
        DoPulse();
    }

    public virtual void Pause()
    {
        isPaused = true;
        _metronome.Pause();
        _board.Pause();
    }

    public virtual void Play()
    {
        isPaused = false;
        _metronome.Play();
        _board.Resume();
    }

    public virtual void SetMeasure(int num)
    {
        GUIText guiText = (GUIText) gameObject.GetComponentInChildren(typeof(GUIText));
        
        if(guiText && guiText.enabled)
            guiText.text = "Measure " + num;
    }

    public override void DownBeat()
    {
        // A cursor of 0 is treated as the start of a measure. Any other cursor value is handled as
        // a beat.
        if(_metronome.cursor == 0) onMeasureStart();
        else onBeatStart();
    }

    public virtual void levelStart()
    {
        BroadcastMessage("OnLevelStart", null, SendMessageOptions.DontRequireReceiver);
    }

    public virtual IEnumerator levelComplete()
    {
        // Unregistering first stops further DownBeat calls during the two-second wait before the
        // scene changes.
        _metronome.Unregister(this);
        SendLevelComplete();
        Tracking.LevelScore(currentLevel, percentComplete, percentPerfect);
        Tracking.LevelComplete(currentLevel);

        yield return new WaitForSeconds(2);

        Application.LoadLevel("LevelEnd");
    }

    public virtual void SendLevelComplete()
    {
        BroadcastMessage("OnLevelComplete", null, SendMessageOptions.DontRequireReceiver);    
    }

    public virtual void onMeasureStart()
    {
        // Example: with totalMeasures 4, measure 0 broadcasts OnLevelStart, measures 1 to 4 play
        // normally and reaching measure 5 ends the level. Measure 0 skips onBeatStart.
        _lastMeasure = _currentMeasure;
        _currentMeasure++;
        _currentBeat = 0;
        
        _level.PlayMeasure(_currentMeasure);
        SetMeasure(_currentMeasure);
        
        if(_currentMeasure == 0) levelStart();
        else if (_currentMeasure > _totalMeasures) StartCoroutine(levelComplete());
        else onBeatStart();
    }

    public virtual void onBeatStart()
    {
        // A pulse spawns when the cursor is 8 sixteenths before the end of the measure, for every
        // measure except the last. With 16 sixteenths per measure that is cursor 8, halfway
        // through.
        if(_metronome.cursor == _metronome.sixteenthsPerMeasure - 8 && _currentMeasure < _totalMeasures) DoPulse();
    }

    public virtual void DoPulse()
    {
        // Each pulse is a fresh instance kept under the "Pulses" container. It is handed the
        // current measure and the shared metronome and board.
        GameObject pulseObject = (GameObject) Instantiate(PulsePrefab, PulsePrefab.transform.position, PulsePrefab.transform.rotation);
        Pulse p = ((Pulse) pulseObject.GetComponent("Pulse"));
        
        p.name = "Pulse";
        p.transform.parent = _pulseContainer.transform;
        p.measure = _currentMeasure;
        p.metronome = _metronome;
        p.board = _board;
        p.SetColors(_level.primaryColor, _level.secondaryColor);
        p.DoPulse();
    }

    public virtual void FalseHit(Vector3 position)
    {
    }

    public virtual void SpawnNote(NoteSpawner spawner)
    {
        // Takes a note from the pool, places it beside its spawner and lets the note's Init set
        // itself up from the spawner.
        GameObject newNote = ObjectPool.instance.GetObjectForType("Note", false);
        newNote.transform.parent = spawner.transform.parent;
        newNote.SendMessage("Init", spawner);
    }

    public virtual void NoteHit(Note note)
    {
        Vector3 position = note.transform.position;

        // Scoring runs before the effects. Any non-miss hit, including CLOSE, gets the normal
        // particles, while miss feedback is skipped when playing from the current measure.
        Score(note.hitType);

        if(note.hitType != HIT_TYPE.MISS){
            _particleEmitter.NormalEffect(position);

            if(note.hitType == HIT_TYPE.PERFECT){
                _particleEmitter.PerfectEffect(position);
            }
        }
        else if(!playFromCurrent){
            _particleEmitter.MissEffect(position);
            _flashContainer.SendMessage("Flash");
            SfxManager.instance.PlaySound("NoteMiss");
        }

        // When the pool does not take the note back, the note is destroyed instead.
        if(!ObjectPool.instance.PoolObject(note.gameObject))
            Destroy(note.gameObject);
    }

    public virtual void Score(HIT_TYPE hitType)
    {
        switch(hitType){
            case HIT_TYPE.MISS: {
                    _numMiss++;
                    _currentStreak = 0;
                    gradientAmount -= _gradientDelta;
                    break;
                }
            case HIT_TYPE.NICE: {
                    _numNice++;
                    _currentStreak++;
                    gradientAmount += _gradientDelta;
                    break;
                }
            case HIT_TYPE.PERFECT: {
                    _numPerfect++;
                    _currentStreak++;
                    gradientAmount += _gradientDelta;
                    break;
                }
        }

        if(_currentStreak > _bestStreak)
            _bestStreak = _currentStreak;

        CalculateScore();

        // The step is applied first and clamped afterwards. For example, 0.9 + 0.3 becomes 1.
        gradientAmount = Mathf.Clamp(gradientAmount, 0, 1);
    }

    public virtual void CalculateScore()
    {
        int numCorrect = _numNice + _numPerfect;
        // Example: with 20 notes, 12 nice and 5 perfect hits give percentComplete 17/20 = 0.85 and
        // percentPerfect 0.25. A level with zero notes gives NaN or infinity from the float
        // division rather than throwing.
        percentComplete = (float)(numCorrect) / (_level.numNotes);
        percentPerfect = (float)(_numPerfect) / (_level.numNotes);
        LevelData currentLevel = Levels.GetInstance().currentLevel;
        
        PlayerPrefs.SetFloat(currentLevel.title + "_Last", percentComplete);
        PlayerPrefs.SetFloat(currentLevel.title + "_Perfect", percentPerfect);
        // The progress shown is one minus the miss share. For example, 3 misses out of 20 notes
        // show 0.85.
        BroadcastMessage("SetProgressPercent", 1 - (((float)(_numMiss)) / (_level.numNotes)), SendMessageOptions.DontRequireReceiver);

        // The comparison uses the values loaded in Start. Once beaten, the stored best is
        // rewritten after every later scoring call while the current percentage stays above that
        // starting value.
        if(percentComplete > _lastHighScore)
            PlayerPrefs.SetFloat(currentLevel.title, percentComplete);
        
        if(percentPerfect > _lastBestPerfect)
            PlayerPrefs.SetFloat(currentLevel.title + "_BestPerfect", percentPerfect);
            
        
        // The counts are copied into levelenditem's static fields after every scoring call, so
        // they hold the latest totals when the level ends.
        levelenditem.lastNice = _numNice;
        levelenditem.lastPerfect = _numPerfect;
        levelenditem.lastMiss = _numMiss;
        levelenditem.lastTotal = _level.numNotes;
    }
    #endregion Event Handlers
}
