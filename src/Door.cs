/*
 * Describes a door on a room's wall in room-relative grid coordinates, with a facing and a length
 * in tiles. The constructor derives DistanceToCorner from X and Y; Rotate turns the facing a
 * quarter step and rebuilds X and Y from that distance, so the distance along the wall is kept.
 * GetDoorNodes lists the door tiles and the tiles one step beyond them, and SetDoorModels places
 * one door object per tile in the world.
 */
using UnityEngine;

public class Door {
	public int X, Y;
	/// <summary>
	/// Offset along the wall from a room corner; which corner and axis depend on the facing, as
	/// ParseDistance shows.
	/// </summary>
	public int DistanceToCorner;
	private FaceDirection direction;
	private Room room;
	public bool InUse;
	
	public int Length = 1;
	
	//Takes Relative Top-Right Coordinate of Door and Access Direction
	public Door(Room parentRoom, int x, int y, FaceDirection faceDirection, int doorLength)
	{
		room = parentRoom;
		X = x;
		Y = y;
		direction = faceDirection;
		Length = doorLength;
		ParseDistance();
	}
	
	public Vector2[] GetDoorNodes()
	{
		// The first Length entries are the door tiles themselves; the last Length entries are the
		// same tiles shifted one step along outDirection. Example: facing Up at (3, -1) with
		// Length 2 gives (3, -1), (3, -2), (2, -1), (2, -2).
		Vector2[] doorNodes = new Vector2[2 * Length];
		
		Vector2 towardsRightDirection = Vector2.zero;
		Vector2 outDirection = Vector2.zero;
		
		switch(direction)
		{
		case FaceDirection.Up:
			towardsRightDirection = new Vector2(0, -1);
			outDirection = new Vector2(-1, 0);
			break;
			
		case FaceDirection.Right:
			towardsRightDirection = new Vector2(-1, 0);
			outDirection = new Vector2(0, 1);
			break;
			
		case FaceDirection.Down:
			towardsRightDirection = new Vector2(0, 1);
			outDirection = new Vector2(1, 0);
			break;
			
		case FaceDirection.Left:
			towardsRightDirection = new Vector2(1, 0);
			outDirection = new Vector2(0, -1);
			break;
		}
		
		for(int i = 0; i < Length; i++)
		{
			doorNodes[i] = new Vector2(X, Y) + (i * towardsRightDirection);
		}
		
		for(int i = Length; i < (Length * 2); i++)
		{
			doorNodes[i] = new Vector2(X, Y) + ((i - Length) * towardsRightDirection) + outDirection;
		}
		
		return doorNodes;
	}
	
	public FaceDirection Direction
	{
		get { return this.direction; }
	}
	
	public static bool AreOpposites(FaceDirection direction1, FaceDirection direction2)
	{
		// True only for Up/Down and Left/Right pairs in either order; equal or perpendicular
		// facings return false.
		return ((direction1 == FaceDirection.Up && direction2 == FaceDirection.Down) ||
		        (direction1 == FaceDirection.Down && direction2 == FaceDirection.Up) ||
		        (direction1 == FaceDirection.Left && direction2 == FaceDirection.Right) ||
		        (direction1 == FaceDirection.Right && direction2 == FaceDirection.Left));
	}
	
	/// <summary>
	/// Up and Left measure from the zero edge (X or Y); Down and Right measure from the far edge,
	/// so X 2 in a room of Width 5 facing Down gives 5 − 2 − 1 = 2.
	/// </summary>
	private void ParseDistance()
	{
		switch(direction)
		{
		case FaceDirection.Up:
			DistanceToCorner = X;
			break;
		case FaceDirection.Down:
			DistanceToCorner = room.Width - X - 1;
			break;
		case FaceDirection.Left:
			DistanceToCorner = Y;
			break;
		case FaceDirection.Right:
			DistanceToCorner = room.Height - Y - 1;
			break;
		}
	}
	
	/// <summary>
	/// Inverse of ParseDistance, placing the door at -1 or at Width or Height, one cell outside the
	/// room on the wall it faces.
	/// </summary>
	private void CalculateValues()
	{
		switch(direction)
		{
		case FaceDirection.Up:
			X = DistanceToCorner;
			Y = -1;
			break;
			
		case FaceDirection.Down:
			X = room.Width - DistanceToCorner - 1;
			Y = room.Height;
			break;
			
		case FaceDirection.Left:
			X = room.Width;
			Y = DistanceToCorner;
			break;
			
		case FaceDirection.Right:
			X = -1;
			Y = room.Height - DistanceToCorner - 1;
			break;
		}
	}
	
	/// <summary>
	/// Cycles Up → Right → Down → Left → Up and recomputes X and Y from the unchanged
	/// DistanceToCorner using the current room Width and Height.
	/// </summary>
	public void Rotate()
	{
		switch(direction)
		{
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
		
		CalculateValues();
	}
	
	public void SetDoorModels(Vector3 levelStartPosition)
	{
		for(int i = 0; i < this.Length; i ++)
		{
			// One door object per tile of Length; each is turned about z by an angle set by the
			// facing before being placed.
			GameObject door = LevelHandler.GetDoor();

			Vector3 towardsRightDirection = Vector3.zero;
			Vector3 nudgeVector = Vector3.zero;

			switch(direction)
			{
			case FaceDirection.Up:
				door.transform.Rotate(0, 0, 90);
				
				towardsRightDirection = new Vector3(0, 0, -1);
				nudgeVector = new Vector3(-1, 0, -.2f);
				break;
				
			case FaceDirection.Right:
				towardsRightDirection = new Vector3(-1, 0, 0);
				nudgeVector = new Vector3(.8f, 0, -.2f);
				break;
				
			case FaceDirection.Down:
				door.transform.Rotate(0, 0, -90);
				
				towardsRightDirection = new Vector3(0, 0, 1);
				nudgeVector = new Vector3(2, 0, .8f);
				break;
				
			case FaceDirection.Left:
				door.transform.Rotate(0, 0, 180);
				
				towardsRightDirection = new Vector3(1, 0, 0);
				nudgeVector = new Vector3(-.2f, 0, .8f);
				break;
			}

			// Room.Y and door Y map to world z; the shared (-0.4, 0, -0.4) offset and the
			// per-facing nudge align the model with its tile.
			door.transform.position = levelStartPosition + new Vector3(room.X, 0, room.Y) + new Vector3(X, 0, Y) + (i * towardsRightDirection);
			door.transform.position += new Vector3(-.4f, 0, -.4f) + nudgeVector; 
		}
	}
}
