using System.Collections.Generic;
using UnityEngine;
using System.IO;
using Debug = UnityEngine.Debug;
using System;

public static class CarrotHelper
{
    #region Numbers
    /// <summary>
    /// Maps vergleichsWert linearly from the range vonWert..bisWert onto 0..1, clamped at both
    /// ends. Example: von 2, bis 6, value 3 gives 0.25.
    /// </summary>
    public static float faktorAusProzentualenAnteilen(float vonWert, float bisWert, float vergleichsWert)
    {
        if (vergleichsWert < vonWert) return 0;
        if (vergleichsWert > bisWert) return 1;

        // This guards against division by zero. With vonWert equal to bisWert, a value equal to
        // both returns 1.
        if (bisWert - vonWert == 0)
            return 1;
        
        float faktor = (vergleichsWert - vonWert) / (bisWert - vonWert);
        return faktor;
    }
    #endregion

    #region Math
    /// <summary>
    /// returns the current vector moved so that it "approaches" the target position
    /// </summary>
    /// <param name="currentVector">current vector</param>
    /// <param name="vectorIn">the target position (Y of the position is ignored)</param>
    /// <param name="movementSpeed">the maximum movement speed</param>
    /// <param name="distanceLimit">distance limit to the target, after which the speed scales linear</param>
    /// <param name="deltatime">delta time</param>
    public static Vector2 linearVector2DDamping(Vector2 currentVector, Vector3 vectorIn, float movementSpeed, float distanceLimit, float deltatime)
    {
        // Only x and z of the target are used, so currentVector is treated as lying in the x/z
        // plane.
        Vector2 target = new Vector2(vectorIn.x, vectorIn.z);
        Vector2 moveSpeed = target - currentVector;
        float sizeDiff = moveSpeed.magnitude;
        //return the current vector if it is on the target already
        if (sizeDiff == 0f) return currentVector;
        //normalize movement direction
        moveSpeed /= sizeDiff;

        // This stays zero while the target is within distanceLimit, so only the speed-limited step
        // below applies.
        Vector2 initialHelper = new Vector2();

        //limit the Distance (move directly (relative to the distanceLimit) to the distance limit radius), before we use linear falloff to the target from the distance limit
        if (sizeDiff > distanceLimit)
        {
            // Outside the limit, the object jumps straight onto the distanceLimit radius in one
            // call, regardless of movementSpeed or deltatime. Example: distance 10 and limit 4
            // moves 6 at once, then steps from the remaining 4.
            initialHelper = moveSpeed * (sizeDiff - distanceLimit);
            sizeDiff = distanceLimit;
        }

        //clamp the scaling between 10 % of the distance limit and 100 % of the movement speed and make the other one linear (so that the gradiant moves from 10 % to 100 %)
        //get the propotional size of the target distance
        Vector2 PropotionalLimitPlusNormalDist = moveSpeed * 
            Mathf.Min(sizeDiff, faktorAusProzentualenAnteilen(0.1f, distanceLimit, sizeDiff) * movementSpeed * deltatime);


        // The step is speed * deltatime scaled by the factor for (0.1, distanceLimit, distance),
        // and Mathf.Min caps it at the remaining distance so it never overshoots. Example: limit 4
        // and distance 2.05 gives factor (2.05 - 0.1) / 3.9 = 0.5. Closer than 0.1 the factor is 0
        // and the step is zero.
        return currentVector + initialHelper + PropotionalLimitPlusNormalDist;
    }

    /// <summary>
    /// calculates the dot product of two directions
    /// </summary>
    /// <returns></returns>
    public static float dot2DWithoutNormalization(float x1, float y1, float x2, float y2)
    {
        // calculates the dot product of the two directions
       return x1 * x2 + y1 * y2;
    }
    #endregion

    #region General helper functions
    /// <summary>
    /// GetComponentInParent checks the object itself first, then its ancestors.
    /// </summary>
    public static T TryToGetComponent<T>(Collider collider)
    {
        return collider.GetComponentInParent<T>();
    }
    public static T TryToGetComponent<T>(Transform t)
    {
        return t.GetComponentInParent<T>();
    }
    public static Rigidbody TryToGetRigidbody(Collider collider)
    {
        return collider.GetComponentInParent<Rigidbody>();
    }

