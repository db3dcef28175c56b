/*
 * Serializable description of one effect step in an ability. It holds a type, timing and target
 * shared by all types, plus groups of fields that only the matching AbilityManager coroutine
 * reads. The constructor derives the display name, label colour and icon name from the type index,
 * and Clone makes a separate copy of an action.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


[Serializable]
public class Action
{
    public ActionType actionType;
    /// <summary>
    /// Icon names indexed by action type modulo seven; with seven types, each type gets its own
    /// entry in enum order.
    /// </summary>
    private string[] abilityIcons = { "Transform Icon", "PreTextureRGB", "Particle Effect", "preAudioAutoPlayOff", "Animation Icon", "Sprite Icon", "SpriteMask Icon" };
    public string icon;
    public string actionName;
    /// <summary>
    /// Indexed by action type modulo its length; the eight colours wrap, so type 8 would reuse the
    /// first.
    /// </summary>
    private Color[] colorPalette = { new Color(252f/255f, 92f/255f, 101f/255f),
        new Color(253f / 255f, 150f / 255f, 68f / 255f),
        new Color(254f / 255f, 211f / 255f, 48f / 255f),
        new Color(43f / 255f, 203f / 255f, 186f / 255f),
        new Color(69f / 255f, 170f / 255f, 242f / 255f),
        new Color(38f / 255f, 222f / 255f, 129f / 255f),
        new Color(75f / 255f, 123f / 255f, 236f / 255f),
        new Color(255f / 255f, 184f / 255f, 184f / 255f)


    };
    /// <summary>
    /// labelColor, icon and actionName are display data set by the constructor; AbilityManager
    /// reads none of them.
    /// </summary>
    public Color labelColor;
    /// <summary>
    /// Seconds after the ability starts before this action begins; actions run in parallel, so this
    /// alone orders them.
    /// </summary>
    public float startTime;
    public TargetObject targetObject;
    public SimulationSpace simulationSpace;
    /// <summary>
    /// Duration for shakes, particles, looped audio and overlays; flashes, one-shot audio, legacy
    /// animation and sprite animation take their length from their own fields.
    /// </summary>
    public float totalTime;

    //Shake Action
    public ShakeType shakeType;
    public float shakeIntensity;
    /// <summary>
    /// Seconds at the end of totalTime over which shake intensity falls to zero; 0 keeps full
    /// intensity throughout.
    /// </summary>
    public float shakeFadeOutTime;

    //Particle System
    public ParticleSystem particleSystem;
    public Vector2 particleOffset;
    public ParticleMode particleMode;
    public bool directTowardsOpponent;
    //Flash Effect
    public Color targetColor = Color.white;
    public float flashFadeInTime;
    public float flashFadeOutTime;
    public float flashPeakHoldTime;
    public float flashIntervalTime;
    /// <summary>
    /// Number of flash pulses, one by default.
    /// </summary>
    public int totalFlash = 1;

    //Audio Source
    public AudioClip audioClip;
    public float audioFadeInTime;
    public float audioFadeOutTime;
    public AudioType audioType;

    //Animation Clip
    public AnimationClip animationClip;

    //Sprite Anim
    public List<Sprite> spriteSheet;
    public Vector2 spriteAnimScale;
    public Vector2 spriteAnimOffset;
    /// <summary>
    /// Used as 1/spriteAnimFPS seconds per frame.
    /// </summary>
    public int spriteAnimFPS = 1;
    /// <summary>
    /// A float, so the last loop can be partial.
    /// </summary>
    public float spriteAnimLoops = 1;

    //Sprite Overlay
    public Sprite overlaySprite;
    public float overlayFadeInTime;
    public float overlayFadeOutTime;
    public float overlaySpeed;
    public OverlayDirection overlayDirection;
    public Color overlayColor=Color.white;
    /// <summary>
    /// type is taken as an ActionType index; the palette and icon lookups use modulo on it.
    /// </summary>
    public Action(int type)
    {
        actionName = ((ActionType)type).ToString();
        actionType = (ActionType)type;
        labelColor = colorPalette[type % colorPalette.Length];
        icon = abilityIcons[type % abilityIcons.Length];
        spriteSheet = new List<Sprite>();
    }

    /// <summary>
    /// Built through the constructor, which sets the icon and a fresh list; the sprite list is
    /// refilled item by item, so the clone's list is separate but holds the same Sprite assets.
    /// Clips and prefabs are shared references.
    /// </summary>
    public Action Clone()
    {
        Action clone = new Action((int)this.actionType);

        clone.actionName = this.actionName;
        clone.labelColor = this.labelColor;
        clone.startTime = this.startTime;
        clone.targetObject = this.targetObject;
        clone.simulationSpace = this.simulationSpace;
        clone.totalTime = this.totalTime;

        clone.audioClip = this.audioClip;
        clone.audioFadeInTime = this.audioFadeInTime;
        clone.audioFadeOutTime = this.audioFadeOutTime;
        clone.audioType = this.audioType;

        clone.directTowardsOpponent = this.directTowardsOpponent;
        clone.particleSystem = this.particleSystem;
        clone.particleOffset = this.particleOffset;
        clone.particleMode = this.particleMode;

        clone.targetColor = this.targetColor;

        clone.flashFadeInTime = this.flashFadeInTime;
        clone.flashFadeOutTime = this.flashFadeOutTime;
        clone.flashPeakHoldTime = this.flashPeakHoldTime;
        clone.flashIntervalTime = this.flashIntervalTime;
        clone.totalFlash = this.totalFlash;

        clone.shakeType = this.shakeType;
        clone.shakeIntensity = this.shakeIntensity;
        clone.shakeFadeOutTime = this.shakeFadeOutTime;


        clone.animationClip = this.animationClip;


        //Clone spriteSheet sprite list
        clone.spriteSheet = new List<Sprite>();
        for (int i = 0; i < this.spriteSheet.Count; i++)
        {
            clone.spriteSheet.Add(this.spriteSheet[i]);
        }
        clone.spriteAnimScale = this.spriteAnimScale;
        clone.spriteAnimOffset = this.spriteAnimOffset;
        clone.spriteAnimFPS = this.spriteAnimFPS;
        clone.spriteAnimLoops = this.spriteAnimLoops;

       
        clone.overlaySprite = this.overlaySprite;
        clone.overlayFadeInTime = this.overlayFadeInTime;
        clone.overlayFadeOutTime = this.overlayFadeOutTime;
        clone.overlaySpeed = this.overlaySpeed;
        clone.overlayDirection = this.overlayDirection;
        clone.overlayColor = this.overlayColor;
        return clone;
    }

    /// <summary>
    /// Unity stores enum fields by numeric value, so reordering these would change the meaning of
    /// actions already saved; ActionType order also drives the palette and icon lookups.
    /// </summary>
    public enum ActionType
    {
        shake, flash, particle, audio, legacyAnimation,spriteAnimation,spriteOverlay
    }

    public enum SimulationSpace
    {
        world, local
    }

    public enum ShakeType
    {
        horizontal, vertical, both
    }

    public enum TargetObject
    {
        background, foreground, self, opponent, battleground
    }

    public enum ParticleMode
    {
        playonce, continuous
    }
    public enum AudioType
    {
        playonce, loop
    }

    public enum OverlayDirection
    {
        horizontal, vertical
    }

}
