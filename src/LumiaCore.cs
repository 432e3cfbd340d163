using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Registry of the game scene's characters: the local player, every player copy, the enemies, the
/// bosses and every character by its CharacterID. Sits on the scene's "HandlerObject"; Awake
/// resets it, so each game scene starts empty.
/// </summary>
public class LumiaCore : MonoBehaviour
{
	/// <summary>
	/// Always the same list object, since EnemyHandler and AIControllerScript keep the reference.
	/// </summary>
	public static readonly List<GameObject> PlayerList = new List<GameObject>();
	/// <summary>
	/// Always the same list object. On clients the enemies join it when the server sends their
	/// stats (StatHolder.UpdateHP).
	/// </summary>
	public static readonly List<GameObject> EnemyList = new List<GameObject>();

	/// <summary>
	/// Owner of each PlayerList entry, at the same index.
	/// </summary>
	private static readonly List<NetworkPlayer> playerOwners = new List<NetworkPlayer>();
	private static readonly List<GameObject> characterList = new List<GameObject>();
	private static readonly Dictionary<EnemyName, GameObject> bosses = new Dictionary<EnemyName, GameObject>();

	private static GameObject player;
	private static NetworkPeerType peerType;
	private static int extraPlayerCount;

	public static GameObject Player { get { return player; } set { player = value; } }

	public static NetworkPeerType PeerType { get { return peerType; } set { peerType = value; } }

	/// <summary>
	/// The mouse in GUI coordinates, origin top left; Input.mousePosition has its origin bottom
	/// left.
	/// </summary>
	public static Vector2 MousePosition
	{
		get { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); }
	}

	void Awake()
	{
		player = null;
		peerType = NetworkPeerType.Disconnected;
		extraPlayerCount = 0;

		PlayerList.Clear();
		EnemyList.Clear();
		playerOwners.Clear();
		characterList.Clear();
		bosses.Clear();
	}

	public static void AddPlayer(NetworkPlayer owner, GameObject playerObject)
	{
		PlayerList.Add(playerObject);
		playerOwners.Add(owner);
	}

	public static void RemovePlayer(NetworkPlayer owner)
	{
		for (int i = PlayerList.Count - 1; i >= 0; i--)
		{
			if (playerOwners[i] == owner)
			{
				PlayerList.RemoveAt(i);
				playerOwners.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Only the server hears of a leave (RemovePlayer); on the other programs the leaver's copy is
	/// just destroyed, so destroyed players leave the list here, before any script draws it.
	/// </summary>
	void Update()
	{
		for (int index; (index = PlayerList.FindIndex(kept => kept == null)) >= 0; )
		{
			PlayerList.RemoveAt(index);
			playerOwners.RemoveAt(index);
		}
	}

	/// <summary>
	/// The CharacterID is the index in the character list; it matches across peers because
	/// characters are made in the same order everywhere. Destroyed characters (a leaver's), which a
	/// later joiner never sees, are dropped and the rest renumbered first.
	/// </summary>
	public static void AddCharacter(GameObject character)
	{
		characterList.RemoveAll(kept => kept == null);
		characterList.Add(character);
		for (int i = 0; i < characterList.Count; i++)
		{
			characterList[i].GetComponent<CharacterControllerScript>().CharacterID = i;
		}
	}

	public static GameObject GetCharacter(int characterID)
	{
		return characterList[characterID];
	}

	/// <summary>
	/// The new enemy gets the current difficulty.
	/// </summary>
	public static void AddEnemy(GameObject enemy)
	{
		EnemyList.Add(enemy);
		SetMonsterDifficulty(enemy);
	}

	public static void AddBoss(EnemyName enemyName, GameObject boss)
	{
		bosses[enemyName] = boss;
	}

	/// <summary>
	/// Null for a boss that has not been spawned.
	/// </summary>
	public static GameObject GetBoss(EnemyName enemyName)
	{
		GameObject boss;
		bosses.TryGetValue(enemyName, out boss);
		return boss;
	}

	/// <summary>
	/// Server only: one more player beyond the first. Sends the new values to the other peers.
	/// </summary>
	public static void AdjustMonsterDifficultyUp()
	{
		extraPlayerCount++;
		ApplyMonsterDifficulty();
	}

	/// <summary>
	/// Server only: one player fewer. Exactly undoes AdjustMonsterDifficultyUp.
	/// </summary>
	public static void AdjustMonsterDifficultyDown()
	{
		extraPlayerCount--;
		ApplyMonsterDifficulty();
	}

	/// <summary>
	/// Each player beyond the first adds half of the enemy's HP and a fifth of its base attack.
	/// The multipliers depend only on the player count, so the change is exact and reversible.
	/// </summary>
	private static void SetMonsterDifficulty(GameObject enemy)
	{
		enemy.GetComponent<StatHolder>().SetDifficultyModifiers(1 + 0.5f * extraPlayerCount, 1 + 0.2f * extraPlayerCount);
	}

	private static void ApplyMonsterDifficulty()
	{
		foreach (GameObject enemy in EnemyList)
		{
			SetMonsterDifficulty(enemy);
			enemy.GetComponent<StatHolder>().UpdateHP();
		}
	}
}
