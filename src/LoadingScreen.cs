/*
 * Runs the loading screen. Awake adds the transition component named by loadingScreenTransition,
 * shows the current level's item and resets the name to FadeIn. Start waits one second, then loads
 * the level's scene in the background at low priority.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class LoadingScreen : MonoBehaviour
{
    public GameObject levelSelectItem;
    
    public AsyncOperation async;
    
    public LoadingScreen()
    {
    }
    
    [NonSerialized()]
    public static string loadingScreenTransition = "FadeIn";
    
    public virtual void Awake()
    {
        // The component is added by its type name as a string.
        gameObject.AddComponent(loadingScreenTransition);
        Note.first = true;
        LevelData level = Levels.GetInstance().currentLevel;
        LevelSelectItem item = (LevelSelectItem)levelSelectItem.GetComponent(typeof(LevelSelectItem));
        item.Create(level);
        item.LoopProgress();
        item.ChangeRenderer(true);
        item.RemoveProgress();
        // Only the FadeIn transition gets this second LoopProgress call.
        if (loadingScreenTransition == "FadeIn")
        {
            item.LoopProgress();
        }
        loadingScreenTransition = "FadeIn";
    }
    
    public virtual void StartAnimation()
    {
        LevelSelectItem item = (LevelSelectItem)levelSelectItem.GetComponent(typeof(LevelSelectItem));
        item.LoopProgress();
    }
    
    public virtual IEnumerator Start()
    {
        // The scene load begins only after this one-second pause.
        yield return new WaitForSeconds(1);
        string sceneToLoad = Levels.GetInstance().currentLevel.sceneToLoad;
        Debug.Log("Loading " + sceneToLoad);
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        async = Application.LoadLevelAsync(sceneToLoad);
        // Yielding the AsyncOperation resumes this coroutine when the load has finished.
        yield return async;
    }
}
