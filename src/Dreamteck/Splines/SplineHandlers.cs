/*
 * Declares two delegate types that take no arguments and return nothing, so any such method can be
 * bound to either.
 */
namespace Dreamteck.Splines
{
    public delegate void EmptySplineHandler();

    public delegate void SplineReachHandler();
}
