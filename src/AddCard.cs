using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A card dropped where an enemy died. The drone picks it up by flying into it.
/// </summary>
public class AddCard : MonoBehaviour
{
    private KeyValuePair<int, int> _card;

    public void Init(KeyValuePair<int, int> card)
    {
        _card = card;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponentInParent<IDrone>() == null)
            return;
        CardsWindow.AddCard(_card.Key, _card.Value);
        Destroy(gameObject);
    }
}
