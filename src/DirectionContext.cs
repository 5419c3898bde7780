using System;

/// <summary>
/// Read-only wrapper over a Direction. There are no setters, so it never notifies subscribers
/// itself.
/// </summary>
public class DirectionContext: Context
{
    private Direction dir;

    public DirectionContext(Direction d)
    {
        dir = d;
    }

    public override Guid ModelID()
    {
        return dir.ModelID;
    }

    public string ID // (Обязательное) Идентификатор.
    {
        get
        {
            return dir.ID;
        }
    }

    public string ExploreMessage //(Не обязательное) Текст, который печатается при клике на направлении.
    {

        get
        {
            return dir.ExploreMessage;
        }
    }
    public string ControlMessage //(Не обязательное) Текст, который печатается при клике на направлении с включённым контролем.
    {
        get
        {
            return dir.ControlMessage;
        }
    }
}
