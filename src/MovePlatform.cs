/*
 * Holds a Rigidbody2D on the straight segment between two marker objects. Each physics step
 * projects the body onto that line. At either end, the body is clamped and any velocity pointing
 * further out is removed, so only motion back along the track survives. forwardNormal and
 * distanceFromStart are exposed for other scripts.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Rigidbody2D))]
public class MovePlatform : MonoBehaviour
{
  Vector2 StartPoint;
  Vector2 EndPoint;
  public Vector2 forwardNormal {get; private set;}
  private float distanceStartToEnd;
  public float distanceFromStart {get; private set;}
  private Rigidbody2D rb2d;

  public UnityEvent OnPlatformReachFinalDestination;

  void Start()
  {
    // Requires the hierarchy parent, then child 1, then children 0 and 1, as start and end; the
    // positions are read only once, at Start.
    StartPoint = transform.parent.GetChild(1).GetChild(0).position;
    EndPoint = transform.parent.GetChild(1).GetChild(1).position;
    rb2d = GetComponent<Rigidbody2D>();

    Vector2 fromStartToEnd = EndPoint - StartPoint;
    distanceStartToEnd = fromStartToEnd.magnitude;
    forwardNormal = fromStartToEnd.normalized;

    distanceFromStart = 0.0f;
  }
  void FixedUpdate()
  {
    Vector2 fromStartToObject = rb2d.position - StartPoint;
    // Signed distance along the track: with start (0,0), end (4,0) and the body at (1,3), this
    // gives 1, and the body is snapped to (1,0); in between the ends only the position is
    // projected, not the velocity.
    distanceFromStart = Vector2.Dot(forwardNormal, fromStartToObject);

    if (distanceFromStart > 0 && distanceFromStart < distanceStartToEnd)
    {
      rb2d.position = distanceFromStart * forwardNormal + StartPoint;
    }
    else if (distanceFromStart <= 0)
    {
      distanceFromStart = 0;
      rb2d.position = StartPoint;
      // At the start, only forward speed is kept: a velocity of (-2,1) with forward (1,0) stops
      // the body, while (3,1) becomes (3,0).
      float velocityMult = Vector2.Dot(rb2d.velocity, forwardNormal);
      if (velocityMult < 0)
      {
        velocityMult = 0;
      }
      rb2d.velocity = forwardNormal * velocityMult;
    }
    else if (distanceFromStart >= distanceStartToEnd)
    {
      distanceFromStart = distanceStartToEnd;
      rb2d.position = EndPoint;
      // The sign is flipped here, so at the end only velocity heading back toward the start
      // survives.
      float velocityMult = -Vector2.Dot(rb2d.velocity, forwardNormal);
      if (velocityMult < 0)
      {
        velocityMult = 0;
      }
      rb2d.velocity = forwardNormal * - velocityMult;
    }
  }
}
