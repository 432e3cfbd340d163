/*
 * Lists joinable hosts from the master server and lets the player join one, host a new one, or go
 * back. Start points the master server at a fixed host and requests the list. Update then polls
 * the list into hostData every half second, and the window draws it in a scroll view. Full servers
 * are filtered out each frame. The name and player-count grids share one index, so a click in
 * either column selects the same row. Join stores the chosen host on NetworkConnector and loads
 * scene 1, where NetworkScript connects.
 */
using System.Collections.Generic;
using UnityEngine;

public class ServerList : MenuWindow {
    #region Private Fields
    /// <summary>
    /// The interval is subtracted rather than reset, so leftover time carries into the next poll;
    /// for example, a timer of 0.52 leaves 0.02.
    /// </summary>
    private float pollHostListTimer;
    private float pollHostListInterval;
    private HostData[] hostData;
    private Vector2 scrollViewVector;
    private Rect scrollViewRectangle;
    /// <summary>
    /// Indexes the filtered list built each frame, not hostData.
    /// </summary>
    private int selectionGridIndex;
    #endregion

    #region Test Fields
    #endregion

    #region Custom Structures
    #endregion

    #region Methods
    void Start() {
        windowRect = new Rect(0, 0, Screen.width, Screen.height);

        MasterServer.ipAddress = "203.0.113.10";
        MasterServer.port = 23466;
        Network.natFacilitatorIP = "203.0.113.10";
        Network.natFacilitatorPort = 50005;

        MasterServer.RequestHostList("AccessLumia");

        pollHostListTimer = 0f;
        pollHostListInterval = 0.5f;
    }

    public GUIStyle WindowStyle;

    void OnGUI() {
        if (MenuActive) {
            windowRect = GUI.Window(1, windowRect, Window, string.Empty, WindowStyle);
        }
    }

    private void Window(int windowID) {
        float buttonHeight = 30;
        float windowWidth = 400;
        // The content height is at least 400. hostData is null until the first poll.
        scrollViewRectangle = new Rect(0, 0, 800, Mathf.Clamp((hostData != null ? hostData.Length : 0) * buttonHeight, windowWidth, 50000));
        // The view shows 800 by 400, starting 400 left of centre. With 20 hosts the content is 600
        // tall, so the view scrolls by 200.
        scrollViewVector = GUI.BeginScrollView(new Rect((Screen.width / 2f) - windowWidth, 20, 800, 400), scrollViewVector, scrollViewRectangle);
        GUI.Box(scrollViewRectangle, string.Empty);

        GUI.Label(new Rect(20, 0, 400, 30), "Game Name");
        GUI.Label(new Rect(720, 0, 100, 30), "Players");

        List<HostData> realHostData = new List<HostData>();

        if (hostData != null) {
            foreach (HostData item in hostData) {
                // Full servers are skipped, so the rows and the join index cover only servers with
                // room.
                if (item.connectedPlayers >= item.playerLimit) continue;
                realHostData.Add(item);
            }

            if (realHostData.Count > 0) {
                string[] hostStrings = new string[realHostData.Count];
                string[] playerLimitStrings = new string[realHostData.Count];

                for (int i = 0; i < realHostData.Count; i++) {
                    hostStrings[i] = realHostData[i].gameName;
                    playerLimitStrings[i] = realHostData[i].connectedPlayers.ToString() + "/"
                        + realHostData[i].playerLimit.ToString();
                }

                selectionGridIndex = GUI.SelectionGrid(new Rect(0, 30, 700, realHostData.Count * buttonHeight), selectionGridIndex, hostStrings, 1);
                selectionGridIndex = GUI.SelectionGrid(new Rect(700, 30, 100, realHostData.Count * buttonHeight), selectionGridIndex, playerLimitStrings, 1);
            }
        }

        GUI.EndScrollView();

        if (GUI.Button(new Rect((Screen.width / 2f) - windowWidth, 430, 175, 50), "Refresh")) {
            MasterServer.ClearHostList();
            MasterServer.RequestHostList("AccessLumia");
        }

        // The index check guards against the filtered list having shrunk since the row was picked.
        // Loading is set so MenuEffectHandler stops resetting the overlay alpha during the load.
        if (GUI.Button(new Rect((Screen.width / 2f) + windowWidth - 175, 430, 175, 50), "Join Game")
            && hostData != null && selectionGridIndex < realHostData.Count) {
            MenuActive = false;
            GameObject.Find("Overlay").GetComponent<OverlayScript>().Alpha = 1.5f;
            gameObject.GetComponent<MenuEffectHandler>().Loading = true;
            Application.LoadLevel(1);
            // LoadLevel takes effect at the end of the frame, and the connector survives it
            // through DontDestroyOnLoad.
            GetComponent<NetworkConnector>().InitializeConnection(realHostData[selectionGridIndex]);
        }

        if (GUI.Button(new Rect((Screen.width / 2f) - 150, 430, 300, 50), "Start New Server")) {
            gameObject.GetComponent<MenuEffectHandler>().ChangeScreenTo(ScreenChange.StartNewServer);
        }

        if (GUI.Button(new Rect((Screen.width / 2f) + windowWidth - 175, 490, 175, 40), "Back")) {
            gameObject.GetComponent<MenuEffectHandler>().ChangeScreenTo(ScreenChange.CharacterSelection);
        }
    }

    void Update() {
        pollHostListTimer += Time.deltaTime;

        if (pollHostListTimer > pollHostListInterval) {
            pollHostListTimer -= pollHostListInterval;
            // Returns what the master server has sent so far for the last request; Refresh clears
            // the list and requests it again.
            hostData = MasterServer.PollHostList();
        }
    }
    #endregion
}
