/*
 * Runs an enemy's behaviour as a server-side state machine, one step per frame in Update. Idle
 * enemies near a player roll to start chasing, and they pass the same roll to their group. A
 * chasing enemy closes in until it is inside attack range, and an attacking enemy falls back to
 * chasing when its target leaves that range. At low health an enemy may make a one-time flee,
 * either toward a nearby inactive enemy or through random adjacent rooms. The aggro level, set by
 * those states and by the Signal methods, rerolls movement speed every half second, and Start must
 * run before Update or any Signal call.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIControllerScript : MonoBehaviour 
{
	private EnemyName enemyName;
	
	private CharacterControllerScript controllerScript;
	private StatHolder statholder;
	private List<GameObject> playerList;
	/// <summary>
	/// Extra distance allowed beyond chaseDistance before a chase is dropped; with the defaults, a
	/// target farther than 6 + 2 = 8 units ends the chase.
	/// </summary>
	private float chaseTreshold;
	private GameObject currentRoom;
	private bool enemyActive; 
	private bool fixatedOnTarget;
	
	private AIState aiState;
	private FleeingType fleeingType;
	private AggroLevel aggroLevel;
	/// <summary>
	/// True while a flee move is under way; while it is false, the Fleeing state rebuilds its plan
	/// on the next frame.
	/// </summary>
	private bool movingToDestination;
	private Vector3 targetPosition;
	private PathNode currentPathNode;
	
	/// <summary>
	/// Accumulates Time.deltaTime and is zeroed each time it passes aggroUpdateInterval, so
	/// movement speed is rerolled about every 0.5 s.
	/// </summary>
	private float aggroUpdateTimer;
	private float aggroUpdateInterval;
	private float chaseUpdateTimer;
	private float chaseUpdateInterval;
	/// <summary>
	/// Counts time spent in Chasing since the last Idle frame; after stopChasingUpdateInterval (10
	/// s), each chase tick may give up.
	/// </summary>
	private float stopChasingUpdateTimer;
	private float stopChasingUpdateInterval;
	private float fleeUpdateTimer;
	private float fleeUpdateInterval;
	private float avoidUpdateTimer;
	private float avoidUpdateInterval;
	private float startChasingTimer;
	private float startChasingInterval;	
	
	private bool hostile;
	
	private int groupID;
	
	private GameObject enemyFriend;
	private GameObject currentTarget;
	private GameObject closestFriend;
	
	/// <summary>
	/// Skill lists keyed by state; only the list for the current state is updated each frame.
	/// </summary>
	private Dictionary<AIState, List<AISkill>> skills;
	
	private float chaseIntensity;
	private float closeInTreshold;
	private float aggression;
	private float loyalty;
	private float daring;
	private float cowardice;
	/// <summary>
	/// Set once a flee finishes and never cleared in this class, so an enemy flees at most once.
	/// </summary>
	private bool retreated;
	private float interestInPlayersActions;
	private float chaseDistance;
	
	public EnemyName EnemyName { get{ return enemyName; } set { enemyName = value; } }
	
	public float CloseInTreshold { get { return closeInTreshold; } set { closeInTreshold = value; } }
	
	public float Loyalty { get { return loyalty; } set { loyalty = value; } }
	public float ChaseIntensity { get { return chaseIntensity; } set { chaseIntensity = value; } }
	public float InterestInPlayerActions { get { return interestInPlayersActions; } set { interestInPlayersActions = value; } }
	public float ChaseDistance { get { return chaseDistance; } set { chaseDistance = value; } }
	public float Cowardice { get { return cowardice; } set { cowardice = value; } }
	
	public float Daring { get { return daring; } set { daring = value; } }
	
	public bool Hostile { get { return hostile; } set { hostile = value; } }
	
	public bool Active { get { return enemyActive; } set { enemyActive = value; } }
	
	public int GroupID { get { return groupID; } set { groupID = value; } }
	
	// Use this for initialization
	void Start () 
	{
		controllerScript = GetComponent<CharacterControllerScript>();
		statholder = GetComponent<StatHolder>();
		playerList = LumiaCore.PlayerList;
		
		skills = new Dictionary<AIState, List<AISkill>>();
		
		movingToDestination = false;
		
		hostile = false;
		fixatedOnTarget = false;
		retreated = false;
		
		chaseIntensity = 0.75f;
		aggression = 0.5f;
		loyalty = 1.0f;
		interestInPlayersActions = 0.94f;
		chaseDistance = 6;
		chaseTreshold = 2;
		
		closeInTreshold = 0.8f;
		
		aggroUpdateInterval = 0.5f;
		aggroUpdateTimer = 0;
		
		avoidUpdateInterval = 4.0f;
		avoidUpdateTimer = 0;
		
		chaseUpdateInterval = 0.5f;
		chaseUpdateTimer = 0;
		
		fleeUpdateInterval = 6.0f;
		fleeUpdateTimer = 0;
		
		startChasingInterval = 0.1f;
		startChasingTimer = 0;
		
		stopChasingUpdateInterval = 10;
		stopChasingUpdateTimer = 0;
		
		aiState = AIState.Idle;
	}
	
	/// <summary>
	/// Unlike SignalStartChasing, this ignores the current state and makes no roll: any living
	/// enemy switches to chasing target at Hostile aggro. Hostile aggro also keeps full speed and
	/// stops the random retargeting in Chasing.
	/// </summary>
	public void SignalAllyUnderAttack(GameObject target)
	{
		if (statholder.Alive)
		{
			aiState = AIState.Chasing;
			aggroLevel = AggroLevel.Hostile;
			currentTarget = target;
		}
	}
	
	/// <summary>
	/// An idle enemy starts chasing only when the roll beats interestInPlayersActions. With the
	/// default 0.94 that is about a 6% chance per call.
	/// </summary>
	public void SignalStartChasing(GameObject target)
	{
		if (statholder.Alive && aiState == AIState.Idle && Random.Range(0.0f, 1.0f) > interestInPlayersActions)
		{
			aiState = AIState.Chasing;
			aggroLevel = AggroLevel.Annoyed;
			currentTarget = target;
		}
	}
	
	/// <summary>
	/// Samples one random enemy per room, skipping the first and last rooms in the level's list,
	/// and keeps only enemies whose Active flag is false. It returns the nearest by squared
	/// distance, or null when none qualifies, and also stores it in enemyFriend. Because only one
	/// enemy per room is tried, the result can differ between calls.
	/// </summary>
	private GameObject GetClosestFriend()
	{
		Level currentLevel = LevelHandler.GetLevel(controllerScript.CurrentLevelID);
		enemyFriend = null;
		float shortestDistance = 0.0f;
		
		List<GameObject> rooms = currentLevel.Rooms.GetRange(0, currentLevel.Rooms.Count);
		rooms.RemoveAt(0);
		// Needs at least two rooms in the level; with only one, rooms is empty after the first
		// RemoveAt and this index throws.
		int endRoomID = rooms[rooms.Count - 1].GetComponent<Room>().RoomID;
		rooms.RemoveAt(rooms.Count - 1);

		bool friendFound = false;
		foreach (GameObject room in rooms)
		{
			List<GameObject> enemies = EnemyHandler.GetEnemyGroup(room.GetComponent<Room>().RoomID);
			
			if (enemies != null && enemies.Count > 0)
			{
				int idx = Random.Range(0, enemies.Count);
				// A null slot or an enemy that is already active is skipped, and that room then
				// contributes nothing on this call.
				if (enemies[idx] != null && !enemies[idx].GetComponent<AIControllerScript>().Active) 
				{
					if (!friendFound)
					{
						enemyFriend = enemies[idx];
						shortestDistance = LumiaMath.DistanceSquared(gameObject.transform.position, enemies[idx].transform.position);
						friendFound = true;
					}
					else
					{
						float distance = LumiaMath.DistanceSquared(gameObject.transform.position, enemies[idx].transform.position);
						if (shortestDistance > distance)
						{
							shortestDistance = distance;
							enemyFriend = enemies[idx];
						}
					}
				}
			}			
		}
		
		return enemyFriend;
	}
	
	/// <summary>
	/// Clears the target, then scans playerList in order, so the last player within chaseDistance
	/// wins. With no player in range the enemy goes Idle, so callers must handle currentTarget
	/// being null afterwards.
	/// </summary>
	private void ChangeTarget()
	{
		currentTarget = null;
		
		foreach (GameObject player in playerList)
		{
			if (currentTarget != player)
			{
				if ((chaseDistance * chaseDistance) > LumiaMath.DistanceSquared(gameObject.transform.position, player.transform.position))
				{
					currentTarget = player;
				}
			}
		}
		
		if (currentTarget == null)
		{
			aiState = AIState.Idle;
		}
	}	
	
	// Update is called once per frame
	void Update () 
	{
		// Only the server runs the AI; enemies that are dead or not yet activated do nothing.
		if (LumiaCore.PeerType == NetworkPeerType.Server && statholder.Alive && enemyActive)
		{
			// Death is detected from HP reaching 0 while Alive is still true. The listed boss
			// names also clear the objective target, and then experience, quest progress and the
			// Kill RPC to all peers follow.
			if(gameObject.GetComponent<StatHolder>().CurrentHP <= 0)
			{
					if (enemyName == EnemyName.BlubTheAlmighty ||
				    	enemyName == EnemyName.TheScorpbutcher ||
				    	enemyName == EnemyName.Lucky ||
				    	enemyName == EnemyName.HardRockFirelord)
					{
						ObjectiveHandler.ClearTarget();
					}
				
					PlayerHandler.AwardExperience(GetComponent<StatHolder>().BaseExperience);
					QuestHandler.CheckQuestProgress(enemyName);
					
					controllerScript.networkView.RPC("Kill", RPCMode.All);
			}
			else
			{
				
				Level currentLevel = LevelHandler.GetLevel(controllerScript.CurrentLevelID);
				
				if (skills.ContainsKey(aiState))
				{
					foreach(AISkill skill in skills[aiState])
					{
						skill.Update();
					}
				}
				
				aggroUpdateTimer += Time.deltaTime;
				if (aggroUpdateTimer > aggroUpdateInterval)
				{
					aggroUpdateTimer = 0;
					// Neutral gives a speed modifier between 0.5 and 0.55, Annoyed between 0.8 and
					// 0.85, and Hostile a flat 1.0.
					switch(aggroLevel)
					{
					case AggroLevel.Neutral:
						statholder.MovementSpeedModifier = 0.4f + Random.Range (0.1f, 0.15f);
						break;
					case AggroLevel.Annoyed:
						statholder.MovementSpeedModifier = 0.65f + Random.Range (0.15f, 0.2f);
						break;
					case AggroLevel.Hostile:
						statholder.MovementSpeedModifier = 1.0f;
						break;
					}
				}
					
					
				switch(aiState)
				{
				case AIState.Idle: 
			
					// Idle forces Neutral aggro every frame and resets the stop-chasing timer, so
					// a later chase starts its 10-second give-up window afresh.
					startChasingTimer += Time.deltaTime;
					stopChasingUpdateTimer = 0;
					aggroLevel = AggroLevel.Neutral;
						
						if (startChasingTimer > startChasingInterval)
						{
							// For each player within chaseDistance (squared, 6 × 6 = 36), this
							// enemy and every member of group groupID roll SignalStartChasing.
							// Only enemies still Idle can react, each with about a 6% chance per
							// 0.1 s check.
							foreach (GameObject player in playerList)
							{
								if (LumiaMath.DistanceSquared(gameObject.transform.position, player.transform.position) < chaseDistance * chaseDistance)
								{
	
									SignalStartChasing(player);
									
									List<GameObject> group = EnemyHandler.GetEnemyGroup(groupID);
									foreach (GameObject enemy in group)
									{
										enemy.GetComponent<AIControllerScript>().SignalStartChasing(player);
									}
								}
							}	
							startChasingTimer = 0;
						}

					break;
					
				case AIState.Chasing:
							
					// The return skips the rest of this frame, including the low-health flee check
					// below.
					if (currentTarget == null || !currentTarget.GetComponent<StatHolder>().Alive)
					{
						ChangeTarget();
						return;
					}
				
					
					chaseUpdateTimer += Time.deltaTime;
					stopChasingUpdateTimer += Time.deltaTime;
					
					// Every 0.5 s the move order is refreshed to the target's current position,
					// and then three ways out of the chase are checked.
					if (chaseUpdateTimer > chaseUpdateInterval)
					{	
						controllerScript.Move(currentTarget.transform.position);
						
						// After 10 s of chasing, each tick has a 1 − 0.75 = 25% chance to go Idle
						// with the default chaseIntensity.
						if (stopChasingUpdateTimer > stopChasingUpdateInterval)
						{
							if (Random.Range(0.0f, 1.0f) > chaseIntensity)
							{
								aiState = AIState.Idle;
							}
						}
						
						if (LumiaMath.DistanceSquared(gameObject.transform.position, currentTarget.transform.position) > 
							(chaseDistance + chaseTreshold) * (chaseDistance + chaseTreshold)) 
						{
							aiState = AIState.Idle;
						}
						
						// Below Hostile aggro the enemy becomes Annoyed. With the default
						// aggression of 0.5, it has a 50% chance per tick to re-pick the last
						// player in range, which may also send it Idle.
						if (aggroLevel != AggroLevel.Hostile)
						{
							aggroLevel = AggroLevel.Annoyed;
							
							if (Random.Range(0.0f, 1.0f) > aggression)
							{
								ChangeTarget();
							}
						}
						
						chaseUpdateTimer = 0;
					}
					
					// closeInTreshold scales the squared range, so with Range 2 the test is below
					// 4 × 0.8 = 3.2, a distance of about 1.79. Leaving Attacking needs more than
					// the full Range, so the state does not flip back and forth at a single
					// distance.
					if (currentTarget != null &&	
					    LumiaMath.DistanceSquared(gameObject.transform.position, currentTarget.transform.position) <
						statholder.Range * statholder.Range * closeInTreshold)
					{
						aiState = AIState.Attacking;
						controllerScript.target = currentTarget;
						controllerScript.MoveState = CharacterMoveState.WaitingBetweenAttacks;
						controllerScript.networkView.RPC("Stop", RPCMode.Others);
					}
					
					break;
					
				case AIState.Attacking:
						// Attacking always raises aggro to Hostile, which gives full speed and no
						// random retargeting in later chases.
						aggroLevel = AggroLevel.Hostile;
						if (currentTarget == null || !currentTarget.GetComponent<StatHolder>().Alive)
						{
							ChangeTarget();
							return;
						}						

	
						
						// Out of range: with the default aggression there is a 50% chance to
						// re-pick a target, and the state then returns to Chasing to close in
						// again.
						if (LumiaMath.DistanceSquared(gameObject.transform.position, currentTarget.transform.position) > 
							statholder.Range * statholder.Range)
						{
							if (Random.Range(0.0f, 1.0f) > aggression)
							{
								ChangeTarget();
							}
							aiState = AIState.Chasing;
						}
						
						// ChangeTarget leaves the target null when no player is within
						// chaseDistance; the second check then makes sure the state ends as Idle.
						if (currentTarget == null)
						{
							ChangeTarget();
						}
						
						if (currentTarget == null)
						{
							aiState = AIState.Idle;
						}
						

					
					float chance = Random.Range(1, 1000);
					chance /= 1000;

					break;
				
				case AIState.Avoiding:
					break;
				
				case AIState.Fleeing:
						
					if (!retreated)
					{
						// While no flee move is under way, the plan is rebuilt. It defaults to
						// RunAway and switches to RunToNearest when a path to the nearest inactive
						// enemy exists and its first node's G is under 150.
						if (!movingToDestination)
						{
							fleeingType = FleeingType.RunAway;	
							
							List<PathNode> path = null;
							closestFriend = GetClosestFriend();
							
							if (closestFriend != null)
							{
								// World positions become grid nodes by subtracting the level's
								// StartPosition and rounding x and z.
								path = Pathfinding.FindPath(currentLevel.GetNode(Mathf.RoundToInt(gameObject.transform.position.x - currentLevel.StartPosition.x),
								                                                 Mathf.RoundToInt(gameObject.transform.position.z - currentLevel.StartPosition.z)),
							                            	currentLevel.GetNode(Mathf.RoundToInt(closestFriend.transform.position.x - currentLevel.StartPosition.x), 
								                                                 Mathf.RoundToInt(closestFriend.transform.position.z - currentLevel.StartPosition.z)),
							                            	currentLevel.LevelID);
								
								targetPosition.x = closestFriend.transform.position.x;
								// Using this enemy's own height keeps the squared-distance arrival
								// test below from counting a height difference.
								targetPosition.y = gameObject.transform.position.y;
								targetPosition.z = closestFriend.transform.position.z;
							}
							
							if (path != null && path.Count > 0 && path[0].G < 150)
							{
								fleeingType = FleeingType.RunToNearest;
							}
							
						}
						
						switch(fleeingType)
						{
						case FleeingType.RunToNearest:
							if (gameObject != null)
							{
								gameObject.GetComponent<CharacterControllerScript>().Move(targetPosition);
								movingToDestination = true;
							}
								
							// Arrival means being within about 0.32 units (squared distance under
							// 0.1).
							if (LumiaMath.DistanceSquared(gameObject.transform.position, targetPosition) < 0.1f)
							{
								movingToDestination = false;
								retreated = true;
								fleeingType = FleeingType.Retreated;
								targetPosition = new Vector3(0, 0, 0);
								aiState = AIState.Idle;
								
								// The enemy is Idle again here, so this roll can give it a random
								// player as its target. The friend's group is then roused only if
								// currentTarget is set, whether from this roll or from before the
								// flee.
								SignalStartChasing(playerList[Random.Range(0, playerList.Count)]);
								
								// This local groupID is the friend's group and hides this enemy's
								// own groupID field.
								int groupID = closestFriend.GetComponent<AIControllerScript>().groupID;
								List<GameObject> group = EnemyHandler.GetEnemyGroup(groupID);
								
								foreach(GameObject enemy in group)
								{
									if (enemy != null && currentTarget != null)
									{
										enemy.GetComponent<AIControllerScript>().SignalStartChasing(currentTarget);
										// Each friend is forced to Hostile aggro even when its own
										// start-chasing roll fails.
										enemy.GetComponent<AIControllerScript>().aggroLevel = AggroLevel.Hostile;
									}
								}
							}
							
							break;
							
						case FleeingType.RunAway:
							fleeUpdateTimer += Time.deltaTime;
							
							// fleeUpdateTimer adds up time spent in RunAway; once it passes 6 s,
							// the enemy settles as Retreated and Idle with Neutral aggro.
							if (fleeUpdateTimer > fleeUpdateInterval)
							{
								fleeingType = FleeingType.Retreated;
								retreated = true;
								aiState = AIState.Idle;
								aggroLevel = AggroLevel.Neutral;
								break;
							}
							else
							{
								PathNode currentPosition = currentLevel.GetNode(Mathf.RoundToInt(gameObject.transform.position.x - currentLevel.StartPosition.x),
							                                                Mathf.RoundToInt(gameObject.transform.position.z - currentLevel.StartPosition.z));
								
								if (!movingToDestination)
								{
									// A node's ParentRoomID is used as its index into the level's
									// Rooms list, and the destination is a random node in a random
									// adjacent room.
									currentRoom = currentLevel.Rooms[currentPosition.ParentRoomID];
									
									var adjancedRooms = currentRoom.GetComponent<Room>().AdjancedRooms;
									
									List<PathNode> targetRoom = adjancedRooms[Random.Range(0, adjancedRooms.Count)].GetComponent<Room>().GetRoomNodes();
									
									currentPathNode = targetRoom[Random.Range 	(0, targetRoom.Count)];
									
									// Node X maps to world x and node Y maps to world z, both
									// offset by StartPosition.
									gameObject.GetComponent<CharacterControllerScript>().Move(currentLevel.StartPosition +
									                                                          new Vector3(currentPathNode.X,
									                                                                      gameObject.transform.position.y,
									                                                                      currentPathNode.Y));
									movingToDestination = true;
								}
								else
								{
									// Reaching the chosen node clears movingToDestination, so the
									// next frame reruns the friend search and may switch to
									// RunToNearest.
									if(currentPosition == currentPathNode)
									{
										movingToDestination = false;
									}
									
									
									if (LumiaMath.DistanceSquared(gameObject.transform.position, new Vector3(currentPathNode.X, 0.5f, currentPathNode.Y))
										< statholder.Range)
									{
									}
								}
							}

							break;
						}
					}
					
					break;
				}
				
				
				
				// Below 30% health, for example 29 of 100 HP, an enemy that has not retreated
				// rolls against cowardice every frame. cowardice is 0 unless set, so the roll
				// nearly always passes and the enemy starts fleeing.
				if ((float)statholder.CurrentHP / (float)statholder.HP < 0.3f && retreated == false && fleeingType != FleeingType.Retreated)
				{	
					
					if (Random.Range(0.0f, 1.0f) > cowardice)
					{
						aiState = AIState.Fleeing;
					}
				}
			}
		}	
	}
}
