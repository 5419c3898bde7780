/*
 * Wraps a CultResource model so views can read and edit it: each setter writes the new value to
 * the wrapped model and then calls NotifySubscribers, while ID is read-only.
 */
using System;

public class CultResourceContext : Context
{
    private CultResource cultRes;

    public CultResourceContext(CultResource res)
    {
        cultRes = res;
    }

    public override Guid ModelID()
    {
        return cultRes.ModelID;
    }

    public string ID         //!<Идентификатор.
    {
        get
        {
            return cultRes.ID;
        }
    }

    public string Description      //!< Описание.
    {
        get
        {
            return cultRes.Description;
        }
        set
        {
            cultRes.Description = value;
            // Subscribers are notified only after the model field is written, so a view that
            // re-reads the property during notification sees the new value.
            NotifySubscribers();
        }
    }

    public string IncomeResourceId //!<Id доходного ресурса.
    {
        get
        {
            return cultRes.IncomeResourceId;
        }
        set
        {
            cultRes.IncomeResourceId = value;
            NotifySubscribers();
        }
    }

    public float IncomeResourceCount   //!<Количество приносимого ресурса.
    {
        get
        {
            return cultRes.IncomeResourceCount;
        }
        set
        {
            cultRes.IncomeResourceCount = value;
            NotifySubscribers();
        }
    }

    public string PriceResourceId  //!<Id ресурса-оплаты.
    {
        get
        {
            return cultRes.PriceResourceId;
        }
        set
        {
            cultRes.PriceResourceId = value;
            NotifySubscribers();
        }
    }

    /// <summary>
    /// The payment amount is kept as a whole count, while the income amount is a float.
    /// </summary>
    public int PriceResourceCount  //!<Количество ресурса-оплаты.
    {
        get
        {
            return cultRes.PriceResourceCount;
        }
        set
        {
            cultRes.PriceResourceCount = value;
            NotifySubscribers();
        }
    }
}
