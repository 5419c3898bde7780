/// <summary>
/// A selectable start bonus laid out on a grid.
/// </summary>
public class StartBonus
{

	public string ID;					//id для bonus_model.json
	public string Name;					//т.е. item_name
	public string Description;			//т.е. item_desc
	public string EventID;
    public string ImageID;
	public string IconID;
    /// <summary>
    /// Column and Row are grid positions from 0 to 2.
    /// </summary>
    public int	Column;					//0->1->2, for positioning
    public int	Row;					//0->1->2
	public bool Selected;
}
