/*
 * Stores the last server position, velocity and time for one object, and places the transform by
 * straight-line extrapolation from them.
 */
using UnityEngine;


public class MovementStateRepresentation : MonoBehaviour
{
    public Vector2 Velocity
    {
        get { return _lastUpdateVelocity; }
    }


    float       _lastUpdateTime;
    Vector2     _lastUpdatePosition;
    Vector2     _lastUpdateVelocity;


    public void UpdateState( float absTime, Vector2 position, Vector2 velocity )
    {
        _lastUpdateTime         = absTime;
        _lastUpdatePosition     = position;
        _lastUpdateVelocity     = velocity;
    }


    public void UpdateState( engineflats.MovableState state )
    {
        var pos = state.Position.Value;
        var vel = state.Velocity.Value;

        // AtTime becomes the reference time that later positions are extrapolated from.
        UpdateState( state.AtTime, new Vector2(pos.X, pos.Y), new Vector2(vel.X, vel.Y) );
    }


    public void DoUpdate( float localAbsoluteTime )
    {
        SetPos2D( PositionAtTime( localAbsoluteTime ) );
    }


    public void SetPos2D( Vector2 pos )
    {
        // The 2D x and y are mapped to world x and z, with height fixed at 0.
        transform.position  = new UnityEngine.Vector3( pos.x, 0, pos.y );
    }


    public Vector2 PositionAtTime( float localAbsoluteTime )
    {
        // Example: position (1,2), velocity (2,0), updated at 10, and asked for 11.5 gives
        // (1,2)+(2,0)*1.5 = (4,2). A time before the update gives a position behind the stored
        // one.
        return _lastUpdatePosition + _lastUpdateVelocity * (localAbsoluteTime - _lastUpdateTime);
    }
}
