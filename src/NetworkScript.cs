/*
 * Runs a networked session in the game scene. When the static Connect flag is set, Update starts a
 * server; when disconnected, it asks NetworkConnector to join the chosen host. Once a peer is
 * connected and the level is loaded, it spawns the local player. On the host the level is loaded
 * directly; on clients it arrives through the buffered LoadLevel RPC. Spawning applies the stats,
 * class skill and look from CharacterSelection.PlayerData, then asks the server for enemy HP and
 * the highest level. Connection callbacks adjust monster difficulty on the server, and a
 * disconnect timer returns to scene 0.
 */
using UnityEngine;
 
public class NetworkScript : MonoBehaviour {

    #region Private Fields
    private bool connected;

    private string remoteIP = "169.254.68.86";
    private int remotePort = 25000;
    /// <summary>
    /// Port passed to Network.InitializeServer when this peer hosts.
    /// </summary>
    private int listenPort = 25000;
    private bool useNAT = true;
    private string yourIP = string.Empty;
    private string yourPort = string.Empty;
    /// <summary>
    /// Set when the local player is spawned. From then on, losing the connection starts the
    /// return-to-menu timer.
    /// </summary>
    private bool playerCreated;
    #endregion

    #region Public Fields
    public GameObject Player;
    public GameObject NetworkSyncer;
    public GameObject CombatHandler;
    #endregion

    #region Private Fields
    private bool serverStarted;
    /// <summary>
    /// Set on the host by StartServer and on clients by the LoadLevel RPC; spawning waits for it.
    /// </summary>
    private bool levelLoadedYet;
    #endregion

    #region Public Static Fields
    /// <summary>
    /// Set by StartNewServer before it loads the game scene. Update starts the server and then
    /// clears the flag.
    /// </summary>
    public static bool Connect;
    public static PlayerClass playerClass;
    public static string ServerName;
    public static int PlayerCount;
    #endregion

    #region Private Fields
    private float disconnectTimer;
    /// <summary>
    /// Seconds the disconnect message stays up before scene 0 is loaded.
    /// </summary>
    private float disconnectDelay = 6;
    /// <summary>
    /// Never cleared, so a join is attempted once per instance, even if it fails.
    /// </summary>
    private bool tryingToConnect;
    #endregion

    #region Methods
    void Start() {
        connected = false;
        playerCreated = false;
    }

    /// <summary>
    /// Returns the starting stats and class skill for a class. Each class puts 40 in one stat and
    /// spreads 20, 20, 5 and 1 over the rest; for example, Reaper is Str 40, Dex 20, Vit 20, Agi 5,
    /// Luk 1. A class with no case gets the PlayerData as constructed.
    /// </summary>
    public static PlayerData GetBuild(PlayerClass buildName) {
        PlayerData build = new PlayerData();
        switch (buildName) {
            case PlayerClass.Reaper: {
                build.ClassSkill = ClassSkillName.Impact;
                build.Str = 40;
                build.Dex = 20;
                build.Agi = 5;
                build.Vit = 20;
                build.Luk = 1;
            }
            break;
            case PlayerClass.Assassin: {
                build.ClassSkill = ClassSkillName.Shadowstep;
                build.Str = 5;
                build.Dex = 40;
                build.Agi = 20;
                build.Vit = 1;
                build.Luk = 20;
            }
            break;
            case PlayerClass.Guardian: {
                build.ClassSkill = ClassSkillName.SoulLink;
                build.Str = 20;
                build.Dex = 20;
                build.Agi = 5;
                build.Vit = 40;
                build.Luk = 1;
            }
            break;
            case PlayerClass.Purifier: {
                build.ClassSkill = ClassSkillName.Smile;
                build.Str = 1;
                build.Dex = 5;
                build.Agi = 20;
                build.Vit = 20;
                build.Luk = 40;
            }
            break;
        }

        return build;
    }

