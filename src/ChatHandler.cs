/*
 * Keeps an in-game chat log and draws it with immediate-mode GUI, fading the box out after a
 * period without activity. The constructor stores the instance in a static field that IsActive
 * reads, so one must be built before IsActive is used. HandleInput opens the text field on Enter
 * or Return and sends a non-empty line on the next press. SendMessage logs one's own lines and
 * forwards them through GameUserInterface, while SendToOthers logs incoming ones. Three parallel
 * lists hold name, text and whether the line is one's own, always appended together.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChatHandler {
	
	private ChatHandlerState chatHandlerState;
	List<string> nameList;
	List<string> saidStuffList;
	List<bool> isSelfList;
	
	private string textToSend;
	private Rect rectangle;
	/// <summary>
	/// GUI opacity. After fadeDelay (6) seconds without activity it drops by 0.05 per 1/60 s, about
	/// 3 per second, so a full fade takes about a third of a second.
	/// </summary>
	private float alphaValue;
	private float fadeTimer;
	private float fadeDelay;
	
	
	private static ChatHandler chatHandler;
	
	private GUIStyle ownTextStyle;
	private GUIStyle othersTextStyle;
	
	private Vector2 scrollViewVector;
	private Rect scrollViewRectangle;
	
	public ChatHandler() {
		chatHandler = this;
		
		nameList = new List<string>();
		saidStuffList = new List<string>();
		isSelfList = new List<bool>();
		
		ownTextStyle = GameUserInterface.GetChatOwnTextStyle;
		othersTextStyle = GameUserInterface.GetChatOthersTextStyle;
		
		chatHandlerState = ChatHandlerState.TextFieldInactive;
		// The box starts 70 px left of the screen centre and 330 px above the bottom; only its
		// width scales with UIScale.
		rectangle = new Rect(Screen.width/2f - 70, Screen.height - 330, 600 * GameUserInterface.UIScale, 200);
		
		textToSend = string.Empty;
		
		alphaValue = 0;
		fadeTimer = 0;
		fadeDelay = 6;
	}
	
	public static bool IsActive {
		get {
			return chatHandler.chatHandlerState == ChatHandlerState.TextFieldActive;
		}
	}
	
	void SendMessage() {
		nameList.Add(LumiaCore.Player.GetComponent<StatHolder>().Name);
		saidStuffList.Add(textToSend);
		isSelfList.Add(true);
		
		GameUserInterface.SendChatMessageToOthers(LumiaCore.Player.GetComponent<StatHolder>().Name, textToSend);
	
		// Content is 18 px per line, at least the box height and at most 800; scrolling to content
		// height minus box height shows the newest line at the bottom. For example, 20 lines in a
		// 200 px box give 360 px, scrolled to 160.
		scrollViewRectangle = new Rect(0, 0, rectangle.width-20, Mathf.Clamp(saidStuffList.Count*18, rectangle.height, 800));
		scrollViewVector = new Vector2(0, scrollViewRectangle.height-rectangle.height);
	}
	
	public void SendToOthers(string senderName, string textToSendOthers) {
		nameList.Add(senderName);
		saidStuffList.Add(textToSendOthers);
		isSelfList.Add(false);
		// Incoming messages make the box fully visible and restart the fade.
		alphaValue = 1;
		fadeTimer = 0;
		
		scrollViewRectangle = new Rect(0, 0, rectangle.width-20, Mathf.Clamp(saidStuffList.Count*18, rectangle.height, 800));
		scrollViewVector = new Vector2(0, scrollViewRectangle.height-rectangle.height);
	}
	
	public void UpdateGUI() {
		Color storedColor = GUI.color;
		
		GUI.color = new Color(1, 1, 1, alphaValue);
		GUI.Box(rectangle, string.Empty);
		scrollViewRectangle = new Rect(0, 0, rectangle.width-20, Mathf.Clamp(saidStuffList.Count*18, rectangle.height, 800));
		scrollViewVector = GUI.BeginScrollView(rectangle, scrollViewVector, scrollViewRectangle);
		
		for(int i = 0; i < saidStuffList.Count; i++) {
			GUIStyle styleToUse = ownTextStyle;
			
			// Index Count-1-i walks newest first, so line i is drawn i*18 px up from the bottom of
			// the content.
			if(isSelfList[saidStuffList.Count-1-i] == false) {
				styleToUse = othersTextStyle;
			}
			
			GUI.Label(new Rect(2, scrollViewRectangle.height-25-i*18, rectangle.width-4, 25), nameList[saidStuffList.Count-1-i] + ": " + saidStuffList[saidStuffList.Count-1-i], styleToUse);
		}
		
		GUI.EndScrollView();
		
		
		switch(chatHandlerState) {
			case ChatHandlerState.TextFieldInactive:	
				break;
			case ChatHandlerState.TextFieldActive:
				GUI.Box(new Rect(rectangle.x, rectangle.y + rectangle.height, rectangle.width, 25), string.Empty);
				
				GUI.SetNextControlName("ChatTextField");
				textToSend = GUI.TextField(new Rect(rectangle.x+2, rectangle.y + rectangle.height+2, rectangle.width-4, 25), textToSend, ownTextStyle);
				
				// Focus is forced every frame while active, so keystrokes always go to the chat
				// field.
				GUI.FocusControl("ChatTextField");
				
				break;
		}
		
		GUI.color = storedColor;
		
	}
	
	public void HandleInput() {
		if(Input.GetKeyDown("enter") || Input.GetKeyDown("return")) {
			switch(chatHandlerState) {
				case ChatHandlerState.TextFieldInactive:
					chatHandlerState = ChatHandlerState.TextFieldActive;
					
					alphaValue = 1;
					fadeTimer = 0;
					break;
				case ChatHandlerState.TextFieldActive:
					// The second Enter closes the field whether or not text was sent, and Update
					// resumes the fade timer.
					if(textToSend != string.Empty) {
						SendMessage();
					}
					
					chatHandlerState = ChatHandlerState.TextFieldInactive;
					
					textToSend = string.Empty;
					
					break;
			}
		}
	}
	
	public void Update() {
		
		switch(chatHandlerState) {
			case ChatHandlerState.TextFieldInactive:
				fadeTimer += Time.deltaTime;
				
				if(fadeTimer > fadeDelay && alphaValue > 0) {
					alphaValue -= 0.05f * Time.deltaTime * 60;
					
					if(alphaValue < 0) {
						alphaValue = 0;
					}
				}
				
				break;
			case ChatHandlerState.TextFieldActive:
				break;
		}
	}
	
}
