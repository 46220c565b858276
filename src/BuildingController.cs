/// <summary>
/// A building (house, tower base); 60 health unless the view sets it.
/// </summary>
public class BuildingController : DestroyableObject
{
    public BuildingController() : base(60)
    {
    }
}
