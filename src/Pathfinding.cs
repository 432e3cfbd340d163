/*
 * A* search over grid nodes fetched from LevelHandler for one level id. FindPath seeds the open
 * list with the start node and keeps taking the node with the lowest F. It expands that node's
 * eight neighbours at cost 10 straight or 14 diagonal and stops at the goal or after 200
 * iterations. The open and neighbour lists are fields on one static instance, so searches run one
 * at a time.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Pathfinding : MonoBehaviour
{
    private static Pathfinding pathfinding;
    private bool first = false;
    private bool lowestValue;
    private int counter;

    private List<PathNode> surroundingNodes;
    private List<PathNode> openList;

    private int currentLevelID;

    void Awake()
    {
        pathfinding = this;
        surroundingNodes = new List<PathNode>();
        openList = new List<PathNode>();
    }

    public float CalculateDiagonalHeuristic(PathNode node, PathNode destinationNode, int cost, int diagonalCost)
    {
        // Cost times the larger of the two axis distances; for example, dx 3, dy 5 and cost 10
        // give 50.
        float heuristic = cost * Mathf.Max(Mathf.Abs(node.X - destinationNode.X), Mathf.Abs(node.Y - destinationNode.Y));

        return heuristic;
    }

	// Use this for initialization
	void Start ()
    {
	    
	}

    public void AddNodeToOpenList(PathNode node)
    {
        openList.Add(node);
        // Sorting after every insert keeps index 0 the lowest-F node.
        SortNodes();
    }

    public void SortNodes()
    {
        if (openList.Count > 0)
        {
            // Ascending by F; List.Sort is not stable, so nodes with equal F may come out in any
            // order.
            openList.Sort((n1, n2) => (n1.F).CompareTo(n2.F));
        }
    }

    public static void SearchSurroundingNodes(PathNode currentNode)
    {
        pathfinding.surroundingNodes.Clear();

        PathNode node;

        // The offsets -1 to 1 on both axes cover the 3×3 block around the node, and the centre is
        // dropped by the coordinate check below.
        for (int i = -1; i < 2; i++)
        {
            for (int j = -1; j < 2; j++)
            {
                node = LevelHandler.GetNode(currentNode.X + i, currentNode.Y + j, pathfinding.currentLevelID);

                if (node.X == currentNode.X && node.Y == currentNode.Y)
                {
                    continue;
                }

                pathfinding.surroundingNodes.Add(node);
            }
        }

        for (int i = 0; i < pathfinding.surroundingNodes.Count; i++)
        {
            
        }
    }

    public List<PathNode> ReconstructPath(PathNode currentNode, List<PathNode> pathSolution)
    {
        // Walks the parent links from the goal back to the node whose parent is null, so the list
        // runs goal first and start last.
        while (currentNode != null)
        {
            pathSolution.Add(currentNode);
            
            currentNode = currentNode.ParentNode;
        }

        return pathSolution;
    }

    public static List<PathNode> FindPath(PathNode start, PathNode goal, int levelID)
    {
        pathfinding.currentLevelID = levelID;
        
        List<PathNode> pathSolution = new List<PathNode>();

        // The null parent on the start node is what ends the ReconstructPath walk.
        start.ParentNode = null;
        pathfinding.openList.Clear();

        PathNode startNode;
        PathNode endNode;

        pathfinding.counter = 0;

        List<PathNode> closedList = new List<PathNode>();

        pathfinding.lowestValue = false;

        startNode = start;
        endNode = goal;
        PathNode q;

        startNode.G = 0;
        // Start G is 0, so its F is its heuristic alone.
        startNode.Heuristic = pathfinding.CalculateDiagonalHeuristic(startNode, endNode, 10, 14);
        startNode.F = startNode.Heuristic;
        pathfinding.openList.Add(startNode);
        pathfinding.SortNodes();

        closedList.Clear();

        while (pathfinding.openList.Count > 0)
        {
            pathfinding.counter++;

            // After 200 expansions the search gives up and returns the still-empty list, the same
            // result as an unreachable goal.
            if (pathfinding.counter > 200)
            {
                break;
            }

            pathfinding.SortNodes();

            q = pathfinding.openList[0];

            // Compares by reference, so goal must be the same node object the grid hands out.
            if (q == endNode)
            {
                pathfinding.first = true;
                return pathfinding.ReconstructPath(q, pathSolution);
            }

            pathfinding.openList.RemoveAt(0);
            
            closedList.Add(q);

            SearchSurroundingNodes(q);

            foreach (PathNode surroundingNode in pathfinding.surroundingNodes)
            {
                if (closedList.Contains(surroundingNode))
                {
                    continue;
                }

                float gLength = 0f;

                // Same X with Y one apart, or same Y with X one apart, is a straight step costing
                // 10; any other neighbour is diagonal and costs 14, roughly 10 times the square
                // root of 2.
                if (((q.X == surroundingNode.X) && (q.Y == surroundingNode.Y - 1)) || ((q.X == surroundingNode.X) && (q.Y == surroundingNode.Y + 1)) || ((q.Y == surroundingNode.Y) && (q.X == surroundingNode.X - 1)) || ((q.Y == surroundingNode.Y) && (q.X == surroundingNode.X + 1)))
                {
                        gLength = q.G + 10; // + 10 for a normal move
                }
                else gLength = q.G + 14; // + 14 for a diagonal move

                // A new passable node is opened. An open node reached more cheaply is re-parented.
                // Any other node is pushed to the closed list, while blocked nodes that were never
                // opened are just skipped.
                if (pathfinding.openList.Contains(surroundingNode) == false)
                {
                    if (!surroundingNode.Impassable)
                    {
                        // Added without sorting; the sort at the top of the next iteration puts it
                        // in order.
                        pathfinding.openList.Add(surroundingNode);
                        pathfinding.lowestValue = true;
                    }
                }
                else if (gLength < surroundingNode.G)
                {
                    pathfinding.lowestValue = true;

                }
                else
                {
                    pathfinding.lowestValue = false;
                    closedList.Add(surroundingNode);
                }

                if (pathfinding.lowestValue)
                {
                    surroundingNode.ParentNode = q;
                    surroundingNode.G = gLength;
                    surroundingNode.Heuristic = pathfinding.CalculateDiagonalHeuristic(surroundingNode, endNode, 10, 14);
                    // Example: q.G 20 plus a diagonal step gives G 34; with a heuristic of 30, F
                    // is 64.
                    surroundingNode.F = surroundingNode.G + surroundingNode.Heuristic;
                    pathfinding.lowestValue = false;
                }
            }
        }

        return pathSolution;
    }

	// Update is called once per frame
	void Update ()
    {
	    
	}
}
