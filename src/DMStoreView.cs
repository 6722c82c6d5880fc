/*
 * The first time it starts, fills the collection view with one store card per store-table item,
 * then runs base setup and refresh.
 */
using UnityEngine;

public class DMStoreView : DMCollectionView {
	public GameObject storeCard;
	
	protected void Start() {
		if (cards.Count == 0) {
			var table = DMTableManager.Instance.StoreTable;
			for (int i=0; i<table.NumberOfItems; i++) {
				GameObject obj = GameObject.Instantiate(storeCard);
				var card = obj.GetComponent<DMStoreCard>();
				// Each card learns its item by position in the table.
				card.Index = i;
				AddChildren(card);
			}
		}
		base.Start();
		refresh();
	}
}
