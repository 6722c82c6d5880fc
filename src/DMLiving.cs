/*
 * Shared health and damage logic for the player and monsters. HP is kept between 0 and MaxHP, hits
 * combine attack, defense, critical and random spread, and an optional HP bar is refreshed every
 * frame.
 */
using UnityEngine;

public class DMLiving : DMThing {
    public float HP;
    public float MaxHP;
    public float Attack;
    public float AttackMultiplier = 1.0f;
    public float Defense;
    public bool Invincible;

    protected DMBar hpBar;

    public bool CanHit {
        get {
            // During fever only bosses can be hit. Otherwise the base rule must allow the hit and
            // the target must be alive or invincible.
            if (DMStage.Instance.IsFever && !(this is DMBoss)) {
                return false;
            } else if (base.CanHit) {
                if (IsAlive || Invincible) {
                    return true;
                }
            }
            return false;
        }
    }

    public void Reset() {
        base.Reset();
        HP = MaxHP;
    }

    protected new void Update() {
        base.Update();
        updateHPBar();
    }

    public bool IsAlive {
        get {
            return Invincible || HP > 0.0f;
        }
    }

    public float HitWithAttack(float attack, bool ignoreDefense = false, float attackMultiplier = 1.0f, float criticalDamage = 100f, bool isRange = true) {
        // Damage is at least 1 before the critical and spread are applied. For example, attack 10
        // minus defense 4 gives 6, a critical of 200 doubles it to 12, and the 0.8–1.2 spread with
        // rounding up gives 10 to 15.
        var amount = Mathf.Clamp(attack * attackMultiplier - (ignoreDefense ? 0.0f : Defense), 1.0f, float.MaxValue);
        if (criticalDamage > 100f) {
            amount *= criticalDamage / 100.0f;
        }
        if (isRange) {
            amount *= Random.Range(0.8f, 1.2f);
        }
        amount = Mathf.CeilToInt(amount);
        // The returned value is the rounded damage even when HP was lower, so it can be more than
        // the HP actually lost.
        HP = Mathf.Clamp(HP - amount, 0.0f, MaxHP);
        return amount;
    }
    
    public void AddHPBar() {
        if (hpBar == null) {
            var prefab = Resources.Load<GameObject>("UI/Bar");
            var bar = Instantiate(prefab);
            bar.transform.parent = transform;
            bar.transform.localPosition = new Vector3(0.0f, 1.5f, 0.0f);
            hpBar = bar.GetComponent<DMBar>();
        }
    }
    
    public void updateHPBar() {
        if (hpBar) {
            // The bar is visible only while knockback is in progress.
            hpBar.Canvas.enabled = isKnockingBack;
            // A MaxHP of zero shows an empty bar instead of dividing by zero.
            if (MaxHP > 0.0f) {
                hpBar.Value = HP / MaxHP;
            } else {
                hpBar.Value = 0.0f;
            }
        }
    }
}
