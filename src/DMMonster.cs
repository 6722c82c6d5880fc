/*
 * Enemy logic that loads stats for the current stage from the monster-level, monster and stage
 * tables, attaches AIs by monster ID, and applies hit and death rules. HandleHit chooses the
 * damage by case: a boss, star mode or a pig, or a normal hit that may be critical. It then plays
 * sound, numbers and shakes. HandleDie pays out gold, handles boss, fever and pig cases, and
 * deactivates the object after a delay. Each frame the first AI that claims the animation plays
 * it, and otherwise Stay loops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DMMonster : DMLiving {
    public const string DMMonsterDidKillBossNotification = "DMMonsterDidKillBossNotification";

    /// <summary>
    /// Each boss hit removes a third of MaxHP, rounded up, so three hits always kill it.
    /// </summary>
    public const int NumberOfHitsToKillBoss = 3;
    
    public ulong Gold;
    public bool Missile;
    public float Point;
    public float DamageAttacked;
    public bool IsPig;
    public bool IsMinion;

    public DMAI[] AIs;

    /// <summary>
    /// Attaches a new monster to an existing object, sets its identifier, resets it, and optionally
    /// adds scrolling and marks it as a pig.
    /// </summary>
    public static DMMonster MonsterWithInstance(GameObject instance, int identifier, bool willAddScroller = true, bool isPig = false) {
        var monster = instance.AddComponent<DMMonster>();
        monster.Identifier = identifier;
        monster.Reset();
        if (willAddScroller) {
            monster.AddScroller();
        }
        if (isPig) {
            monster.IsPig = isPig;
        }
        // Activating and then deactivating runs the object's enable callbacks once and leaves the
        // monster inactive until it is spawned.
        monster.gameObject.SetActive(true);
        monster.gameObject.SetActive(false);
        return monster;
    }

    protected new void Awake() {
        base.Awake();
        // The collider flag is true only for bosses.
        AddCollider(this is DMBoss);
        AddRigidbody();
    }

    protected new void Start() {
        // Stats load before the AIs so that LoadAI reads the Invincible flag from the table.
        LoadStat();
        LoadAI();
    }

    protected new void Update() {
        base.Update();
        UpdateAnimation();
    }

    public void Reset() {
        base.Reset();
        IsMinion = false;
        DamageAttacked = 0.0f;
    }

    private void UpdateAnimation() {
        if (!boneAnimation) { return; }
        if (!IsAlive) { return; }
        // Be Hit and Fire are left to finish. After that, the first AI that starts its own
        // animation wins and the rest are not asked.
        if (!boneAnimation.IsPlaying("Be Hit") && !boneAnimation.IsPlaying("Fire")) {
            var aiIsAnimating = false;
            foreach (var ai in AIs) {
                if (ai.BeginAIAnimation()) {
                    aiIsAnimating = true;
                    break;
                }
            }
            if (!aiIsAnimating) {
                ContinueAnimation("Stay");
            }
        }
    }

    /// <summary>
    /// Stats scale by stage and by monster: stage hp 100 with hp* 1.5 sets both HP and MaxHP to
    /// 150. Defense is always zero for monsters.
    /// </summary>
    public void LoadStat() {
        var monsterLevelTable = DMTableManager.Instance.MonsterLevelTable;
        var monsterTable = DMTableManager.Instance.MonsterTable;
        var stageTable = DMTableManager.Instance.StageTable;
        var stage = DMGameManager.Instance.Stage;
        var baseHP = monsterLevelTable.FloatValueForKey(stage, "hp");
        var baseAttack = monsterLevelTable.FloatValueForKey(stage, "attack");
        var baseGold = stageTable.IntValueForKey(stage, "gold");
        var hpMultiplier = monsterTable.FloatValueForKey(Identifier, "hp*");
        var attackMultiplier = monsterTable.FloatValueForKey(Identifier, "attack*");
        var goldMultiplier = monsterTable.FloatValueForKey(Identifier, "gold*");
        HP = MaxHP = baseHP * hpMultiplier;
        Attack = baseAttack;
        AttackMultiplier = attackMultiplier;
        Defense = 0.0f;
        // Gold is truncated after multiplying: 30 × 1.25 gives 37.
        Gold = (ulong)(baseGold * goldMultiplier);
        Invincible = monsterTable.BoolValueForKey(Identifier, "invincible");
        Missile = monsterTable.BoolValueForKey(Identifier, "missile");
        Point = monsterTable.FloatValueForKey(Identifier, "point");
        KnockbackDistance = monsterTable.FloatValueForKey(Identifier, "distance");
        Drag = monsterTable.FloatValueForKey(Identifier, "drag");
    }

    public void LoadAI() {
        var components = GetComponents<DMAI>();
        // Old AIs are destroyed so that repeated calls do not stack components.
        foreach (var ai in components) {
            Destroy(ai);
        }
        DMAI.AddComponentWithMonsterID(gameObject, Identifier);
        // Invincible monsters get no running AI, and all others get one with fixed settings.
        if (!Invincible) {
            var running = gameObject.AddComponent<DMAIRunning>();
            running.AffectingArea = 0.5f;
            running.StartDistance = 2.0f;
            running.EndDistance = 0.1f;
            running.Speed = 2.0f;
            running.AffectingAfterHit = true;
        }
        // Cached list is what UpdateAnimation and hit handling iterate; it leaves out the old AIs
        // still waiting for their deferred Destroy.
        AIs = System.Array.FindAll(GetComponents<DMAI>(), ai => System.Array.IndexOf(components, ai) < 0);
    }

    public void HandleAffectingAI() {
        foreach (var ai in AIs) {
            ai.HandleAffectingAfterHit();
        }
    }

    public void UpdateInitialPosition() {
        // AIs is null until LoadAI has run. Only patrol and chase AIs have a starting position to
        // refresh.
        if (AIs == null) { return; }
        foreach (var ai in AIs) {
            if (ai is DMAIPatrol) {
                var patrol = ai as DMAIPatrol;
                patrol.Initialize();
            }
            if (ai is DMAIChase) {
                var chase = ai as DMAIChase;
                chase.Initialize();
            }
        }
    }

    public void HandleHit() {

        var isCritical = false;
        var player = DMPlayer.Instance;
        var damage = 0f;
        if (this is DMBoss) {
            // MaxHP 100 gives 34 per hit, so the third hit brings HP to zero.
            var damagePerHit = Mathf.Ceil(MaxHP / NumberOfHitsToKillBoss);
            damage = HitWithAttack(damagePerHit, ignoreDefense: true, attackMultiplier: 1.0f, criticalDamage: 100.0f, isRange: false);
        } else if (DMStage.Instance.IsStar || IsPig) {
            // Star mode and pigs take MaxHP with no defense and no spread, which kills in one hit.
            damage = HitWithAttack(MaxHP, ignoreDefense: true, attackMultiplier: 1.0f, criticalDamage: 100.0f, isRange: false);
        } else {
            // CriticalRatio is a 0–1 chance. A critical passes the player's critical value of 200,
            // which doubles the damage.
            isCritical = Random.Range(0.0f, 1.0f) < player.CriticalRatio;
            var criticalDamage = isCritical ? DMPlayer.CriticalDamage : 100.0f;
            damage = HitWithAttack(player.Attack, false , 1.0f, criticalDamage, isRange: true);
        }

        // Only the normal branch can be critical, so boss, star and pig hits always use the plain
        // sound, white number and small shake.
        var name = isCritical ? "Audio/npc_hit_critical" : "Audio/npc_hit";
        DMSoundManager.PlayEffect(name);
        // Pigs show no damage number here, because their death shows a kill count instead.
        if (!IsPig) {
            var color = isCritical ? "Yellow" : "White";
            DMNumber.Number(color, (int)damage, gameObject, new Vector3(0.0f, 0.0f, -1.0f));
        }

        if (isCritical) {
            DMStage.Instance.ShakeALot();
            DMEffect.CriticalEffectWithMonster(this);
            DMStage.Instance.AttackAllMonsters(this);
            NotificationCenter.defaultCenter.PostNotification(this, "DMUIControllerWillSplashNotification");
        } else {
            DMStage.Instance.ShakeALittle();
        }
        Flash();

        if (isCritical) {
            DMGameServices.CheckAchievement("critical");
        }
    }

    public void HandleDie(bool isFever = false) {
        // Does nothing while HP is above zero or the monster is invincible, so it can be called
        // after every hit.
        if (IsAlive) { return; }
        DMPoppingGold.GeneratePoppingGoldAtPosition(transform.position, Gold, willAdjustPosition:true);
        BeginAnimation("Die");
        StartCoroutine("routineHandleDie");

        // Boss deaths, fever kills and star-mode kills add no fever points.
        if (this is DMBoss) {
            handleBossDie();
        } else if(!isFever && !DMStage.Instance.IsStar) {
            DMStage.Instance.AddFeverPoint(Point);
        }

        if (IsPig) {
            handlePigDie();
        }

        // Pigs neither heal the player nor lower KillCount. Fever kills lower the count but give
        // no heal.
        if (!IsPig) {
            if (!isFever) {
                DMPlayer.Instance.HealAfterKill(this);
            }
            DMStage.Instance.KillCount--;
        }
    }

    private void handleBossDie() {
        // All monsters are cleared and play stops even if the player is dead. The notification and
        // achievement are sent only when the player is alive.
        DMStage.Instance.KillAllMonsters();
        if (DMPlayer.Instance.IsAlive) {
            NotificationCenter.defaultCenter.PostNotification(this, DMMonsterDidKillBossNotification);
            DMGameServices.CheckAchievement("kill_boss");
        }
        DMStage.Instance.IsPlaying = false;
    }

    private void handlePigDie() {
        DMStage.Instance.HandlePigKilled();
        var color = "White";
        if (DMStage.Instance.HasKilledAllPigs) {
            // When the last pig dies it pays a bonus on top of its own drop: 4 pigs with Gold 10
            // add 40.
            var gold = Gold * (ulong)DMStage.Instance.NumberOfPigs;
            DMPoppingGold.GeneratePoppingGoldAtPosition(transform.position, gold, willAdjustPosition:true);
            color = "Yellow";
        }
        DMNumber.Number(color, DMStage.Instance.PigsKilled, gameObject, new Vector3(0.0f, 0.0f, -1.0f));
    }
    
    private IEnumerator routineHandleDie() {
        // Hides the object 1.4 seconds after the Die animation starts.
        yield return new WaitForSeconds(1.4f);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A damage number still attached as a child is moved under the animation manager and hidden,
    /// so it no longer follows this monster.
    /// </summary>
    public void RemoveNumber() {
        var number = GetComponentInChildren<DMNumber>();
        if (number) {
            number.transform.parent = SmoothMoves.AnimationManager.Instance.transform;
            number.gameObject.SetActive(false);
        }
    }
}
