/// <summary>
/// The world UI shown over a prop.
/// </summary>
public interface IPropUIController : IGridItemUIController
{
    void UpdateBinReachability(bool isUnreachable);
}
