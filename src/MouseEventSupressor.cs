/*
 * Reaches Unity's internal SendMouseEvents class by reflection. At Start it binds and calls the
 * static SetMouseMoved, then empties the static m_CurrentHit array. Update calls SetMouseMoved
 * every frame once it is bound.
 */
using System.Reflection;
using UnityEngine;

public class MouseEventSupressor : MonoBehaviour
{
    System.Action SetMouseMoved;
    void Init()
    {
        Assembly assembly = typeof(MonoBehaviour).Assembly;
        System.Type type = assembly.GetType("UnityEngine.SendMouseEvents");

        BindingFlags prof = BindingFlags.Static | BindingFlags.NonPublic;
        SetMouseMoved = (System.Action)ReflectionGetter
            .MakeMethod(type, "SetMouseMoved", typeof(System.Action), prof);

        if (SetMouseMoved != null)
        {
            SetMouseMoved();
        }

        FieldInfo currentHitProp = type.GetField("m_CurrentHit", prof);
        // The field is replaced with a zero-length array of its own element type.
        currentHitProp.SetValue(null, System.Array.CreateInstance(
            currentHitProp.FieldType.GetElementType(), 0));
    }


    void Start()
    {
        Init();
    }

    void Update()
    {
        if (SetMouseMoved != null)
        {
            SetMouseMoved();
        }
    }

} // End Class
