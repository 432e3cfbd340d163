/*
 * Fades between menu screens that share this GameObject. ChangeScreenTo records a target and
 * starts a one-second timer. Update counts the timer down, raising the overlay alpha from 0 to 1
 * over the first half second and lowering it back over the second. At the midpoint, with the
 * screen fully dark, every menu is switched off and only the target is switched on.
 */
using UnityEngine;

public class MenuEffectHandler : MonoBehaviour {

    #region private Fields
    private ScreenChange screen;

    private float effectTimer;
    /// <summary>
    /// True from a request until the midpoint swap, and blocks new requests in between.
    /// </summary>
    private bool goingToChangeScreen;
    #endregion

    #region Public Fields
    public Texture2D Black;

    public bool Loading;
    #endregion

    #region Public Properties
    public float EffectTimer { get { return effectTimer; } set { effectTimer = value; } }
    #endregion

    #region Methods
    private void Start() {
        screen = ScreenChange.MainMenu;
        effectTimer = 0;
        goingToChangeScreen = false;
        Loading = false;
    }

    private void OnGUI() {
    }

    // This is called to change the screen's state.
    public void ChangeScreenTo(ScreenChange screenToChangeTo) {
        // A second request during a fade is dropped, so the first target wins.
        if (!goingToChangeScreen) {
            goingToChangeScreen = true;
            effectTimer = 1;
            screen = screenToChangeTo;
        }
    }

    private void DeactivateAllMenus() {
        gameObject.GetComponent<MainMenu>().MenuActive = false;
        gameObject.GetComponent<CharacterCreation>().MenuActive = false;
        gameObject.GetComponent<CharacterSelection>().MenuActive = false;
        gameObject.GetComponent<Options>().MenuActive = false;
        gameObject.GetComponent<ServerList>().MenuActive = false;
        gameObject.GetComponent<StartNewServer>().MenuActive = false;
    }

    // Update is called once per frame
    private void Update() {
        // Trace: t = 1 gives alpha 0, t = 0.75 gives 0.5, t = 0.5 gives 1, and t = 0.25 gives 0.5.
        // While idle, t stays at 0, so alpha 0 is written every frame unless Loading is set. The
        // join and host paths set Loading to keep the overlay dark during a level load.
        effectTimer -= Time.deltaTime;
        if (!Loading) {
            if (effectTimer > 0.5f) {
                GameObject.Find("Overlay").GetComponent<OverlayScript>().Alpha = (1 - effectTimer) * 2;
            } else {
                GameObject.Find("Overlay").GetComponent<OverlayScript>().Alpha = effectTimer * 2;
            }
        }

        if (effectTimer < 0) {
            effectTimer = 0;
        }

        // Runs once per change, on the first frame where the timer is at or below 0.5.
        if ((effectTimer <= 0.5f) && goingToChangeScreen) {
            goingToChangeScreen = false;
            DeactivateAllMenus();
            switch (screen) {
                // screens can be added down here
                case ScreenChange.MainMenu: {
                    gameObject.GetComponent<MainMenu>().MenuActive = true;
                    break;
                }
                case ScreenChange.CharacterCreation: {
                    gameObject.GetComponent<CharacterCreation>().MenuActive = true;
                    break;
                }
                case ScreenChange.CharacterSelection: {
                    gameObject.GetComponent<CharacterSelection>().MenuActive = true;
                    break;
                }
                case ScreenChange.Options: {
                    gameObject.GetComponent<Options>().MenuActive = true;
                    break;
                }
                case ScreenChange.ServerList: {
                    gameObject.GetComponent<ServerList>().MenuActive = true;
                    break;
                }
                case ScreenChange.StartNewServer: {
                    gameObject.GetComponent<StartNewServer>().MenuActive = true;
                    break;
                }
            }

        }
    }
    #endregion
}

public enum ScreenChange {
    MainMenu,
    CharacterCreation,
    CharacterSelection,
    Options,
    ServerList,
    StartNewServer,
}
