/*
 * Cult entry with availability, event, image, list position, requirement and per-key prices, which
 * start empty.
 */
using System;
using System.Collections.Generic;

public class Cult : Model
{
	public bool Available;
	public string EventId;
	public String ID;
	public string ImageId;
	public string Name;
	public int Position;
	public Dictionary<string, float> Prices;
	public string Requirement;
	public string ShortDescription;

    public Cult()
	{
		Prices = new Dictionary<string, float>();
	}
}
