/*
 * Test scene that places up to 28 character prefabs in a grid and cycles their bone animations by
 * mouse. A left click moves to the next clip name, wrapping after the last, and plays it on every
 * BoneAnimation in the scene. A right click replays the current clip.
 */
using UnityEngine;
using SmoothMoves;
 
public class DMTestPlayerController : MonoBehaviour
{
	public const int NumberOfCharactersImplemented = 28;
	public const int NumberOfCharactersInRow = 10;
		
	private int currentIndex = 0;
 
	void Start()
	{
		Application.targetFrameRate = 60;
		for (int i = 1; i <= NumberOfCharactersImplemented; i++)
		{
			string path = "Players/Player_" + i.ToString("00");
			var prefab = Resources.Load<GameObject>(path);
			if (prefab)
			{
				// For example, i = 12 gives column 1 (x = -5.4) and row 1 (y = -0.8). Rows wrap
				// every three, and z = -1.2 staggers depth per character.
				var xPosition = -7.0f + 1.6f * ((i - 1) % NumberOfCharactersInRow);
				var yPosition = 2 - 2.8f * (((i - 1) / NumberOfCharactersInRow) % 3);
				var zPosition = i * -0.1f;
				var position = new Vector3(xPosition, yPosition, zPosition);
				GameObject instance = Instantiate(prefab, position, Quaternion.identity);
				instance.transform.localRotation = new Quaternion(0.0f, 180.0f, 0.0f, 0.0f);
			}			
		}		
	}
	
	void Update()
	{
		if (Input.GetMouseButtonDown(1))
		{
			playCurrentAnimation();
		}		
 
		if (Input.GetMouseButtonDown(0))
		{
			playNextAnimation();
		}
	}
 
	void OnGUI()
	{
    }		
	
	private string[] clipNames
	{
		get
		{ 
			return new string[] 
			{
				"Stay",
				"Run",
				"Attack", 
				"Be Hit",
				"Die",
				"Speed Up" 
			};
		}
	}
 	
	private void playNextAnimation()
	{	
		currentIndex++;
		if (currentIndex >= clipNames.Length) {
			currentIndex = 0;
		}
		playCurrentAnimation();
	}
 
	private void playCurrentAnimation()
	{
		foreach (BoneAnimation boneAnimation in FindObjectsOfType<BoneAnimation>())
		{
			string clipName = clipNames[currentIndex];
			// Characters that lack the clip are skipped. Rewind after Play restarts the clip from
			// its start even when it is already playing.
			if (boneAnimation.AnimationClipExists(clipName)) {
				boneAnimation.Play(clipName);
				boneAnimation.Rewind();
			}
		}
	}
}
