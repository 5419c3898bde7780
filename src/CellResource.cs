public class CellResource : Model
{

    /// <summary>
    /// Productivity is per worker; CellView multiplies it by the worker count.
    /// </summary>
    public CellResource(string resourceId, float productivity) : base() {
        ResourceId = resourceId;
        Productivity = productivity;
    }

    public string ResourceId { get; private set; }
    
    public float Productivity { get; set; }

}