    /// <summary>
    /// This single static list is shared by every caller of SetupRandomIndex and PickRandomIndex. A
    /// new setup discards any indices not yet picked.
    /// </summary>
    static List<int> randomIndexList = new List<int>();

    /// <summary>
    /// The end is inclusive. Example: start 2, end 5 fills 2, 3, 4, 5. If start is greater than
    /// end, the list is empty.
    /// </summary>
    public static void SetupRandomIndex(int start, int end)
    {
        randomIndexList.Clear();
        for(int i = start; i <= end; i++)
        {
            randomIndexList.Add(i);
        }
    }
    /// <summary>
    /// Draws without repeats until the list is used up. On an empty list, Random.Range(0, 0)
    /// returns 0 and the indexer throws ArgumentOutOfRangeException.
    /// </summary>
    public static int PickRandomIndex()
    {
        int rand = UnityEngine.Random.Range(0, randomIndexList.Count);

        int ret = randomIndexList[rand];
        // Removing the picked entry is what prevents a repeat. RemoveAt shifts the later entries
        // down.
        randomIndexList.RemoveAt(rand);

        return ret;
    }

    /// <summary>
    /// Only direct children are compared; grandchildren and the parent itself return false.
    /// </summary>
    public static bool TransformContainsChild(Transform parent, Transform potentialChild)
    {
        foreach (Transform child in parent)
        {
            if (child == potentialChild)
                return true;
        }
        return false;
    }
    #endregion   
    
    /// <summary>
    /// Moving average over the last SmoothCount values. smoothCount must be at least 1; with 0,
    /// SetCurrent indexes History[-1] and throws.
    /// </summary>
    public class SmoothFloat
    {
        int SmoothCount;
        float[] History;
        float smoothedNumber; //get
        public float SmoothedNumber { get { return smoothedNumber; } }

        public SmoothFloat(int smoothCount, float initNumber)
        {
            Init(smoothCount, initNumber);
        }
        /// <summary>
        /// Filling the whole history with the start value keeps the first averages from being
        /// pulled towards 0. Init reallocates the array; Reset keeps its size.
        /// </summary>
        public void Init(int smoothCount, float number)
        {
            SmoothCount = smoothCount;
            History = new float[SmoothCount];
            for(int i = 0; i < SmoothCount; i++)
            {
                History[i] = number;
            }
            smoothedNumber = number;
        }

        public void Reset(float number)
        {
            for (int i = 0; i < SmoothCount; i++)
            {
                History[i] = number;
            }
            smoothedNumber = number;
        }

        public void SetCurrent(float number)
        {
            float sum = 0;
            // Shifts out the oldest value and sums in the same pass, so the average is recomputed
            // in full each call. Example: count 3, history {0, 0, 0}, SetCurrent(3) gives {0, 0,
            // 3} and an average of 1.
            for (int i = 0; i < SmoothCount - 1; i++)
            {
                History[i] = History[i + 1];
                sum += History[i];
            }
            History[SmoothCount - 1] = number;
            sum += number;
            smoothedNumber = sum / SmoothCount;
        } 
    }

    #region Vector helper functions
    /// <summary>
    /// Skips the square root; compare the result against r * r.
    /// </summary>
    public static float DistanceSquared(Vector2 lhs, Vector2 rhs)
    {
        float dif_x = lhs.x - rhs.x;
        float dif_y = lhs.y - rhs.y;
        return dif_x * dif_x + dif_y * dif_y;
    }

    public static float DistanceSquared(Vector3 lhs, Vector3 rhs)
    {
        float dif_x = lhs.x - rhs.x;
        float dif_y = lhs.y - rhs.y;
        float dif_z = lhs.z - rhs.z;
        return dif_x * dif_x + dif_y * dif_y + dif_z * dif_z;
    }

