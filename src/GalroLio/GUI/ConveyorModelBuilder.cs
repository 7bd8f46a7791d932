/*
 * Assembles a ConveyorModel from three states of one entity. The belt's own flatbuffer supplies
 * speed and end entity, an optional path state supplies the corner points, and an optional tile
 * transform supplies the position. When an optional state is missing, the builder falls back to a
 * default instead of failing, so it does not depend on those states being present.
 */
using FlatBuffers;

namespace GalroLio.GUI
{
    public class ConveyorModel : IIDOwner
    {
        public readonly uint ID;
        public readonly Coordinate2 Position;        // TileTransformState.fbs
        public readonly Coordinate2[] Points;        // ConveyorPathState.fbs
        public readonly float Speed;                // ConveyorbeltState.fbs
        public readonly uint EndEntity;             // ConveyorbeltState.fbs

        public ConveyorModel(uint id, Coordinate2 position, Coordinate2[] points, float speed, uint endEntity)
        {
            ID = id;
            Position = position;
            Points = points;
            Speed = speed;
            EndEntity = endEntity;
        }

        /// <summary>
        /// Last corner of the path; with no path state this is the default single point at (0, 0).
        /// </summary>
        public Coordinate2 LastSegmentPosition => Points[Points.Length - 1];

        uint IIDOwner.GetID()
        {
            return ID;
        }
    }

    public static class ConveyorModelBuilder
    {
        public static ConveyorModel CreateConveyorModel(uint id, StateSynchronizer stateSync, ByteBuffer buffer)
        {
            // pathState
            Coordinate2[] points = new Coordinate2[1] { new Coordinate2 { X = 0, Y = 0 } };
            // Without a path state, points stays the one-element array at (0, 0) set above, so
            // Points is not empty in that case.
            if (stateSync.TryGetStateOfObject(id, StateType.ConveyorPathStateType, out ByteBuffer pathStateBuffer))
            {
                var pathState = engineflats.ConveyorPathState.GetRootAsConveyorPathState(pathStateBuffer);
                points = new Coordinate2[pathState.CornerCoordinatesLength];

                for (int i = 0; i < points.Length; i++)
                {
                    engineflats.Coordinate2 corner = pathState.CornerCoordinates(i).Value;
                    points[i].X = corner.X;
                    points[i].Y = corner.Y;
                }
            }

            // conveyorbelt
            var config = engineflats.ConveyorbeltState.GetRootAsConveyorbeltState(buffer);

            Coordinate2 pos = new Coordinate2();
            // Without a transform state the position keeps the default value from new
            // Coordinate2().
            if (stateSync.TryGetStateOfObject(id, StateType.TileTransform, out ByteBuffer transformBuffer))
            {
                var transform = engineflats.TileTransformState.GetRootAsTileTransformState(transformBuffer);
                pos.X = transform.Position.Value.X;
                pos.Y = transform.Position.Value.Y;
            }

            return new ConveyorModel(id, pos, points, config.SpeedTilesPerSecond, config.EndEntity);
        }
    }
}
