using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the four stages from one seed and opens their exits. Static members reach the instance
/// stored in Awake, so they work only after Awake has run.
/// </summary>
public class LevelHandler : MonoBehaviour {
	private static LevelHandler levelHandler;
	
	private const int LevelCount = 4;
	private const int RoomsPerLevel = 8;
	/// <summary>
	/// Stage n starts at world x = n * LevelDistance.
	/// </summary>
	private const int LevelDistance = 1000;
	/// <summary>
	/// Width and height of the start and end rooms.
	/// </summary>
	private const int EndRoomSize = 7;
	private const float FloorThickness = 0.1f;
	/// <summary>
	/// Enemies in each stage's pool (SpawnHandler). Every room between the start and end rooms
	/// holds at least this many cells, so no room runs out however the rooms are drawn.
	/// </summary>
	private static readonly int[] poolSizes = { 56, 77, 95, 102 };
	
	private List<Level> levels;
	private int completedLevels;
	private int nextRoomID;
	private System.Random random;
	
	void Awake() {
		levelHandler = this;
		levels = new List<Level>();
	}
	
	/// <summary>
	/// Host: builds the stages from a new seed, spawns their enemies and returns the seed.
	/// </summary>
	public static int LoadLevel() {
		int seed = Random.Range(0,int.MaxValue);
		LoadLevel(seed);
		
		foreach(Level level in levelHandler.levels) {
			SpawnHandler.SpawnEnemies(level);
		}
		
		return seed;
	}
	
	/// <summary>
	/// Builds the stages from seed alone, so every peer given the same seed gets the same stages.
	/// </summary>
	public static void LoadLevel(int seed) {
		levelHandler.random = new System.Random(seed);
		
		for(int i = 0;i<LevelCount;i++) {
			levelHandler.levels.Add(levelHandler.BuildLevel(i));
		}
	}
	
	public static Level GetLevel(int levelID) {
		return levelHandler.levels[levelID];
	}
	
	public static PathNode GetNode(int x, int y, int levelID) {
		return levelHandler.levels[levelID].GetNode(x,y);
	}
	
	public static GameObject GetDoor() {
		GameObject door = new GameObject("Door");
		door.AddComponent<MeshRenderer>();
		return door;
	}
	
	/// <summary>
	/// Each call puts an exit to the next stage in the last room of the stage after those opened
	/// before. It opens nothing before the local player exists or once the last stage is reached.
	/// </summary>
	public static void CompleteLevel() {
		if(LumiaCore.Player == null) {
			return;
		}
		
		if(levelHandler.completedLevels + 1 < levelHandler.levels.Count) {
			Level level = levelHandler.levels[levelHandler.completedLevels];
			CreateExit(level,level.Rooms[level.Rooms.Count - 1].GetComponent<Room>(),ChangeLevelDestination.Start,levelHandler.completedLevels + 1);
		}
		
		levelHandler.completedLevels++;
	}
	
	private Level BuildLevel(int levelID) {
		Vector3 startPosition = new Vector3(levelID * LevelDistance,0,0);
		List<GameObject> rooms = new List<GameObject>();
		
		for(int i = 0;i<RoomsPerLevel;i++) {
			Room room;
			if(i == 0 || i == RoomsPerLevel - 1) {
				room = CreateRoom(levelID,EndRoomSize,EndRoomSize);
			} else {
				// Odd heights only, and near square, so that a path into a
				// neighbouring room takes Pathfinding under 200 steps.
				int height = 9 + 2 * random.Next(2);
				room = CreateRoom(levelID,(poolSizes[levelID] + height - 1) / height,height);
			}
			
			if(i > 0) {
				PlaceRoom(room,rooms);
			}
			rooms.Add(room.gameObject);
		}
		
		// Moves the layout so its lowest cells lie at 1, leaving row and column 0 as a border.
		int minX = int.MaxValue;
		int minY = int.MaxValue;
		foreach(GameObject roomObject in rooms) {
			minX = Mathf.Min(minX,roomObject.GetComponent<Room>().X);
			minY = Mathf.Min(minY,roomObject.GetComponent<Room>().Y);
		}
		
		foreach(GameObject roomObject in rooms) {
			Room room = roomObject.GetComponent<Room>();
			room.X += 1 - minX;
			room.Y += 1 - minY;
			roomObject.transform.position = startPosition + new Vector3(room.X + (room.Width - 1) / 2f,0,room.Y + (room.Height - 1) / 2f);
			
			foreach(Door door in room.Doors) {
				if(door.InUse) {
					door.SetDoorModels(startPosition);
				}
			}
		}
		
		Level level = new Level(levelID,startPosition,rooms);
		
		if(levelID > 0) {
			CreateExit(level,rooms[0].GetComponent<Room>(),ChangeLevelDestination.End,levelID - 1);
		}
		
		return level;
	}
	
