/// <summary>
/// Abstract list source: returns an item by index and the total item count.
/// </summary>
public abstract class ListBank
{
    //declare these so the either need to be overridden or will give warning
    
    //returns the data that needs to be sorted into list
    public abstract object getListContent(int index);
    //returns the length of the total data
    public abstract int getListLength();
}
