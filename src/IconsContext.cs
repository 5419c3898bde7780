/*
 * Keeps a model list of EventIcon and a list of their contexts in step: Add and Delete change both
 * lists. Turn steps every icon, then Actualize deletes each icon whose CanBeRemoved flag is set.
 */
using System;
using System.Collections.Generic;

public class IconsContext: Context
{
    private List<EventIcon> modelIcons;
    public List<EventIconContext> Icons;

    public IconsContext(List<EventIcon> list)
    {
        modelIcons = list;

        Icons = new List<EventIconContext>();
        // Icons loaded from the model are wrapped without the dependency links that Add creates.
        foreach(var icon in list)
        {
            Icons.Add(new EventIconContext(icon));
        }
    }

    public void Add(EventIcon ei)
    {
        EventIconContext eic = new EventIconContext(ei);
        eic.AddDependecy(this);
        eic.Event.AddDependecy(this);
        Icons.Add(eic);
        modelIcons.Add(ei);
        NotifySubscribers();
    }

    public void Delete(EventIconContext eic)
    {
        eic.CanBeRemoved = true;
        Icons.Remove(eic);
        modelIcons.Remove(eic.EventIcon);
        NotifySubscribers();
    }

    public void Actualize()
    {
        foreach(var e in Icons)
        {
            e.Update();
        }
        // Removable icons are gathered first and deleted afterwards, because Delete removes from
        // Icons and changing a List inside its foreach throws.
        List<EventIconContext> deleted = Icons.FindAll(i => i.CanBeRemoved);
        foreach(var e in deleted)
        {
            Delete(e);
        }
    }

    public void Turn()
    {
        foreach(var icon in Icons)
        {
            icon.Step();
        }
        Actualize();
    }

    public override Guid ModelID()
    {
        // Return an empty ID for now since there is no model for it
        return Guid.Empty;
    }

}
