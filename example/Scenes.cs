/*
 * Build picks the scene by number: scene 0 puts every menu window on one MenuHandler object, and
 * scene 1 first makes the prefab templates, then the game scene, whose handler components receive
 * those templates in their fields. The prefab templates are made between setting
 * Engine.BuildingPrefabs to true and back to false. Template-like objects (arrows, combat text,
 * particle effects) wait at OutOfSight, and texture fields get blank 64x64 placeholders named like
 * the field. The Scenes type itself exposes Build alone; the helpers only add components and fill
 * fields.
 */
using System;
using UnityEngine;

/// <summary>
/// The two scenes and the prefabs of scene 1, made in code as the engine would load them from its
/// scene files: the objects, components and field values the scripts look up by name. Everything
/// is made in the same order on every run and every peer, since the network view ids follow the
/// order of creation.
/// </summary>
public static class Scenes
{
    /// <summary>Templates stand here, far below and behind every camera, so only their copies are seen.</summary>
    private static readonly Vector3 OutOfSight = new Vector3(100000, -1000, -100000);

    /// <summary>Builds scene 0 (the menu) or scene 1 (the game with its prefabs).</summary>
    public static void Build(int level)
    {
        // Any level other than 0 or 1 throws before a single object is made.
        switch (level)
        {
            case 0:
                BuildMenu();
                break;
            case 1:
                // The prefabs come first because BuildHandlerObject hands them to SpawnHandler,
                // SoundHandler and NetworkScript, and because creation order decides the view ids.
                GamePrefabs prefabs = BuildGamePrefabs();
                BuildGame(prefabs);
                break;
            default:
                throw new ArgumentException("There is no scene " + level);
        }
    }

    private static void BuildMenu()
    {
        // One black texture is shared by MenuEffectHandler and the overlay's OverlayScript.
        Texture2D black = Blank("Black");

        // All menu windows share this object because CharacterCreation and CharacterSelection
        // reach each other and MenuEffectHandler through gameObject.GetComponent; a window moved
        // to another object would get null from those lookups.
        GameObject menuHandler = new GameObject("MenuHandler");
        MainMenu mainMenu = menuHandler.AddComponent<MainMenu>();
        mainMenu.logo = Blank("logo");
        menuHandler.AddComponent<CharacterSelection>();
        menuHandler.AddComponent<CharacterCreation>();
        menuHandler.AddComponent<Options>();
        menuHandler.AddComponent<ServerList>();
        menuHandler.AddComponent<StartNewServer>();
        menuHandler.AddComponent<MenuEffectHandler>().Black = black;
        menuHandler.AddComponent<NetworkConnector>();

        GameObject overlay = new GameObject("Overlay");
        overlay.AddComponent<OverlayScript>().Black = black;
        // MainMenu keeps a reference to the overlay object, which is a separate object and not a
        // component of the menu handler.
        mainMenu.overlay = overlay;

        GameObject camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(0, 1, -10);
        camera.AddComponent<Camera>();
    }

    /// <summary>
    /// Carries the templates from BuildGamePrefabs to BuildGame; the fields stay null until
    /// BuildGamePrefabs fills them.
    /// </summary>
    private class GamePrefabs
    {
        public GameObject Player;
        public GameObject Blubb;
        public GameObject Scorpcrab;
        public GameObject Battlerawr;
        public GameObject SuperBoss;
        public GameObject NetworkSyncer;
        public GameObject CombatHandler;
        public GameObject SoundSource;
    }

    private static GamePrefabs BuildGamePrefabs()
    {
        GamePrefabs prefabs = new GamePrefabs();
        // Every object made from here to the reset below is made while the flag is set, so a new
        // prefab has to be created before that reset.
        Engine.BuildingPrefabs = true;

        // NetworkInit.Awake reads networkView.isMine, so the view comes first.
        GameObject player = new GameObject("Player");
        // Players sit on layer 10, enemies on 9 (Enemy), rooms on 8 and exits on 11
        // (LevelHandler).
        player.layer = 10;
        player.AddComponent<NetworkView>();
        player.AddComponent<NetworkInit>();
        player.AddComponent<CharacterControllerScript>();
        player.AddComponent<PlayerControllerScript>();
        player.AddComponent<StatHolder>();
        AddBody(player);
        prefabs.Player = player;

        // The four enemy prefabs share one shape; only SuperBoss gets an extra component,
        // BossCameraScript.
        prefabs.Blubb = Enemy("Blubb");
        prefabs.Scorpcrab = Enemy("Scorpcrab");
        prefabs.Battlerawr = Enemy("Battlerawr");
        prefabs.SuperBoss = Enemy("SuperBoss");
        prefabs.SuperBoss.AddComponent<BossCameraScript>();

        // NetworkSyncer and CombatHandler each carry their own NetworkView alongside their script.
        GameObject networkSyncer = new GameObject("NetworkSyncer");
        networkSyncer.AddComponent<NetworkView>();
        networkSyncer.AddComponent<NetworkSyncerScript>();
        prefabs.NetworkSyncer = networkSyncer;

        GameObject combatHandler = new GameObject("CombatHandler");
        combatHandler.AddComponent<NetworkView>();
        combatHandler.AddComponent<CombatHandler>();
        prefabs.CombatHandler = combatHandler;

        // Only an AudioSource; the template goes to SoundHandler.SoundSource.
        GameObject soundSource = new GameObject("SoundSource");
        soundSource.AddComponent<AudioSource>();
        prefabs.SoundSource = soundSource;

        Engine.BuildingPrefabs = false;
        return prefabs;
    }

