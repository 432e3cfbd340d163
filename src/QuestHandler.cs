/*
 * Keeps the catalogue of quests, the quests active in the current level and one popup element for
 * each, and turns enemy kills into objective progress. A kill reported locally is applied at once
 * and also sent to other peers as a buffered RPC. Kills received from peers are queued and drained
 * in Update; until ApplyQuestBuffer marks quests initialized, they are held in a second buffer.
 * Update also completes the level once no primary popup is unfinished, ticks each popup and drops
 * finished ones. The static methods all go through the instance stored in Awake, so they need
 * Awake to have run.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestHandler : MonoBehaviour {
	/// <summary>
	/// Set in Awake; if several instances wake, the last one wins.
	/// </summary>
	private static QuestHandler questHandler;

	private List<Quest> activeQuests;
	private List<QuestGUIElement> questGUIElements;
	private List<QuestGUIElement> deletedGUIElements;
	private Dictionary<QuestName,Quest> quests;
	private bool primaryQuestsCompleted;
	private List<EnemyName> questObjectiveCheckList;
	private List<EnemyName> bufferedQuestObjectives;
	private bool questsInitialized;

	/// <summary>
	/// Only the active lists are emptied. The Quest objects in the catalogue keep their objective
	/// progress.
	/// </summary>
	public static void ClearQuests() {
		questHandler.activeQuests.Clear();
		questHandler.questGUIElements.Clear();
	}

	/// <summary>
	/// Any index outside 0 to 3 adds no quests.
	/// </summary>
	public static void AddQuests(int levelIndex) {
		switch(levelIndex) {
			case 0:
			AddQuest(QuestName.BlubBoss);
			AddQuest(QuestName.Blubbies);
			AddQuest(QuestName.Rawries);
			break;
			case 1:
			AddQuest(QuestName.ScorpBoss);
			AddQuest(QuestName.NoesAll);
			AddQuest(QuestName.Carpsss);
			break;
			case 2:
			AddQuest(QuestName.RawrBoss);
			AddQuest(QuestName.Beach);
			AddQuest(QuestName.Mizuzu);
			break;
			case 3:
			AddQuest(QuestName.Firelord);
			AddQuest(QuestName.Durrur);
			AddQuest(QuestName.Qurr);
			AddQuest(QuestName.Nyaa);
			break;
		}
	}

	/// <summary>
	/// Replays kills received before initialization, then sets the flag so that Update applies
	/// later kills directly.
	/// </summary>
	public static void ApplyQuestBuffer() {
		foreach(EnemyName enemyName in questHandler.bufferedQuestObjectives) {
			questHandler.CheckQuestProgressNormal(enemyName);
		}
		
		questHandler.questsInitialized = true;
	}

	/// <summary>
	/// Throws KeyNotFoundException for a name missing from the catalogue. Popups stack 125 px apart
	/// from y 200 using the count before adding, so the third quest lands at y 450.
	/// </summary>
	public static void AddQuest(QuestName questToAdd) {
		Quest quest = questHandler.quests[questToAdd];
		QuestGUIElement guiElement = new QuestGUIElement(quest);
		guiElement.Position = new Vector2(Screen.width - 350,200 + questHandler.activeQuests.Count * 125);
		questHandler.questGUIElements.Add(guiElement);
		questHandler.activeQuests.Add(quest);
		
		// Clearing primaryQuestsCompleted makes Update test for level completion again. The
		// pointer targets the boss of the first objective key only.
		if(quest.Importance == QuestImportance.Primary) {
			questHandler.primaryQuestsCompleted = false;
			foreach(EnemyName enemyName in quest.Objectives.Keys) {
				ObjectiveHandler.SetPointerTarget(LumiaCore.GetBoss(enemyName));
				break;
			}
		}
	}

	public static void CheckQuestProgress(EnemyName enemyKilled) {
		questHandler.CheckQuestProgressNormal(enemyKilled);
		// OthersBuffered also delivers this call to peers that connect later.
		questHandler.networkView.RPC("RPCCheckQuestProgress",RPCMode.OthersBuffered,(int)enemyKilled);
	}

	[RPC]
	public void RPCCheckQuestProgress(int enemyKilledAsInt) {
		questObjectiveCheckList.Add((EnemyName)enemyKilledAsInt);
	}

	/// <summary>
	/// A kill advances every active quest that has that enemy as an unfinished objective; a
	/// Scioncrab kill counts for both NoesAll and Carpsss when both are active. CheckProgress runs
	/// for every active quest either way.
	/// </summary>
	public void CheckQuestProgressNormal(EnemyName enemyKilled) {
		foreach(Quest quest in questHandler.activeQuests) {
			foreach(EnemyName enemyName in quest.Objectives.Keys) {
				if(!quest.Objectives[enemyName].Completed && enemyName == enemyKilled) {
					quest.Objectives[enemyName].Advance();
				}
			}
			quest.CheckProgress();
		}
	}

	/// <summary>
	/// Builds the whole catalogue. Each Quest takes a title, a reward and an importance, and
	/// Dictionary.Add would throw on a repeated QuestName.
	/// </summary>
	private void Awake() {
		questHandler = this;
		questObjectiveCheckList = new List<EnemyName>();
		bufferedQuestObjectives = new List<EnemyName>();
		quests = new Dictionary<QuestName,Quest>();
		
		Quest blubbies = new Quest("Blubbies Are Everywhere!",150,QuestImportance.Optional);
		blubbies.AddObjective(EnemyName.Blubb,10,"Blubbs defeated");
		quests.Add(QuestName.Blubbies,blubbies);
		
		Quest rawries = new Quest("Rawr to the Extreme",250,QuestImportance.Optional);
		rawries.AddObjective(EnemyName.Scorpcrab,8,"Scorpcrabs defeated");
		rawries.AddObjective(EnemyName.Battlerawr,4,"Battlerawrs defeated");
		quests.Add(QuestName.Rawries,rawries);
		
		Quest blubBoss = new Quest("Hail to the Blub",225,QuestImportance.Primary);
		blubBoss.AddObjective(EnemyName.BlubTheAlmighty,1,"Blub the Almighty defeated");
		quests.Add(QuestName.BlubBoss,blubBoss);
		
		Quest noesAll = new Quest("Thinning out the Creepies",365,QuestImportance.Optional);
		noesAll.AddObjective(EnemyName.Blablubb,9,"Blablubbs defeated");
		noesAll.AddObjective(EnemyName.Scioncrab,9,"Scioncrabs defeated");
		noesAll.AddObjective(EnemyName.Salarawr,9,"Salarawrs defeated");
		quests.Add(QuestName.NoesAll,noesAll);
		
		Quest carpsss = new Quest("Iron Out the Scions",400,QuestImportance.Optional);
		carpsss.AddObjective(EnemyName.Scioncrab,25,"Scioncrabs defeated");
		quests.Add(QuestName.Carpsss,carpsss);
		
		Quest scorpBoss = new Quest("Fresh... meat?",425,QuestImportance.Primary);
		scorpBoss.AddObjective(EnemyName.TheScorpbutcher,1,"The Scorpbutcher defeated");
		quests.Add(QuestName.ScorpBoss,scorpBoss);
		
		Quest beach = new Quest("Welcome to the Beach!",550,QuestImportance.Optional);
		beach.AddObjective(EnemyName.Bubblob,8,"Bubblobs defeated");
		beach.AddObjective(EnemyName.Mizucrub,12,"Mizucrubs defeated");
		quests.Add(QuestName.Beach,beach);
		
		Quest mizuzu = new Quest("When Seacats Just Don't Make It",650,QuestImportance.Optional);
		mizuzu.AddObjective(EnemyName.Mizucrub,15,"Mizucrubs defeated");
		mizuzu.AddObjective(EnemyName.Umirawr,20,"Umirawrs defeated");
		quests.Add(QuestName.Mizuzu,mizuzu);
		
		Quest rawrBoss = new Quest("It's My Lucky Day",725,QuestImportance.Primary);
		rawrBoss.AddObjective(EnemyName.Lucky,1,"Lucky defeated");
		quests.Add(QuestName.RawrBoss,rawrBoss);
		
		Quest nyaa = new Quest("Nya Nya Nya Nya Nya?!",850,QuestImportance.Optional);
		nyaa.AddObjective(EnemyName.Nekonyaa,25,"Nekonyaas defeated");
		quests.Add(QuestName.Nyaa,nyaa);
		
		Quest qurr = new Quest("What the Blub Is a Qurrabu?" ,915,QuestImportance.Optional);
		qurr.AddObjective(EnemyName.Nublub,15,"Nublubs defeated");
		qurr.AddObjective(EnemyName.Qurrabu,15,"Qurrabus defeated");
		quests.Add(QuestName.Qurr,qurr);
		
		Quest durrur = new Quest("When You Thought It Can't Get Worse",765,QuestImportance.Optional);
		durrur.AddObjective(EnemyName.Nublub,8,"Nublubs defeated");
		durrur.AddObjective(EnemyName.Qurrabu,8,"Qurrabus defeated");
		durrur.AddObjective(EnemyName.Nekonyaa,8,"Nekonyaas defeated");
		quests.Add(QuestName.Durrur,durrur);
		
		Quest firelord = new Quest("There's No Endgame",99999,QuestImportance.Primary);
		firelord.AddObjective(EnemyName.HardRockFirelord,1,"Hard Rock Firelord defeated (as if)");
		quests.Add(QuestName.Firelord,firelord);
		
		activeQuests = new List<Quest>();
		questGUIElements = new List<QuestGUIElement>();
		deletedGUIElements = new List<QuestGUIElement>();
	}

	private void Start() {
	}

	private void Update() {
		// The queue is copied and cleared before processing, so any RPC that arrives afterwards
		// waits for the next frame.
		List<EnemyName> quests = questObjectiveCheckList.GetRange(0,questObjectiveCheckList.Count);
		questObjectiveCheckList.Clear();
		
		if(!questsInitialized) {
			foreach(EnemyName enemyName in quests) {
				bufferedQuestObjectives.Add(enemyName);
			}
		} else {
			foreach(EnemyName enemyName in quests) {
				CheckQuestProgressNormal(enemyName);
			}
		}
		
		// With no primary popup present, levelCompleted stays true.
		if(!primaryQuestsCompleted) {
			bool levelCompleted = true;
			
			foreach(QuestGUIElement guiElement in questGUIElements) {
				if(guiElement.Quest.Importance == QuestImportance.Primary && !guiElement.Done) {
					levelCompleted = false;
				}
			}
			
			if(levelCompleted) {
				primaryQuestsCompleted = true;
				LevelHandler.CompleteLevel();
				Debug.Log("Level completed!");
			}
		}
		
		// Finished elements are collected and removed after the loop, because removing from a List
		// during foreach throws.
		foreach(QuestGUIElement element in questGUIElements) {
			element.Update();
			if(element.Done) {
				activeQuests.Remove(element.Quest);
				deletedGUIElements.Add(element);
			}
		}

		foreach(QuestGUIElement element in deletedGUIElements ) {
			questGUIElements.Remove(element);
		}
		
		deletedGUIElements.Clear();
	}

	/// <summary>
	/// Draws every popup; it has to run during a GUI event.
	/// </summary>
	public static void UpdateGUI() {
		foreach(QuestGUIElement element in questHandler.questGUIElements) {
			element.UpdateGUI();
		}
	}
}
