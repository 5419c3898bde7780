/*
 * Direction entry holding one message for exploring and one for control.
 */
using System;

public class Direction: Model
{
    public String ID;
    public String ExploreMessage;
    public String ControlMessage;
}