    /// <summary>
    /// Unlike the player, an enemy gets no NetworkInit and takes AIControllerScript in place of
    /// PlayerControllerScript; the body is the same.
    /// </summary>
    private static GameObject Enemy(string name)
    {
        GameObject enemy = new GameObject(name);
        enemy.layer = 9;
        enemy.AddComponent<NetworkView>();
        enemy.AddComponent<CharacterControllerScript>();
        enemy.AddComponent<StatHolder>();
        enemy.AddComponent<AIControllerScript>();
        AddBody(enemy);
        return enemy;
    }

    /// <summary>The animation clips, a collider about the size of a character and a skinned model.</summary>
    private static void AddBody(GameObject character)
    {
        Animation animation = character.AddComponent<Animation>();
        // Idle and Movement last 1 s, Attack 0.5 s and GettingHit 0.3 s.
        animation.AddClip("Idle", 1f);
        animation.AddClip("Movement", 1f);
        animation.AddClip("Attack", 0.5f);
        animation.AddClip("GettingHit", 0.3f);

        BoxCollider collider = character.AddComponent<BoxCollider>();
        // Centre y 1 with height 2 makes the box span y 0 to 2, so its bottom sits at the object's
        // origin.
        collider.center = new Vector3(0, 1, 0);
        collider.size = new Vector3(1, 2, 1);

        // The skinned model hangs on a child named Model, not on the character itself.
        Child(character, "Model").AddComponent<SkinnedMeshRenderer>();
    }

    private static void BuildGame(GamePrefabs prefabs)
    {
        // Looks down at the first stage, which starts at the world origin and grows toward +x and
        // +z; CameraScript takes over once the player spawns.
        GameObject mainCamera = new GameObject("Main Camera");
        // The camera sits 25 up and 25 back from the point it looks at, (20, 0, 20), so it looks
        // down at 45 degrees.
        mainCamera.transform.position = new Vector3(20, 25, -5);
        mainCamera.transform.LookAt(new Vector3(20, 0, 20));
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CameraScript>();

        GameObject playerArrow = new GameObject("PlayerArrow");
        playerArrow.transform.position = OutOfSight;
        // Both arrows keep their renderer off until used; the player arrow is not passed to any
        // component here.
        Child(playerArrow, "Arrow").AddComponent<MeshRenderer>().enabled = false;

        GameObject pointerArrow = new GameObject("PointerArrow");
        pointerArrow.transform.position = OutOfSight;
        Child(pointerArrow, "Arrow").AddComponent<MeshRenderer>().enabled = false;

        GameObject targetPlane = new GameObject("TargetPlane");
        // The floor collider from LevelHandler ends at y 0 (centre -0.05, thickness 0.1), so the
        // plane at 0.3 lies just above the floor.
        targetPlane.transform.position = new Vector3(0, 0.3f, 0);
        targetPlane.AddComponent<MeshRenderer>().enabled = false;

        GameObject targetTicker = new GameObject("TargetTicker");
        // Hovers 3 units up, with SinMovementScript added; its renderer also starts disabled.
        targetTicker.transform.position = new Vector3(0, 3, 0);
        targetTicker.AddComponent<MeshRenderer>().enabled = false;
        targetTicker.AddComponent<SinMovementScript>();

        // The handler object is made after the three markers because it takes them as fields.
        BuildHandlerObject(prefabs, pointerArrow, targetPlane, targetTicker);

        // Six slots (x scale from 0.1 to 0.14) centred at the bottom of the screen.
        GameObject skillBar = new GameObject("SkillBar");
        skillBar.transform.position = new Vector3(0.5f, 0.05f, 0);
        skillBar.transform.localScale = new Vector3(0.12f, 0.12f, 0.12f);
        SkillBarScript skillBarScript = skillBar.AddComponent<SkillBarScript>();
        // Each texture field gets a blank placeholder named after it.
        skillBarScript.slot = Blank("slot");
        skillBarScript.slotHover = Blank("slotHover");
        skillBarScript.icon1 = Blank("icon1");
        skillBarScript.icon2 = Blank("icon2");
        skillBarScript.iconNull = Blank("iconNull");
        skillBarScript.CooldownTexture = Blank("CooldownTexture");
        skillBarScript.CooldownAlphaTexture = Blank("CooldownAlphaTexture");

        // A combat text template with TextMesh and FaceCameraScript, kept out of sight.
        GameObject combatText = new GameObject("CombatText");
        combatText.transform.position = OutOfSight;
        combatText.AddComponent<TextMesh>();
        combatText.AddComponent<MeshRenderer>();
        combatText.AddComponent<CombatTextScript>();
        combatText.AddComponent<FaceCameraScript>();

        // One object per ParticleEffectName value except None, named with the value's name, so a
        // new enum value adds an object here and shifts the creation order of everything after it.
        foreach (ParticleEffectName effectName in Enum.GetValues(typeof(ParticleEffectName)))
        {
            if (effectName == ParticleEffectName.None) continue;
            GameObject effect = new GameObject(effectName.ToString());
            effect.transform.position = OutOfSight;
            effect.AddComponent<ParticleEmitter>();
            effect.AddComponent<ParticleAnimator>();
            effect.AddComponent<MeshRenderer>();
        }

        // SoulLinkEffect is made apart from the enum loop and, unlike those effects, gets no
        // MeshRenderer.
        GameObject soulLinkEffect = new GameObject("SoulLinkEffect");
        soulLinkEffect.transform.position = OutOfSight;
        soulLinkEffect.AddComponent<ParticleEmitter>();
        soulLinkEffect.AddComponent<ParticleAnimator>();
    }

