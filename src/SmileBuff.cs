/*
 * Raises six bonus stats on the buffed character for 30 seconds and lowers them by the same
 * amounts on removal. The amounts are fixed in the constructor.
 */
using UnityEngine;

public class SmileBuff : Buff 
{
    /// <summary>
    /// The 50 initial values never survive, because the only constructor assigns all six fields.
    /// </summary>
    private int strIncrease = 50;
    private int dexIncrease = 50;
    private int intIncrease = 50;
    private int agiIncrease = 50;
    private int vitIncrease = 50;
    private int lukIncrease = 50;

    public SmileBuff(int strPlus, int dexPlus, int intPlus, int agiPlus, int vitPlus, int lukPlus)
    {
        duration = 30.0f;

        strIncrease = strPlus;
        dexIncrease = dexPlus;
        intIncrease = intPlus;
        agiIncrease = agiPlus;
        vitIncrease = vitPlus;
        lukIncrease = lukPlus;
    }

    public override void ApplyEffect()
    {
        Debug.Log("Applying effect.");
        StatHolder stats = character.GetComponent<StatHolder>();

        stats.StrengthBonus += strIncrease;
        stats.DexterityBonus += dexIncrease;
        stats.IntelligenceBonus += intIncrease;
        stats.AgilityBonus += agiIncrease;
        stats.VitalityBonus += vitIncrease;
        stats.LuckBonus += lukIncrease;
    }

    /// <summary>
    /// The fields are set only in the constructor, so removal takes back exactly what ApplyEffect
    /// added.
    /// </summary>
    public override void RemoveEffect()
    {
        Debug.Log("Removing effect.");
        StatHolder stats = character.GetComponent<StatHolder>();

        stats.StrengthBonus -= strIncrease;
        stats.DexterityBonus -= dexIncrease;
        stats.IntelligenceBonus -= intIncrease;
        stats.AgilityBonus -= agiIncrease;
        stats.VitalityBonus -= vitIncrease;
        stats.LuckBonus -= lukIncrease;
    }
}
