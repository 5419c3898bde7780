/*
 * Task placed on a cell: capacity, complexity and progress toward a deadline turn, event ids for
 * finish, failure, cancel and resource shortage, icon and animation ids, and per-key prices and
 * sources.
 */
using System;
using System.Collections.Generic;

public class CellTask : Model
{
	public Boolean CancelableWhenEmpty;
	public int Capacity;
	public int Complexity;
	public int Progress;
	public int DeadlineTurn;
	public bool Endless;
	public string FinalEventId;
	public string FailEventId;
	public string CancelEventId;
	public string NotEnoughResourcesEventId;
	public string TaskIconId;
	public string TaskBackgroundId;
	public string TaskIconExtraText;
	public string WorkerAnimationId;
	public string Description;
	public String SourceTypeId;
	public Dictionary<string, float> Prices;
	public Dictionary<string, Source> Sources;

    public CellTask()
	{
		Sources = new Dictionary<string, Source>();
		Prices = new Dictionary<string, float>();
		// A new task starts with zero progress and complexity and is not endless.
		Progress = 0;
		Complexity = 0;
		Endless = false;
	}
}
