using UnityEngine;

/// <summary>
/// Posts a notification when a monster enters this trigger and can currently be hit; an item that
/// enters is picked up.
/// </summary>
public class DMTriggerCollider : MonoBehaviour {
	public const string DMTriggerColliderDidFireNotification =
		"DMTriggerColliderDidFireNotification";

	void OnTriggerEnter2D(Collider2D collider) {
		DMItem item = collider.GetComponent<DMItem>();
		if (item) {
			item.HandleCollision();
		}

		DMMonster monster = collider.GetComponent<DMMonster>();

		if (monster) {
			if (!monster.CanHit) {
				return;
			}
			
			if (monster.Invincible) {
				return;
			}

			// While the stage is in star mode, contacts are ignored.
			if (DMStage.Instance.IsStar) {
				return;
			}

			NotificationCenter.defaultCenter.PostNotification(
				this,
				DMTriggerColliderDidFireNotification);

			DMPlayer.Instance.PlayNormalAttackSound();
		}
	}
}
