using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View-model over one map cell: its workers, its yields and the task the workers there carry out.
/// </summary>
public class CellContext : Context
{
    private Cell cell;
    private List<CellTaskContext> tasks = new List<CellTaskContext>();
    private static Dictionary<Cell, CellContext> map = new Dictionary<Cell, CellContext>();

    public Dictionary<string, CellResourceContext> CellResources;

    public event Action WorkerKilled;
    public event Action OnExplored;

    public CellContext(Cell c)
    {
        cell = c;
        map[c] = this;
        foreach (var task in cell.Tasks)
        {
            tasks.Add(new CellTaskContext(task, this));
        }
        CellResources = new Dictionary<string, CellResourceContext>();
        foreach (var cr in cell.CellResources)
        {
            CellResources.Add(cr.ResourceId, new CellResourceContext(cr, this));
        }
        UpdateProductivity();
    }

    public static CellContext ContextForCell(Cell c)
    {
        return map[c];
    }

    public static void Flush()
    {
        map.Clear();
    }

    public override Guid ModelID()
    {
        return cell.ModelID;
    }

    public Guid ModelId
    {
        get { return cell.ModelID; }
    }

    public string ID
    {
        get { return cell.ID; }
    }

    public CellType CellType
    {
        get { return GameContext.Current.CellTypes[cell.CellTypeId]; }
    }

    public string Direction
    {
        get { return cell.Direction; }
    }

    public Vector3 Position
    {
        get { return new Vector3(cell.X, cell.Y); }
    }

    /// <summary>
    /// The outline around Position, in the cell's own coordinates.
    /// </summary>
    public Vector2[] Borders
    {
        get { return cell.Borders.ConvertAll(p => p.Vector2()).ToArray(); }
    }

    public bool IsVisible
    {
        get { return cell.IsVisible; }
    }

    public bool IsExplored
    {
        get { return cell.IsExplored; }
    }

    /// <summary>
    /// Set while the map still plays the exploring effect of this cell.
    /// </summary>
    public bool AnimateExploring { get; set; }

    public bool HasCult
    {
        get { return cell.HasCult; }
    }

    public string CultId
    {
        get { return cell.CultId; }
    }

    public RelationshipType TribeRelationship
    {
        get { return cell.CultRelationship; }
    }

    public string TooltipText
    {
        get { return cell.TooltipText; }
    }

    public bool IsTooltipLocked
    {
        get { return cell.IsTooltipLocked; }
    }

    public int WorkersCount
    {
        get { return cell.WorkersCount; }
    }

    public int TasksCount
    {
        get { return tasks.Count; }
    }

    public CellTaskContext CurrentCellTask
    {
        get { return tasks.Count > 0 ? tasks[0] : null; }
    }

    /// <summary>
    /// A task that names its own capacity overrides the cell's.
    /// </summary>
    public int Capacity
    {
        get
        {
            if (CurrentCellTask != null && CurrentCellTask.Capacity > 0)
            {
                return CurrentCellTask.Capacity;
            }
            return cell.BaseCapacity;
        }
    }

    /// <summary>
    /// Workers go to visible cells with room left, to work an explored cell without a cult or to
    /// carry out a task.
    /// </summary>
    public bool CanPlaceWorker
    {
        get
        {
            return IsVisible && WorkersCount < Capacity && (TasksCount > 0 || (IsExplored && !HasCult));
        }
    }

    public bool AddWorker()
    {
        if (!CanPlaceWorker)
        {
            return false;
        }
        cell.WorkersCount++;
        UpdateProductivity();
        NotifySubscribers();
        return true;
    }

    /// <summary>
    /// Taking the last worker off a task that is cancelable when empty cancels the task.
    /// </summary>
    public bool RemoveWorker()
    {
        if (WorkersCount == 0)
        {
            return false;
        }
        cell.WorkersCount--;
        if (WorkersCount == 0 && CurrentCellTask != null && CurrentCellTask.CancelableWhenEmpty)
        {
            EndTask(CurrentCellTask, CurrentCellTask.CancelEventId);
        }
        UpdateProductivity();
        NotifySubscribers();
        return true;
    }

    public void InvokeKilled()
    {
        if (WorkerKilled != null)
        {
            WorkerKilled();
        }
    }

    /// <summary>
    /// Recomputes what the workers here produce and consume.
    /// </summary>
    public void UpdateProductivity()
    {
        foreach (var cr in CellResources.Values)
        {
            cr.Productivity = cr.Productivity;
        }
        if (CurrentCellTask != null)
        {
            CurrentCellTask.UpdateProductivity(WorkersCount);
        }
    }

    /// <summary>
    /// Runs for cells with workers, after the resources are collected. A task whose prices could not
    /// be paid this turn makes no progress; one past its deadline fails; otherwise each worker adds
    /// one to its progress.
    /// </summary>
    public void Turn()
    {
        var task = CurrentCellTask;
        if (task == null)
        {
            return;
        }
        foreach (var source in task.Sources.Values)
        {
            if (source.Locked)
            {
                RunEvent(task.NotEnoughResourcesEventId);
                return;
            }
        }
        if (task.DeadlineTurn > 0 && GameContext.Current.Turn >= task.DeadlineTurn)
        {
            EndTask(task, task.FailEventId);
            return;
        }
        task.Progress += WorkersCount;
    }

    /// <summary>
    /// A task that is not endless is done when its progress reaches its complexity.
    /// </summary>
    public void TryToFinishTask()
    {
        var task = CurrentCellTask;
        if (task != null && !task.Endless && task.Complexity > 0 && task.Progress >= task.Complexity)
        {
            EndTask(task, task.FinalEventId);
        }
    }

    /// <summary>
    /// Script entry: gives the cell a task and returns its context.
    /// </summary>
    public CellTaskContext AddTask(CellTask task)
    {
        cell.Tasks.Add(task);
        var taskContext = new CellTaskContext(task, this);
        tasks.Add(taskContext);
        UpdateProductivity();
        NotifySubscribers();
        return taskContext;
    }

    /// <summary>
    /// Script entry: the cell becomes explored and visible, and the map plays the exploring effect.
    /// </summary>
    public void Explore()
    {
        cell.IsExplored = true;
        cell.IsVisible = true;
        AnimateExploring = true;
        if (OnExplored != null)
        {
            OnExplored();
        }
        NotifySubscribers();
    }

    private void EndTask(CellTaskContext task, string eventId)
    {
        foreach (var source in task.Sources)
        {
            ResourceContext.ContextForResource(source.Key).RemoveSource(source.Value);
        }
        tasks.Remove(task);
        cell.Tasks.Remove(task.task);
        // Without a task, only an explored cell without a cult keeps its workers.
        if (!IsExplored || HasCult)
        {
            cell.WorkersCount = 0;
        }
        UpdateProductivity();
        RunEvent(eventId);
        NotifySubscribers();
    }

    private void RunEvent(string eventId)
    {
        if (!string.IsNullOrEmpty(eventId))
        {
            GameContext.Current.RunEvent(eventId, this);
        }
    }
}
