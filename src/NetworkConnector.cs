/*
 * Keeps the host picked in the server list across the scene load and joins it later through static
 * calls. Awake stores the instance in a static field, so the static methods act on the latest
 * instance. Connect turns on NAT before connecting by GUID.
 */
using UnityEngine;

public class NetworkConnector : MonoBehaviour {
    #region Static Fields
    private static NetworkConnector networkConnector;
    #endregion

    #region Private Fields
    private HostData hostData;
    #endregion

    #region Methods
    public void InitializeConnection(HostData targetHostData) {
        hostData = targetHostData;
    }

    public static void DestroyNow() {
        Destroy(networkConnector.gameObject);
        networkConnector = null;
    }

    public static void Connect() {
        networkConnector.hostData.useNat = true;
        Network.Connect(networkConnector.hostData.guid);
    }

    void Awake() {
        networkConnector = this;
    }

    void Start() {
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update() {

    }
    #endregion
}
