using System;

/// <summary>
/// The building level under construction. Its workers spend the level's price in production each
/// turn, through a "builds" source, and each adds one to the progress.
/// </summary>
public class BuildingTaskContext : Context
{
    private BuildingTask task;

    public BuildingTaskContext(BuildingTask t)
    {
        task = t;
        Building = BuildingContext.GetBuildingForLevel(t.BuildingLevelId);
        BuildingLevel = BuildingContext.GetLevel(t.BuildingLevelId);
        Source = new SourceContext(t.source);
        Source.Consumption = Price * WorkersCount;
    }

    public override Guid ModelID()
    {
        return task.ModelID;
    }

    public SourceContext Source { get; private set; }
    public BuildingContext Building { get; private set; }
    public BuildingLevel BuildingLevel { get; private set; }

    public int WorkersCount
    {
        get { return task.WorkersCount; }
        set
        {
            task.WorkersCount = value;
            Source.Consumption = Price * value;
            NotifySubscribers();
        }
    }

    public int Capacity
    {
        get { return BuildingLevel.Capacity; }
    }

    public int Progress
    {
        get { return task.Progress; }
    }

    public int Complexity
    {
        get { return BuildingLevel.Complexity; }
    }

    public float Price
    {
        get { return BuildingLevel.Price; }
    }

    /// <summary>
    /// A source locked for want of production this turn makes no progress.
    /// </summary>
    public void Turn()
    {
        if (!Source.Locked)
        {
            task.Progress += WorkersCount;
        }
        NotifySubscribers();
    }
}
