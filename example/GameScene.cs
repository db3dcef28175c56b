/*
 * Assembles every object of the game scene in one pass of Build, using small factory helpers that
 * create a named GameObject under an optional parent, add one component and return it. Build fills
 * the shared MonsterIndex first. It then creates the managers, the world, the cameras, the battle
 * stage, the battle UI and the team screens, wiring each component's fields to objects made
 * earlier, so an object must exist before anything that references it. Some panels share one
 * details subtree. A few non-public fields and MonsterDetailView's Text and Image fields are
 * filled through reflection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game scene in code, as the scene file would: every component of the game, the
/// references the Inspector sets, the prefabs, blank placeholder art and clips, and placeholder
/// data for 151 monsters. Load then wakes the scene.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Length of every per-monster list Build makes. Monster ids run from 1 to this value, so the
    /// list entry at index i belongs to id i + 1.
    /// </summary>
    public const int MonsterCount = 151;

    /// <summary>
    /// Creates the object and attaches it with worldPositionStays false, so x and y are taken
    /// relative to the parent, or to the scene root when parent is null. It then places the object
    /// and only after that sets the active flag. z is always 0, and every other helper builds on
    /// this one.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// The component is added after the active flag is set, so a component made with active false
    /// sits on an inactive object from the start.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component =>
        Obj(name, parent, active).AddComponent<T>();

    static Text Txt(string name, Transform parent) => Add<Text>(name, parent);
    static Image Img(string name, Transform parent) => Add<Image>(name, parent);
    static AudioSource Src(string name, Transform parent) => Add<AudioSource>(name, parent);
    /// <summary>
    /// Blank sprites and clips carry only a name, plus a length in seconds for clips, 1 by default.
    /// The name is what Session's Format prints for them.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };
    static AudioClip Clip(string name, float length = 1f) => new AudioClip { name = name, length = length };

    static Button Btn(string name, Transform parent, bool active = true)
    {
        // The Image is created on the button's own object and assigned to its image field, so
        // every button made here has one.
        var b = Add<Button>(name, parent, active);
        b.image = b.gameObject.AddComponent<Image>();
        return b;
    }

    static HealthBar Bar(string name, Transform parent, float width = 300f)
    {
        // The fill Image sits on the bar's own object, and maxWidth defaults to 300.
        var h = Add<HealthBar>(name, parent);
        h.bar = h.gameObject.AddComponent<Image>();
        h.maxWidth = width;
        return h;
    }

    static BackpackSlot Slot(string name, Transform parent, MonsterIndex index, Transform details)
    {
        // Builds a slot with Selected and Sprite images as children and points its text fields and
        // health bar at the given details panel. The panel must come from Details, because the
        // name lookups throw on a missing child. All slots given the same panel write to the same
        // texts.
        var s = Add<BackpackSlot>(name, parent);
        s.monsterIndex = index;
        s.selected = Img("Selected", s.transform);
        s.sprite = Img("Sprite", s.transform);
        s.button = s.gameObject.AddComponent<Button>();
        s.nameText = details.Find("Name");
        s.typeText = details.Find("Type");
        s.hpText = details.Find("HP");
        s.levelText = details.Find("Level");
        s.healthBar = details.GetComponentInChildren<HealthBar>();
        return s;
    }

    /// <summary>
    /// Looks only at direct children, not deeper ones. First throws when no child has the name, and
    /// the result is null when that child has no Text.
    /// </summary>
    static Text Find(this Transform t, string name) =>
        t.Cast<Transform>().First(c => c.gameObject.name == name).gameObject.GetComponent<Text>();

    static Transform Details(string name, Transform parent)
    {
        // Makes the Name, Type, HP and Level texts that Slot looks up, then one Health bar. Slot
        // finds the bar with GetComponentInChildren, so the panel holds exactly one HealthBar.
        var d = Obj(name, parent).transform;
        foreach (var n in new[] { "Name", "Type", "HP", "Level" }) Txt(n, d);
        Bar("Health", d);
        return d;
    }

    /// <summary>
    /// Calls make once for each index from 0 to count - 1, in order, and keeps the results. For
    /// example, Many(3, i =&gt; Art("item" + i)) gives item0, item1 and item2, and a count of 0
    /// gives an empty list.
    /// </summary>
    static List<T> Many<T>(int count, System.Func<int, T> make) => Enumerable.Range(0, count).Select(make).ToList();

    /// <summary>One action of every other type, for the last placeholder ability.</summary>
    static IEnumerable<Action> Showcase()
    {
        // The Sparks object carries the ParticleSystem that the particle action points at. The
        // result of MakePrefab is not kept.
        var particles = Obj("Sparks");
        particles.AddComponent<ParticleSystem>();
        Engine.MakePrefab(particles);
        // Every action built here shares a 0.5 second totalTime. Only the type, the target and the
        // type-specific fields differ.
        Action Make(Action.ActionType type, Action.TargetObject target) => new Action((int)type) { targetObject = target, totalTime = 0.5f };
        var flash = Make(Action.ActionType.flash, Action.TargetObject.self);
        flash.targetColor = new Color(1, 0, 0);
        // The flash fades in over 0.1 s, holds for 0.2 s and fades out over 0.1 s, 0.4 s in all,
        // inside the 0.5 s total.
        flash.flashFadeInTime = flash.flashFadeOutTime = 0.1f;
        flash.flashPeakHoldTime = 0.2f;
        var particle = Make(Action.ActionType.particle, Action.TargetObject.self);
        particle.particleSystem = particles.GetComponent<ParticleSystem>();
        particle.particleOffset = new Vector2(10, 5);
        particle.directTowardsOpponent = true;
        particle.simulationSpace = Action.SimulationSpace.local;
        var audio = Make(Action.ActionType.audio, Action.TargetObject.self);
        audio.audioClip = Clip("spark", 0.5f);
        var animation = Make(Action.ActionType.legacyAnimation, Action.TargetObject.opponent);
        animation.animationClip = new AnimationClip { name = "jolt", length = 0.5f };
        var sprites = Make(Action.ActionType.spriteAnimation, Action.TargetObject.opponent);
        // Four frames, spark0 to spark3, at 8 frames per second, so one pass of the sheet lasts
        // 0.5 s, the same as totalTime.
        sprites.spriteSheet = Many(4, i => Art("spark" + i));
        sprites.spriteAnimFPS = 8;
        sprites.spriteAnimScale = new Vector2(1, 1);
        sprites.simulationSpace = Action.SimulationSpace.local;
        var overlay = Make(Action.ActionType.spriteOverlay, Action.TargetObject.background);
        overlay.overlaySprite = Art("storm");
        overlay.overlayFadeInTime = overlay.overlayFadeOutTime = 0.1f;
        overlay.overlaySpeed = 1f;
        overlay.overlayColor = new Color(0, 0, 1);
        // This array's order is the order in which the actions are appended after the shake in the
        // last ability.
        return new[] { flash, particle, audio, animation, sprites, overlay };
    }

    /// <summary>
    /// Sections run in dependency order. The MonsterIndex comes first, since the managers, battle,
    /// UI, slots and dex all hold it. The fader is made before the battle manager and UI that take
    /// it. Networking is made before the team screens and the prefabs it links.
    /// </summary>
    public static void Build()
    {
        // Placeholder monster data.
        string[] types = { "Normal", "Fire", "Water", "Grass", "Electric", "Rock" };
        var index = Add<MonsterIndex>("MonsterIndex");
        // Each monster prefab gets id i + 1 and two type numbers. typeOne cycles from 1 to 5 (i %
        // 5 + 1) and is never 0. typeTwo is 0 for every third monster and otherwise (i + 2) % 5 +
        // 1. For i = 1 this gives typeOne 2 and typeTwo 4; for i = 3 it gives typeOne 4 and
        // typeTwo 0.
        index.monsterPrefabs = Many(MonsterCount, i =>
        {
            var p = Obj("Monster" + (i + 1));
            var m = p.AddComponent<Monster>();
            m.mID = i + 1;
            m.typeOne = i % (types.Length - 1) + 1;
            m.typeTwo = i % 3 == 0 ? 0 : (i + 2) % (types.Length - 1) + 1;
            return Engine.MakePrefab(p);
        });
        // Four sprite lists of MonsterCount entries each, matched to the prefabs by list index.
        index.monsterSprites = Many(MonsterCount, i => Art("front" + (i + 1)));
        index.shinyMonsterSprites = Many(MonsterCount, i => Art("shinyFront" + (i + 1)));
        index.backSprites = Many(MonsterCount, i => Art("back" + (i + 1)));
        index.shinyBackSprites = Many(MonsterCount, i => Art("shinyBack" + (i + 1)));
        index.monsterNames = Many(MonsterCount, i => "Monster" + (i + 1));
        index.monsterDescriptions = Many(MonsterCount, i => "Description of monster " + (i + 1));
        // Type names cycle through all six entries by i % 6, so monster 7 (i = 6) is Normal again.
        // This list is computed separately from the typeOne and typeTwo numbers above.
        index.monsterTypes = Many(MonsterCount, i => types[i % types.Length]);
        index.battlegroundSprites = Many(4, i => Art("battleground" + i));
        // Builds five abilities with ids 0 to 4, matching the name array. Each starts with a 0.5 s
        // shake of the opponent with ShakeType both. The last one, Spark, also gets the six
        // Showcase actions, seven in all.
        index.monsterAbilities = Many(5, i =>
        {
            var a = ScriptableObject.CreateInstance<Ability>();
            a.abilityID = i;
            a.abilityName = new[] { "Tackle", "Ember", "Bubble", "Vine", "Spark" }[i];
            var shake = new Action((int)Action.ActionType.shake) { targetObject = Action.TargetObject.opponent, totalTime = 0.5f, shakeIntensity = 2f, shakeType = Action.ShakeType.both };
            a.actions = new List<Action> { shake };
            if (i == 4) a.actions.AddRange(Showcase());
            return a;
        });

        // The player, the areas, their exits, tile maps, grass and water.
        var player = Obj("Player");
        // Session's trigger commands find the player by this tag and pass along its Collider2D, so
        // both the tag and the collider are needed.
        player.tag = "Player";
        player.AddComponent<PlayerController>();
        player.AddComponent<Collider2D>();

        var managers = Obj("GameManager");
        // One GameManager object hosts the game, inventory, store, sound, area and save managers
        // along with the services.
        var manager = managers.AddComponent<GameManager>();
        manager.monsterIndex = index;
        var inventory = managers.AddComponent<InventoryManager>();
        var store = managers.AddComponent<StoreManager>();
        managers.AddComponent<MetamaskService>();
        managers.AddComponent<SearchService>();
        managers.AddComponent<DialogHandler>();

        var sound = managers.AddComponent<SoundManager>();
        // The three sources are children of the managers object, and areaMusic holds area1Music to
        // area3Music.
        sound.music = Src("Music", managers.transform);
        sound.enterArea = Src("EnterArea", managers.transform);
        sound.interact = Src("Interact", managers.transform);
        sound.areaMusic = Many(3, i => Clip("area" + (i + 1) + "Music"));

        var areas = Obj("Areas").transform;
        var area = managers.AddComponent<AreaManager>();
        // Five areas under Areas. The first three sit at (0, 0), (0, 800) and (800, 800). The
        // other two sit at the midpoints: (0, 400) between Town and Forest, and (400, 800) between
        // Forest and Cave.
        area.areas = new List<GameObject>
        {
            Obj("Town", areas, true, 0, 0), Obj("Forest", areas, true, 0, 800), Obj("Cave", areas, true, 800, 800),
            Obj("TownFromForest", areas, true, 0, 400), Obj("ForestFromCave", areas, true, 400, 800),
        };
        area.tileMaps = new List<tk2dTileMap> { Add<tk2dTileMap>("TileMap1"), Add<tk2dTileMap>("TileMap2") };
        // The area text has no parent and sits at the scene root.
        area.areaText = Txt("AreaText", null);
        // Exits come in pairs running both ways, between area ids 1 and 2 and between 2 and 3.
        // Each gets a Collider2D and is appended to the area manager's areaTrigger list in this
        // order.
        foreach (var (name, from, to) in new[] { ("ExitTownToForest", 1, 2), ("ExitForestToTown", 2, 1), ("ExitForestToCave", 2, 3), ("ExitCaveToForest", 3, 2) })
        {
            var trigger = Add<AreaTrigger>(name, areas);
            trigger.curAreaId = from;
            trigger.nextAreaId = to;
            trigger.gameObject.AddComponent<Collider2D>();
            area.areaTrigger.Add(trigger);
        }
        // Wild grass gets a collider like the exits. The water keeps three tk2d animators as child
        // waves, Wave0 to Wave2.
        Add<WildGrass>("WildGrass").gameObject.AddComponent<Collider2D>();
        var water = Add<WaterFlow>("Water");
        water.anims = Many(3, i => Add<tk2dSpriteAnimator>("Wave" + i, water.transform));

        var save = managers.AddComponent<SaveGameManager>();
        var accounts = Obj("Accounts").transform;
        // Only slot2 and slot3 are given texts, both under the Accounts object.
        save.slot2 = Txt("Slot2", accounts);
        save.slot3 = Txt("Slot3", accounts);

        var errors = Add<DynErrorDialog>("ErrorDialog");
        // The error panel starts inactive, with the error text inside it.
        errors.errorPanel = Obj("ErrorPanel", errors.transform, false);
        errors.errorText = Txt("ErrorText", errors.errorPanel.transform);

        // Cameras and the screen transition.
        var transition = new Material { name = "Transition" };
        // The blit and the fader hold the same Material instance, so a change made through one is
        // seen by the other.
        var mainCam = Add<Camera>("MainCamera");
        mainCam.gameObject.AddComponent<SimpleBlit>().TransitionMaterial = transition;
        var fader = mainCam.gameObject.AddComponent<FadeScreen>();
        fader.transitionMaterial = transition;
        var battleCam = Add<Camera>("BattleCamera");
        // Only the main camera starts enabled.
        battleCam.enabled = false;

        // Dialogue, the arena master and its selection.
        var dialogue = Add<DialogueBox>("DialogueBox");
        // The dialogue box starts inactive. Its two texts are children of the box, so they are
        // inactive along with it.
        dialogue.box = Obj("Box", dialogue.transform, false);
        dialogue.dialogueText = Txt("DialogueText", dialogue.box.transform);
        dialogue.continueText = Txt("ContinueText", dialogue.box.transform);

        var arena = Add<ArenaManager>("ArenaManager");
        // ArenaManager and ArenaGuy hold references to each other, and the info cloud renderer
        // starts disabled.
        arena.arenaCrowd = Obj("ArenaCrowd", arena.transform);
        arena.arenaPanel = Obj("ArenaPanel", arena.transform, false);
        var arenaGuy = Add<ArenaGuy>("ArenaGuy");
        arenaGuy.gameObject.AddComponent<Collider2D>();
        arenaGuy.arenaManager = arena;
        arenaGuy.infoCloud = Add<SpriteRenderer>("InfoCloud", arenaGuy.transform);
        arenaGuy.infoCloud.enabled = false;
        arena.arenaGuy = arenaGuy;

        // Touch controls.
        var mobile = Add<MobileControl>("MobileControls");
        mobile.InteractButton = Btn("InteractButton", mobile.transform);
        // The joystick centre is at (200, 200), and each arrow sits 100 units from it: up at (200,
        // 300), right at (300, 200), down at (200, 100), left at (100, 200).
        mobile.joystick = Obj("Joystick", mobile.transform, true, 200, 200);
        mobile.up = Obj("Up", mobile.transform, true, 200, 300);
        mobile.right = Obj("Right", mobile.transform, true, 300, 200);
        mobile.down = Obj("Down", mobile.transform, true, 200, 100);
        mobile.left = Obj("Left", mobile.transform, true, 100, 200);
        mobile.joyMinRadius = 0;
        mobile.joyMaxRadius = 1;

        // Account import with the QR scanner prefab.
        var account = Add<MobileAccountControl>("AccountPanel");
        var scanner = Obj("QRScanner");
        scanner.AddComponent<QRCodeScan>();
        // The scanner object becomes a prefab for the account panel, which also gets its own
        // ScannerParent transform.
        account.QRCodeControl = Engine.MakePrefab(scanner);
        account.QRCodeControlParent = Obj("ScannerParent", account.transform).transform;
        account.ErrorNoPermissionsPanel = Obj("NoPermissionPanel", account.transform, false);
        account.InputPanel = Obj("InputPanel", account.transform);
        account.InputPublicKey = Add<InputField>("PublicKey", account.InputPanel.transform);
        // The public key field lives inside InputPanel. The signature field lives in
        // SignaturePanel, a separate child of the account panel.
        account.InputSignature = Add<InputField>("Signature", Obj("SignaturePanel", account.transform).transform);

        var move = Add<MoveService>("MoveMenu");
        move.moveButton = Btn("MoveButton", move.transform);
        move.areaDrop = Add<Dropdown>("AreaDrop", move.transform);

        // Other trainers.
        var trainers = Add<TrainerManager>("TrainerManager");
        // Two positions per area, at x = 50 + 32 * i, giving 50 and 82. Area 1 positions are at y
        // 50 and area 2 positions at y 850.
        trainers.trainerPositionsArea1 = Many(2, i => Obj("Area1Position" + i, trainers.transform, true, 50 + 32 * i, 50));
        trainers.trainerPositionsArea2 = Many(2, i => Obj("Area2Position" + i, trainers.transform, true, 50 + 32 * i, 850));
        var trainer = Obj("Trainer");
        trainer.AddComponent<OtherTrainer>();
        trainers.trainerPrefabs = new List<GameObject> { Engine.MakePrefab(trainer) };

        // World NPC, boss and item prefabs.
        GameObject Walker<T>(string name) where T : Component
        {
            // Makes an object with component T, a collider and an NPCDialog with two greeting
            // lines and one defeated line, each prefixed with the name. It also adds a child
            // Sprite holding a tk2d sprite and animator. The prefabs are made later, once the
            // networking object exists.
            var p = Obj(name);
            p.AddComponent<T>();
            p.AddComponent<Collider2D>();
            var dialog = p.AddComponent<NPCDialog>();
            dialog.lines = new List<string> { name + ": Care for a battle?", name + ": Click me to start." };
            dialog.defeatedLines = new List<string> { name + ": You already beat me." };
            var body = Obj("Sprite", p.transform);
            body.AddComponent<tk2dSprite>();
            body.AddComponent<tk2dSpriteAnimator>();
            return p;
        }
        var npc = Walker<NetworkedNPC>("NPC");
        // Only the NPC gets the Alert child as its defeated symbol.
        npc.GetComponent<NetworkedNPC>().defeatedSymbol = Obj("Alert", npc.transform);
        var boss = Walker<NetworkedBoss>("Boss");
        var item = Obj("Item");
        var itemSprite = Obj("Sprite", item.transform);
        itemSprite.AddComponent<tk2dSprite>();
        item.AddComponent<NetworkedItem>().spriteChild = itemSprite;

        // Music.
        var music = Add<MusicManager>("MusicManager");
        // Five sources are made as children. Only transitionSource gets a clip on the source
        // itself, three seconds long; the other clips go into the named fields.
        music.lobbyMusicSource = Src("Lobby", music.transform);
        music.battleMusicSource = Src("Battle", music.transform);
        music.UI = Src("UI", music.transform);
        music.mscSource = Src("Effects", music.transform);
        music.transitionSource = Src("Transition", music.transform);
        music.transitionSource.clip = Clip("transition", 3f);
        music.lobbyMusic = Clip("lobbyMusic");
        music.matchmakingMusic = Clip("matchmakingMusic");
        music.battleMusic = Clip("battleMusic");
        music.mmoMusic = Clip("mmoMusic");
        music.teamUnlockSound = Clip("teamUnlock");
        music.teamLockedSound = Clip("teamLocked");
        music.monsterDefeatSound = Clip("monsterDefeat");
        music.xpBarSound = Clip("xpBar");
        music.levelUpSound = Clip("levelUp");
        music.changeMonsterSound = Clip("changeMonster");
        music.battleWonSound = Clip("battleWon");
        music.doorOpenSound = Clip("doorOpen");
        music.JumpSound = Clip("jump");
        music.throwBallSound = Clip("throwBall");
        music.ballDestroyedSound = Clip("ballDestroyed");
        music.catchMonsterSound = Clip("catchMonster");
        music.nextDialogueSound = Clip("nextDialogue");
        music.pickupItemSound = Clip("pickupItem");
        music.healSound = Clip("heal");

        // Battle: the ability stage, the battle manager, the battle screen and its UI.
        var battleManager = Add<BattleManager>("BattleManager");
        // BattleManager and its AbilityManager share one object, and its transform is also the
        // stage that the battle sprites hang from.
        var abilities = battleManager.gameObject.AddComponent<AbilityManager>();
        battleManager.abilityManager = abilities;
        battleManager.fader = fader;
        battleManager.enemyName = Txt("EnemyTrainerName", battleManager.transform);
        battleManager.enemySprite = Img("EnemyTrainerSprite", battleManager.transform);
        battleManager.encounterText = Txt("EncounterText", battleManager.transform);
        battleManager.myName = Txt("MyName", battleManager.transform);
        Transform stage = battleManager.transform;
        abilities.musicManager = music;
        // The player monster is at (-100, 0) and the enemy at (100, 50), both relative to the
        // stage.
        abilities.playerTransform = Obj("PlayerMon", stage, true, -100, 0).transform;
        abilities.enemyTransform = Obj("EnemyMon", stage, true, 100, 50).transform;
        abilities.backgroundTransform = Obj("Background", stage).transform;
        abilities.foregroundTransform = Obj("Foreground", stage).transform;
        abilities.battlegroundTransform = Obj("Battleground", stage).transform;
        abilities.spritePoolParent = Obj("SpritePool", stage).transform;
        // Each of the four targets gets a SpriteRenderer and an Animation on its own object. The
        // battleground gets only an Animation.
        abilities.playerSprite = abilities.playerTransform.gameObject.AddComponent<SpriteRenderer>();
        abilities.enemySprite = abilities.enemyTransform.gameObject.AddComponent<SpriteRenderer>();
        abilities.backgroundSprite = abilities.backgroundTransform.gameObject.AddComponent<SpriteRenderer>();
        abilities.foregroundSprite = abilities.foregroundTransform.gameObject.AddComponent<SpriteRenderer>();
        abilities.playerAnimation = abilities.playerTransform.gameObject.AddComponent<Animation>();
        abilities.enemyAnimation = abilities.enemyTransform.gameObject.AddComponent<Animation>();
        abilities.backgroundAnimation = abilities.backgroundTransform.gameObject.AddComponent<Animation>();
        abilities.foregroundAnimation = abilities.foregroundTransform.gameObject.AddComponent<Animation>();
        abilities.battlegroundAnimation = abilities.battlegroundTransform.gameObject.AddComponent<Animation>();
        // Three audio sources and three sprite-sheet renderers are kept as pools. The renderers
        // start inactive under SpritePool.
        abilities.audioSourcePool = Many(3, i => Src("AbilityAudio" + i, stage)).ToArray();
        abilities.spriteSheetPool = Many(3, i => Add<SpriteRenderer>("SpriteSheet" + i, abilities.spritePoolParent, false)).ToArray();
        OverlayScroll Overlay(Transform target)
        {
            // Each overlay is a child named Overlay of its target, with a SpriteRenderer that
            // starts disabled.
            var o = Add<OverlayScroll>("Overlay", target);
            o.overlay = o.gameObject.AddComponent<SpriteRenderer>();
            o.overlay.enabled = false;
            return o;
        }
        abilities.playerOverlay = Overlay(abilities.playerTransform);
        abilities.enemyOverlay = Overlay(abilities.enemyTransform);
        abilities.backgroundOverlay = Overlay(abilities.backgroundTransform);
        abilities.foregroundOverlay = Overlay(abilities.foregroundTransform);

        var network = Obj("Network");
        // NetworkedBattle and NetworkManager share the Network object. The battle screen starts
        // inactive and holds the texts, bars and buttons made below, along with the backpack.
        var battle = network.AddComponent<NetworkedBattle>();
        var networking = network.AddComponent<NetworkManager>();
        var ui = Add<BattleUI>("BattleUI");
        var screen = Obj("BattleScreen", null, false);
        Transform s = screen.transform;
        battle.battleManager = battleManager;
        battle.battleUI = ui;
        battle.manager = manager;
        battle.battleScreen = screen;
        // The same MainMenu object is later handed to the team manager.
        battle.mainMenu = Obj("MainMenu");
        battle.musicManager = music;
        battle.trainerSprite = Art("trainer");
        battle.monsterIndex = index;
        battle.safeAreas = Many(2, i => Add<SpriteRenderer>("SafeArea" + i, s));

        ui.networking = networking;
        ui.monsterIndex = index;
        ui.battle = battle;
        ui.fader = fader;
        ui.battleCam = battleCam;
        ui.mainCam = mainCam;
        ui.playerPanel = Obj("PlayerPanel");
        ui.mobileControls = mobile.gameObject;
        ui.botnavbar = Obj("BotNavBar");
        ui.statusText = Txt("StatusText", s);
        ui.pMonHP = Txt("PMonHP", s);
        ui.eMonHP = Txt("EMonHP", s);
        ui.pHealth = Bar("PHealth", s);
        ui.eHealth = Bar("EHealth", s);
        ui.pMonSprite = Img("PMonSprite", s);
        ui.eMonSprite = Img("EMonSprite", s);
        ui.pMonName = Txt("PMonName", s);
        ui.eMonName = Txt("EMonName", s);
        ui.pMonLevel = Txt("PMonLevel", s);
        ui.eMonLevel = Txt("EMonLevel", s);
        ui.playerName = Txt("PlayerName", s);
        ui.enemyName = Txt("EnemyName", s);
        ui.timerText = Txt("Timer", s);
        // Four ability buttons, each with its Label text as a child, so abilityTexts[i] belongs to
        // abilityButtons[i].
        ui.abilityButtons = Many(4, i => Btn("Ability" + i, s));
        ui.abilityTexts = Many(4, i => Txt("Label", ui.abilityButtons[i].transform));
        // The order is fixed: backpack, item, forfeit.
        ui.controlButtons = new List<Button> { Btn("BackpackButton", s), Btn("ItemButton", s), Btn("ForfeitButton", s) };
        var xp = Add<XPBar>("XPBar", s);
        xp.battleUI = ui;
        xp.xpBar = xp.gameObject.AddComponent<Image>();

        // The backpack starts inactive under the battle screen. Its six slots all write to the one
        // Details panel made just before them. Its children, in order, are Details, Slot0 to
        // Slot5, Confirm and Back.
        var backpack = Add<BackpackManager>("Backpack", s, false);
        var backpackDetails = Details("Details", backpack.transform);
        backpack.manager = manager;
        backpack.networking = networking;
        backpack.slots = Many(6, i => Slot("Slot" + i, backpack.transform, index, backpackDetails));
        backpack.confirmBtn = Btn("Confirm", backpack.transform);
        backpack.backBtn = Btn("Back", backpack.transform);
        ui.backpack = backpack;
        ui.xpBar = xp;

        // The item panel is built the same way but sits at the scene root, also inactive, and adds
        // a store reference and item data. itemSprites and itemEffects are matched by index, so
        // item0 goes with "Heals 20 HP".
        var useItem = Add<UseItemPanel>("UseItemPanel", null, false);
        var useDetails = Details("Details", useItem.transform);
        useItem.manager = manager;
        useItem.networking = networking;
        useItem.store = store;
        useItem.slots = Many(6, i => Slot("Slot" + i, useItem.transform, index, useDetails));
        useItem.confirmBtn = Btn("Confirm", useItem.transform);
        useItem.backBtn = Btn("Back", useItem.transform);
        useItem.curItemSprite = Img("ItemSprite", useItem.transform);
        useItem.curItemEffect = Txt("ItemEffect", useItem.transform);
        useItem.itemSprites = Many(3, i => Art("item" + i));
        useItem.itemEffects = new List<string> { "Heals 20 HP", "Heals 50 HP", "Heals all HP" };

        // Team cards and the two team screens.
        var card = Obj("TeamCard");
        // TeamCard holds a TeamSlot on its root and a TeamDragHandler on the child Card, and the
        // TeamSlot's image is the Image on that child. The card object itself, not the MakePrefab
        // result, is what both team screens take as teamSlotPrefab.
        var handler = Add<TeamDragHandler>("Card", card.transform);
        card.AddComponent<TeamSlot>().image = handler.gameObject.AddComponent<Image>();
        handler.lvlText = Txt("Level", handler.transform);
        handler.healthBar = Bar("Health", handler.transform);
        handler.xpBar = Bar("XP", handler.transform);
        Engine.MakePrefab(card);

        var builder = Obj("TeamBuilder", null, false);
        var team = builder.AddComponent<TeamManager>();
        var teamSlots = Obj("TeamSlots", builder.transform).transform;
        team.teamSlots = Many(6, i =>
        {
            // Six slots with slotPos 0 to 5, and teamSlots keeps their transforms.
            var slot = Add<TeamSlot>("TeamSlot" + i, teamSlots);
            slot.slotPos = i;
            slot.image = slot.gameObject.AddComponent<Image>();
            return slot.transform;
        });
        // Reflection sets the non-public instance field slots to the parent of those six
        // transforms. GetField returns null when no such field exists, and SetValue then throws.
        typeof(TeamManager).GetField("slots", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(team, teamSlots);
        team.teamSlotPrefab = card;
        team.availableMonsterSlots = Obj("Available", builder.transform).transform;
        team.manager = manager;
        team.musicManager = music;
        team.TeamBuilder = builder;
        team.MainMenu = battle.mainMenu;
        team.networking = networking;
        team.selectionLock = Btn("Lock", builder.transform);
        team.lockedSprite = Art("locked");
        team.unlockedSprite = Art("unlocked");
        team.backButton = Btn("Back", builder.transform);
        team.levelTexts = Many(6, i => Txt("Level" + i, builder.transform));
        team.lockPanel = Obj("LockPanel", builder.transform);
        team.tutorialPanel = Obj("Tutorial", builder.transform, false);

        var other = Obj("OtherTeam", null, false);
        var otherTeam = other.AddComponent<NetworkedPlayerTeam>();
        var otherSlots = Obj("OtherTeamSlots", other.transform).transform;
        // The other player's team screen mirrors the team builder: six TeamSlot children, the same
        // card, and its own non-public slots field set to their parent.
        otherTeam.teamSlots = Many(6, i => Add<TeamSlot>("Slot" + i, otherSlots).transform);
        typeof(NetworkedPlayerTeam).GetField("slots", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(otherTeam, otherSlots);
        otherTeam.teamSlotPrefab = card;
        otherTeam.networking = networking;
        otherTeam.manager = manager;
        otherTeam.backButton = Btn("Back", other.transform);
        otherTeam.displayName = Txt("DisplayName", other.transform);

        // Back references are set now that both sides exist. The NPC, boss and item objects become
        // prefabs only here, after their components were configured above.
        networking.battles = battle;
        networking.inventoryManager = inventory;
        networking.teamManager = team;
        networking.playerTeam = otherTeam;
        networking.npcPrefab = Engine.MakePrefab(npc);
        networking.bossPrefab = Engine.MakePrefab(boss);
        networking.itemPrefab = Engine.MakePrefab(item);

        // The dex, monster details and the scroll that fills them.
        var dexSlot = Obj("DexSlot");
        // The dex slot is fully configured before it becomes the dex's slot prefab.
        var ds = dexSlot.AddComponent<MonsterDexSlot>();
        ds.image = dexSlot.AddComponent<Image>();
        ds.number = Txt("Number", dexSlot.transform);
        ds.selectedSpr = Img("Selected", dexSlot.transform);
        ds.clickableSpr = Img("Clickable", dexSlot.transform);
        var dex = Add<MonsterDex>("Dex");
        dex.manager = manager;
        dex.monsterIndex = index;
        dex.slot = Engine.MakePrefab(dexSlot);
        dex.parentObj = Obj("DexGrid", dex.transform).transform;
        dex.curSpr = Img("CurSprite", dex.transform);
        dex.curName = Txt("CurName", dex.transform);
        dex.curTypes = Txt("CurTypes", dex.transform);
        dex.curSpAbility = Txt("CurSpAbility", dex.transform);
        dex.curDesc = Txt("CurDesc", dex.transform);

        var view = Add<MonsterDetailView>("MonsterDetailView");
        var panel = Obj("Panel", view.transform, false).transform;
        view.image = Img("Image", panel);
        // Every public field of type Text gets a child Text named after the field, so a new public
        // Text field on MonsterDetailView is filled without a change here. Image fields are
        // handled the same way, except image, which is set just above.
        foreach (var f in typeof(MonsterDetailView).GetFields().Where(f => f.FieldType == typeof(Text)))
            f.SetValue(view, Txt(f.Name, panel));
        foreach (var f in typeof(MonsterDetailView).GetFields().Where(f => f.FieldType == typeof(Image) && f.Name != "image"))
            f.SetValue(view, Img(f.Name, panel));
        var scroll = Add<MonsterScroll>("MonsterScroll");
        // The scroll shows its monster through a RawImage rather than an Image.
        scroll.nickname = Txt("Nickname", scroll.transform);
        scroll.img = Add<RawImage>("Image", scroll.transform);
        scroll.inspectBtn = Btn("Inspect", scroll.transform);
        scroll.monsterIndex = index;
    }
}
