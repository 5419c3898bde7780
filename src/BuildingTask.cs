/*
 * Construction task tracking workers and progress toward a building level.
 */
using System;

public class BuildingTask : Model
{
	public int WorkersCount;
	public int Progress;
	public string BuildingLevelId;
	public Source source;

	public BuildingTask() {
		source= new Source(ModelID, "builds");
	}
}
