/*
 * Test scene for checking monster animations and tints. Space replaces every BoneAnimation in the
 * scene with a grid of monster prefabs. The mouse buttons replay or step through a fixed list of
 * clip names on every monster, and letter keys recolour, restore, hide, show or kill them all.
 * currentIndex picks the clip, is shown on screen, and wraps to the first clip after the last.
 */
using UnityEngine;
using System.Collections;
using SmoothMoves;

public class DMTestMonsterController : MonoBehaviour {
	public const int NumberOfMonstersImplemented = 29;
	public const int NumberOfMonstersInRow = 6;

	int currentIndex = 0;

	string[] clipNames {
		get { return new string[] { "Stay", "Run", "Be Hit", "Die", "Tumbling", "Hide" }; }
	}

	void Start() {
		Application.targetFrameRate = 60;
	}

	/// <summary>
	/// Old monsters turn red and are destroyed a frame later, and the new ones are set white one
	/// frame after they are created.
	/// </summary>
	IEnumerator loadMonsters() {
		foreach (var monster in GameObject.FindObjectsOfType<BoneAnimation>()) {
			monster.SetMeshColor(Color.red);
		}

		yield return null;

		foreach (var monster in GameObject.FindObjectsOfType<BoneAnimation>()) {
			Destroy(monster.gameObject);
		}

		for (int i = 1; i <= NumberOfMonstersImplemented; i++) {
			// The index is zero-padded to three digits, so i = 7 loads "Monsters/Mon_007_0"; a
			// prefab that does not load leaves a gap.
			var prefabName = "Monsters/Mon_" + i.ToString("000") + "_0";
			var monster = Resources.Load<GameObject>(prefabName);
			if (monster) {
				// Six monsters per row, spaced 2 units apart from x = -5 and 1.3 units down from y
				// = 1.8, with z falling 0.1 per index; for example, i = 8 sits at (-3, 0.5, -0.8).
				float x = -5.0f + 2.0f * ((i - 1) % NumberOfMonstersInRow);
				float y = 1.8f - 1.3f * (((i - 1) / NumberOfMonstersInRow) % NumberOfMonstersInRow);
				float z = i * -0.1f;

				var position = new Vector3(x, y, z);
				
				Instantiate(monster, position, Quaternion.identity);
			}
		}

		yield return null;

		foreach (var monster in GameObject.FindObjectsOfType<BoneAnimation>()) {
			monster.SetMeshColor(Color.white);
		}
	}

	void Update() {
		if (Input.GetMouseButtonDown(1)) {
			playCurrentAnimation();
		}

		if (Input.GetMouseButtonDown(0)) {
			playNextAnimation();
		}

		if (Input.GetKeyDown(KeyCode.Space)) {
			StartCoroutine(loadMonsters());
		}

		if (Input.GetKeyDown(KeyCode.R)) {
			foreach (var monster in GameObject.FindObjectsOfType<BoneAnimation>()) {
				monster.SetMeshColor(Color.red);
			}
		}

		if (Input.GetKeyDown(KeyCode.W)) {
			foreach (var monster in GameObject.FindObjectsOfType<BoneAnimation>()) {
				monster.SetMeshColor(Color.white);
			}
		}

		if (Input.GetKeyDown(KeyCode.B)) {
			foreach (var monster in GameObject.FindObjectsOfType<BoneAnimation>()) {
				monster.SetMeshColor(Color.black);
			}
		}

		if (Input.GetKeyDown(KeyCode.O)) {
			foreach (var monster in GameObject.FindObjectsOfType<BoneAnimation>()) {
				monster.RestoreAllOriginalBoneColors();
			}
		}

		if (Input.GetKeyDown(KeyCode.D)) {
			foreach (var monster in GameObject.FindObjectsOfType<BoneAnimation>()) {
				monster.Play("Die");
			}
		}

		if (Input.GetKeyDown(KeyCode.H)) {
			foreach (var monster in GameObject.FindObjectsOfType<BoneAnimation>()) {
				monster.SetMeshColor(new Color(1.0f, 1.0f, 1.0f, 0.0f));
			}
		}

		if (Input.GetKeyDown(KeyCode.S)) {
			foreach (var monster in GameObject.FindObjectsOfType<BoneAnimation>()) {
				monster.SetMeshColor(new Color(1.0f, 1.0f, 1.0f, 1.0f));
			}
		}
	}

	#region Debug
	void OnGUI() {
		GUI.Box(new Rect(10, 10, 100, 30), clipNames[currentIndex]);
	}

	void playNextAnimation() {
		currentIndex++;
		if (clipNames.Length <= currentIndex) {
			currentIndex = 0;
		}

		playCurrentAnimation();
	}
	
	/// <summary>
	/// Monsters without the current clip are skipped, and the rest play it and are rewound.
	/// </summary>
	void playCurrentAnimation() {
		foreach (var anim in GameObject.FindObjectsOfType<BoneAnimation>()) {
			var name = clipNames[currentIndex];
			if (anim.AnimationClipExists(name)) {
				anim.Play(name);
				anim.Rewind();
			}
		}
	}
	#endregion
}
