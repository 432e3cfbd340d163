/*
 * Describes one rectangular room on the level grid: its cell position and size, its doors, its
 * neighbouring rooms and the path nodes it covers. GetRoomNodes gathers the level's node for every
 * cell and for the cells of each door in use. Rotate turns the room 90 degrees and updates its
 * size, facing, offsets and doors. IsRoomCollision tests two rooms for overlap with a one-cell
 * margin. AddDoor creates the door list that GetRoomNodes and Rotate iterate.
 */
using System.Collections.Generic;
using UnityEngine;

public class Room : MonoBehaviour {
	private FaceDirection direction;
	public int X;
	public int Y;
	public int Width;
	public int Height;
	private int xOffset;
	private int yOffset;
	private List<Door> doors;
	private List<GameObject> adjancedRooms;
	private int roomID;
	private int levelID;
	
	public int RoomID {
		get { return roomID; }
		set { roomID = value; }
	}
	
	public int LevelID {
		get { return levelID; }
		set { levelID = value; }
	}
	
	public int Size {
		get { return Width * Height; }
	}
	
	public int XOffset {
		get { return xOffset; }
	}
	
	public int YOffset {
		get { return yOffset; }
	}
	
	public List<Door> Doors {
		get { return doors; }
	}
	
	/// <summary>
	/// Covers cells X to X+Width-1 by Y to Y+Height-1, then door cells offset from X and Y. A
	/// missing node is logged but still added, so the list can contain nulls.
	/// </summary>
	public List<PathNode> GetRoomNodes()
	{
		List<PathNode> pathNodes = new List<PathNode>();
		for(int i = X;i<X + Width;i++) {
			for(int j = Y;j<Y + Height;j++) {
				PathNode pathNode = LevelHandler.GetNode(i,j,levelID);
				if(pathNode == null) {
					Debug.Log("Huergh?");
				}
				pathNodes.Add(pathNode);
			}
		}
		
		foreach(Door door in doors) {
			if(door.InUse) {
				Vector2[] nodes = door.GetDoorNodes();
				foreach(Vector2 node in nodes) {
					PathNode pathNode = LevelHandler.GetNode(X + Mathf.RoundToInt(node.x),Y + Mathf.RoundToInt(node.y),levelID);
					if(pathNode == null) {
						Debug.Log("Hauah?");
					}
					pathNodes.Add(pathNode);
				}
			}
		}
		
		return pathNodes;
	}
	
	public List<GameObject> AdjancedRooms {
		get { return adjancedRooms; }
	}
	
	public void AddAdjancedRoom(GameObject roomToAdd) {
		adjancedRooms.Add(roomToAdd);
	}
	
	/// <summary>
	/// Each rectangle grows by one cell on every side, so rooms less than two cells apart collide.
	/// A room at x 0, width 4, spans -1 to 5, which overlaps a room at x 5 (span 4 onward) but not
	/// one at x 6 (span 5 onward).
	/// </summary>
	public static bool IsRoomCollision(int room1X, int room1Y, int room1Width, int room1Height, int room2X, int room2Y, int room2Width, int room2Height) {
		Rect roomRect1 = new Rect(room1X - 1,room1Y - 1,room1Width + 2,room1Height + 2);
		Rect roomRect2 = new Rect(room2X - 1,room2Y - 1,room2Width + 2,room2Height + 2);

		bool hasCollision = roomRect2.xMax > roomRect1.xMin && roomRect2.yMin < roomRect1.yMax && roomRect2.yMax > roomRect1.yMin && roomRect2.xMin < roomRect1.xMax;
		return hasCollision;
	}
	
	public void AddDoor(Door doorToAdd) {
		if(doors == null) doors = new List<Door>();
		doors.Add(doorToAdd);
	}
	
	/// <summary>
	/// Swaps width and height, turns the object 90 degrees about y and steps the facing Up, Right,
	/// Down, Left, then back to Up. The offsets then follow the new facing; Right, for example,
	/// gives 0, 0.
	/// </summary>
	public void Rotate() {
		int newWidth = Height;
		int newHeight = Width;
		Width = newWidth;
		Height = newHeight;
		gameObject.transform.Rotate(new Vector3(0,1,0),90);
		
		switch(direction) {
			case FaceDirection.Up:
			direction = FaceDirection.Right;
			break;
			case FaceDirection.Down:
			direction = FaceDirection.Left;
			break;
			case FaceDirection.Left:
			direction = FaceDirection.Up;
			break;
			case FaceDirection.Right:
			direction = FaceDirection.Down;
			break;
		}
		
		switch(direction) {
			case FaceDirection.Up:
			xOffset = Width;
			yOffset = 0;
			break;
			case FaceDirection.Down:
			xOffset = 0;
			yOffset = Height;
			break;
			case FaceDirection.Left:
			xOffset = Width;
			yOffset = Height;
			break;
			case FaceDirection.Right:
			xOffset = 0;
			yOffset = 0;
			break;
		}
		
		foreach(Door door in doors) {
			door.Rotate();
		}
	}
	
	/// <summary>
	/// The starting offsets Width, 0 match the Up case in Rotate.
	/// </summary>
	private void Awake() {
		adjancedRooms = new List<GameObject>();
		xOffset = Width;
		yOffset = 0;
	}
	
	private void Update() {
	
	}
}
