/*
 * Options screen: a full-screen window whose corner button and Back button both request a fade
 * back to the main menu.
 */
using UnityEngine;

public class Options : MenuWindow {

    // Use this for initialization
    void Start() {
        windowRect = new Rect(0, 0, Screen.width, Screen.height);
        menuName = string.Empty;
    }

    public GUIStyle WindowStyle;

    void OnGUI() {
        // Depth 1 puts this window under the overlay, which draws at depth 0, so the fade covers
        // it.
        GUI.depth = 1;
        if (MenuActive) {
            windowRect = GUI.Window(0, windowRect, Window, menuName, WindowStyle);
        }
    }

    private void Window(int windowID) {
        if (GUI.Button(new Rect(windowRect.width - 18, 2, 16, 16), string.Empty)) {
                gameObject.GetComponent<MenuEffectHandler>().ChangeScreenTo(ScreenChange.MainMenu);
        }

        if (GUI.Button(new Rect(windowRect.width / 2 - 50, windowRect.height * 0.9f, 100, 50), "Back")) {
            gameObject.GetComponent<MenuEffectHandler>().ChangeScreenTo(ScreenChange.MainMenu);
        }
    }
    // Update is called once per frame
    void Update() {

    }
}