    /// <summary>
    /// Creates the local player with Network.Instantiate so every peer gets a copy. It is placed at
    /// level 0's spawn point at a fixed height of 0.8, and its StatHolder is filled from the
    /// character chosen in CharacterSelection. The class is derived from the chosen class skill
    /// rather than stored directly.
    /// </summary>
    private void SpawnPlayer() {
        Debug.Log("Rawr");
        GameObject mainCamera = GameObject.Find("Main Camera");
        Vector3 playerSpawn = LevelHandler.GetLevel(0).PlayerSpawnPosition;
        GameObject playerController = (GameObject) Network.Instantiate(Player,
        new Vector3(playerSpawn.x, 0.8f, playerSpawn.z),
        Player.transform.rotation, 0);
        CameraScript cameraScript = mainCamera.GetComponent<CameraScript>();
        LumiaCore.Player = playerController;
        playerController.GetComponent<StatHolder>().MovementSpeed = 6;
        EffectHandler.GenerateParticleEffect(ParticleEffectName.Flash, playerController.transform.position);
        EffectHandler.GenerateParticleEffect(ParticleEffectName.Sparks, playerController.transform.position);

        PlayerData playerData = CharacterSelection.PlayerData;

        // BETA VERSION IMPORTANT
        playerController.GetComponent<StatHolder>().Level = 33;

        playerController.GetComponent<StatHolder>().Strength = playerData.Str;
        playerController.GetComponent<StatHolder>().Dexterity = playerData.Dex;
        playerController.GetComponent<StatHolder>().Agility = playerData.Agi;
        playerController.GetComponent<StatHolder>().Vitality = playerData.Vit;
        playerController.GetComponent<StatHolder>().Luck = playerData.Luk;
        PlayerHandler.SetStatPoints(0);

        playerController.GetComponent<StatHolder>().Name = playerData.Name;
        Stats.CalculateStatPointCosts();

        // Reaper gets a movement bonus of -1 and keeps the prefab's texture. Assassin gets +1 and
        // its own texture. Guardian and Purifier leave the bonus untouched and load their own
        // textures by resource name.
        switch (playerData.ClassSkill) {
            case ClassSkillName.Impact: {
                PlayerHandler.PlayerClassSkill = new Impact();
                playerController.GetComponent<StatHolder>().PlayerClass = PlayerClass.Reaper;
                playerController.GetComponent<StatHolder>().MovementSpeedBonus = -1;
            }
            break;
            case ClassSkillName.Shadowstep: {
                PlayerHandler.PlayerClassSkill = new Shadowstep();
                playerController.GetComponent<StatHolder>().PlayerClass = PlayerClass.Assassin;
                playerController.GetComponent<StatHolder>().MovementSpeedBonus = 1;
                playerController.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture
                    = (Texture)Resources.Load("GuloGuloTexture2Purple");
            }
            break;
            case ClassSkillName.SoulLink: {
                PlayerHandler.PlayerClassSkill = new SoulLink();
                playerController.GetComponent<StatHolder>().PlayerClass = PlayerClass.Guardian;
                playerController.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture
                    = (Texture)Resources.Load("GuloGuloTexture2Yellow");
            }
            break;
            case ClassSkillName.Smile: {
                PlayerHandler.PlayerClassSkill = new Smile();
                playerController.GetComponent<StatHolder>().PlayerClass = PlayerClass.Purifier;
                playerController.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture
                    = (Texture)Resources.Load("GuloGuloTexture2Green");
            }
            break;
        }
        // Sent after the class switch so other peers receive the final values.
        playerController.GetComponent<StatHolder>().UpdateBaseStatsToOthers();
        playerController.GetComponent<StatHolder>().UpdateHitPointsToOthers();

        // BETA VERSION IMPORTANT
        playerController.GetComponent<CharacterControllerScript>().AttackSoundEffect = "swishblam";
        // Enumerating an Animation component yields its AnimationStates. Idle plays at normal
        // speed, Movement at triple speed, and every other clip at 1.5.
        foreach (AnimationState animationState in playerController.GetComponent<Animation>()) {
            if (animationState.name == "Idle") {
                animationState.speed = 1f;
            } else if (animationState.name == "Movement") {
                animationState.speed = 3;
            } else {
                animationState.speed = 1.5f;
            }
        }
        cameraScript.Activate(playerController);

        // Start quest handling

        QuestHandler.AddQuests(0);
        QuestHandler.ApplyQuestBuffer();
    }

    /// <summary>
    /// Clients get this through the buffered RPC sent by StartServer. A client that joins later
    /// therefore still receives the seed and builds the same level; setting levelLoadedYet then
    /// lets Update spawn the player.
    /// </summary>
    [RPC]
    private void LoadLevel(int seed) {
        LevelHandler.LoadLevel(seed);
        levelLoadedYet = true;
    }

    /// <summary>
    /// Hosts once per instance. It points the master server and NAT facilitator at fixed hosts,
    /// opens a server for 3 connections on listenPort, registers it under the game type that
    /// ServerList queries, and marks this peer as server.
    /// </summary>
    private void StartServer() {
        if (!serverStarted) {
            MasterServer.ipAddress = "203.0.113.20";
            MasterServer.port = 23466;
            Network.natFacilitatorIP = "203.0.113.20";
            Network.natFacilitatorPort = 50005;
            Network.InitializeServer(3, listenPort, useNAT);
            MasterServer.RegisterHost("AccessLumia", ServerName);
            LumiaCore.PeerType = NetworkPeerType.Server;

            // begin hack 
            Object[] gos = FindObjectsOfType(typeof(GameObject));
            foreach (GameObject go in gos) {
                go.SendMessage("OnNetworkLoadedLevel",
                SendMessageOptions.DontRequireReceiver);
            }
            // end hack
            Network.Instantiate(CombatHandler, new Vector3(), new Quaternion(), 0);

            serverStarted = true;

            // The host generates the level and keeps its seed, then sends the seed with
            // OthersBuffered so that clients, including later joiners, load the same level.
            int seed = LevelHandler.LoadLevel();
            levelLoadedYet = true;
            networkView.RPC("LoadLevel", RPCMode.OthersBuffered, seed);
        }
    }

