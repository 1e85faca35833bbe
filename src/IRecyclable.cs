/// <summary>
/// Contract for objects that report validity and can be destroyed through Destory.
/// </summary>
public interface IRecyclable
{
    bool IsValid { get; }

    void Destory();
}
