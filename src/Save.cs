/*
 * One save slot, ordered by its Number. A new slot is marked unused.
 */
using System;

public class Save : IComparable<Save>
{
    public int Number; 
    public bool IsUsed;
    public string Name;
    public int Turn;
    public int Population;
    public string FirstBonusIcon;
    public string SecondBonusIcon;
    public string ThirdBonusIcon;
    public string FourthBonusIcon;
    public string SaveDateTime;
    public string SocialIconID;
    public string Filename;

    public Save(int i)
    {
        Number = i;
        IsUsed = false;

    }

    /// <summary>
    /// Sorting a list of saves puts them in slot number order.
    /// </summary>
    public int CompareTo(Save other)
    {
        return Number.CompareTo(other.Number);
    }
}
