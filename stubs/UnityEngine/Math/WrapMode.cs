// Stand-in for Unity's WrapMode (engine math): real math, no engine.
namespace UnityEngine
{
    // What a curve (or animation) does outside its time range.
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }
}
