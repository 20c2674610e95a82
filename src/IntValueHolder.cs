/// <summary>
/// Holds one int that a large set of interchangeable accessor methods and the Value property all
/// read and write, with no logic beyond plain assignment and return. Every SetValue method copies
/// its argument into the single private field, and every GetValue method returns that field.
/// Because nothing else is stored, the methods don't depend on each other or on the order they are
/// called in, except that the latest write wins. For example, SetValue3(7) followed by GetValue41()
/// returns 7, and a later Value = 2 makes GetValue41() return 2. Until any setter runs, every
/// getter returns the int default of 0.
/// </summary>
public class IntValueHolder : ValueHolderBase
{

    /// <summary>
    /// Sole state of the instance, shared by every accessor below, so a write through any one of
    /// them is seen by all the others. Nothing else in the class assigns it.
    /// </summary>
    private int storedValue;

    /// <summary>
    /// SpecialName only sets a metadata flag that tools and compilers may read. It doesn't change
    /// what the method body does, so this setter behaves like an ordinary public method.
    /// </summary>
    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue1( int newValue)
    {
        // Overwrites the previous value with no check or transformation. Any int is kept exactly
        // as given, including negatives, zero and int.MinValue, and no arithmetic is done, so
        // nothing can overflow.
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue2( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue3( int newValue)
    {
        storedValue = newValue;
    }

    /// <summary>
    /// First getter in the class. On a fresh instance it returns 0, because the constructor never
    /// assigns the field.
    /// </summary>
    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue1( )
    {
        // Reads the field without changing it, so repeated calls return the same number until some
        // setter or the Value property writes again.
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue4( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue2( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue3( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue4( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue5( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue6( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue7( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue5( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue8( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue9( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue10( int newValue)
    {
        storedValue = newValue;
    }

    /// <summary>
    /// Setters placed one after another, like this one and its neighbours, have no cumulative
    /// effect. After SetValue10(4) then SetValue11(9), the field holds 9 and the 4 is gone.
    /// </summary>
    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue11( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue6( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue7( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue8( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue12( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue9( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue10( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue11( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue13( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue12( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue14( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue13( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue14( )
    {
        return storedValue;
    }

    /// <summary>
    /// Another block of consecutive setters. Calling SetValue15 through SetValue19 in sequence with
    /// 1, 2, 3, 4, 5 leaves only 5 stored, because each call replaces the last.
    /// </summary>
    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue15( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue16( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue17( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue18( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue19( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue15( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue16( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue20( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue17( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue21( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue22( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue18( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue23( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue24( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue19( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue25( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue26( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue20( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue21( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue22( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue27( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue28( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue29( int newValue)
    {
        storedValue = newValue;
    }

    /// <summary>
    /// Getters in this run return identical results at any given moment, since they read the same
    /// field. Swapping one for another in calling code doesn't change the outcome.
    /// </summary>
    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue23( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue24( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue25( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue26( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue27( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue28( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue29( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue30( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue30( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue31( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue31( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue32( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue33( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue34( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue35( int newValue)
    {
        storedValue = newValue;
    }

    /// <summary>
    /// The body is empty, so construction only runs the implicit parameterless base constructor of
    /// ValueHolderBase and leaves the field at 0. The C# language requires that base constructor to
    /// be accessible here.
    /// </summary>
    public IntValueHolder( )
    {
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue32( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue36( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue33( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue34( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue35( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue36( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue37( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue37( )
    {
        return storedValue;
    }

    /// <summary>
    /// Uses the same field as the named methods, so property access and method calls can be mixed
    /// freely. SetValue36(12) makes Value read 12, and Value = 12 makes GetValue32() return 12.
    /// </summary>
    public int Value
    {
        get
        {
            return storedValue;
        }
        // Like every SetValue method, this setter stores the incoming value unchecked. Assigning
        // Value = -1 leaves -1 for all getters to return.
        set
        {
            storedValue = value;
        }
    }

    /// <summary>
    /// GetValue38 through GetValue43 form one contiguous run of readers. Each returns whatever the
    /// most recent write stored, or 0 if nothing has been written.
    /// </summary>
    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue38( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue39( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue40( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue41( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue42( )
    {
        return storedValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue43( )
    {
        return storedValue;
    }

    /// <summary>
    /// One of the last setters in the class. It still replaces the same field, so it overrides
    /// earlier writes made through any other setter or the property.
    /// </summary>
    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue38( int newValue)
    {
        storedValue = newValue;
    }

    [System. Runtime. CompilerServices. SpecialName]
    public void SetValue39( int newValue)
    {
        storedValue = newValue;
    }

    /// <summary>
    /// Final getter in the class. It returns the value written by whichever setter or property
    /// assignment ran most recently. For example, SetValue39(21) followed by GetValue44() yields
    /// 21.
    /// </summary>
    [System. Runtime. CompilerServices. SpecialName]
    public int GetValue44( )
    {
        return storedValue;
    }
}
