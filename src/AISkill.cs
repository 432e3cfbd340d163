/*
 * Placeholder skill whose Update, called each frame by the AI, does nothing.
 */
using UnityEngine;

public class AISkill
{
	public void Update()
	{
		
	}
}
