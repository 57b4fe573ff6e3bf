/*
 * Spawns a callout at a hit note's position and gives it a material chosen by the note's hit type.
 * It then tints that material with the level's two colours, which are cached in Start, so
 * Level.instance must exist before this component starts.
 */
using System;
using UnityEngine;

[Serializable]
public class DisplayHitCallout : MonoBehaviour
{
    public GameObject calloutPrefab;
    public Material missMaterial;
    public Material niceMaterial;
    public Material perfectMaterial;
    
    private Color _primaryColor;
    private Color _secondaryColor;

    #region Event Handlers
    public virtual void Start()
    {
        _primaryColor = Level.instance.primaryColor;
        _secondaryColor = Level.instance.secondaryColor;
    }
    #endregion EventHandlers

    #region Public Methods

    public virtual void NoteHit(Note note)
    {
        GameObject callout = (GameObject) Instantiate(calloutPrefab, note.transform.position, calloutPrefab.transform.rotation);
        HIT_TYPE hitType = note.hitType;

        // A hit type with no case here, such as CLOSE, keeps the prefab's own material but is
        // still tinted below.
        switch(hitType){
            case HIT_TYPE.MISS:{
                    callout.renderer.sharedMaterial = missMaterial;
                    break;
                }
            case HIT_TYPE.NICE: {
                    callout.renderer.sharedMaterial = niceMaterial;
                    break;
                }
            case HIT_TYPE.PERFECT: {
                    callout.renderer.sharedMaterial = perfectMaterial;
                    break;
                }
        }

        // sharedMaterial is the material asset itself, so these writes recolour every renderer
        // using it, not only this callout. Render queue 3500 draws it after the default
        // transparent queue of 3000.
        callout.renderer.sharedMaterial.SetColor("_Color", _primaryColor);
        callout.renderer.sharedMaterial.SetColor("_SecondColor", _secondaryColor);
        callout.renderer.sharedMaterial.SetFloat("_Amount", Game.gradientAmount);
        callout.renderer.sharedMaterial.renderQueue = 3500;
    }
    #endregion Public Methods
}
