using System.Collections.Generic;
using UnityEngine;

public class SoundHandler : MonoBehaviour {
	
	private static SoundHandler soundHandler;
	
	private Dictionary<string, AudioSource> gameSounds;
	
	public GameObject SoundSource;
	
	void LoadSound(string soundName)
	{
		
		// Each sound gets its own AudioSource instance. Every play of the same name reuses that
		// one source, so playing it again restarts it.
		AudioSource soundClip = ((GameObject)Instantiate(SoundSource)).GetComponent<AudioSource>();
		soundClip.clip = (AudioClip)Resources.Load(soundName);
		// Dictionary.Add throws on a duplicate key, so each name may be loaded only once.
		gameSounds.Add(soundName, soundClip);
		
	}
	
	//A list of all songs that are set to play after a delay. New songs are added to the list and the when they finish,
	//removed. Helps to prevent errors caused by a moving index.
	private List<float> soundTimeList;
	private List<float> soundTimerList;
	private List<AudioSource> soundList;
	
	//Plays the specified sound immediately.
	public static void Play(string soundName) {
		
		if (soundHandler.gameSounds.ContainsKey(soundName)) {
			AudioSource soundToPlay = soundHandler.gameSounds[soundName];
			// The source is shared with the delayed overloads, which may have left a different
			// pitch on it. Resetting it here keeps immediate plays at normal pitch.
			soundToPlay.pitch = 1;
			soundToPlay.Play();
		}
	}
		
	public static void Play(string soundName, float delay)
	{	
		if (soundHandler.gameSounds.ContainsKey(soundName))
		{
			AudioSource soundToPlay = soundHandler.gameSounds[soundName];
			soundToPlay.pitch = 1;
			
			// These three lists stay parallel: entry i in each describes the same pending sound.
			soundHandler.soundList.Add(soundToPlay);
			soundHandler.soundTimeList.Add(delay);
			soundHandler.soundTimerList.Add(0f);
		}
	}
	
	public static void Play(string soundName, float delay, float pitch)
	{
		if (soundHandler.gameSounds.ContainsKey(soundName))
		{
			AudioSource soundToPlay = soundHandler.gameSounds[soundName];
			soundToPlay.pitch = pitch;
			
			soundHandler.soundList.Add(soundToPlay);
			soundHandler.soundTimeList.Add(delay);
			soundHandler.soundTimerList.Add(0f);
		}
	}
	
	void Awake()
	{
		// The static Play methods reach the loaded sounds only through this instance, so they
		// depend on Awake having run first.
		soundHandler = this;
		gameSounds = new Dictionary<string,AudioSource>();
		LoadSound("swishblam");
		LoadSound("critsound");
		LoadSound("monsterhit");
		LoadSound("firearrow");
		LoadSound("sparkattack");
		LoadSound("lightattack");
		LoadSound("darkattack");
		LoadSound("phantasmasound");
		LoadSound("soulattack");
		LoadSound("iceattack");
		LoadSound("levelup");
		
		soundTimerList = new List<float>();
		soundTimeList = new List<float>();
		soundList = new List<AudioSource>();
		deletedIndices = new List<int>();
	}
	
	//A list of the indices of the sounds that are to be removed from the list. This avoids an issue of a collection
	//mutation during enumeration exception.
	private List<int> deletedIndices;
	
	void Update()
	{
		//Timer loop. Updates the timers of each sound that is going to be played later, and then if the timer exceeds the time needed
		//to wait, play the audioclip.
		for (int i = 0; i < soundTimerList.Count; i ++)
		{
			soundTimerList[i] += Time.deltaTime;
			
			// A delay of zero or less plays on the next Update rather than at once.
			if (soundTimerList[i] >= soundTimeList[i])
			{
				soundList[i].Play();

				AddToIndexList(i);
			}
		}
		
		
		// Indices are removed highest first, so earlier removals never shift the ones still to
		// come. For example, removing 1 before 3 would move the old entry 3 down to slot 2.
		foreach (int indexSound in deletedIndices)
		{
			soundList.RemoveAt(indexSound);
			soundTimeList.RemoveAt(indexSound);
			soundTimerList.RemoveAt(indexSound);
		}
		
		deletedIndices.Clear();
	}
	
	//Adds the specified index to deletedIndices. The list is sorted highest to lowest for ease of deletion.
	private void AddToIndexList(int indexToAdd) {
		// This counts the entries larger than the new index, which gives the insert position that
		// keeps the list descending. With [5, 2], adding 3 counts 1 and gives [5, 3, 2].
		int insertAdjuster = 0;
		for (int i = 0; i < deletedIndices.Count; i++)
		{
			if (deletedIndices[i] > indexToAdd)
			{
				insertAdjuster ++;
			}
		}
		deletedIndices.Insert(insertAdjuster, indexToAdd);
	}
}
