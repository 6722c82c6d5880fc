/*
 * Records keyboard moves of the Character and replays them with the same timing, driven by an
 * on-screen IMGUI panel. While recording, Update posts a move notification for each held direction
 * key every frame. Character moves on it, and RecordMove, subscribed only while recording, stores
 * each direction with its time since recording began. While playing, Update reposts every stored
 * move whose time has come, measured from playback start, until the list runs out. Stopping either
 * mode, or finishing playback, returns the Character to its start position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class InputController : MonoBehaviour {
	private enum InputState {
		Recording,
		Playing,
		None
	}
	/// <summary>
	/// time is seconds since recording started, not absolute game time.
	/// </summary>
	private struct InputData {
		public float time;
		public Character.moveDirection dir;
		
		public InputData(float time, Character.moveDirection dir) {
			this.time = time;
			this.dir = dir;
		}
	}

	private InputState inputState = InputState.None;
	private List<InputData> inputData; 

	private float startTime;
	private float startPlayback;
	private int playbackIndex = 0;

	/// <summary>
	/// True only while RecordMove is subscribed, so OnDisable unsubscribes only when needed.
	/// </summary>
	private bool removeOnDisable = false;

	void OnDisable() {
		if (removeOnDisable) {
			NotificationCenter.defaultCenter.RemoveObserver(Character.moveNotification, RecordMove);
		}
		inputState = InputState.None;
	}

	void OnGUI() {
		GUILayout.TextArea("In record mode, use WASD or the arrow keys to move. Once input data is recorded, you can playback the data.");

		switch (inputState) {
		case InputState.None:
			if (GUILayout.Button("Start Recording")) {
				inputState = InputState.Recording;
				NotificationCenter.defaultCenter.RegisterObserver(Character.moveNotification, RecordMove);
				removeOnDisable = true;
				// Starting a new recording discards the previous one.
				inputData.Clear();
				startTime = Time.time;
			}

			// The Playback button appears only once something has been recorded.
			if (inputData.Count > 0 && GUILayout.Button("Playback")) {
				inputState = InputState.Playing;
				startPlayback = Time.time;
				playbackIndex = 0;
			}
			break;
		case InputState.Recording:
			if (GUILayout.Button("Stop Recording")) {
				inputState = InputState.None;
				NotificationCenter.defaultCenter.RemoveObserver(Character.moveNotification, RecordMove);
				removeOnDisable = false;
				if (Character.Instance) {
					Character.Instance.Reset();
				}
			}
			break;
		case InputState.Playing:

			if (GUILayout.Button("Stop Playback")) {
				inputState = InputState.None;
				if (Character.Instance) {
					Character.Instance.Reset();
				}
			}
			break;
		}
	}

	void Start() {
		inputData = new List<InputData>();
	}

	void Update() {
		switch (inputState) {
		case InputState.None:
			break;
		case InputState.Recording:
			//Moving the character
			if (Input.GetKey(KeyCode.W) || Input.GetKeyDown(KeyCode.W) || Input.GetKey(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.UpArrow)) {
				var ht = new Hashtable();
				ht.Add(Character.moveDirectionKey, Character.moveDirection.Forward);
				NotificationCenter.defaultCenter.PostNotification(this, Character.moveNotification, ht);
			}
			
			if (Input.GetKey(KeyCode.S) || Input.GetKeyDown(KeyCode.S) || Input.GetKey(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.DownArrow)) {
				var ht = new Hashtable();
				ht.Add(Character.moveDirectionKey, Character.moveDirection.Backward);
				NotificationCenter.defaultCenter.PostNotification(this, Character.moveNotification, ht);
			}
			
			if (Input.GetKey(KeyCode.A) || Input.GetKeyDown(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.LeftArrow)) {
				var ht = new Hashtable();
				ht.Add(Character.moveDirectionKey, Character.moveDirection.Left);
				NotificationCenter.defaultCenter.PostNotification(this, Character.moveNotification, ht);
			}
			
			if (Input.GetKey(KeyCode.D) || Input.GetKeyDown(KeyCode.D) || Input.GetKey(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.RightArrow)) {
				var ht = new Hashtable();
				ht.Add(Character.moveDirectionKey, Character.moveDirection.Right);
				NotificationCenter.defaultCenter.PostNotification(this, Character.moveNotification, ht);
			}
			break;
		case InputState.Playing:
			float curTime = Time.time - startPlayback;

			bool keepPosting = true;
			// The loop drains every entry that is due. For example, entries at 0.00, 0.00 and 0.02
			// with curTime 0.01 post the first two, leave playbackIndex at 2, and stop.
			while (keepPosting) {
				// Running past the last entry ends playback and resets the Character within the
				// same frame.
				if (inputData == null || playbackIndex >= inputData.Count) {
					inputState = InputState.None;
					if (Character.Instance) {
						Character.Instance.Reset();
					}
					keepPosting = false;
				} else if (curTime > inputData[playbackIndex].time || Mathf.Approximately(curTime, inputData[playbackIndex].time)) {
					var ht = new Hashtable();
					ht.Add(Character.moveDirectionKey, inputData[playbackIndex].dir);
					// RecordMove is not subscribed during playback, so replayed moves are not
					// re-recorded.
					NotificationCenter.defaultCenter.PostNotification(this, Character.moveNotification, ht);
					playbackIndex++;
				} else {
					keepPosting = false;
				}
			}
		
			break;
		}
	}


	private void RecordMove(Notification n) {
		if (n.data.ContainsKey(Character.moveDirectionKey)) {
			// Uses the same int-unboxing cast as Character, so the payload must be a boxed
			// moveDirection or int.
			Character.moveDirection dir = (Character.moveDirection)(int)n.data[Character.moveDirectionKey];
			// Stored relative to startTime so playback can line it up against time since
			// startPlayback.
			float curTime = Time.time - startTime;
			inputData.Add(new InputData(curTime, dir));
		} else {
			Debug.LogError("Notification had no move data.");
		}
	}
}
