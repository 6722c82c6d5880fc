/*
 * A collectible pickup whose behaviour and amount come from the item-table row for its identifier.
 * When it is hit, it applies its effect once, plays Get, and hides itself one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DMItem : DMThing {
    public string Behaviour;
    public float Amount;

    protected new void Awake() {
        base.Awake();
        AddScroller();
        AddCollider(false);
        AddRigidbody();
    }

    /// <summary>
    /// Must run after Identifier is set. Amount is read as a heal fraction, a gold multiplier or a
    /// star value depending on Behaviour.
    /// </summary>
    public void Reset() {
        var itemTable = DMTableManager.Instance.ItemTable;
        Behaviour = itemTable.ValueForKey(Identifier, "behaviour");
        Amount = itemTable.FloatValueForKey(Identifier, "value");
    }

    public void HandleCollision() {
        if (CanHit) {
            StartCoroutine("routineHandleCollision");
        }
    }

    private IEnumerator routineHandleCollision() {
        BeginHit();
        var player = DMPlayer.Instance;
        // A behaviour that is none of these three goes straight to the Get animation with no
        // effect.
        switch(Behaviour) {
        case "potion":
            var heroID = DMGameManager.Instance.Hero;
            // The hero's recovery bonus is a percent added to the fraction: Amount 0.2 with a
            // bonus of 10 heals 0.3 of MaxHP.
            var healAmount = Amount + (DMTableManager.Instance.HeroTable.FloatValueForKey(heroID, "hp_recovery+") / 100.0f);
            player.Heal(healAmount);
            break;
        case "gold":
            var stage = DMGameManager.Instance.Stage;
            var stageTable = DMTableManager.Instance.StageTable;
            var goldBase = stageTable.IntValueForKey(stage, "gold");
            // Base gold 200 with Amount 2.5 gives 500, before the player's gold multiplier is
            // applied.
            var goldAmount = (ulong)(goldBase * Amount);
            DMPoppingGold.GeneratePoppingGoldAtPosition(transform.position, goldAmount, willAdjustPosition:true);
            DMSoundManager.PlayEffect("Audio/getcoin");
            break;
        case "star":
            DMStage.Instance.BeginStar(Amount);
            break;
        }
        BeginAnimation("Get");
        yield return new WaitForSeconds(1.0f);
        gameObject.SetActive(false);
    }
}
