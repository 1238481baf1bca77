using UnityEngine;

/// <summary>
/// Class code for the rev counter so the needle
/// rotates to the amount of rev counter passed.
/// </summary>
public class RevCounterDisplay : MonoBehaviour
{
    public float _revCount;

    //The needle in the rev counter graphic
    public GameObject RevCounterNeedle;

    //The centre point of the rev counter
    public GameObject CentrePoint;

    [Range(0, 8000)]
    public float RevCount = 0;
    //The previous rev count
    private float _previousRev;

    //The current rev count
    private float _newRev;

    //The angle for the rev count 
    private float _previousAngle;
    private float _newAngle;

    //Direction. Positive is clockwise and negative is anti-clockwise.
    private float dir;

    //How much to divide the angle by
    public float Divisor;

    private void Awake()
    {
        //Set the centre point of rotation on the needle
        CentrePoint.transform.position = gameObject.GetComponent<Renderer>().bounds.center;
        // Seeding the previous value stops the first frame from turning the needle by the whole
        // starting RevCount.
        _previousRev = RevCount;
    }

    /// <summary>
    /// Takes the rev count to display on the styled rev counter
    /// </summary>
    public void SetNeedleAngle()
    {
        _newRev = RevCount;
        // This is the rev change since last frame, e.g. 3000 to 3500 gives 500.
        _newAngle = _newRev - _previousRev;

        dir = _newAngle - _previousAngle;

        UpdateRevCounterPos();

        _previousRev = _newRev;
    }

    /// <summary>
    /// Updates the rev count needle to match number provided to script.
    /// </summary>
    private void UpdateRevCounterPos()
    {
        // The needle turns incrementally by -dir / Divisor degrees each frame, e.g. 500 with
        // Divisor 25 gives -20. Divisor must not be zero.
        RevCounterNeedle.transform.RotateAround(CentrePoint.transform.position, Vector3.forward, -dir / Divisor);
    }

    private void Update()
    {
        SetNeedleAngle();
    }
}
