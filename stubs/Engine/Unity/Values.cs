// Stand-in for Unity's value types and attributes (UnityEngine): Color, Vector2, Vector3, Rect, LayerMask,
// KeyCode, and the editor attributes the scripts carry (only RequireComponent acts, in AddComponent).
using System;

namespace UnityEngine
{
    public record struct Color(float r, float g, float b, float a)
    {
        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color clear => new Color(0, 0, 0, 0);
    }

    public record struct Vector2(float x, float y);

    /// <summary>
    /// Equality is exact, field by field, as for any record struct; Unity's Vector3 == also counts
    /// vectors a tiny distance apart as equal.
    /// </summary>
    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public record struct Rect(float x, float y, float width, float height);

    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        // The project's layers, each with its own index below 32; -1 for an unknown name.
        public static int NameToLayer(string layerName) => layerName switch
        {
            "Default" => 0,
            "UI" => 5,
            "UI_Second" => 8,
            "UI_Third" => 9,
            "UI_Fourth" => 10,
            "UI_Alert" => 11,
            _ => -1,
        };
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type required;

        public RequireComponent(Type requiredComponent)
        {
            required = requiredComponent;
        }
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
