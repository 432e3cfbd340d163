/*
 * Draws the in-game HUD with Unity's immediate-mode GUI and handles the keyboard and mouse input
 * that belongs to it. Awake stores the one live instance in a static field, and every static
 * member works through that field, so static calls only work once Awake has run. Start loads
 * textures from Resources and creates the lists and helper objects. Each frame, Update ages
 * broadcast messages, clears the tooltip flag, reads input, refreshes the window-hover flags,
 * fades the combo box and moves the target marker; OnGUI then draws everything, including any
 * tooltip that ShowTooltip requested during that pass. Other code feeds the HUD through the static
 * methods: messages, notifications, target info and the combo box.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameUserInterface : MonoBehaviour {

	/// <summary>
	/// The instance that the static members use. Awake sets it and nothing clears it, so the
	/// component that woke most recently is the one used.
	/// </summary>
	private static GameUserInterface gameUserInterface;

	/// <summary>
	/// Stays false until Start finishes, so OnGUI draws nothing while the textures and lists are
	/// still null.
	/// </summary>
	private bool initialized;
	/// <summary>
	/// The multiplier for most HUD rectangles. Awake lowers it to 0.8 on screens 1024 pixels wide
	/// or less, and no shown code raises it again.
	/// </summary>
	public static float UIScale = 1.0f;

	/// <summary>
	/// The Active flags decide whether OnGUI opens each GUI.Window. HandleInput and the window
	/// buttons toggle them.
	/// </summary>
	public bool StatWindowActive;
	public bool SkillWindowActive;
	public bool SystemWindowActive;
	/// <summary>
	/// Screen-space window rectangles. OnGUI writes back whatever GUI.Window returns, so a dragged
	/// window keeps its new position.
	/// </summary>
	private Rect statWindowRect;
	private Rect skillWindowRect;
	private Rect systemWindowRectangle;
	/// <summary>
	/// Recomputed in every Update from IsMouseOnWindow. Each is true only while its window is open
	/// and the cursor is strictly inside it.
	/// </summary>
	public bool MouseIsOnStatWindow;
	public bool MouseIsOnSkillWindow;
	public bool MouseIsOnSystemWindow;
	
	public Texture2D icon1;
	public Texture2D icon2;
	public Texture2D iconNull;
	public Texture2D button;
	public Texture2D buttonHover;
	
	/// <summary>
	/// The 43x43 button style that Start builds from the button and buttonHover textures, used for
	/// the skill icons in SkillWindow.
	/// </summary>
	private GUIStyle style;
	
	/// <summary>
	/// Skills listed in the skill window. Start fills it with two entries, and SkillWindow reads
	/// each entry's position in the list when it sets draggedAttack.
	/// </summary>
	private List<AttackName> playerSkillList;
	private Texture2D icon;
	/// <summary>
	/// Set from the skill window buttons. None means that no skill has been picked.
	/// </summary>
	private AttackName draggedAttack;

    private MenuBar menuBar;

    #region BroadcastMessages
    /// <summary>
    /// Messages currently on screen. Update moves dead ones into deletedBroadcastMessages and
    /// removes them afterwards, because changing a list while a foreach runs over it throws.
    /// </summary>
    private List<BroadcastMessage> broadcastMessages;
    private List<BroadcastMessage> deletedBroadcastMessages;

    /// <summary>
    /// The single notification drawn near the top centre. Each NotifyMessage call replaces it.
    /// </summary>
    private BroadcastMessage specialMessage;
    #endregion


    #region AssetsHelper
    public Texture2D PortraitTexture;

    public Texture2D ExperienceBarTexture;
    public Texture2D ExperienceBarFrameTexture;

    public Texture2D HealthBarTexture;
    public Texture2D HealthBarFrameTexture;

    public Texture2D EnemyBarTexture;

    public GameObject TargetPlane;
    public GameObject TargetTicker;

    public GUIStyle PartyFrameNameStyle;
    public GUIStyle BroadcastMessageStyle;
    public GUIStyle CharacterWindowNameStyle;
    public GUIStyle CharacterWindowLevelStyle;
    public GUIStyle CharacterWindowNormalLeft;
    public GUIStyle CharacterWindowNormalCenter;
    public GUIStyle CharacterWindowNormalRight;
    public GUIStyle CharacterWindowStatPointsStyle;
    public GUIStyle WindowStyle;
    public GUIStyle PlayerFrameNameStyle;
    public GUIStyle PlayerLevelStyle;
    public GUIStyle TextGUIStyle;
    public GUIStyle SkillButtonGUIStyle;
    public GUIStyle ClassSkillButtonGUIStyle;
    public GUIStyle PlayerNameStyle;

    public GUIStyle QuestNewQuestNameStyle;
    public GUIStyle QuestQuestObjectivesStyle;
    public GUIStyle QuestCompletedObjectivesStyle;
    public GUIStyle QuestQuestObjectivesNameStyle;
    public GUIStyle QuestQuestPrimaryObjectivesNameStyle;

    public GUIStyle ChatOwnTextStyle;
    public GUIStyle ChatOthersTextStyle;

    public GUIStyle ChainTextStyle;

    public GUIStyle SkillBarKeyStyle;
    public GUIStyle SkillBarKeyEdgesStyle;

    public GUIStyle MenuButtonStyle;

    public GUIStyle SpecialMessageStyle;
    #endregion

    #region Portrait and Animations

    /// <summary>
    /// Makes OnGUI choose the class portrait only once, on the first pass after LumiaCore.Player
    /// exists.
    /// </summary>
    private bool portraitSet;

    private Texture2D portraitFrameTexture;
    private Texture2D portraitTexture;
    private Texture2D portraitLevelTexture;

    private Texture2D portraitTextureReaper;
    private Texture2D portraitTextureAssassin;
    private Texture2D portraitTextureGuardian;
    private Texture2D portraitTexturePurifier;

    private Texture2D portraitTextureReaperSmall;
    private Texture2D portraitTextureAssassinSmall;
    private Texture2D portraitTextureGuardianSmall;
    private Texture2D portraitTexturePurifierSmall;

    /// <summary>
    /// Replaced with the small class portrait for each party member as the party frames are drawn,
    /// so after the first frame it holds whichever texture was drawn last.
    /// </summary>
    private Texture2D partyFrameTexture;
    private Texture2D partyHPFrameTexture;
    private Texture2D partyHPBarTexture;


    private Texture2D energyBarFrameTexture;
    private Texture2D energyBarTexture;
    private Texture2D expBarFrameTexture;
    private Texture2D expBarTexture;

    private Texture2D targetBarFrameTexture;
    private Texture2D targetEnemyBarTexture;
    private Texture2D targetFriendBarTexture;

    private Texture2D moveComboWindowTexture;
    private Texture2D fastIconTexture;
    private Texture2D strongIconTexture;
    private Texture2D newLevelUpTexture;

    #endregion

    #region UI Animation

    /// <summary>
    /// The Fast/Slow sequence that ActivateSkillBar sets for the combo box. OnGUI draws Fast as the
    /// fast icon and anything else as the strong icon.
    /// </summary>
    private List<AttackType> moveBoxAttacks;
    public GUIStyle SkillBarGUIStyle;

    /// <summary>
    /// Opacity of the combo box. ActivateSkillBar sets it to 1, and Update lowers it once
    /// skillBoxFadeTimer passes skillBoxFadeDelay.
    /// </summary>
    private float skillBoxAlpha;
    private float skillBoxTargetAlpha;
    private string skillBoxText = string.Empty;
    private float skillBoxFadeTimer = 0.0f;
    /// <summary>
    /// The fade waits 4 seconds. After that, alpha drops by 0.01 * deltaTime * 60 each frame, which
    /// is 0.6 per second, so going from 1 to 0 takes about 1.7 seconds.
    /// </summary>
    private float skillBoxFadeDelay = 4f;
    private float skillBoxFadeSpeed = 0.01f;

    #endregion

    /// <summary>
    /// The target found when the right mouse button was pressed. HandleInput keeps it while the
    /// button is held and clears it once the class skill executes or finishes charging.
    /// </summary>
    private GameObject skillTarget;
    /// <summary>
    /// Set when ChargeUp reports the skill as used. It stops the release from showing the "no
    /// target" notice after a charge that succeeded.
    /// </summary>
    private bool skillChargeEnded;
    /// <summary>
    /// Shows the level-up button. Opening the stat window clears it.
    /// </summary>
    private bool levelUpActive;

    #region Target Selection Stuff

    /// <summary>
    /// Set by SaveTargetInfo and never cleared in this class. Once true, each ShowTargetInfo copies
    /// the current infoTarget into storedInfoTarget before replacing it.
    /// </summary>
    private bool storeInfo;
    private GameObject storedInfoTarget;
    /// <summary>
    /// infoTarget is the one whose bar OnGUI draws. storedInfoTarget is the saved selection that
    /// the ground marker follows and that ClearTargetInfo goes back to.
    /// </summary>
    private GameObject infoTarget;

    #endregion

    #region Stat Window Stuff

    private string statNameText;
    private string statExplanationText;
    /// <summary>
    /// One explanation for each of the first five StatName values, in StatName order. StatWindow
    /// reads it by the same index it uses for the stat rows.
    /// </summary>
    private List<string> statExplanations;

    #endregion

    public Texture2D profilePicture;

    /// <summary>
    /// Reset at the start of each StatWindow pass and set by any hovered row. If no row is hovered,
    /// the explanation box is cleared.
    /// </summary>
    private bool mouseOnWindowElement;


    #region Skill Message Box

    private string skillNameText;
    private string skillExplanationText;

    #endregion


    #region Tooltip Stuff

    /// <summary>
    /// Static, and written by ShowTooltip during OnGUI. Update resets drawTooltip each frame, so a
    /// tooltip only shows while some caller keeps asking for it.
    /// </summary>
    private static bool drawTooltip;
    private static Rect tooltipRect;
    private static string tooltipString;

    #endregion

    /// <summary>
    /// Static access to styles assigned in the inspector, read through the current instance.
    /// </summary>
    public static GUIStyle GetChatOwnTextStyle { get { return gameUserInterface.ChatOwnTextStyle; } }
    public static GUIStyle GetChatOthersTextStyle { get { return gameUserInterface.ChatOthersTextStyle; } }

    public static GUIStyle SkillKeyStyle { get { return gameUserInterface.SkillBarKeyStyle; } }
    public static GUIStyle SkillKeyEdgesStyle { get { return gameUserInterface.SkillBarKeyEdgesStyle; } }

    public static GUIStyle SkillButtonStyle { get { return gameUserInterface.SkillButtonGUIStyle; } }
    public static GUIStyle ClassSkillButtonStyle { get { return gameUserInterface.ClassSkillButtonGUIStyle; } }

    public static GUIStyle NewQuestNameStyle { get { return gameUserInterface.QuestNewQuestNameStyle; } }
    public static GUIStyle QuestObjectivesStyle { get { return gameUserInterface.QuestQuestObjectivesStyle; } }
    public static GUIStyle CompletedObjectivesStyle { get { return gameUserInterface.QuestCompletedObjectivesStyle; } }
    public static GUIStyle QuestObjectivesNameStyle { get { return gameUserInterface.QuestQuestObjectivesNameStyle; } }
    public static GUIStyle QuestPrimaryObjectivesNameStyle { get { return gameUserInterface.QuestQuestPrimaryObjectivesNameStyle; } }

    public static GUIStyle MenuBarButtonStyle { get { return gameUserInterface.MenuButtonStyle; } }
    public static GUIStyle ChainStyle { get { return gameUserInterface.ChainTextStyle; } }
    public static GUIStyle BroadcastStyle { get { return gameUserInterface.BroadcastMessageStyle; } }

    private ChatHandler chatHandler;

    public static void ActivateLevelUpButton() {
        gameUserInterface.levelUpActive = true;
    }

    public static void DeactivateLevelUpButton() {
        gameUserInterface.levelUpActive = false;
    }

    /// <summary>
    /// Sends the text over the network view to the other peers only. The local HUD does not show it
    /// unless BroadcastMessage is also called.
    /// </summary>
    public static void BroadcastMessageToOthers(string messageToBroadcast) {
        gameUserInterface.networkView.RPC("RPCBroadcastMessage", RPCMode.Others, messageToBroadcast);
    }

    /// <summary>
    /// Appends to the on-screen list. OnGUI draws the newest entry at the top, and each message is
    /// removed once Update finds it no longer Alive.
    /// </summary>
    public static void BroadcastMessage(string messageToBroadcast) {
        gameUserInterface.broadcastMessages.Add(new BroadcastMessage(messageToBroadcast));
    }

    /// <summary>
    /// Edits the shared SpecialMessageStyle before attaching it. GUIStyle is a reference type, so
    /// the size 20 and normal weight set here also apply to any message already using that style.
    /// </summary>
    public static void NotifyMessage(string messageToSend) {
        BroadcastMessage newBroadcastMessage = new BroadcastMessage(messageToSend);

        gameUserInterface.SpecialMessageStyle.fontSize = 20;
        gameUserInterface.SpecialMessageStyle.fontStyle = FontStyle.Normal;

        newBroadcastMessage.Style = gameUserInterface.SpecialMessageStyle;
        // The x position is half the screen width minus 400. On a 1280-wide screen that is 640 -
        // 400 = 240, and y is fixed at 200 whatever UIScale is.
        newBroadcastMessage.Position = new Vector2((Screen.width / 2f) - 400, 200);

        gameUserInterface.specialMessage = newBroadcastMessage;
    }

    /// <summary>
    /// Same as the other overload, but the caller chooses the font size and the text is bold. The
    /// change stays on the shared style until the next NotifyMessage call.
    /// </summary>
    public static void NotifyMessage(string messageToSend, int fontSize) {
        BroadcastMessage newBroadcastMessage = new BroadcastMessage(messageToSend);

        gameUserInterface.SpecialMessageStyle.fontSize = fontSize;
        gameUserInterface.SpecialMessageStyle.fontStyle = FontStyle.Bold;

        newBroadcastMessage.Style = gameUserInterface.SpecialMessageStyle;
        newBroadcastMessage.Position = new Vector2((Screen.width / 2f) - 400, 200);

        gameUserInterface.specialMessage = newBroadcastMessage;
    }

    public static void SendChatMessageToOthers(string senderName, string textToSendOthers) {
        gameUserInterface.networkView.RPC("RPCSendChatMessageToOthers", RPCMode.Others, senderName, textToSendOthers);
    }

    /// <summary>
    /// Called on the receiving peers by SendChatMessageToOthers and passed on to the local
    /// ChatHandler.
    /// </summary>
    [RPC]
    void RPCSendChatMessageToOthers(string senderName, string textToSendOthers) {
        chatHandler.SendToOthers(senderName, textToSendOthers);
    }

    /// <summary>
    /// The receiving side of BroadcastMessageToOthers. It adds the text to this peer's list.
    /// </summary>
    [RPC]
    private void RPCBroadcastMessage(string messageToBroadcast) {
        BroadcastMessage(messageToBroadcast);
    }

    /// <summary>
    /// Only acts while the mouse is over guiElementRect. Type chooses the size and offset of the
    /// box. For type 3 with x 178 and width 256, the box x is 178 - (50 - 128) - 90 = 166, it sits
    /// 20 pixels above the element, and it is 180x25. Any other type keeps the previous
    /// tooltipRect.
    /// </summary>
    public static void ShowTooltip(Rect guiElementRect, string tooltip, int type)  {

        if (LumiaMath.IsMouseOnRectangle(guiElementRect)) { 
            switch(type) {
                case 1: tooltipRect = new Rect(guiElementRect.x - (guiElementRect.width / 2) - 125, guiElementRect.y - 150, 250, 150); break;
                case 2: tooltipRect = new Rect(guiElementRect.x - (50 - guiElementRect.width / 2), guiElementRect.y - 35, 200, 48); break;
                case 3: tooltipRect = new Rect(guiElementRect.x - (50 - guiElementRect.width / 2) - 90, guiElementRect.y - 20, 180, 25); break;
            }
        
            tooltipString = tooltip;

            drawTooltip = true;
        }
    }

    /// <summary>
    /// Makes the target a lasting selection. It shows the ground plane and the ticker (the ticker
    /// at height 3) and points both target fields at it. Update then keeps both markers following
    /// it.
    /// </summary>
    public static void SaveTargetInfo(GameObject target) {
        gameUserInterface.TargetPlane.GetComponent<MeshRenderer>().enabled = true;
        gameUserInterface.TargetTicker.GetComponent<MeshRenderer>().enabled = true;
        gameUserInterface.TargetTicker.transform.position = new Vector3(target.transform.position.x, 3f, target.transform.position.z);
        gameUserInterface.infoTarget = target;
        gameUserInterface.storedInfoTarget = target;
        gameUserInterface.storeInfo = true;
    }

    /// <summary>
    /// A temporary view of a target, such as while hovering. Example: after SaveTargetInfo(A), a
    /// call with B leaves stored = A and shown = B, and ClearTargetInfo shows A again.
    /// </summary>
    public static void ShowTargetInfo(GameObject target) {
        if (gameUserInterface.storeInfo) {
            gameUserInterface.storedInfoTarget = gameUserInterface.infoTarget;
        }
            gameUserInterface.infoTarget = target;
    }

    /// <summary>
    /// Goes back to the saved selection, which is null if nothing was saved.
    /// </summary>
    public static void ClearTargetInfo() {
        gameUserInterface.infoTarget = gameUserInterface.storedInfoTarget;
    }

    /// <summary>
    /// Hides both markers and forgets both targets. Update also calls it once the saved target's
    /// StatHolder stops being Alive.
    /// </summary>
    public static void ClearSavedTargetInfo() {
        gameUserInterface.TargetPlane.GetComponent<MeshRenderer>().enabled = false;
        gameUserInterface.TargetTicker.GetComponent<MeshRenderer>().enabled = false;
        gameUserInterface.infoTarget = null;
        gameUserInterface.storedInfoTarget = null;
    }

    /// <summary>
    /// Activates the UI Skill bar for animation
    /// </summary>
    /// <param name="usedSkillName">Used skillname for UI</param>

    public static void ActivateSkillBar(string usedSkillName) {

        // Clearing first means a name not listed below leaves the box with no icons, though the
        // name text still shows.
        gameUserInterface.moveBoxAttacks.Clear();

        if (usedSkillName == "Flame Arrow") {
            gameUserInterface.moveBoxAttacks.Add(AttackType.Slow);
            gameUserInterface.moveBoxAttacks.Add(AttackType.Fast);
            gameUserInterface.moveBoxAttacks.Add(AttackType.Fast);

        } else if (usedSkillName == "Phantasmagoria") {
            gameUserInterface.moveBoxAttacks.Add(AttackType.Slow);
            gameUserInterface.moveBoxAttacks.Add(AttackType.Slow);
            gameUserInterface.moveBoxAttacks.Add(AttackType.Fast);
            gameUserInterface.moveBoxAttacks.Add(AttackType.Slow);
        } else if (usedSkillName == "Soul Impact") {
            gameUserInterface.moveBoxAttacks.Add(AttackType.Fast);
            gameUserInterface.moveBoxAttacks.Add(AttackType.Slow);
            gameUserInterface.moveBoxAttacks.Add(AttackType.Fast);
            gameUserInterface.moveBoxAttacks.Add(AttackType.Slow);
        } else if (usedSkillName == "Shadow Crescendo") {
            gameUserInterface.moveBoxAttacks.Add(AttackType.Fast);
            gameUserInterface.moveBoxAttacks.Add(AttackType.Fast);
            gameUserInterface.moveBoxAttacks.Add(AttackType.Slow);
        }
        // Restarting alpha and timer at full means each use shows the box for the whole 4-second
        // delay before it fades.
        gameUserInterface.skillBoxAlpha = 1f;
        gameUserInterface.skillBoxTargetAlpha = 1f;
        gameUserInterface.skillBoxText = usedSkillName + " !!";
        gameUserInterface.skillBoxFadeTimer = 0f;
    }

    /// <summary>
    /// Awake runs before any Start, so other components can use the static members from their own
    /// Start.
    /// </summary>
    void Awake() {
        gameUserInterface = this;
        if (Screen.width <= 1024) { UIScale = 0.8f; }
    }

	/// <summary>
	/// Loads every texture by its Resources name. A name that does not load leaves its field null
	/// for OnGUI.
	/// </summary>
	void Start () {
        broadcastMessages = new List<BroadcastMessage>();
        deletedBroadcastMessages = new List<BroadcastMessage>();
        moveBoxAttacks = new List<AttackType>();
        menuBar = new MenuBar();
        chatHandler = new ChatHandler();

        portraitTextureReaper = (Texture2D)Resources.Load("PortraitReaper");
        portraitTextureAssassin = (Texture2D)Resources.Load("PortraitAssassin");
        portraitTextureGuardian = (Texture2D)Resources.Load("PortraitGuardian");
        portraitTexturePurifier = (Texture2D)Resources.Load("PortraitPurifier");

        portraitTextureReaperSmall = (Texture2D)Resources.Load("PortraitReaperSmall");
        portraitTextureAssassinSmall = (Texture2D)Resources.Load("PortraitAssassinSmall");
        portraitTextureGuardianSmall = (Texture2D)Resources.Load("PortraitGuardianSmall");
        portraitTexturePurifierSmall = (Texture2D)Resources.Load("PortraitPurifierSmall");

        portraitFrameTexture = (Texture2D)Resources.Load("CharacterFrame");
        portraitTexture = (Texture2D)Resources.Load("CharacterPortrait");
        portraitLevelTexture = (Texture2D)Resources.Load("CharacterLevelCircle");

        // The health bar uses the target frame and the friendly target textures, so the energy and
        // target fields share the same assets.
        energyBarFrameTexture = (Texture2D)Resources.Load("TargetFrame");
        energyBarTexture = (Texture2D)Resources.Load("FriendlyTarget");
        expBarFrameTexture = (Texture2D)Resources.Load("ExpBarFrame");
        expBarTexture = (Texture2D)Resources.Load("ExpBar");
        targetBarFrameTexture = (Texture2D)Resources.Load("TargetFrame");
        targetEnemyBarTexture = (Texture2D)Resources.Load("HostileTarget");
        targetFriendBarTexture = (Texture2D)Resources.Load("FriendlyTarget");
        moveComboWindowTexture = (Texture2D)Resources.Load("MoveComboWindow");
        fastIconTexture = (Texture2D)Resources.Load("FastAttack");
        strongIconTexture = (Texture2D)Resources.Load("BigAttack");
        newLevelUpTexture = (Texture2D)Resources.Load("NewLevelUp");

        partyFrameTexture = (Texture2D)Resources.Load("partyframe");
        partyHPFrameTexture = (Texture2D)Resources.Load("partyhpframe");
        partyHPBarTexture = (Texture2D)Resources.Load("partyhpbar");
        
		style = new GUIStyle();
		style.normal.background = button;
		style.hover.background = buttonHover;
		style.fixedWidth = 43;
		style.fixedHeight = 43;
		initialized = true;
		StatWindowActive = false;
		SkillWindowActive = false;
		SystemWindowActive = false;
        //All the following windows are gameobjects that are being rendered with unity's own GUI(GUIWindow) because it's easier than writing own boxes
        statWindowRect = new Rect(100f, 100f, 600f, 480f);
		skillWindowRect = new Rect(600f, 100f, 300f, 300f);
		// Centred horizontally: a 300-wide window at half the screen width minus 150.
		systemWindowRectangle = new Rect(Screen.width / 2f - 150, 200, 300, 200); 
		MouseIsOnStatWindow = false;
		playerSkillList = new List<AttackName>();
		// These two entries match, in order, the cases in SkillWindow that map button 0 and button
		// 1 to attacks.
		playerSkillList.Add(AttackName.SparkAttack);
		playerSkillList.Add(AttackName.GlacialAttack);
		draggedAttack = AttackName.None;
		statExplanations = new List<string>(); //List of explanations for the stat window stats
		statExplanations.Add("Strength: Increases Attack. Every 10 points increases attack significantly.");
		statExplanations.Add("Dexterity: Increases attack speed and slightly increases Attack.");
		statExplanations.Add("Agility: Increases movement speed and Flee.");
		statExplanations.Add("Vitality: Increases Defense and HP Regen.");
		statExplanations.Add("Luck: Increases Critical and slightly increases Attack.");
		skillTarget = null;
	}

    /// <summary>
    /// Checks if any GUI element is visible and the mouse is on top of it, preventing in ie. the item being dragged.
    /// </summary>
    /// <value><c>true</c> if is mouse on GU; otherwise, <c>false</c>.</value>

    public bool IsMouseOnGUI {
        // Checks the skill bar on this GameObject, the fixed base frame, each open window and the
        // menu buttons, and returns at the first hit. The base frame starts at Screen.height -
        // 133, because 256 / 2 is integer division.
        get {
            // GetComponent means a SkillBar has to be on the same GameObject as this component.
            Rect targetMessageRect = gameUserInterface.GetComponent<SkillBar>().Rectangle;
            if (targetMessageRect.Contains(LumiaCore.MousePosition)) { return true; } //Behavior frame

            Rect baseRect = new Rect(10, Screen.height - 256 / 2 - 5, 481, 145);
            if (baseRect.Contains(LumiaCore.MousePosition)) { return true; } //Base frame

            if (statWindowRect.Contains(LumiaCore.MousePosition) && StatWindowActive) { return true;} //Stat window

            if (skillWindowRect.Contains(LumiaCore.MousePosition) && SkillWindowActive) { return true; } //Skill window

            if (systemWindowRectangle.Contains(LumiaCore.MousePosition) && SystemWindowActive) { return true; } //Escape menu window

            foreach (MenuButton menuButton in menuBar.MenuButtons) { //MenuBar buttons
                if(menuButton.Rectangle.Contains(LumiaCore.MousePosition)) return true;
            }

            return false;
        }
    }

    //Stat window
    void StatWindow(int windowID) {
        // The window is empty until a player exists, because every value below comes from the
        // player.
        if (LumiaCore.Player != null) {
            mouseOnWindowElement = false;

            StatHolder playerStatHolder = LumiaCore.Player.GetComponent<StatHolder>();
            float statButtonSize = 30f;

            // portraitTexture is the class portrait once OnGUI has set it.
            GUI.DrawTexture(new Rect(20, 20, 128, 128), portraitTexture);
            GUI.Label(new Rect(150, 35, 250, 50), playerStatHolder.Name, CharacterWindowNameStyle);
            // The shown level is floor(1 + (Level - 33) / 5). Level 33 shows 1, 38 shows 2, and 40
            // gives 2.4 and shows 2.
            GUI.Label(new Rect(175, 85, 250, 50), "Level " + Mathf.FloorToInt(1 + (playerStatHolder.Level - 33) / 5f).ToString() + " " +
                PlayerHandler.GetPlayerClassName(), CharacterWindowLevelStyle);

            Vector2 statStartPosition = new Vector2(25, 175);
            float statButtonSpacing = 5f;

            // Each row is 35 pixels below the last (a 30-pixel button plus 5 of spacing), starting
            // at y 175. The right-hand column uses the same rows 0 to 6, so its last row is at
            // 385.
            for (int i = 0; i < 5; i++) {
                GUI.Label(new Rect(statStartPosition.x, statStartPosition.y + (i * (statButtonSize + statButtonSpacing)), 80, 30),
                    Stats.GetStatName((StatName)i),
                    CharacterWindowNormalLeft);

                // The row's rectangle is shifted by the window's position so it can be compared
                // with the mouse in screen space.
                if (LumiaMath.IsMouseOnGUIElement(new Rect(statWindowRect.x + statStartPosition.x, statWindowRect.y + (statStartPosition.y + i * (statButtonSize + statButtonSpacing)), 80, 30))) {
                    statExplanationText = statExplanations[i];
                    mouseOnWindowElement = true;
                }

                GUI.Label(new Rect(statStartPosition.x + 70, statStartPosition.y + (i * (statButtonSize + statButtonSpacing)), 80, 30), Stats.GetStat((StatName)i).ToString(), CharacterWindowNormalCenter);
                GUI.Label(new Rect(statStartPosition.x + 80, statStartPosition.y + (i * (statButtonSize + statButtonSpacing)), 150, 30), "Cost " + Stats.PointsRequiredToRaiseStat[i].ToString(), CharacterWindowNormalRight);
                // The "+" button only appears when the player can pay the cost, and clicking it
                // asks Stats to raise that stat.
                if (Stats.PointsRequiredToRaiseStat[i] <= Stats.StatPoints)
                    if (GUI.Button(new Rect(statStartPosition.x + 130, statStartPosition.y + (i * (statButtonSize + statButtonSpacing)) - 5, statButtonSize, statButtonSize), "+"))
                        Stats.IncreaseStat((StatName)i);
            }
            GUI.Label(new Rect(60, 363, 250, 50), "Stat points", CharacterWindowStatPointsStyle);
            GUI.DrawTexture(new Rect(190, 350, 64, 64), portraitLevelTexture);
            GUI.Label(new Rect(183, 366, 64, 50), Stats.StatPoints.ToString(), CharacterWindowNormalCenter);


            GUI.Label(new Rect(statStartPosition.x + 330, statStartPosition.y, 80, 30), "Attack", CharacterWindowNormalLeft);
            GUI.Label(new Rect(statStartPosition.x + 420, statStartPosition.y, 80, 30), (playerStatHolder.MinBaseAttack + playerStatHolder.Attack).ToString() + " - " + (playerStatHolder.MaxBaseAttack + playerStatHolder.Attack).ToString(), CharacterWindowNormalRight);
            if (LumiaMath.IsMouseOnGUIElement(new Rect(statWindowRect.x + statStartPosition.x + 330, statWindowRect.y + (statStartPosition.y), 80, 30))) {
                statExplanationText = "The base damage.";
                mouseOnWindowElement = true;
            }
            GUI.Label(new Rect(statStartPosition.x + 330, statStartPosition.y + (1 * (statButtonSize + statButtonSpacing)), 120, 30), "Hit", CharacterWindowNormalLeft);
            GUI.Label(new Rect(statStartPosition.x + 420, statStartPosition.y + (1 * (statButtonSize + statButtonSpacing)), 80, 30), playerStatHolder.Accuracy.ToString(), CharacterWindowNormalRight);
            if (LumiaMath.IsMouseOnGUIElement(new Rect(statWindowRect.x + statStartPosition.x + 330, statWindowRect.y + (statStartPosition.y + 1 * (statButtonSize + statButtonSpacing)), 80, 30))) {
                statExplanationText = "The chance to hit enemies.";
                mouseOnWindowElement = true;
            }
            GUI.Label(new Rect(statStartPosition.x + 330, statStartPosition.y + (2 * (statButtonSize + statButtonSpacing)), 120, 30), "Critical", CharacterWindowNormalLeft);
            GUI.Label(new Rect(statStartPosition.x + 420, statStartPosition.y + (2 * (statButtonSize + statButtonSpacing)), 80, 30), playerStatHolder.Crit.ToString() + "%", CharacterWindowNormalRight);
            if (LumiaMath.IsMouseOnGUIElement(new Rect(statWindowRect.x + statStartPosition.x + 330, statWindowRect.y + (statStartPosition.y + 2 * (statButtonSize + statButtonSpacing)), 80, 30))) {
                statExplanationText = "The chance to gain a critical hit with attacks.";
                mouseOnWindowElement = true;
            }
            GUI.Label(new Rect(statStartPosition.x + 330, statStartPosition.y + (3 * (statButtonSize + statButtonSpacing)), 120, 30), "Aspd", CharacterWindowNormalLeft);
            GUI.Label(new Rect(statStartPosition.x + 420, statStartPosition.y + (3 * (statButtonSize + statButtonSpacing)), 80, 30), System.Math.Round(playerStatHolder.AttackSpeed, 2).ToString() + "s", CharacterWindowNormalRight);
            if (LumiaMath.IsMouseOnGUIElement(new Rect(statWindowRect.x + statStartPosition.x + 330, statWindowRect.y + (statStartPosition.y + 3 * (statButtonSize + statButtonSpacing)), 80, 30))) {
                statExplanationText = "Attack speed.";
                mouseOnWindowElement = true;
            }
            GUI.Label(new Rect(statStartPosition.x + 330, statStartPosition.y + (4 * (statButtonSize + statButtonSpacing)), 120, 30), "Defense", CharacterWindowNormalLeft);
            GUI.Label(new Rect(statStartPosition.x + 420, statStartPosition.y + (4 * (statButtonSize + statButtonSpacing)), 80, 30), playerStatHolder.Defense.ToString() + "% + " + playerStatHolder.VitalityDefense.ToString(), CharacterWindowNormalRight);
            if (LumiaMath.IsMouseOnGUIElement(new Rect(statWindowRect.x + statStartPosition.x + 330, statWindowRect.y + (statStartPosition.y + 4 * (statButtonSize + statButtonSpacing)), 80, 30))) {
                statExplanationText = "Defense value.";
                mouseOnWindowElement = true;
            }
            GUI.Label(new Rect(statStartPosition.x + 330, statStartPosition.y + (5 * (statButtonSize + statButtonSpacing)), 120, 30), "Flee", CharacterWindowNormalLeft);
            GUI.Label(new Rect(statStartPosition.x + 420, statStartPosition.y + (5 * (statButtonSize + statButtonSpacing)), 80, 30), playerStatHolder.Dodge.ToString(), CharacterWindowNormalRight);
            if (LumiaMath.IsMouseOnGUIElement(new Rect(statWindowRect.x + statStartPosition.x + 330, statWindowRect.y + (statStartPosition.y + 5 * (statButtonSize + statButtonSpacing)), 80, 30))) {
                statExplanationText = "The chance to dodge incoming attacks.";
                mouseOnWindowElement = true;
            }
            GUI.Label(new Rect(statStartPosition.x + 330, statStartPosition.y + (6 * (statButtonSize + statButtonSpacing)), 120, 30), "HP Regen", CharacterWindowNormalLeft);
            GUI.Label(new Rect(statStartPosition.x + 420, statStartPosition.y + (6 * (statButtonSize + statButtonSpacing)), 80, 30), playerStatHolder.HPRegen.ToString() + " HP/s", CharacterWindowNormalRight);
            if (LumiaMath.IsMouseOnGUIElement(new Rect(statWindowRect.x + statStartPosition.x + 330, statWindowRect.y + (statStartPosition.y + 6 * (statButtonSize + statButtonSpacing)), 80, 30))) {
                statExplanationText = "HP regeneration.";
                mouseOnWindowElement = true;
            }

            // Without this, the box would keep showing the last hovered explanation.
            if (!mouseOnWindowElement) {
                statNameText = string.Empty;
                statExplanationText = string.Empty;
            }

            // The box at the bottom of the window shows the explanation of the hovered stat.
            GUI.Box(new Rect(13, 435, 574, 30), string.Empty);
            GUI.Label(new Rect(16, 437, 574, 30), statExplanationText);
        }
    }

    void SystemWindow(int windowID) {
    	// The button x positions are centred in the 300-wide window: 150 - 75 = 75.
    	if (GUI.Button (new Rect (systemWindowRectangle.width / 2 - 75, 20, 150, 35), "Resume Game")) 
        {
    		SystemWindowActive = false;
    	}
    	if (GUI.Button (new Rect (systemWindowRectangle.width / 2 - 75, 75, 150, 35), "Quit")) 
        {
    		// Loads scene 0 and then disconnects from the network.
    		Application.LoadLevel(0);
			Network.Disconnect();
    	}
    	if (GUI.Button (new Rect (systemWindowRectangle.width / 2 - 75, 120, 150, 35), "Exit Game")) 
        {
    		Application.Quit();
    	}
    }

    /// <summary>
    /// OnGUI can run several times a frame for different GUI events, so it only reads state and
    /// draws. The one exception is the portrait choice, which happens once.
    /// </summary>
    void OnGUI() {
		if (initialized) {
            if (!portraitSet && LumiaCore.Player != null) {
                portraitSet = true;
                // A class not listed keeps the default CharacterPortrait.
                switch (LumiaCore.Player.GetComponent<StatHolder>().PlayerClass) {
                    case PlayerClass.Reaper: portraitTexture = portraitTextureReaper; break;
                    case PlayerClass.Assassin: portraitTexture = portraitTextureAssassin; break;
                    case PlayerClass.Guardian: portraitTexture = portraitTextureGuardian; break;
                    case PlayerClass.Purifier: portraitTexture = portraitTexturePurifier; break;
                }
            }

            #region Broadcast Messages

            // Saved here because the combo box changes GUI.color for its fade, and the colour is
            // put back afterwards.
            Color originalColor = GUI.color;

            for (int i = 0; i < broadcastMessages.Count; i++) {
                // Walks the list from the end, so the newest message goes at y 5 and older ones
                // sit 25 pixels lower each.
                BroadcastMessage currentBroadcastMessage = broadcastMessages[broadcastMessages.Count - 1 - i];
                currentBroadcastMessage.Position = new Vector2(5f, 5f + i * 25f);
                currentBroadcastMessage.UpdateGUI();
            }

            if (specialMessage != null) {
                specialMessage.UpdateGUI();
            }

            #endregion

            if (infoTarget != null) {

                //Target health bar, friendly or hostile
                Texture2D hpTexture = targetEnemyBarTexture;
                // Every target needs CharacterControllerScript and StatHolder components. Players
                // get the friendly bar, anything else the hostile one.
                if (infoTarget.GetComponent<CharacterControllerScript>().IsPlayer) {
                    hpTexture = targetFriendBarTexture;        
                }

           		StatHolder targetStatHolder = infoTarget.GetComponent<StatHolder>();
				
                float healthPercentage = ((float)targetStatHolder.CurrentHP / (float)targetStatHolder.HP);
                
                // The bar is cropped to the current health share. With a 256-wide texture, 30 of
                // 120 HP and a scale of 0.8: 256 * 0.25 = 64, drawn 51.2 wide.
                GUI.DrawTexture(new Rect(Screen.width/2f - hpTexture.width/2f * UIScale, 101 * UIScale, Mathf.Round(hpTexture.width  * healthPercentage) * UIScale, (32) * UIScale), hpTexture, ScaleMode.ScaleAndCrop);
                GUI.DrawTexture(new Rect(Screen.width/2f - 137 * UIScale, 95 * UIScale, 512 * UIScale, 64 * UIScale), targetBarFrameTexture);
                
                GUI.Label(new Rect(Screen.width / 2f - 100, 100 * UIScale, 200f, 30f), targetStatHolder.Name, TextGUIStyle);
            }

            #region Window GUI

            //STATWINDOW
            if (StatWindowActive) {
                // Opening the stat window counts as seeing the level-up, so the button is hidden.
                if (levelUpActive) {
                    levelUpActive = false;
                }
                // Window IDs 0, 1 and 2 keep the three windows apart inside Unity's GUI.
                statWindowRect = GUI.Window(0, statWindowRect, StatWindow, string.Empty, WindowStyle);
            }

            //SKILLWINDOW
            if (SkillWindowActive) {
                // Only this window calls GUI.DragWindow, so it is the only one the user can drag.
                skillWindowRect = GUI.Window(1, skillWindowRect, SkillWindow, "Skill Window");
            }

            //SYSTEMWINDOW
            if (SystemWindowActive) {
                systemWindowRectangle = GUI.Window(2, systemWindowRectangle, SystemWindow, string.Empty, WindowStyle);
            }

            chatHandler.UpdateGUI();

            #endregion

            #region Boxes GUI
            // Base frame textures (Character frame, exp frame, hp frame)
            GUI.DrawTexture(new Rect(5 * UIScale, Screen.height - 165 * UIScale, 512 * UIScale, 256 * UIScale), portraitFrameTexture);

            GUI.DrawTexture(new Rect(25 * UIScale, Screen.height - 145 * UIScale, 128 * UIScale, 128 * UIScale), portraitTexture);
            GUI.DrawTexture(new Rect(98 * UIScale, Screen.height - 65 * UIScale, 64 * UIScale, 64 * UIScale), portraitLevelTexture);


            #region Party Frame Stuff
            // Stays null until a player exists, and the party frames are skipped while it is null.
            List<GameObject> partyNoSelf = null;

            if (LumiaCore.Player != null) {
                // GetRange over the whole list makes a copy, so removing the local player below
                // leaves LumiaCore.PlayerList as it was.
                partyNoSelf = LumiaCore.PlayerList.GetRange(0, LumiaCore.PlayerList.Count);
            }

            if (partyNoSelf != null) {

                // Removes only the first entry that matches the player. The break also ends the
                // loop before the removal can upset the enumerator.
                foreach (GameObject partyMember in partyNoSelf) {
                    if (partyMember == LumiaCore.Player) {
                        partyNoSelf.Remove(partyMember);
                        break;
                    }
                }

                for (int i = 0; i < partyNoSelf.Count; i++) {
                    // Frames stack upward, 120 scaled pixels apart. At scale 1 on a 720-high
                    // screen, the first is at y 440 and the second at y 320.
                    Vector2 framePosition = new Vector2(20 * UIScale, Screen.height - 280 * UIScale + i * (-120 * UIScale));

                    switch (partyNoSelf[i].GetComponent<StatHolder>().PlayerClass) {
                        case PlayerClass.Reaper: partyFrameTexture = portraitTextureReaperSmall; break;
                        case PlayerClass.Assassin: partyFrameTexture = portraitTextureAssassinSmall; break;
                        case PlayerClass.Guardian: partyFrameTexture = portraitTextureGuardianSmall; break;
                        case PlayerClass.Purifier: partyFrameTexture = portraitTexturePurifierSmall; break;
                    }

                    //Party frame
                    GUI.DrawTexture(new Rect(framePosition.x, framePosition.y, 64 * UIScale, 64 * UIScale), partyFrameTexture);

                    #region Party HP Bar stuff
                    //HP Bar percentage
                    float healthPercentage = ((float)partyNoSelf[i].GetComponent<StatHolder>().CurrentHP / (float)partyNoSelf[i].GetComponent<StatHolder>().HP);
                    //party hp frame
                    GUI.DrawTexture(new Rect(framePosition.x - 1 * UIScale, framePosition.y + 67 * UIScale, 64 * 2 * UIScale, 16 * UIScale), partyHPFrameTexture);
                    //party hp bar
                    GUI.DrawTexture(new Rect(framePosition.x, framePosition.y + 68 * UIScale, Mathf.Round(healthPercentage * (partyHPBarTexture.width)) * UIScale, 16 * UIScale), partyHPBarTexture);
                    #endregion

                    string username = partyNoSelf[i].GetComponent<StatHolder>().Name;

                    GUI.Label(new Rect((framePosition.x + (-93) * UIScale), (framePosition.y + 79 * UIScale), 250 * UIScale, 50 * UIScale), username, PartyFrameNameStyle);
                }

            }
            #endregion

            // The NEW LEVEL UP!! texture
            if(levelUpActive) {
                // GUIStyle.none draws only the texture, with no button background. A click opens
                // the stat window.
                if(GUI.Button(new Rect(337 * UIScale, Screen.height - 150 * UIScale, 64 * UIScale, 32 * UIScale), newLevelUpTexture, GUIStyle.none)) {
                    StatWindowActive = true;
                }
            }

            #region Experience Stuffs

            // The share of experience earned toward the next level, used for the bar width and the
            // rounded percentage in the tooltip.
            float experiencePercentage = ((float)PlayerHandler.Experience / (float)PlayerHandler.ExperienceNeededToLevelUp);
            GUI.DrawTexture(new Rect(185 * UIScale, Screen.height - 104 * UIScale, Mathf.Round(experiencePercentage * (expBarTexture.width)) * UIScale, 8 * 2 * UIScale), expBarTexture, ScaleMode.ScaleAndCrop);
            GUI.DrawTexture(new Rect(178 * UIScale, Screen.height - 110 * UIScale, 512 * UIScale, 32 * UIScale), expBarFrameTexture);
            ShowTooltip(new Rect(178f, Screen.height - 110 , 256, 8 * 2), "Experience " + 
                                                    PlayerHandler.Experience + "/" + PlayerHandler.ExperienceNeededToLevelUp + " (" + 
                                                    Mathf.RoundToInt(experiencePercentage * 100f) + "%)", 3);
        
            #endregion

            #region Health bar stuff

            if (LumiaCore.Player != null) {
                // Clamped to the range 0 to 1, so negative HP or HP above the maximum cannot make
                // the bar width negative or wider than the texture.
                float healthPercentage = Mathf.Clamp(((float)LumiaCore.Player.GetComponent<StatHolder>().CurrentHP / (float)LumiaCore.Player.GetComponent<StatHolder>().HP), 0f, 1f);
                GUI.DrawTexture(new Rect(184 * UIScale, Screen.height - 59 * UIScale, Mathf.Round(healthPercentage * (energyBarTexture.width)) * UIScale, 15 * 2 * UIScale), energyBarTexture, ScaleMode.ScaleAndCrop);

                // The numbers are centred on a point that scales, but the label box itself is a
                // fixed 250x50.
                GUI.Label(new Rect(308 * UIScale - 125, Screen.height - 44 * UIScale - 25, 250, 50), LumiaCore.Player.GetComponent<StatHolder>().CurrentHP.ToString() + " / " + LumiaCore.Player.GetComponent<StatHolder>().HP.ToString(), PlayerLevelStyle);
                GUI.Label(new Rect(122 * UIScale - 50, Screen.height - 39 * UIScale - 25, 100, 50), 
                    Mathf.FloorToInt(1 + (LumiaCore.Player.GetComponent<StatHolder>().Level - 33) / 5f).ToString(), PlayerLevelStyle);

                ShowTooltip(new Rect(122 * UIScale - 50, Screen.height  -39 * UIScale - 25, 100, 50), "Level", 3);
                GUI.Label(new Rect(155 * UIScale, Screen.height - 136 * UIScale, 250, 50), 
                    LumiaCore.Player.GetComponent<StatHolder>().Name, PlayerFrameNameStyle);
            }

            

            GUI.DrawTexture(new Rect(178 * UIScale, Screen.height - 67 * UIScale, 512 * UIScale, 64 * UIScale), energyBarFrameTexture);
            ShowTooltip(new Rect(178 * UIScale, Screen.height - 67 * UIScale, 256 * UIScale, 8 * 8 * UIScale), "Health", 3);

            #endregion

            #region Looping Fading ComboWindow
            // Only alpha changes here. The frame, the text and the icons all fade together until
            // originalColor is put back.
            GUI.color = new Color(1f, 1f, 1f, skillBoxAlpha);
            GUI.DrawTexture(new Rect(Screen.width/2f - 140 * UIScale, 5 * UIScale, 512 * UIScale, 128 * UIScale), moveComboWindowTexture);
            GUI.Label(new Rect(Screen.width/2f - 125, 45 * UIScale - 15, 250, 30), skillBoxText, SkillBarGUIStyle);
            for (int i = 0; i < moveBoxAttacks.Count; i++) {
                Texture2D currentIcon = null;

                if (moveBoxAttacks[i] == AttackType.Fast) {
                    currentIcon = fastIconTexture;
                }
                else {
                    currentIcon = strongIconTexture;
                }

                float iconWidth = 50 * UIScale;

                // The icons are centred on half the screen width minus 15. With 3 icons at scale 1
                // on a 1280-wide screen, x = 640 - 50 + i * 50 - 15, which gives 575, 625 and 675.
                GUI.DrawTexture(new Rect(Screen.width / 2f - (moveBoxAttacks.Count - 1) * iconWidth / 2 + i * iconWidth - 15,
                                                                                    64f, 32 * UIScale, 32 * UIScale), currentIcon);
            }

            GUI.color = originalColor;
            #endregion

            #endregion

            // Quest, menu bar and skill bar are drawn after the HUD so they sit on top of it.
            QuestHandler.UpdateGUI();

            menuBar.UpdateGUI(); 

            SkillBar.UpdateGUIStatic();

            // Drawn last so the tooltip appears above everything else drawn in this pass.
            if (drawTooltip) {
                GUI.Box(tooltipRect, tooltipString);            
            }
            
        }
	}

    void SkillWindow(int windowID)//SkillWindow (skills, make skill bar
    {
        // gap is the distance between icon positions, and space is the height of the strip at the
        // top of the window used for dragging.
        int gap = 52; int space = 16;//pixel gap between objects

        for (int i = 0; i < playerSkillList.Count; i++)//show player skills
        {
            // Chooses the icon texture for the listed skill. Any other value keeps the icon from
            // the previous loop pass.
            switch (playerSkillList[i]) 
            {
                    case AttackName.SparkAttack:
                    icon = icon1;
                    break;
                case AttackName.GlacialAttack:
                    icon = icon2;
                    break;
            }

            // The icons sit 52 pixels apart, starting at x 26 and y 26.
            if (GUI.Button(new Rect(gap / 2 + i * gap, gap / 2, 43, 43), icon, style)) 
            {
                // The choice goes by the button's index, not by the skill in that position.
                switch (i) {
                    case 0:
                        draggedAttack = AttackName.SparkAttack;
                        break;
                    case 1:
                        draggedAttack = AttackName.GlacialAttack;
                        break;
                }
            }         
        }

        // Only the strip 16 pixels high across the top of the window responds to dragging.
        GUI.DragWindow(new Rect(0, 0, 10000, space)); //so windows can be dragged
    }

    /// <summary>
    /// Strict comparisons, so a mouse exactly on an edge counts as outside.
    /// </summary>
    bool IsMouseOnWindow(Rect window) {
        if (LumiaCore.MousePosition.x > window.x && LumiaCore.MousePosition.x < window.x + window.width &&
            LumiaCore.MousePosition.y > window.y && LumiaCore.MousePosition.y < window.y + window.height) {
                return true;
            } return false;
    }

	void Update () {
        // Chat input and its state update first, and HandleInput reads ChatHandler.IsActive later
        // in this same frame.
        chatHandler.Update();

        if (specialMessage != null) {
            specialMessage.Update();
        }

        #region BroadcastMessage Update
        // Finished messages are gathered during the loop and removed after it, because removing
        // them inside the foreach would throw.
        foreach (BroadcastMessage broadcastMessage in broadcastMessages) {
            broadcastMessage.Update();
            if (!broadcastMessage.Alive) {
                deletedBroadcastMessages.Add(broadcastMessage);
            }
        }

        foreach (BroadcastMessage deletedBroadcastMessage in deletedBroadcastMessages) {
            broadcastMessages.Remove(deletedBroadcastMessage);
        }

        deletedBroadcastMessages.Clear();
        #endregion

        menuBar.Update();

        // Cleared before this frame's OnGUI. Unity calls Update before OnGUI in a frame, so only
        // tooltips requested in this frame's OnGUI are drawn.
        drawTooltip = false;

		HandleInput();

        // Computed after HandleInput, so a window opened or closed this frame is reflected at
        // once.
        if(IsMouseOnWindow(statWindowRect) && StatWindowActive) MouseIsOnStatWindow = true;
        else MouseIsOnStatWindow = false;
        
        if(IsMouseOnWindow(skillWindowRect) && SkillWindowActive) MouseIsOnSkillWindow = true;
        else MouseIsOnSkillWindow = false;

        if(IsMouseOnWindow(systemWindowRectangle) && SystemWindowActive) MouseIsOnSystemWindow = true;
        else MouseIsOnSystemWindow = false;

        // The fade runs until alpha is no longer positive. The last step can take it slightly
        // below 0, and after that the timer stops counting.
        if(skillBoxAlpha > 0) { 
            skillBoxFadeTimer += Time.deltaTime;
            if(skillBoxFadeTimer > skillBoxFadeDelay) 
                skillBoxAlpha -= skillBoxFadeSpeed * Time.deltaTime * 60;
        }

        if(storedInfoTarget != null) {
            // The plane sits at height 0.3 under the saved target, and the ticker keeps the height
            // SaveTargetInfo gave it.
            TargetPlane.transform.position = new Vector3(storedInfoTarget.transform.position.x, 0.3f, storedInfoTarget.transform.position.z);
            TargetTicker.transform.position = new Vector3(storedInfoTarget.transform.position.x, TargetTicker.transform.position.y, storedInfoTarget.transform.position.z);
            if(!storedInfoTarget.GetComponent<StatHolder>().Alive) ClearSavedTargetInfo();
        }
	}

    void HandleInput() {
        chatHandler.HandleInput();

        // The toggle keys do nothing while chat is active, so typing C, O or Escape into chat does
        // not open or close windows.
        if (!ChatHandler.IsActive) {
            if(Input.GetKeyDown(KeyCode.C)) {
                StatWindowActive = !StatWindowActive;
            }

            if(Input.GetKeyDown(KeyCode.O)) {
                ObjectiveHandler.ArrowActive = !ObjectiveHandler.ArrowActive;
            }

            if(Input.GetKeyDown(KeyCode.Escape)) {
                SystemWindowActive = !SystemWindowActive;
            }
           
        }

        if (LumiaCore.Player != null) {
            // The skill that needs charging to skillbar execute, which is player's own class skill. 
            // focus on skill target first so that skill target doesn't get reset every frame

            if (Input.GetMouseButtonDown(1) && !PlayerHandler.PlayerClassSkill.IsOnCooldown && PlayerHandler.PlayerClassSkill.RequiresTarget) {
                skillChargeEnded = false;
                if (skillTarget == null) {
                    skillTarget = PlayerHandler.PlayerClassSkill.AcquireTarget();
                }
            }

            // Release executes immediately when off cooldown; a targeted skill whose press found
            // no target only shows a notice, and a charge that already ended says nothing more.
            if (Input.GetMouseButtonUp(1)) {

                //If no cooldown
                if (!PlayerHandler.PlayerClassSkill.IsOnCooldown) {
                    //And it has a target or doesn't need one
                    if (skillTarget != null || !PlayerHandler.PlayerClassSkill.RequiresTarget) {
                        PlayerHandler.PlayerClassSkill.Execute(LumiaCore.Player, skillTarget);
                        skillTarget = null;
                    } else if (!skillChargeEnded) {
                        NotifyMessage("You don't have a target.");
                    }
                }
            }

            // GetMouseButton is also true on the frame the button is pressed, so charging can
            // begin on that same frame, just after the target is acquired above.
            if (Input.GetMouseButton(1)) {
                //if you're not on cooldown
                if (!PlayerHandler.PlayerClassSkill.IsOnCooldown) {
                    //and if the skill goes to a target
                    if (skillTarget != null || !PlayerHandler.PlayerClassSkill.RequiresTarget) {
                        //you indeed charge up the skill, if the skill animation is over
                        bool skillUsed = PlayerHandler.PlayerClassSkill.ChargeUp(LumiaCore.Player, skillTarget);
                        // Clearing the target ends this use, and skillChargeEnded stops the
                        // release from showing the missing-target notice.
                        if (skillUsed) { skillTarget = null; skillChargeEnded = true; }
                    }
                } else {
                    // Repeats on every frame the button is held during cooldown, replacing the
                    // notification each time.
                    NotifyMessage("Skill is not ready yet.");
                }
            }
        }
    }

    /// <summary>
    /// Closes all three windows.
    /// </summary>
    void DeactivateAllWindows() {
        StatWindowActive = false;
        SkillWindowActive = false;
        SystemWindowActive = false;
    }
}