    /// <summary>
    /// Called on a client after it joins. It repeats the OnNetworkLoadedLevel broadcast and creates
    /// a NetworkSyncer over the network, whose Start asks the server for enemy HP.
    /// </summary>
    void OnConnectedToServer() {
        if (LumiaCore.PeerType == NetworkPeerType.Server) {
            LumiaCore.AdjustMonsterDifficultyUp();
        }
        // begin hack 
        Object[] gos = FindObjectsOfType(typeof(GameObject));
        foreach (GameObject go in gos) {
            go.SendMessage("OnNetworkLoadedLevel",
            SendMessageOptions.DontRequireReceiver);
        }
        // end hack
        Network.Instantiate(NetworkSyncer, new Vector3(300, 200, 100), new Quaternion(), 0);
    }

    void OnNetworkLoadedLevel() {

    }

    /// <summary>
    /// Runs on the server when a client leaves. It removes the player from LumiaCore, drops their
    /// buffered RPCs in group 0 so later joiners do not replay them, and destroys their networked
    /// objects.
    /// </summary>
    void OnPlayerDisconnected(NetworkPlayer player) {
        LumiaCore.RemovePlayer(player);
        Network.RemoveRPCs(player, 0);
        Network.DestroyPlayerObjects(player);
        if (LumiaCore.PeerType == NetworkPeerType.Server) {
            LumiaCore.AdjustMonsterDifficultyDown();
        }
    }

    /// <summary>
    /// Each join raises and each leave lowers monster difficulty, and only on a peer that LumiaCore
    /// marks as server.
    /// </summary>
    void OnPlayerConnected(NetworkPlayer player) {
        if (LumiaCore.PeerType == NetworkPeerType.Server) {
            LumiaCore.AdjustMonsterDifficultyUp();
        }
    }

    /// <summary>
    /// Makes every enemy's StatHolder send its HP; a newly spawned player calls this on the server.
    /// </summary>
    [RPC]
    public void RequestStatUpdate() {
        for (int i = 0; i < LumiaCore.EnemyList.Count; i++) {
            LumiaCore.EnemyList[i].GetComponent<StatHolder>().UpdateHP();
        }
    }

    /// <summary>
    /// Runs on the server. The requesting client passes its own NetworkPlayer so the answer goes
    /// back to it.
    /// </summary>
    [RPC]
    private void GetHighestLevelFromServer(NetworkPlayer playerToSendTo) {
        PlayerHandler.SendPlayerToHighestLevel(playerToSendTo);
    }

    // Update is called once per frame
    void Update() {
        // The flag is cleared right after the call, and StartServer also guards itself with
        // serverStarted.
        if (Connect) {
            StartServer();
            Connect = false;
        }
        // Peer type leaves Disconnected once a server is initialised or a client connects, so both
        // host and client reach the spawn step here.
        if (Network.peerType != NetworkPeerType.Disconnected) {
            // Spawning waits until the level exists, so the level 0 spawn position is available.
            // After spawning, the server is asked for enemy HP and for this player's highest
            // level.
            if (!playerCreated && levelLoadedYet) {
                playerCreated = true;
                SpawnPlayer();
                connected = false;
                networkView.RPC("RequestStatUpdate", RPCMode.Server);
                networkView.RPC("GetHighestLevelFromServer", RPCMode.Server, Network.player);
                GameUserInterface.NotifyMessage("Entering Stage 1", 30);
            }
        } else {
            if (!tryingToConnect) {
                NetworkConnector.Connect();
                tryingToConnect = true;
            }
            // Only a session that had spawned a player counts as dropped. The message is repeated
            // each frame; after disconnectDelay seconds, scene 0 is loaded and the connector,
            // which survives scene loads, is destroyed.
            if (playerCreated) {
                disconnectTimer += Time.deltaTime;
                GameUserInterface.NotifyMessage("Disconnected from Server.", 25);
                if (disconnectTimer > disconnectDelay) {
                    Application.LoadLevel(0);
                    NetworkConnector.DestroyNow();
                }
            }
        }
    }
    #endregion
}
