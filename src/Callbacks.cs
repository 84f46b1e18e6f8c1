/// <summary>
/// Declares delegate families grouped by return type (void, bool, string and BaseUnit), each
/// overloaded by the number of type parameters, which C# allows because generic arity tells the
/// names apart. The four-parameter Callback is the odd one: its first and third arguments are
/// passed by ref, so a handler can replace the caller's variables. AudioComponentListener receives
/// a component together with its event.
/// </summary>
public delegate void AudioComponentListener(AudioComponent component, AudioComponentEvent componentEvent);

public delegate BaseUnit BaseUnitCallback();
public delegate BaseUnit BaseUnitCallback<T>(T first);
public delegate BaseUnit BaseUnitCallback<T, U>(T first, U second);
public delegate BaseUnit BaseUnitCallback<T, U, V>(T first, U second, V third);

public delegate bool BooleanCallback();
public delegate bool BooleanCallback<T>(T first);
public delegate bool BooleanCallback<T, U>(T first, U second);
public delegate bool BooleanCallback<T, U, V>(T first, U second, V third);
public delegate bool BooleanCallback<T, U, V, W>(T first, U second, V third, W fourth);
public delegate bool BooleanCallback<T, U, V, W, X>(T first, U second, V third, W fourth, X fifth);

public delegate void Callback();
public delegate void Callback<T>(T first);
public delegate void Callback<T, U>(T first, U second);
public delegate void Callback<T, U, V>(T first, U second, V third);
public delegate void Callback<T, U, V, W>(ref T first, U second, ref V third, W fourth);

public delegate string StringCallback();
public delegate string StringCallback<T>(T first);
public delegate string StringCallback<T, U>(T first, U second);
public delegate string StringCallback<T, U, V>(T first, U second, V third);
