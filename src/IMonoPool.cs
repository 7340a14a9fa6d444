/// <summary>
/// A pool that pooled objects (MonoPoolObject) go back to.
/// </summary>
public interface IMonoPool
{
    void ReturnObject(MonoPoolObject pooledObj);
}
