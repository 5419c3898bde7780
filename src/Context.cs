using System;
using System.Collections.Generic;

/// <summary>
/// Base of every view-model. Views subscribed here are marked dirty on each change, and contexts
/// added as dependencies are told through OnDependencyChanded.
/// </summary>
public abstract class Context : IContext
{
    /// <summary>
    /// Every context ever created since the last Flush, held weakly so that saved scripts can find
    /// a context again by its model id.
    /// </summary>
    public static List<WeakReference> LiveContexts = new List<WeakReference>();

    private List<IContextView> views = new List<IContextView>();
    private List<Context> dependencies = new List<Context>();

    protected Context()
    {
        LiveContexts.Add(new WeakReference(this));
    }

    public abstract Guid ModelID();

    /// <summary>
    /// Drops the subscriptions and dependencies of every live context and forgets them all, so
    /// views of a previous game stop listening.
    /// </summary>
    public static void Flush()
    {
        foreach (var reference in LiveContexts)
        {
            var context = reference.Target as Context;
            if (context != null)
            {
                context.views.Clear();
                context.dependencies.Clear();
            }
        }
        LiveContexts.Clear();
    }

    public void SubscribeView(IContextView view)
    {
        views.AddUniq(view);
    }

    public void UnsubscribeView(IContextView view)
    {
        views.Remove(view);
    }

    public void AddDependecy(Context c)
    {
        dependencies.AddUniq(c);
    }

    public void RemoveDependecy(Context c)
    {
        dependencies.Remove(c);
    }

    /// <summary>
    /// By default a change of a dependency counts as a change of this context.
    /// </summary>
    public virtual void OnDependencyChanded()
    {
        NotifySubscribers();
    }

    /// <summary>
    /// Destroyed views are dropped; the lists are copied because a view or dependency may
    /// subscribe or unsubscribe while it is told.
    /// </summary>
    public void NotifySubscribers()
    {
        views.RemoveAll(v => v is UnityEngine.Object && (v as UnityEngine.Object) == null);
        foreach (var view in views.ToArray())
        {
            view.MarkDirty();
        }
        foreach (var dependency in dependencies.ToArray())
        {
            dependency.OnDependencyChanded();
        }
    }
}
