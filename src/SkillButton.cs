/*
 * An immediate-mode button for one attack. Setting AttackName pulls the icon, type badge, tooltip
 * and hotkey letter from SkillWindow's static lookups. UpdateGUI draws the button during OnGUI,
 * and Trigger asks the player's PlayerControllerScript to use the attack as a physical skill. The
 * cooldown overlay is a texture rebuilt on every Update call: each pixel of the alpha texture
 * whose grayscale exceeds the cooldown fraction becomes transparent, and the rest become 60%
 * black, so the shaded area follows the fraction. The fraction comes from the player's attack
 * delay, or from the class skill when ClassSkillCooldown is set. The constructor needs
 * SkillWindow's Awake to have run, because it assigns AttackName.None.
 */
using UnityEngine;

public class SkillButton 
{
    private Rect rectangle;
    private Texture2D icon;
    private Texture2D typeIcon;
    private GUIStyle style;

    private AttackName attackName;
    private Texture2D cooldownTexture;
    private Texture2D cooldownAlphaTexture;

    private string description;
    private string iconDescription;
    private string key = string.Empty;

    private bool triggerable;
    private bool classSkillCooldown;
    private bool drawIconOnTop;

    private GUIStyle keyStyle;
    private GUIStyle keyStyleEdges;

    private AttackType attackType;
    public bool DrawIconOnTop
    {
        set { drawIconOnTop = value; }
    }
    public bool ClassSkillCooldown
    {
        set { classSkillCooldown = value; }
    }

    public bool Triggerable
    {
        get
        {
            return triggerable;
        }
        set { triggerable = value; }
    }
    /// <summary>
    /// Gives the fraction of the cooldown still remaining: 0.5 seconds left of a 2.0-second delay
    /// gives 0.25. The TotalDelay check prevents a division by zero. The result is 0 with no
    /// player, with no delay, or when the class skill is not cooling down.
    /// </summary>
    private float CooldownProgress
    {
        get
        {
            if (LumiaCore.Player != null)
            {
                if (!classSkillCooldown)
                {
                    if (LumiaCore.Player.GetComponent<CharacterControllerScript>().TotalDelay > 0.0f)
                        return LumiaCore.Player.GetComponent<CharacterControllerScript>().DelayLeft / LumiaCore.Player.GetComponent<CharacterControllerScript>().TotalDelay;
                }
                else
                {
                    if (PlayerHandler.PlayerClassSkill.IsOnCooldown)
                        return PlayerHandler.PlayerClassSkill.CooldownProgress;
                }
            }

            return 0.0f;
        }
    }

    public Rect Rectangle
    {
        get
        {
            return rectangle;
        }
        set
        {
            rectangle = value;
        }
    }

    public AttackName AttackName
    {
        get
        {
            return attackName;
        }
        set
        {
            // Setting the name reloads icon, type badge, description and key; only Slow and Fast
            // attacks have a type badge.
            attackName = value;
            icon = SkillWindow.GetPhysicalSkillIcon(attackName);
            attackType = SkillWindow.GetPhysicalSkillType(attackName);
            // Only Slow and Fast attacks get a badge and badge tooltip. Any other type clears
            // typeIcon, so UpdateGUI skips the badge.
            if(attackType == AttackType.Slow)
            {
                typeIcon = (Texture2D)Resources.Load("BigAttack");
                iconDescription = "Power Attack";
            }
            else if(attackType == AttackType.Fast)
            {
                typeIcon = (Texture2D)Resources.Load("FastAttack");
                iconDescription = "Quick Attack";
            }
            else typeIcon = null;
            description = SkillWindow.GetPhysicalSkillDescription(attackName);
            key = SkillWindow.GetPhysicalSkillKey(attackName);
        }
    }

    public GUIStyle Style
    {
        set
        {
            style = value;
        }
    }

    public Texture2D CooldownTexture
    {
        set { cooldownTexture = value; }
    }

    public Texture2D CooldownAlphaTexture
    {
        set { cooldownAlphaTexture = value; }
    }

