/*
 * A class skill that attaches a SoulLinkData to a target within 10 units, recording the attacker
 * and target IDs and a transfer fraction of 0.3. The cast is refused when the target already holds
 * SoulLinkData. Each SoulLink instance remembers its latest link in lastLink and marks it dead
 * when it makes a new one, so it keeps at most one live link.
 */
using UnityEngine;

public class SoulLink : ClassSkill 
{
    private float range;
    private SoulLinkData lastLink;

    public SoulLink()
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
        // Targets come only from layer 10, the same mask Smile uses.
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
            // The already-linked check comes before the old link is killed, so a refused cast
            // leaves the previous link alive.
            if (defender.GetComponent<CharacterControllerScript>().SoulLinkData == null)
            {
                if (lastLink != null)
                    lastLink.Alive = false;

                SoulLinkData soulLinkData = new SoulLinkData();
                lastLink = soulLinkData;

                // The link stores character IDs rather than objects. SoulLinkData resolves them
                // through LumiaCore.GetCharacter on each update.
                soulLinkData.SoulLinkerIndex = attacker.GetComponent<CharacterControllerScript>().CharacterID;
                soulLinkData.SoulLinkedIndex = defender.GetComponent<CharacterControllerScript>().CharacterID;
                soulLinkData.PercentageToTransfer = 0.3f;
                defender.GetComponent<CharacterControllerScript>().SoulLinkData = soulLinkData;
                attacker.GetComponent<CharacterControllerScript>().Stop();
                return true;
            }
            else
            {
                GameUserInterface.NotifyMessage("Target is already Soul Linked.");
            }
        }
        else
        {
            GameUserInterface.NotifyMessage("Target is too far away.");
        }
        return false;
    }
}
