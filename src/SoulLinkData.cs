/*
 * Holds one soul link: the linker and linked character IDs, the transfer fraction, and two
 * particle effects cloned from the scene object named SoulLinkEffect. The clones start far off at
 * -500 on every axis. While the link is alive, Update moves them onto the two characters every 0.5
 * seconds. Setting Alive to false stops both emitters and lets them destroy themselves, after
 * which Update does nothing.
 */
using UnityEngine;

public class SoulLinkData
{
    private int soulLinkerIndex;
    private int soulLinkedIndex;
    private float percentageToTransfer;
    private float duration;
    private bool alive;

    private float durationTimer;

    private float particleEffectTimer;
    private float particleEffectInterval;
    private GameObject linkerParticleEffect;
    private GameObject linkedParticleEffect;

    public SoulLinkData()
    {
        alive = true;
        durationTimer = 0.0f;
        particleEffectTimer = 0.0f;
        particleEffectInterval = 0.5f;

        // Both clones stay parked at (-500, -500, -500) until the first repositioning, about half
        // a second after creation.
        linkerParticleEffect = (GameObject)Object.Instantiate(GameObject.Find("SoulLinkEffect"), new Vector3(-500.0f, -500.0f, -500.0f), Quaternion.identity);
        linkedParticleEffect = (GameObject)Object.Instantiate(GameObject.Find("SoulLinkEffect"), new Vector3(-500.0f, -500.0f, -500.0f), Quaternion.identity);
    }

    public int SoulLinkerIndex
    {
        get { return soulLinkerIndex; }
        set { soulLinkerIndex = value; }
    }
    public int SoulLinkedIndex
    {
        get { return soulLinkedIndex; }
        set { soulLinkedIndex = value; }
    }
    public float PercentageToTransfer
    {
        get { return percentageToTransfer; }
        set { percentageToTransfer = value; }
    }
    public float Duration
    {
        get { return duration; }
        set { duration = value; }
    }
    public bool Alive
    {
        get { return alive; }
        set 
        { 
            alive = value;

            // Setting Alive back to true does not restart emission.
            if(!alive)
            {
                linkerParticleEffect.GetComponent<ParticleEmitter>().emit = false;
                linkerParticleEffect.GetComponent<ParticleAnimator>().autodestruct = true;

                linkedParticleEffect.GetComponent<ParticleEmitter>().emit = false;
                linkedParticleEffect.GetComponent<ParticleAnimator>().autodestruct = true;
            }
        }
    }

    public void Update()
    {
        if(alive)
        {
            GameObject linked = LumiaCore.GetCharacter(soulLinkedIndex);
            GameObject linker = LumiaCore.GetCharacter(soulLinkerIndex);

            particleEffectTimer += Time.deltaTime;
            // The interval is subtracted rather than the timer being reset, so leftover time
            // carries over. At 60 frames per second the effects move about every 31 frames, with
            // no drift building up.
            if (particleEffectTimer > particleEffectInterval)
            {
                particleEffectTimer -= particleEffectInterval;

                // The effect named for the linker is placed on the linked character, and the one
                // named for the linked character is placed on the linker.
                linkerParticleEffect.transform.position = linked.transform.position;
                linkedParticleEffect.transform.position = linker.transform.position;
            }
        }
    }
}
