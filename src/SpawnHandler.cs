/*
 * Populates a generated level with networked enemies and gives each one its fixed stats. Awake
 * stores itself in a static field and fills one pool per level, mapping enemy name to spawn count.
 * SpawnEnemies picks the pool by the level's ID, gathers the grid cells of every room except the
 * first and last, and for each name places that many enemies on distinct random cells. SpawnEnemy
 * maps each name to one of four prefabs, instantiates it over the network, sets its IDs, calls
 * SetStats, then registers it with EnemyHandler and LumiaCore. Awake must run before either static
 * method.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene instance only supplies the prefab slots and the pool fields; all spawning goes through
/// the static methods, which reach this instance through spawnHandler.
/// </summary>
public class SpawnHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read by both static methods without a null check, so calling them before
    /// any SpawnHandler has woken throws a NullReferenceException. With more than one instance in
    /// the scene, the last one to run Awake is the one used.
    /// </summary>
    private static SpawnHandler spawnHandler;

    /// <summary>
    /// Each list holds candidate pools for one level, and SpawnEnemies draws one of them at random
    /// per call. In a pool the int is how many of that enemy to spawn, not a weight. Level IDs 0 to
    /// 3 select fields 1 to 4.
    /// </summary>
    private List<Dictionary<EnemyName, int>> enemySpawnPoolLevel1;
    private List<Dictionary<EnemyName, int>> enemySpawnPoolLevel2;
    private List<Dictionary<EnemyName, int>> enemySpawnPoolLevel3;
    private List<Dictionary<EnemyName, int>> enemySpawnPoolLevel4;

    /// <summary>
    /// Public prefab slots. SpawnEnemy reuses the first three for the later variants of the same
    /// body, and uses SuperBoss only for HardRockFirelord.
    /// </summary>
    public GameObject Blubb;
    public GameObject Scorpcrab;
    public GameObject Battlerawr;
    public GameObject SuperBoss;

    /// <summary>
    /// Unity runs Awake before any Start in the scene, so the pools are ready for callers in any
    /// Start. Each level list gets exactly one pool here, so the random draw in SpawnEnemies always
    /// returns it.
    /// </summary>
    void Awake()
    {
        spawnHandler = this;

        enemySpawnPoolLevel1 = new List<Dictionary<EnemyName, int>>();
        enemySpawnPoolLevel2 = new List<Dictionary<EnemyName, int>>();
        enemySpawnPoolLevel3 = new List<Dictionary<EnemyName, int>>();
        enemySpawnPoolLevel4 = new List<Dictionary<EnemyName, int>>();

        // Totals per pool: 30 + 15 + 10 + 1 = 56 enemies for level 0, 77 for level 1, 95 for level
        // 2 and 102 for level 3. SpawnEnemies takes one free cell per enemy, so the spawnable
        // rooms of a level must hold at least that many cells.
        Dictionary<EnemyName, int> pool1_1 = new Dictionary<EnemyName, int>();
        pool1_1.Add(EnemyName.Blubb, 30);
        pool1_1.Add(EnemyName.Scorpcrab, 15);
        pool1_1.Add(EnemyName.Battlerawr, 10);
        // Each pool ends with one boss spawned once; SetStats registers it through
        // LumiaCore.AddBoss.
        pool1_1.Add(EnemyName.BlubTheAlmighty, 1);
        enemySpawnPoolLevel1.Add(pool1_1);

        Dictionary<EnemyName, int> pool2_1 = new Dictionary<EnemyName, int>();
        pool2_1.Add(EnemyName.Blablubb, 22);
        pool2_1.Add(EnemyName.Scioncrab, 40);
        pool2_1.Add(EnemyName.Salarawr, 14);
        pool2_1.Add(EnemyName.TheScorpbutcher, 1);
        enemySpawnPoolLevel2.Add(pool2_1);

        Dictionary<EnemyName, int> pool3_1 = new Dictionary<EnemyName, int>();
        pool3_1.Add(EnemyName.Bubblob, 14);
        pool3_1.Add(EnemyName.Mizucrub, 25);
        pool3_1.Add(EnemyName.Umirawr, 55);
        pool3_1.Add(EnemyName.Lucky, 1);
        enemySpawnPoolLevel3.Add(pool3_1);

        Dictionary<EnemyName, int> pool4_1 = new Dictionary<EnemyName, int>();
        pool4_1.Add(EnemyName.Nublub, 33);
        pool4_1.Add(EnemyName.Qurrabu, 35);
        pool4_1.Add(EnemyName.Nekonyaa, 33);
        pool4_1.Add(EnemyName.HardRockFirelord, 1);
        enemySpawnPoolLevel4.Add(pool4_1);
    }

    void Start()
    {

    }

    /// <summary>
    /// Overwrites the freshly instantiated enemy's StatHolder and AIControllerScript with a fixed
    /// block per name. Later-level variants also multiply the prefab's scale and put a texture
    /// loaded from Resources on the mesh, and the four bosses register with LumiaCore.AddBoss. A
    /// name with no case leaves the prefab's values untouched. The instance needs a StatHolder and
    /// an AIControllerScript, and the textured cases a SkinnedMeshRenderer in its children, or the
    /// first access to the missing component throws.
    /// </summary>
    private static void SetStats(GameObject enemyInstance, EnemyName name)
    {
        StatHolder enemyStats = enemyInstance.GetComponent<StatHolder>();

        switch (name)
        {
            // Level 0 enemies keep their prefab's scale and texture; only the stats and AI tuning
            // change.
            case EnemyName.Blubb: 
                enemyStats.Name = "Blubb";
                enemyStats.BaseExperience = 15;
                enemyStats.Level = 30;
                enemyStats.HP = 850;
                enemyStats.MinBaseAttack = 20;
                enemyStats.MaxBaseAttack = 35;
                enemyStats.Strength = 10;
                enemyStats.Dexterity = 35;
                enemyStats.Agility = 20;
                enemyStats.Vitality = 1;
                enemyStats.Luck = 25;
                enemyStats.DefenseBonus = 8;
                enemyStats.MovementSpeed = 2.5f;
                enemyStats.Range = 2.0f;
                // ChaseDistance is derived from the Range assigned just above, so Range must be
                // set first in every case; here 2.0 × 2 = 4. The multiplier varies per enemy, up
                // to 5 for Salarawr (2 × 5 = 10).
                enemyInstance.GetComponent<AIControllerScript>().ChaseDistance = enemyStats.Range * 2.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseIntensity = 0.75f;
                enemyInstance.GetComponent<AIControllerScript>().CloseInTreshold = 0.8f;
                enemyInstance.GetComponent<AIControllerScript>().Cowardice = 0.75f;
                enemyInstance.GetComponent<AIControllerScript>().InterestInPlayerActions = 0.94f;
                enemyInstance.GetComponent<AIControllerScript>().Daring = 0f;
                enemyInstance.GetComponent<AIControllerScript>().Loyalty = 1.0f;

                break;

            case EnemyName.Scorpcrab:
                enemyStats.Name = "Scorpcrab";
                enemyStats.BaseExperience = 18;
                enemyStats.Level = 35;
                enemyStats.HP = 1203;
                enemyStats.MinBaseAttack = 30;
                enemyStats.MaxBaseAttack = 44;
                enemyStats.Strength = 25;
                enemyStats.Dexterity = 10;
                enemyStats.Agility = 3;
                enemyStats.Vitality = 45;
                enemyStats.Luck = 2;
                enemyStats.DefenseBonus = 25;
                enemyStats.MovementSpeed = 2f;
                enemyStats.Range = 2.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseDistance = enemyStats.Range * 3.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseIntensity = 0.75f;
                enemyInstance.GetComponent<AIControllerScript>().CloseInTreshold = 0.8f;
                enemyInstance.GetComponent<AIControllerScript>().Cowardice = 1f;
                enemyInstance.GetComponent<AIControllerScript>().InterestInPlayerActions = 0.94f;
                enemyInstance.GetComponent<AIControllerScript>().Daring = 0f;
                enemyInstance.GetComponent<AIControllerScript>().Loyalty = 0.5f;

                break;

            case EnemyName.Battlerawr:
                enemyStats.Name = "Battlerawr";
                enemyStats.BaseExperience = 29;
                enemyStats.Level = 40;
                enemyStats.HP = 1537;
                enemyStats.MinBaseAttack = 25;
                enemyStats.MaxBaseAttack = 88;
                enemyStats.Strength = 15;
                enemyStats.Dexterity = 10;
                enemyStats.Agility = 45;
                enemyStats.Vitality = 5;
                enemyStats.Luck = 15;
                enemyStats.DefenseBonus = 10;
                enemyStats.MovementSpeed = 4f;
                enemyStats.Range = 2f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseDistance = enemyStats.Range * 2.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseIntensity = 0.9f;
                enemyInstance.GetComponent<AIControllerScript>().CloseInTreshold = 0.6f;
                enemyInstance.GetComponent<AIControllerScript>().Cowardice = 1f;
                enemyInstance.GetComponent<AIControllerScript>().InterestInPlayerActions = 0.5f;
                enemyInstance.GetComponent<AIControllerScript>().Daring = 0f;
                enemyInstance.GetComponent<AIControllerScript>().Loyalty = 0.3f;

                break;

            case EnemyName.Blablubb:

                // Multiplies the prefab's scale rather than setting it, so a prefab at scale 1
                // becomes 1.2. Level 1 variants use 1.2, level 2 variants 1.4, level 3 variants
                // 1.6, the three pool bosses 2.5 and HardRockFirelord 3.
                enemyInstance.transform.localScale *= 1.2f;

                enemyStats.Name = "Blablubb";
                enemyStats.BaseExperience = 62;
                enemyStats.Level = 52;
                enemyStats.HP = 1952;
                enemyStats.MinBaseAttack = 50;
                enemyStats.MaxBaseAttack = 76;
                enemyStats.Strength = 2;
                enemyStats.Dexterity = 15;
                enemyStats.Agility = 35;
                enemyStats.Vitality = 1;
                enemyStats.Luck = 42;
                enemyStats.DefenseBonus = 3;
                enemyStats.MovementSpeed = 3f;
                enemyStats.Range = 2.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseDistance = enemyStats.Range * 4.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseIntensity = 0.75f;
                enemyInstance.GetComponent<AIControllerScript>().CloseInTreshold = 0.8f;
                enemyInstance.GetComponent<AIControllerScript>().Cowardice = 0.87f;
                enemyInstance.GetComponent<AIControllerScript>().InterestInPlayerActions = 0.94f;
                enemyInstance.GetComponent<AIControllerScript>().Daring = 0f;
                enemyInstance.GetComponent<AIControllerScript>().Loyalty = 1.0f;
                // Reading Renderer.material gives this renderer its own material copy, so the
                // texture swap changes only this enemy and not the other enemies built from the
                // same Blubb prefab.
                enemyInstance.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = (Texture2D)Resources.Load("blablubbtexture");
                // Stores the same resource name that was loaded on the line above, so the two
                // strings must change together.
                enemyStats.TextureName = "blablubbtexture";
                break;

            case EnemyName.Scioncrab:

                enemyInstance.transform.localScale *= 1.2f;

                // Same Scorpcrab body as the level 0 crab, told apart only by scale, texture and
                // these numbers.
                enemyStats.Name = "Scioncrab";
                enemyStats.BaseExperience = 45;
                enemyStats.Level = 58;
                enemyStats.HP = 2880;
                enemyStats.MinBaseAttack = 82;
                enemyStats.MaxBaseAttack = 121;
                enemyStats.Strength = 35;
                enemyStats.Dexterity = 10;
                enemyStats.Agility = 13;
                enemyStats.Vitality = 25;
                enemyStats.Luck = 12;
                enemyStats.DefenseBonus = 40;
                enemyStats.MovementSpeed = 2f;
                enemyStats.Range = 2.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseDistance = enemyStats.Range * 4.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseIntensity = 0.75f;
                enemyInstance.GetComponent<AIControllerScript>().CloseInTreshold = 0.8f;
                enemyInstance.GetComponent<AIControllerScript>().Cowardice = 1f;
                enemyInstance.GetComponent<AIControllerScript>().InterestInPlayerActions = 0.94f;
                enemyInstance.GetComponent<AIControllerScript>().Daring = 0f;
                enemyInstance.GetComponent<AIControllerScript>().Loyalty = 0.5f;
                enemyInstance.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = (Texture2D)Resources.Load("scioncrabtexture");
                enemyStats.TextureName = "scioncrabtexture";
                break;

            case EnemyName.Salarawr:

                enemyInstance.transform.localScale *= 1.2f;

                enemyStats.Name = "Salarawr";
                enemyStats.BaseExperience = 74;
                enemyStats.Level = 64;
                enemyStats.HP = 2450;
                enemyStats.MinBaseAttack = 20;
                enemyStats.MaxBaseAttack = 135;
                enemyStats.Strength = 15;
                enemyStats.Dexterity = 55;
                enemyStats.Agility = 81;
                enemyStats.Vitality = 5;
                enemyStats.Luck = 15;
                enemyStats.DefenseBonus = 10;
                enemyStats.MovementSpeed = 4f;
                enemyStats.Range = 2f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseDistance = enemyStats.Range * 5.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseIntensity = 0.9f;
                enemyInstance.GetComponent<AIControllerScript>().CloseInTreshold = 0.6f;
                enemyInstance.GetComponent<AIControllerScript>().Cowardice = 1f;
                enemyInstance.GetComponent<AIControllerScript>().InterestInPlayerActions = 0.5f;
                enemyInstance.GetComponent<AIControllerScript>().Daring = 0f;
                enemyInstance.GetComponent<AIControllerScript>().Loyalty = 0.3f;
                enemyInstance.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = (Texture2D)Resources.Load("salarawrtexture");
                enemyStats.TextureName = "salarawrtexture";
                break;

            case EnemyName.Bubblob:

                // Apart from experience, level, HP and the 50 to 76 attack range, these numbers
                // repeat Blubb's block.
                enemyInstance.transform.localScale *= 1.4f;

                enemyStats.Name = "Bubblob";
                enemyStats.BaseExperience = 76;
                enemyStats.Level = 59;
                enemyStats.HP = 4510;
                enemyStats.MinBaseAttack = 50;
                enemyStats.MaxBaseAttack = 76;
                enemyStats.Strength = 10;
                enemyStats.Dexterity = 35;
                enemyStats.Agility = 20;
                enemyStats.Vitality = 1;
                enemyStats.Luck = 25;
                enemyStats.DefenseBonus = 8;
                enemyStats.MovementSpeed = 2.5f;
                enemyStats.Range = 2.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseDistance = enemyStats.Range * 2.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseIntensity = 0.75f;
                enemyInstance.GetComponent<AIControllerScript>().CloseInTreshold = 0.8f;
                enemyInstance.GetComponent<AIControllerScript>().Cowardice = 0.75f;
                enemyInstance.GetComponent<AIControllerScript>().InterestInPlayerActions = 0.94f;
                enemyInstance.GetComponent<AIControllerScript>().Daring = 0f;
                enemyInstance.GetComponent<AIControllerScript>().Loyalty = 1.0f;
                enemyInstance.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = (Texture2D)Resources.Load("bubblobtexture");
                enemyStats.TextureName = "bubblobtexture";
                break;

            case EnemyName.Mizucrub:
                enemyInstance.transform.localScale *= 1.4f;

                enemyStats.Name = "Mizucrub";
                enemyStats.BaseExperience = 98;
                enemyStats.Level = 64;
                enemyStats.HP = 5150;
                enemyStats.MinBaseAttack = 120;
                enemyStats.MaxBaseAttack = 155;
                enemyStats.Strength = 1;
                enemyStats.Dexterity = 10;
                enemyStats.Agility = 3;
                enemyStats.Vitality = 72;
                enemyStats.Luck = 2;
                enemyStats.DefenseBonus = 12;
                enemyStats.MovementSpeed = 1.5f;
                enemyStats.Range = 2.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseDistance = enemyStats.Range * 3.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseIntensity = 0.75f;
                enemyInstance.GetComponent<AIControllerScript>().CloseInTreshold = 0.8f;
                enemyInstance.GetComponent<AIControllerScript>().Cowardice = 1f;
                enemyInstance.GetComponent<AIControllerScript>().InterestInPlayerActions = 0.94f;
                enemyInstance.GetComponent<AIControllerScript>().Daring = 0f;
                enemyInstance.GetComponent<AIControllerScript>().Loyalty = 0.5f;
                enemyInstance.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = (Texture2D)Resources.Load("mizucrubtexture");
                enemyStats.TextureName = "mizucrubtexture";
                break;

            case EnemyName.Umirawr:
                enemyInstance.transform.localScale *= 1.4f;

                enemyStats.Name = "Umirawr";
                enemyStats.BaseExperience = 92;
                enemyStats.Level = 67;
                enemyStats.HP = 6560;
                enemyStats.MinBaseAttack = 112;
                enemyStats.MaxBaseAttack = 146;
                enemyStats.Strength = 3;
                enemyStats.Dexterity = 85;
                enemyStats.Agility = 56;
                enemyStats.Vitality = 31;
                enemyStats.Luck = 9;
                enemyStats.DefenseBonus = 13;
                enemyStats.MovementSpeed = 5.8f;
                enemyStats.Range = 2f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseDistance = enemyStats.Range * 2.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseIntensity = 1f;
                enemyInstance.GetComponent<AIControllerScript>().CloseInTreshold = 0.6f;
                enemyInstance.GetComponent<AIControllerScript>().Cowardice = 1f;
                enemyInstance.GetComponent<AIControllerScript>().InterestInPlayerActions = 0.5f;
                enemyInstance.GetComponent<AIControllerScript>().Daring = 0f;
                enemyInstance.GetComponent<AIControllerScript>().Loyalty = 0.3f;
                enemyInstance.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = (Texture2D)Resources.Load("umirawrtexture");
                enemyStats.TextureName = "umirawrtexture";
                break;

            // Like Bubblob, this keeps Blubb's attribute block and the 50 to 76 attack range; only
            // experience, level, HP, scale and texture differ.
            case EnemyName.Nublub:

                enemyInstance.transform.localScale *= 1.6f;

                enemyStats.Name = "Nublub";
                enemyStats.BaseExperience = 125;
                enemyStats.Level = 87;
                enemyStats.HP = 12102;
                enemyStats.MinBaseAttack = 50;
                enemyStats.MaxBaseAttack = 76;
                enemyStats.Strength = 10;
                enemyStats.Dexterity = 35;
                enemyStats.Agility = 20;
                enemyStats.Vitality = 1;
                enemyStats.Luck = 25;
                enemyStats.DefenseBonus = 8;
                enemyStats.MovementSpeed = 2.5f;
                enemyStats.Range = 2.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseDistance = enemyStats.Range * 2.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseIntensity = 0.75f;
                enemyInstance.GetComponent<AIControllerScript>().CloseInTreshold = 0.8f;
                enemyInstance.GetComponent<AIControllerScript>().Cowardice = 0.75f;
                enemyInstance.GetComponent<AIControllerScript>().InterestInPlayerActions = 0.94f;
                enemyInstance.GetComponent<AIControllerScript>().Daring = 0f;
                enemyInstance.GetComponent<AIControllerScript>().Loyalty = 1.0f;
                enemyInstance.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = (Texture2D)Resources.Load("nublubtexture");
                enemyStats.TextureName = "nublubtexture";
                break;

            case EnemyName.Qurrabu:

                enemyInstance.transform.localScale *= 1.6f;

                enemyStats.Name = "Qurrabu";
                enemyStats.BaseExperience = 200;
                enemyStats.Level = 93;
                enemyStats.HP = 18620;
                enemyStats.MinBaseAttack = 261;
                enemyStats.MaxBaseAttack = 382;
                enemyStats.Strength = 2;
                enemyStats.Dexterity = 45;
                enemyStats.Agility = 25;
                enemyStats.Vitality = 87;
                enemyStats.Luck = 12;
                enemyStats.DefenseBonus = 45;
                enemyStats.MovementSpeed = 2.2f;
                enemyStats.Range = 2.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseDistance = enemyStats.Range * 3.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseIntensity = 1f;
                enemyInstance.GetComponent<AIControllerScript>().CloseInTreshold = 0.8f;
                enemyInstance.GetComponent<AIControllerScript>().Cowardice = 1f;
                enemyInstance.GetComponent<AIControllerScript>().InterestInPlayerActions = 0.94f;
                enemyInstance.GetComponent<AIControllerScript>().Daring = 0f;
                enemyInstance.GetComponent<AIControllerScript>().Loyalty = 0.5f;
                enemyInstance.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = (Texture2D)Resources.Load("qurrabutexture");
                enemyStats.TextureName = "qurrabutexture";
                break;

            case EnemyName.Nekonyaa:

                enemyInstance.transform.localScale *= 1.6f;

                enemyStats.Name = "Nekonyaa";
                enemyStats.BaseExperience = 300;
                enemyStats.Level = 97;
                enemyStats.HP = 14040;
                enemyStats.MinBaseAttack = 205;
                enemyStats.MaxBaseAttack = 452;
                enemyStats.Strength = 3;
                enemyStats.Dexterity = 21;
                enemyStats.Agility = 95;
                enemyStats.Vitality = 1;
                enemyStats.Luck = 2;
                enemyStats.DefenseBonus = 3;
                enemyStats.MovementSpeed = 8f;
                enemyStats.Range = 2f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseDistance = enemyStats.Range * 2.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseIntensity = 1f;
                enemyInstance.GetComponent<AIControllerScript>().CloseInTreshold = 0.6f;
                enemyInstance.GetComponent<AIControllerScript>().Cowardice = 1f;
                enemyInstance.GetComponent<AIControllerScript>().InterestInPlayerActions = 0.5f;
                enemyInstance.GetComponent<AIControllerScript>().Daring = 0f;
                enemyInstance.GetComponent<AIControllerScript>().Loyalty = 0.3f;
                enemyInstance.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = (Texture2D)Resources.Load("nekonyaatexture");
                enemyStats.TextureName = "nekonyaatexture";
                break;

            // After its stats are set, this boss is passed to LumiaCore.AddBoss, and SpawnEnemy
            // then also passes it to LumiaCore.AddEnemy, so each boss is registered through both
            // calls.
            case EnemyName.BlubTheAlmighty:
                enemyInstance.transform.localScale *= 2.5f;

                enemyStats.Name = "Blub the Almighty";
                enemyStats.BaseExperience = 85;
                enemyStats.Level = 40;
                enemyStats.HP = 11520;
                enemyStats.MinBaseAttack = 95;
                enemyStats.MaxBaseAttack = 224;
                enemyStats.Strength = 15;
                enemyStats.Dexterity = 25;
                enemyStats.Agility = 40;
                enemyStats.Vitality = 25;
                enemyStats.Luck = 20;
                enemyStats.DefenseBonus = 10;
                enemyStats.MovementSpeed = 3f;
                enemyStats.Range = 3f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseDistance = enemyStats.Range * 2.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseIntensity = 0.9f;
                enemyInstance.GetComponent<AIControllerScript>().CloseInTreshold = 0.6f;
                enemyInstance.GetComponent<AIControllerScript>().Cowardice = 1f;
                enemyInstance.GetComponent<AIControllerScript>().InterestInPlayerActions = 0.5f;
                enemyInstance.GetComponent<AIControllerScript>().Daring = 0f;
                enemyInstance.GetComponent<AIControllerScript>().Loyalty = 0.3f;
                enemyInstance.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = (Texture2D)Resources.Load("almightytexture");
                LumiaCore.AddBoss(EnemyName.BlubTheAlmighty, enemyInstance);
                enemyStats.TextureName = "almightytexture";
                break;

            case EnemyName.TheScorpbutcher:
                enemyInstance.transform.localScale *= 2.5f;

                enemyStats.Name = "The Scorpbutcher";
                enemyStats.BaseExperience = 185;
                enemyStats.Level = 40;
                enemyStats.HP = 25308;
                enemyStats.MinBaseAttack = 85;
                enemyStats.MaxBaseAttack = 422;
                enemyStats.Strength = 25;
                enemyStats.Dexterity = 12;
                enemyStats.Agility = 13;
                enemyStats.Vitality = 51;
                enemyStats.Luck = 10;
                enemyStats.DefenseBonus = 25;
                // Written as a sum: 0.5 + 2 = 2.5.
                enemyStats.MovementSpeed = 0.5f + 2f;
                enemyStats.Range = 3f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseDistance = enemyStats.Range * 2.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseIntensity = 0.9f;
                enemyInstance.GetComponent<AIControllerScript>().CloseInTreshold = 0.6f;
                enemyInstance.GetComponent<AIControllerScript>().Cowardice = 1f;
                enemyInstance.GetComponent<AIControllerScript>().InterestInPlayerActions = 0.5f;
                enemyInstance.GetComponent<AIControllerScript>().Daring = 0f;
                enemyInstance.GetComponent<AIControllerScript>().Loyalty = 0.3f;
                enemyInstance.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = (Texture2D)Resources.Load("scorpbutchertexture");
                enemyStats.TextureName = "scorpbutchertexture";
                LumiaCore.AddBoss(EnemyName.TheScorpbutcher, enemyInstance);
                break;

            case EnemyName.Lucky:

                enemyInstance.transform.localScale *= 2.5f;

                enemyStats.Name = "Lucky";
                enemyStats.BaseExperience = 251;
                enemyStats.Level = 40;
                enemyStats.HP = 52307;
                enemyStats.MinBaseAttack = 258;
                enemyStats.MaxBaseAttack = 491;
                enemyStats.Strength = 1;
                enemyStats.Dexterity = 15;
                enemyStats.Agility = 45;
                enemyStats.Vitality = 1;
                enemyStats.Luck = 65;
                enemyStats.DefenseBonus = 10;
                // 0.5 + 3.5 = 4, the fastest of the four bosses (the others move at 3, 2.5 and 2).
                enemyStats.MovementSpeed = 0.5f + 3.5f;
                enemyStats.Range = 3f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseDistance = enemyStats.Range * 2.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseIntensity = 0.9f;
                enemyInstance.GetComponent<AIControllerScript>().CloseInTreshold = 0.6f;
                enemyInstance.GetComponent<AIControllerScript>().Cowardice = 1f;
                enemyInstance.GetComponent<AIControllerScript>().InterestInPlayerActions = 0.5f;
                enemyInstance.GetComponent<AIControllerScript>().Daring = 0f;
                enemyInstance.GetComponent<AIControllerScript>().Loyalty = 0.3f;
                enemyInstance.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = (Texture2D)Resources.Load("luckytexture");
                enemyStats.TextureName = "luckytexture";
                LumiaCore.AddBoss(EnemyName.Lucky, enemyInstance);
                break;

            // Uses its own SuperBoss prefab, so unlike the other scaled cases it loads no texture
            // and leaves TextureName as the prefab had it.
            case EnemyName.HardRockFirelord:
                enemyInstance.transform.localScale *= 3f;

                enemyStats.Name = "Hard Rock Firelord";
                // BaseExperience and HP are both 100000, far above every other entry.
                enemyStats.BaseExperience = 100000;
                enemyStats.Level = 99;
                enemyStats.HP = 100000;
                enemyStats.MinBaseAttack = 452;
                enemyStats.MaxBaseAttack = 721;
                enemyStats.Strength = 25;
                enemyStats.Dexterity = 50;
                enemyStats.Agility = 45;
                enemyStats.Vitality = 68;
                enemyStats.Luck = 25;
                enemyStats.DefenseBonus = 40;
                // 0.5 + 1.5 = 2; with Range 4 below, ChaseDistance comes to 4 × 2 = 8.
                enemyStats.MovementSpeed = 0.5f + 1.5f;
                enemyStats.Range = 4f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseDistance = enemyStats.Range * 2.0f;
                enemyInstance.GetComponent<AIControllerScript>().ChaseIntensity = 1f;
                enemyInstance.GetComponent<AIControllerScript>().CloseInTreshold = 0.6f;
                enemyInstance.GetComponent<AIControllerScript>().Cowardice = 1f;
                enemyInstance.GetComponent<AIControllerScript>().InterestInPlayerActions = 0.5f;
                enemyInstance.GetComponent<AIControllerScript>().Daring = 0f;
                enemyInstance.GetComponent<AIControllerScript>().Loyalty = 0.3f;
                LumiaCore.AddBoss(EnemyName.HardRockFirelord, enemyInstance);

                break;
        }
    }

    /// <summary>
    /// Creates one networked enemy at spawnPosition and wires it into the game. The name picks the
    /// prefab, the instance gets a random facing, its enemy name, group and level ID are set before
    /// SetStats runs, and it is then added to its EnemyHandler group and to LumiaCore. SpawnEnemies
    /// passes the room ID as enemyGroup.
    /// </summary>
    public static void SpawnEnemy(Vector3 spawnPosition, EnemyName name, int enemyGroup, int levelID)
    {
        // Stays null for a name with no case below.
        GameObject prefab = null;

        switch (name)
        {
            // Each later-level enemy reuses a level 0 body: Blubb for the blob line, Scorpcrab for
            // the crab line and Battlerawr for the rawr line; SetStats then sets them apart by
            // scale, texture and numbers.
            case EnemyName.Blubb:
                prefab = spawnHandler.Blubb;
                break;

            case EnemyName.Scorpcrab:
                prefab = spawnHandler.Scorpcrab;
                break;

            case EnemyName.Battlerawr:
                prefab = spawnHandler.Battlerawr;
                break;

            case EnemyName.Blablubb:
                prefab = spawnHandler.Blubb;
                break;

            case EnemyName.Scioncrab:
                prefab = spawnHandler.Scorpcrab;
                break;

            case EnemyName.Salarawr:
                prefab = spawnHandler.Battlerawr;
                break;

            case EnemyName.Bubblob:
                prefab = spawnHandler.Blubb;
                break;

            case EnemyName.Mizucrub:
                prefab = spawnHandler.Scorpcrab;
                break;

            case EnemyName.Umirawr:
                prefab = spawnHandler.Battlerawr;
                break;

            case EnemyName.Nublub:
                prefab = spawnHandler.Blubb;
                break;

            case EnemyName.Qurrabu:
                prefab = spawnHandler.Scorpcrab;
                break;

            case EnemyName.Nekonyaa:
                prefab = spawnHandler.Battlerawr;
                break;
            // The three pool bosses also reuse the base bodies; only HardRockFirelord has a prefab
            // of its own.
            case EnemyName.BlubTheAlmighty:
                prefab = spawnHandler.Blubb;
                break;
            case EnemyName.TheScorpbutcher:
                prefab = spawnHandler.Scorpcrab;
                break;

            case EnemyName.Lucky:
                prefab = spawnHandler.Battlerawr;
                break;
            case EnemyName.HardRockFirelord:
                prefab = spawnHandler.SuperBoss;
                break;
        }

        // Network.Instantiate creates the object across the connected network session in group 0.
        // The int overload of Random.Range excludes its upper bound, so the yaw is a whole number
        // of degrees from 0 to 359, turning only about the vertical axis.
        GameObject enemyInstance = (GameObject)Network.Instantiate(prefab, spawnPosition, Quaternion.Euler(0f, Random.Range(0, 360), 0f), 0);
        // The AI component gets the enemy name and group and the character controller the level
        // ID; the same group number goes to EnemyHandler below.
        enemyInstance.GetComponent<AIControllerScript>().EnemyName = name;
        enemyInstance.GetComponent<AIControllerScript>().GroupID = enemyGroup;
        enemyInstance.GetComponent<CharacterControllerScript>().CurrentLevelID = levelID;
        // Runs on the new instance once the IDs are in place; for bosses it calls
        // LumiaCore.AddBoss, so that happens before the LumiaCore.AddEnemy call below.
        SetStats(enemyInstance, name);
        // Set after SetStats, so every enemy ends up with this sound whatever its name.
        enemyInstance.GetComponent<CharacterControllerScript>().AttackSoundEffect = "monsterhit";

        // Enemies placed by SpawnEnemies share a group per room, since the room ID is used as the
        // group.
        EnemyHandler.AddEnemyToGroup(enemyInstance, enemyGroup);
        LumiaCore.AddEnemy(enemyInstance);
    }

    /// <summary>
    /// Fills a level's interior rooms with the enemies of one randomly chosen pool. It builds a map
    /// from room ID to that room's free grid cells and a list of rooms that still have any, then
    /// for each pool entry draws a room, draws a cell in it, spawns there and removes the cell, so
    /// each cell holds at most one enemy.
    /// </summary>
    public static void SpawnEnemies(Level levelToSpawnTo)
    {
        List<Dictionary<EnemyName, int>> levelPool = null;

        // Level IDs 0 to 3 pick their own pool; any other ID, negative or above 3, falls back to
        // level 0's pool.
        switch (levelToSpawnTo.LevelID)
        {
            case 0:
                levelPool = spawnHandler.enemySpawnPoolLevel1;
                break;
            case 1:
                levelPool = spawnHandler.enemySpawnPoolLevel2;
                break;
            case 2:
                levelPool = spawnHandler.enemySpawnPoolLevel3;
                break;
            case 3:
                levelPool = spawnHandler.enemySpawnPoolLevel4;
                break;
            default:
                levelPool = spawnHandler.enemySpawnPoolLevel1;
                break;
        }

        // The index runs from 0 to Count - 1 because the int overload of Random.Range excludes its
        // upper bound; with the single pool Awake adds, it is always 0.
        Dictionary<EnemyName, int> enemySpawnPool = levelPool[Random.Range(0, levelPool.Count)];

        // spawnPoints holds the still-free cells of each room and roomIDs the rooms that have at
        // least one; the loop below shrinks both and keeps them in step.
        Dictionary<int, List<PathNode>> spawnPoints = new Dictionary<int, List<PathNode>>();
        List<int> roomIDs = new List<int>();

        // GetRange copies the list, so the RemoveAt calls below leave the level's own Rooms
        // intact. The level needs at least two rooms or the removals throw, and with exactly two
        // there is nowhere to spawn.
        List<GameObject> spawnableRooms = levelToSpawnTo.Rooms.GetRange(0, levelToSpawnTo.Rooms.Count);
        spawnableRooms.RemoveAt(0); // Remove start room
        // Index 0 is already gone, so Count - 1 is still the original last room.
        spawnableRooms.RemoveAt(spawnableRooms.Count - 1); // Remove end room

        foreach (GameObject go in spawnableRooms)
        {
            // Each room object must carry a Room component for its grid rectangle and ID.
            Room room = go.GetComponent<Room>();

            // Cells are gathered column by column over the room's rectangle, X up to X + Width - 1
            // and Y up to Y + Height - 1. A room at X 4, Y 2 with Width 3 and Height 2 yields six
            // nodes: (4,2), (4,3), (5,2), (5,3), (6,2), (6,3).
            List<PathNode> posList = new List<PathNode>();

            // For each position in room
            for (int x = room.X; x < room.X + room.Width; x++)
            {
                for (int y = room.Y; y < room.Y + room.Height; y++)
                {
                    posList.Add(levelToSpawnTo.GetNode(x, y));
                }
            }

            // A room with zero or negative width or height gives no cells and is left out, so
            // every room in roomIDs starts with at least one free cell.
            if (posList.Count > 0)
            {
                // Dictionary.Add throws on a repeated key, so room IDs must be unique among the
                // spawnable rooms.
                spawnPoints.Add(room.RoomID, posList);
                roomIDs.Add(room.RoomID);
            }
        }

        // All copies of one enemy are placed before the next name starts, in the order the
        // dictionary enumerates its keys.
        foreach (EnemyName name in enemySpawnPool.Keys)
        {
            // Spawn the pooled amount of this enemy
            for (int i = 0; i < enemySpawnPool[name]; i++)
            {
                // The room is drawn uniformly, not by size, so small rooms fill up as fast as
                // large ones. A room whose cells are all used is no longer drawn.
                int roomID = roomIDs[Random.Range(0, roomIDs.Count)];
                // The cell is drawn uniformly among the chosen room's remaining free cells.
                PathNode node = spawnPoints[roomID][Random.Range(0, spawnPoints[roomID].Count)];
                // Grid X becomes world x and grid Y world z, offset from the level's StartPosition
                // and raised by 0.5. With StartPosition (10, 0, 20) and node (3, 5), the enemy
                // appears at (13, 0.5, 25).
                SpawnEnemy(levelToSpawnTo.StartPosition + new Vector3(node.X, 0.5f, node.Y), name, roomID, levelToSpawnTo.LevelID);
                // Taking the cell out keeps any later enemy from landing on the same spot.
                spawnPoints[roomID].Remove(node);
                // If this empties roomIDs while enemies of the pool remain, the next draw gets
                // index 0 of an empty list and throws.
                if (spawnPoints[roomID].Count == 0) roomIDs.Remove(roomID);
            }
        }
    }

	// Update is called once per frame
	void Update () 
    {
	
	}
}
