/*
 * On-screen text that stays fully visible for 6 s, then fades out and marks itself no longer
 * alive. Update drives the timing and UpdateGUI draws it; GUI calls are only valid from an OnGUI
 * pass.
 */
using UnityEngine;

public class BroadcastMessage
{
	private Vector2 position;
	private string text;
	private float alphaValue;
	private bool dying;
	private bool alive;
	private float dyingTimer;
	private float dyingTime;
	
	private GUIStyle style;
	
	public Vector2 Position { get { return position; } set { position = value; } }
	public bool Alive { get { return alive; } }
	
	public GUIStyle Style { set { style = value; } }
	
	public BroadcastMessage (string textToBroadcast)
	{
		text = textToBroadcast;
		alive = true;
		dying = false;
		alphaValue = 1.0f;
		dyingTimer = 0;
		dyingTime = 6;
		
		style = GameUserInterface.BroadcastStyle;
	}
	
	public void UpdateGUI()
	{
		if (alive)
		{
			Color col = GUI.color;
			// The tint is applied for this label only, and the previous GUI.color is restored
			// afterwards.
			GUI.color = new Color(1, 1, 1, alphaValue);
			GUI.Label (new Rect(position.x, position.y, 800, 50), text, style);
			GUI.color = col;
		}

		
	}
	
	public void Update()
	{
		if (alive)
		{	
			if (!dying)
			{
				dyingTimer += Time.deltaTime;
				if (dyingTimer > dyingTime)
				{
					dying = true;	
				}
			}
			else
			{
				if (alphaValue > 0)
				{
					// Drops 0.025 alpha per sixtieth of a second, that is 1.5 per second, so the
					// fade takes about 0.67 s.
					alphaValue -= 0.025f * Time.deltaTime * 60;
					if(alphaValue <= 0)
					{
						alphaValue = 0;
						alive = false;
					}
					
				}
			}			
		}
	}
}
