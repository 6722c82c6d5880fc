/*
 * The single player character. Its stats come from the character-level table at each stat's
 * upgrade level, plus hero-table percent bonuses and growth per furthest stage. Its model is
 * replaced when the chosen hero changes. Location moves toward a target between -1 and 1, eased
 * over a time set by the MOV stat. It takes monster hits, heals by a fraction of MaxHP, heals
 * after kills following a short delay, and posts notifications when HP changes and when it dies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmoothMoves;

public class DMPlayer : DMLiving {
    public const int MaxHPLevel = 999;
    public const int MaxATTLevel = 999;
    public const int MaxDEFLevel = 300;
    public const int MaxCHCLevel = 40;
    public const int MaxGCLevel = 60;
    public const int MaxMOVLevel = 10;
    public const float AdditionalHPPerStage = 4.0f;
    public const float AdditionalAttackPerStage = 2.0f;

    public const string DMPlayerDidChangeHPNotification = "DMPlayerDidChangeHPNotification";
    public const string DMPlayerDidDieNotification = "DMPlayerDidDieNotification";

    public const float DefaultMovement = 5.0f;
    public const float MovementInterval = 0.5f;
    public const float HealAfterKillLatency = 0.12f;
    public const float CriticalDamage = 200.0f;

    public float InitialPositionX = -4.0f;

    /// <summary>
    /// Set in Awake by the most recent player to wake.
    /// </summary>
    private static DMPlayer _instance;
    public static DMPlayer Instance {
        get {
            return _instance;
        }
    }

    public BoneAnimation HealAnimation;
    public float CriticalRatio;
    public float GoldChance;
    public float LifePerKill;
    public float AutoStar;
    public float GoldMultiplier = 1.0f;
    public float MovementMultiplier = 1.0f;
    public float MovementTime = 1.0f;
    public float MovementRatio = 0.5f;

    /// <summary>
    /// targetLocation is where Location is heading, and targetTime is when it should arrive.
    /// </summary>
    private float targetLocation;
    private float targetTime;

    protected new void Awake() {
        base.Awake();
        _instance = this;
        // The observer is registered before Reset so that later hero changes reload the model. It
        // is removed on destroy.
        registerObserver();
        Reset();
    }

    private void OnDestroy() {
        unregisterObserver();
    }

    protected new void Update() {
        // The base Update is not called, so the inherited HP bar refresh does not run for the
        // player.
        updateAnimation();
        updateLocation();
    }

    public void Reset() {
        // The model loads before the stats, and base.Reset runs last so that HP is set to the
        // newly computed MaxHP.
        StopAllCoroutines();
        LoadPrefab();
        LoadStat();
        ResetLocation();
        base.Reset();
    }

    private void registerObserver() {
        NotificationCenter.defaultCenter.RegisterObserver("HeroDidChangeNotification", updateHero);
    }

    private void unregisterObserver() {
        NotificationCenter.defaultCenter.RemoveObserver("HeroDidChangeNotification", updateHero);
    }

    private void updateHero(Notification notification) {
        LoadPrefab();
    }

    private void updateAnimation() {
        if (!IsAlive) { return; }
        if (!boneAnimation) { return; }
        // Be Hit and Attack are left to finish. After that, Speed Up or Run plays while the world
        // is moving, and Stay plays when it is stopped and the stage is not cleared.
        if (!boneAnimation.IsPlaying("Be Hit") && !boneAnimation.IsPlaying("Attack")) {
            if (DMAccelerator.Speed > 0.0f) {
                if (DMStage.Instance.IsStar) {
                    boneAnimation.Play("Speed Up");
                } else {
                    boneAnimation.Play("Run");
                }
            } else if (!DMStage.Instance.IsClear) {
                boneAnimation.Play("Stay");
            }
        }
    }

    public void BeginHealAnimation() {
        HealAnimation.gameObject.SetActive(true);
        // Rewind then Play restarts the first clip from the beginning each time.
        HealAnimation.Rewind(0);
        HealAnimation.Play(0);
    }

    public void BeginFeverAnimation() {
        // The fever effect comes from the resource manager and is attached at the player's origin.
        var feverEffect = DMResourceManager.Instance.FetchPath("Effects/Fever");
        if (feverEffect) {
            feverEffect.transform.parent = transform;
            feverEffect.transform.localPosition = Vector3.zero;
        }
    }

    public void LoadStat() {
        var gameManager = DMGameManager.Instance;
        var heroID = DMGameManager.Instance.Hero;
        var characterLevelTable = DMTableManager.Instance.CharacterLevelTable;
        var heroTable = DMTableManager.Instance.HeroTable;
        var maxStage = DMGameManager.Instance.MaxStage;
        // Each stat reads the level-table row for that stat's current upgrade level.
        MaxHP = characterLevelTable.FloatValueForKey(gameManager.HP, "HP");
        Attack = characterLevelTable.FloatValueForKey(gameManager.ATT, "ATT");
        Defense = characterLevelTable.FloatValueForKey(gameManager.DEF, "DEF");
        // CHC is stored as a percent, so 5 becomes 0.05. The hero's bonus percent is then added:
        // +3 gives 0.08.
        CriticalRatio = characterLevelTable.FloatValueForKey(gameManager.CHC, "CHC") / 100.0f;
        GoldChance = characterLevelTable.FloatValueForKey(gameManager.GC, "GC");
        var hpRatio = heroTable.FloatValueForKey(heroID, "hp+") / 100.0f;
        var attRatio = heroTable.FloatValueForKey(heroID, "attack+") / 100.0f;
        var defRatio = heroTable.FloatValueForKey(heroID, "defense+") / 100.0f;
        var chcRatio = heroTable.FloatValueForKey(heroID, "critical_hit_chance+") / 100.0f;
        // Hero bonuses scale HP, attack and defense by a percent: 200 HP with hp+ 10 becomes 220.
        MaxHP *= (1.0f + hpRatio);
        Attack *= (1.0f + attRatio);
        Defense *= (1.0f + defRatio);
        CriticalRatio += chcRatio;
        // Growth is based on the furthest stage: at max stage 11, 40 HP and 20 attack are added.
        MaxHP += AdditionalHPPerStage * (maxStage - 1);
        Attack += AdditionalAttackPerStage * (maxStage - 1);

        var mov = gameManager.CurrentValue("MOV");
        // Each MOV level takes 0.5 s off a 5 s move: level 1 gives 5 s and level 3 gives 4 s.
        MovementTime = DefaultMovement - ((mov - 1.0f) * MovementInterval);
        // The hero bonus and GC add to a base of 1: gold+ 20 and GC 11 give 1 + 0.2 + 0.1 = 1.3.
        GoldMultiplier = heroTable.FloatValueForKey(heroID, "gold+") / 100.0f + 1.0f + (GoldChance - 1.0f) / 100.0f;
        LifePerKill = heroTable.FloatValueForKey(heroID, "life_per_kill") / 100.0f;
        AutoStar = heroTable.FloatValueForKey(heroID, "auto_star");
    }

    public void LoadPrefab() {
        // Skips the reload when the loaded model already belongs to the current hero.
        if (Identifier == DMGameManager.Instance.Hero) { return; }
        Identifier = DMGameManager.Instance.Hero;
        if (boneAnimation) {
            Destroy(boneAnimation.gameObject);
            boneAnimation = null;
        }
        var path = DMTableManager.Instance.HeroTable.ValueForKey(Identifier, "prefab");
        var prefab = Resources.Load<GameObject>(path);
        if (prefab) {
            var model = Instantiate(prefab);
            if (model) {
                model.transform.parent = transform;
                model.transform.localPosition = Vector3.zero;
                // Raw quaternion rather than Euler angles.
                model.transform.localRotation = new Quaternion(0.0f, 180.0f, 0.0f, 0.0f);
                boneAnimation = model.GetComponent<BoneAnimation>();
            }
        }
    }

    public void ResetLocation() {
        targetLocation = 0f;
        Location = 0f;
        var position = transform.localPosition;
        position.x = InitialPositionX;
        transform.localPosition = position;
    }

    public void Move(int direction) {
        if (DMStage.Instance.IsNoControl) { return; }
        var oldTargetLocation = targetLocation;
        // Steps the target by direction and clamps it to -1..1. A step past an edge changes
        // nothing and keeps the old arrival time.
        targetLocation = Mathf.Clamp(targetLocation + direction, -1.0f, 1.0f);
        if (targetLocation != oldTargetLocation) {
            // MovementTime 4 with multiplier 1 sets the arrival 4 seconds from now.
            targetTime = Time.time + MovementTime * MovementMultiplier;
        }
    }

    public void MoveToPosition(float newTargetPositionY) {
        if (DMStage.Instance.IsNoControl) { return; }
        newTargetPositionY = Mathf.Clamp(newTargetPositionY, -1.0f, 1.0f);
        // An unchanged target does not restart the timer.
        if (newTargetPositionY != targetLocation) {
            targetLocation = newTargetPositionY;
            targetTime = Time.time + MovementTime * MovementMultiplier;
        }
    }

    protected void updateLocation() {
        var timeLeft = targetTime - Time.time;
        if (timeLeft > 0.0f && IsAlive) {
            var offsetLocation = targetLocation - Location;
            // Each frame closes part of the remaining gap, set by this frame's share of the time
            // left raised to MovementRatio. With ratio 0.5, a frame that uses a quarter of the
            // remaining time closes half the gap. A frame longer than the time left closes all of
            // it.
            var delta = offsetLocation * Mathf.Pow(Mathf.Clamp01(Time.deltaTime / timeLeft), MovementRatio);
            Location += delta;
        } else if (Location != targetLocation) {
            Location = targetLocation;
        }
    }

    public void HandleHit(DMMonster monster) {
        // The player cannot be hurt during star mode.
        if (DMStage.Instance.IsStar) { return; }
        var damage = HitWithAttack(monster.Attack, false, monster.AttackMultiplier, isRange: true);
        // Damage dealt is totalled on the monster and later caps the heal for killing it.
        monster.DamageAttacked += damage;
        DMNumber.Number("Red", (int)damage, null, transform.localPosition + new Vector3(0.0f, 0.0f, -1f));
        BeginAnimation("Be Hit");
        Flash();
    }

    public void HandleDie() {
        if (IsAlive) { return; }
        BeginAnimation("Die");
        NotificationCenter.defaultCenter.PostNotification(this, DMPlayerDidDieNotification);
    }

    public void Heal(float amount = 1.0f, bool showEffect = true, float? maxAmount = null) {
        // amount is a fraction of MaxHP, and maxAmount caps the absolute heal: MaxHP 500, amount
        // 0.1 and cap 30 heal 30. The number shown is the uncapped-by-HP amount, even when HP is
        // nearly full.
        var healAmount = MaxHP * amount;
        if (maxAmount.HasValue) {
            healAmount = Mathf.Min(healAmount, maxAmount.Value);
        }
        HP = Mathf.Clamp(HP + healAmount, 0.0f, MaxHP);
        DMNumber.Number("Green", (int)healAmount, null, transform.localPosition + new Vector3(0.0f, 0.0f, -1f));
        if (showEffect) {
            BeginHealAnimation();
            DMSoundManager.PlayEffect("Audio/recover");
        }
        NotificationCenter.defaultCenter.PostNotification(this, DMPlayerDidChangeHPNotification);
    }

    public void HealAfterKill(DMMonster monster) {
        if (DMStage.Instance.IsStar) { return; }
        // Minions and star-mode kills give no heal.
        if (monster.IsMinion) { return; }
        StartCoroutine(routineHealAfterKill(monster));
    }

    private IEnumerator routineHealAfterKill(DMMonster monster) {
        // The player is checked again after the delay, so dying in between cancels the heal.
        yield return new WaitForSeconds(HealAfterKillLatency);
        var player = DMPlayer.Instance;
        if (player && player.IsAlive && player.LifePerKill > 0.0f) {
            // Heals LifePerKill of MaxHP, capped by the damage this monster dealt, with no effect
            // or sound. A monster that dealt no damage heals nothing.
            player.Heal(player.LifePerKill, false, monster.DamageAttacked);
        }
    }

    /// <summary>
    /// The hero table's gender value is appended to the attack and damage sound paths.
    /// </summary>
    public string GenderInitial {
        get {
            var heroID = DMGameManager.Instance.Hero;
            return DMTableManager.Instance.HeroTable.ValueForKey(heroID, "gender");
        }
    }

    public void PlayNormalAttackSound() {
        DMSoundManager.PlayEffect("Audio/attack_normal_" + GenderInitial);
    }

    public void PlayCriticalAttackSound() {
        DMSoundManager.PlayEffect("Audio/attack_critical_" + GenderInitial);
    }

    public void PlayDamageSound() {
        DMSoundManager.PlayEffect("Audio/damage_" + GenderInitial);
    }
}
