using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One stage: its rooms and its grid of path nodes. Node (x, y) is the cell centred on world
/// StartPosition + (x, 0, y). The grid holds every cell from (0, 0) to one past the farthest room
/// cell, so each neighbour of a walkable cell is a stored node.
/// </summary>
public class Level {
	private PathNode[,] nodes;

	public int LevelID;
	public Vector3 StartPosition;
	public Vector3 PlayerSpawnPosition;
	/// <summary>
	/// The start room first and the end room last.
	/// </summary>
	public List<GameObject> Rooms;

	/// <summary>
	/// Marks the cells of the rooms and of their doors in use walkable, each with ParentRoomID set
	/// to its room's index in rooms. The rooms must already lie at X and Y of at least 1.
	/// </summary>
	public Level(int levelID, Vector3 startPosition, List<GameObject> rooms) {
		LevelID = levelID;
		StartPosition = startPosition;
		Rooms = rooms;
		
		int gridWidth = 0;
		int gridHeight = 0;
		foreach(GameObject roomObject in rooms) {
			Room room = roomObject.GetComponent<Room>();
			gridWidth = Mathf.Max(gridWidth, room.X + room.Width + 1);
			gridHeight = Mathf.Max(gridHeight, room.Y + room.Height + 1);
		}
		
		nodes = new PathNode[gridWidth,gridHeight];
		for(int x = 0;x<gridWidth;x++) {
			for(int y = 0;y<gridHeight;y++) {
				nodes[x,y] = new PathNode(x,y);
			}
		}
		
		for(int i = 0;i<rooms.Count;i++) {
			Room room = rooms[i].GetComponent<Room>();
			for(int x = room.X;x<room.X + room.Width;x++) {
				for(int y = room.Y;y<room.Y + room.Height;y++) {
					nodes[x,y].Impassable = false;
					nodes[x,y].ParentRoomID = i;
				}
			}
			
			foreach(Door door in room.Doors) {
				if(door.InUse) {
					foreach(Vector2 doorNode in door.GetDoorNodes()) {
						PathNode node = nodes[room.X + Mathf.RoundToInt(doorNode.x),room.Y + Mathf.RoundToInt(doorNode.y)];
						node.Impassable = false;
						node.Door = true;
						node.ParentRoomID = i;
					}
				}
			}
		}
		
		Room firstRoom = rooms[0].GetComponent<Room>();
		PlayerSpawnPosition = startPosition + new Vector3(firstRoom.X + firstRoom.Width / 2,0,firstRoom.Y + firstRoom.Height / 2);
	}
	
	/// <summary>
	/// The same node for the same cell every time; a cell outside the grid gets a new impassable
	/// node.
	/// </summary>
	public PathNode GetNode(int x, int y) {
		if(x < 0 || y < 0 || x >= nodes.GetLength(0) || y >= nodes.GetLength(1)) {
			return new PathNode(x,y);
		}
		return nodes[x,y];
	}
}
