/*
 * Teleports the attacker to a point just past a targeted object, with no charge-up, a 10-second
 * cooldown and a 12-unit range set in the constructor. AcquireTarget picks the object under the
 * mouse. Execute checks the range, asks CalculateTargetPosition for the landing point, spawns
 * effects at both ends, teleports the attacker, turns it toward the target and stops it.
 */
using UnityEngine;

public class Shadowstep : ClassSkill
{
    private float range;

    public Shadowstep()
    {
        chargeUpTime = 0f;
        cooldown = 10f;
        range = 12f;
        requiresTarget = true;
    }

    private Vector3 CalculateTargetPosition(Vector3 currentPosition, GameObject target)
    {
        // Unit vector from attacker to target; stepping on along it lands 1.5 units on the far side
        // of the target.
        Vector3 direction = Vector3.Normalize(target.transform.position - currentPosition);
        Vector3 targetPosition = target.transform.position + direction * 1.5f;

        // Get target node and check if it's impassable.
        Level level = LevelHandler.GetLevel(LumiaCore.Player.GetComponent<CharacterControllerScript>().CurrentLevelID);
        // Node indices are offsets from the level's start position, rounded to the nearest
        // integer: a landing x of 13.6 with StartPosition.x of 2 gives column 12. The level comes
        // from LumiaCore.Player, not from the position passed in.
        PathNode targetNode = LevelHandler.GetNode(Mathf.RoundToInt(targetPosition.x - level.StartPosition.x), Mathf.RoundToInt(targetPosition.z - level.StartPosition.z), level.LevelID);
        // When the node past the target is impassable, the attacker lands on the target's own
        // position instead.
        if (!targetNode.Impassable)
            return targetPosition;
        else
            return target.transform.position;
    }

    public override GameObject AcquireTarget()
    {
        Ray rayToMouse = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // The 100-unit ray only hits colliders on layer 9 (mask 1 << 9). With no hit there is no
        // target, so null is returned.
        if (Physics.Raycast(rayToMouse, out hit, 100.0f, (1 << 9)))
        {
            return hit.collider.gameObject;
        }
        return null;
    }

    public override bool ChargeUp(GameObject attacker, GameObject defender)
    {
        return base.ChargeUp(attacker, defender);
    }

    public override bool Execute(GameObject attacker, GameObject defender)
    {
        // base.Execute is called before the range check, so it runs even when the step then fails.
        base.Execute(attacker, defender);

        // Check range.
        if (LumiaMath.DistanceSquared(attacker.transform.position, defender.transform.position) < range * range)
        {
            Vector3 newPosition = CalculateTargetPosition(attacker.transform.position, defender);
            
            // The first effect is spawned before the teleport so that it marks the position being
            // left.
            EffectHandler.GenerateParticleEffect(ParticleEffectName.ShadowstepEffect, attacker.transform.position);
            EffectHandler.GenerateParticleEffect(ParticleEffectName.ShadowstepEffect, newPosition);
            attacker.GetComponent<CharacterControllerScript>().TeleportToTargetLocation(newPosition, attacker.GetComponent<CharacterControllerScript>().CurrentLevelID);
            // Facing is set after the teleport, so from the far side the attacker turns back
            // toward the target.
            attacker.transform.LookAt(defender.transform);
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
