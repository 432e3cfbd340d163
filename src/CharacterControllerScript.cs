/*
 * Drives one networked character each frame. It handles walking on straight lines or pathfinding
 * routes, chasing and auto-attacking a target, running queued skills, hit-point regeneration,
 * buffs and mouse-hover highlighting. Move and MoveToAttack turn world positions into level grid
 * cells and pick either a straight move or a Pathfinding route, then broadcast each waypoint to
 * all peers through the MoveToLocation RPC. Update is a state machine over moveState: Moving steps
 * toward targetPosition, MoveAlongPath takes the next node, WaitingBetweenAttacks asks
 * CombatHandler for an attack while attackList is empty, and Attacking executes the head of
 * attackList. Skills in skillList run beside that machine, each for its Delay seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterControllerScript : MonoBehaviour {
	/// <summary>
	/// Empty means no sound plays when an attack executes; it is set only through the
	/// AttackSoundEffect setter.
	/// </summary>
	private string attackSoundEffect = string.Empty;

	//storage of the name of the shader and the color when mouse hover over stuff
	string storedShaderName;
	Color storedMaterialColor;
	StatHolder statHolder;
	
	List<PassiveSkill> passiveSkills;
	/// <summary>
	/// Waypoints left after the one currently being walked to; Move and MoveToAttack drop the
	/// route's first node and the first waypoint before this list is used.
	/// </summary>
	List<PathNode> path;
	
	CharacterMoveState moveState;
	/// <summary>
	/// Point the Moving state walks toward; MoveToLocation stores it at the character's own height,
	/// so movement stays horizontal.
	/// </summary>
	Vector3 targetPosition;
	
	/// <summary>
	/// Character being chased and attacked; null means no attack target, and Update drops it when
	/// it dies or is no longer on currentLevelID.
	/// </summary>
	public GameObject target;
	//how long until you can attack again
	private float delayLeft;
	//internal storage for the attack speed
	float storedAttackSpeed;
	//timer for attack
	float attackTimer;
	//the index of the character inside the LumiaCore, used when attacking other characters
	int characterID;
	
	/// <summary>
	/// True while an auto-attack request is outstanding, so WaitingBetweenAttacks sends only one
	/// QueryAttack until attackList gets an entry or MoveToLocation resets it.
	/// </summary>
	private bool queryingServer;
	
	/// <summary>
	/// Marks that the head of skillList has already been executed, so Update does not execute it
	/// again every frame.
	/// </summary>
	private bool skillInProgress;
	
	/// <summary>
	/// Attacks waiting for the Attacking state; the head runs once attackTimer reaches its Delay.
	/// </summary>
	List<Attack> attackList;
	/// <summary>
	/// Skills run back to back in Update, each staying at the head for its Delay seconds as
	/// measured by skillTimer.
	/// </summary>
	List<Attack> skillList;
	
	/// <summary>
	/// Seconds spent on the current head of skillList; reset when that head is removed or when
	/// AddToSkillList refills an empty list.
	/// </summary>
	float skillTimer;
	
	/// <summary>
	/// Update sets this true on every frame where skillList is empty.
	/// </summary>
	private bool allowedToAddSkill;
	
	
	/// <summary>
	/// While Moving toward a target, the route is recomputed each time this passes
	/// chaseTargetInterval (0.5 s from Start), so a moving target is re-chased twice a second
	/// rather than every frame.
	/// </summary>
	private float chaseTargetTimer;
	private float chaseTargetInterval;

	private SoulLinkData soulLinkData;
	
	private List<Buff> buffs;
	/// <summary>
	/// Expired buffs are collected here during the foreach and removed afterwards, because removing
	/// from buffs while enumerating it would throw.
	/// </summary>
	private List<Buff> deletedBuffs;
	
	/// <summary>
	/// Regeneration ticks every 0.1 s (set in Start). Each tick adds HPRegen/5 rounded, so HPRegen
	/// 10 gives 2 HP per tick, about 20 per second.
	/// </summary>
	private float hitPointRegenTimer;
	private float hitPointRegenInterval;
	
	/// <summary>
	/// Sum of Delay over the skills added since skillList was last empty, accumulated by
	/// AddToSkillList.
	/// </summary>
	private float totalDelay;
	
	private bool isPlayer;
	
	private int currentLevelID;
	
	public int CurrentLevelID {
		get {
			return currentLevelID;
		}
		set {
			currentLevelID = value;
		}
	}
	
	public bool IsPlayer {
		get {
			return isPlayer;
		}
		set {
			isPlayer = value;
		}
	}
	
	public SoulLinkData SoulLinkData {
		get {
			return soulLinkData;
		}
		set {
			soulLinkData = value;
		}
	}
	
	/// <summary>
	/// Returns the live list, so callers can change the queue directly.
	/// </summary>
	public List<Attack> SkillList {
		get {
			return skillList;
		}
	}
	
	/// <summary>
	/// Recomputed on every living frame in Update as the summed Delay of queued skills minus
	/// skillTimer.
	/// </summary>
	public float DelayLeft {
		get {
			return delayLeft;
		}
	}
	
	//returns the total delay in sec left in skill
	public float TotalDelay {
		get {
			return totalDelay;
		}
	}
	
	public bool AllowedToAddSkill {
		get {
			return allowedToAddSkill;
		}
		set {
			allowedToAddSkill = value;
		}
	}
	
	public void AddToAttackList(Attack attack) {
		attackList.Add(attack);
	}
	
	/// <summary>
	/// When the queue is empty, totalDelay and skillTimer restart from zero so time from a finished
	/// run is not carried over. For example, adding skills with Delay 1 and 0.5 to an empty list
	/// gives totalDelay 1.5.
	/// </summary>
	public void AddToSkillList(Attack attack) {
		if(skillList.Count == 0) {
			totalDelay = 0;
			skillTimer = 0;
		}
		
		skillList.Add(attack);
		
		totalDelay += attack.Delay;
	}
	
	public int CharacterID {
		get {
			return characterID;
		}
		set {
			characterID = value;
		}
	}
	
    public CharacterMoveState MoveState
    {
        get
        {
            return moveState;
        }
        set
        {
            moveState = value;
        }
    }
	
	public string AttackSoundEffect {
		set {
			attackSoundEffect = value;
		}
	}
	
    //query the server for a specific attack or skill
    public void QueryAttack(int gameObjectIndex, int attackNameID, int attackModeID)
    {
        AttackMode attackMode = (AttackMode)attackModeID;
        AttackName attackName = (AttackName)attackNameID;

        CombatHandler.GenerateAttack(gameObjectIndex, attackName, attackMode);
    }
	
	public void AddPassiveSkill(PassiveSkill skill) {
		passiveSkills.Add(skill);
	}
	
	public void RemovePassiveSkill(PassiveSkill skill) {
		passiveSkills.Remove(skill);
	}
	
	/// <summary>
	/// RPCMode.All sends to every peer, this one included, so each copy of the character
	/// cross-fades the same clip.
	/// </summary>
	public void PlayAnimation(string animationName) {
		networkView.RPC("PlayAnimationRPC", RPCMode.All, animationName);
	}
	
	[RPC]
	public void PlayAnimationRPC(string animationName) {
		animation.CrossFade(animationName);
	}
	
	// A joiner receives buffered instantiations and live calls before any Start has run, so the
	// lists and the character's place in lumia core are made when the object is.
	void Awake () {
		attackList = new List<Attack>();
		skillList = new List<Attack>();
		
		//load itself to lumia core
		LumiaCore.AddCharacter(gameObject);
	}
	
	// Use this for initialization
	void Start () {
		//randomize start idling position of charactr
		foreach(AnimationState animationState in animation) {
			if(animationState.name == "Idle") {
				animationState.time = Random.Range(0, animationState.length);
				break;
			}
		}
		
		// Update, Move and AddBuff rely on path, buffs and statHolder made here, so they need
		// Start to have run, unlike attackList and skillList, which Awake makes.
		hitPointRegenTimer = 0;
		hitPointRegenInterval = 0.1f;
		
		buffs = new List<Buff>();
		deletedBuffs = new List<Buff>();
		
		statHolder = GetComponent<StatHolder>();
		
		moveState = CharacterMoveState.Idle;
		
		storedAttackSpeed = 0;
		attackTimer = 0;
		delayLeft = 0;
		
		skillTimer = 0;
		allowedToAddSkill = true;
		
		skillInProgress = false;
		
		passiveSkills = new List<PassiveSkill>();
		
		path = new List<PathNode>();
		
		chaseTargetTimer = 0;
		chaseTargetInterval = 0.5f;
	}
	
	/// <summary>
	/// Maps a grid node back to world space by adding the level's StartPosition truncated to whole
	/// units, keeping the character's current height. Node (3,4) on a level starting at (10.7, y,
	/// 20) gives (13, y, 24).
	/// </summary>
	private Vector3 ConvertNodeToPosition(PathNode node) {

		Level level = LevelHandler.GetLevel(currentLevelID);
		
		Vector3 nodePosition = new Vector3(node.X + (int)level.StartPosition.x, gameObject.transform.position.y, node.Y + (int)level.StartPosition.z);
		return nodePosition;
	}
	
	/// <summary>
	/// Models the straight move as a rectangle one unit wide, built from the midpoint of the two
	/// cells, as long as their distance and turned by the line's angle. It then tests every tile in
	/// the cells' bounding box and returns false if any Impassable tile collides with that
	/// rectangle according to LumiaMath. From (0,0) to (3,1) it tests the 4 by 2 tiles x 0..3, y
	/// 0..1.
	/// </summary>
	private bool IsPathClear(int startPositionX, int startPositionY, int endPositionX, int endPositionY) {
        Vector2 positionStart = new Vector2(startPositionX, startPositionY);
        Vector2 positionEnd = new Vector2(endPositionX, endPositionY);
		
		Vector2 delta = positionEnd - positionStart;
		Vector2 posCenter = positionStart + delta * 0.5f;
		float angle = Mathf.Atan2(delta.y, delta.x);
		Rect rectTransform = new Rect(posCenter.x, posCenter.y, Vector2.Distance(positionStart, positionEnd), 1f);
		
		//figure if a given path is clear
		bool isPathClear = false;
		int tileSizeX = Mathf.Abs(endPositionX - startPositionX) + 1;
		int tileSizeY = Mathf.Abs(endPositionY - startPositionY) + 1;
		int smallerStartX = Mathf.Min(startPositionX, endPositionX);
		int smallerStartY = Mathf.Min(startPositionY, endPositionY);
		
		for(int i = smallerStartX;i<tileSizeX+smallerStartX;i++) {
			for(int j = smallerStartY;j<tileSizeY+smallerStartY;j++) {
				Rect tileDimension = new Rect(i, j, 1f, 1f);
				
				if(LevelHandler.GetNode(i, j, currentLevelID).Impassable && LumiaMath.IsTransformedRectangleCollision(tileDimension, 0f, rectTransform, angle)) {
					isPathClear = true;
				}
			}
		}
		
		return !isPathClear;
	}
	

	/// <summary>
	/// Drops any attack target, then converts both ends to grid cells by subtracting the level's
	/// StartPosition and rounding. A clear line broadcasts the destination itself. Otherwise the
	/// FindPath route is reversed, its new first node is dropped, and the next node is broadcast
	/// and removed, leaving the rest for MoveAlongPath. A null or empty route sends nothing.
	/// </summary>
	public void Move(Vector3 destination) {

        Level level = LevelHandler.GetLevel(currentLevelID);
		
		ClearTarget();

        int fromX = Mathf.RoundToInt(gameObject.transform.position.x - level.StartPosition.x);
        int fromY = Mathf.RoundToInt(gameObject.transform.position.z - level.StartPosition.z);
        int toX = Mathf.RoundToInt(destination.x - level.StartPosition.x);
        int toY = Mathf.RoundToInt(destination.z - level.StartPosition.z);

		if(IsPathClear(fromX, fromY, toX, toY)) {
			path.Clear();
			networkView.RPC("MoveToLocation", RPCMode.All, destination);
		} else {
			List<PathNode> newPath = Pathfinding.FindPath(LevelHandler.GetNode(fromX, fromY, currentLevelID), LevelHandler.GetNode(toX, toY, currentLevelID), currentLevelID);
			if(newPath != null && newPath.Count > 0) {
				path = newPath;
				path.Reverse();
				path.RemoveAt(0);
				
				networkView.RPC("MoveToLocation", RPCMode.All, ConvertNodeToPosition(path[0]));
				path.RemoveAt(0);
			}
		}
	}
	
	
	/// <summary>
	/// Uses the same routing as Move, but toward the current position of the LumiaCore character at
	/// objectIndexToAttack, which becomes target. It does not call ClearTarget, yet the
	/// MoveToLocation it broadcasts still empties the attack and skill queues on every peer.
	/// </summary>
	public void MoveToAttack(int objectIndexToAttack) {	
        
		Level level = LevelHandler.GetLevel(currentLevelID);
		
		GameObject objectToMoveTo = LumiaCore.GetCharacter(objectIndexToAttack);
		target = objectToMoveTo;
		
        int fromX = Mathf.RoundToInt(gameObject.transform.position.x - level.StartPosition.x);
        int fromY = Mathf.RoundToInt(gameObject.transform.position.z - level.StartPosition.z);
        int toX = Mathf.RoundToInt(target.transform.position.x - level.StartPosition.x);
        int toY = Mathf.RoundToInt(target.transform.position.z - level.StartPosition.z);

        if (IsPathClear(fromX, fromY, toX, toY))
        {
			path.Clear();
			networkView.RPC("MoveToLocation", RPCMode.All, target.transform.position);
		} else {
			List<PathNode> newPath = Pathfinding.FindPath(LevelHandler.GetNode(fromX, fromY, currentLevelID), LevelHandler.GetNode(toX, toY, currentLevelID), currentLevelID);
			if(newPath != null && newPath.Count > 0) {
				path = newPath;
				path.Reverse();
				path.RemoveAt(0);
				
				networkView.RPC("MoveToLocation", RPCMode.All, ConvertNodeToPosition(path[0]));
				path.RemoveAt(0);
			}
		}
	}
	
	[RPC]
	public void MoveToLocation(Vector3 positionToMoveTo) {
		// Runs on every peer. Besides setting the walk target, it discards queued attacks and
		// skills and resets queryingServer, so any move cancels combat in progress and a fresh
		// auto-attack request can be sent once back in range.
		targetPosition = new Vector3(positionToMoveTo.x, gameObject.transform.position.y, positionToMoveTo.z);
		moveState = CharacterMoveState.Moving;
		
		attackList.Clear();
		skillList.Clear();
		skillTimer = 0;
		skillInProgress = false;
		queryingServer = false;
		
		gameObject.transform.LookAt(positionToMoveTo);
		
		PlayAnimation("Movement");
	}
	
	/// <summary>
	/// Moves the character and sets CurrentLevelID on every peer, then Stop leaves it idle; the
	/// level change also makes characters targeting it drop the target in their own Update.
	/// </summary>
	public void TeleportToTargetLocation(Vector3 targetLocation, int newLevelID) {
		networkView.RPC("RPCTeleportToTargetLocation", RPCMode.All, targetLocation, newLevelID);
	}
	
	[RPC]
	void RPCTeleportToTargetLocation(Vector3 targetLocation, int newLevelID) {
		gameObject.transform.position = targetLocation;
		CurrentLevelID = newLevelID;
		Stop();
	}
	
	[RPC]
	public void Stop() {
		moveState = CharacterMoveState.Idle;
		PlayAnimation("Idle");
	}
	
	[RPC]
	public void ClearTarget() {
		target = null;
		
		attackList.Clear();
		skillList.Clear();
		skillInProgress = false;
	}
	
	[RPC]
	public void ClearPath() {
		path.Clear();
	}
	
	/// <summary>
	/// Binds the buff to this character and applies its effect at once; Update then ticks it every
	/// frame and removes it once Expired.
	/// </summary>
	public void AddBuff(Buff buff) {
		buff.Character = gameObject;
		buff.ApplyEffect();
		buffs.Add(buff);
	}
	
	[RPC]
	public void Kill() {
		gameObject.GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
		gameObject.transform.position = new Vector3(-100, 100, -100);
		GetComponent<StatHolder>().Alive = false;
	}

	// Update is called once per frame
	void Update () {
		// All per-frame logic, including regeneration and buffs, is skipped while dead.
		if (statHolder.Alive == true) {
			//delete target if it is required
			if (target != null)
			{
                if (target.GetComponent<StatHolder>().Alive == false || target.GetComponent<CharacterControllerScript>().CurrentLevelID != currentLevelID) {    
					ClearTarget();
					Stop();
				}
			}
			
			hitPointRegenTimer += Time.deltaTime;
			if(hitPointRegenTimer > hitPointRegenInterval) {
				// Subtracting the interval rather than zeroing keeps leftover time, so a long
				// frame's extra time counts toward the next tick.
				hitPointRegenTimer -= hitPointRegenInterval;
				statHolder.CurrentHP += Mathf.RoundToInt(statHolder.HPRegen/5);
			}
			
			//update buffs
			foreach(Buff b in buffs) {
				b.Update();

				if(b.Expired == true) {
					deletedBuffs.Add(b);
				}
			}
			
			foreach(Buff b in deletedBuffs) {
				buffs.Remove(b);
			}
			
			deletedBuffs.Clear();
			
			//update soul link data
			if(soulLinkData != null) {
				soulLinkData.Update();
				
				if(!soulLinkData.Alive) {
					soulLinkData = null;
				}
			}
			
			delayLeft = 0;
			
			//check all skills to see how long we need to wait before getting to next non-skill attack
			foreach(Attack a in skillList) {
				delayLeft += a.Delay;
			}
			
			// Skills with Delay 1 and 0.5 and skillTimer 0.3 give delayLeft 1.2.
			delayLeft -= skillTimer;
			
			//calculate attack timer
			attackTimer += Time.deltaTime;
			
			switch(moveState)
			{		
				//if we're idle, then what?
				case CharacterMoveState.Idle:
					if(animation.isPlaying == false) {
						PlayAnimation("Idle");
					}
					
					break;
					
				case CharacterMoveState.MoveAlongPath:
					
					// Only the owning peer broadcasts the next waypoint, but every peer drops it
					// from its own list. Once the list is empty, a live target gets a fresh route,
					// and otherwise the character stops.
					if(path.Count > 0) {
						if(networkView.isMine == true) {
							networkView.RPC("MoveToLocation", RPCMode.All, ConvertNodeToPosition(path[0]));
						}
						path.RemoveAt(0);
					} else {
						if(target != null) {
							MoveToAttack(target.GetComponent<CharacterControllerScript>().CharacterID);
						} else {
							Stop();
						}
					}
					
					break;
					
                //Did we just finish moving, or is our target in range?
				case CharacterMoveState.Moving:
					
					// Coming within statHolder.Range of the target ends the walk early: this peer
					// switches to WaitingBetweenAttacks, the others get Stop, and return skips the
					// skill step for this frame.
					if( target != null) {
						chaseTargetTimer += Time.deltaTime;
						
                        float distance = Vector3.Distance(gameObject.transform.position, target.transform.position);
						if(distance <= statHolder.Range) {
							moveState = CharacterMoveState.WaitingBetweenAttacks;
							PlayAnimation("Idle");
							networkView.RPC("Stop", RPCMode.Others);
							return;
						}
						
						if(chaseTargetTimer > chaseTargetInterval) {
							chaseTargetTimer = 0;
							MoveToAttack(target.GetComponent<CharacterControllerScript>().CharacterID);
						}
					}
					
					//Continue moving towards destination
					float distanceLeft = Vector3.Distance(gameObject.transform.position, targetPosition);
					float distanceTravelledThisFrame = Time.deltaTime * statHolder.MovementSpeed;
					
					// If this frame's step would reach or pass targetPosition, the character snaps
					// onto it and MoveAlongPath takes the next waypoint, so it never overshoots.
					// At speed 5 and 0.02 s per frame it moves 0.1 units per frame.
					if(distanceLeft > distanceTravelledThisFrame) {
                        gameObject.transform.position += Vector3.Normalize(targetPosition - gameObject.transform.position) * distanceTravelledThisFrame;
					} else {
						gameObject.transform.position = targetPosition;
						moveState = CharacterMoveState.MoveAlongPath;
					}
					
					break;
				
				//Has enough time passed since we last attack? Do we have an attack in our list yet? Have we even selected or an attack yet?
				case CharacterMoveState.WaitingBetweenAttacks:
					
					//if not attacking, then update to look at attacked targets
					if(animation.isPlaying == false && target != null) {
						//look at
						gameObject.transform.LookAt(target.transform);
						
						//if target is too far away, approach it
                        float distance = Vector3.Distance(gameObject.transform.position, target.transform.position);
                        if (distance > statHolder.Range)
                        {
							MoveToAttack(target.GetComponent<CharacterControllerScript>().CharacterID);
						} else {
							PlayAnimation("Idle");
						}
					}
					
					//if the attack list has no attacks
					if(attackList.Count == 0) {
						
						//if we aren't waiting for a response from the server, ask the server for one
						if(queryingServer == false && networkView.isMine == true)
						{
							queryingServer = true;
                            int attackNameID = (int)AttackName.AutoAttack; //if it's a melee attack
                            int attackModeID = (int)AttackMode.AutoAttack; //hardcoded to normal mode for now
                            QueryAttack(this.characterID, attackNameID, attackModeID);
						}
					}else
					{
						// Clearing the flag once an attack has arrived lets the next empty list
						// trigger a new request.
						queryingServer = false;
						
						//if enough time has passed, start attacking
						if(attackTimer >= attackList[0].Delay)
						{
							moveState = CharacterMoveState.Attacking;
						}
					}
					break;
					
				case CharacterMoveState.Attacking:
					
					//if target exists, we attack, else we stop
					if(target != null) 
                    {
						storedAttackSpeed = statHolder.AttackSpeed;
						attackTimer = 0;
						
						// The state is switched back before Execute, and the attack is removed
						// right after it, so each queued attack runs once.
						moveState = CharacterMoveState.WaitingBetweenAttacks;
						attackList[0].Execute(gameObject, target);
						attackList.RemoveAt(0);
						
						// The third argument varies randomly from 0.95 to 1.05 on each hit.
						if(attackSoundEffect != string.Empty) {
							SoundHandler.Play(attackSoundEffect, 0, 0.95f+Random.Range(0,0.1f));
						}
						
						PlayAnimation("Attack");
					} else {
						Stop();
					}
					
					break;
			}
			
			//wait for skill to complete first before it removes stuff
			if(skillList.Count > 0) {
				// The first skill of a run executes once, guarded by skillInProgress; each later
				// skill executes as soon as the previous one's Delay has passed.
				if(skillInProgress == false) {
					skillList[0].Execute(gameObject, target);
					PlayAnimation("Attack");
					skillInProgress = true;
				}
				
				skillTimer += Time.deltaTime;
				// Strictly greater: a skill with Delay 0.5 stays at the head until skillTimer
				// passes 0.5, then skillTimer restarts at 0 for the next skill.
				if(skillTimer > skillList[0].Delay) {
					skillList.RemoveAt(0);
					skillTimer = 0;
					
					if(skillList.Count > 0) {
						skillList[0].Execute(gameObject, target);
						
						// Rewinding and stopping first makes the following PlayAnimation start the
						// clip from its beginning.
						if(animation.isPlaying == true) {
							animation.Rewind("Attack");
							animation.Stop();
						}
						
						foreach(AnimationState animationState in animation) {
							if(animationState.name == "Attack") {
								// Scales the Attack clip to finish just inside the next skill's
								// Delay: a 1.2 s clip with Delay 0.6 gets speed 1.2/0.6*0.99 =
								// 1.98.
								animationState.speed = animationState.length/skillList[0].Delay*0.99f;
							}
						}
						
						PlayAnimation("Attack");
					} else {
						skillInProgress = false;
					}
				}
			} else {
				allowedToAddSkill = true;
			}
		}
	}
	
	
	/// <summary>
	/// Saves the first skinned mesh's shader name and color before tinting it light yellow, so
	/// OnMouseExit can restore them; the null check skips hover before Start has run.
	/// </summary>
	void OnMouseEnter() {
		if(statHolder != null) {
			if(statHolder.Alive == true) {
				//store shader name
				storedShaderName = gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material.shader.name;
				storedMaterialColor = gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material.color;
				
				//show glow
				gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material.color = Color.Lerp(Color.white, Color.yellow, 0.3f);
				
				GameUserInterface.ShowTargetInfo(gameObject);
			}
		}
	}
	
	/// <summary>
	/// Restores the shader by looking it up by its stored name and reapplies the stored color; like
	/// OnMouseEnter, it runs only while alive.
	/// </summary>
	void OnMouseExit() {
		if(statHolder != null) {
			if(statHolder.Alive == true) {
				//reset back material and clear shaders
				gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material.shader = Shader.Find(storedShaderName);
				gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material.color = storedMaterialColor;
				
				GameUserInterface.ClearTargetInfo();
			}
		}
	}

    void OnMouseDown()
    {
    }
}