    public SkillButton()
    {
        // Style, CooldownTexture and CooldownAlphaTexture can be replaced after construction.
        // SkillBar does this for its class-skill button.
        style = GameUserInterface.SkillButtonStyle;
        keyStyle = GameUserInterface.SkillKeyStyle;
        keyStyleEdges = GameUserInterface.SkillKeyEdgesStyle;
        AttackName = AttackName.None;
        cooldownTexture = (Texture2D)Resources.Load("cooldownicon");
        cooldownAlphaTexture = (Texture2D)Resources.Load("cooldowntexture");
        triggerable = true;

        // The overlay is built once here so that it is correct before the first Update. The loops
        // walk the alpha texture's size and write the same coordinates into cooldownTexture.
        for (int i = 0; i < cooldownAlphaTexture.width; ++i)
        {
            for (int j = 0; j < cooldownAlphaTexture.height; ++j)
            {
                // With a fraction of 0.25, an alpha pixel of grayscale 0.6 becomes transparent,
                // while one of 0.1 is shaded at alpha 0.6.
                if (cooldownAlphaTexture.GetPixel(i, j).grayscale > CooldownProgress)
                    cooldownTexture.SetPixel(i, j, new Color(0.0f, 0.0f, 0.0f, 0.0f));
                else
                    cooldownTexture.SetPixel(i, j, new Color(0.0f, 0.0f, 0.0f, 0.6f));
            }
        }
        // Apply uploads the SetPixel changes so that the drawn texture shows them.
        cooldownTexture.Apply();
    }

    public void Trigger()
    {
        // A button still on AttackName.None ignores clicks and hotkeys.
        if (attackName != AttackName.None)
            LumiaCore.Player.GetComponent<PlayerControllerScript>().UseSkill(attackName, AttackMode.PhysicalSkill);
    }

    public void UpdateGUI()
    {
        // drawIconOnTop chooses whether the icon is drawn before the button's style background or
        // after it, over that background.
        if (!drawIconOnTop)
            GUI.DrawTexture(rectangle, icon);
        // A click only triggers the attack while triggerable is true. Trigger called directly, as
        // SkillBar's hotkeys do, bypasses this flag.
        if (GUI.Button(rectangle, string.Empty, style))
        {
            if (triggerable)
                Trigger();
        }

        if (drawIconOnTop)
            GUI.DrawTexture(rectangle, icon);

        // An empty description means no tooltip. SkillWindow returns empty text for names it has
        // no case for.
        if(description != string.Empty)
            GameUserInterface.ShowTooltip(rectangle, description, 1);
        // The key is drawn four times at one-pixel diagonal offsets in the edge style, then once
        // on top in the main style, which gives the letter an outline.
        GUI.Label(new Rect(rectangle.x + rectangle.width - 25.0f - 1, rectangle.y + 5.0f - 1, 25.0f, 25.0f), key, keyStyleEdges);
        GUI.Label(new Rect(rectangle.x + rectangle.width - 25.0f + 1, rectangle.y + 5.0f - 1, 25.0f, 25.0f), key, keyStyleEdges);
        GUI.Label(new Rect(rectangle.x + rectangle.width - 25.0f - 1, rectangle.y + 5.0f + 1, 25.0f, 25.0f), key, keyStyleEdges);
        GUI.Label(new Rect(rectangle.x + rectangle.width - 25.0f + 1, rectangle.y + 5.0f + 1, 25.0f, 25.0f), key, keyStyleEdges);
        GUI.Label(new Rect(rectangle.x + rectangle.width - 25.0f, rectangle.y + 5.0f, 25.0f, 25.0f), key, keyStyle);


        // The cooldown overlay is drawn after the icon and key, so it shades both.
        GUI.DrawTexture(rectangle, cooldownTexture);

        if (typeIcon != null)
        {
            // The 32-pixel badge sits near the bottom-right corner and overhangs the bottom edge
            // by 12 pixels (height - 20 + 32).
            GUI.DrawTexture(new Rect(rectangle.x + rectangle.width - 38.0f, rectangle.y + rectangle.height - 20.0f, 32.0f, 32.0f), typeIcon);
            GameUserInterface.ShowTooltip(new Rect(rectangle.x + rectangle.width - 38.0f, rectangle.y + rectangle.height - 20.0f, 32.0f, 32.0f), iconDescription, 3);
        }
    }
    private void CreateEffect()
    {
        
    }

    /// <summary>
    /// Rebuilds the whole overlay each call. The cost is one GetPixel and one SetPixel per
    /// alpha-texture pixel, per button, per frame.
    /// </summary>
    public void Update()
    {
        for (int i = 0; i < cooldownAlphaTexture.width; ++i)
        {
            for (int j = 0; j < cooldownAlphaTexture.height; ++j)
            {
                if (cooldownAlphaTexture.GetPixel(i, j).grayscale > CooldownProgress)
                    cooldownTexture.SetPixel(i, j, new Color(0.0f, 0.0f, 0.0f, 0.0f));
                else
                    cooldownTexture.SetPixel(i, j, new Color(0.0f, 0.0f, 0.0f, 0.6f));
            }
        }
        cooldownTexture.Apply();
    }
}
