/*
 * Screen for hosting a game: a server-name text field, a Start Server button, and Back to the
 * server list. Starting needs a non-empty name. It then hides the window, stores the name in
 * NetworkScript.ServerName, darkens the overlay and marks loading. Finally it loads scene 1 and
 * sets NetworkScript.Connect, so NetworkScript starts the server on its first Update there.
 */
using UnityEngine;

public class StartNewServer : MenuWindow {
    #region Private Fields
    private string serverName;
    private string password;
    private bool privateServer;
    private string IP;
    private int port;
    private int playerInt;
    private string[] playerNumbers;
    #endregion

    #region Methods
    void Start() {
        windowRect = new Rect(0, 0, Screen.width, Screen.height);
        menuName = string.Empty;
        privateServer = false;
        serverName = string.Empty;
        password = string.Empty;
        IP = Network.player.ipAddress;
        port = Network.player.port;
        playerNumbers = new[] { "1", "2", "3", "4", "5", "6", "7", "8" };
    }


    public GUIStyle WindowStyle;
    void OnGUI() {
        if (MenuActive) {

            windowRect = GUI.Window(2, windowRect, Window, menuName, WindowStyle);
        }
    }

    private void Window(int windowID) {
        GUI.Box(new Rect(Screen.width / 2 - 300, 100, 600, 150), string.Empty);
        GUI.Label(new Rect(Screen.width / 2 - 200, 160, 300, 50), "Server Name:");
        serverName = GUI.TextField(new Rect(Screen.width / 2 - 100, 160, 300, 24), serverName);

        // The name check comes after the button call, so the button is still drawn every frame,
        // but a click with an empty name does nothing.
        if (GUI.Button(new Rect(Screen.width / 2 + 300 - 150, 260, 150, 50), "Start Server") && serverName != string.Empty) {
            MenuActive = false;
            NetworkScript.ServerName = serverName;
            GameObject.Find("Overlay").GetComponent<OverlayScript>().Alpha = 1.5f;
            gameObject.GetComponent<MenuEffectHandler>().Loading = true;
            Application.LoadLevel(1);
            NetworkScript.Connect = true;
        }

        if (GUI.Button(new Rect(Screen.width / 2 + 300 - 150, 330, 150, 35), "Back")) {
            gameObject.GetComponent<MenuEffectHandler>().ChangeScreenTo(ScreenChange.ServerList);
        }
    }

    void Update() {

    }
    #endregion
}

public enum OverlayState {
    Menu,
    Game,
}
