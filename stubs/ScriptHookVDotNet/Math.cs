// Stand-in for ScriptHookVDotNet v3 (GTA.Math namespace): a plain 3D vector for the console host's world, not the game.
using System;
using System.Globalization;

namespace GTA.Math
{
    public struct Vector3 : IEquatable<Vector3>
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 Zero => new Vector3(0f, 0f, 0f);

        public float Length() => (float)System.Math.Sqrt(X * X + Y * Y + Z * Z);

        public Vector3 Normalized
        {
            get
            {
                float length = Length();
                return length == 0f ? Zero : this * (1f / length);
            }
        }

        public float DistanceTo(Vector3 position) => (position - this).Length();

        public static float Dot(Vector3 left, Vector3 right) => left.X * right.X + left.Y * right.Y + left.Z * right.Z;

        public static Vector3 operator +(Vector3 left, Vector3 right) => new Vector3(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
        public static Vector3 operator -(Vector3 left, Vector3 right) => new Vector3(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
        public static Vector3 operator *(Vector3 value, float scale) => new Vector3(value.X * scale, value.Y * scale, value.Z * scale);
        public static bool operator ==(Vector3 left, Vector3 right) => left.Equals(right);
        public static bool operator !=(Vector3 left, Vector3 right) => !left.Equals(right);

        public bool Equals(Vector3 other) => X == other.X && Y == other.Y && Z == other.Z;
        public override bool Equals(object obj) => obj is Vector3 other && Equals(other);
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() << 2) ^ (Z.GetHashCode() >> 2);

        // "X,Y,Z" with up to two decimals, the form the host prints positions in.
        public override string ToString()
        {
            // The library formats as "X:… Y:… Z:…" in the current culture, so output meant to be
            // parsed in this comma form won't match the real class.
            return string.Format(CultureInfo.InvariantCulture, "{0:0.##},{1:0.##},{2:0.##}", X, Y, Z);
        }
    }
}
