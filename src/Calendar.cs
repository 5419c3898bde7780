/*
 * Builds one shared turn-to-year dictionary from Config.LoadTurnAndYearMap the first time Current
 * is read, and returns that same dictionary afterwards. A turn that appears twice in the loaded
 * data makes Dictionary.Add throw while building it.
 */
using System.Collections.Generic;

public class Calendar : Model
{
    private static Calendar _calendar;

    private Dictionary<int, int> map;

    private Calendar()
    {
        map = new Dictionary<int, int>();
        var turns = Config.LoadTurnAndYearMap();
        foreach (var item in turns)
        {
            map.Add(item.Turn, item.Year);
        }
    }

    public static Dictionary<int, int> Current
    {
        get
        {
            if (_calendar == null)
            {
                _calendar = new Calendar();
            }
            return _calendar.map;
        }
    }
}

public class CalendarTurn
{
    public int Turn;
    public int Year;
}
