/// <summary>
/// Wraps a struct in a class so it can be shared by reference.
/// </summary>
public class StructPointer<T> where T: struct {
    public T Value;

    public StructPointer(T v) {
        Value = v;
    }
}
