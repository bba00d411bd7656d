/// <summary>
/// Holds one value of type T and raises Updated with the new value only when SetValue receives a
/// value that differs by object.Equals. Repeated equal values are ignored. The stored value starts
/// as default(T), or as the constructor argument, and setting it in the constructor does not raise
/// Updated.
/// </summary>
public class CommandActionPropertyMonitor<T> where T : new()
{
    /// <summary>
    /// Called when SetValue receives a value that differs from the current one.
    /// </summary>
    public System.Action<T> Updated;

    /// <summary>
    /// Do NOT set this directly!  This value should be set exclusively during OnPropertyValueChanged, because
    /// standard property set implementations cannot pass a new value.
    /// 
    /// Instead, SerializedProperty itself must create and set fields appropriately within that method.  This 
    /// action can then copy that value into this object for validation checks.
    /// </summary>
    private T currentValue = default(T);

    public CommandActionPropertyMonitor() { }
    public CommandActionPropertyMonitor(T value) 
    {
        this.currentValue = value;
    }

    public void SetValue(T value)
    {
        // object.Equals copes with null on either side. Value types are boxed and compared with
        // their own Equals, so equal structs count as unchanged.
        if (object.Equals(currentValue, value))
        {
            return;
        }
        
        // The value is stored before Updated runs, so a handler that calls GetValue already sees
        // the new value.
        currentValue = value;

        if (Updated != null)
        {
            Updated(currentValue);
        }
    }

    /// <summary>
    /// Retrieve the latest value of type T as managed by this class.  
    /// 
    /// IMPORTANT!  Remember that not all Property types express changes on every draw.  This managed value is assigned as the result
    /// of changes, not simply a value draw.
    /// </summary>
    public T GetValue()
    {
        return currentValue;
    }
}
