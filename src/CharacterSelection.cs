using UnityEngine;

/// <summary>
/// Character selection screen: shows the created character and starts play with it. Window id 4.
/// </summary>
public class CharacterSelection : MenuWindow {
    #region Public Static Fields
    /// <summary>
    /// The chosen character, read by NetworkScript.SpawnPlayer and SkillBar after the level load.
    /// </summary>
    public static PlayerData PlayerData = new PlayerData();
    #endregion

    #region Public Fields
    /// <summary>
    /// Set by CharacterCreation; null until a character is made.
    /// </summary>
    public MenuStatHolder Character;
    public PlayerClass CharacterClass;
    #endregion

    #region Methods
    void Start() {
        windowRect = new Rect(0, 0, Screen.width, Screen.height);
    }

    public GUIStyle WindowStyle;

    void OnGUI() {
        if (MenuActive) {
            windowRect = GUI.Window(4, windowRect, Window, string.Empty, WindowStyle);
        }
    }

    private void Window(int windowID) {
        GUI.Box(new Rect(Screen.width / 2 - 300, 100, 600, 410), string.Empty);

        if (Character != null) {
            GUI.Label(new Rect(Screen.width / 2 - 250, 120, 300, 30), Character.Name);
            GUI.Label(new Rect(Screen.width / 2 - 250, 150, 300, 30), CharacterClass.ToString());
            GUI.Label(new Rect(Screen.width / 2 - 250, 190, 300, 30), "Str " + Character.Str);
            GUI.Label(new Rect(Screen.width / 2 - 250, 220, 300, 30), "Dex " + Character.Dex);
            GUI.Label(new Rect(Screen.width / 2 - 250, 250, 300, 30), "Agi " + Character.Agi);
            GUI.Label(new Rect(Screen.width / 2 - 250, 280, 300, 30), "Vit " + Character.Vit);
            GUI.Label(new Rect(Screen.width / 2 - 250, 310, 300, 30), "Luk " + Character.Luk);
        }

        // With no character made yet the click does nothing.
        if (GUI.Button(new Rect(Screen.width / 2 + 150, 400, 150, 50), "Play") && Character != null) {
            PlayerData.Name = Character.Name;
            PlayerData.SetValues(NetworkScript.GetBuild(CharacterClass));
            NetworkScript.playerClass = CharacterClass;
            gameObject.GetComponent<MenuEffectHandler>().ChangeScreenTo(ScreenChange.ServerList);
        }

        if (GUI.Button(new Rect(Screen.width / 2 - 280, 400, 200, 50), "Create Character")) {
            gameObject.GetComponent<MenuEffectHandler>().ChangeScreenTo(ScreenChange.CharacterCreation);
        }

        if (GUI.Button(new Rect(Screen.width / 2 + 150, 460, 150, 35), "Back")) {
            gameObject.GetComponent<MenuEffectHandler>().ChangeScreenTo(ScreenChange.MainMenu);
        }
    }
    #endregion
}
