/*
 * Draws and animates the on-screen popup for one quest as it moves through four states: Initial,
 * Tracking, QuestCompleted and Disappearing. Update advances the state once per frame and ramps
 * the transition and alpha fields. UpdateGUI only reads those fields to draw the box, the glows,
 * the name and the objective lines, so Update has to run each frame for the drawing to change.
 * Clicking a completed popup awards its reward and starts the fade-out. When that fade finishes,
 * Done becomes true so the owner can drop the element.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestGUIElement {
	private QuestGUIElementState state;
	private Quest quest;
	private bool glowOn;
	/// <summary>
	/// Animation progress values for each state. Each starts at 0, only grows and is clamped at 1.
	/// </summary>
	private float initialTransition;
	private float secondaryTransition;
	private float completedTransition;
	private float disappearingTransition;
	/// <summary>
	/// Per-step increments that Update scales by Time.deltaTime * 60. A speed of 0.03 adds 1.8 per
	/// second, so its transition takes about 0.56 s; 0.01 takes about 1.67 s.
	/// </summary>
	private float initialTransitionSpeed;
	private float secondaryTransitionSpeed;
	private float completedTransitionSpeed;
	private float disappearingTransitionSpeed;
	/// <summary>
	/// Opacities of the drawn layers. alphaValue covers the objective lines, boxAlphaValue the
	/// normal box and its name, completedBoxAlphaValue the completed box, name and reward, and
	/// nameAlphaValue the sliding name and importance icon.
	/// </summary>
	private float alphaValue;
	private float boxAlphaValue;
	private float completedBoxAlphaValue;
	private float nameAlphaValue;
	/// <summary>
	/// glowAlpha fades the 128 px glow behind the popup's corner; boxGlowAlpha fades the hover
	/// highlight of a completed popup.
	/// </summary>
	private float glowAlpha;
	private float boxGlowAlpha;
	private Texture2D texture;
	private Texture2D completedTexture;
	private Texture2D glowTexture;
	private Texture2D boxGlowTexture;
	private Texture2D importanceTexture;
	private Rect rectangle;
	private GUIStyle nameStyle;
	private GUIStyle objectivesStyle;
	private GUIStyle completedObjectivesStyle;
	private GUIStyle objectivesNameStyle;
	/// <summary>
	/// Seconds since creation. Once it exceeds stateChangeTime (5), Initial gives way to Tracking.
	/// </summary>
	private float initialFadeTimer;
	private float stateChangeTime;
	/// <summary>
	/// Multiplied by secondaryTransition, so the name, icon and objectives slide up to 50 px as
	/// tracking begins.
	/// </summary>
	private Vector2 textOffset;
	/// <summary>
	/// Phase of the sine pulse in glowAlpha. It keeps growing and is never reset.
	/// </summary>
	private float glowSinCounter;
	private bool done;
	
	public QuestGUIElement(Quest linkedQuest) {
		quest = linkedQuest;
		state = QuestGUIElementState.Initial;
		
		nameStyle = GameUserInterface.NewQuestNameStyle;
		objectivesStyle = GameUserInterface.QuestObjectivesStyle;
		completedObjectivesStyle = GameUserInterface.CompletedObjectivesStyle;
		
		// Optional quests get the plain style and textures. Every other importance gets the red
		// set plus the importance icon, whose non-null value makes UpdateGUI draw the icon and
		// tooltip.
		if(quest.Importance == QuestImportance.Optional) {
			objectivesNameStyle = GameUserInterface.QuestObjectivesNameStyle;
		} else {
			objectivesNameStyle = GameUserInterface.QuestPrimaryObjectivesNameStyle;
		}
		
		if(quest.Importance == QuestImportance.Optional) {
			texture = (Texture2D)Resources.Load("questpopup");
			glowTexture = (Texture2D)Resources.Load("questpopupglow");
			completedTexture = (Texture2D)Resources.Load("questcompletedpopup");
			boxGlowTexture = (Texture2D)Resources.Load("questboxglow");
			importanceTexture = null;
		} else {
			texture = (Texture2D)Resources.Load("questpopupred");
			glowTexture = (Texture2D)Resources.Load("questpopupglowred");
			completedTexture = (Texture2D)Resources.Load("questcompletedpopupred");
			boxGlowTexture = (Texture2D)Resources.Load("questboxglowred");
			importanceTexture = (Texture2D)Resources.Load("questimportance");
		}
		
		// Fixed 512 by 64 size at the origin; only Position moves it afterwards.
		rectangle = new Rect(0,0,512,64);
		
		alphaValue = 0;
		boxAlphaValue = 0;
		completedBoxAlphaValue = 0;
		nameAlphaValue = 0;
		glowAlpha = 0;
		boxGlowAlpha = 0;
		glowSinCounter = 0;
		
		initialFadeTimer = 0;
		stateChangeTime = 5;
		
		initialTransition = 0;
		secondaryTransition = 0;
		completedTransition = 0;
		disappearingTransition = 0;
		
		initialTransitionSpeed = 0.03f;
		secondaryTransitionSpeed = 0.01f;
		completedTransitionSpeed = 0.03f;
		disappearingTransitionSpeed = 0.01f;
		
		textOffset = new Vector2(0,-50);
		
		glowOn = false;
		done = false;
	}
	
	public Vector2 Position {
		get { return new Vector2(rectangle.x,rectangle.y); }
		// Moves only x and y, so the 512 by 64 size is kept.
		set { rectangle.x = value.x;rectangle.y = value.y; }
	}
	
	public Quest Quest {
		get { return quest; }
	}
	
	public bool Done {
		get { return done; }
	}
	
	/// <summary>
	/// Uses Unity's immediate-mode GUI calls, so it has an effect only when run during a GUI event.
	/// </summary>
	public void UpdateGUI() {
		// Saved here and restored at the end so that later GUI drawing is not tinted by these
		// alphas.
		Color tmpColor = GUI.color;
		
		// Copies the current state's transition into the layer alphas. Layers not set in a state
		// keep their last value; in QuestCompleted, for example, boxAlphaValue is left to the fade
		// in Update.
		switch(state) {
			case QuestGUIElementState.Initial:
			boxAlphaValue = initialTransition;
			alphaValue = initialTransition;
			break;
			case QuestGUIElementState.Tracking:
			boxAlphaValue = 1 - secondaryTransition;
			nameAlphaValue = secondaryTransition;
			break;
			case QuestGUIElementState.QuestCompleted:
			alphaValue = 1 - completedTransition;
			completedBoxAlphaValue = completedTransition;
			nameAlphaValue = 1 - completedTransition;
			break;
			case QuestGUIElementState.Disappearing:
			completedBoxAlphaValue = 1 - disappearingTransition;
			break;
		}
		
		// Both boxes are drawn on every call, one over the other, and their alphas crossfade from
		// the normal look to the completed look.
		GUI.color = new Color(1,1,1,boxAlphaValue);
		GUI.DrawTexture(rectangle,texture);
		GUI.Label(new Rect(rectangle.x + 52, rectangle.y + 15, 250, 50), quest.Name, nameStyle);
		GUI.color = new Color(1,1,1,completedBoxAlphaValue);
		GUI.DrawTexture(rectangle,completedTexture);
		GUI.Label(new Rect(rectangle.x + 52, rectangle.y + 15, 250, 50), quest.Name, nameStyle);
		GUI.Label(new Rect(rectangle.x + 85, rectangle.y + 56, 250, 50), "Reward: " + quest.Reward + " experience", completedObjectivesStyle);
		
		GUI.color = new Color(1,1,1,boxGlowAlpha);
		GUI.DrawTexture(new Rect(rectangle.x + 24, rectangle.y, 512, 64),boxGlowTexture);
		GUI.color = new Color(1,1,1,glowAlpha);
		GUI.DrawTexture(new Rect(rectangle.x - 13,rectangle.y - 11,128,128),glowTexture);
		
		Dictionary<EnemyName,QuestObjective> objectives = quest.Objectives;
		int i = 0;
		
		GUI.color = new Color(1,1,1,nameAlphaValue);
		if(importanceTexture != null) {
			// The offset grows with secondaryTransition. At 0.5 the icon sits 25 px higher than at
			// 0.
			GUI.DrawTexture(new Rect(rectangle.x + 43 + textOffset.x * secondaryTransition,rectangle.y + 56 + textOffset.y * secondaryTransition,32,32),importanceTexture);
			// The tooltip only appears while the quest is being tracked.
			if(state == QuestGUIElementState.Tracking) {
				GameUserInterface.ShowTooltip(new Rect(rectangle.x + 43 + textOffset.x * secondaryTransition,rectangle.y + 56 + textOffset.y * secondaryTransition,32,32),
				"You have to complete this\nquest to proceed.",2);
			}
		}
		GUI.Label(new Rect(rectangle.x + 77 + textOffset.x * secondaryTransition, rectangle.y + 36 + textOffset.y * secondaryTransition, 250, 50), quest.Name, objectivesNameStyle);
		GUI.color = new Color(1,1,1,alphaValue);
		
		// Each objective line sits 15 px below the previous one, in the dictionary's enumeration
		// order; a finished objective switches to the completed style.
		foreach(EnemyName enemyName in objectives.Keys) {
			GUIStyle style = objectivesStyle;
			if(objectives[enemyName].Completed) {
				style = completedObjectivesStyle;
			}
			GUI.Label(new Rect(rectangle.x + 85 + textOffset.x * secondaryTransition, rectangle.y + 56 + (i * 15) + textOffset.y * secondaryTransition, 250, 50), objectives[enemyName].Description + " " + objectives[enemyName].Progress + "/" + objectives[enemyName].Count, style);
			i++;
		}
		GUI.color = tmpColor;
	}
	
	/// <summary>
	/// Every increment is multiplied by Time.deltaTime * 60, so the rates are per sixtieth of a
	/// second whatever the frame rate.
	/// </summary>
	public void Update() {
		initialFadeTimer += Time.deltaTime;
		
		// Runs in every state, so the fade-in still finishes if the state changes early.
		if(initialTransition < 1) {
			initialTransition += initialTransitionSpeed * Time.deltaTime * 60;
			if(initialTransition > 1) {
				initialTransition = 1;
			}
		}
		
		switch(state) {
			case QuestGUIElementState.Initial:
			if(initialFadeTimer > stateChangeTime) {
				state = QuestGUIElementState.Tracking;
			} else {
				glowSinCounter += 0.05f * Time.deltaTime * 60;
				// Once initialTransition reaches 1 this oscillates between 0.5 and 1.0 (0.75 ±
				// 0.25).
				glowAlpha = initialTransition * 0.5f + 0.25f + Mathf.Sin(glowSinCounter) * 0.25f;
			}
			break;
			case QuestGUIElementState.Tracking:
			if(glowAlpha > 0) {
				glowAlpha -= 0.01f * Time.deltaTime * 60;
				if(glowAlpha < 0) {
					glowAlpha = 0;
				}
			}
			if(secondaryTransition < 1) {
				secondaryTransition += secondaryTransitionSpeed * Time.deltaTime * 60;
				if(secondaryTransition > 1) {
					secondaryTransition = 1;
				}
			}
			// Completion is polled every frame, so the popup reacts on the frame after the quest's
			// Completed flag turns true.
			if(quest.Completed) {
				state = QuestGUIElementState.QuestCompleted;
			}
			break;
			case QuestGUIElementState.QuestCompleted:
			// The normal box fades here because UpdateGUI does not set boxAlphaValue in this
			// state.
			if(boxAlphaValue > 0) {
				boxAlphaValue -= 0.03f * Time.deltaTime * 60;
				if(boxAlphaValue < 0) {
					boxAlphaValue = 0;
				}
			}
			
			if(completedTransition < 1) {
				completedTransition += completedTransitionSpeed * Time.deltaTime * 60;
				if(completedTransition > 1) {
					completedTransition = 1;
				}
			}
			glowSinCounter += 0.05f * Time.deltaTime * 60;
			glowAlpha = completedTransition * 0.5f + 0.25f + Mathf.Sin(glowSinCounter) * 0.25f;
			
			// glowOn comes from the previous frame's hover test below, so the highlight follows
			// the mouse one frame late.
			if(glowOn) {
				if(boxGlowAlpha < 1) {
					boxGlowAlpha += 0.2f * Time.deltaTime * 60;
					if(boxGlowAlpha > 1) {
						boxGlowAlpha = 1;
					}
				}
			} else {
				if(boxGlowAlpha > 0) {
					boxGlowAlpha -= 0.05f * Time.deltaTime * 60;
					if(boxGlowAlpha < 0) {
						boxGlowAlpha = 0;
					}
				}
			}
			
			// The hit area is 335 px wide, narrower than the 512 px texture. Leaving the state as
			// the reward is awarded keeps the award from repeating on later frames.
			if(LumiaMath.IsMouseOnRectangle(new Rect(rectangle.x,rectangle.y,335,64))) {
				if(Input.GetMouseButtonDown(0)) {
					state = QuestGUIElementState.Disappearing;
					PlayerHandler.AwardPersonalExperience(quest.Reward);
				} else {
					glowOn = true;
				}
			} else {
				glowOn = false;
			}
			break;
			// Every layer fades out here, while UpdateGUI drives only completedBoxAlphaValue from
			// disappearingTransition.
			case QuestGUIElementState.Disappearing:
			if(disappearingTransition < 1) {
				disappearingTransition += disappearingTransitionSpeed * Time.deltaTime * 60;
				if(disappearingTransition > 1) {
					disappearingTransition = 1;
				}
			}
			
			if(boxGlowAlpha > 0) {
					boxGlowAlpha -= 0.1f * Time.deltaTime * 60;
					if(boxGlowAlpha < 0) {
						boxGlowAlpha = 0;
					}
				}
			
			if(boxAlphaValue > 0) {
				boxAlphaValue -= 0.03f * Time.deltaTime * 60;
				if(boxAlphaValue < 0) {
					boxAlphaValue = 0;
				}
			}
			
			if(glowAlpha > 0) {
				glowAlpha -= 0.1f * Time.deltaTime * 60;
				if(glowAlpha < 0) {
					glowAlpha = 0;
				}
			}
			
			if(alphaValue > 0) {
				alphaValue -= 0.03f * Time.deltaTime * 60;
				if(alphaValue < 0) {
					alphaValue = 0;
				}
			}
			
			if(nameAlphaValue > 0) {
				nameAlphaValue -= 0.03f * Time.deltaTime * 60;
				if(nameAlphaValue < 0) {
					nameAlphaValue = 0;
				}
			}
			
			// Set after about 1.67 s of fading and never cleared, so Done stays true from then on.
			if(disappearingTransition >= 1) {
				done = true;
			}
			break;
		}
	}
}
