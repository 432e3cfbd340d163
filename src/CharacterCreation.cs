/*
 * Draws a creation window on each GUI pass while MenuActive, keeping the typed name and chosen
 * class between passes. Create copies the selected class's build and the name into the
 * CharacterSelection component on the same object, and Create and Back both switch to the
 * selection screen through MenuEffectHandler.
 */
using UnityEngine;

/// <summary>
/// Character creation screen: a name and one of the four classes. Create hands the build to
/// CharacterSelection. Window id 3.
/// </summary>
public class CharacterCreation : MenuWindow {
    #region Private Fields
    private string characterName;
    private PlayerClass selectedClass;
    private string[] classNames;
    #endregion

    #region Methods
    void Start() {
        windowRect = new Rect(0, 0, Screen.width, Screen.height);
        characterName = string.Empty;
        selectedClass = PlayerClass.Reaper;
        // Names come in declaration order, so grid index i casts back to (PlayerClass)i; the
        // second row is index 1.
        classNames = System.Enum.GetNames(typeof(PlayerClass));
    }

    public GUIStyle WindowStyle;

    void OnGUI() {
        if (MenuActive) {
            // GUI.Window returns the rectangle, which is stored back for the next pass.
            windowRect = GUI.Window(3, windowRect, Window, string.Empty, WindowStyle);
        }
    }

    private void Window(int windowID) {
        GUI.Box(new Rect(Screen.width / 2 - 300, 100, 600, 410), string.Empty);
        GUI.Label(new Rect(Screen.width / 2 - 200, 120, 100, 24), "Name:");
        characterName = GUI.TextField(new Rect(Screen.width / 2 - 100, 120, 300, 24), characterName);

        selectedClass = (PlayerClass)GUI.SelectionGrid(new Rect(Screen.width / 2 - 250, 170, 150, 200), (int)selectedClass, classNames, 1);
        for (int i = 0; i < classNames.Length; i++) {
            // Row i's stats sit at y 170 + 50i, so row 2 lands at y 270.
            PlayerData build = NetworkScript.GetBuild((PlayerClass)i);
            GUI.Label(new Rect(Screen.width / 2 - 80, 170 + i * 50, 330, 40), "Str " + build.Str + "  Dex " + build.Dex
                + "  Agi " + build.Agi + "  Vit " + build.Vit + "  Luk " + build.Luk);
        }

        // An empty name blocks creation, as an empty server name blocks StartNewServer.
        if (GUI.Button(new Rect(Screen.width / 2 + 150, 400, 150, 50), "Create") && characterName != string.Empty) {
            // The build is read again at click time for the class selected then.
            PlayerData build = NetworkScript.GetBuild(selectedClass);
            CharacterSelection characterSelection = gameObject.GetComponent<CharacterSelection>();
            characterSelection.Character = new MenuStatHolder(characterName, build.ClassSkill, build.Str, build.Dex, build.Agi, build.Vit, build.Luk);
            characterSelection.CharacterClass = selectedClass;
            gameObject.GetComponent<MenuEffectHandler>().ChangeScreenTo(ScreenChange.CharacterSelection);
        }

        if (GUI.Button(new Rect(Screen.width / 2 + 150, 460, 150, 35), "Back")) {
            gameObject.GetComponent<MenuEffectHandler>().ChangeScreenTo(ScreenChange.CharacterSelection);
        }
    }
    #endregion
}