    private static void BuildHandlerObject(GamePrefabs prefabs, GameObject pointerArrow, GameObject targetPlane, GameObject targetTicker)
    {
        // One networked object holds all game handlers, in the order they are added below.
        GameObject handlerObject = new GameObject("HandlerObject");
        handlerObject.AddComponent<NetworkView>();

        GameUserInterface gameUserInterface = handlerObject.AddComponent<GameUserInterface>();
        gameUserInterface.icon1 = Blank("icon1");
        gameUserInterface.icon2 = Blank("icon2");
        gameUserInterface.iconNull = Blank("iconNull");
        gameUserInterface.button = Blank("button");
        gameUserInterface.buttonHover = Blank("buttonHover");
        gameUserInterface.PortraitTexture = Blank("PortraitTexture");
        gameUserInterface.ExperienceBarTexture = Blank("ExperienceBarTexture");
        gameUserInterface.ExperienceBarFrameTexture = Blank("ExperienceBarFrameTexture");
        gameUserInterface.HealthBarTexture = Blank("HealthBarTexture");
        gameUserInterface.HealthBarFrameTexture = Blank("HealthBarFrameTexture");
        gameUserInterface.EnemyBarTexture = Blank("EnemyBarTexture");
        gameUserInterface.profilePicture = Blank("profilePicture");
        // The target plane and ticker made in BuildGame are handed to GameUserInterface.
        gameUserInterface.TargetPlane = targetPlane;
        gameUserInterface.TargetTicker = targetTicker;

        handlerObject.AddComponent<SkillBar>();
        handlerObject.AddComponent<SkillWindow>();
        handlerObject.AddComponent<ComboSequences>();
        handlerObject.AddComponent<QuestHandler>();
        handlerObject.AddComponent<PlayerHandler>();
        handlerObject.AddComponent<EnemyHandler>();

        // SpawnHandler gets the four enemy prefabs; LevelHandler.LoadLevel calls
        // SpawnHandler.SpawnEnemies for each stage.
        SpawnHandler spawnHandler = handlerObject.AddComponent<SpawnHandler>();
        spawnHandler.Blubb = prefabs.Blubb;
        spawnHandler.Scorpcrab = prefabs.Scorpcrab;
        spawnHandler.Battlerawr = prefabs.Battlerawr;
        spawnHandler.SuperBoss = prefabs.SuperBoss;

        // LevelHandler's Awake stores this instance, and its static methods fail until then.
        handlerObject.AddComponent<LevelHandler>();
        handlerObject.AddComponent<LumiaCore>();
        handlerObject.AddComponent<SoundHandler>().SoundSource = prefabs.SoundSource;
        handlerObject.AddComponent<EffectHandler>();
        handlerObject.AddComponent<ChainHandler>();
        handlerObject.AddComponent<PassiveSkillHandler>();
        handlerObject.AddComponent<Pathfinding>();
        handlerObject.AddComponent<ObjectiveHandler>().PointerArrow = pointerArrow;

        // NetworkScript is added last and receives the player, syncer and combat handler prefabs.
        NetworkScript networkScript = handlerObject.AddComponent<NetworkScript>();
        networkScript.Player = prefabs.Player;
        networkScript.NetworkSyncer = prefabs.NetworkSyncer;
        networkScript.CombatHandler = prefabs.CombatHandler;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        // The position is copied before parenting so the child ends at the parent's origin; for a
        // parent at OutOfSight the child's local position becomes (0, 0, 0).
        child.transform.position = parent.transform.position;
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>A blank placeholder for a texture field, named like the field.</summary>
    private static Texture2D Blank(string name)
    {
        // The object initializer names the texture, which is otherwise blank.
        return new Texture2D(64, 64) { name = name };
    }
}
