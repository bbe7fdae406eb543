/// <summary>
/// Fixed-size ring that keeps the most recent Length items. Add writes at nextFree and wraps
/// around, overwriting the oldest item. EffectiveLength counts filled slots up to Length, and Clear
/// only resets that count.
/// </summary>
public class CircularBuffer<T> {
    private T[] buffer;
    private int nextFree;
    private int effectiveLength;

    public CircularBuffer(int length) {
        buffer = new T[length];
        nextFree = 0;
        effectiveLength = 0;
    }

    public int Length {
        get {
            return buffer.Length;
        }
    }

    public int EffectiveLength {
        get {
            return effectiveLength;
        }
    }

    public void Clear() {
        effectiveLength = 0;
    }

    public void Add(T o) {
        buffer[nextFree] = o;
        nextFree = (nextFree + 1) % buffer.Length;
        effectiveLength = UnityEngine.Mathf.Min(effectiveLength + 1, Length);
    }

    public T GetTop() {
        return GetValue(0);
    }

    public T GetBottom() {
        return GetValue(-1);
    }

    public T GetValue(int index) {
        // Index 0 is the newest: with length 5, after three adds nextFree is 3 and (3+10-1)%5 = 2.
        return buffer[(nextFree - index + 2*buffer.Length - 1) % buffer.Length];
    }
}
