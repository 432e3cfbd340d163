/*
 * Kill-count quest that holds objectives keyed by enemy name, an experience reward and an
 * importance. AddObjective registers a count and text per enemy. CheckProgress sets Completed only
 * when every objective reports complete, so a quest with no objectives counts as complete once
 * checked.
 */
using UnityEngine;
using System.Collections.Generic;

public class Quest
{
    private string name;
    private bool completed;
    private int reward;
    private Dictionary<EnemyName, QuestObjective> questObjectives;
    private QuestImportance importance;

    public Quest(string questName, int expReward, QuestImportance questImportance)
    {
        questObjectives = new Dictionary<EnemyName, QuestObjective>();

        this.name = questName;
        this.reward = expReward;
        this.importance = questImportance;
        this.completed = false;
    }

    public QuestImportance Importance
    {
        get { return importance; }
    }

    public string Name
    {
        get { return name; }
    }

    public Dictionary<EnemyName, QuestObjective> Objectives
    {
        get { return questObjectives; }
    }
    
    public bool Completed
    {
        get { return completed; }
    }

    public int Reward
    {
        get { return reward; }
    }

    public void CheckProgress()
    {
        bool allObjectivesComplete = true;

        foreach (QuestObjective questObjective in questObjectives.Values)
        {
            if (questObjective.Completed == false)
            {
                allObjectivesComplete = false;
                break;
            }
        }

        // Completed changes only here, so it stays stale until CheckProgress is called.
        completed = allObjectivesComplete;
    }

    public void AddObjective(EnemyName enemiesToDefeat, int numberToDefeat, string objectiveText)
    {
        QuestObjective questObjective = new QuestObjective();
        questObjective.Count = numberToDefeat;
        questObjective.Description = objectiveText;
        // Dictionary.Add throws on a key already present, so a quest can have only one objective
        // per enemy name.
        this.questObjectives.Add(enemiesToDefeat, questObjective);
    }
}
