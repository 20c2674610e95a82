/// <summary>
/// Holds two strings as one immutable value and offers factories that build a pair from a single
/// string. Every static Create method, Create01 through Create34, passes its one argument to the
/// constructor as both First and Second, so each result has equal halves. Only the public
/// constructor lets the two halves differ. Because the struct and both fields are readonly, a pair
/// cannot change after construction, so a new pair must be made instead.
/// </summary>
public readonly struct StringPair
{
    /// <summary>
    /// Set once in the constructor; a default-initialized StringPair, such as an array element or
    /// default(StringPair), leaves it null because no constructor runs.
    /// </summary>
    public readonly string First;
    /// <summary>
    /// After any Create call this refers to the same string instance as First, so comparing the two
    /// by reference gives true.
    /// </summary>
    public readonly string Second;
    /// <summary>
    /// The SpecialName attribute only flags the member for tools or compilers that look for it; it
    /// does not change the value returned, and the same holds for every Create method below.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create01(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create02(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create03(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create04(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create05(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create06(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create07(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create08(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create09(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create10(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create11(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create12(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create13(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create14(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create15(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create16(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create17(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create18(string text) {
        return new StringPair(text, text);
    }
    /// <summary>
    /// This is the only place the fields are assigned; it stores the arguments as given with no
    /// null check or comparison, so callers that need different halves must call it directly rather
    /// than a Create method.
    /// </summary>
    public StringPair(string first, string second) {
        First = first;
        Second = second;
    }
    /// <summary>
    /// Sitting after the constructor changes nothing: Create19 behaves exactly like the factories
    /// declared before it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create19(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create20(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create21(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create22(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create23(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create24(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create25(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create26(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create27(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create28(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create29(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create30(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create31(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create32(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create33(string text) {
        return new StringPair(text, text);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringPair Create34(string text) {
        return new StringPair(text, text);
    }
}
