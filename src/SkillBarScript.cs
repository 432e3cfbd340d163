/*
 * Draws a row of six or seven immediate-mode skill slots and tracks mouse hover, both placed from
 * this object's position, whose x and y are used as fractions of the screen size. The slot count
 * depends on the x scale: from 0.1 up to 0.14 gives six, from 0.14 up to 0.15 gives seven, and any
 * other scale draws nothing. Only slots 1 and 2 have their own icon and press flag. Start must
 * build the GUIStyle from the slot textures before OnGUI draws with it.
 */
using UnityEngine;

public class SkillBarScript : MonoBehaviour
{
	public bool mouseIsOnElement;
    private int width;
    private int height;
    /// <summary>
    /// Rewritten on every OnGUI call that draws slot 1. It is true only during the call in which
    /// GUI.Button reports a click, and false on the next call.
    /// </summary>
    public bool pressedSkill1;
    public bool pressedSkill2;

    public Texture2D slot;
    public Texture2D slotHover;

    public Texture2D icon1;
    public Texture2D icon2;

    public Texture2D iconNull;
    private GUIStyle skillBarStyle;

    public Texture2D CooldownTexture;
    public Texture2D CooldownAlphaTexture;

    private float treshold = 1f;
    // Use this for initialization
	void Start ()
	{
		mouseIsOnElement = false;
        width = 256;
        height = 64;

        skillBarStyle = new GUIStyle();
        skillBarStyle.normal.background = slot;
        skillBarStyle.hover.background = slotHover;
    }
	
	// Update is called once per frame
	void Update ()
	{
        mouseIsOnElement = IsMouseOnButton();
    }
    
    private bool IsMouseOnButton()
    {
        // The hover box is centred on (x * Screen.width, y * Screen.height) in mouse coordinates,
        // which start at the bottom-left. It spans 256 by 64 with exclusive bounds: x 0.5 on a
        // 1920-wide screen gives 832 to 1088.
        if(Input.mousePosition.x > gameObject.transform.position.x * Screen.width - width / 2)
            if(Input.mousePosition.x < gameObject.transform.position.x * Screen.width + width - width / 2)
                if(Input.mousePosition.y > gameObject.transform.position.y * Screen.height - height / 2)
                    if(Input.mousePosition.y < gameObject.transform.position.y * Screen.height + height - height / 2)
                        return true;
        return false;
    }

    void OnGUI()
    {
        // Scales from 0.1 up to 0.14 select six slots and scales from 0.14 up to 0.15 select
        // seven. Both ranges exclude their upper bound, so at most one branch draws.
        if (gameObject.transform.localScale.x >= 0.1f && gameObject.transform.localScale.x < 0.14f)
            Buttons(6);

        if(gameObject.transform.localScale.x >= 0.14f)
            if (gameObject.transform.localScale.x < 0.15f)
                Buttons(7);
    }

    private void Buttons(int amount)
    {
        switch(amount)
        {
            case 6:
                // Slots are 43 pixels wide and 47 apart, leaving a 4-pixel gap. Six slots starting
                // at -140 span -140 to 138 around the centre; seven starting at -163 span -163 to
                // 162.
                int xPos = -140;
                int width = 47;

                SkillButton(xPos, 1);
                SkillButton(xPos + width, 2);
                SkillButton(xPos + width * 2, 3);
                SkillButton(xPos + width * 3, 4);
                SkillButton(xPos + width * 4, 5);
                SkillButton(xPos + width * 5, 6);
                break;

            case 7:
                int xPosN = -163;
                int widthN = 47;

                SkillButton(xPosN, 1);
                SkillButton(xPosN + widthN, 2);
                SkillButton(xPosN + widthN*2, 3);
                SkillButton(xPosN + widthN*3, 4);
                SkillButton(xPosN + widthN*4, 5);
                SkillButton(xPosN + widthN*5, 6);
                SkillButton(xPosN + widthN*6, 7);
                break;
        }
    }

    private void SkillButton(int positionX, int skill)
    {
        // Slots 3 and above fall through to iconNull.
        Texture2D skillIcon = iconNull;
        switch(skill)
        {
            case 1:
                skillIcon = icon1;
                break;

            case 2:
                skillIcon = icon2;
                break;
        }

        // GUI coordinates start at the top-left, so y is flipped from the screen fraction.
        // Subtracting 22 roughly centres the 43-pixel button vertically on that point.
        if(GUI.Button(new Rect(gameObject.transform.position.x * Screen.width + positionX, Screen.height - gameObject.transform.position.y * Screen.height - 22.0f, 43.0f, 43.0f), skillIcon, skillBarStyle))
        {
            switch(skill)
            {
                case 1:
                    pressedSkill1 = true;
                    break;
                    
                case 2:
                    pressedSkill2 = true;
                    break;
            }

        }
        else
        {
            // When slot 1 or 2 is not clicked, its flag is cleared, so the flags never stay true
            // across GUI calls.
            switch (skill)
            {
                case 1:
                    pressedSkill1 = false;
                    break;

                case 2:
                    pressedSkill2 = false;
                    break;
            }
        }
    }
}
