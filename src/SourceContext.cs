/*
 * Wraps one Source record, the unit a resource sums and buffs per source type, and adds a Locked
 * flag held only in this context. Every setter writes through to the record and notifies
 * subscribers.
 */
using System;

public class SourceContext : Context
{
    public Source source;
    /// <summary>
    /// The lock state lives only here and not in the Source record. ResourceContext leaves out a
    /// locked source's production and consumption but still applies its buffs.
    /// </summary>
    private bool _locked;

    public SourceContext(Source _source)
    {
        Locked = false;
        source = _source;
    }

    /// <summary>
    /// Builds a new Source from the model's ModelID and the given source type ID.
    /// </summary>
    public SourceContext(Model model, string sourceTypeId) : this(new Source(model.ModelID, sourceTypeId))
    {
    }

    public static SourceContext Create(Model model, string typeId)
    {
        return new SourceContext(model, typeId);
    }

    public SourceType SourceType
    {
        get { return source.SourceType; }
    }

    public override Guid ModelID()
    {
        return source.ModelID;
    }

    public bool Locked
    {
        get { return _locked; }
        set { _locked = value; NotifySubscribers(); }
    }

    public Model Model
    {
        get
        {
            // Looked up again from SourceID on each read.
            return global::Model.GetByID(source.SourceID);
        }
    }

    public Guid SourceID
    {
        get
        {
            return source.SourceID;
        }
    }

    /// <summary>
    /// A source's global buffs also scale the other source types in ResourceContext's per-type
    /// productivity.
    /// </summary>
    public float GlobalProdBuff
    {
        get
        {
            return source.GlobalProdBuff;
        }

        set
        {
            source.GlobalProdBuff = value;
            NotifySubscribers();
        }
    }

    public float GlobalConsBuff
    {
        get
        {
            return source.GlobalConsBuff;
        }

        set
        {
            source.GlobalConsBuff = value;
            NotifySubscribers();
        }
    }

    public float ProdBuff
    {
        get
        {
            return source.ProdBuff;
        }

        set
        {
            source.ProdBuff = value;
            NotifySubscribers();
        }
    }

    public float ConsBuff
    {
        get
        {
            return source.ConsBuff;
        }

        set
        {
            source.ConsBuff = value;
            NotifySubscribers();
        }
    }

    public float Production
    {
        get { return source.Production; }
        set { source.Production = value; NotifySubscribers(); }
    }

    public float Consumption
    {
        get { return source.Consumption; }
        set { source.Consumption = value; NotifySubscribers(); }
    }
}
