/*
 * Draws guide arrows above the local player. Each frame, every arrow in a pool of ten is hidden,
 * and then the arrows for other players more than 13 units away are shown again and aimed at them.
 * A separate pointer arrow aims at an objective set through the static methods. All static members
 * reach the instance stored in Awake, so they need Awake to have run first.
 */
using UnityEngine;

public class ObjectiveHandler : MonoBehaviour
{
    private static ObjectiveHandler objectiveHandler;
    public GameObject PointerArrow;
    private GameObject[] playerArrows;
    private GameObject objectToPointTo;
    /// <summary>
    /// Controls only the pointer arrow; when false, Update hides it and leaves the player arrows as
    /// they are.
    /// </summary>
    private bool arrowActive = true;

    public static bool ArrowActive
    {
        get { return objectiveHandler.arrowActive; }
        set { objectiveHandler.arrowActive = value; }
    }

    // Use this for initialization
    void Awake()
    {
        // The static accessors below read and write through this reference, so a call made before
        // Awake runs would dereference null.
        objectiveHandler = this;
        playerArrows = new GameObject[10];

        for (int i = 0; i < playerArrows.Length; i++)
        {
            // Clones the scene object "PlayerArrow" once per slot and parks each clone at (-500,
            // -500, -500), where it sits until Update positions it.
            playerArrows[i] = (GameObject)GameObject.Instantiate(GameObject.Find("PlayerArrow"), new Vector3(-500, -500, -500), Quaternion.identity);
        }
    }

    public static void SetPointerTarget(GameObject targetToPointTo)
    {
        objectiveHandler.objectToPointTo = targetToPointTo;
    }

    public static void ClearTarget()
    {
        objectiveHandler.objectToPointTo = null;
    }

    // Update is called once per frame 
    void Update()
    {
        // Everything is hidden first, so arrows for players who came near or left stay hidden and
        // only this frame's far players are shown.
        foreach (GameObject arrow in playerArrows)
        {
            arrow.GetComponentInChildren<MeshRenderer>().enabled = false;
        }

        if (LumiaCore.PlayerList != null && LumiaCore.Player != null)
        {
            for (int i = 0; i < LumiaCore.PlayerList.Count; i++)
            {
                GameObject currentPlayer = LumiaCore.PlayerList[i];

                // No arrow is drawn for the local player; its slot index goes unused this frame.
                if (currentPlayer == LumiaCore.Player)
                {
                    continue;
                }

                // 169 is 13 squared, so squared distances are compared without a square root; for
                // example, a player 12 units away gives 144 and gets no arrow.
                if (LumiaMath.DistanceSquared(LumiaCore.Player.transform.position, currentPlayer.transform.position) > 169)
                {                    
                    // The arrow slot is chosen by the player's index in PlayerList, so arrow i
                    // always belongs to player i.
                    playerArrows[i].GetComponentInChildren<MeshRenderer>().enabled = true;
                    playerArrows[i].transform.position = LumiaCore.Player.transform.position + new Vector3(0, 3, 0);
                    // The look target takes the arrow's own height, so the arrow turns only around
                    // the vertical axis and stays level.
                    playerArrows[i].transform.LookAt(new Vector3(currentPlayer.transform.position.x, playerArrows[i].transform.position.y, currentPlayer.transform.position.z));
                }
            }
        }

        if (PointerArrow != null)
        {
            if (ArrowActive)
            {
                // The renderer is switched on here and may be switched off again below in the same
                // frame, so it stays visible only when both a local player and a target exist.
                if (!PointerArrow.GetComponentInChildren<MeshRenderer>().enabled)
                {
                    PointerArrow.GetComponentInChildren<MeshRenderer>().enabled = true;
                }

                if (LumiaCore.Player != null)
                {
                    // Sits three units above the local player, the same offset the player arrows
                    // use.
                    PointerArrow.transform.position = LumiaCore.Player.transform.position + new Vector3(0, 3, 0);
                }
                else
                {
                    PointerArrow.GetComponentInChildren<MeshRenderer>().enabled = false;
                }

                if (objectToPointTo != null)
                {
                    PointerArrow.transform.LookAt(new Vector3(objectToPointTo.transform.position.x, PointerArrow.transform.position.y, objectToPointTo.transform.position.z));
                }
                else
                {
                    // With no target set, for example after ClearTarget, the arrow keeps its last
                    // rotation but is hidden.
                    PointerArrow.GetComponentInChildren<MeshRenderer>().enabled = false;
                }
            }
            else
            {
                if (PointerArrow.GetComponentInChildren<MeshRenderer>().enabled)
                {
                    PointerArrow.GetComponentInChildren<MeshRenderer>().enabled = false;
                }
            }
        }
    }
}
