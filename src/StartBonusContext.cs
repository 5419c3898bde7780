/*
 * Wraps a start bonus, exposing its ID, texts, icons and grid Column and Row. Description and
 * Selected write through to the model and notify, while Enabled is held only in this context.
 */
using System;

public class StartBonusContext : Context
{
    private StartBonus bonus;

    public StartBonusContext(StartBonus b)
    {
        bonus = b;
        // Enabled starts true; as an auto property, changing it neither notifies subscribers nor
        // touches the model.
        Enabled = true;
    }

    public string ID
    {
        get { return bonus.ID; }
    }

    public string Name
    {
        get { return bonus.Name; }
    }

    public string Description
    {
        get { return bonus.Description; }
        set { bonus.Description = value; NotifySubscribers(); }
    }

    public string EventID
    {
        get { return bonus.EventID; }
    }

    public string IconID
    {
        get { return bonus.IconID; }
    }

    public string ImageID
    {
        get { return bonus.ImageID; }
    }

    public int Column
    {
        get { return bonus.Column; }
    }

    public int Row
    {
        get { return bonus.Row; }
    }

    public bool Selected
    {
        get { return bonus.Selected; }
        set { bonus.Selected = value; NotifySubscribers(); }
    }

    public bool Enabled
    {
        get;
        set;
    }

    public override System.Guid ModelID()
    {
        // Returns Guid.Empty, not tied to a model identity.
        return Guid.Empty;
    }
}
