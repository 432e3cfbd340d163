/*
 * Grid cell used by the A* search, holding coordinates, passability, a door flag, F/G/heuristic
 * costs and the parent link used to walk the path back.
 */
using UnityEngine;

public class PathNode
{
    public int X;
    public int Y;
    /// <summary>
    /// A node made without setting this stays blocked, and the search never adds it to its open
    /// list.
    /// </summary>
    public bool Impassable = true;
    public bool Door;
    public float F;
    public float Heuristic;
    public float G;
    public int ParentRoomID;
    public PathNode ParentNode;

    public PathNode()
    {
        ParentRoomID = -1;

        X = 0;
        Y = 0;
    }

    public PathNode(int x, int y)
    {
        X = x;
        Y = y;
    }
}
