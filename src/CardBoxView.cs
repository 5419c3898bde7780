/*
 * Lets the player start moving a card from this box by clicking, through the scene's
 * CardController, but only while population is greater than busy workers. As a card holder it
 * always accepts a worker.
 */
using UnityEngine;

public class CardBoxView : MonoBehaviour, ICardHolder
{
    public CardController cardController;
    // Use this for initialization
    void Start()
    {
        cardController = FindObjectOfType<CardController>();
    }

    void OnMouseDown()
    {
        if (GameContext.Current.Population - GameContext.Current.BusyWorkers > 0)
        {
            cardController.OnStartMoving(this);
        }
    }

    public bool AddWorker()
    {
        return true;
    }

    /// <summary>
    /// Gives a worker back only while at least one is idle. Nothing is changed here; the caller
    /// acts on the result.
    /// </summary>
    public bool RemoveWorker()
    {
        if (GameContext.Current.Population - GameContext.Current.BusyWorkers > 0)
        {
            return true;
        }
        return false;
    }
}
