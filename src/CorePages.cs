/*
 * Describes a named page of cards with quantities; TotalCardQty sums every entry's qty, so 3 and 2
 * give 5.
 */
using UnityEngine;

public class CardQty
{
    public int qty;
    public string card;
}

public class CardPage
{
    public string pageName;
    public CardQty[] cards;

    public int TotalCardQty
    {
        get
        {
            int count = 0;
            foreach (CardQty qty in cards)
                count += qty.qty;
            return count;
        }
    }
}
