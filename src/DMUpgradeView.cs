/*
 * The first time it starts, builds one stat card per fixed stat code, then runs base setup and
 * refresh.
 */
using UnityEngine;

public class DMUpgradeView : DMCollectionView {
	public GameObject statCard;

	protected void Start() {
		if (cards.Count == 0) {
			string[] stats = {"HP","ATT","DEF", "CHC", "GC", "MOV"};
			foreach (string stat in stats) {
				// A stat whose card fails to instantiate or load is skipped, and the rest are
				// still added.
				try {
					GameObject obj = GameObject.Instantiate(statCard);
					var card = obj.GetComponent<DMStatCard>();
					card.LoadForStat(stat);
					AddChildren(card);
				} catch {
				}				
			}
		}
		base.Start();
		refresh();
	}
}
