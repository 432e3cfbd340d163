using UnityEngine;

/// <summary>
/// Base for the windowed menus. Subclasses that declare their own Start hide this one, so
/// MenuActive stays at its default of false.
/// </summary>
public class MenuWindow : MonoBehaviour {
    #region Protected Fields
    protected Rect windowRect;
    protected string menuName;
    #endregion

    #region Public Fields
    public bool MenuActive;
    #endregion
    // Use this for initialization
    void Start() {
        MenuActive = false;
    }

    // Update is called once per frame
    void Update() {

    }
}
