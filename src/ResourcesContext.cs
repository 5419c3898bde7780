/*
 * Keeps every ResourceContext in a list and a by-ID map, passes the turn steps (PreCollect,
 * CollectResources, ResetResources) to each one in list order, and adds or removes a source shared
 * by all resources.
 */
using System.Collections.Generic;

public class ResourcesContext : Context
{
	public List<ResourceContext> Resources;

	private Dictionary<string, ResourceContext> idMap;

	public ResourcesContext()
	{
		idMap = new Dictionary<string, ResourceContext> ();
		Resources = new List<ResourceContext>();
	}

    public override System.Guid ModelID()
    {
        return System.Guid.Empty;
    }

    public void AddResourceContext(ResourceContext resContext)
	{
		Resources.Add (resContext);
		// Dictionary.Add throws on a repeated ID.
		idMap.Add (resContext.ID, resContext);
		NotifySubscribers();
	}

	public void AddGlobalSource(SourceContext source)
	{
		foreach (ResourceContext rc in Resources)
		{
			// The same SourceContext is added to every resource, and each registers itself as its
			// dependency.
			rc.AddSource(source);
		}
	}

	public void RemoveGlobalSource(SourceContext source)
	{
        
		foreach (ResourceContext rc in Resources)
		{
			// RemoveSource throws for any resource that does not hold this source.
			rc.RemoveSource(source);
		}
	}

	public void CollectResources ()
	{
		foreach (ResourceContext rc in Resources)
		{
			rc.Collect ();
		}
	}

	public void PreCollect ()
	{
		foreach (ResourceContext rc in Resources)
		{
			rc.PreCollect ();
		}
	}

    public void ResetResources()
    {
        foreach (ResourceContext rc in Resources)
        {
            rc.ResetSources();
        }
    }

    public ResourceContext this[string key]
	{
		get 
		{ 
			// Unknown IDs give null rather than throwing.
			if (idMap.ContainsKey(key))
				return idMap[key];
			else
				return null;
		}
	}
}
