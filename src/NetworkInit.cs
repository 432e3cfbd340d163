/*
 * Sets up each networked player object on every peer. Only the owner's copy keeps its controller
 * enabled; other copies get Remote appended to their name. Start registers the object in LumiaCore
 * under its owner, and only the owner announces the arrival.
 */
using UnityEngine;

public class NetworkInit : MonoBehaviour {

    // Use this for initialization
    void Awake() {
        if (networkView.isMine) {
            GetComponent<PlayerControllerScript>().enabled = true;
        } else {
            GetComponent<PlayerControllerScript>().enabled = false;
            name += "Remote";
        }
    }

    void Start() {
        LumiaCore.AddPlayer(gameObject.networkView.owner, gameObject);
        if (networkView.isMine) {
            GameUserInterface.BroadcastMessageToOthers(gameObject.GetComponent<StatHolder>().Name + " has entered the game. Monsters have grown stronger.");
        }
        gameObject.GetComponent<CharacterControllerScript>().IsPlayer = true;
    }


    // Update is called once per frame
    void Update() {

    }
}
