using UnityEngine;

/// <summary>
/// A clickable object that moves the player to the start or end of the level at levelIndex.
/// </summary>
public class ChangeLevelScript : MonoBehaviour 
{
	private ChangeLevelDestination destination;
	private string storedShaderName;
	private Color storedMaterialColor;
	
	
	
	private int levelIndex;
	
	public int LevelIndex { get { return levelIndex; } set { levelIndex = value; } }
	
	public ChangeLevelDestination Destination { get { return destination; } set { destination = value; } }
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	// Function here to move player to the start or end of a level
	public void ChangeLevel()
	{
		// A destination other than Start or End does nothing.
		switch(destination)
		{
		case ChangeLevelDestination.Start:
			PlayerHandler.TransportPlayerToLevelStart(levelIndex);
			break;
		
		case ChangeLevelDestination.End:
			PlayerHandler.TransportPlayerToLevelEnd(levelIndex);
			break;
		}

	}
	
	// Function to make the object stand out when being hovered over
	void OnMouseEnter()
	{
		// The shader and color are saved before highlighting so OnMouseExit can restore them.
		// Reading .material gives this renderer its own material instance, so objects sharing the
		// material are left alone.
		storedShaderName = gameObject.GetComponentInChildren<MeshRenderer>().material.shader.name;
        storedMaterialColor = gameObject.GetComponentInChildren<MeshRenderer>().material.color;
				
		gameObject.GetComponentInChildren<MeshRenderer>().material.shader = Shader.Find ("Self-Illumin/Diffuse");
        gameObject.GetComponentInChildren<MeshRenderer>().material.color = Color.white;
		
	}
	
	// Function to make the object normal again when not being hovered over
	void OnMouseExit()
	{
		gameObject.GetComponentInChildren<MeshRenderer>().material.shader = Shader.Find (storedShaderName);
        gameObject.GetComponentInChildren<MeshRenderer>().material.color = storedMaterialColor;
	}
}
