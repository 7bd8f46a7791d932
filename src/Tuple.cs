/// <summary>
/// Mutable pair holding two values of any types, set together by its constructor.
/// </summary>
public struct Tuple<T, G>
{
    public T val1;
    public G val2;

    public Tuple(T val1, G val2)
    {
        this.val1 = val1;
        this.val2 = val2;
    }
}
