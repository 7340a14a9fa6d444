/// <summary>
/// Holds one illness type for list rows and tells whether it has been discovered.
/// </summary>
public class IllnessListData
{
    public IllnessType IllnessType;

    public IllnessListData(IllnessType illnessType)
    {
        this.IllnessType = illnessType;
    }

    public bool IsVisible()
    {
        bool discovered = IllnessManager.IsIllnessDiscovered(IllnessType);
        return discovered;
    }
}
