/*
 * Wraps a tribe cult, exposing its ID and icon read-only and its Name with a setter that writes to
 * the model and notifies subscribers.
 */
using System;

public class TribeCultContext : Context
{
    private TribeCult cult;

    public TribeCultContext(TribeCult c)
    {
        cult = c;
    }

    public string ID
    {
        get { return cult.ID; }
    }

    public string IconId
    {
        get { return cult.IconId; }
    }

    public string Name
    {
        get { return cult.Name; }
        set { cult.Name = value; NotifySubscribers(); }
    }

    public override System.Guid ModelID()
    {
        return cult.ModelID;
    }
}
