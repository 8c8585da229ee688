/*
 * Traces a curve whose x moves at a constant rate and whose y follows a smooth bump, mirrored by
 * the signs given to the constructor. The base Curve supplies the wrapping parameter and calls
 * Evaluate with it.
 */
using UnityEngine;
using Utilities.Curves;

public class SineWave : Curve
{
    private float _directionX;
    private float _directionY;
    public SineWave(float directionX, float directionY, float phase = 0f, float delta = 0.01f): base(phase, delta)
    {
        // Only the sign is kept, so any positive value becomes 1; Unity's Mathf.Sign also gives 1
        // for zero.
        _directionX = Mathf.Sign(directionX);
        _directionY = Mathf.Sign(directionY);
    }

    public override Vector2 Direction
    {
        get { return new Vector2(_directionX, _directionY); }
    }

    public override Vector3 Evaluate(float t)
    {
        var s = StepDerivative(1f, 1.6f, 3f, t);
        return new Vector3(_directionX * t, _directionY * s);
    }

    private float StepDerivative(float scale, float offset, float steepness, float t)
    {
        // Derivative of a logistic step, peaking at t equal to offset; with steepness 3, t=0 gives
        // about 0.024 and t=1 about 0.37.
        var d = Mathf.Exp(steepness * (t - offset));
        return scale * steepness * d / Mathf.Pow(d + 1f, 2f);
    }
}
