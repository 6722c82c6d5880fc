using UnityEngine;
using System.Collections;

/// <summary>
/// Shows a pooled effect at a place and hides it after its time, so the pool can reuse it.
/// </summary>
public class DMEffect : MonoBehaviour {
	public const float HitDuration = 0.5f;
	public const float CriticalDuration = 0.5f;

	public static void HitEffect(Vector3 position) {
		showEffect("Effects/Hit", position, HitDuration);
	}

	public static void CriticalEffectWithMonster(DMMonster monster) {
		showEffect("Effects/Critical", monster.transform.position + new Vector3(0f, 0.6f, -9f), CriticalDuration);
	}

	private static void showEffect(string path, Vector3 position, float duration) {
		GameObject instance = DMResourceManager.Instance.FetchPath(path);
		if(instance) {
			instance.transform.position = position;
			SmoothMoves.AnimationManager.Instance.StartCoroutine(routineHide(instance, duration));
		}
	}

	private static IEnumerator routineHide(GameObject instance, float duration) {
		yield return new WaitForSeconds(duration);
		instance.SetActive(false);
	}
}
