using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Row of Stats, Skills and System buttons near the bottom right of the screen; each click toggles
/// the matching GameUserInterface window. The skill window is only reached from here.
/// </summary>
public class MenuBar
{
    private List<MenuButton> menuButtons;
    private GameUserInterface gameUserInterface;

    public List<MenuButton> MenuButtons
    {
        get { return menuButtons; }
    }

    public MenuBar()
    {
        gameUserInterface = GameObject.Find("HandlerObject").GetComponent<GameUserInterface>();

        menuButtons = new List<MenuButton>();
        menuButtons.Add(new MenuButton("Stats", "Stat window (C)"));
        menuButtons.Add(new MenuButton("Skills", "Skill window"));
        menuButtons.Add(new MenuButton("System", "System menu (Esc)"));
    }

    /// <summary>
    /// Lays the buttons out from the current screen size. The last button's centre stays 150
    /// pixels from the right edge, so its tooltip (type 2 spans 50 left to 150 right of the
    /// centre) fits on screen.
    /// </summary>
    public void Update()
    {
        float width = 64f * GameUserInterface.UIScale;
        float height = 24f * GameUserInterface.UIScale;
        float spacing = 4f * GameUserInterface.UIScale;
        float left = Screen.width - 150f + width / 2f - menuButtons.Count * width - (menuButtons.Count - 1) * spacing;
        float top = Screen.height - height - spacing;

        for (int i = 0; i < menuButtons.Count; i++)
        {
            menuButtons[i].Rectangle = new Rect(left + i * (width + spacing), top, width, height);
        }
    }

    /// <summary>
    /// Must be called from an OnGUI pass.
    /// </summary>
    public void UpdateGUI()
    {
        if (menuButtons[0].UpdateGUI())
            gameUserInterface.StatWindowActive = !gameUserInterface.StatWindowActive;
        if (menuButtons[1].UpdateGUI())
            gameUserInterface.SkillWindowActive = !gameUserInterface.SkillWindowActive;
        if (menuButtons[2].UpdateGUI())
            gameUserInterface.SystemWindowActive = !gameUserInterface.SystemWindowActive;
    }
}