    /// <summary>
    /// https://stackoverflow.com/questions/1073336/circle-line-segment-collision-detection-algorithm
    /// </summary>
    /// <param name="p">the point</param>
    /// <param name="l1">line point 1</param>
    /// <param name="l2">line point 2</param>
    /// <returns></returns>
    public static float DistanceOfPointToLineSegment(Vector2 p, Vector2 l1, Vector2 l2, out Vector2 projection)
    {
        // Only exactly identical endpoints take this branch, which also keeps the division below
        // from dividing by zero.
        float l2sq = DistanceSquared(l1, l2);
        if(l2sq == 0) //if the start and the end of the line are close together, then we use the distance
        {
            projection = l1;
            return Vector2.Distance(p, l1);
        }

        //calculate the position of the projection of the lines to the point p
        //that is so that the projectionposition is on a line given by l1 + (projectionPos) * (l2 - l1)
        float projectionPos = Vector2.Dot(p - l1, l2 - l1) / l2sq;

        // projectionPos is the position along l1..l2, where 0 is l1 and 1 is l2; values outside
        // 0..1 snap to the nearer endpoint.
        if(projectionPos < 0) //if the result is below < 0, it is closer to the l1, so we return the point at l1
        {
            projection = l1;
            return Vector2.Distance(p, l1);
        }
        if(projectionPos > 1f) //if the result is above > 1 it is closer to l2, so we return the point at l2
        {
            projection = l2;
            return Vector2.Distance(p, l2);
        }
        // Example: l1 (0,0), l2 (4,0), p (1,3) gives projectionPos 0.25, pos (1,0) and distance 3.
        Vector2 pos = l1 + projectionPos * (l2 - l1);
        projection = pos;
        return Vector2.Distance(p, pos);
    }

    public static bool DoesLineIntersectCircle(Vector2 pos, float r, Vector2 l1, Vector2 l2)
    {
        // A distance exactly equal to r counts as a hit.
        return DistanceOfPointToLineSegment(pos, l1, l2, out Vector2 projection) <= r;
    }

    public static bool DoesCircleIntersectRect(Vector2 pos, float r, Rect rec)
    {
        Vector2 cornerBL = new Vector2(rec.xMin, rec.yMin);
        Vector2 cornerTL = new Vector2(rec.xMin, rec.yMax);
        Vector2 cornerTR = new Vector2(rec.xMax, rec.yMax);
        Vector2 cornerBR = new Vector2(rec.xMax, rec.yMin);

        // The Contains check covers a centre inside the rectangle whose edges are all farther away
        // than r; the four edge tests cover the rest.
        return rec.Contains(pos) ||
            DoesLineIntersectCircle(pos, r, cornerBL, cornerTL) ||
           DoesLineIntersectCircle(pos, r, cornerTL, cornerTR) ||
           DoesLineIntersectCircle(pos, r, cornerTR, cornerBR) ||
        DoesLineIntersectCircle(pos, r, cornerBR, cornerBL);
    }

    /// <summary>
    /// this struct can hold a position and velocity
    /// </summary>
    public struct PositionAndVelocity2D
    {
        /// <summary>
        /// the position
        /// </summary>
        public readonly Vector2 Position;
        /// <summary>
        /// the velocity
        /// </summary>
        public readonly Vector2 Velocity;
        /// <summary>
        /// Creates a new position and velocity, with the given values
        /// </summary>
        /// <param name="position"></param>
        /// <param name="velocity"></param>
        public PositionAndVelocity2D(Vector2 position, Vector2 velocity)
        {
            Position = position;
            Velocity = velocity;
        }

    }
    #endregion Vector helper functions

    //reading/writing helper functions

    public static bool StartsWith(this byte[] thisBytes, byte[] thatBytes)
    {
        // Indexes thisBytes up to thatBytes.Length, so a shorter thisBytes throws
        // IndexOutOfRangeException. An empty thatBytes returns true.
        for (int i = 0; i < thatBytes.Length; ++i)
            if (thisBytes[i] != thatBytes[i])
                return false;

        return true;
    }

    public static int ReadLittleEndianInt32(this BinaryReader binaryReader)
    {
        var bytes = new byte[4];
        // Consumes exactly four bytes; ReadByte throws EndOfStreamException if fewer remain.
        for (var i = 0; i < 4; i++)
            bytes[BitConverter.IsLittleEndian ? i : 4 - i - 1] = binaryReader.ReadByte();
        return BitConverter.ToInt32(bytes, 0);
    }

