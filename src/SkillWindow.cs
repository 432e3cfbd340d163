/*
 * Holds static lookups for attacks: the icon, the attack type, the tooltip text and the hotkey
 * letter. Icons live in a dictionary filled in Awake from Resources and reached through a static
 * instance field, so GetPhysicalSkillIcon needs an instance whose Awake has run. The type,
 * description and key lookups are plain switches that need no instance. Names without a case get
 * AttackType.None, an empty description or an empty key. SkillButton uses an empty description to
 * skip its tooltip and a type other than Slow or Fast to skip its badge.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillWindow : MonoBehaviour
{
    private static SkillWindow skillWindow;

    private Dictionary<AttackName, Texture2D> physicalSkillIcons;

    /// <summary>
    /// A name missing from the dictionary falls back to the AttackName.None icon, which Awake adds.
    /// </summary>
    public static Texture2D GetPhysicalSkillIcon(AttackName attackName)
    {
        if (skillWindow.physicalSkillIcons.ContainsKey(attackName))
            return skillWindow.physicalSkillIcons[attackName];

        return skillWindow.physicalSkillIcons[AttackName.None];
    }
    /// <summary>
    /// Glacial and Virtual attacks are Slow, while Light and Spark attacks are Fast. The class
    /// skills and None stay AttackType.None, so they show no badge.
    /// </summary>
    public static AttackType GetPhysicalSkillType(AttackName attackName)
    {
        AttackType type = AttackType.None;
        switch (attackName)
        {
            case AttackName.GlacialAttack:
                type = AttackType.Slow;
                break;
            case AttackName.LightAttack:
                type = AttackType.Fast;
                break;
            case AttackName.SparkAttack:
                type = AttackType.Fast;
                break;
            case AttackName.VirtualAttack:
                type = AttackType.Slow;
                break;
        }
        return type;
    }
    public static string GetPhysicalSkillDescription(AttackName attackName)
    {
        // The texts use \n for line breaks in the tooltip. The class skills have descriptions here
        // even though they have no type or key.
        string description = string.Empty;
        switch(attackName)
        {
            case AttackName.GlacialAttack:
                description = "Glacier Strike\n\nImbues your next strike with deadly ice\nto deliver a freezing blast\n to your enemies.\n\nDeals area damage to enemies\nin front of you.\nHigh chain built-up.";
                break;
            case AttackName.LightAttack:
                description = "Lightspike\n\nImbues your next strike with light\nto instantly attack your enemies.\n\nA fast attack with high Chain built-up.";
                break;
            case AttackName.SparkAttack:
                description = "Lightning Claw\n\nCharges your next strike with electricity,\ncausing your attack to arc to a nearby\nenemy.\n\nDeals damage to two nearby enemies.";
                break;
            case AttackName.VirtualAttack:
                description = "Glitch\n\nManipulates the code in the\nenvironment, dealing devastating\ndamage to a single enemy.\n\nDeals heavy damage to a single foe.";
                break;
            case AttackName.Impact:
                description = "Impact\n\nCharges up to release a devastating\nshockwave to shatter the ground.\n\nHold down the right mouse button\n to charge up.\nCharging up increases area of effect\nand damage.";
                break;
            case AttackName.Shadowstep:
                description = "Shadowsurge\n\nInstantly teleports to the target\n\nRight click to use.";
                break;
            case AttackName.SoulLink:
                description = "Soul Link\n\nConjures a link between you and a friendly\ntarget, transferring 30% of any damage\ndone to the target to you.\n\nRight click on a friendly target\nto use. Can be used on\nyourself.";
                break;
            case AttackName.Smile:
                description = "Smile\n\nBlesses a friendly target,\nhealing them and increasing their\nstats for 30 seconds.\nEffect is based on your stats.\n\nRight click on a friendly target\nto use.";
                break;
        }
        return description;
    }
    public static string GetPhysicalSkillKey(AttackName attackName)
    {
        // The letters match SkillBar's hotkeys: Spark is in slot 0 on Q, Glacial in slot 1 on W,
        // Light in slot 2 on E, and Virtual in slot 3 on R. The class skills get an empty key, so
        // their button draws no letter.
        string key = string.Empty;
        switch (attackName)
        {
            case AttackName.GlacialAttack:
                key = "W";
                break;
            case AttackName.LightAttack:
                key = "E";
                break;
            case AttackName.SparkAttack:
                key = "Q";
                break;
            case AttackName.VirtualAttack:
                key = "R";
                break;
        }
        return key;
    }
    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so each name appears once. A later instance's
    /// Awake points the static field at its own freshly filled dictionary.
    /// </summary>
    void Awake()
    {
        skillWindow = this;
        physicalSkillIcons = new Dictionary<AttackName, Texture2D>();

        physicalSkillIcons.Add(AttackName.None, (Texture2D)Resources.Load("iconNull"));
        physicalSkillIcons.Add(AttackName.SparkAttack, (Texture2D)Resources.Load("lightningicon"));
        physicalSkillIcons.Add(AttackName.GlacialAttack, (Texture2D)Resources.Load("iceicon"));
        physicalSkillIcons.Add(AttackName.VirtualAttack, (Texture2D)Resources.Load("virtualicon"));
        physicalSkillIcons.Add(AttackName.LightAttack, (Texture2D)Resources.Load("lighticon"));
        physicalSkillIcons.Add(AttackName.Impact, (Texture2D)Resources.Load("Impact"));

        // The class-skill icons are loaded alongside the attack icons, so the class-skill button
        // can resolve its icon through the same lookup.
        physicalSkillIcons.Add(AttackName.Shadowstep, (Texture2D)Resources.Load("ShadowSurge"));
        physicalSkillIcons.Add(AttackName.SoulLink, (Texture2D)Resources.Load("SoulLink"));
        physicalSkillIcons.Add(AttackName.Smile, (Texture2D)Resources.Load("Smile"));
    }

	void Start () 
    {
	
	}
	
	void Update () 
    {
	
	}
}
