// Stand-in for Unity's engine core (UnityEngine.CoreModule): Matrix4x4, as the transforms' matrices.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        // The matrix that scales by s, then rotates by q, then moves by pos.
        internal static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 r = q * new Vector3(s.x, 0f, 0f);
            Vector3 u = q * new Vector3(0f, s.y, 0f);
            Vector3 f = q * new Vector3(0f, 0f, s.z);
            Matrix4x4 m = new Matrix4x4();
            m.m00 = r.x; m.m10 = r.y; m.m20 = r.z;
            m.m01 = u.x; m.m11 = u.y; m.m21 = u.z;
            m.m02 = f.x; m.m12 = f.y; m.m22 = f.z;
            m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
            m.m33 = 1f;
            return m;
        }

        internal float Get(int row, int column)
        {
            // Any combined index row + column * 4 outside 0..15 falls through to m33 here, while
            // Unity's Matrix4x4 indexer throws IndexOutOfRangeException.
            switch (row + column * 4)
            {
                case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
                case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
                case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
                case 12: return m03; case 13: return m13; case 14: return m23; default: return m33;
            }
        }

        internal void Set(int row, int column, float value)
        {
            // Likewise, an index outside 0..15 writes m33 instead of throwing, as Unity's indexer
            // would.
            switch (row + column * 4)
            {
                case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; default: m33 = value; break;
            }
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            Matrix4x4 m = new Matrix4x4();
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    float sum = 0f;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += a.Get(i, k) * b.Get(k, j);
                    }
                    m.Set(i, j, sum);
                }
            }
            return m;
        }

        // General inverse by Gauss-Jordan elimination; a singular matrix gives the zero matrix, as in Unity.
        internal Matrix4x4 Inverse()
        {
            double[,] a = new double[4, 8];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    a[i, j] = Get(i, j);
                }
                a[i, i + 4] = 1.0;
            }
            for (int c = 0; c < 4; c++)
            {
                int pivot = c;
                for (int r = c + 1; r < 4; r++)
                {
                    if (System.Math.Abs(a[r, c]) > System.Math.Abs(a[pivot, c]))
                    {
                        pivot = r;
                    }
                }
                if (System.Math.Abs(a[pivot, c]) < 1e-12)
                {
                    return new Matrix4x4();
                }
                for (int j = 0; j < 8; j++)
                {
                    double t = a[c, j];
                    a[c, j] = a[pivot, j];
                    a[pivot, j] = t;
                }
                double d = a[c, c];
                for (int j = 0; j < 8; j++)
                {
                    a[c, j] /= d;
                }
                for (int r = 0; r < 4; r++)
                {
                    if (r != c && a[r, c] != 0.0)
                    {
                        double f = a[r, c];
                        for (int j = 0; j < 8; j++)
                        {
                            a[r, j] -= f * a[c, j];
                        }
                    }
                }
            }
            Matrix4x4 m = new Matrix4x4();
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    m.Set(i, j, (float)a[i, j + 4]);
                }
            }
            return m;
        }
    }
}
