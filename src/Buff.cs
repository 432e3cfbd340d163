/*
 * Timed effect on a character. Subclasses set duration and override ApplyEffect and RemoveEffect.
 * Update counts up and, once past duration, marks the buff expired and calls RemoveEffect; Expire
 * ends it early.
 */
using UnityEngine;

public class Buff 
{
    private float durationTimer;
    private bool expired;
    
    protected float duration;
   
    protected GameObject character;
    
    public GameObject Character { set { character = value; } }
    
    public bool Expired { get { return expired; } }
    
    public Buff()
    {
        expired = false;
        durationTimer = 0;
    }
    
    public void Expire()
    {   
        RemoveEffect();
        expired = true;
    }
    
    public virtual void ApplyEffect()
    {
        
    }
    
    public virtual void RemoveEffect()
    {
        
    }
    
	// Update is called once per frame
	public virtual void Update () 
    {
        if (!expired)
        {
            durationTimer += Time.deltaTime;

            // duration is 0 unless a subclass sets it, so the buff then expires on the first
            // Update with a positive deltaTime.
            if (durationTimer > duration)
            {
                expired = true;
                RemoveEffect();
            }
        }
	}
}
