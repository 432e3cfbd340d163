/// <summary>
/// Counts kills toward one objective; Advance sets Completed once Progress reaches Count.
/// </summary>
public class QuestObjective {
	public int Progress;
	public int Count;
	public string Description;
	public bool Completed;
	
	public QuestObjective() {
		Progress = 0;
		Completed = false;
	}
	
	public void Advance() {
		Progress++;
		if(Progress >= Count) Completed = true;
	}
}
