/*
 * Loads the game's data by reading JSON text assets under Resources/config and deserializing them
 * with Newtonsoft. Read builds the asset path, LoadList parses a JSON array into a list and Load
 * parses a single object of any type. Each named loader passes a fixed asset name to LoadList,
 * LoadMap looks under maps/, and LoadSourceTypes pushes every parsed entry into the SourceType
 * registry. Nothing is cached, so each call reads and parses its asset again.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reads the game's data from the JSON text assets in Resources/config.
/// </summary>
public static class Config
{
    private static string Read(string name)
    {
        // Resources.Load gives null for an asset that is not there, so a wrong name throws here
        // when text is read.
        return Resources.Load<TextAsset>("config/" + name).text;
    }

    private static List<T> LoadList<T>(string name)
    {
        return JsonConvert.DeserializeObject<List<T>>(Read(name));
    }

    public static T Load<T>(string name)
    {
        return JsonConvert.DeserializeObject<T>(Read(name));
    }

    public static List<StartBonus> LoadBonuses()
    {
        return LoadList<StartBonus>("bonus_model");
    }

    public static List<Resource> LoadResources()
    {
        return LoadList<Resource>("resources");
    }

    public static List<TribeCult> LoadTribeCults()
    {
        return LoadList<TribeCult>("tribe_cults");
    }

    public static List<CultResource> LoadCultResources()
    {
        return LoadList<CultResource>("cult_resources");
    }

    public static List<Tech> LoadTechs()
    {
        return LoadList<Tech>("techs");
    }

    public static List<Cult> LoadCults()
    {
        return LoadList<Cult>("cults");
    }

    public static List<Building> LoadBuildings()
    {
        return LoadList<Building>("buildings");
    }

    public static List<Direction> LoadDirections()
    {
        return LoadList<Direction>("directions");
    }

    public static List<CellType> LoadCellTypes()
    {
        return LoadList<CellType>("cell_types");
    }

    public static Map LoadMap(string name)
    {
        return Load<Map>("maps/" + name);
    }

    public static List<AuthorsElement> LoadAuthors()
    {
        return LoadList<AuthorsElement>("authors");
    }

    public static List<CalendarTurn> LoadTurnAndYearMap()
    {
        return LoadList<CalendarTurn>("calendar");
    }

    /// <summary>
    /// Fills the SourceType registry.
    /// </summary>
    public static void LoadSourceTypes()
    {
        foreach (var st in LoadList<STConfig>("source_types"))
        {
            SourceType.Add(st.ID, st.Description, st.OrderId);
        }
    }
}
