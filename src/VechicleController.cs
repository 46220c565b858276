/// <summary>
/// A vehicle (tank, helicopter, train); 30 health unless the view sets it.
/// </summary>
public class VechicleController : DestroyableObject
{
    public VechicleController() : base(30)
    {
    }
}
