/*
 * Static description of a cell kind with name, worker visuals and sound.
 */
using System;

public class CellType
{
    public String ID;
    public String Name;
    public String WorkerBackground;
    public String WorkerAnimation;
    public String Sound;
}
