/// <summary>
/// Unity asset holding an array of names and an array of angles, both empty by default.
/// </summary>
public class BulletBehitHolder : UnityEngine.ScriptableObject
{
    public string[] contentNames = new string[0];
    public float[] contentAngles = new float[0];
}
