/*
 * Widens the player's sword hitbox briefly on each trigger-fire notification and resolves monster
 * contacts. After the attack animation and a 0.1 s delay, the x scale is doubled for a single
 * frame and then restored to the values captured in Awake. Hittable, non-invincible monsters start
 * handleCollision, which damages the player unless the monster is a pig. On the next frame, the
 * monster takes its hit, dies and updates its AI.
 */
using System.Collections;
using UnityEngine;

public class DMSwordCollider : MonoBehaviour
{
	public const float SwordDelay = 0.1f;
	public const float SwordSize = 2f;
	
	private Vector3 initialPosition;
	private Vector3 initialScale;
	
	private void Awake()
	{
		initialPosition = transform.localPosition;
		initialScale = transform.localScale;
	}
	
	private void OnEnable() 
	{
		NotificationCenter.defaultCenter.RegisterObserver("DMTriggerColliderDidFireNotification", didFire);
	}
	
	private void OnDisable()
	{
		NotificationCenter.defaultCenter.RemoveObserver("DMTriggerColliderDidFireNotification", didFire);
	}
	
	private void didFire(Notification notification)
	{
		StopCoroutine("routineDidFire");
		StartCoroutine("routineDidFire");
	}
	
	private IEnumerator routineDidFire()
	{
		DMPlayer.Instance.BeginAnimation("Attack");
		yield return new WaitForSeconds(SwordDelay);
		// Enlarge
		Vector3 position = transform.localPosition;
		// The shift is half the added width; for example, a scale of 1 becomes 2 and x moves by
		// 0.5, so the collider grows forward.
		position.x = initialPosition.x + initialScale.x * (SwordSize - 1f) / 2f;
		transform.localPosition = position;
		Vector3 scale = transform.localScale;
		scale.x = initialScale.x * SwordSize;
		transform.localScale = scale;
		
		yield return null;
		
		// Rollback
		transform.localPosition = initialPosition;
		transform.localScale = initialScale;
	}
	
	private void OnTriggerEnter2D(Collider2D collider)
	{
		DMMonster monster = collider.GetComponent<DMMonster>();
		if (monster)
		{
			// Already hit
			if (!monster.CanHit)
			{
				return;
			}
			
			// Invincible
			if (monster.Invincible)
			{
				return;
			}
			
			StartCoroutine("handleCollision", monster);
		}
	}
	
	private IEnumerator handleCollision(DMMonster monster)
	{
		DMPlayer player = DMPlayer.Instance;
		DMEffect.HitEffect(player.transform.position + new Vector3(0.5f, 0.3f, -9f));
		monster.BeginHit();
		monster.BeginKnockback();
		if (!monster.IsPig)
		{
			player.HandleHit(monster);
			player.HandleDie();
		}
		
		yield return null;
		
		monster.HandleHit();
		monster.HandleDie(false);
		monster.HandleAffectingAI();
		yield return null;
	}
}
