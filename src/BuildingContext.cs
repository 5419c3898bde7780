using System;
using System.Collections.Generic;

/// <summary>
/// View-model over one building and its current level. Every instance registers by ID in a static
/// table, which also resolves level ids.
/// </summary>
public class BuildingContext : Context, IComparable<BuildingContext>
{
    private Building building;
    private static Dictionary<string, BuildingContext> allBuildings = new Dictionary<string, BuildingContext>();

    public BuildingContext(Building b)
    {
        building = b;
        // A duplicate building ID throws until Flush is called.
        allBuildings.Add(b.ID, this);
    }

    public static void Flush()
    {
        allBuildings.Clear();
    }

    public static BuildingLevel GetLevel(string levelId)
    {
        var b = GetBuildingForLevel(levelId);
        return b == null ? null : b.building.Levels.Find(l => l.ID == levelId);
    }

    public static BuildingContext GetBuildingForLevel(string levelId)
    {
        foreach (var b in allBuildings.Values)
        {
            if (b.building.Levels.Exists(l => l.ID == levelId))
            {
                return b;
            }
        }
        return null;
    }

    public override Guid ModelID()
    {
        return building.ModelID;
    }

    /// <summary>
    /// The level to build next; once all are built, the last one.
    /// </summary>
    private BuildingLevel Level
    {
        get { return building.Levels[CurrentLevel]; }
    }

    public string ID
    {
        get { return building.ID; }
    }

    public string Name
    {
        get { return building.Name; }
    }

    public string Description
    {
        get { return building.Description; }
    }

    public string ImageId
    {
        get { return building.ImageId; }
    }

    public int X
    {
        get { return building.X; }
    }

    /// <summary>
    /// Column-major position over three rows from 1-based X and Y, as for techs.
    /// </summary>
    public int Index
    {
        get { return building.Y - 1 + (building.X - 1) * 3; }
    }

    public List<string> Arrows
    {
        get { return building.Arrows; }
    }

    public Dictionary<string, object> InitializationMap
    {
        get { return building.InitializationMap; }
    }

    public int LevelsCount
    {
        get { return building.Levels.Count; }
    }

    /// <summary>
    /// The index of the level to build next, which is also the number of levels built before it.
    /// </summary>
    public int CurrentLevel
    {
        get { return building.CurrentLevel; }
    }

    public List<string> Cells
    {
        get { return Level.Cells; }
    }

    public float Price
    {
        get { return Level.Price; }
    }

    public int Complexity
    {
        get { return Level.Complexity; }
    }

    public string BonusDescription
    {
        get { return Level.BonusDescription; }
    }

    public List<string> RequiredTechs
    {
        get { return Level.RequiredTechs; }
    }

    public List<string> RequiredBuildings
    {
        get { return Level.RequiredBuildings; }
    }

    public bool IsRequiredEvent
    {
        get { return Level.IsRequiredEvent; }
    }

    public string RequiredText
    {
        get { return Level.RequiredText; }
    }

    public bool Builded
    {
        get { return Level.Builded; }
    }

    public bool AllLevelsBuilded
    {
        get { return building.Levels.TrueForAll(l => l.Builded); }
    }

    public bool IsOnProgress
    {
        get
        {
            var current = GameContext.Current.CurrentBuilding;
            return current != null && current.Building == this;
        }
    }

    public bool AllTechsExplored
    {
        get { return RequiredTechs.TrueForAll(id => GameContext.Current.Techs[id].Explored); }
    }

    /// <summary>
    /// The requirements name levels, not buildings.
    /// </summary>
    public bool AllBuildingsBuilded
    {
        get { return RequiredBuildings.TrueForAll(id => GetLevel(id).Builded); }
    }

    public bool AllCellsExplored
    {
        get
        {
            return Cells.TrueForAll(id =>
            {
                var cell = GameContext.Current.FindCell(id);
                return cell == null || cell.IsExplored;
            });
        }
    }

    private bool AnyCellWithCult
    {
        get
        {
            return Cells.Exists(id =>
            {
                var cell = GameContext.Current.FindCell(id);
                return cell != null && cell.HasCult;
            });
        }
    }

    /// <summary>
    /// Buildable when nothing else is being built and the level's techs, levels, event, cells and
    /// cult control all allow it; the same order the building tooltip checks them in.
    /// </summary>
    public bool CanBeBuilded
    {
        get
        {
            return !Builded && GameContext.Current.CurrentBuilding == null && AllTechsExplored
                && AllBuildingsBuilded && !IsRequiredEvent && AllCellsExplored && !AnyCellWithCult;
        }
    }

    public bool Build()
    {
        if (!CanBeBuilded)
        {
            return false;
        }
        GameContext.Current.StartBuilding(Level);
        NotifySubscribers();
        return true;
    }

    public void Cancel()
    {
        if (!IsOnProgress)
        {
            return;
        }
        GameContext.Current.CancelCurrentBuilding();
        NotifySubscribers();
    }

    /// <summary>
    /// Moves on after the current level is built; the last level stays current.
    /// </summary>
    public void NextLevel()
    {
        if (building.CurrentLevel < LevelsCount - 1)
        {
            building.CurrentLevel++;
        }
        NotifySubscribers();
    }

    public int CompareTo(BuildingContext other)
    {
        return Index.CompareTo(other.Index);
    }
}