	/// <summary>
	/// A room with a door of length 1 in the middle of each side, exactly in the middle with an odd
	/// height. The floor collider is set up unturned and turns with the room.
	/// </summary>
	private Room CreateRoom(int levelID, int width, int height) {
		GameObject roomObject = new GameObject("Room");
		roomObject.layer = 8;
		
		Room room = roomObject.AddComponent<Room>();
		room.Width = width;
		room.Height = height;
		room.RoomID = nextRoomID++;
		room.LevelID = levelID;
		room.AddDoor(new Door(room,width / 2,-1,FaceDirection.Up,1));
		room.AddDoor(new Door(room,(width - 1) / 2,height,FaceDirection.Down,1));
		room.AddDoor(new Door(room,-1,(height - 1) / 2,FaceDirection.Right,1));
		room.AddDoor(new Door(room,width,(height - 1) / 2,FaceDirection.Left,1));
		
		BoxCollider floor = roomObject.AddComponent<BoxCollider>();
		floor.size = new Vector3(width,FloorThickness,height);
		floor.center = new Vector3(0,-FloorThickness / 2,0);
		roomObject.AddComponent<MeshRenderer>();
		
		return room;
	}
	
	/// <summary>
	/// Joins room to a free door of the newest placed room it fits, going back to older rooms
	/// only where it fits nowhere, so a stage grows as a chain. The Down door of the placed room
	/// reaching highest in y is always free with nothing beyond it, so a place is always found.
	/// </summary>
	private void PlaceRoom(Room room, List<GameObject> placedRooms) {
		for(int i = placedRooms.Count - 1;i>=0;i--) {
			Room placedRoom = placedRooms[i].GetComponent<Room>();
			
			List<Door> freeDoors = new List<Door>();
			foreach(Door door in placedRoom.Doors) {
				if(!door.InUse) {
					freeDoors.Insert(random.Next(freeDoors.Count + 1),door);
				}
			}
			
			foreach(Door placedDoor in freeDoors) {
				int turns = random.Next(4);
				for(int j = 0;j<turns;j++) {
					room.Rotate();
				}
				
				for(int j = 0;j<4;j++) {
					foreach(Door door in room.Doors) {
						if(Door.AreOpposites(placedDoor.Direction,door.Direction) && TryConnect(placedRoom,placedDoor,room,door,placedRooms)) {
							return;
						}
					}
					room.Rotate();
				}
			}
		}
	}
	
	/// <summary>
	/// Puts room so that door's cells lie right beyond placedDoor's, leaving the two-cell gap
	/// Room.IsRoomCollision asks for, unless room would then collide with a placed room.
	/// </summary>
	private bool TryConnect(Room placedRoom, Door placedDoor, Room room, Door door, List<GameObject> placedRooms) {
		Vector2 outward = Vector2.zero;
		switch(placedDoor.Direction) {
			case FaceDirection.Up:
			outward = new Vector2(0,-1);
			break;
			case FaceDirection.Right:
			outward = new Vector2(-1,0);
			break;
			case FaceDirection.Down:
			outward = new Vector2(0,1);
			break;
			case FaceDirection.Left:
			outward = new Vector2(1,0);
			break;
		}
		
		// The first node of a door pairs with the second node of the opposite door.
		Vector2 position = new Vector2(placedRoom.X,placedRoom.Y) + placedDoor.GetDoorNodes()[0] + outward - door.GetDoorNodes()[1];
		int x = Mathf.RoundToInt(position.x);
		int y = Mathf.RoundToInt(position.y);
		
		foreach(GameObject roomObject in placedRooms) {
			Room otherRoom = roomObject.GetComponent<Room>();
			if(Room.IsRoomCollision(x,y,room.Width,room.Height,otherRoom.X,otherRoom.Y,otherRoom.Width,otherRoom.Height)) {
				return false;
			}
		}
		
		room.X = x;
		room.Y = y;
		placedDoor.InUse = true;
		door.InUse = true;
		placedRoom.AddAdjancedRoom(room.gameObject);
		room.AddAdjancedRoom(placedRoom.gameObject);
		return true;
	}
	
	/// <summary>
	/// An exit on the cell one in from the corner at the room's highest X and Y, at least 2.8
	/// units from the player spawn and from the cell TransportPlayerToLevelEnd uses.
	/// </summary>
	private static void CreateExit(Level level, Room room, ChangeLevelDestination destination, int levelIndex) {
		GameObject exit = new GameObject("Exit");
		exit.layer = 11;
		exit.transform.position = level.StartPosition + new Vector3(room.X + room.Width - 2,0.5f,room.Y + room.Height - 2);
		
		ChangeLevelScript changeLevelScript = exit.AddComponent<ChangeLevelScript>();
		changeLevelScript.Destination = destination;
		changeLevelScript.LevelIndex = levelIndex;
		
		BoxCollider collider = exit.AddComponent<BoxCollider>();
		collider.size = new Vector3(1,1,1);
		
		GameObject model = new GameObject("ExitModel");
		model.AddComponent<MeshRenderer>();
		model.transform.position = exit.transform.position;
		model.transform.parent = exit.transform;
	}
}