    public static byte[] ReadAllBytes(this BinaryReader reader)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            byte[] buffer = new byte[4096];
            int read;
            // Reads from the current position until Read returns 0; the 4096-byte buffer only sets
            // the chunk size, not a total limit.
            while ((read = reader.Read(buffer, 0, buffer.Length)) != 0)
            {
                ms.Write(buffer, 0, read);
            }
            return ms.ToArray();
        }
    }

    public static Color32 ToColor32(this int thisInt)
    {
        // Each channel gets one 4-bit group of the low 16 bits, so channels range from 0 to 15.
        // Example: 0x1234 gives r 4, g 3, b 2, a 1.
        return new Color32(
            (byte)((thisInt & 0x000F)),
            (byte)((thisInt & 0x00F0) >> 04),
            (byte)((thisInt & 0x0F00) >> 08),
            (byte)((thisInt & 0xF000) >> 12));
    }

    public static Color32[] ToColor32Array(this Vector3 v)
    {
        // Each colour holds the four bytes of one float in BitConverter's machine order.
        // ToByteArray followed by ToVector3 rebuilds the vector.
        Color32[] colors = new Color32[3];
        byte[] xArr = BitConverter.GetBytes(v.x);
        byte[] yArr = BitConverter.GetBytes(v.y);
        byte[] zArr = BitConverter.GetBytes(v.z);
        colors[0] = new Color32(xArr[0], xArr[1], xArr[2], xArr[3]);
        colors[1] = new Color32(yArr[0], yArr[1], yArr[2], yArr[3]);
        colors[2] = new Color32(zArr[0], zArr[1], zArr[2], zArr[3]);
        return colors;
    }

    public static Color32[] ToColor32Array(this Quaternion q)
    {
        // Component order is x, y, z, w, the same order ToQuaternion reads back.
        Color32[] colors = new Color32[4];
        byte[] xArr = BitConverter.GetBytes(q.x);
        byte[] yArr = BitConverter.GetBytes(q.y);
        byte[] zArr = BitConverter.GetBytes(q.z);
        byte[] wArr = BitConverter.GetBytes(q.w);
        colors[0] = new Color32(xArr[0], xArr[1], xArr[2], xArr[3]);
        colors[1] = new Color32(yArr[0], yArr[1], yArr[2], yArr[3]);
        colors[2] = new Color32(zArr[0], zArr[1], zArr[2], zArr[3]);
        colors[3] = new Color32(wArr[0], wArr[1], wArr[2], wArr[3]);
        return colors;
    }

    /// <summary>
    /// Repackage bytes into array of color32.
    /// Each pixel includes RGBA.
    /// </summary>
    /// <param name="thisBytes"></param>
    /// <returns></returns>
    public static Color32[] ToColor32Array(this byte[] thisBytes)
    {
        Color32[] colors;
        // The count rounds up, and the last colour is padded with zeros. Example: 10 bytes give 3
        // colours, the last holding bytes 8 and 9, then 0, 0. An empty array gives an empty
        // result.
        var length = thisBytes.Length / 4;

        if (thisBytes.Length % 4 == 0)
        {
            colors = new Color32[length];
        }
        else
        {
            colors = new Color32[length + 1];
        }

        var j = 0;
        int i;

        for (i = 0; i < length; i++)
        {
            var color = new Color32(thisBytes[j], thisBytes[j + 1], thisBytes[j + 2], thisBytes[j + 3]);
            colors[i] = color;
            j += 4;
        }

        int reminder = (thisBytes.Length % 4);

        if (reminder > 0)
        {
            Color color;

            if (reminder == 1)
            {
                color = new Color32(thisBytes[thisBytes.Length - 1], 0, 0, 0);
            }
            else if (reminder == 2)
            {
                color = new Color32(thisBytes[thisBytes.Length - 2], thisBytes[thisBytes.Length - 1], 0, 0);
            }
            else
            {
                color = new Color32(thisBytes[thisBytes.Length - 3], thisBytes[thisBytes.Length - 2], thisBytes[thisBytes.Length - 1], 0);
            }

            colors[colors.Length - 1] = color;
        }

        return colors;
    }


    public static int ToInt(this Color32 thisColor)
    {
        int iOut = 0;

        iOut |= ((int)(thisColor.r));
        iOut |= ((int)(thisColor.g) << 4);
        iOut |= ((int)(thisColor.b) << 8);
        iOut |= ((int)(thisColor.a) << 12);

        return iOut;
    }

    /// <summary>
    /// pixelOffset counts colours, not bytes. byteCount lets trailing padding be dropped. Example:
    /// offset 2 and byteCount 6 give r, g, b, a of colour 2, then r, g of colour 3.
    /// </summary>
    public static byte[] ToByteArray(this Color32[] thisColors, int pixelOffset, int byteCount)
    {
        var colorBytes = new byte[byteCount];

        for (var j = 0; j < byteCount; j += 1)
        {
            switch (j % 4)
            {
                case 0:
                    colorBytes[j] = thisColors[j / 4 + pixelOffset].r;
                    break;
                case 1:
                    colorBytes[j] = thisColors[j / 4 + pixelOffset].g;
                    break;
                case 2:
                    colorBytes[j] = thisColors[j / 4 + pixelOffset].b;
                    break;
                case 3:
                    colorBytes[j] = thisColors[j / 4 + pixelOffset].a;
                    break;
            }
        }

        return colorBytes;
    }

    public static Vector3 ToVector3(this byte[] thisBytes)
    {
        var v = new Vector3();

        // With fewer than 12 bytes this returns the zero vector without throwing; bytes past 12
        // are ignored.
        if (thisBytes.Length >= 12)
        {
            v = new Vector3(
                BitConverter.ToSingle(thisBytes, 0),
                BitConverter.ToSingle(thisBytes, 4),
                BitConverter.ToSingle(thisBytes, 8));
        }

        return v;
    }

    public static Quaternion ToQuaternion(this byte[] thisBytes)
    {
        var v = Quaternion.identity;

        // With fewer than 16 bytes this returns Quaternion.identity without throwing.
        if (thisBytes.Length >= 16)
        {
            v = new Quaternion(
                BitConverter.ToSingle(thisBytes, 0),
                BitConverter.ToSingle(thisBytes, 4),
                BitConverter.ToSingle(thisBytes, 8),
                BitConverter.ToSingle(thisBytes, 12));
        }

        return v;
    }

    /// <summary>
    /// Reservoir Sampling method O(N).
    /// (input)size: distinct integer space (huge)
    /// (input)range: output range (small) or size. Range is an integer no smaller than S
    /// (output)[]: an array containing S distinct random integer in the range from 0 to Range - 1, where no integers appear more than once in the output. The order of output is not completely random.
    /// Best used for small output relative to input. Very fast for large input but small output.
    /// </summary>
    /// <param name="size">Huge integer space</param>
    /// <param name="range">Output range, no smaller than outputsize</param>
    /// <returns>integer[] containing distinct random integers</returns>
    public static int[] DisitnctRandomIntegersReservoir(int size, int range)
    {
        // Starts with 0..size-1, then each later value i replaces a random slot with probability
        // size / (i + 1). If size is not below range, the result is just 0..size-1.
        int[] initialReservoir = new int[size];
        for (int i = 0; i < size; i++)
        {
            initialReservoir[i] = i;
        }
        for (int i = size; i < range; i++)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            if (j < size)
            {
                initialReservoir[j] = i;
            }
        }
        return initialReservoir;
    }

    /// <summary>
    /// https://stackoverflow.com/questions/29617697/get-five-random-distinct-integers-in-range-0-to-47-using-unity-c
    /// 
    /// Fischer-Yate (or Knuth) method O(M)
    /// (input)size: distinct integer space 
    /// (input)range: output range. Range is an integer no smaller than S 
    /// (output)[]: an array containing S distinct random integer in the range from 0 to Range - 1, where no integers appear more than once in the output. The order of output is not completely random.
    /// Can be adjusted to allocate input values to output array slots like shuffling but returns only a slice of the entire shuffled set.
    /// </summary>
    /// <param name="size">Integer space</param>
    /// <param name="range">Output range, no smaller than outputsize</param>
    /// <returns>integer[] containing distinct random integers</returns>
    public static int[] DisitnctRandomIntegersFischer(int size, int range)
    {
        int[] output = new int[size];
        int[] arrayNo = new int[range];
        // All range values are allocated and shuffled, so cost grows with range, not size. A size
        // larger than range throws in the copy loop.
        for (int i = 0; i < arrayNo.Length; i++)
        {
            arrayNo[i] = i;
        }

        //shuffling the array
        for (int i = 0; i < arrayNo.Length; i++)
        {
            // The max is exclusive and the range includes i, so an element may stay in place.
            int tmp = UnityEngine.Random.Range(i, range);
            int tmp2 = arrayNo[tmp];
            arrayNo[tmp] = arrayNo[i];
            arrayNo[i] = tmp2;
        }

        //stopping at the size. Remark: The first k enteries of arrayNo contains S unique random number unordered. Therefore you can act the same as shuffling and just stop at instead of S = N
        for (int i = 0; i < size; i++)
        {
            output[i] = arrayNo[i];
        }

        return output;
    }

    /// <summary>
    /// snaps a value 0.X between 0 and 1
    /// </summary>
    /// <param name="value"></param>
    /// <param name="increment"></param>
    /// <returns></returns>
    public static float SnapToNextIncrement01(float value, float increment)
    {
        float steps = value / increment;
        float up = Mathf.Ceil(steps);
        float down = Mathf.Floor(steps);
        if (up * increment - value > increment * 0.5f)
        {
            return down * increment;
        }
        return up * increment;
    }

    /// <summary>
    /// Calculates the position at the current time on a given path.
    /// </summary>
    /// <param name="path">The positions</param>
    /// <param name="pathStartTime">the time at which the movement on the path starts</param>
    /// <param name="pathVel">the velocity with which the object should move</param>
    /// <param name="currentTime">the current time</param>
    /// <returns>the position and velocity</returns>
    public static PositionAndVelocity2D CalculateCurrentPosVel(Vector2[] path, float pathStartTime, float pathVel, float currentTime)
    {
        //length == 0 -> no path -> return default value
        if (path.Length == 0) return new PositionAndVelocity2D();
        //the object can't already be moved, so we return the first position
        if (path.Length == 1 || currentTime < pathStartTime) return new PositionAndVelocity2D(path[0], Vector2.zero);

        //distanceTravelled is the distance that the object has travelled from the start to the current time
        float distanceTravelled = (currentTime - pathStartTime) * pathVel;
        //accumulated distance that we iterate when checking when the object has already travelled the totalDistance to pathPosition,
        //so that when the distanceTravelled is bigger then totalDistance, then we look whether the object is in line of the next path node
        float totalDistance = 0;
        //distance to the pathPosition
        float distanceToPath = 0;

        // Needs pathVel of at least 0 so the loop runs at least once, leaving pathPosition as the
        // end node of the segment reached. Example: path (0,0), (2,0), (2,2), speed 1, 3 seconds
        // elapsed stops at pathPosition 2 with totalDistance 4.
        int pathPosition = 0;
        for (; pathPosition < path.Length - 1 && distanceTravelled >= totalDistance; pathPosition++)
        {
            //the distance between the look up node to the next
            Vector2 dist = path[pathPosition] - path[pathPosition + 1];
            //the new distance to the path adds the distance from the look up node to the next
            distanceToPath = dist.magnitude;
            //the new total distance adds the distance from the look up node to the next
            totalDistance += distanceToPath;
            //iterate the path Position, that means we look whether the next nodes have been travelled too, and if so, to which node
        }
        //distance travelled is still further away than the last node (array size), so it stays at the last path node
        if (pathPosition == path.Length - 1 && distanceTravelled > totalDistance)
        {
            // A distance exactly equal to the path length does not return here; it reaches the
            // last node through the lerp below, with velocity still set.
            return new PositionAndVelocity2D(path[path.Length - 1], Vector2.zero);
        }

        //we calculate the lerp factor, that means the percentage from the path node to the next
        float lerpFromPathPosToNext = (distanceToPath - (totalDistance - distanceTravelled)) / distanceToPath;

        //we calculate the position from the look up array and return with the velocity
        return new PositionAndVelocity2D(
            Vector2.Lerp(
                path[pathPosition - 1],
                path[pathPosition],
                lerpFromPathPosToNext),
            (path[pathPosition] - path[pathPosition - 1]).normalized * pathVel
        );
    }
}
