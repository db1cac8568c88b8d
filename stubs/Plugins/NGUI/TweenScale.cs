// Stand-in for the NGUI plug-in's TweenScale: PlayForward/PlayReverse move the local scale from 'from' to one (or back) over a second of scaled time.
using UnityEngine;

public class TweenScale : MonoBehaviour
{
    public Vector3 from = Vector3.one;

    float factor;
    int direction;

    public void PlayForward() { Play(1); }
    public void PlayReverse() { Play(-1); }

    void Play(int dir)
    {
        direction = dir;
        enabled = true;
    }

    void Update()
    {
        if (direction == 0) return;
        factor += direction * Time.deltaTime;
        Apply();
    }

    void Apply()
    {
        factor = Mathf.Clamp01(factor);
        transform.localScale = Vector3.Lerp(from, Vector3.one, factor);
        if ((direction > 0 && factor >= 1f) || (direction < 0 && factor <= 0f)) direction = 0;
    }
}
