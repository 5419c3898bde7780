/*
 * Links a cell's resource entry to the shared ResourceContext for that resource through one
 * SourceContext. It turns the cell's productivity, worker count and task state into that source's
 * production, and notifies subscribers on each change.
 */
using System;
using UnityEngine;

public class CellResourceContext : Context
{
    private CellResource cellResource;
    private ResourceContext resourceContext;
    private SourceContext source;
    private CellContext cell;

    public CellResourceContext(CellResource _cellResource, CellContext _cell)
    {
        cell = _cell;
        cellResource = _cellResource;
        // The resource's context comes from ResourceContext's static registry, so it must already
        // be built for this resource ID.
        resourceContext = ResourceContext.ContextForResource(cellResource.ResourceId);
        source = resourceContext.GetSourceById(cellResource.ModelID);
        // An existing source with the cell resource's ModelID is reused; otherwise a new "cells"
        // source is made. Either way, AddSource then registers it with the resource.
        if (source == null)
        {
            source = new SourceContext(cellResource, "cells");
        }
        resourceContext.AddSource(Source);
    }

    public SourceContext Source
    {
        get
        {
            return source;
        }
    }

    public override Guid ModelID()
    {
        return cellResource.ModelID;
    }

    public ResourceContext Resource
    {
        get 
        {
        	return resourceContext;
        }
    }

    public float Productivity
    {
        get { return cellResource.Productivity; }
        set 
        { 
            // The stored productivity is clamped at zero, and production is computed from it.
            cellResource.Productivity = Mathf.Max(0, value);
            if (cell.TasksCount == 0 && resourceContext.IsUnlocked)
            {
                // E.g. productivity 1.5 with 4 workers gives production 6; any queued task, or a
                // resource that is not unlocked, gives 0.
                source.Production = cellResource.Productivity * cell.WorkersCount;
            }
            else
            {
                source.Production = 0;
            }
            NotifySubscribers();            
        }
    }
}
