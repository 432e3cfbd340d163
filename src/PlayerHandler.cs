/*
 * Tracks the local player's progress and life cycle: experience and level-ups, death and respawn
 * after five seconds, out-of-combat regeneration, buff expiry, and teleports between levels with
 * quest assignment. Experience from the server arrives by RPC into a queue that Update drains each
 * frame into AwardPersonalExperience. Update also detects death when CurrentHP reaches zero or
 * below. Every static member goes through the instance stored in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerHandler : MonoBehaviour
{
    private int highestLevelYet;
    /// <summary>
    /// Indexed by level; level 0 is preset true, so only levels 1 to 3 hand out quests.
    /// </summary>
    private bool[] receivedQuestsYet;

    private static PlayerHandler playerHandler;
    private int experienceNeededToLevelUp = 300;
    private int experience;
    private float respawnTimer;
    private float respawnTime;
    
    private ClassSkill playerClassSkill;
    private ClassSkillName playerClassSkillName;
    private SmileBuff currentSmileBuff;

    private int previousHP;
    private bool regenOn;
    private int regenBonus;
    private float outOfCombatRegenTimer;
    private float outOfCombatRegenInterval;

    private List<int> storedExperience;        

    public static string GetPlayerClassName()
        {
            // A class not listed in the switch yields the empty string.
            string playerClassName = string.Empty;
    
            switch (LumiaCore.Player.GetComponent<StatHolder>().PlayerClass)
            {
                case PlayerClass.Reaper:
                    playerClassName = "Reaper";
                    break;
                case PlayerClass.Assassin:
                    playerClassName = "Assassin";
                    break;
                case PlayerClass.Guardian:
                    playerClassName = "Guardian";
                    break;
                case PlayerClass.Purifier:
                    playerClassName = "Purifier";
                    break;
            }
    
            return playerClassName;
        }

    public static ClassSkill PlayerClassSkill 
    {
        get { return PlayerHandler.playerHandler.playerClassSkill; }
        set { PlayerHandler.playerHandler.playerClassSkill = value; }
    }

    public static ClassSkillName PlayerClassSkillName
    {
        get { return PlayerHandler.playerHandler.playerClassSkillName; }
        set { PlayerHandler.playerHandler.playerClassSkillName = value; }
    }

    public static SmileBuff CurrentSmileBuff
    {
        get { return playerHandler.currentSmileBuff; }
        set { playerHandler.currentSmileBuff = value; }
    }

    public static bool Alive
    {
        get { return LumiaCore.Player.GetComponent<StatHolder>().Alive; }
    }

    public static int Experience
    {
        get { return playerHandler.experience; }
    }

    public static int ExperienceNeededToLevelUp
    {
        get { return playerHandler.experienceNeededToLevelUp; }
    }

    public static void SetCameraForBoss()
    {
        GameObject.Find("Main Camera").GetComponent<CameraScript>().SetTargetCameraDistance(20);
    }

    public static void AwardExperience(int amountToAward)
    {
        // Only the server awards. It queues locally and sends a buffered RPC to the others, so
        // clients that connect later also receive it.
        if (LumiaCore.PeerType == NetworkPeerType.Server)
        {
            playerHandler.AwardExperienceRPC(amountToAward);
            playerHandler.networkView.RPC("AwardExperienceRPC", RPCMode.OthersBuffered, amountToAward);
        }
    }

    public static void AwardPersonalExperience(int amountToAward)
    {
        // Overflow carries over: needing 300 with 250 held, an award of 120 gives 370, so the
        // level goes up and the extra 70 is awarded again through the recursive call.
        playerHandler.experience += amountToAward;
        int extraExp = 0;

        // At level 99, experience keeps adding up without a level-up, and extraExp stays 0, so
        // there is no recursion.
        if (playerHandler.experience >= playerHandler.experienceNeededToLevelUp && LumiaCore.Player.GetComponent<StatHolder>().Level < 99)
        {
            extraExp = playerHandler.experience - playerHandler.experienceNeededToLevelUp;
            LevelUp();
        }

        if (extraExp > 0)
        {
            AwardPersonalExperience(extraExp);
        }
    }

    [RPC]
    public void AwardExperienceRPC(int amountToAward)
    {
        // Queued rather than applied, so it is used only once Update runs with a player present.
        storedExperience.Add(amountToAward);
    }

    public static void SendPlayerToHighestLevel(NetworkPlayer playerToSend)
    {
        // Sends this peer's highest reached level to just the one given player.
        playerHandler.networkView.RPC("RPCSendPlayerToHighestLevel", playerToSend, playerHandler.highestLevelYet);
    }

    [RPC]
    private void RPCSendPlayerToHighestLevel(int levelToSendTo)
    {
        // Replays the completion of each level in order, teleporting to the start of level i + 1
        // each time, so the player ends at the start of levelToSendTo; 0 does nothing.
        for (int i = 0; i < levelToSendTo; i++)
        {
            LevelHandler.CompleteLevel();
            PlayerHandler.TransportPlayerToLevelStart(i + 1);
        }
    }

    public static void SetStatPoints(int value)
    {
        Stats.StatPoints = value;
    }

    private static void LevelUp()
    {
        if (LumiaCore.Player.GetComponent<StatHolder>().Level < 99)
        {
            GameUserInterface.ActivateLevelUpButton();

            Stats.IncreaseLevel();
            Stats.IncreaseLevel();
            Stats.IncreaseLevel();
            Stats.IncreaseLevel();
            Stats.IncreaseLevel();
            Stats.IncreaseLevel();

            // Experience is zeroed here, and the caller awards the overflow afterwards.
            playerHandler.experience = 0;
            // The threshold grows by 184 plus the player's Level times 1.5, read after the
            // IncreaseLevel calls and rounded; for example, if Level reads 10, it grows by 199.
            playerHandler.experienceNeededToLevelUp += 184 + Mathf.RoundToInt(LumiaCore.Player.GetComponent<StatHolder>().Level * 1.5f);
            EffectHandler.GenerateParticleEffect(ParticleEffectName.LevelUpEffect, LumiaCore.Player.transform.position);
            EffectHandler.GenerateParticleEffect(ParticleEffectName.LevelUpEffect2, LumiaCore.Player.transform.position);

            SoundHandler.Play("levelup");

            LumiaCore.Player.GetComponent<StatHolder>().UpdateHitPointsToOthers();
        }
    }

    public static void TransportPlayerToLevelStart(int levelIndex)
    {
        // Quests are handed out once per level and only when moving past the highest level reached
        // so far, so going back to an earlier level keeps the current quests.
        if(!playerHandler.receivedQuestsYet[levelIndex] && playerHandler.highestLevelYet < levelIndex)
        {
            playerHandler.highestLevelYet = levelIndex;

            ObjectiveHandler.ClearTarget();

            QuestHandler.ClearQuests();
            QuestHandler.AddQuests(levelIndex);

            playerHandler.receivedQuestsYet[levelIndex] = true;
        }

        Level level = LevelHandler.GetLevel(levelIndex);

        Vector3 levelSpawnPosition = level.PlayerSpawnPosition;
        
        // Uses the spawn point's x and z but keeps the player's current height.
        LumiaCore.Player.GetComponent<CharacterControllerScript>().TeleportToTargetLocation(new Vector3(levelSpawnPosition.x, LumiaCore.Player.transform.position.y, levelSpawnPosition.z), level.LevelID);

        // Stage numbers shown are 1-based.
        GameUserInterface.NotifyMessage("Entering Stage " + (levelIndex + 1), 30);
    }

    public static void TransportPlayerToLevelEnd(int levelIndex)
    {
        Level level = LevelHandler.GetLevel(levelIndex);
        // The last room in the list is the end; its X and Y are added to the level's StartPosition
        // on the x and z axes.
        Room roomEnd = level.Rooms[level.Rooms.Count - 1].GetComponent<Room>();
        Vector3 roomEndVector3 = level.StartPosition + new Vector3(roomEnd.X, 0, roomEnd.Y);
        LumiaCore.Player.GetComponent<CharacterControllerScript>().TeleportToTargetLocation(new Vector3(roomEndVector3.x, LumiaCore.Player.transform.position.y, roomEndVector3.z), level.LevelID);

        GameUserInterface.NotifyMessage("Entering Stage " + (levelIndex + 1), 30);
    }

    void Awake()
    {
        playerHandler = this;

        storedExperience = new List<int>();

        respawnTimer = 0;
        // Seconds a dead player waits before Respawn.
        respawnTime = 5.0f;

        // Seconds without taking damage before the regeneration bonus starts.
        outOfCombatRegenInterval = 6.0f;
        outOfCombatRegenTimer = 0.0f;

        regenOn = false;

        receivedQuestsYet = new bool[4] {true, false, false, false};
    }

	// Use this for initialization
	void Start ()
    {
        
    }

    private void Respawn()
    {
        respawnTimer = 0;

        LumiaCore.Player.GetComponent<StatHolder>().Alive = true;

        // Respawn returns the player to the spawn point of the level they died in.
        Vector3 levelSpawnPosition = LevelHandler.GetLevel(LumiaCore.Player.GetComponent<CharacterControllerScript>().CurrentLevelID).PlayerSpawnPosition;

        LumiaCore.Player.GetComponent<CharacterControllerScript>().TeleportToTargetLocation(new Vector3(levelSpawnPosition.x, LumiaCore.Player.transform.position.y, levelSpawnPosition.z), LumiaCore.Player.GetComponent<CharacterControllerScript>().CurrentLevelID);
        GameObject.Find("Main Camera").GetComponent<CameraScript>().Activate(LumiaCore.Player);
        EffectHandler.GenerateParticleEffect(ParticleEffectName.LevelUpEffect2, LumiaCore.Player.transform.position);

        // Restores full HP and pushes the new value to the other peers.
        LumiaCore.Player.GetComponent<StatHolder>().CurrentHP = LumiaCore.Player.GetComponent<StatHolder>().HP;
        LumiaCore.Player.GetComponent<StatHolder>().UpdateHitPointsToOthers();
    }

	// Update is called once per frame
	void Update ()
	{
        if (LumiaCore.Player != null)
        {
            #region Apply Stored Experience
            // A snapshot is taken and the queue cleared, so the loop iterates over a copy rather
            // than the list that RPCs fill.
            List<int> currentStoredExperience = storedExperience.GetRange(0, storedExperience.Count);
            storedExperience.Clear();

            foreach (int currentExperience in currentStoredExperience)
            {
                PlayerHandler.AwardPersonalExperience(currentExperience);
            }
            #endregion

            #region Despawn expired buffs
            if (currentSmileBuff != null)
            {
                if (currentSmileBuff.Expired)
                {
                    // An expired buff is dropped, so CurrentSmileBuff reads null from then on.
                    currentSmileBuff = null;
                }
            }
            #endregion
            #region Check Player is dead or not
            if (LumiaCore.Player.GetComponent<StatHolder>().Alive)
            {
                // Runs only while alive and assumes PlayerClassSkill was assigned earlier.
                playerClassSkill.Update();

                if (LumiaCore.Player.GetComponent<StatHolder>().CurrentHP <= 0)
                {
                    GameUserInterface.BroadcastMessage(LumiaCore.Player.GetComponent<StatHolder>().Name + " was taken down.");
                    GameUserInterface.BroadcastMessageToOthers(LumiaCore.Player.GetComponent<StatHolder>().Name + " was taken down.");
                    LumiaCore.Player.GetComponent<StatHolder>().Alive = false;
                    EffectHandler.GenerateParticleEffect(ParticleEffectName.DeathEffect, LumiaCore.Player.transform.position);
                    // A dead player is sent to (-500, height, -500) in the same level and the
                    // camera is turned off, until Respawn brings both back.
                    LumiaCore.Player.GetComponent<CharacterControllerScript>().TeleportToTargetLocation(new Vector3(-500, LumiaCore.Player.transform.position.y, -500), LumiaCore.Player.GetComponent<CharacterControllerScript>().CurrentLevelID);
                    GameObject.Find("Main Camera").GetComponent<CameraScript>().Deactivate();
                    LumiaCore.Player.GetComponent<CharacterControllerScript>().Stop();
                }
            }
            else
            {
                // The timer runs only while dead and is zeroed by Respawn.
                respawnTimer += Time.deltaTime;

                if (respawnTimer > respawnTime)
                {
                    Respawn();
                }
            }
            #endregion

            #region Regeneration Skill
            // if players HP decreases
            if (previousHP > LumiaCore.Player.GetComponent<StatHolder>().CurrentHP)
            {
                // Any drop in HP since last frame restarts the 6-second wait and removes an active
                // bonus.
                outOfCombatRegenTimer = 0;

                // if regen was on then turn it off for the 6 seconds
                if (regenOn)
                {
                    regenOn = false;
                    // The exact amount that was added is subtracted, which works because
                    // regenBonus is kept until it is removed.
                    LumiaCore.Player.GetComponent<StatHolder>().HPRegenBonus -= regenBonus;
                    LumiaCore.Player.GetComponent<StatHolder>().UpdateHitPointsToOthers();
                }
            }

            outOfCombatRegenTimer += Time.deltaTime;

            // The bonus is applied once per quiet spell, not every frame, because regenOn blocks
            // re-entry.
            if (!regenOn && outOfCombatRegenTimer > outOfCombatRegenInterval)
            {
                // One fifth of max HP, rounded; for example, HP 230 gives 46.
                regenBonus = Mathf.RoundToInt((LumiaCore.Player.GetComponent<StatHolder>().HP / 5f));
                LumiaCore.Player.GetComponent<StatHolder>().HPRegenBonus += regenBonus;
                regenOn = true;
                LumiaCore.Player.GetComponent<StatHolder>().UpdateHitPointsToOthers();
            }
            #endregion

            // Stored last, so next frame's comparison sees every HP change from this frame,
            // including a restore on respawn.
            previousHP = LumiaCore.Player.GetComponent<StatHolder>().CurrentHP;
        }
	}
}
