/// <summary>
/// A callback that Invoker calls after a delay.
/// </summary>
public delegate void Invokable();
