/*
 * A class skill that heals a target within 10 units and gives it a stat buff, with no charge-up
 * and a 1.5-second cooldown. AcquireTarget raycasts from the mouse against layer 10 only. Execute
 * computes the heal from the attacker's Luck and the current chain, consumes the chain, and
 * resolves the heal. It then expires the previous Smile buff tracked by PlayerHandler and applies
 * a new SmileBuff built from the attacker's stats to the target.
 */
using UnityEngine;

public class Smile : ClassSkill
{
    private float range;

    public Smile()
    {
        chargeUpTime = 0.0f;
        cooldown = 1.5f;
        range = 10.0f;
        requiresTarget = true;
    }

    public override GameObject AcquireTarget()
    {
        Ray rayToMouse = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(rayToMouse, out hit, 100.0f, (1 << 10)))
        {
            return hit.collider.gameObject;
        }
        return null;
    }

    public override bool Execute(GameObject attacker, GameObject defender)
    {
        base.Execute(attacker, defender);
        if (LumiaMath.DistanceSquared(attacker.transform.position, defender.transform.position) < range * range)
        {
            // The chain is read before it is consumed. Luck 40 with a chain of 50 gives 40 * 12 *
            // 0.5 = 240 healing.
            int finalHeal = Mathf.RoundToInt(attacker.GetComponent<StatHolder>().Luck * 12.0f * (ChainHandler.Chain / 100.0f));
            ChainHandler.ConsumeChain();
            CombatHandler.ResolveHeal(finalHeal, attacker, defender);

            StatHolder stats = attacker.GetComponent<StatHolder>();

            // Only one Smile buff is tracked at a time. The old one expires before the new one
            // takes its place.
            if (PlayerHandler.CurrentSmileBuff != null)
                PlayerHandler.CurrentSmileBuff.Expire();

            // Each bonus is a quarter of the stat plus a quarter of Luck, each rounded separately.
            // Strength 30 with Luck 10 gives round(7.5) = 8 plus round(2.5) = 2, so 10, because
            // RoundToInt rounds halves to even.
            SmileBuff buff = new SmileBuff(
                Mathf.RoundToInt(stats.Strength / 4.0f) + Mathf.RoundToInt((stats.Luck / 4.0f)),
                Mathf.RoundToInt(stats.Dexterity / 4.0f) + Mathf.RoundToInt((stats.Luck / 4.0f)),
                Mathf.RoundToInt(stats.Intelligence / 4.0f) + Mathf.RoundToInt((stats.Luck / 4.0f)),
                Mathf.RoundToInt(stats.Agility / 4.0f) + Mathf.RoundToInt((stats.Luck / 4.0f)),
                Mathf.RoundToInt(stats.Vitality / 4.0f) + Mathf.RoundToInt((stats.Luck / 4.0f)),
                Mathf.RoundToInt(stats.Luck / 4.0f));
            PlayerHandler.CurrentSmileBuff = buff;
            // The bonuses come from the attacker's stats but are applied to the defender.
            defender.GetComponent<CharacterControllerScript>().AddBuff(buff);

            attacker.GetComponent<CharacterControllerScript>().Stop();
            return true;
        }
        else
        {
            GameUserInterface.NotifyMessage("Target is too far away.");
        }
        return false;
    }
}
