/// <summary>
/// Holds string constants for platform names, movement action identifiers and input implementation
/// keys; the two MinoLixDef values are the same keys that the role and camera agent classes are
/// registered under.
/// </summary>
public class PlatFormType
{
    public static string Mouse = "Mouse";
    public static string VR = "VR";
}

public class SRActionDef
{
    public const string IDEL = "IDLE";
    public const string FORWARD = "FORWARD";
    public const string BACK = "BACK";
    public const string LEFT = "LEFT";
    public const string RIGHT = "RIGHT";
    public const string UP = "UP";
    public const string DOWN = "DOWN";
    public const string LEFTANDFORWARD = "LEFTANDFORWARD";
    public const string RIGHTANDFORWARD = "RIGHTANDFORWARD";
    public const string LEFTANDBACK = "LEFTANDBACK";
    public const string RIGHTANDBACK = "RIGHTBACK";
}

public class MinoLixDef
{
    public const string Default = "SRUnityInput";
    public const string BRARIBEX = "BraribexViveInput";
}
