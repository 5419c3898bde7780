/*
 * One producer or consumer of a resource, tied to an owner ID and a source type ID.
 */
using System;

public class Source : Model
{
    public Guid SourceID;

    public string SourceTypeId;
    public float ProdBuff;
    public float ConsBuff;
    public float Consumption;
    public float Production;
    public float GlobalProdBuff;
    public float GlobalConsBuff;

    public Source(Guid sourceId, string typeId) : base()
    {
        SourceID = sourceId;
        SourceTypeId = typeId;

        // The buff multipliers start at 1, which leaves amounts unchanged, and production and
        // consumption start at 0.
        ProdBuff = ConsBuff = GlobalProdBuff = GlobalConsBuff = 1.0f;
        Consumption = Production = 0;
    }
    
    public SourceType SourceType
    {
        get {
            // Looked up on each access, so an unknown ID throws here.
            return global::SourceType.GetByID(SourceTypeId);
        }
    }
}
