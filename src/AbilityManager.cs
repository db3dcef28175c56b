/*
 * Plays an ability as a set of timed visual and audio effects in a battle scene. ExecuteAbility
 * binds the self and opponent slots to the player or enemy objects for the turn. QueueActions then
 * starts one coroutine per action, all at once, and each waits its own startTime. Each coroutine
 * finds its target through the Get helpers, which read those slots, and ends by calling
 * OnActionExecuted. When the finished count reaches the action count, the busy flag clears and the
 * caller's callback runs; while an ability is playing, new ones are refused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;

public class AbilityManager : MonoBehaviour
{

    /// <summary>
    /// Guards against overlapping abilities: ExecuteAbility sets it, and only OnActionExecuted
    /// clears it, once every action has finished.
    /// </summary>
    private bool isExecutingAbility = false;
    /// <summary>
    /// Signature of the completion callback passed to ExecuteAbility.
    /// </summary>
    public delegate void ExecutionOver();

    [Header("Battleground Elements")]
    public Transform playerTransform;
    public Transform enemyTransform;
    public Transform backgroundTransform;
    public Transform foregroundTransform;
    public Transform battlegroundTransform;

    /// <summary>
    /// Parent for idle pooled sprite renderers and for world-space sprite sheets and particles, so
    /// these do not follow a moving target.
    /// </summary>
    public Transform spritePoolParent;

    public SpriteRenderer playerSprite;
    public SpriteRenderer enemySprite;
    public SpriteRenderer backgroundSprite;
    public SpriteRenderer foregroundSprite;

    public Animation playerAnimation;
    public Animation enemyAnimation;
    public Animation backgroundAnimation;
    public Animation foregroundAnimation;
    public Animation battlegroundAnimation;

    /// <summary>
    /// Lent out by GetAudioSource: a source counts as free while its clip is null, and
    /// ExecuteAudioAction clears the clip when it is done.
    /// </summary>
    public AudioSource[] audioSourcePool;
    /// <summary>
    /// Lent out by GetSpriteRenderer: a renderer counts as free while its GameObject is inactive.
    /// </summary>
    public SpriteRenderer[] spriteSheetPool;

    public OverlayScroll playerOverlay;
    public OverlayScroll enemyOverlay;
    public OverlayScroll backgroundOverlay;
    public OverlayScroll foregroundOverlay;

    /// <summary>
    /// The self and opponent fields alias the player or enemy fields, chosen per turn by
    /// ExecuteAbility; actions aimed at self or opponent resolve through them.
    /// </summary>
    private Transform selfTransform;
    private Transform opponentTransform;

    private SpriteRenderer selfSprite;
    private SpriteRenderer opponentSprite;

    private Animation selfAnimation;
    private Animation opponentAnimation;

    private OverlayScroll selfOverlay;
    private OverlayScroll opponentOverlay;

    /// <summary>
    /// Local positions captured in Awake. Shake actions jitter around these and put the target back
    /// on them, so a target moved elsewhere later snaps back to its Awake position.
    /// </summary>
    private Vector3 playerTLocalPos;
    private Vector3 enemyTLocalPos;
    private Vector3 selfTLocalPos;
    private Vector3 opponentTLocalPos;
    private Vector3 backgroundTLocalPos;
    private Vector3 foregroundTLocalPos;
    private Vector3 battlegroundTLocalPos;


    /// <summary>
    /// Number of finished actions in the current ability; OnActionExecuted compares it against
    /// ability.actions.Count.
    /// </summary>
    private int totalActionExecuted=0;
    private Ability ability;
    public ExecutionOver OnExecutionOver;

    /// <summary>
    /// GetParticleSystem also reads this to mirror particle offsets on the enemy's turn.
    /// </summary>
    private bool isPlayersTurn;

    public MusicManager musicManager;
    /// <summary>
    /// Records resting local positions before any shake can move them; every transform referenced
    /// here must be assigned, or reading it throws.
    /// </summary>
    private void Awake()
    {
        playerTLocalPos = playerTransform.localPosition;
        enemyTLocalPos = enemyTransform.localPosition;
        backgroundTLocalPos = backgroundTransform.localPosition;
        foregroundTLocalPos = foregroundTransform.localPosition;
        battlegroundTLocalPos = battlegroundTransform.localPosition;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Returns false and changes nothing if an ability is already running. Otherwise it stores the
    /// ability and callback, binds the turn's slots, starts every action and returns true.
    /// Completion is reported only through OnExecutionOver, never through the return value.
    /// </summary>
    public bool ExecuteAbility(Ability ability, ExecutionOver OnExecutionOver,bool isPlayersTurn)
    {
        if (isExecutingAbility)
            return false;
        this.ability = ability;
        this.OnExecutionOver = OnExecutionOver;
        this.isPlayersTurn = isPlayersTurn;
        totalActionExecuted = 0;

        // On the player's turn self is the player; otherwise the roles swap, so one ability asset
        // works for either side.
        if (isPlayersTurn)
        {
            selfTransform = playerTransform;
            opponentTransform = enemyTransform;

            selfTLocalPos = playerTLocalPos;
            opponentTLocalPos = enemyTLocalPos;

            selfSprite = playerSprite;
            opponentSprite = enemySprite;

            selfAnimation = playerAnimation;
            opponentAnimation = enemyAnimation;

            selfOverlay = playerOverlay;
            opponentOverlay = enemyOverlay;
        }
        else
        {
            selfTransform = enemyTransform;
            opponentTransform = playerTransform;

            selfTLocalPos = enemyTLocalPos;
            opponentTLocalPos = playerTLocalPos;

            selfSprite = enemySprite;
            opponentSprite = playerSprite;

            selfAnimation = enemyAnimation;
            opponentAnimation = playerAnimation;

            selfOverlay = enemyOverlay;
            opponentOverlay = playerOverlay;
        }

        // The flag is raised before any coroutine starts, so a call made during queueing is
        // already refused.
        isExecutingAbility = true;
        QueueActions();
        // An ability with no actions starts no coroutine, so it finishes here.
        if (ability.actions.Count == 0)
            OnActionExecuted();

        return true;
    }


    /// <summary>
    /// Starts all actions together, so list order does not set screen order; only each action's
    /// startTime does. A coroutine runs synchronously up to its first yield, so work done before
    /// the first wait (particle instantiation, overlay Init) happens during this call.
    /// </summary>
    private void QueueActions()
    {
        for(int i=0;i<ability.actions.Count; i++)
        {
            switch (ability.actions[i].actionType)
            {
                case Action.ActionType.shake: StartCoroutine(ExecuteShakeAction(ability.actions[i])); break;
                case Action.ActionType.flash: StartCoroutine(ExecuteFlashAction(ability.actions[i])); break;
                case Action.ActionType.audio: StartCoroutine(ExecuteAudioAction(ability.actions[i])); break;
                case Action.ActionType.particle:StartCoroutine(ExecuteParticleAction(ability.actions[i])); break;
                case Action.ActionType.legacyAnimation: StartCoroutine(ExecuteLegacyAnimAction(ability.actions[i])); break;
                case Action.ActionType.spriteAnimation: StartCoroutine(ExecuteSpriteAnimAction(ability.actions[i])); break;
                case Action.ActionType.spriteOverlay: StartCoroutine(ExecuteSpriteOverlayAction(ability.actions[i])); break;
            }
        }
    }


    /// <summary>
    /// Jitters the target's local position every frame around its Awake position, then restores it.
    /// </summary>
    private IEnumerator ExecuteShakeAction(Action action)
    {
        yield return new WaitForSeconds(action.startTime);

        float elapsedTime = 0;

        Transform targetTransform = GetTargetTransform(action);
        Vector3 localPos = GetTargetTLocalPos(action);

        Vector2 shakeDirection = Vector2.zero;
        switch (action.shakeType)
        {
            case Action.ShakeType.horizontal: shakeDirection = new Vector2(1,0); break;
            case Action.ShakeType.vertical: shakeDirection= new Vector2(0, 1); break;
            case Action.ShakeType.both: shakeDirection = new Vector2(1, 1); break;
        }

        float currentShakeIntensity = action.shakeIntensity;

        while (elapsedTime < action.totalTime)
        {
            // Each axis gets its own random offset in -1..1, scaled by intensity; the direction
            // vector zeroes any axis that should stay still, and z stays 0.
            Vector3 localOffset = new Vector3(shakeDirection.x * Random.Range(-1f, +1f), shakeDirection.y * Random.Range(-1f, +1f),0)* currentShakeIntensity;
            targetTransform.localPosition = localPos + localOffset;
            yield return null;
            elapsedTime += Time.deltaTime;
            // Lerp clamps its factor to 0..1, so intensity stays full until less than
            // shakeFadeOutTime remains and then falls to zero. With totalTime 1, shakeFadeOutTime
            // 0.25 and 0.9 s elapsed, the factor is 0.1/0.25 = 0.4, which gives 40% intensity.
            if (action.shakeFadeOutTime > 0)
                currentShakeIntensity = Mathf.Lerp(0, action.shakeIntensity,(action.totalTime-elapsedTime)/action.shakeFadeOutTime);
        }
        // Puts the target exactly back on the captured position so no random offset is left
        // behind.
        targetTransform.localPosition = localPos;
        yield return null;
        OnActionExecuted();
    }

    /// <summary>
    /// Pulses the target sprite's tint between white and targetColor totalFlash times.
    /// </summary>
    private IEnumerator ExecuteFlashAction(Action action)
    {
        yield return new WaitForSeconds(action.startTime);

        SpriteRenderer targetSprite = GetTargetSprite(action);
        // A totalFlash of 0 or less skips the loop, and the action finishes right after its start
        // delay.
        int iterations = action.totalFlash;
        while (iterations > 0)
        {
            float elapsedTime;

            if (action.flashFadeInTime > 0)
            {
                 elapsedTime = 0;
                // elapsedTime advances before the lerp, so the first frame already shows part of
                // the fade, and on the last frame the factor reaches or passes 1, which Lerp
                // clamps.
                while (elapsedTime < action.flashFadeInTime)
                {
                    elapsedTime += Time.deltaTime;
                    targetSprite.color = Color.Lerp(Color.white, action.targetColor, elapsedTime / action.flashFadeInTime);
                    yield return null;
                }
            }
            // Snaps to the peak colour whether or not a fade-in ran.
            targetSprite.color = action.targetColor;

            if (action.flashPeakHoldTime > 0)
                yield return new WaitForSeconds(action.flashPeakHoldTime);

            if (action.flashFadeOutTime > 0)
            {
                elapsedTime = 0;
                while (elapsedTime < action.flashFadeOutTime)
                {
                    elapsedTime += Time.deltaTime;
                    targetSprite.color = Color.Lerp(action.targetColor,Color.white, elapsedTime / action.flashFadeOutTime);
                    yield return null;
                }
            }
            targetSprite.color = Color.white;

            iterations--;
            // The interval is waited only between pulses: totalFlash 3 gives two intervals and
            // none after the last pulse.
            if (action.flashIntervalTime > 0 && iterations > 0)
                yield return new WaitForSeconds(action.flashIntervalTime);

        }

        yield return null;
        OnActionExecuted();
    }

    /// <summary>
    /// Plays a clip on a pooled source, either once or looped with volume fades, then releases the
    /// source back to the pool.
    /// </summary>
    private IEnumerator ExecuteAudioAction(Action action)
    {
        yield return new WaitForSeconds(action.startTime);

        // Takes the first source with no clip; if every source is busy, it falls back to index 0,
        // which another action may still be using.
        AudioSource targetAudioSource = GetAudioSource();
        targetAudioSource.clip = action.audioClip;
        switch (action.audioType)
        {
            case Action.AudioType.playonce:
                {
                    targetAudioSource.loop = false;
                    targetAudioSource.volume = musicManager.maxAbilityVolume;
                    targetAudioSource.Play();
                    // playonce waits for the clip's full length and ignores totalTime and the fade
                    // fields.
                    yield return new WaitForSeconds(targetAudioSource.clip.length);
                }
                break;
            // The loop case fades in, holds, then fades out, and the hold lasts totalTime minus
            // both fades. With totalTime 3, fade-in 0.5 and fade-out 1, volume holds at
            // maxAbilityVolume for 1.5 s.
            case Action.AudioType.loop:
                {
                    targetAudioSource.loop = true;
                    targetAudioSource.Play();
                    float elapsedTime = 0;
                    while (action.audioFadeInTime > 0 && elapsedTime < action.audioFadeInTime)
                    {
                        elapsedTime += Time.deltaTime;
                        targetAudioSource.volume = Mathf.Lerp(0,musicManager.maxAbilityVolume, elapsedTime / action.audioFadeInTime);
                        yield return null;
                    }
                    targetAudioSource.volume = musicManager.maxAbilityVolume;
                    yield return new WaitForSeconds(action.totalTime- (action.audioFadeInTime+action.audioFadeOutTime));

                     elapsedTime = 0;
                    while (action.audioFadeOutTime > 0 && elapsedTime < action.audioFadeOutTime)
                    {
                        elapsedTime += Time.deltaTime;
                        targetAudioSource.volume = Mathf.Lerp(musicManager.maxAbilityVolume,0, elapsedTime / action.audioFadeOutTime);
                        yield return null;
                    }
                    targetAudioSource.volume = 0;
                    targetAudioSource.Stop();
                }
                break;
        }
        // A null clip marks the source free for GetAudioSource; volume and loop go back to
        // defaults for the next action that takes it.
        targetAudioSource.clip = null;
        targetAudioSource.volume = 1f;
        targetAudioSource.loop = false;

        yield return null;
        OnActionExecuted();
    }

    /// <summary>
    /// Spawns a fresh copy of the particle prefab, plays it once or with continuous emission, then
    /// destroys it.
    /// </summary>
    private IEnumerator ExecuteParticleAction(Action action)
    {
        // Instantiated before the wait, so the stopped copy exists from the moment the ability
        // starts.
        ParticleSystem targetParticleSystem = GetParticleSystem(action);
        yield return new WaitForSeconds(action.startTime);
        switch (action.particleMode)
        {
            case Action.ParticleMode.playonce:
                {
                    targetParticleSystem.Play();
                    yield return new WaitForSeconds(action.totalTime);
                }; break;
            case Action.ParticleMode.continuous:
                {
                    targetParticleSystem.Play();
                    // The emission module is a handle onto the live system, so setting enabled
                    // through it takes effect on the system.
                    var emi = targetParticleSystem.emission;
                    emi.enabled = true;
                    // A negative totalTime is treated as zero. After emission is switched off, the
                    // one-second wait lets the remaining particles play out before the action
                    // counts as done.
                    yield return new WaitForSeconds(Mathf.Max(action.totalTime, 0));
                    emi = targetParticleSystem.emission;
                    emi.enabled = false;
                    yield return new WaitForSeconds(1);
                }; break;
        }

        // The object is destroyed two seconds later; the action completes without waiting for
        // that.
        Destroy(targetParticleSystem.gameObject, 2);
        yield return null;
        OnActionExecuted();

    }

    /// <summary>
    /// Plays a legacy clip on the target under a temporary name, then stops and removes it after
    /// one clip length.
    /// </summary>
    private IEnumerator ExecuteLegacyAnimAction(Action action)
    {
      
        yield return new WaitForSeconds(action.startTime);
        
        Animation targetAnim = GetTargetAnimation(action);
        
        targetAnim.AddClip(action.animationClip, "actionClip");

        targetAnim.Play("actionClip");
        // Waits exactly one clip length whatever the clip's wrap mode, so a looping clip stops
        // after one cycle.
        yield return new WaitForSeconds(action.animationClip.length);
        targetAnim.Stop();
        targetAnim.RemoveClip("actionClip");
        yield return null;
        OnActionExecuted();
    }

    /// <summary>
    /// Steps a pooled renderer through the sprite list at spriteAnimFPS, then returns the renderer
    /// to the pool.
    /// </summary>
    private IEnumerator ExecuteSpriteAnimAction(Action action)
    {
        yield return new WaitForSeconds(action.startTime);

        SpriteRenderer spriteSheet = GetSpriteRenderer(action);

        int currentFrame = 0;
        // The frame count is list length times spriteAnimLoops, which may be fractional: 4 sprites
        // with 1.5 loops show 6 frames (0,1,2,3,0,1), with the modulo wrapping the index. An empty
        // list shows nothing.
        while (currentFrame < action.spriteSheet.Count*action.spriteAnimLoops)
        {
            spriteSheet.sprite = action.spriteSheet[currentFrame % action.spriteSheet.Count];
            currentFrame++;

            // spriteAnimFPS is an int, and 1f keeps the division in floating point: 12 fps waits
            // about 0.083 s per frame.
            yield return new WaitForSeconds(1f / action.spriteAnimFPS);

        }


        // GetSpriteRenderer checks the inactive state, so deactivating frees this renderer; the
        // new parent puts it back under the pool.
        spriteSheet.sprite = null;
        spriteSheet.gameObject.SetActive(false);
        spriteSheet.transform.parent = spritePoolParent;

        yield return null;
        OnActionExecuted();
    }

    /// <summary>
    /// Fades a scrolling overlay in, holds it, fades it out, then stops the scroll.
    /// </summary>
    private IEnumerator ExecuteSpriteOverlayAction(Action action)
    {

        OverlayScroll targetOverlay = GetOverlayScroll(action);
        // Init runs during QueueActions, before the start delay; scrolling begins only after the
        // delay.
        targetOverlay.Init(action);
        yield return new WaitForSeconds(action.startTime);
        targetOverlay.StartScroll();

        // White with zero alpha, so with a white overlayColor the fades change only transparency.
        Color blank = new Color(1, 1, 1, 0);
        float elapsedTime;
        if (action.overlayFadeInTime > 0)
        {
            elapsedTime = 0;
            while (elapsedTime < action.overlayFadeInTime)
            {
                elapsedTime += Time.deltaTime;
                targetOverlay.UpdateColor(Color.Lerp(blank, action.overlayColor, elapsedTime / action.overlayFadeInTime));
                yield return null;
            }
        }
            targetOverlay.UpdateColor(action.overlayColor);

        // The hold is totalTime minus both fades: totalTime 2 with 0.5 in and 0.5 out holds for 1
        // s.
        yield return new WaitForSeconds(action.totalTime-(action.overlayFadeInTime+action.overlayFadeOutTime));
        if (action.overlayFadeOutTime > 0)
        {
            elapsedTime = 0;
            while (elapsedTime < action.overlayFadeOutTime)
            {
                elapsedTime += Time.deltaTime;
                targetOverlay.UpdateColor(Color.Lerp(action.overlayColor,blank , elapsedTime / action.overlayFadeOutTime));
                yield return null;
            }
        }

        targetOverlay.UpdateColor(blank);
        targetOverlay.StopScroll();
        yield return null;
        OnActionExecuted();
    }

    /// <summary>
    /// Each action coroutine calls this once, and ExecuteAbility calls it once directly for an
    /// empty ability. State is reset before the callback runs, so the callback can start the next
    /// ability at once.
    /// </summary>
    private void OnActionExecuted()
    {
        totalActionExecuted++;
        // The >= also covers an empty ability: one direct call makes the count 1, which is >= 0.
        if (totalActionExecuted >= ability.actions.Count)
        {
            Debug.Log("OnAbilityExecuted");
            ability = null;
            totalActionExecuted = 0;
            isExecutingAbility = false;
            if(OnExecutionOver!=null)
                OnExecutionOver();
        }
    }


    //Just utilities
    private Transform GetTargetTransform(Action action)
    {
        // Self and opponent resolve through the turn's slots; the final return is reached only for
        // a value outside the five cases.
        switch (action.targetObject)
        {
            case Action.TargetObject.self: return selfTransform;
            case Action.TargetObject.opponent: return opponentTransform;
            case Action.TargetObject.background: return backgroundTransform;
            case Action.TargetObject.foreground: return foregroundTransform;
            case Action.TargetObject.battleground: return battlegroundTransform;
        }
        return selfTransform;
    }

    private Vector3 GetTargetTLocalPos(Action action)
    {
        // Must map targets the same way as GetTargetTransform, since a shake pairs the transform
        // from there with the base position from here.
        switch (action.targetObject)
        {
            case Action.TargetObject.self: return selfTLocalPos;
            case Action.TargetObject.opponent: return opponentTLocalPos;
            case Action.TargetObject.background: return backgroundTLocalPos;
            case Action.TargetObject.foreground: return foregroundTLocalPos;
            case Action.TargetObject.battleground: return battlegroundTLocalPos;
        }
        return selfTLocalPos;
    }
        private SpriteRenderer GetTargetSprite(Action action)
    {
        // Battleground has no sprite field here, so it resolves to the background sprite.
        switch (action.targetObject)
        {
            case Action.TargetObject.self: return selfSprite;
            case Action.TargetObject.opponent: return opponentSprite;
            case Action.TargetObject.background: return backgroundSprite;
            case Action.TargetObject.foreground: return foregroundSprite;
            case Action.TargetObject.battleground: return backgroundSprite;
        }

        return selfSprite;
    }

    private Animation GetTargetAnimation(Action action)
    {
        switch (action.targetObject)
        {
            case Action.TargetObject.self: return selfAnimation;
            case Action.TargetObject.opponent: return opponentAnimation;
            case Action.TargetObject.background: return backgroundAnimation;
            case Action.TargetObject.foreground: return foregroundAnimation;
            case Action.TargetObject.battleground: return battlegroundAnimation;
        }

        return selfAnimation;
    }

    /// <summary>
    /// A linear scan; with an empty pool array, the fallback index throws.
    /// </summary>
    private AudioSource GetAudioSource()
    {
        for(int i=0;i<audioSourcePool.Length; i++)
        {
            if (audioSourcePool[i].clip == null)
                return audioSourcePool[i];
        }
        return audioSourcePool[0];
    }

    /// <summary>
    /// Lends the first inactive renderer, scaled by spriteAnimScale and placed at spriteAnimOffset
    /// inside the target. For world space it then moves under the pool parent; setting
    /// transform.parent keeps world position, so the sprite stays where it spawned instead of
    /// following the target.
    /// </summary>
    private SpriteRenderer GetSpriteRenderer(Action action)
    {
        for(int i=0;i<spriteSheetPool.Length; i++)
        {
            if (!spriteSheetPool[i].gameObject.activeSelf)
            {
                spriteSheetPool[i].transform.localScale = new Vector3(action.spriteAnimScale.x,action.spriteAnimScale.y,1);
                spriteSheetPool[i].transform.parent = GetTargetTransform(action);
                spriteSheetPool[i].transform.localPosition = new Vector3(action.spriteAnimOffset.x, action.spriteAnimOffset.y, 0);
                spriteSheetPool[i].gameObject.SetActive(true);

                switch (action.simulationSpace)
                {
                    case Action.SimulationSpace.world:
                        spriteSheetPool[i].transform.parent = spritePoolParent;break;
                }
                
                return spriteSheetPool[i];
            }
        }
        // If no renderer is free, index 0 is returned as it stands, without the placement above.
        return spriteSheetPool[0];
    }

    private ParticleSystem GetParticleSystem(Action action)
    {
     
        ParticleSystem targetParticleSystem;
       
       
        Transform tParent = GetTargetTransform(action);
        targetParticleSystem = Instantiate(action.particleSystem);
        targetParticleSystem.Stop();
        targetParticleSystem.transform.parent = tParent;
        // The enemy faces the other way, so its x offset is mirrored: (2, 1) becomes (-2, 1) on
        // the enemy's turn.
        if (isPlayersTurn)
            targetParticleSystem.transform.localPosition = new Vector3( action.particleOffset.x,action.particleOffset.y,0);
        else
            targetParticleSystem.transform.localPosition = new Vector3((-action.particleOffset.x), action.particleOffset.y, 0);

        // Aims at the opponent: Atan2 gives the angle from the spawn point to the opponent, and
        // the system is rotated by it about its own forward axis after being unparented.
        if (action.targetObject == Action.TargetObject.self && action.directTowardsOpponent)
        {
            targetParticleSystem.transform.parent = null;
            Vector3 dif = opponentTransform.position - targetParticleSystem.transform.position;
            float rotation_z = Mathf.Atan2(dif.y, dif.x) * Mathf.Rad2Deg;
            targetParticleSystem.transform.rotation = Quaternion.AngleAxis(rotation_z, targetParticleSystem.transform.forward);
        }

        // Sets the final parent: the pool parent for world space, so the system stays put while
        // the target moves, or else the target. World position is kept either way.
        switch (action.simulationSpace)
        {
            case Action.SimulationSpace.world:
                targetParticleSystem.transform.parent = spritePoolParent; break;
            default:
                targetParticleSystem.transform.parent = tParent; break;
        }

        return targetParticleSystem;
    }


    /// <summary>
    /// Same mapping as the other getters, with battleground again resolving to the background
    /// overlay; the starting value covers values outside the listed cases.
    /// </summary>
    private OverlayScroll GetOverlayScroll(Action action)
    {
        var targetOverlay = selfOverlay;
        switch (action.targetObject)
        {
            case Action.TargetObject.self:
                targetOverlay = selfOverlay; break;

            case Action.TargetObject.opponent:
                targetOverlay = opponentOverlay; break;

            case Action.TargetObject.background:
                targetOverlay = backgroundOverlay; break;

            case Action.TargetObject.foreground:
                targetOverlay = foregroundOverlay; break;

            case Action.TargetObject.battleground:
                targetOverlay = backgroundOverlay; break;
        }

        return targetOverlay;
    }
}
