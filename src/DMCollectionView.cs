/*
 * Base for horizontal scrolling card lists: holds cards placed in the scroll view's content and
 * sizes that content once, in Start, to fit them.
 */
using UnityEngine;
using System.Collections.Generic;

public class DMCollectionView : MonoBehaviour {
    public const float PaddingLeft = 476f;
    public const float PaddingRight = 476f;
    public const float CellWidth = 328f;
    public const float CellSpacing = 38f;

    protected RectTransform grid;
    public List<DMCard> cards;

    protected void Awake () {
        grid = GetComponent<UnityEngine.UI.ScrollRect>().content;
    }

    protected void Start() {
        RectTransform gridRect = grid.GetComponent<RectTransform>();
        if (gridRect) {
            // Both paddings plus the cells and the gaps between them: 3 cards give 476 + 984 + 76
            // + 476 = 2012. Later AddChildren or RemoveAllChildren calls do not resize it.
            float newWidth = PaddingLeft + CellWidth * cards.Count + CellSpacing * (cards.Count - 1) + PaddingRight;
            gridRect.sizeDelta = new Vector2(newWidth, gridRect.sizeDelta.y);
        }
    }

    void OnEnable () {
        refresh();
    }

    public void RemoveAllChildren () {
        foreach (var card in cards) {
            // Destroy takes effect at the end of the frame, while the list is emptied at once.
            Destroy(card.gameObject);
        }
        cards.Clear();
    }

    public void AddChildren (DMCard card) {
        card.collectionView = this;
        var cardObject = card.gameObject;
        cardObject.transform.parent = grid.transform;
        cardObject.transform.localScale = grid.localScale;
        cardObject.transform.localPosition = Vector3.zero;
        cards.Add(card);
    }

    public void refresh () {
        foreach (var card in cards) {
            card.Refresh();
        }
    }
}
