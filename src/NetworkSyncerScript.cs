/*
 * Created by a client after it joins. On start, it asks the server to make every enemy send its
 * HP.
 */
using UnityEngine;

public class NetworkSyncerScript : MonoBehaviour {

    void Start() {
        networkView.RPC("RequestStatUpdate", RPCMode.Server);
    }

    [RPC]
    private void RequestStatUpdate() {
        for (int i = 0; i < LumiaCore.EnemyList.Count; i++) {
            LumiaCore.EnemyList[i].GetComponent<StatHolder>().UpdateHP();
        }
    }

    // Update is called once per frame
    void Update() {
    }
}
