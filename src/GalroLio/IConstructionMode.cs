namespace GalroLio
{
    /// <summary>
    /// One of the modes of the construction interaction (placing, moving, conveyors, workplaces,
    /// deconstruction); ConstructionInteractionState switches between them.
    /// </summary>
    public interface IConstructionMode : IState
    {
    }
}
