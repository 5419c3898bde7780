/// <summary>
/// Three kinds of relationship, from friendly through neutral to hostile.
/// </summary>
public enum RelationshipType
{
    Friendly,
    Neutral,
    Hostile
}
