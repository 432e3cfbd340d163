/*
 * Builds a bar of four attack buttons bound to Q, W, E and R, plus one class-skill button chosen
 * from the selected character's class skill. Awake stores the instance in a static field so that
 * other code can draw it through UpdateGUIStatic. Start creates the buttons and a bottom-centred
 * rectangle scaled by UIScale. UpdateGUI lays out and draws the buttons on each GUI pass. Update
 * handles hotkeys unless chat is active and refreshes every button's cooldown overlay. UpdateGUI
 * and Update depend on Start having created the buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillBar : MonoBehaviour
{
    /// <summary>
    /// Holds the instance whose Awake ran most recently. UpdateGUIStatic does nothing while it is
    /// null.
    /// </summary>
    private static SkillBar skillBar;

    private Rect rectangle;
    private List<SkillButton> skillButtons;
    private SkillButton classSkillButton;

    private float buttonSize;
    private float spacing;

    public Rect Rectangle
    {
        get
        {
            return rectangle;
        }
    }

    void Awake()
    {
        skillBar = this;
    }

	// Use this for initialization
	void Start () 
    {
        skillButtons = new List<SkillButton>();

        for (int i = 0; i < 4; ++i)
            skillButtons.Add(new SkillButton());

        skillButtons[0].AttackName = AttackName.SparkAttack;
        skillButtons[1].AttackName = AttackName.GlacialAttack;
        skillButtons[2].AttackName = AttackName.LightAttack;
        skillButtons[3].AttackName = AttackName.VirtualAttack;

        classSkillButton = new SkillButton();
        // The class-skill button replaces the square cooldown textures with round ones.
        // ClassSkillCooldown makes it read the class skill's cooldown instead of the attack delay.
        classSkillButton.Style = GameUserInterface.ClassSkillButtonStyle;
        classSkillButton.DrawIconOnTop = true;
        classSkillButton.ClassSkillCooldown = true;
        classSkillButton.CooldownTexture = (Texture2D)Resources.Load("roundcooldown");
        classSkillButton.CooldownAlphaTexture = (Texture2D)Resources.Load("roundcooldownalpha");

        Debug.Log(CharacterSelection.PlayerData.ClassSkill);

        // A class skill that matches no case leaves the button on AttackName.None, which its
        // constructor assigned, so clicking it does nothing.
        switch (CharacterSelection.PlayerData.ClassSkill)
        {
            case ClassSkillName.Impact:
                classSkillButton.AttackName = AttackName.Impact;
                break;

            case ClassSkillName.Shadowstep:
                classSkillButton.AttackName = AttackName.Shadowstep;
                break;

            case ClassSkillName.SoulLink:
                classSkillButton.AttackName = AttackName.SoulLink;
                break;

            case ClassSkillName.Smile:
                classSkillButton.AttackName = AttackName.Smile;
                break;
        }

        buttonSize = 64.0f * GameUserInterface.UIScale;
        spacing = 2.0f * GameUserInterface.UIScale;

        // At UIScale 1 the width is 4*64 + 5*2 = 266 and the height is 64 + 2*2 = 68. The bar is
        // centred horizontally and its top sits 80 scaled pixels above the bottom of the screen.
        float width = skillButtons.Count * buttonSize + (skillButtons.Count + 1) * spacing;
        rectangle = new Rect(Screen.width / 2 - width / 2.0f, Screen.height - 80 * GameUserInterface.UIScale, width, buttonSize + 2.0f * spacing);
	}

    public static void UpdateGUIStatic()
    {
        if (skillBar != null)
            skillBar.UpdateGUI();
    }

    public void UpdateGUI()
    {
        GUI.Box(rectangle, string.Empty);
        for (int i = 0; i < skillButtons.Count; ++i)
        {
            // Positions are recomputed on every GUI pass. At UIScale 1 the four buttons start 2,
            // 68, 134 and 200 pixels from the bar's left edge.
            skillButtons[i].Rectangle = new Rect(rectangle.x + spacing + i * (buttonSize + spacing), rectangle.y + spacing, buttonSize, buttonSize);

            skillButtons[i].UpdateGUI();
        }

        // The class button overhangs the bar's right edge and sits 20 pixels above it. These
        // offsets are fixed, while its size grows with UIScale (128 at scale 1).
        classSkillButton.Rectangle = new Rect(rectangle.x + rectangle.width - 3.0f, rectangle.y - 20.0f, 128.0f * GameUserInterface.UIScale, 128.0f * GameUserInterface.UIScale);
        classSkillButton.UpdateGUI();
    }

	// Update is called once per frame
	void Update () 
    {
        if (!ChatHandler.IsActive)
        {
            // Because of the else-if chain, at most one hotkey fires per frame, with Q taking
            // priority over W, E and R.
            if (Input.GetKeyDown(KeyCode.Q))
                skillButtons[0].Trigger();
            else if (Input.GetKeyDown(KeyCode.W))
                skillButtons[1].Trigger();
            else if (Input.GetKeyDown(KeyCode.E))
                skillButtons[2].Trigger();
            else if (Input.GetKeyDown(KeyCode.R))
                skillButtons[3].Trigger();
        }

        // Cooldown overlays are refreshed every frame, even while chat blocks the hotkeys.
        foreach (SkillButton button in skillButtons)
        {
            button.Update();
        }
        classSkillButton.Update();
	}
}
