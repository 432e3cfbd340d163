/*
 * Draws the title screen on each OnGUI pass while MenuActive is true. Start sets that flag, so
 * this is the first screen shown. Start Game and Options only ask MenuEffectHandler on the same
 * GameObject to change screens; it fades the overlay, then clears MenuActive here and sets it on
 * the target. Exit quits at once.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

    #region Public Fields
    public GameObject overlay;

    public Texture2D logo;
    #endregion

    #region Private Fields
    private Texture2D melrarenLogo;
    private Texture2D rennemexLogo;
    #endregion

    #region Public Fields
    /// <summary>
    /// Cleared by MenuEffectHandler whenever a screen change reaches its midpoint, and set again
    /// only when the target is the main menu.
    /// </summary>
    public bool MenuActive;
    #endregion

    #region Custom Gui Styles
    public GUIStyle TextStyle;
    public GUIStyle RecruitStyle;
    #endregion

    #region Methods
    private void Start() {
        this.MenuActive = true;
        melrarenLogo = (Texture2D)Resources.Load("kajaklogo");
        rennemexLogo = (Texture2D)Resources.Load("rennemexlogo");
    }

    private void OnGUI (){
        if (MenuActive) {
            // Centres the 1024-wide logo: on a 1920-wide screen, x is 960 - 512 = 448.
            GUI.DrawTexture(new Rect(Screen.width / 2f - 512, 100, 1024, 256), logo);
            // The buttons are 300 by 60 and centred, with their tops at 50%, 60% and 70% of screen
            // height. A click during a running fade is ignored by ChangeScreenTo.
            if (GUI.Button(new Rect((Screen.width / 2) - (300 / 2), Screen.height * 0.5f, 300, 60), "Start Game")) {
                gameObject.GetComponent<MenuEffectHandler>().ChangeScreenTo(ScreenChange.CharacterSelection);
            }

            if (GUI.Button(new Rect((Screen.width / 2) - (300 / 2), Screen.height * 0.6f, 300, 60), "Exit")) {
                Application.Quit();
            }

            if (GUI.Button(new Rect((Screen.width / 2) - (300 / 2), Screen.height * 0.7f, 300, 60), "Options")) {
                gameObject.GetComponent<MenuEffectHandler>().ChangeScreenTo(ScreenChange.Options);
            }

            // recruiting shit
            GUI.color = Color.black;
            // The same text is drawn in black at four one-pixel diagonal offsets, then once in
            // white at the true position, which gives it an outline.
            GUI.Label(new Rect(Screen.width / 2f - 700 / 2 + 1, Screen.height - 150 + 1, 700, 100),
                "Help us develop Access Lumia to the extreme!" + '\n' + "Take the survey at http://survey.studio.example!",
                RecruitStyle);

            GUI.Label(new Rect(Screen.width / 2f - 700 / 2 + 1, Screen.height - 150 - 1, 700, 100),
                "Help us develop Access Lumia to the extreme!" + '\n' + "Take the survey at http://survey.studio.example!",
                RecruitStyle);

            GUI.Label(new Rect(Screen.width / 2f - 700 / 2 - 1, Screen.height - 150 + 1, 700, 100),
                "Help us develop Access Lumia to the extreme!" + '\n' + "Take the survey at http://survey.studio.example!",
                RecruitStyle);

            GUI.Label(new Rect(Screen.width / 2f - 700 / 2 - 1, Screen.height - 150 - 1, 700, 100),
                "Help us develop Access Lumia to the extreme!" + '\n' + "Take the survey at http://survey.studio.example!",
                RecruitStyle);

            // Resetting the colour keeps the white label, the logos and the version text from
            // being tinted black.
            GUI.color = Color.white;

            GUI.Label(new Rect(Screen.width / 2f - 700 / 2, Screen.height - 150, 700, 100),
                "Help us develop Access Lumia to the extreme!" + '\n' + "Take the survey at http://survey.studio.example!",
                RecruitStyle);

            // Draw company logos
            GUI.DrawTexture(new Rect(10, Screen.height - 105, 64, 128), melrarenLogo);
            GUI.DrawTexture(new Rect(Screen.width - 220, Screen.height - 74, 256, 64), rennemexLogo);

            //Version
            GUI.Label(new Rect(Screen.width / 2f - 600 / 2, Screen.height - 25, 600, 25), "Access Lumia Supernova Build v1.251", TextStyle);
        }
    }

    // Update is called once per frame
    void Update() {

    }
    #endregion
}
