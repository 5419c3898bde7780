using System;
using System.Collections.Generic;

/// <summary>
/// Wraps a Cult for the cult table. CompareTo orders cults by their table Position.
/// </summary>
public class CultContext : Context, IComparable<CultContext>
{
    private Cult _cult;

    public CultContext(Cult cult)
    {
        _cult = cult;
    }

    public override Guid ModelID()
    {
        return _cult.ModelID;
    }

    public string ID         //!< Идентификатор
    {
        get
        {
            return _cult.ID;
        }
    }

    public string Name        //!< Имя
    {
        get
        {
            return _cult.Name;
        }
    }

    public string ShortDescription  //!< Краткое описание для отображения в таблице культов
    {
        get
        {
            return _cult.ShortDescription;
        }
        set
        {
            _cult.ShortDescription = value;
            NotifySubscribers();
        }
    }

    public string Requirement       //!< Описание требования для открытия культа. Выводится во всплывающем окне.
    {
        get
        {
            return _cult.Requirement;
        }
        set
        {
            _cult.Requirement = value;
            NotifySubscribers();
        }
    }

    public string ImageId  //!< Путь до картинки, выводимой в карточке ивента.
    {
        get
        {
            return _cult.ImageId;
        }
    }

    public int Position //!< Позиция в таблице культов. 6 столбцов.
    {
        get
        {
            return _cult.Position;
        }
    }

    public bool Available   //!< Доступен для проведения.
    {
        get
        {
            return _cult.Available;
        }
        set
        {
            _cult.Available = value;
            NotifySubscribers();
        }
    }

    public Dictionary<string, float> Prices //!< Таблица со стоимостью культа. В ресурсах, в категории "gods".
    {
        get
        {
            return _cult.Prices;
        }
    }

    /// <summary>
    /// EventId must name an event that GetEvent returns, because the result is used without a null
    /// check. The blessing counts as active while Duration is above 0, and GameEventContext.End
    /// sets Duration to -1.
    /// </summary>
    public bool IsBlessingActive  //! Истинно if the player is currently trying to get the perk by honoring this cult
    {
        get
        {
            return GameEventController.Instance.GetEvent(EventId).Duration > 0;
        }
    }

    public string EventId //!< Id receiving reward, event id
    {
        get
        {
            return _cult.EventId;
        }
        set
        {
            _cult.EventId = value;
            NotifySubscribers();
        }
    }

    /// <summary>
    /// Every price key must exist in ResourcesContext. A count exactly equal to the price is
    /// enough.
    /// </summary>
    public bool IsEnoughResources //!< Есть ли у нас достаточно ресурсов
    {
        get
        {
            foreach (var res in Prices)
            {
                if (GameController.CurrentGameContext().ResourcesContext[res.Key].Count < res.Value)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Returns silently when the cult is unavailable or resources are short. An active blessing is
    /// ended before its event is queued again.
    /// </summary>
    public void Honor()
    {
        if (!Available)
        {
            return;
        }
        if (!IsEnoughResources)
        {
            return;
        }
        if (IsBlessingActive)
        {
            GameEventController.Instance.EndEvent(EventId);
        }
        GameEventController.Instance.AddEventToQueue(EventId);
    }

    /// <summary>
    /// Compares by Position only, so two cults at the same position compare as equal.
    /// </summary>
    public int CompareTo(CultContext other)
    {
        return Position.CompareTo(other.Position);
    }
};
