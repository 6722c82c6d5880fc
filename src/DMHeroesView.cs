/*
 * Fills the hero list with one card per hero table row, ids 1 to the item count, unless cards
 * already exist. It then sizes the grid through the base Start and refreshes.
 */
using UnityEngine;

public class DMHeroesView : DMCollectionView {
    public GameObject heroCard;

    protected new void Start() {
        if (cards.Count == 0) {
            var heroTable = DMTableManager.Instance.HeroTable;

            for (int i = 1; i <= heroTable.NumberOfItems; i++) {
                GameObject cardObject = Instantiate(heroCard);
                DMHeroCard card = cardObject.GetComponent<DMHeroCard>();
                card.heroID = i;
                AddChildren(card);
            }
        }
        base.Start();

        refresh();
    }
}
