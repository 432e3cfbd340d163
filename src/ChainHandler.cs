/*
 * Static singleton, set in Awake, that tracks the player's hit chain. Every full 3 of chain adds 1
 * to the player's ChainCritBonus. The chain resets after 6 s without an increase, or when it is
 * consumed, and the bonus it granted is then removed. The static members need Awake to have run
 * first.
 */
using UnityEngine;

public class ChainHandler : MonoBehaviour 
{
	private static ChainHandler chainHandler;
	
	private ChainState chainState;
	
	private int chain;
	private float chainTimer;
	private float chainDuration;
	
	public static int Chain { get { return chainHandler.chain; } }
	
	public ChainHandler()
	{
		
	}
	
	private void InterruptChain()
	{
		// Removes floor(chain / 3), which matches the total that IncreaseChain added for this
		// chain.
		int crit = Mathf.FloorToInt(chain / 3.0f);
		LumiaCore.Player.GetComponent<StatHolder>().ChainCritBonus -= crit;
		
		chain = 0;
		chainState = ChainState.Inactive;
	}
	
	public static void ConsumeChain()
	{
		int crit = Mathf.FloorToInt(chainHandler.chain / 3.0f);
		LumiaCore.Player.GetComponent<StatHolder>().ChainCritBonus -= crit;
		
		chainHandler.chain = 0;
		chainHandler.chainState = ChainState.Inactive;
	}
	
	public static void IncreaseChain(int amountToIncrease)
	{
		int oldValue = chainHandler.chain;
		
		chainHandler.chainState = ChainState.Active;
		chainHandler.chain += amountToIncrease;
		chainHandler.chainTimer = 0;
		
		int newValue = chainHandler.chain;
		
		// Only the change in full thirds is added; for example, going from 2 to 4 gives newCrit 1
		// and oldCrit 0, so the bonus rises by 1.
		int newCrit = Mathf.FloorToInt(newValue / 3.0f);
		int oldCrit = Mathf.FloorToInt(oldValue / 3.0f);
		
		LumiaCore.Player.GetComponent<StatHolder>().ChainCritBonus += (newCrit - oldCrit);
	}
	
	void OnGUI()
	{
		if (chain > 0 && GameUserInterface.ChainStyle != null)
		{
			GUI.Label (new Rect(Screen.width - 260, 50, 250, 60), "Chain " + chain.ToString() + "!", GameUserInterface.ChainStyle);
		}
	}
	
	void Awake()
	{	
		chainHandler = this;
		
		chainState = ChainState.Inactive;
		chain = 0;
		chainTimer = 0f;
		chainDuration = 6f;
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (chainState == ChainState.Active)
		{
			chainTimer += Time.deltaTime;
			// Each IncreaseChain zeroes chainTimer, so the chain breaks only after 6 s with no new
			// hit.
			if (chainTimer > chainDuration)
			{
				InterruptChain();
			}
		}
	}
}
