/*
 * Exposes a save slot's metadata through write-through setters that notify subscribers after each
 * change. The save time is kept in the model as a fixed-width digit string, converted on every get
 * and set, and the same string becomes the save's file name.
 */
using System;

public class SaveContext : Context
{

    public SaveContext(Save s)
    {
        save = s;
    }

    private Save save;

    public int Number
    {
        get { return save.Number; }
        set { save.Number = value; NotifySubscribers(); }
    }

    public bool IsUsed
    {
        get { return save.IsUsed; }
        set { save.IsUsed = value; NotifySubscribers(); }
    }

    public string Name
    {
        get { return save.Name; }
        set { save.Name = value; NotifySubscribers(); }
    }

    public int Turn
    {
        get { return save.Turn; }
        set { save.Turn = value; NotifySubscribers(); }
    }

    public int Population
    {
        get { return save.Population; }
        set { save.Population = value; NotifySubscribers(); }
    }

    public string FirstBonusIcon
    {
        get { return save.FirstBonusIcon; }
        set { save.FirstBonusIcon = value; NotifySubscribers(); }
    }

    public string SecondBonusIcon
    {
        get { return save.SecondBonusIcon; }
        set { save.SecondBonusIcon = value; NotifySubscribers(); }
    }

    public string ThirdBonusIcon
    {
        get { return save.ThirdBonusIcon; }
        set { save.ThirdBonusIcon = value; NotifySubscribers(); }
    }

    public string FourthBonusIcon
    {
        get { return save.FourthBonusIcon; }
        set { save.FourthBonusIcon = value; NotifySubscribers(); }
    }

    public DateTime SaveDateTime
    {
        get { return StringToDateTime(save.SaveDateTime); }
        // Setting the time also overwrites Filename with the same string, so subscribers are
        // notified twice.
        set { save.SaveDateTime = DateTimeToString(value); Filename = save.SaveDateTime; NotifySubscribers(); }
    }

    private string DateTimeToString(DateTime dt)
    {
        // Fourteen digits: year padded to four, then month, day, hour, minute and second padded to
        // two, so hour 9 and minute 5 appear as "0905".
        return string.Format("{0:D4}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
    }

    private DateTime StringToDateTime(string str)
    {
        try
        {
            // Reads fixed positions, so only the first 14 characters matter.
            int year = int.Parse(str.Substring(0, 4));
            int month = int.Parse(str.Substring(4, 2));
            int day = int.Parse(str.Substring(6, 2));
            int hour = int.Parse(str.Substring(8, 2));
            int minute = int.Parse(str.Substring(10, 2));
            int second = int.Parse(str.Substring(12, 2));
            return new DateTime(year, month, day, hour, minute, second);
        }
        catch
        {
            // Any failure, such as a null or short string, non-digits or an impossible date,
            // yields the current local time instead of throwing.
            return DateTime.Now;
        }
    }

    public string SocialIconID
    {
        get
        {
            return save.SocialIconID;
        }
        set
        {
            save.SocialIconID = value;
            NotifySubscribers();
        }
    }

    public string Filename
    {
        get { return save.Filename; }
        set { save.Filename = value; NotifySubscribers(); }
    }

    public override System.Guid ModelID()
    {
        // Not tied to a model identity; returns Guid.Empty.
        return System.Guid.Empty;
    }
}
