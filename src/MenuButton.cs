using UnityEngine;

/// <summary>
/// One labelled button of the menu bar. MenuBar sets Rectangle; UpdateGUI must run in an OnGUI
/// pass.
/// </summary>
public class MenuButton
{
    private Rect rectangle;
    private string text;
    private string tooltip;

    public Rect Rectangle
    {
        get { return rectangle; }
        set { rectangle = value; }
    }

    public MenuButton(string text, string tooltip)
    {
        this.text = text;
        this.tooltip = tooltip;
    }

    /// <summary>
    /// Draws the button and its hover tooltip; true on the click.
    /// </summary>
    public bool UpdateGUI()
    {
        GameUserInterface.ShowTooltip(rectangle, tooltip, 2);
        return GUI.Button(rectangle, text, GameUserInterface.MenuBarButtonStyle);
    }
}
