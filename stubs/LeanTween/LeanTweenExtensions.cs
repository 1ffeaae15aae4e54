// Stand-in for the LeanTween tweening library: the extension methods (LeanMove, LeanMoveSplineLocal) the game calls.
using UnityEngine;

public static class LeanTweenExtensions
{
    public static LTDescr LeanMove(this GameObject gameObject, Vector3 to, float time)
    {
        return LeanTween.move(gameObject, to, time);
    }

    public static LTDescr LeanMove(this Transform transform, Vector3 to, float time)
    {
        return LeanTween.move(transform.gameObject, to, time);
    }

    public static LTDescr LeanMoveSplineLocal(this GameObject gameObject, Vector3[] path, float time)
    {
        return LeanTween.moveSplineLocal(gameObject, path, time);
    }

    public static LTDescr LeanMoveSplineLocal(this Transform transform, Vector3[] path, float time)
    {
        return LeanTween.moveSplineLocal(transform.gameObject, path, time);
    }
}
