/*
 * Draws the black fade overlay at the alpha set by MenuEffectHandler and by the join and host
 * screens. It adds a Loading label in menu state while the menu handler's Loading flag is on.
 * Start stores the instance in a static field for the static OverlayState property.
 */
using UnityEngine;

public class OverlayScript : MonoBehaviour {
    #region Static Fields
    private static OverlayScript overlayScript;
    #endregion
    #region Public Fields
    public Texture2D Black;
    public float Alpha;

    public OverlayState overlayState;
    #endregion
    #region Public Properties
    public static OverlayState OverlayState { get { return overlayScript.overlayState; } set { overlayScript.overlayState = value; } }
    #endregion
    #region Methods
    void Start() {
        overlayScript = this;
        Alpha = 0;
        overlayState = OverlayState.Menu;
    }

    void OnGUI() {
        GUI.depth = 0;
        GUI.color = new Color(0, 0, 0, Alpha);
        DrawOverlay();
        if (overlayState == OverlayState.Menu) {
            if (GameObject.Find("MenuHandler").GetComponent<MenuEffectHandler>().Loading) {
                GUI.color = new Color(255, 255, 255, Alpha);
                GUI.Label(new Rect((Screen.width / 2), (Screen.height / 2), 100, 100), "Loading...");
            }
        }
    }

    /// <summary>
    /// Tiles the texture on a fixed 40 by 25 grid with a 58-pixel step starting at -10, so the last
    /// tile starts at 2252, 1382.
    /// </summary>
    private void DrawOverlay() {
        for (int x = 0; x < 40; x++) {
            for (int y = 0; y < 25; y++) {
                GUI.Label(new Rect(x * 58 - 10, y * 58 - 10, Black.width, Black.height), Black);
            }
        }
    }

    // Update is called once per frame
    void Update() {

    }
    #endregion
}
