/// <summary>
/// A concrete subclass of M3UI2DFrame that adds no members.
/// </summary>
public class M3Dummy:M3UI2DFrame {}
