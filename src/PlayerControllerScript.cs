/*
 * Turns local mouse input into movement, targeting and level changes, and checks skill use before
 * it is queued. A left click, or a held button re-checked at most every 0.1 s, casts a ray from
 * the camera against layers 11, 9 and 8 in that order, and the first hit decides the action. A
 * layer-11 object that was clicked is remembered, and coming within 2 units of it calls its
 * ChangeLevel. UseSkill checks target, range, permission and combo state before it queries the
 * attack.
 */
using UnityEngine;

public class PlayerControllerScript : MonoBehaviour
{
    private CharacterControllerScript controllerScript;
    private float currentDelay;
    private float skillTimer;
    private float movementCheckTimer;
    private float movementCheckInterval = 0.1f;
    private GameObject targetEnterance;

    public PlayerControllerScript()
    {
    }

    void Start()
    {
        controllerScript = GetComponent<CharacterControllerScript>();
    }

    public void UseSkill(AttackName attackName, AttackMode attackMode)
    {
        if (controllerScript.target != null)
        {
            // Range check with 0.5 passed to IsTargetInRange; a target out of range only shows a
            // message.
            if (LumiaMath.IsTargetInRange(gameObject, controllerScript.target, 0.5f))
            {
                if (gameObject.GetComponent<CharacterControllerScript>().AllowedToAddSkill)
                {
                    GameObject handlerObject = GameObject.Find("HandlerObject");

                    // When the attack type continues a combo sequence, no attack query is sent
                    // from here.
                    bool isInCombo = handlerObject.GetComponent<ComboSequences>().CheckSequences(CombatHandler.GetAttack(attackName).AttackType);

                    if (!isInCombo)
                    {
                        gameObject.GetComponent<CharacterControllerScript>().QueryAttack(gameObject.GetComponent<CharacterControllerScript>().CharacterID, (int)attackName, (int)attackMode);
                        skillTimer = 0;
                    }

                    // Cleared whether or not an attack was queried, so no further skill is
                    // accepted until the controller's AllowedToAddSkill is set true again.
                    gameObject.GetComponent<CharacterControllerScript>().AllowedToAddSkill = false;
                }
            }
            else
            {
                GameUserInterface.NotifyMessage("Target is too far away.");
            }
        }
        else
        {
            GameUserInterface.NotifyMessage("You don't have a target.");
        }
    }

    // Update is called once per frame
    void Update()
    {
        movementCheckTimer += Time.deltaTime;

        if (targetEnterance != null)
        {
            // 4 is 2 squared, so the level change fires inside 2 units and keeps firing each frame
            // while the player stays that close.
            if (LumiaMath.DistanceSquared(gameObject.transform.position, targetEnterance.transform.position) < 4)
            {
                targetEnterance.GetComponent<ChangeLevelScript>().ChangeLevel();
            }
        }
        
        // A dead player ignores clicks, but the entrance check above still runs.
        if (LumiaCore.Player.GetComponent<StatHolder>().Alive)
        {
            // A fresh press acts at once, while holding the button re-issues the action each time
            // the timer passes 0.1 s.
            if (Input.GetMouseButtonDown(0) || (Input.GetMouseButton(0) && movementCheckTimer > movementCheckInterval))
            {
                if (!GameObject.Find("SkillBar").GetComponent<SkillBarScript>().mouseIsOnElement)
                {
                    // The timer resets only when the click is off the skill bar, so a click over
                    // the bar is retried on the next frame.
                    movementCheckTimer = 0;

                    if (!GameObject.Find("HandlerObject").GetComponent<GameUserInterface>().IsMouseOnGUI)
                    {
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        RaycastHit hit;

                        // checks the floor first
                        if (Physics.Raycast(ray, out hit, 100, (1 << 11)))
                        {
                            // The layer-11 collider hit is remembered as the entrance for the
                            // distance check in Update.
                            GetComponent<CharacterControllerScript>().Move(hit.point);
                            targetEnterance = hit.collider.gameObject;
                        }
                        else if (Physics.Raycast(ray, out hit, 100, (1 << 9))) // then checks if there's an enemy
                        {
                            // Only a living enemy becomes the saved target, but the move-to-attack
                            // order below is sent either way.
                            if(hit.collider.gameObject.GetComponent<StatHolder>().Alive)
                            {
                                GameUserInterface.SaveTargetInfo(hit.collider.gameObject);
                            }

                            targetEnterance = null;

                            GetComponent<CharacterControllerScript>().MoveToAttack(hit.collider.gameObject.GetComponent<CharacterControllerScript>().CharacterID);
                        }
                        else if (Physics.Raycast(ray, out hit, 100, (1 << 8))) // then checks if there's the floor out of bounds
                        {
                            // Clicking floor outside the bounds drops both the remembered entrance
                            // and the saved target before moving.
                            targetEnterance = null;

                            GameUserInterface.ClearSavedTargetInfo();

                            GetComponent<CharacterControllerScript>().Move(hit.point);
                        }
                    }
                }
            }
        }
    }
}
